/*
 * Holds per-form, per-field grid column settings. Alignment, format, visibility, width and lock
 * are all strings, so TamanhoColuna carries a width as text, not as a number.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FormataGrade
    {
        #region Atributos
        public string AlinharColuna { get; set; }
        public string FormatoColuna { get; set; }
        public int IdFormataColunaDataGrid { get; set; }
        public string InvisivelColuna { get; set; }
        public string NomeCampo { get; set; }
        public string NomeColuna { get; set; }
        public string NomeFormulario { get; set; }
        public string TamanhoColuna { get; set; }
        public string TravarColuna { get; set; }
        #endregion
    }
}
