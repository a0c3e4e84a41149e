/*
 * Links a menu item to a printer and carries the printer's name.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CardapioImpressora
    {
        #region Atributos
        public int cardapio_id { get; set; }
        public int cardapio_impressora_id { get; set; }
        public int impressora_id { get; set; }
        public string nome_impressora { get; set; }
        #endregion
    }
}
