/*
 * Monthly sales total for one company, split by payment method name.
 */
namespace POJOS
{
    public class AppDashVendasFormasPagamento
    {
        public string cnpj { get; set; }
        public string ano { get; set; }
        public string mes { get; set; }
        public string forma_pagamento { get; set; }
        public decimal valor { get; set; }
    }
}
