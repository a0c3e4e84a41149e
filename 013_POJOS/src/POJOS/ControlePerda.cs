/*
 * Stock loss record for one product at one stock location, with quantity, cost, motivo, supplier
 * and flags for posting and stock consolidation.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ControlePerda
    {
        #region Atributos
        /// <summary>
        /// baixado and consolida_estoque are string flags; their values are not defined here.
        /// </summary>
        public string baixado { get; set; }
        public string consolida_estoque { get; set; }
        public int controle_perda_id { get; set; }
        public DateTime? data { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string ean { get; set; }
        public int empresa_id { get; set; }
        public int fornecedor_id { get; set; }
        public int local_estoque_id { get; set; }
        public int motivo_id { get; set; }
        public string nome_fornecedor { get; set; }
        /// <summary>
        /// Product and supplier names are stored next to their ids; nothing here keeps them in
        /// step.
        /// </summary>
        public string nome_produto { get; set; }
        public string observacao { get; set; }
        public decimal preco_custo { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
