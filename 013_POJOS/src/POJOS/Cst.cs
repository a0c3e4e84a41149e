/*
 * Cst code entry with its name, a csosn string and creation and last-change audit fields; cod_cst
 * is text, not a number.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Cst
    {
        #region Atributos
        public string cod_cst { get; set; }
        public string csosn { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string nome_cst { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
