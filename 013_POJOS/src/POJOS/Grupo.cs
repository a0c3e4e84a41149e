/*
 * Data holder for a product group per company. It holds a commission, four margin values, a string
 * exiber_cardapio flag and a foto byte array that stays null until set.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Grupo
    {
        #region Atributos
        public decimal comissao_venda { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public string exiber_cardapio { get; set; }
        public byte[] foto { get; set; }
        public int grupo_id { get; set; }
        public string guid_rallavik { get; set; }
        /// <summary>
        /// The margins are independent decimals, and nothing here keeps margem_minima at or below
        /// margem_maxima.
        /// </summary>
        public decimal margem_bruta { get; set; }
        public decimal margem_maxima { get; set; }
        public decimal margem_minima { get; set; }
        public decimal margem_padrao { get; set; }
        public string nome_grupo { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
