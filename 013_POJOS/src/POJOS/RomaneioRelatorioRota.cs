/*
 * Report row tying romaneio_id, pre_venda_id and nf_saida_id to display names and total_pre_venda;
 * with no logic, ids read 0 and data_emissao null when never set.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RomaneioRelatorioRota
    {
        #region Atributos
        public DateTime? data_emissao { get; set; }
        public int nf_saida_id { get; set; }
        public string nome_forma_pagamento { get; set; }
        public string nome_pessoa { get; set; }
        public string nome_rota { get; set; }
        public string nome_vendedor { get; set; }
        public int pre_venda_id { get; set; }
        public int romaneio_id { get; set; }
        public decimal total_pre_venda { get; set; }
        #endregion
    }
}
