/*
 * Record whose dt_ini and dt_fim are strings rather than dates, so comparing periods needs parsing
 * into DateTime first.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TipoCreditoPisCofins
    {
        #region Atributos
        public string cod_cred { get; set; }
        public int credito_pis_cofins_id { get; set; }
        public string desc_cred { get; set; }
        public string dt_fim { get; set; }
        public string dt_ini { get; set; }
        #endregion
    }
}
