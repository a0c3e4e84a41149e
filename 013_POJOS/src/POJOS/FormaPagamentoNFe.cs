/*
 * Pairs a string forma_pagamento_id, not an int, with its display name.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FormaPagamentoNFe
    {
        #region Atributos
        public string forma_pagamento_id { get; set; }
        public string nome_forma_pagamento { get; set; }
        #endregion
    }
}
