// Stand-in for the MercaFacil DTO library (not served): the data classes sent to the MercaFacil
// APIs, with only the members the ERP code fills.
using System.Collections;
using System.Collections.Generic;

namespace MERCAFACIL
{
    /// <summary>Product of the e-commerce catalogue (API v1).</summary>
    public class Produto
    {
        public string Id { get; set; }
        public string Gtin { get; set; }
        public string Nome { get; set; }
        public string DepartamentoPai { get; set; }
        public string Departamento { get; set; }
        public decimal EstoqueMinimo { get; set; }
        public decimal Estoque { get; set; }
        public decimal Preco { get; set; }
        public decimal PrecoComDesconto { get; set; }
        public decimal PrecoAtacado { get; set; }
        public int Ativo { get; set; }
        public string Marca { get; set; }
        public int LimiteItemCarrinho { get; set; }
        public int ProdutoMaiorDeIdade { get; set; }
    }
}

namespace MercaFacilv22
{
    /// <summary>Product of the loyalty-club PDV API (v2.2).</summary>
    public class Produto
    {
        public string Sku { get; set; }
        public string Ean { get; set; }
        public string ProductName { get; set; }
        public string Department { get; set; }
        public string Group { get; set; }
        public string Family { get; set; }
        public string UnitType { get; set; }
        public decimal Price { get; set; }
        public decimal Cost { get; set; }
        public bool Active { get; set; }
    }

    public class Operador
    {
        public string Id { get; set; }
        public string DocumentNo { get; set; }
        public string BirthDate { get; set; }
        public string Gender { get; set; }
        public string Name { get; set; }
    }

    /// <summary>One sale (coupon) with its items and payments.</summary>
    public class CupomForm
    {
        public string ClientId { get; set; }
        public string Coupon { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string OperatorId { get; set; }
        public string Origin { get; set; }
        public string PdvCode { get; set; }
        public string TransactionId { get; set; }
        public decimal TotalValue { get; set; }
        public decimal TotalValueWithDiscount { get; set; }
        public List<ProdutoCupom> Items { get; set; }
        public IList Payments { get; set; }
        public int status_sefaz { get; set; }
        public int nf_saida_id { get; set; }
    }

    public class ProdutoCupom
    {
        public string Sku { get; set; }
        public string Ean { get; set; }
        public string ProductName { get; set; }
        public string Department { get; set; }
        public string Group { get; set; }
        public string Family { get; set; }
        public decimal Quantity { get; set; }
        public decimal PackingQuantity { get; set; }
        public decimal UnitValue { get; set; }
        public decimal TotalValue { get; set; }
        public decimal TotalValueWithDiscount { get; set; }
    }
}
