/*
 * Holds one record of eleven members without logic. locador_id and ramo_atividade_id are plain
 * ints, so an unset id reads as 0, not null. The nine strings, including cpf and uf, accept any
 * text unchecked.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Locador
    {
        #region Atributos
        public string bairro { get; set; }
        public string cidade { get; set; }
        public string cpf { get; set; }
        public string endereco { get; set; }
        public int locador_id { get; set; }
        public string nome_locador { get; set; }
        public string observacao { get; set; }
        public int ramo_atividade_id { get; set; }
        public string rede_social { get; set; }
        public string telefone { get; set; }
        public string uf { get; set; }
        #endregion
    }
}
