/*
 * Header of a stock count: name, date, company and stock location, plus audit fields. The counted
 * item rows carry the same balanco_id key.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Balanco
    {
        #region Atributos
        public int balanco_id { get; set; }
        public DateTime? data_balanco { get; set; }
        /// <summary>
        /// Non-nullable unlike data_balanco, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int local_estoque_id { get; set; }
        public string nome_balanco { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
