/*
 * Plain holder of commission totals per seller and product group, split by NaturezaOperacao; both
 * totals are stored decimals.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class VendasComissaSinteticoGrupo
    {
        #region Atributos
        public string NaturezaOperacao { get; set; }
        public string NomeVendedor { get; set; }
        public int VendedorId { get; set; }
        public string nome_grupo { get; set; }
        public decimal total_comissao { get; set; }
        public decimal total_venda { get; set; }
        #endregion
    }
}
