/*
 * Mutable record with no logic: an id, the group it belongs to, a name, and who created it and who
 * last changed it and when.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Acompanhamento
    {
        #region Atributos
        public int acompanhamento_id { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime data_ultima_alteracao { get; set; }
        public int grupo_id { get; set; }
        public string nome_acompanhamento { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
