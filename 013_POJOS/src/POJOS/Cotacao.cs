/*
 * Header of a cotacao, holding only its id, creation date, company and creating user; supplier and
 * product rows point back through cotacao_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Cotacao
    {
        #region Atributos
        public int cotacao_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public int empresa_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
