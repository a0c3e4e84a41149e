/*
 * Property bag with no logic; data_ultima_alteracao is a non-nullable DateTime, so an unset value
 * reads as DateTime.MinValue, not null.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Pais
    {
        #region Atributos
        public DateTime data_ultima_alteracao { get; set; }
        public string nome_pais { get; set; }
        public int pais_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
