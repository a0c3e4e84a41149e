/*
 * One movement on a bank account, carrying a credit or debit value plus links to the payable,
 * notes, payment, account plan, cost centres and history.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaMovimentacao
    {
        #region Atributos
        public int IdUsuarioAlteracao { get; set; }
        public int centro_custo_id { get; set; }
        public int centro_receita_id { get; set; }
        public int conta_bancaria_id { get; set; }
        public int conta_movimentacao_id { get; set; }
        /// <summary>
        /// Id of the paired transfer movement; reads as 0 when unset, since an int cannot be null.
        /// </summary>
        public int conta_movimentacao_transferencia_id { get; set; }
        public int conta_pagar_receber_id { get; set; }
        public DateTime? data_competencia { get; set; }
        public DateTime? data_lancamento { get; set; }
        /// <summary>
        /// Non-nullable, unlike the two dates above, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int forma_pagamento_id { get; set; }
        public int historico_id { get; set; }
        public int nf_entrada_id { get; set; }
        public int nf_saida_id { get; set; }
        public string nome_forma_pagamento { get; set; }
        public string numero_conta { get; set; }
        public string observacao { get; set; }
        public int pagamento_id { get; set; }
        public int plano_conta_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        /// <summary>
        /// Credit and debit are separate fields; nothing here forces one of them to be zero.
        /// </summary>
        public decimal valor_credito { get; set; }
        public decimal valor_debito { get; set; }
        #endregion
    }
}
