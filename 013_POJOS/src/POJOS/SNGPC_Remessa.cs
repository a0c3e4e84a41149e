/*
 * Record with no logic; data_inicial and data_final are independent nullable dates, so nothing
 * here checks that either is set or that the start precedes the end.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class SNGPC_Remessa
    {
        #region Atributos
        public DateTime? data_entrega { get; set; }
        public DateTime? data_final { get; set; }
        public DateTime? data_inicial { get; set; }
        public int empresa_id { get; set; }
        public string nome_arquivo { get; set; }
        public int sngpc_remessa_id { get; set; }
        public string tipo { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
