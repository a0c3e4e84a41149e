/*
 * Pairs a price-family id with its name as two auto-properties and no behavior.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FamiliaPreco
    {
        #region Atributos
        public int familia_preco_id { get; set; }
        public string nome_familia_preco { get; set; }
        #endregion
    }
}
