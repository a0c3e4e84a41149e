/*
 * Holds five values without logic. plano_conta_id is a nullable int, so a record can carry no
 * plano_conta_id at all instead of 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NaturezaOperacao
    {
        #region Atributos
        public int natureza_operacao_id { get; set; }
        public string nome_natureza { get; set; }
        public int? plano_conta_id { get; set; }
        public string substituicao_documento_fiscal { get; set; }
        public string tipo { get; set; }
        #endregion
    }
}
