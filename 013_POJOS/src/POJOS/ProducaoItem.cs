/*
 * Item row keyed by producao_id with no logic; data_producao is its own copy, so nothing keeps it
 * equal to the parent Producao's date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProducaoItem
    {
        #region Atributos
        public DateTime? data_producao { get; set; }
        public string nome_produto { get; set; }
        public decimal preco_custo { get; set; }
        public int producao_id { get; set; }
        public int producao_item_id { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
