/*
 * Holds one cash-register shift summary for a dashboard, identified by company CNPJ, terminal and
 * shift, with totals, average ticket and coupon count.
 */
namespace POJOS
{
    public class AppDashMovimentoCaixa
    {
        public string cnpj { get; set; }
        public int terminal_id { get; set; }
        public int turno_id { get; set; }
        public int turno { get; set; }
        public string nome_terminal { get; set; }
        public decimal ticket_medio { get; set; }
        public int quantidade_cupons { get; set; }
        public decimal total_cancelado { get; set; }
        public decimal valor { get; set; }
        /// <summary>
        /// Dates and times are plain strings, so any parsing or formatting happens wherever these
        /// rows are read or written.
        /// </summary>
        public string data_movimento { get; set; }
        public string hora_abertura { get; set; }
        public string hora_fechamento { get; set; }
        public string operador { get; set; }
        public string data_encerramento { get; set; }
    }

}
