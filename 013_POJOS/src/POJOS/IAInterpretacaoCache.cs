/*
 * Cache row that maps a normalized question to its consulta and parameters JSON per company. It
 * has creation and last-use dates, a usage count and a termo_relativo_tempo bool.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class IAInterpretacaoCache
    {
        #region Atributos
        public string consulta { get; set; }
        public DateTime data_criacao { get; set; }
        public DateTime data_ultimo_uso { get; set; }
        public int empresa_id { get; set; }
        public int id { get; set; }
        public string parametros_json { get; set; }
        public string pergunta_normalizada { get; set; }
        public int qtd_usos { get; set; }
        public bool termo_relativo_tempo { get; set; }
        #endregion
    }
}
