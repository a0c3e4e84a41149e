/*
 * Lists one cardapio item under a HistoricoTransferenciaMesa, joined by
 * historico_transferencia_mesa_id, with the item name kept as text.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class HistoricoTransferenciaMesaItens
    {
        #region Atributos
        public int cardapio_id { get; set; }
        public int historico_transferencia_mesa_id { get; set; }
        public int historico_transferencia_mesa_itens_id { get; set; }
        public string nome_caradapio { get; set; }
        #endregion
    }
}
