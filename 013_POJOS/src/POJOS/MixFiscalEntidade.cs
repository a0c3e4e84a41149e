/*
 * Company registration payload for the Mix Fiscal service: tax regime, version and purpose codes,
 * a date range held as strings, identity documents, location and profile.
 */
namespace POJOS
{
    public class MixFiscalEntidade
    {
        public string regime_tributario { get; set; }
        public string cod_versao { get; set; }
        public string cod_finalidade { get; set; }
        public string data_inicial { get; set; }
        public string data_final { get; set; }
        public string nome { get; set; }
        public string cnpj { get; set; }
        public string cpf { get; set; }
        public string uf { get; set; }
        public string cod_municipio { get; set; }
        public string insc_municipal { get; set; }
        public string suframa { get; set; }
        public string perfil { get; set; }
        public string tipo_atividade { get; set; }
        /// <summary>
        /// m2 is the only integer field; every other field is a string.
        /// </summary>
        public int m2 { get; set; }
    }
}
