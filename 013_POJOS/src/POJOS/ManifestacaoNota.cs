/*
 * Holds one record of eighteen members with no logic. XML holds a whole document as a single
 * string. empresa_id is a string here, while usuario_cadastro_id and manifestacao_nota_id are
 * ints. data_cadastro and data_emissao are non-nullable, so they read as DateTime.MinValue until
 * set.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ManifestacaoNota
    {
        #region Atributos
        public string XML { get; set; }
        public string aceito { get; set; }
        public string chave_nfe { get; set; }
        public string cpfcnpj_emitente { get; set; }
        public DateTime data_cadastro { get; set; }
        public DateTime data_emissao { get; set; }
        public string empresa_id { get; set; }
        public string ie { get; set; }
        public int manifestacao_nota_id { get; set; }
        public string natureza_operacao { get; set; }
        public string nsu { get; set; }
        public int numero_nota { get; set; }
        public string razao_social { get; set; }
        public string serie { get; set; }
        public string situacao_nfe { get; set; }
        public string tipo_operacao { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal valor_nf { get; set; }
        #endregion
    }
}
