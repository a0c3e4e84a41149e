/*
 * Header of a devolucao, linking origin and destination sale note ids, customer, seller, amount
 * and destino_credito.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Devolucao
    {
        #region Atributos
        public DateTime? data_devolucao { get; set; }
        /// <summary>
        /// An int code whose values are not defined here.
        /// </summary>
        public int destino_credito { get; set; }
        public int devolucao_id { get; set; }
        public int empresa_id { get; set; }
        public int nf_saida_id_destino { get; set; }
        public int nf_saida_id_origem { get; set; }
        public string nome_cliente { get; set; }
        public string nome_vendedor { get; set; }
        public int pessoa_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
