/*
 * Data holder with no behaviour; nivel is a string rather than a number, so comparing levels as
 * text puts "10" before "9" unless callers convert it first.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PlanoContaContabil
    {
        #region Atributos
        public string cod_cta { get; set; }
        public string cod_nat_cc { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string ind_cta { get; set; }
        public string nivel { get; set; }
        public string nome_cta { get; set; }
        public int plano_conta_contabil_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
