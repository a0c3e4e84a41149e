/*
 * Row with no behaviour tied to a pre_venda_id. Several instances can share one pre_venda_id, and
 * nothing here checks what their valor values add up to.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PreVendaFatura
    {
        #region Atributos
        public string agencia { get; set; }
        public int banco_id { get; set; }
        public int centro_receita_id { get; set; }
        public int conta_bancaria_id { get; set; }
        public string conta_emitente { get; set; }
        /// <summary>
        /// Nullable, so an unset date is null; nome_emitente and conta_emitente are text kept
        /// beside emitente_id with no link enforced.
        /// </summary>
        public DateTime? data_vencimento { get; set; }
        public int departamento_id { get; set; }
        public int emitente_id { get; set; }
        public string nome_emitente { get; set; }
        public string numero_documento { get; set; }
        public int pessoa_id { get; set; }
        public int plano_conta_id { get; set; }
        public int pre_venda_fatura_id { get; set; }
        public int pre_venda_id { get; set; }
        public string tipo { get; set; }
        public int tipo_documento_id { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
