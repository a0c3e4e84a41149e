/*
 * Plain record holding aliq_icms_entrada per uf for one produto_tributacao_id; uf is a free string
 * with no format check.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoTributacaoIcmsEstado
    {
        #region Atributos
        public decimal aliq_icms_entrada { get; set; }
        public int produto_tributacao_icms_estado_id { get; set; }
        public int produto_tributacao_id { get; set; }
        public string uf { get; set; }
        #endregion
    }
}
