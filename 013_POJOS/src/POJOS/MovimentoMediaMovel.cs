/*
 * One dated stock movement of a product, with quantity and unit cost next to the product's
 * identity fields; IdMovimento is a long and DataMovimento a non-nullable DateTime.
 */
using System;

namespace POJOS
{
    public class MovimentoMediaMovel
    {
        public int IdProduto{ get; set; }
        public string EanPrincipal { get; set; }
        public string Referencia { get; set; }
        public string Descricao { get; set; }
        public string UnidadeMedida { get; set; }
        public string ncm { get; set; }
        public string Aliquota { get; set; }
        public long IdMovimento { get; set; }
        public DateTime DataMovimento { get; set; }
        public decimal Quantidade { get; set; }
        public decimal PrecoCusto { get; set; }
    }
}
