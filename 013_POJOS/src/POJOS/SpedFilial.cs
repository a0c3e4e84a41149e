/*
 * Record holding cnpj, registro and linha as strings beside an int sped_filial_id, with no
 * formatting or validation here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class SpedFilial
    {
        #region Atributos
        public string cnpj { get; set; }
        public string linha { get; set; }
        public string registro { get; set; }
        public int sped_filial_id { get; set; }
        #endregion
    }
}
