/*
 * Row under one producao_item_id; quantidade is a decimal with no sign or range check, and
 * nome_produto is a text copy beside produto_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProducaoItemInsumos
    {
        #region Atributos
        public string nome_produto { get; set; }
        public int producao_item_id { get; set; }
        public int producao_item_insumos_id { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
