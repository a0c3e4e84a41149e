/*
 * Record with no logic; both dates are nullable, while teste_form_id and the two user ids are ints
 * that read 0 when never assigned.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TesteForm
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int teste_form_id { get; set; }
        public string teste_form_nome { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
