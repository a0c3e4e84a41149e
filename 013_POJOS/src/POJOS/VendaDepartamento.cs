/*
 * Plain holder of per-department figures; percentual, valor_custo and valor_venda are stored
 * decimals, and nothing here computes percentual from the values.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class VendaDepartamento
    {
        #region Atributos
        public int departamento_id { get; set; }
        public string nome_departamento { get; set; }
        public decimal percentual { get; set; }
        public int qte_funcionario { get; set; }
        public decimal valor_custo { get; set; }
        public decimal valor_venda { get; set; }
        #endregion
    }
}
