using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PreVenda
    {
        #region Atributos
        public string modelo_nota { get; set; }
        public int nf_saida_id { get; set; }
        public string pre_venda_id { get; set; }
        #endregion
    }
}
