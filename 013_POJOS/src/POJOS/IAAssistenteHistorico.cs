/*
 * Holds one assistant exchange: the question, the answer and the consulta text, grouped by
 * conversa_id per company and user, with a non-nullable timestamp.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class IAAssistenteHistorico
    {
        #region Atributos
        public string consulta { get; set; }
        public int conversa_id { get; set; }
        public DateTime data_hora { get; set; }
        public int empresa_id { get; set; }
        public int id { get; set; }
        public string pergunta { get; set; }
        public string resposta { get; set; }
        public int usuario_id { get; set; }
        #endregion
    }
}
