/*
 * Movement record of auto-properties with no behaviour, holding product, lot and quantity,
 * document and prescription fields, buyer and patient fields, and links through nf_saida_id and
 * pre_venda_id. Dates are nullable while every int, idade included, defaults to 0, so an unset
 * idade and an idade of 0 cannot be told apart.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class SNGPC_Movimento
    {
        #region Atributos
        public string cid { get; set; }
        public string classe_terapeutica { get; set; }
        public DateTime? data_movimento { get; set; }
        public DateTime? data_prescricao { get; set; }
        public int empresa_id { get; set; }
        public int idade { get; set; }
        public string lote { get; set; }
        public int medico_id { get; set; }
        public string motivo_baixa { get; set; }
        public int nf_saida_id { get; set; }
        public string nome_comprador { get; set; }
        public string nome_paciente { get; set; }
        public string nome_produto { get; set; }
        public string numeracao_notificacao { get; set; }
        public string numero_documento { get; set; }
        public string orgao_expedidor { get; set; }
        public int pre_venda_id { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public string registro_ms { get; set; }
        public string sexo { get; set; }
        public int sngpc_movimento_id { get; set; }
        public string tipo_documento { get; set; }
        public string tipo_receituario { get; set; }
        public string tipo_uso { get; set; }
        public string uf_documento { get; set; }
        /// <summary>
        /// Declared as string, unlike the int unidade_anvisa of SNGPC_Inventario; moving a value
        /// from one to the other needs parsing or formatting.
        /// </summary>
        public string unidade_anvisa { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
