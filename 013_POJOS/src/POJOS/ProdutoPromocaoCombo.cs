/*
 * Holds combo-promotion settings for one produto_id as plain properties: quantity and discount
 * figures, usuario_cadastro_id, usuario_alteracao_id and two nullable dates. No rule here links
 * percentual_desconto, desconto_por_quantidade and valor_compra.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoPromocaoCombo
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public decimal desconto_por_quantidade { get; set; }
        /// <summary>
        /// A string, not a bool, so its values are set by whoever fills it.
        /// </summary>
        public string inativo { get; set; }
        public string nome_produto { get; set; }
        public string nome_produto_promocao_combo { get; set; }
        public decimal percentual_desconto { get; set; }
        public int produto_id { get; set; }
        public int produto_promocao_combo_id { get; set; }
        public decimal quantidade_desconto { get; set; }
        /// <summary>
        /// An int here but a decimal in ProdutoPromocaoComboTemp, so moving values between the two
        /// needs a conversion that can drop fractions.
        /// </summary>
        public int quantidade_item { get; set; }
        public int quantidade_item_combo { get; set; }
        public decimal quantidade_limite_desconto_por_quantidade { get; set; }
        public string tag { get; set; }
        public string tipo_desconto_por_quantidade { get; set; }
        public decimal total_compra_item { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal valor_compra { get; set; }
        #endregion
    }
}
