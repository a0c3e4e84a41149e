/*
 * Data holder with no logic; data_producao is nullable but data_ultima_alteracao is not, so an
 * unset change date reads as DateTime.MinValue rather than null.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Producao
    {
        #region Atributos
        public DateTime? data_producao { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int local_estoque_id { get; set; }
        public string observacao { get; set; }
        public int producao_id { get; set; }
        public string status_producao { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
