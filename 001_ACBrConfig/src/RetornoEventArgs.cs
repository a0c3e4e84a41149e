using System;

namespace ACBrConfig
{
    /// <summary>Resultado de uma consulta/transmissão pela ACBrLib.</summary>
    public class RetornoEventArgs : EventArgs
    {
        public bool Sucesso { get; set; }
    }
}
