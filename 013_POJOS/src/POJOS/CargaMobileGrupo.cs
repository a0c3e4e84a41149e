/*
 * Product group for a mobile load, with a name, a photo as raw bytes and a text id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CargaMobileGrupo
    {
        #region Atributos
        public int codgrupo { get; set; }
        /// <summary>
        /// As an array reference, foto stays null until an image is assigned.
        /// </summary>
        public byte[] foto { get; set; }
        public string grupo { get; set; }
        public string guid_pos { get; set; }
        #endregion
    }
}
