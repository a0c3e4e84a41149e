/*
 * One described value line of a shift, tied to its summary by the same cnpj, terminal_id and
 * turno_id.
 */
namespace POJOS
{
    public class AppDashMovimentoCaixaDetalhes
    {
        public string cnpj { get; set; }
        public int terminal_id { get; set; }
        public int turno_id { get; set; }
        public string descricao { get; set; }
        public decimal valor { get; set; }
    }
}
