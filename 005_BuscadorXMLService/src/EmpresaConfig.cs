/*
 * Holds one company entry: its id, an optional own connection string (null means the default
 * database) and optional certificate overrides.
 */
namespace BuscadorXML.Service
{
    internal class EmpresaConfig
    {
        public int EmpresaId { get; set; }
        public string ConnectionString { get; set; }
        public string CertificadoModo { get; set; }
        public string CertArquivoPfx { get; set; }
        public string CertSenha { get; set; }
        public string CertCript { get; set; }
        public string CertHttpLib { get; set; }
    }
}
