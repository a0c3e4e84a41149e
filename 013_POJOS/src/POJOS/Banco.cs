/*
 * Bank register entry: a bank code and name, with the ids of who created it and who last changed
 * it.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Banco
    {
        #region Atributos
        public int banco_id { get; set; }
        /// <summary>
        /// The code is text, so a value like 001 keeps its zeros.
        /// </summary>
        public string codbanco { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public string nome_banco { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
