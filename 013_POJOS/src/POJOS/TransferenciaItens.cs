/*
 * Line tied to its header by transferencia_id; data_validade is a non-nullable DateTime
 * (DateTime.MinValue when unset) while data_cadastro is nullable, and quantidade and preco_custo
 * are independent decimals with no total computed here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TransferenciaItens
    {
        #region Atributos
        public string EAN { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime data_validade { get; set; }
        public int empresa_id { get; set; }
        public int local_estoque_id { get; set; }
        public string nome_produto { get; set; }
        public decimal preco_custo { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public int transferencia_id { get; set; }
        public int transferencia_itens_id { get; set; }
        #endregion
    }
}
