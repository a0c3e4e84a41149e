/*
 * Stores a named SQL text with its tipo, owning company and creating user; the query text is a
 * plain string.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ConsultaSql
    {
        #region Atributos
        public int consulta_sql_id { get; set; }
        public string consulta_sql_nome { get; set; }
        public string consulta_sql_texto { get; set; }
        public string consulta_sql_tipo { get; set; }
        public int empresa_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
