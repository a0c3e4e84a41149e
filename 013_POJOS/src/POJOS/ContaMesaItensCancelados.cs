/*
 * Log row for an item cancelled from a mesa account, recording the reason, time, station, user,
 * seller, shift and quantity.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaMesaItensCancelados
    {
        #region Atributos
        public int caixa_turnos_id { get; set; }
        public int conta_mesa_id { get; set; }
        public int conta_mesa_itens_cancelados_id { get; set; }
        public DateTime? data_cancelamento { get; set; }
        public string motivo { get; set; }
        public string nome_estacao { get; set; }
        public string nome_mesa { get; set; }
        /// <summary>
        /// Here produto_id is an int, while Comanda stores it as a string.
        /// </summary>
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public int usuario_id { get; set; }
        public int vendedor_id { get; set; }
        #endregion
    }
}
