/*
 * Payable or receivable title that gathers document, dates, amounts, parties, bank details and
 * many related ids into one wide object.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaPagarReceber
    {
        #region Atributos
        /// <summary>
        /// Emitente and NomePessoa in PascalCase sit beside emitente_id and nome_pessoa; they are
        /// separate properties and nothing links their values.
        /// </summary>
        public string Emitente { get; set; }
        public string NomePessoa { get; set; }
        /// <summary>
        /// Count kept on the title itself; nothing here splits valor across it.
        /// </summary>
        public int Parcelas { get; set; }
        public string agencia { get; set; }
        public string alinea { get; set; }
        public int banco_id { get; set; }
        public string boleto_enviado { get; set; }
        public string boleto_impresso { get; set; }
        public int centro_receita_id { get; set; }
        public string cheque_devolvido { get; set; }
        public string codigo_migracao { get; set; }
        public string conciliado { get; set; }
        public int conhecimento_frete_id { get; set; }
        public int conta_bancaria_id { get; set; }
        public string conta_emitente { get; set; }
        /// <summary>
        /// Id of another ContaPagarReceber row; reads as 0 when unset, since an int cannot be null.
        /// </summary>
        public int conta_pagar_receber_filha_id { get; set; }
        public int conta_pagar_receber_id { get; set; }
        public string cpfcnpj { get; set; }
        /// <summary>
        /// All six dates are nullable, so any of them can be absent; none is checked against
        /// another, for example pagamento against vencimento.
        /// </summary>
        public DateTime? data_devolucao { get; set; }
        public DateTime? data_emissao { get; set; }
        public DateTime? data_hora_baixa { get; set; }
        public DateTime? data_lancamento { get; set; }
        public DateTime? data_pagamento { get; set; }
        public DateTime? data_vencimento { get; set; }
        public int departamento_id { get; set; }
        public int emitente_id { get; set; }
        public int empresa_id { get; set; }
        public string endereco_completo { get; set; }
        public int forma_pagamento_id { get; set; }
        public int local_pagamento_id { get; set; }
        public int nf_entrada_id { get; set; }
        public int nf_saida_id { get; set; }
        public string nome_banco { get; set; }
        public string nome_pessoa { get; set; }
        public string nome_tipo_documento { get; set; }
        public string numero_documento { get; set; }
        public string observacao { get; set; }
        public int pagamento_id { get; set; }
        public int pessoa_id { get; set; }
        public int plano_conta_id { get; set; }
        public string plano_conta_nome { get; set; }
        /// <summary>
        /// receber_pagar, situacao, tipo and the flags above are strings with no allowed values
        /// defined here.
        /// </summary>
        public string receber_pagar { get; set; }
        public string sincronizado { get; set; }
        public string situacao { get; set; }
        public string telefone_cliente { get; set; }
        public int terminal_id { get; set; }
        public string tipo { get; set; }
        public int tipo_documento_id { get; set; }
        public int usuario_baixa_id { get; set; }
        /// <summary>
        /// Eight decimal amounts are kept side by side; none is computed here, so valor_atualizado
        /// is not derived from valor, valor_juros and valor_desconto.
        /// </summary>
        public decimal valor { get; set; }
        public decimal valor_atual { get; set; }
        public decimal valor_atualizado { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_documento { get; set; }
        public decimal valor_juros { get; set; }
        public decimal valor_nota { get; set; }
        public decimal valor_pago { get; set; }
        public int vendedor_id { get; set; }
        #endregion
    }
}
