/*
 * Holds seven int ids with no logic. It pairs an _origem id with a _destino id for both nf_saida
 * and nf_saida_itens, and each id defaults to 0 when unset.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaNotaGerada
    {
        #region Atributos
        public int nf_saida_id_destino { get; set; }
        public int nf_saida_id_origem { get; set; }
        public int nf_saida_itens_id_destino { get; set; }
        public int nf_saida_itens_id_origem { get; set; }
        public int nf_saida_nota_gerada_id { get; set; }
        public int pre_venda_id { get; set; }
        public int pre_venda_itens_id { get; set; }
        #endregion
    }
}
