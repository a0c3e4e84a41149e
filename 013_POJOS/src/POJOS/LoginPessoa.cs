/*
 * Holds four values without logic: two int ids that default to 0 and two strings, NomePessoa and
 * Senha.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class LoginPessoa
    {
        #region Atributos
        public int IdLogin { get; set; }
        public int IdPessoa { get; set; }
        public string NomePessoa { get; set; }
        public string Senha { get; set; }
        #endregion
    }
}
