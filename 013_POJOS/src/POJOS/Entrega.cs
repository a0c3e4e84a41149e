/*
 * Data holder for a delivery row that mixes snake_case fields with PascalCase display values such
 * as NomeEmpresa, Saldo and UnidadeMedida, which nothing here computes. It references sale
 * documents through cupom_fiscal_id and nf_saida_id. Unset int ids read as 0, and the three dates
 * are nullable.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Entrega
    {
        #region Atributos
        public string NomeEmpresa { get; set; }
        public string NomePessoa { get; set; }
        public string NomeProduto { get; set; }
        public decimal Saldo { get; set; }
        public string UnidadeMedida { get; set; }
        public int cupom_fiscal_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_previsao_entrega { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int entrega_id { get; set; }
        public int nf_saida_id { get; set; }
        public int pessoa_id { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        /// <summary>
        /// No check here keeps quantidade_entregue at or below quantidade.
        /// </summary>
        public decimal quantidade_entregue { get; set; }
        public string status_entrega { get; set; }
        public int tipo_entrega { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
