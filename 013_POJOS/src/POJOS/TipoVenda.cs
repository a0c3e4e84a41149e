/*
 * Record linking to a price table through tabela_preco_id, which reads 0 when unset; tipo_preco
 * and tipo_venda are free strings with no list of allowed values here, and both dates are
 * nullable.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TipoVenda
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string nome_tipo_venda { get; set; }
        public int tabela_preco_id { get; set; }
        public string tipo_preco { get; set; }
        public string tipo_venda { get; set; }
        public int tipo_venda_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
