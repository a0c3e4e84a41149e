/*
 * Supplier entry for a cotacao carrying cnpj_fornecedor, razao_social and senha as strings beside
 * the int cotacao_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CotacaoFornecedorJson
    {
        #region Atributos
        public string cnpj_fornecedor { get; set; }
        public int cotacao_id { get; set; }
        public string razao_social { get; set; }
        public string senha { get; set; }
        #endregion
    }
}
