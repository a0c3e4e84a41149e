/*
 * Header record with no logic; nf_saida_id stays 0 until assigned, status_pre_venda is a free
 * string, and nome_pessoa is a text copy beside pessoa_id that nothing keeps in step.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PreVenda
    {
        #region Atributos
        public string modelo_nota { get; set; }
        public int nf_saida_id { get; set; }
        public int pre_venda_id { get; set; }
        public int pessoa_id { get; set; }
        public string nome_pessoa { get; set; }
        public int vendedor_id { get; set; }
        public int empresa_id { get; set; }
        public DateTime? data_emissao { get; set; }
        public string status_pre_venda { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
