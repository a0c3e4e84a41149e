/*
 * Holds a named grau_sangue entry with audit fields: nullable creation and change dates and the
 * ids of the creating and changing users.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class GrauSangue
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int grau_sangue_id { get; set; }
        public string nome_grau_sangue { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
