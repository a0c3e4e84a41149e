/*
 * Links a CFOP code and its name to an operation nature by id, and carries that nature's name.
 */
namespace POJOS
{
    public class NaturezaOperacaoCfop
    {
        public int natureza_operacao_cfop_id { get; set; }
        public string cfop { get; set; }
        public int natureza_operacao_id { get; set; }
        public string nome_cfop { get; set; }
        public string NomeNatureza { get; set; }
    }
}
