/*
 * Holds a printer name and path bound to a setor_id, with audit user ids and a non-nullable change
 * date that reads as DateTime.MinValue when unset.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Impressora
    {
        #region Atributos
        public string caminho_impressora { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public int impressora_id { get; set; }
        public string nome_impressora { get; set; }
        public int setor_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
