/*
 * Holds four values without logic. Data is nullable, IdLoginSenhas and IdPessoa default to 0, and
 * Senha defaults to null.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class LoginSenhas
    {
        #region Atributos
        public DateTime? Data { get; set; }
        public int IdLoginSenhas { get; set; }
        public int IdPessoa { get; set; }
        public string Senha { get; set; }
        #endregion
    }
}
