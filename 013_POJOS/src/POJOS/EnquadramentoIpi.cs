/*
 * Pairs an integer cod_enquadramento_ipi with its name as two plain auto-properties and no
 * behavior.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class EnquadramentoIpi
    {
        #region Atributos
        public int cod_enquadramento_ipi { get; set; }
        public string nome_enquadramento_ipi { get; set; }
        #endregion
    }
}
