/*
 * Data holder for an imported bank statement line. It records who imported and reconciled it and
 * when, the source file, fitid, hash, history text and amount, and ids linking it to an account
 * movement, a payable/receivable and a payment.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ExtratoBancario
    {
        #region Atributos
        public string arquivo_origem { get; set; }
        public int conta_bancaria_id { get; set; }
        public int conta_movimentacao_id { get; set; }
        public int conta_pagar_receber_id { get; set; }
        /// <summary>
        /// This date is nullable, so it can be absent, while the int link ids read 0 when unset.
        /// </summary>
        public DateTime? data_conciliacao { get; set; }
        public DateTime? data_importacao { get; set; }
        public DateTime? data_movimento { get; set; }
        public int empresa_id { get; set; }
        public int extrato_bancario_id { get; set; }
        public string fitid { get; set; }
        public string hash { get; set; }
        public string historico { get; set; }
        public int pagamento_id { get; set; }
        public string status { get; set; }
        public string trntype { get; set; }
        public int usuario_conciliacao_id { get; set; }
        public int usuario_importacao_id { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
