/*
 * Holds one record of fifteen members without logic. atendimento_balcao, mesa_criada, status_mesa
 * and tipo are strings, so their allowed values are not enforced here. consumacao_minina, couvert
 * and taxa_servico are separate decimals that start at 0. Both dates are nullable.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Mesa
    {
        #region Atributos
        public string atendimento_balcao { get; set; }
        public decimal consumacao_minina { get; set; }
        public decimal couvert { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public string mesa_criada { get; set; }
        public int mesa_id { get; set; }
        public string nome_mesa { get; set; }
        public int setor_id { get; set; }
        public string status_mesa { get; set; }
        public decimal taxa_servico { get; set; }
        public string tipo { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
