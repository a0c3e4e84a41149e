/*
 * Holds one item row of twenty-three members with no logic. preco_venda, preco_vendido,
 * percentual_desconto, valor_desconto and total_item are separate stored decimals. Nothing here
 * computes total_item from quantidade and a price, so these values can disagree. peca_servico and
 * reservar_estoque are strings rather than bools.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class OrdemServicoItem
    {
        #region Atributos
        public DateTime? data_emissao { get; set; }
        public string ean { get; set; }
        public int local_estoque_id { get; set; }
        public string modelo { get; set; }
        public string nome_produto { get; set; }
        /// <summary>
        /// nome_tecnico is stored alongside tecnico_id, so the name can differ from the one the id
        /// refers to.
        /// </summary>
        public string nome_tecnico { get; set; }
        public string observacao { get; set; }
        public int ordem_servico_id { get; set; }
        public int ordem_servico_item_id { get; set; }
        public string peca_servico { get; set; }
        public decimal percentual_comissao { get; set; }
        public decimal percentual_desconto { get; set; }
        public string placa { get; set; }
        public decimal preco_custo { get; set; }
        public decimal preco_venda { get; set; }
        public decimal preco_vendido { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public string reservar_estoque { get; set; }
        public int tecnico_id { get; set; }
        public decimal total_item { get; set; }
        public string unidade_medida { get; set; }
        public decimal valor_desconto { get; set; }
        #endregion
    }
}
