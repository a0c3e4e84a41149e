/*
 * Plain record holding cfop_interno, cfop_interestadual, mva_interno and mva_externo for one
 * produto_tributacao_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoTributacaoEntrada
    {
        #region Atributos
        public string cfop_interestadual { get; set; }
        public string cfop_interno { get; set; }
        public decimal mva_externo { get; set; }
        public decimal mva_interno { get; set; }
        public int produto_tributacao_id { get; set; }
        #endregion
    }
}
