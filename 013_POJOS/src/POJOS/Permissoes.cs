/*
 * Mutable record with no methods. Each right (Atualiza, Consulta, Deleta, Insere, Relatorio,
 * Permitir) is a free string, so its allowed values are set by the code that reads and writes it.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Permissoes
    {
        #region Atributos
        public string Atualiza { get; set; }
        public string Consulta { get; set; }
        /// <summary>
        /// Dates and times are separate nullable fields; null means unset, and the time is never
        /// folded into the DateTime here.
        /// </summary>
        public DateTime? DataCadastro { get; set; }
        public DateTime? DataUltimaAlteracao { get; set; }
        public string Deleta { get; set; }
        public TimeSpan? HoraCadastro { get; set; }
        public TimeSpan? HoraUltimaAlteracao { get; set; }
        public int IdLogin { get; set; }
        public int IdPermissoes { get; set; }
        public int IdUsuarioAlteracao { get; set; }
        public int IdUsuarioCadastro { get; set; }
        public string Insere { get; set; }
        public string Modulo { get; set; }
        public string NomeForm { get; set; }
        public string Permitir { get; set; }
        public string Relatorio { get; set; }
        #endregion
    }
}
