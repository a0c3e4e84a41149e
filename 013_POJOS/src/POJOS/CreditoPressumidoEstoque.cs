/*
 * Presumed credit on stock for a company and date, storing the stock total, the credit bases, both
 * rates and both resulting credit values.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CreditoPressumidoEstoque
    {
        #region Atributos
        public decimal aliquota_cofins { get; set; }
        public decimal aliquota_pis { get; set; }
        public decimal base_calculo_credito { get; set; }
        public decimal base_calculo_credito_mensal { get; set; }
        public int credito_pressumido_estoque_id { get; set; }
        public DateTime? data_credito { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        /// <summary>
        /// Credit values are stored, not computed from bases and rates here, so changing an
        /// aliquota alone leaves them as they were.
        /// </summary>
        public decimal valor_credito_cofins { get; set; }
        public decimal valor_credito_pis { get; set; }
        public decimal valor_total_estoque { get; set; }
        #endregion
    }
}
