/*
 * Flat record of text and numbers that holds names (nome_grupo, nome_aliquota_ecf,
 * nome_tipo_pis_cofins) rather than ids, so matching them to other records is left to callers.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoCargaInicialFGF
    {
        #region Atributos
        public decimal custo { get; set; }
        public string ean_principal { get; set; }
        public string ncm { get; set; }
        public string nome_aliquota_ecf { get; set; }
        public string nome_grupo { get; set; }
        public string nome_produto { get; set; }
        public string nome_tipo_pis_cofins { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public decimal valor_venda { get; set; }
        #endregion
    }
}
