/*
 * Bank account row with agencia, numero_conta, owning company, valor_multa and a listar_fluxocaixa
 * flag kept as a string.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaBancaria
    {
        #region Atributos
        public string agencia { get; set; }
        public int conta_bancaria_id { get; set; }
        public int empresa_id { get; set; }
        public string listar_fluxocaixa { get; set; }
        public string numero_conta { get; set; }
        public decimal valor_multa { get; set; }
        #endregion
    }
}
