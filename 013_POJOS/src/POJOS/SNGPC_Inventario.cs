/*
 * Record of auto-properties with no logic. unidade_anvisa is an int here but a string in
 * SNGPC_Movimento, so copying between the two needs a conversion; quantidade is decimal, allowing
 * fractional amounts.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class SNGPC_Inventario
    {
        #region Atributos
        public string classe_terapeutica { get; set; }
        public DateTime? data_inventario { get; set; }
        public int empresa_id { get; set; }
        public string lote { get; set; }
        public string nome_produto { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public string registro_ms { get; set; }
        public int sngpc_inventario_id { get; set; }
        public int unidade_anvisa { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
