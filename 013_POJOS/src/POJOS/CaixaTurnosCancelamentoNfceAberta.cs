/*
 * Records an item cancelled on a consumer invoice still open: shift, invoice number and series,
 * product, quantity, value, operator, supervisor and time.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CaixaTurnosCancelamentoNfceAberta
    {
        #region Atributos
        public int caixa_turnos_cancelamneto_nfce_aberto_id { get; set; }
        public int caixa_turnos_id { get; set; }
        public DateTime? data_hora_cancelamento { get; set; }
        public int numero_nota { get; set; }
        public int operador_id { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public string serie { get; set; }
        public int supervisor_id { get; set; }
        /// <summary>
        /// tipo is free text; this class sets no allowed values.
        /// </summary>
        public string tipo { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
