/*
 * Closing of one totalizer in a shift: the expected movement, the amount counted and their
 * difference.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CaixaFechamento
    {
        #region Atributos
        public int caixa_fechamento_id { get; set; }
        public int caixa_turnos_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_movimento { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        /// <summary>
        /// diferenca is stored, not computed; nothing here derives it from valor_conferido and
        /// valor_movimento, so whoever writes it must keep the three consistent.
        /// </summary>
        public decimal diferenca { get; set; }
        public string totalizador { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal valor_conferido { get; set; }
        public decimal valor_movimento { get; set; }
        #endregion
    }
}
