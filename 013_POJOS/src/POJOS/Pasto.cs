/*
 * Mutable record with no behaviour; both dates are nullable and default to null, while the int ids
 * default to 0, which cannot be told apart from a real id 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Pasto
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public string nome_pasto { get; set; }
        public int pasto_id { get; set; }
        public string tipo { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
