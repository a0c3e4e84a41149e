/*
 * Product category under a subgroup, with both names and four margin values: gross, minimum,
 * maximum and default.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Categoria
    {
        #region Atributos
        public DateTime DataUltimaAlteracao { get; set; }
        public int IdCategoria { get; set; }
        public int IdSubGrupo { get; set; }
        public int IdUsuarioAlteracao { get; set; }
        public int IdUsuarioCadastro { get; set; }
        public string NomeCategoria { get; set; }
        public string NomeSubGrupo { get; set; }
        /// <summary>
        /// The margins are stored independently; nothing here keeps margem_minima at or below
        /// margem_maxima.
        /// </summary>
        public decimal margem_bruta { get; set; }
        public decimal margem_maxima { get; set; }
        public decimal margem_minima { get; set; }
        public decimal margem_padrao { get; set; }
        #endregion
    }
}
