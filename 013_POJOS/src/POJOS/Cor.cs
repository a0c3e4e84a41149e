/*
 * Cor entry with a name, a ref_cor reference string and creation and last-change audit fields.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Cor
    {
        #region Atributos
        public int cor_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string nome_cor { get; set; }
        public string ref_cor { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
