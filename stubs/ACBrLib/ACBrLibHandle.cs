// Stand-in for the ACBrLib .NET wrapper's base pieces (ACBrLibHandle, ACBrSessao, ACBrException, ACBrMDFe):
// the settings live in the INI file given to the constructor, as with the native library.
using System;
using System.Globalization;
using ACBrLib.Core;

namespace ACBrLib
{
    /// <summary>Erro devolvido pela biblioteca (validação, certificado, chave).</summary>
    public class ACBrException : ApplicationException
    {
        public ACBrException(string mensagem) : base(mensagem) { }
    }
}

namespace ACBrLib.Core
{
    public enum ACBrSessao { Principal, NFe, DFe }

    public abstract class ACBrLibHandle : IDisposable
    {
        protected readonly string arqConfig;
        protected readonly ACBrIniFile config;

        protected ACBrLibHandle(string eArqConfig)
        {
            arqConfig = string.IsNullOrEmpty(eArqConfig) ? "ACBrLib.ini" : eArqConfig;
            config = ACBrIniFile.Load(arqConfig);
        }

        public void ConfigGravarValor(ACBrSessao eSessao, string eChave, object value) =>
            config[eSessao.ToString()][eChave] = Convert.ToString(value, CultureInfo.InvariantCulture);

        public void ConfigGravar(string eArqConfig = "") => config.Save(string.IsNullOrEmpty(eArqConfig) ? arqConfig : eArqConfig);

        public void Dispose() { }
    }
}

namespace ACBrLib.MDFe
{
    public sealed class ACBrMDFe : ACBrLibHandle
    {
        public ACBrMDFe(string eArqConfig = "", string eChaveCrypt = "") : base(eArqConfig) { }
    }
}
