/*
 * Minimal emitente record with id, name and a cpf or cnpj string.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Emitente
    {
        #region Atributos
        public string CpfCnpjEmitente { get; set; }
        public int IdEmitente { get; set; }
        public string NomeEmitente { get; set; }
        #endregion
    }
}
