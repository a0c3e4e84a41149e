using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CardapioItens
    {
        #region Atributos
        public string cardapio_id { get; set; }
        public string comissao_garcon { get; set; }
        public string comissao_guia { get; set; }
        public string composicao_pizza { get; set; }
        public string lugar { get; set; }
        public string nome_cardapio { get; set; }
        public string observacao { get; set; }
        public string origem { get; set; }
        public string pizza_mista { get; set; }
        public string preco_venda { get; set; }
        public string quantidade { get; set; }
        public string vendedor_id { get; set; }
        #endregion
    }
}
