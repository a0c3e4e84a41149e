/*
 * Holds seven values with no logic. Unlike in Locador_movimento_hora, data_venda here is nullable,
 * and quantidade and quantidade_usada are separate decimals that nothing keeps consistent.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Locador_venda_hora
    {
        #region Atributos
        public DateTime? data_venda { get; set; }
        public int locador_id { get; set; }
        public int locador_venda_hora_id { get; set; }
        public string observacao { get; set; }
        public decimal quantidade { get; set; }
        public decimal quantidade_usada { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
