/*
 * Pessoa with one extra int, quantidade; it inherits every Pessoa member, nested references
 * included.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaSemCompra : Pessoa
    {
        #region Atributos
        public int quantidade { get; set; }
        #endregion
    }
}
