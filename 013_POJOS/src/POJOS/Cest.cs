/*
 * CEST entry: the code, an NCM, an item, a category and a description, with a validity range and
 * audit fields.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Cest
    {
        #region Atributos
        public string categoria { get; set; }
        public string cest { get; set; }
        public int cest_id { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        /// <summary>
        /// Both ends of the validity range are nullable, so either may be unset.
        /// </summary>
        public DateTime? data_vigencia_final { get; set; }
        public DateTime? data_vigencia_inicial { get; set; }
        public string descricao { get; set; }
        public string item { get; set; }
        public string ncm { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
