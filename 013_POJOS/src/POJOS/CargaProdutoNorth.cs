/*
 * Product row with upper-case names: EAN, description, NCM, and ids for rate, PIS/COFINS, unit,
 * section, group, subgroup and category.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CargaProdutoNorth
    {
        #region Atributos
        public int ALIQUOTA_ID { get; set; }
        public int PISCOFINS_ID { get; set; }
        public int PRODUTO_CATEGORIA_ID { get; set; }
        public string PRODUTO_DECRICAO { get; set; }
        /// <summary>
        /// EAN and NCM are text, so leading zeros survive.
        /// </summary>
        public string PRODUTO_EAN { get; set; }
        public int PRODUTO_GRUPO_ID { get; set; }
        public string PRODUTO_NCM { get; set; }
        public int PRODUTO_SECAO_ID { get; set; }
        public int PRODUTO_SUBGRUPO_ID { get; set; }
        public int UNIDADE_ID { get; set; }
        #endregion
    }
}
