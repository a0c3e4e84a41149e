/*
 * Report row with no logic. ativo is a string, not a bool; preco_venda, preco_venda_padrao and
 * valor_desconto are separate decimals with nothing deriving one from the others; vigencia_inicial
 * and vigencia_final are nullable and unchecked against each other or against data_saida.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ScanTechProdutoPromocaoRelatorio
    {
        #region Atributos
        public string ativo { get; set; }
        public DateTime? data_saida { get; set; }
        public string ean { get; set; }
        public string nome_produto { get; set; }
        public string numero_nota { get; set; }
        public decimal preco_venda { get; set; }
        public decimal preco_venda_padrao { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public string serie { get; set; }
        public string tipo_promocao { get; set; }
        public decimal valor_desconto { get; set; }
        public DateTime? vigencia_final { get; set; }
        public DateTime? vigencia_inicial { get; set; }
        #endregion
    }
}
