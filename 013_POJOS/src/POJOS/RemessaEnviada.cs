/*
 * Four int identifiers with no logic; since int cannot be null, an unset id reads as 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RemessaEnviada
    {
        #region Atributos
        public int empresa_id { get; set; }
        public int numero_remessa { get; set; }
        public int remessa_enviada_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
