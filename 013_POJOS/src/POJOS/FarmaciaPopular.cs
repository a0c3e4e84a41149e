/*
 * Data holder for an authorization record tied to nf_saida_id and a vendedor. It holds
 * prescription data (cpf, crm, uf_crm, data_prescricao), pre-authorization and authorization
 * strings, and two totals.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FarmaciaPopular
    {
        #region Atributos
        public string autorizacao { get; set; }
        public string cpf { get; set; }
        public string crm { get; set; }
        public DateTime? data_prescricao { get; set; }
        /// <summary>
        /// Unlike data_prescricao, this date is not nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int farmacia_popular_id { get; set; }
        public int nf_saida_id { get; set; }
        public string pre_autorizacao { get; set; }
        public decimal total { get; set; }
        public decimal total_autorizado { get; set; }
        public string uf_crm { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public int vendedor_id { get; set; }
        #endregion
    }
}
