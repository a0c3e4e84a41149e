/*
 * Departamento row with its name and audit user ids; it has a non-nullable last-change date but no
 * creation date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Departamento
    {
        #region Atributos
        public DateTime data_ultima_alteracao { get; set; }
        public int departamento_id { get; set; }
        public string nome_departamento { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
