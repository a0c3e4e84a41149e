/*
 * Pis/Cofins Cst entry with a description, links to a tipo_piscofins and a plano_conta_contabil,
 * and audit fields with a non-nullable last-change date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CstPisCofins
    {
        #region Atributos
        public string cod_cst { get; set; }
        public int cst_piscofins_id { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public string descricao_cst { get; set; }
        public int plano_conta_contabil_id { get; set; }
        public int tipo_piscofins_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
