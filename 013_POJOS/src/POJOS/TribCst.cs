/*
 * Record keyed by the string cst_codigo with six independent bool indicators, all false until set,
 * so any combination can be stored.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TribCst
    {
        #region Atributos
        public bool IndRedBC { get; set; }
        public string cst_codigo { get; set; }
        public string cst_descricao { get; set; }
        public bool ind_gDif { get; set; }
        public bool ind_gIBSCBS { get; set; }
        public bool ind_gIBSCBSMono { get; set; }
        public bool ind_gRed { get; set; }
        public bool ind_gTransfCred { get; set; }
        #endregion
    }
}
