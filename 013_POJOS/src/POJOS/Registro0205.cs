/*
 * Plain record for one produto_id holding cod_ant_item and desc_ant_item with a nullable data_ini
 * and data_fim; the order of the two dates is not enforced.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Registro0205
    {
        #region Atributos
        public string cod_ant_item { get; set; }
        public DateTime? data_fim { get; set; }
        public DateTime? data_ini { get; set; }
        public string desc_ant_item { get; set; }
        public int produto_id { get; set; }
        public int registro0205_id { get; set; }
        #endregion
    }
}
