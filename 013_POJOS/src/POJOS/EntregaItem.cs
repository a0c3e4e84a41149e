/*
 * Holds one delivery line that shares entrega_id with Entrega, plus driver name, note, dates and
 * status, as plain auto-properties.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class EntregaItem
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_entrega { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int entrega_id { get; set; }
        public int entrega_item_id { get; set; }
        public string nome_motorista { get; set; }
        public string observacao { get; set; }
        public int produto_id { get; set; }
        /// <summary>
        /// This is an int, unlike the decimal Entrega.quantidade, so a fractional amount such as
        /// 2.5 cannot be stored here.
        /// </summary>
        public int quantidade { get; set; }
        public string status_entrega { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
