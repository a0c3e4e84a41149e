/*
 * Named convenio with its id and creation and last-change audit fields; it carries data only.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Convenio
    {
        #region Atributos
        public int convenio_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string nome_convenio { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
