/*
 * Request payload for a user with an int company id and cnpj, nome, email, senha and permissao as
 * plain strings.
 */
using System;

namespace POJOS.CltV2
{
    public class CltV2UsuarioRequest
    {
        #region Atributos
        public int id_empresa { get; set; }
        public string cnpj { get; set; }
        public string nome { get; set; }
        public string email { get; set; }
        public string senha { get; set; }
        public string permissao { get; set; }
        #endregion
    }
}
