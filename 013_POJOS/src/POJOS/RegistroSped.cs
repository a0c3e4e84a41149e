/*
 * Plain record holding one text linha with its registro, tipo, tipo_sped and empresa_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RegistroSped
    {
        #region Atributos
        /// <summary>
        /// Non-nullable, so an unset data is DateTime.MinValue rather than null, unlike the
        /// nullable dates in the other classes.
        /// </summary>
        public DateTime data { get; set; }
        public int empresa_id { get; set; }
        public int id_nota { get; set; }
        public string linha { get; set; }
        public string registro { get; set; }
        public int registro_sped_id { get; set; }
        public string sincronizado { get; set; }
        public string tipo { get; set; }
        public string tipo_sped { get; set; }
        #endregion
    }
}
