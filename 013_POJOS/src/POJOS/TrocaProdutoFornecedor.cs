/*
 * Record where data_lancamento and data_baixa are nullable, so data_baixa can stay null, but
 * data_ultima_alteracao is non-nullable and reads DateTime.MinValue if never set. quantidade and
 * preco_custo are independent decimals with no total computed here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TrocaProdutoFornecedor
    {
        #region Atributos
        public DateTime? data_baixa { get; set; }
        public DateTime? data_lancamento { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public int fornecedor_id { get; set; }
        public string observacao { get; set; }
        public decimal preco_custo { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public int troca_produto_fornecedor_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
