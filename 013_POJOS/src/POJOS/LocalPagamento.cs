/*
 * Holds five values without logic. The three ints default to 0, nome_local_pagamento to null and
 * data_ultima_alteracao to DateTime.MinValue until assigned.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class LocalPagamento
    {
        #region Atributos
        public DateTime data_ultima_alteracao { get; set; }
        public int local_pagamento_id { get; set; }
        public string nome_local_pagamento { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
