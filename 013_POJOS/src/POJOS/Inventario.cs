/*
 * Holds an inventory header per company with a nullable data_inventario and a produto_id, plus
 * audit user ids and a non-nullable change date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Inventario
    {
        #region Atributos
        public DateTime? data_inventario { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int inventario_id { get; set; }
        public string nome_inventario { get; set; }
        public int produto_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
