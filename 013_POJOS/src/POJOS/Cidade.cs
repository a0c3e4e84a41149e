/*
 * Holds one city row as three strings, so even cod_cidade is text and keeps any leading zeros.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Cidade
    {
        #region Atributos
        public string cod_cidade { get; set; }
        public string estado { get; set; }
        public string nome_cidade { get; set; }
        #endregion
    }
}
