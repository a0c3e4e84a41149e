/*
 * Header linking origin and destination companies and stock locations by int ids; nothing here
 * stops origin equal to destination, and data_transferencia is non-nullable, reading
 * DateTime.MinValue when unset.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Transferencia
    {
        #region Atributos
        public DateTime data_transferencia { get; set; }
        public int empresa_destino_id { get; set; }
        public int empresa_origem_id { get; set; }
        public int local_estoque_destino_id { get; set; }
        public int local_estoque_origem_id { get; set; }
        public string status_transferencia { get; set; }
        public int transferencia_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
