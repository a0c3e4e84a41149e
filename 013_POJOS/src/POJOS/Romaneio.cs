/*
 * Data holder with no logic. The strings NomeVendedor and nome_rota sit beside vendedor_id and
 * rota_id with nothing keeping them in step, and unset ids read as 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Romaneio
    {
        #region Atributos
        public string NomeVendedor { get; set; }
        public DateTime? data_cadastro { get; set; }
        public int empresa_id { get; set; }
        public string nome_login { get; set; }
        public string nome_rota { get; set; }
        public string observacao { get; set; }
        public int romaneio_id { get; set; }
        public int rota_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public int vendedor_id { get; set; }
        #endregion
    }
}
