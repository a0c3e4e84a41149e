/*
 * Holds one line for an order slip: target printer name, menu item, decimal quantity, note and
 * lugar, all as plain values.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ImprimeComanda
    {
        #region Atributos
        public string nome_impressora { get; set; }
        public string nome_cardapio { get; set; }
        public decimal quantidade { get; set; }
        public string observacao { get; set; }
        public string lugar { get; set; }
        #endregion
    }
}
