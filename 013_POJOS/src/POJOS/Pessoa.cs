/*
 * Aggregate data holder: scalar fields plus five references, to PessoaContato, PessoaDocumento,
 * PessoaEndereco, PessoaInformacao and PessoaVenda, with no constructor or logic.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Pessoa
    {
        #region Atributos
        /// <summary>
        /// The nested objects stay null until assigned, since nothing creates them, so callers must
        /// assign them or null-check each one before reading its fields. Each also carries its own
        /// pessoa_id, and nothing keeps it equal to this one.
        /// </summary>
        public PessoaContato ContatoPessoa { get; set; }
        public PessoaDocumento DocumentoPessoa { get; set; }
        public PessoaEndereco EnderecoPessoa { get; set; }
        public string Estado { get; set; }
        public PessoaInformacao InformacaoPessoa { get; set; }
        public PessoaVenda VendaPessoa { get; set; }
        public string codigo_migracao { get; set; }
        public int convenio_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public string inativo { get; set; }
        public string nome_pessoa { get; set; }
        public int pessoa_id { get; set; }
        public int ramo_atividade_id { get; set; }
        public string razao_social { get; set; }
        /// <summary>
        /// The tipo_* fields are independent strings, so one record can carry any mix of them; the
        /// class sets no allowed values.
        /// </summary>
        public string tipo_cliente { get; set; }
        public string tipo_emitente { get; set; }
        public string tipo_entregador { get; set; }
        public string tipo_fabricante { get; set; }
        public string tipo_fornecedor { get; set; }
        public string tipo_funcionario { get; set; }
        public string tipo_tecnico { get; set; }
        public string tipo_transportador { get; set; }
        public string tipo_vendedor { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
