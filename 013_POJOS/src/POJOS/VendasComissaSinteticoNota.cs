/*
 * Plain holder of commission totals per invoice (modelo, serie, numero_nota), with seller,
 * customer and a nullable departure date; totals are stored, not computed.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class VendasComissaSinteticoNota
    {
        #region Atributos
        public string NaturezaOperacao { get; set; }
        public DateTime? data_saida { get; set; }
        public string modelo { get; set; }
        public string nome_pessoa { get; set; }
        public string nome_vendedor { get; set; }
        public int numero_nota { get; set; }
        public string serie { get; set; }
        public decimal total_comissao { get; set; }
        public decimal total_venda { get; set; }
        #endregion
    }
}
