/*
 * Holds figures for one produto_id as plain properties with no logic. Nothing checks that parts
 * fit inside totals, for example that gorduras_saturadas and gorduras_trans stay within
 * gorduras_totais.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoTabelaNutricional
    {
        #region Atributos
        public decimal acucares_adicionados { get; set; }
        public decimal acucares_totais { get; set; }
        /// <summary>
        /// The alto_ and imprime_ fields are strings rather than bools, so their accepted values
        /// are set by the code that fills and reads them.
        /// </summary>
        public string alto_acucar_adicionado { get; set; }
        public string alto_gordura_saturada { get; set; }
        public string alto_sodio { get; set; }
        public decimal carboidratos { get; set; }
        public decimal fibra_alimentar { get; set; }
        public decimal galactose { get; set; }
        public decimal gorduras_saturadas { get; set; }
        public decimal gorduras_totais { get; set; }
        public decimal gorduras_trans { get; set; }
        public string imprime_lactose_galactose { get; set; }
        /// <summary>
        /// The five informacao_extra strings are independent slots with no ordering rule.
        /// </summary>
        public string informacao_extra1 { get; set; }
        public string informacao_extra2 { get; set; }
        public string informacao_extra3 { get; set; }
        public string informacao_extra4 { get; set; }
        public string informacao_extra5 { get; set; }
        public decimal lactose { get; set; }
        public int produto_id { get; set; }
        public int produto_tabela_nutricional_id { get; set; }
        public decimal proteinas { get; set; }
        /// <summary>
        /// quantidade, quantidade_embalagem and valor_energetico are ints, unlike the decimal
        /// fields around them, so they hold only whole numbers.
        /// </summary>
        public int quantidade { get; set; }
        public int quantidade_embalagem { get; set; }
        public decimal sodio { get; set; }
        public string unidade_porcao { get; set; }
        public int valor_energetico { get; set; }
        #endregion
    }
}
