/*
 * Data holder for a payment method's configuration. For each of the four flows (compra, pagamento,
 * recebimento, venda), it keeps a cost or revenue center, bank account, department, document type
 * and chart-of-accounts id. Pagamento and recebimento also have a hitorico id. Flags such as
 * inativo, tef, troco, pix_direto and finaliza_pv are strings rather than bool, so the values they
 * accept are set by the code that writes and reads them.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FormaPagamento
    {
        #region Atributos
        public int administradora_cartao_id { get; set; }
        public string cartao { get; set; }
        public int centro_custo_compra_id { get; set; }
        public int centro_custo_pagamento_id { get; set; }
        public int centro_receita_recebimento_id { get; set; }
        public int centro_receita_venda_id { get; set; }
        public string codigo_adm_mfe_sat { get; set; }
        public decimal comissao_venda { get; set; }
        /// <summary>
        /// Several id properties end in _Id rather than _id. These are distinct names, so any
        /// name-based mapping must match the exact casing.
        /// </summary>
        public int conta_bancaria_compra_Id { get; set; }
        public int conta_bancaria_pagamento_Id { get; set; }
        public int conta_bancaria_recebimento_Id { get; set; }
        public int conta_bancaria_venda_Id { get; set; }
        public int departamento_compra_id { get; set; }
        public int departamento_pagamento_id { get; set; }
        public int departamento_recebimento_Id { get; set; }
        public int departamento_venda_id { get; set; }
        public string destino { get; set; }
        public string exibir_conta_pagamento { get; set; }
        public string exibir_conta_recebimento { get; set; }
        public string finaliza_pv { get; set; }
        public int forma_pagamento_id { get; set; }
        /// <summary>
        /// This is a string, matching the string forma_pagamento_id of FormaPagamentoNFe rather
        /// than this class's int forma_pagamento_id.
        /// </summary>
        public string forma_pagamento_nfe_id { get; set; }
        public int hitorico_pagamento_Id { get; set; }
        public int hitorico_recebimento_Id { get; set; }
        public string inativo { get; set; }
        public string nome_forma_pagamento { get; set; }
        public decimal percentual_desconto { get; set; }
        public string pix_direto { get; set; }
        public int plano_conta_compra_id { get; set; }
        public int plano_conta_pagamento_id { get; set; }
        public int plano_conta_recebimento_id { get; set; }
        public int plano_conta_venda_id { get; set; }
        public string tecla_fechamento { get; set; }
        public string tef { get; set; }
        public string tipo { get; set; }
        public int tipo_documento_id_compra_id { get; set; }
        public int tipo_documento_id_pagamento_Id { get; set; }
        public int tipo_documento_id_recebimento_Id { get; set; }
        public int tipo_documento_id_venda_id { get; set; }
        public string troco { get; set; }
        public decimal valor_minimo_venda { get; set; }
        #endregion
    }
}
