/*
 * Holds an operation record with name, text and audit fields; the two dates are nullable, and the
 * user ids read 0 until set.
 */
using System;

namespace POJOS
{
   public class Operacao
    { 
        public int operacao_id { get; set; }
        public string nome_operacao { get; set; }
        public string operacao { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int usuario_cadastro_id { get; set; }
        public int usuario_alteracao_id { get; set; }
    }
}
