/*
 * Holds one stock movement line for display: operation, quantity, stock before and after, history
 * text and user name. It also has nullable dates, a separate nullable HoraCadastro time, and the
 * entry and exit invoice ids.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ListaMovimentaEstoque
    {
        #region Atributos
        public DateTime? DataCadastro { get; set; }
        public decimal EstoqueAnterior { get; set; }
        public decimal Estoque_Atual { get; set; }
        public string Historico { get; set; }
        public TimeSpan? HoraCadastro { get; set; }
        public string NomeUsuario { get; set; }
        public string Operacao { get; set; }
        public decimal Quantidade { get; set; }
        public DateTime? data_movimento { get; set; }
        public int nf_entrada_id { get; set; }
        public int nf_saida_id { get; set; }
        #endregion
    }
}
