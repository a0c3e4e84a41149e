/*
 * Holds one row of eleven members with no logic. atualiza, auditoria, consulta, deleta, insere and
 * relatorio are strings, not bools, so any text is accepted. login_id and menu_permissao_id
 * default to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class MenuPermissao
    {
        #region Atributos
        public string atualiza { get; set; }
        public string auditoria { get; set; }
        public string consulta { get; set; }
        public string deleta { get; set; }
        public string insere { get; set; }
        public int login_id { get; set; }
        public string menu { get; set; }
        public int menu_permissao_id { get; set; }
        public string nome { get; set; }
        public string nome_form { get; set; }
        public string relatorio { get; set; }
        #endregion
    }
}
