/*
 * Holds four int ids and nothing else. Each defaults to 0, so 0 cannot be told apart from unset.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class MercaFacilPedido
    {
        #region Atributos
        public int empresa_id { get; set; }
        public int merca_facil_pedido_id { get; set; }
        public int nf_saida_id { get; set; }
        public int pedido_id { get; set; }
        #endregion
    }
}
