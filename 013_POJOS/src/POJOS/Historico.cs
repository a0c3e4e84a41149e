/*
 * Holds a named historico entry with audit user ids. data_ultima_alteracao is not nullable, so
 * when unset it reads as DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Historico
    {
        #region Atributos
        public DateTime data_ultima_alteracao { get; set; }
        public int historico_id { get; set; }
        public string nome_historico { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
