/*
 * Plain row holding Terminal, operador, turno, tipo and three amounts; hora is a string kept apart
 * from DataMovimento.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelFechamentoTurno
    {
        #region Atributos
        /// <summary>
        /// Non-nullable, so an unset DataMovimento is DateTime.MinValue, not null.
        /// </summary>
        public DateTime DataMovimento { get; set; }
        public string Terminal { get; set; }
        public string hora { get; set; }
        public int nf_saida { get; set; }
        public string observacao { get; set; }
        public string operador { get; set; }
        public string tipo { get; set; }
        public int turno { get; set; }
        public decimal valor { get; set; }
        public decimal valorCaixa { get; set; }
        public decimal valorVenda { get; set; }
        #endregion
    }
}
