/*
 * Holds eight values without logic. cod_ncm is a string, and all four dates, including
 * vigencia_inicio and vigencia_fim, are nullable, so nothing checks their order.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Ncm
    {
        #region Atributos
        public string cod_ncm { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string nome_ncm { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public DateTime? vigencia_fim { get; set; }
        public DateTime? vigencia_inicio { get; set; }
        #endregion
    }
}
