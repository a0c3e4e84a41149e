/*
 * Three-property data holder pairing a pessoa_id with a codigo_cartao string and a nome_pessoa
 * copy; it has no logic.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaCartao
    {
        #region Atributos
        public string codigo_cartao { get; set; }
        public string nome_pessoa { get; set; }
        public int pessoa_id { get; set; }
        #endregion
    }
}
