/*
 * Flat row with no logic holding promotion fields alongside codigoBarras and nombre in one object;
 * LimitePromocionesPorTicket, cantidad, paga, id, precio and descuento are numeric here, unlike
 * their string counterparts in the nested promotion classes, and both vigencia dates are nullable.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ScanTechProdutoPromocaoPesquisa
    {
        #region Atributos
        public int LimitePromocionesPorTicket { get; set; }
        public string autor { get; set; }
        public int cantidad { get; set; }
        public string codigoBarras { get; set; }
        public string descripcion { get; set; }
        public decimal descuento { get; set; }
        public int id { get; set; }
        public string nombre { get; set; }
        public int paga { get; set; }
        public decimal precio { get; set; }
        public string tipo { get; set; }
        public string titulo { get; set; }
        public DateTime? vigenciaDesde { get; set; }
        public DateTime? vigenciaHasta { get; set; }
        #endregion
    }
}
