/*
 * Records one table transfer: origin and destination account ids with table names stored as text,
 * plus the company, the creating user and a nullable date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class HistoricoTransferenciaMesa
    {
        #region Atributos
        public int conta_destino_id { get; set; }
        public int conta_origem_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public int empresa_id { get; set; }
        public int historico_transferencia_mesa_id { get; set; }
        public string nome_mesa_destino { get; set; }
        public string nome_mesa_origem { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
