/*
 * Row with no logic that stores both preco_anterior and preco_atual. The difference (10.00 to
 * 12.50 gives 2.50) is left for readers to compute, and nome_usuario is a copy beside
 * usuario_cadastro_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoAlteracaoPreco
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public string ean_principal { get; set; }
        public int empresa_id { get; set; }
        public string nome_produto { get; set; }
        public string nome_usuario { get; set; }
        public string origem { get; set; }
        public decimal preco_anterior { get; set; }
        public decimal preco_atual { get; set; }
        public int produto_alteracao_preco_id { get; set; }
        public int produto_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
