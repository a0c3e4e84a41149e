/*
 * Plain record linking a produto_id and lote to a nullable data_validade, with quantidade_entrada,
 * quantidade_saida and document ids.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoValidade
    {
        #region Atributos
        public string consolidado { get; set; }
        public int controle_perda_id { get; set; }
        public DateTime? data_validade { get; set; }
        public string ean { get; set; }
        public int empresa_id { get; set; }
        public int item_id { get; set; }
        public int local_estoque_id { get; set; }
        public string lote { get; set; }
        public int nf_entrada_id { get; set; }
        public int nf_saida_id { get; set; }
        public string nome_produto { get; set; }
        public int produto_id { get; set; }
        public int qte_dias { get; set; }
        public decimal quantidade_entrada { get; set; }
        public decimal quantidade_saida { get; set; }
        /// <summary>
        /// saldo and qte_dias are stored as given; nothing here derives saldo from
        /// quantidade_entrada minus quantidade_saida, or qte_dias from data_validade.
        /// </summary>
        public decimal saldo { get; set; }
        #endregion
    }
}
