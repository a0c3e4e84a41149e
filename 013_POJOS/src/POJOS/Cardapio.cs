/*
 * Menu item: name, EAN, price, size, unit, group, subgroup and category, commission values for
 * waiter and guide, and flags allowing a guide commission and a price change at sale.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Cardapio
    {
        #region Atributos
        public int cardapio_id { get; set; }
        public int categoria_id { get; set; }
        /// <summary>
        /// Commissions are decimal, so fractional values are kept exactly.
        /// </summary>
        public decimal comissao_garcon { get; set; }
        public decimal comissao_guia { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public string ean { get; set; }
        public int grupo_id { get; set; }
        public string nome_cardapio { get; set; }
        /// <summary>
        /// Both flags are strings rather than bools, so callers compare them against whatever text
        /// the data holds.
        /// </summary>
        public string paga_comissao_guia { get; set; }
        public string permite_alteracao_preco_venda { get; set; }
        public decimal preco_venda { get; set; }
        public int subgrupo_id { get; set; }
        public string tamanho { get; set; }
        public int unidade_medida_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
