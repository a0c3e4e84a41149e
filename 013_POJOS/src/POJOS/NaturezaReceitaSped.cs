/*
 * Holds one record of fourteen members with no logic. PIS and COFINS each have a percentual
 * decimal and a quantidade decimal side by side, and nothing here picks one or checks that only
 * one is set. data_inicial and data_final are nullable, so either end may be left null, and
 * importada is a string.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NaturezaReceitaSped
    {
        #region Atributos
        public decimal aliquota_cofins_percentual { get; set; }
        public decimal aliquota_cofins_quantidade { get; set; }
        public decimal aliquota_pis_percentual { get; set; }
        public decimal aliquota_pis_quantidade { get; set; }
        public string codigo_natureza_receita { get; set; }
        public DateTime? data_final { get; set; }
        public DateTime? data_inicial { get; set; }
        public string importada { get; set; }
        public int natureza_receita_sped_id { get; set; }
        public string ncm { get; set; }
        public string ncm_excecao { get; set; }
        public string nome_natureza_receita { get; set; }
        public int tipo_pis_cofins_id { get; set; }
        public string unidade { get; set; }
        #endregion
    }
}
