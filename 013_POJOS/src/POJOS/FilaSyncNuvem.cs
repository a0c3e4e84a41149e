/*
 * Holds one sync-queue entry: table name, row key, operation text and company id, plus a long seq
 * number.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FilaSyncNuvem
    {
        #region Atributos
        public string chave { get; set; }
        public int empresa_id { get; set; }
        public string nome_tabela { get; set; }
        public string operacao { get; set; }
        public long seq { get; set; }
        #endregion
    }
}
