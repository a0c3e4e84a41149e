/*
 * Holds one update note with a non-nullable timestamp, an int sequencial and a visto string flag.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class HistoricoAtualizacoes
    {
        #region Atributos
        public DateTime data_hora { get; set; }
        public string descricao { get; set; }
        public int historico_atualizacoes_id { get; set; }
        public int sequencial { get; set; }
        public string visto { get; set; }
        #endregion
    }
}
