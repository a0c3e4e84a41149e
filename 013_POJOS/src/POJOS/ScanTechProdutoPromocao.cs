/*
 * Nested object graph: the root holds two dates, texts, one autor and one detalles object; the
 * detail's condiciones and beneficios share one type, each listing items that in turn list
 * articulos. precio, descuento, paga and LimitePromocionesPorTicket are strings here, while
 * ScanTechProdutoPromocaoPesquisa holds the same names as int and decimal, so filling it from this
 * graph needs parsing.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ScanTechProdutoPromocao
    {
        #region Atributos
        public string LimitePromocionesPorTicket { get; set; }
        public ScanTechProdutoPromocaoAutor autor { get; set; }
        public string descripcion { get; set; }
        public ScanTechProdutoPromocaoDetalhe detalles { get; set; }
        public string id { get; set; }
        public string tipo { get; set; }
        public string titulo { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an absent value stays DateTime.MinValue rather than null; the
        /// same holds for vigenciaHasta.
        /// </summary>
        public DateTime vigenciaDesde { get; set; }
        public DateTime vigenciaHasta { get; set; }
        #endregion
    }

    /// <summary>Sub-objects of the promotion JSON: the author and the detail with its conditions and benefits.</summary>
    public class ScanTechProdutoPromocaoAutor
    {
        public string descripcion { get; set; }
    }

    public class ScanTechProdutoPromocaoDetalhe
    {
        public int DetalheId { get; set; }
        public string precio { get; set; }
        public string descuento { get; set; }
        public string paga { get; set; }
        public ScanTechProdutoPromocaoDetalheCondicoes condiciones { get; set; }
        public ScanTechProdutoPromocaoDetalheCondicoes beneficios { get; set; }
    }

    public class ScanTechProdutoPromocaoDetalheCondicoes
    {
        public int Id { get; set; }
        /// <summary>
        /// Starts null rather than empty, so iterating it without a check throws when no list was
        /// assigned.
        /// </summary>
        public List<ScanTechProdutoPromocaoDetalheCondicoesItens> items { get; set; }
    }
}
