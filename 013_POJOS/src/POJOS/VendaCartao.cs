/*
 * Plain holder for one card-sale entry, joining invoice data (IdNfSaida, NumeroNota, Serie),
 * payment and card-brand ids and names, and money values. ValorVenda, ValorParcela, ValorRecebido
 * and taxa_juros are independent decimals, and nothing here derives one from another. Names mix
 * PascalCase and snake_case and must be used exactly as declared.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class VendaCartao
    {
        #region Atributos
        public string BandeiraTef { get; set; }
        public string Cnpj { get; set; }
        /// <summary>
        /// Each of the three dates is nullable and stays null until set.
        /// </summary>
        public DateTime? DataBaixa { get; set; }
        public DateTime? DataVencimento { get; set; }
        public DateTime? DataVenda { get; set; }
        public int IdBandeiraCartao { get; set; }
        public int IdFormaPagamento { get; set; }
        public int IdNfSaida { get; set; }
        public int IdVendaCartao { get; set; }
        public string Nsu { get; set; }
        public int NumeroNota { get; set; }
        public string Serie { get; set; }
        public decimal ValorParcela { get; set; }
        public decimal ValorRecebido { get; set; }
        public decimal ValorVenda { get; set; }
        public int bandeira_nfe_id { get; set; }
        public int empresa_id { get; set; }
        public string nome_bandeira { get; set; }
        public string nome_forma_pagamento { get; set; }
        public int pagamento_id { get; set; }
        public decimal taxa_juros { get; set; }
        #endregion
    }
}
