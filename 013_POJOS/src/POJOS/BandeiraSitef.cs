/*
 * Maps a numeric code to a card brand name and a type label.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class BandeiraSitef
    {
        #region Atributos
        public string bandeira { get; set; }
        public int codigo { get; set; }
        public string tipo { get; set; }
        #endregion
    }
}
