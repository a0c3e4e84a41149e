/*
 * Holds eleven values with no logic. IdUsuarioAlteracao is a string while IdUsuarioCadastro is an
 * int, and each date has a separate nullable TimeSpan for its time. percentual_pis_cofins is a
 * decimal that starts at 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NcmNaoTributado
    {
        #region Atributos
        public int AliquotaEcfId { get; set; }
        public string CodNcm { get; set; }
        public DateTime? DataCadastro { get; set; }
        public DateTime? DataUltimaAlteracao { get; set; }
        public TimeSpan? HoraCadastro { get; set; }
        public TimeSpan? HoraUltimaAlteracao { get; set; }
        public int IdNcmNaoTributado { get; set; }
        public string IdUsuarioAlteracao { get; set; }
        public int IdUsuarioCadastro { get; set; }
        public string NomeNcmNaoTributado { get; set; }
        public decimal percentual_pis_cofins { get; set; }
        #endregion
    }
}
