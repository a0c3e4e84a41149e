/*
 * Data holder with no logic; Administrador, Operador, Supervisor and Permitir are strings rather
 * than bool, and nothing here limits their values.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PermissaoNFEC
    {
        #region Atributos
        public string Administrador { get; set; }
        public string NomeForm { get; set; }
        public string Operador { get; set; }
        public string Permitir { get; set; }
        public string Supervisor { get; set; }
        public int pessoa_id { get; set; }
        #endregion
    }
}
