/*
 * Header of a mesa account, holding table, customer, seller, sector and shift ids, status strings,
 * money totals and audit fields.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaMesa
    {
        #region Atributos
        public int conta_mesa_id { get; set; }
        /// <summary>
        /// Two status fields exist, conta_mesa_status and status_mesa; both are free strings and
        /// nothing here keeps them consistent.
        /// </summary>
        public string conta_mesa_status { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_movimento { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int guia_id { get; set; }
        public int nf_saida_id { get; set; }
        public string nome_mesa { get; set; }
        public string nome_pessoa { get; set; }
        public string nome_vendedor { get; set; }
        public int pessoa_id { get; set; }
        public int quantidade_pessoas { get; set; }
        public int setor_id { get; set; }
        public string status_mesa { get; set; }
        /// <summary>
        /// subtotal and valor_total are stored values; nothing here sums items or adds couvert,
        /// taxa and gorjeta, so each is set on its own.
        /// </summary>
        public decimal subtotal { get; set; }
        public decimal taxa_entrega { get; set; }
        public string tipo_mesa { get; set; }
        public int turno_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal valor_couvert { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_gorjeta { get; set; }
        public decimal valor_taxa_servico { get; set; }
        public decimal valor_total { get; set; }
        public int vendedor_id { get; set; }
        #endregion
    }
}
