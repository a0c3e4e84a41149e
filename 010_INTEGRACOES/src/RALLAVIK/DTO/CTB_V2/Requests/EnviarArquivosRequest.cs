/*
 * Groups request payload shapes as nested classes inside an otherwise empty outer class. One shape
 * pairs a company and an accountant with a list of links, each tagged with a month and year. The
 * other pairs a company with lists of products and suppliers. The outer class holds no state, so
 * callers use the nested types by qualified name and never need an instance of it.
 */
using System.Collections.Generic;

namespace INTEGRACOES.RALLAVIK.DTO.CTB_V2.Requests
{
    public class EnviarArquivosRequest
    {


        /// <summary>
        /// Explicit parameterless constructor with no body; the class has no fields to initialise.
        /// </summary>
        public EnviarArquivosRequest() { }

        public class NotasPlataformaRequest
        {
            public EmpresaNotasDto Empresa { get; set; }
            public ContadorNotasDto Contador { get; set; }
            public List<NotasBodyDto> Body { get; set; }

         
        }

        public class EmpresaNotasDto
        {
            public string Nome { get; set; }
            public string Cnpj { get; set; }
            public string Email { get; set; }
        }

        public class ContadorNotasDto
        {
            public string Email { get; set; }
            public string Cnpj { get; set; }
        }

        /// <summary>
        /// One entry of the Body list: a link plus the month and year it belongs to, stored as
        /// plain integers with no range check.
        /// </summary>
        public class NotasBodyDto
        {
            public string Link { get; set; }
            public int Mes { get; set; }
            public int Ano { get; set; }
        }

        /// <summary>
        /// Combines a single Company with the Product and Supplier lists; nothing here enforces
        /// that either list is non-empty or non-null.
        /// </summary>
        public class CotacaoRequest
        {
            public Company Company { get; set; }
            public List<Product> Product { get; set; }
            public List<Supplier> Supplier { get; set; }
        }

        public class Company
        {
            public string Description { get; set; }
            public string UserId { get; set; }
            public string Cnpj { get; set; }
            public string Email { get; set; }
        }

        public class Product
        {
            public string Id { get; set; }
            public string Ean { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Amount is decimal rather than double, so fractional quantities keep exact base-10
            /// values.
            /// </summary>
            public decimal Amount { get; set; }
        }

        public class Supplier
        {
            public string Email { get; set; }
            public string Cnpj { get; set; }
        }
    }
}
