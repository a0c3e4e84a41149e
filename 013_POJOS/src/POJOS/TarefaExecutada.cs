/*
 * Record with no logic; data_cadastro is nullable, and nome_estacao and tarefa_executada_nome are
 * free strings with no length or format check.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TarefaExecutada
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public int empresa_id { get; set; }
        public string nome_estacao { get; set; }
        public int tarefa_executada_id { get; set; }
        public string tarefa_executada_nome { get; set; }
        #endregion
    }
}
