/*
 * Three-field record: an int sala_id, which starts at 0, and two strings that start null.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Sala
    {
        #region Atributos
        public string nome_sala { get; set; }
        public string observacao { get; set; }
        public int sala_id { get; set; }
        #endregion
    }
}
