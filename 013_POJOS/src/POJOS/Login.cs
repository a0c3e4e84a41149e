/*
 * Holds one record of fourteen members and performs no checks. administrador, inativo, operador
 * and supervisor are strings rather than bools, so their accepted values are not constrained here.
 * senha_login is a plain string property, and the four grupo_usuario ids default to 0 when unset.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Login
    {
        #region Atributos
        public string administrador { get; set; }
        public string cpf { get; set; }
        public DateTime? data_nascimento { get; set; }
        public int grupo_usuario_nfce_id { get; set; }
        public int grupo_usuario_pdv_id { get; set; }
        public int grupo_usuario_restaurante_id { get; set; }
        public int grupo_usuario_retaguarda_id { get; set; }
        public string inativo { get; set; }
        public int login_id { get; set; }
        public string nome_login { get; set; }
        public string operador { get; set; }
        public int pessoa_id { get; set; }
        public string senha_login { get; set; }
        public string supervisor { get; set; }
        #endregion
    }
}
