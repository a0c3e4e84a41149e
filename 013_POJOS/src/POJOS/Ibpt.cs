/*
 * Holds one tax-table row identified by ibpt_id, with codigo, ex, tipo and description, and
 * decimal estadual, municipal, nacionalfederal and importadosfederal values. It also holds source,
 * version, a nullable validity window and audit user ids.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Ibpt
    {
        #region Atributos
        public string chave { get; set; }
        public string codigo { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public string descricao { get; set; }
        public decimal estadual { get; set; }
        public string ex { get; set; }
        public string fonte { get; set; }
        public int ibpt_id { get; set; }
        public decimal importadosfederal { get; set; }
        public decimal municipal { get; set; }
        public decimal nacionalfederal { get; set; }
        public string tipo { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public string versao { get; set; }
        /// <summary>
        /// Both validity dates are nullable, and nothing here checks that vigenciainicio precedes
        /// vigenciafim.
        /// </summary>
        public DateTime? vigenciafim { get; set; }
        public DateTime? vigenciainicio { get; set; }
        #endregion
    }
}
