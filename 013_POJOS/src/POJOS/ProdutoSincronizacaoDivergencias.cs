/*
 * Holds pairs of tax values for one product as plain properties. Most fields come in pairs ending
 * in Produto and Tributacao, with the same type within each pair, so values from two sources can
 * be laid side by side. The class compares nothing; deciding which pairs differ is left to whoever
 * reads it. Numeric pairs default to 0, so a missing value looks the same as a real zero.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoSincronizacaoDivergencias
    {
        #region Atributos
        public decimal AliquotaIcmsProduto { get; set; }
        public decimal AliquotaIcmsTributacao { get; set; }
        public string CestProduto { get; set; }
        public string CestTributacao { get; set; }
        public string CodNaturezaProduto { get; set; }
        public string CodNaturezaTributacao { get; set; }
        public string CodigocClassTribProduto { get; set; }
        public string CodigocClassTribTributacao { get; set; }
        public string CstIcmsProduto { get; set; }
        public string CstIcmsTributacao { get; set; }
        public string NcmProduto { get; set; }
        public string NcmTributacao { get; set; }
        /// <summary>
        /// This pair breaks the suffix pattern: TributacaoPisCofins has no suffix, while
        /// TributacaoPisCofinsProduto carries one.
        /// </summary>
        public string TributacaoPisCofins { get; set; }
        public string TributacaoPisCofinsProduto { get; set; }
        public decimal aliquota_icms_desoneracaoProduto { get; set; }
        public decimal aliquota_icms_desoneracaoTributacao { get; set; }
        public string cbenefProduto { get; set; }
        public string cbenefTributacao { get; set; }
        public decimal cbs_aliquotaProduto { get; set; }
        public decimal cbs_aliquotaTributacao { get; set; }
        public decimal cbs_reducao_aliquotaProduto { get; set; }
        public decimal cbs_reducao_aliquotaTributacao { get; set; }
        public string cod_ajuste_cbenefProduto { get; set; }
        public string cod_ajuste_cbenefTributacao { get; set; }
        public string cstCBSIBSProduto { get; set; }
        public string cstCBSIBSTributacao { get; set; }
        /// <summary>
        /// cstPisCofinsSaida, ean_principal, nome_produto and produto_id have no partner field.
        /// </summary>
        public string cstPisCofinsSaida { get; set; }
        public string ean_principal { get; set; }
        public decimal fcpProduto { get; set; }
        public decimal fcpTributacao { get; set; }
        public decimal ibs_aliquotaProduto { get; set; }
        public decimal ibs_aliquotaTributacao { get; set; }
        public decimal ibs_reducao_aliquotaProduto { get; set; }
        public decimal ibs_reducao_aliquotaTributacao { get; set; }
        public string motivo_desoneracaoProduto { get; set; }
        public string motivo_desoneracaoTributacao { get; set; }
        public string nome_produto { get; set; }
        public int produto_id { get; set; }
        public decimal reducaobaseProduto { get; set; }
        public decimal reducaobaseTributacao { get; set; }
        #endregion
    }
}
