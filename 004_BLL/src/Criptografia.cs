using System;
using System.Security.Cryptography;
using System.Text;

namespace BLL
{
    /// <summary>
    /// Reversible cipher of the login passwords stored in login.senha (TripleDES, key from an MD5 of
    /// the system phrase, Base64 text). A value that is not Base64 is taken as a plain password.
    /// </summary>
    public static class Criptografia
    {
        private const string Frase = "BLL.Criptografia/login.senha";

        public static string DescriptografaTexto(string Texto)
        {
            byte[] dados;
            try
            {
                dados = Convert.FromBase64String(Texto ?? "");
                using (TripleDES des = CriaCifra())
                using (ICryptoTransform t = des.CreateDecryptor())
                    return Encoding.UTF8.GetString(t.TransformFinalBlock(dados, 0, dados.Length));
            }
            catch (FormatException) { return Texto; }
            catch (CryptographicException) { return Texto; }
        }

        private static TripleDES CriaCifra()
        {
            TripleDES des = TripleDES.Create();
            using (MD5 md5 = MD5.Create())
                des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(Frase));
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            return des;
        }
    }

    /// <summary>
    /// Licence information of the installation; modulo_dashboard is "1" when the dashboard module is on.
    /// </summary>
    public static class Informativo
    {
        public static string modulo_dashboard { get; set; }
    }
}
