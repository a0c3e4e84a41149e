/*
 * One comanda line tying a mesa, garcon and guia to a product, with quantity, price, seat and
 * notes.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Comanda
    {
        #region Atributos
        public int comanda_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public int garcon_id { get; set; }
        public int guia_id { get; set; }
        /// <summary>
        /// Pizza list kept as one string; its internal format is not defined here.
        /// </summary>
        public string lista_pizza { get; set; }
        public string lugar { get; set; }
        public string mesa { get; set; }
        public string obs { get; set; }
        public decimal preco_venda { get; set; }
        /// <summary>
        /// Held as a string, unlike the int ids beside it, so it cannot be compared with an int
        /// product id without conversion.
        /// </summary>
        public string produto_id { get; set; }
        public decimal quantidade { get; set; }
        public int quantidade_pessoas { get; set; }
        #endregion
    }
}
