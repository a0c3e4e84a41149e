/*
 * Link row between tipo_venda_id and forma_pagamento_id that also carries nome_forma_pagamento as
 * text.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TipoVendaFormaPagamento
    {
        #region Atributos
        public int forma_pagamento_id { get; set; }
        public string nome_forma_pagamento { get; set; }
        public int tipo_venda_forma_pagamento_id { get; set; }
        public int tipo_venda_id { get; set; }
        #endregion
    }
}
