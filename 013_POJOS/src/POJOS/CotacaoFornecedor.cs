/*
 * Links one supplier and representative to a Cotacao through cotacao_id under its own row id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CotacaoFornecedor
    {
        #region Atributos
        public int cotacao_fornecedor_id { get; set; }
        public int cotacao_id { get; set; }
        public int fornecedor_id { get; set; }
        public int representante_id { get; set; }
        #endregion
    }
}
