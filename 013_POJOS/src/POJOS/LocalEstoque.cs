/*
 * Holds six values without logic. data_ultima_alteracao is non-nullable, so it reads as
 * DateTime.MinValue until set, and the four int ids default to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class LocalEstoque
    {
        #region Atributos
        public DateTime data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int local_estoque_id { get; set; }
        public string nome { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
