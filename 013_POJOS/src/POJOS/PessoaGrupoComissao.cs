/*
 * Link record between pessoa_id and grupo_id that also carries a nome_grupo text copy; nothing
 * here rejects duplicate pairs.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaGrupoComissao
    {
        #region Atributos
        public int grupo_id { get; set; }
        public string nome_grupo { get; set; }
        public int pessoa_grupo_comissao_id { get; set; }
        public int pessoa_id { get; set; }
        #endregion
    }
}
