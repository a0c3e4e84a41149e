/*
 * Flat data holder made only of public auto-properties, with no methods. No total, tax base or
 * status is computed or checked here, so whatever fills it must keep the amounts consistent with
 * each other.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PedidoCompra
    {
        #region Atributos
        /// <summary>
        /// Each Base* value and its Valor* partner are independent decimals that default to 0;
        /// nothing here derives one from the other.
        /// </summary>
        public decimal BaseCofins { get; set; }
        public decimal BaseIcms { get; set; }
        public decimal BaseIcmsSt { get; set; }
        public decimal BasePis { get; set; }
        public string CodigoUf { get; set; }
        /// <summary>
        /// Dates and times of day are kept in separate nullable fields (DataCadastro with
        /// HoraCadastro, DataUltimaAlteracao with HoraUltimaAlteracao); null means unset.
        /// </summary>
        public DateTime? DataCadastro { get; set; }
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataEntrega { get; set; }
        public DateTime? DataPrevisaoEntrega { get; set; }
        public DateTime? DataUltimaAlteracao { get; set; }
        /// <summary>
        /// The ...NaoIncluso and ...NaoInclusoBaseIcms fields are strings, not bool. The class sets
        /// no allowed values, so the code that writes and reads each flag must agree on its
        /// encoding.
        /// </summary>
        public string DescontoNaoIncluso { get; set; }
        public string DespesaNaoIncluso { get; set; }
        public string DespesaNaoInclusoBaseIcms { get; set; }
        /// <summary>
        /// Empresa, Estado, Pessoa, IE and cpfCnpj are text kept beside the numeric Id fields;
        /// nothing keeps the text in step with the ids.
        /// </summary>
        public string Empresa { get; set; }
        public string Estado { get; set; }
        public string FreteNaoIncluso { get; set; }
        public string FreteNaoInclusoBaseIcms { get; set; }
        public TimeSpan? HoraCadastro { get; set; }
        public TimeSpan? HoraUltimaAlteracao { get; set; }
        public string IE { get; set; }
        public int IdCondicaoPagamento { get; set; }
        public int IdEmpresa { get; set; }
        public int IdFormaPagamento { get; set; }
        public int IdFornecedor { get; set; }
        public int IdNaturezaOperacao { get; set; }
        public int IdPedidoCompra { get; set; }
        public int IdRepresentante { get; set; }
        public int IdUsuarioAlteracao { get; set; }
        public int IdUsuarioCadastro { get; set; }
        public string IpiNaoInclusoBaseIcms { get; set; }
        /// <summary>
        /// NumeroPedidoCompra is separate from IdPedidoCompra, and nothing here keeps it unique.
        /// </summary>
        public int NumeroPedidoCompra { get; set; }
        public string Observacao { get; set; }
        public string Pessoa { get; set; }
        public int QuantidadeParcelas { get; set; }
        public string SeguroNaoIncluso { get; set; }
        public string StatusPedidoCompra { get; set; }
        public string SubstituicaoTributacaoNaoIncluso { get; set; }
        public decimal ValorBonificacao { get; set; }
        public decimal ValorCofins { get; set; }
        public decimal ValorDesconto { get; set; }
        /// <summary>
        /// Each *Digitado value sits beside its plain counterpart (Desconto, Despesas, Frete,
        /// Seguro) with no rule linking the two.
        /// </summary>
        public decimal ValorDescontoDigitado { get; set; }
        public decimal ValorDespesaFinanceira { get; set; }
        public decimal ValorDespesas { get; set; }
        public decimal ValorDespesasDigitado { get; set; }
        public decimal ValorDiferenca { get; set; }
        public decimal ValorFrete { get; set; }
        public decimal ValorFreteDigitado { get; set; }
        public decimal ValorIcms { get; set; }
        public decimal ValorIcmsSt { get; set; }
        public decimal ValorInss { get; set; }
        public decimal ValorIpi { get; set; }
        public decimal ValorIss { get; set; }
        /// <summary>
        /// ValorPedidoCompra is stored, not computed from ValorProdutos and the other amounts, so
        /// changing one of those parts leaves it unchanged.
        /// </summary>
        public decimal ValorPedidoCompra { get; set; }
        public decimal ValorPis { get; set; }
        public decimal ValorProdutos { get; set; }
        public decimal ValorSeguro { get; set; }
        public decimal ValorSeguroDigitado { get; set; }
        public string cpfCnpj { get; set; }
        #endregion
    }
}
