/*
 * Item data holder with no logic. sub_total and total_item are stored, not computed, so changing
 * quantidade, preco_vendido, descontos or acrescimos leaves them as they were.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PreVendaItem
    {
        #region Atributos
        public string Ean { get; set; }
        public string NomeProduto { get; set; }
        public string Referencia { get; set; }
        public string UnidadeSaida { get; set; }
        public decimal acrescimos { get; set; }
        public DateTime? data_validade { get; set; }
        public decimal descontos { get; set; }
        public int entrega { get; set; }
        public byte[] foto { get; set; }
        public int local_estoque_id { get; set; }
        public decimal metro_cubico { get; set; }
        public string observacao { get; set; }
        /// <summary>
        /// The percentual_* fields sit beside the absolute descontos and acrescimos, and nothing
        /// here derives one from the other.
        /// </summary>
        public decimal percentual_acrescimo { get; set; }
        public decimal percentual_desconto { get; set; }
        public int pre_venda_id { get; set; }
        public int pre_venda_item_id { get; set; }
        public decimal preco_custo { get; set; }
        public decimal preco_venda { get; set; }
        public decimal preco_vendido { get; set; }
        public int produto_id { get; set; }
        /// <summary>
        /// produto_id_kit and quantidade_kit default to 0 when unset, and that 0 cannot be told
        /// apart from a real id or quantity of 0.
        /// </summary>
        public int produto_id_kit { get; set; }
        public decimal quantidade { get; set; }
        public decimal quantidade_kit { get; set; }
        public string reservar_estoque { get; set; }
        public int sngpc_movimento_id { get; set; }
        public decimal sub_total { get; set; }
        public decimal total_item { get; set; }
        #endregion
    }
}
