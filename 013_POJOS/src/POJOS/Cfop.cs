/*
 * CFOP code with its name, the id and name of its nature of operation, an accounting plan id and a
 * text flag for no stock movement.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Cfop
    {
        #region Atributos
        public string NomeNatureza { get; set; }
        public string cfop { get; set; }
        public string nao_movimenta_estoque { get; set; }
        public int natureza_operacao_id { get; set; }
        public string nome_cfop { get; set; }
        public int plano_conta_contabil_id { get; set; }
        #endregion
    }
}
