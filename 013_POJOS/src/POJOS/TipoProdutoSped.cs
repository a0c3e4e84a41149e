/*
 * Record whose key is the string cod_tipo_produto_sped, with no int id of its own; dates are
 * nullable and user ids default to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TipoProdutoSped
    {
        #region Atributos
        public string cod_tipo_produto_sped { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string nome_tipo_produto_sped { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
