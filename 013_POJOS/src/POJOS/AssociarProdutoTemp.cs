/*
 * Temporary link between an NF-e access key, a product id and a referenced product code.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class AssociarProdutoTemp
    {
        #region Atributos
        public int associar_produto_temp_id { get; set; }
        public string chave_nfe { get; set; }
        public int produto_id { get; set; }
        /// <summary>
        /// Unlike produto_id, this reference is a string.
        /// </summary>
        public string produto_id_referencia { get; set; }
        #endregion
    }
}
