/*
 * Holds a promotion's settings as plain properties: a nullable data_inicial and data_final, seven
 * day strings from domingo to sabado, quantity limits and user ids. Nothing here checks that
 * data_inicial comes before data_final or applies any of the settings.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Promocao
    {
        #region Atributos
        /// <summary>
        /// IdProdutoCruzado is an int and promocao_cruzada is a string; nothing here ties one to
        /// the other.
        /// </summary>
        public int IdProdutoCruzado { get; set; }
        public decimal Preco { get; set; }
        public decimal PrecoNormal { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_final { get; set; }
        public DateTime? data_inicial { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        /// <summary>
        /// Each day field is a string, not a bool, so which values switch a day on is decided by
        /// the code that reads it.
        /// </summary>
        public string domingo { get; set; }
        public int empresa_id { get; set; }
        public string nome_promocao { get; set; }
        public string promocao_cruzada { get; set; }
        public int promocao_id { get; set; }
        public decimal quantidade_desconto { get; set; }
        public decimal quantidade_fixa { get; set; }
        public decimal quantidade_maxima { get; set; }
        public string quarta { get; set; }
        public string quinta { get; set; }
        public string sabado { get; set; }
        public string segunda { get; set; }
        public string sexta { get; set; }
        public string terca { get; set; }
        public string tipo_desconto_por_quantidade { get; set; }
        public int tipo_promocao { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
