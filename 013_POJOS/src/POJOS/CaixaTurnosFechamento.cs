/*
 * Closing total of one shift for one payment method.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CaixaTurnosFechamento
    {
        #region Atributos
        public int caixa_turnos_fechamento_id { get; set; }
        public int caixa_turnos_id { get; set; }
        public int forma_pagamento_id { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
