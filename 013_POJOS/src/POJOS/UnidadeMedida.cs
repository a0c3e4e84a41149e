/*
 * Plain data holder for a unit of measure with no logic of its own.
 * UteisForms.RetornaIdUnidadeMedidaPadrao reads unidade_medida_id from the instance that
 * UnidadeMedidaDAO returns, and uses 0 when none is found.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class UnidadeMedida
    {
        #region Atributos
        /// <summary>
        /// Both dates are nullable, so an unset date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string descricao_unidade_medida { get; set; }
        public decimal fator_conversao_entrada { get; set; }
        public decimal fator_conversao_saida { get; set; }
        public string nome_unidade_medida { get; set; }
        public string operador { get; set; }
        public string sigla_entrada { get; set; }
        public string sigla_saida { get; set; }
        public int unidade_medida_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public string venda_fracionada { get; set; }
        #endregion
    }
}
