/*
 * Sales and receipts per payment method for one shift, tied to the shift summary through the same
 * cnpj, terminal_id and turno_id triple.
 */
namespace POJOS
{
    public class AppDashMovimentoCaixaPagamentos
    {
        public string cnpj { get; set; }
        public int terminal_id { get; set; }
        public int turno_id { get; set; }
        public string forma_pagamento { get; set; }
        public decimal vendas { get; set; }
        public decimal recebimentos { get; set; }
    }
}
