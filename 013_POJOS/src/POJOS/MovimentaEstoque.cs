/*
 * Holds one record of nineteen members with no behaviour. EstoqueAnterior and QuantidadeAnterior
 * sit beside Quantidade, but nothing here computes one from the others. DataCadastro and
 * HoraCadastro split date and time into two nullable parts, while data_movimento is a non-nullable
 * DateTime. nf_entrada_id, nf_saida_id and IdNfItens are plain ints that default to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class MovimentaEstoque
    {
        #region Atributos
        public string CFOP { get; set; }
        public DateTime? DataCadastro { get; set; }
        public decimal EstoqueAnterior { get; set; }
        public string Historico { get; set; }
        public TimeSpan? HoraCadastro { get; set; }
        public int IdEmpresa { get; set; }
        public int IdLocalEstoque { get; set; }
        public int IdMovimentaEstoque { get; set; }
        public int IdNfItens { get; set; }
        public int IdOperacaoEstorno { get; set; }
        public int IdOperacaoMovimentaEstoque { get; set; }
        public int IdProduto { get; set; }
        public int IdUsuarioCadastro { get; set; }
        public decimal PrecoCusto { get; set; }
        public decimal Quantidade { get; set; }
        public decimal QuantidadeAnterior { get; set; }
        public DateTime data_movimento { get; set; }
        public int nf_entrada_id { get; set; }
        public int nf_saida_id { get; set; }
        #endregion
    }
}
