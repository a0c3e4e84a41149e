/*
 * Data holder with no logic; agencia and conta_bancaria are strings, so leading zeros are kept,
 * and nome_banco is a text copy beside banco_id that nothing keeps in step.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaDadoBancario
    {
        #region Atributos
        public string agencia { get; set; }
        public int banco_id { get; set; }
        public string conta_bancaria { get; set; }
        public string nome_banco { get; set; }
        public int pessoa_dado_bancario_id { get; set; }
        public int pessoa_id { get; set; }
        #endregion
    }
}
