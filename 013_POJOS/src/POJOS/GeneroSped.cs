/*
 * Holds a SPED genre code and name keyed by genero_sped_id, with audit fields: nullable creation
 * and change dates and the ids of the users who set them.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class GeneroSped
    {
        #region Atributos
        public string cod_genero_sped { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int genero_sped_id { get; set; }
        public string nome_genero_sped { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
