/*
 * Links a Devolucao to one ContaPagarReceber title with a valor, under its own row id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class DevolucaoFatura
    {
        #region Atributos
        public int conta_pagar_receber_id { get; set; }
        public int devolucao_fatura_id { get; set; }
        public int devolucao_id { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
