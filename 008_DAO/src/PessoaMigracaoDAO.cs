/*
 * Creates a person together with five dependent rows in one call: pessoa first, then
 * pessoa_endereco, pessoa_documento, pessoa_contato, pessoa_informacao and pessoa_venda. The
 * identity returned by the first INSERT is copied into the pessoa_id of each nested object just
 * before that object's INSERT, so the pessoa block must stay first. Every command is created from
 * the shared connection and joins the caller's transaction when one is passed. Without a
 * transaction each INSERT commits by itself, so a failure part-way leaves the earlier rows in the
 * database. Opening the connection and committing or rolling back belong to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class PessoaMigracaoDAO
    {
        /// <summary>
        /// Shared connection for all six commands; it must already be open when InserirRegistro
        /// runs.
        /// </summary>
        private SqlConnection _connection;

        public PessoaMigracaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Faz a inserção de um registro no banco de dados a partir do Objeto [Pessoa]
        /// </summary>
        /// <returns>Pessoa</returns>
        public Pessoa InserirRegistro(Pessoa model, SqlTransaction Tran)
        {
            // A failure in any of the six INSERTs skips the rest and is rethrown. Rows already
            // written are undone only if the caller rolls back Tran.
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY in the same batch yields the pessoa_id made by this INSERT,
                    // which every later block depends on.
                    command.CommandText = "INSERT INTO pessoa(nome_pessoa, razao_social , tipo_cliente , tipo_funcionario , tipo_fornecedor , tipo_fabricante,  usuario_cadastro_id , empresa_id , tipo_transportador , tipo_emitente ) " +
      " VALUES( " +
      " @nome_pessoa, @razao_social , @tipo_cliente , @tipo_funcionario , @tipo_fornecedor , @tipo_fabricante, @usuario_cadastro_id , @empresa_id , @tipo_transportador , @tipo_emitente" +
      ") SET @id = SCOPE_IDENTITY()";


                    // Every string property here is sent as given with no null-to-DBNull mapping,
                    // so each must be non-null. A null Value leaves the parameter without a value
                    // and the command fails.
                    command.Parameters.Add("@nome_pessoa", SqlDbType.NVarChar).Value = model.nome_pessoa;
                    command.Parameters.Add("@razao_social", SqlDbType.NVarChar).Value = model.razao_social;
                    command.Parameters.Add("@tipo_cliente", SqlDbType.NVarChar).Value = model.tipo_cliente;
                    command.Parameters.Add("@tipo_funcionario", SqlDbType.NVarChar).Value = model.tipo_funcionario;
                    command.Parameters.Add("@tipo_fornecedor", SqlDbType.NVarChar).Value = model.tipo_fornecedor;
                    command.Parameters.Add("@tipo_fabricante", SqlDbType.NVarChar).Value = model.tipo_fabricante;

                    command.Parameters.Add("@tipo_transportador", SqlDbType.NVarChar).Value = model.tipo_transportador;
                    command.Parameters.Add("@tipo_emitente", SqlDbType.NVarChar).Value = model.tipo_emitente;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@empresa_id ", SqlDbType.Int).Value = model.empresa_id;

                    // Output parameter; the starting 0 only fixes its type so the identity can be
                    // read back after execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // SqlClient rejects a command on a connection with an open transaction unless
                    // the command is enlisted in it, so a null Tran is valid only when no
                    // transaction is active. The same check repeats before each of the six
                    // commands.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                    // The new person id is stored on the model; each block below copies it into
                    // its nested object before inserting, e.g. an identity of 42 becomes the
                    // pessoa_id of all five dependent rows.
                    model.pessoa_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }

                //ENDERECO
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    // Address row for the new person; it is bound to the person only through
                    // pessoa_id.
                    command.CommandText = "INSERT INTO pessoa_endereco(pessoa_id , logradouro, numero , complemento  , referencia, bairro, cep,  codibge ) " +
" VALUES(" +
"@pessoa_id , @logradouro, @numero , @complemento  , @referencia, @bairro, @cep , @codibge" +
") SET @id = SCOPE_IDENTITY()";

                    // EnderecoPessoa must be non-null. Its pessoa_id is overwritten with the new
                    // id, so whatever the caller set there is ignored.
                    model.EnderecoPessoa.pessoa_id = model.pessoa_id;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.EnderecoPessoa.pessoa_id;
                    command.Parameters.Add("@logradouro", SqlDbType.NVarChar).Value = model.EnderecoPessoa.logradouro;
                    command.Parameters.Add("@numero", SqlDbType.NVarChar).Value = model.EnderecoPessoa.numero;
                    // complemento and referencia may be null and are stored as SQL NULL. The other
                    // address strings have no such mapping and must be set.
                    command.Parameters.Add("@complemento", SqlDbType.NVarChar).Value = (object)model.EnderecoPessoa.complemento ?? DBNull.Value;
                    command.Parameters.Add("@referencia", SqlDbType.NVarChar).Value = (object)model.EnderecoPessoa.referencia ?? DBNull.Value;
                    command.Parameters.Add("@bairro", SqlDbType.NVarChar).Value = model.EnderecoPessoa.bairro;
                    command.Parameters.Add("@cep", SqlDbType.NVarChar).Value = model.EnderecoPessoa.cep;
                    command.Parameters.Add("@codibge", SqlDbType.NVarChar).Value = model.EnderecoPessoa.codibge;

                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                }

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Document row, bound to the same pessoa_id; its parameters follow the column
                    // list by name, not by position.
                    command.CommandText = "INSERT INTO pessoa_documento(pessoa_id ,  ie, im, cpfCnpj, rg, orgao_emissor_rg, " +
                             "                             data_emissao_rg, pis, cnh, ctps, titulo_eleitor, titulo_zona, " +
                             "                             titulo_secao ) " +
                             "                   VALUES(@pessoa_id ,  @ie, @im, @cpfCnpj, @rg, @orgao_emissor_rg, " +
                             "                             @data_emissao_rg, @pis, @cnh, @ctps, @titulo_eleitor, @titulo_zona, " +
                             "                             @titulo_secao ); SET @id = SCOPE_IDENTITY()";

                    // Same linking step as the address: DocumentoPessoa must exist and receives
                    // the new person id.
                    model.DocumentoPessoa.pessoa_id = model.pessoa_id;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.DocumentoPessoa.pessoa_id;
                    command.Parameters.Add("@ie", SqlDbType.NVarChar).Value = model.DocumentoPessoa.ie;
                    command.Parameters.Add("@im", SqlDbType.NVarChar).Value = model.DocumentoPessoa.im;
                    command.Parameters.Add("@cpfCnpj", SqlDbType.NVarChar).Value = model.DocumentoPessoa.cpfCnpj;
                    command.Parameters.Add("@rg", SqlDbType.NVarChar).Value = model.DocumentoPessoa.rg;
                    command.Parameters.Add("@orgao_emissor_rg", SqlDbType.NVarChar).Value = model.DocumentoPessoa.orgao_emissor_rg;

                    // A nullable date with no value is sent as DBNull, so an empty data_emissao_rg
                    // is stored as NULL instead of failing.
                    if (model.DocumentoPessoa.data_emissao_rg.HasValue)
                    {
                        command.Parameters.Add("@data_emissao_rg", SqlDbType.DateTime).Value = model.DocumentoPessoa.data_emissao_rg;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao_rg", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    // The remaining document strings pass through unchanged and must be non-null.
                    command.Parameters.Add("@pis", SqlDbType.NVarChar).Value = model.DocumentoPessoa.pis;
                    command.Parameters.Add("@cnh", SqlDbType.NVarChar).Value = model.DocumentoPessoa.cnh;
                    command.Parameters.Add("@ctps", SqlDbType.NVarChar).Value = model.DocumentoPessoa.ctps;
                    command.Parameters.Add("@titulo_eleitor", SqlDbType.NVarChar).Value = model.DocumentoPessoa.titulo_eleitor;
                    command.Parameters.Add("@titulo_zona", SqlDbType.NVarChar).Value = model.DocumentoPessoa.titulo_zona;
                    command.Parameters.Add("@titulo_secao", SqlDbType.NVarChar).Value = model.DocumentoPessoa.titulo_secao;


                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

                //CONTATO
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Contact row; the ten fields after pessoa_id are all strings passed through
                    // unchanged.
                    command.CommandText = "INSERT INTO pessoa_contato(pessoa_id, nome_contato, telefone_celular, " +
                                            "                         telefone_residencial, telefone_comercial, facebook, whatsapp, " +
                                            "                          email, site, linkedin, skype ) " +
                                            "                  VALUES(@pessoa_id, @nome_contato, @telefone_celular, " +
                                            "                         @telefone_residencial, @telefone_comercial, @facebook, @whatsapp, " +
                                            "                          @email, @site, @linkedin, @skype );" +
                                            "                SET @id = SCOPE_IDENTITY()";

                    // ContatoPessoa must exist; it receives the new person id before its
                    // parameters are read.
                    model.ContatoPessoa.pessoa_id = model.pessoa_id;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.ContatoPessoa.pessoa_id;
                    command.Parameters.Add("@nome_contato", SqlDbType.NVarChar).Value = model.ContatoPessoa.nome_contato;
                    command.Parameters.Add("@telefone_celular", SqlDbType.NVarChar).Value = model.ContatoPessoa.telefone_celular;
                    command.Parameters.Add("@telefone_residencial", SqlDbType.NVarChar).Value = model.ContatoPessoa.telefone_residencial;
                    command.Parameters.Add("@telefone_comercial", SqlDbType.NVarChar).Value = model.ContatoPessoa.telefone_comercial;
                    command.Parameters.Add("@facebook", SqlDbType.NVarChar).Value = model.ContatoPessoa.facebook;
                    command.Parameters.Add("@whatsapp", SqlDbType.NVarChar).Value = model.ContatoPessoa.whatsapp;
                    command.Parameters.Add("@email", SqlDbType.NVarChar).Value = model.ContatoPessoa.email;
                    command.Parameters.Add("@site", SqlDbType.NVarChar).Value = model.ContatoPessoa.site;
                    command.Parameters.Add("@linkedin", SqlDbType.NVarChar).Value = model.ContatoPessoa.linkedin;
                    command.Parameters.Add("@skype", SqlDbType.NVarChar).Value = model.ContatoPessoa.skype;

                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

                //INFORMACAO
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Information row: five nullable dates become NULL when empty, and the other
                    // fields are sent as given.
                    command.CommandText = "INSERT INTO pessoa_informacao(pessoa_id, observacao, " +
                                "  data_ultimavenda, " +
                                "                 data_ultimacompra, data_nascimento, nome_pai, nome_mae, local_trabalho, " +
                                "                renda_mensal, cargo_id, data_admissao, data_demissao, tipo_sanguineo, " +
                                "                 naturalidade, escolaridade, nome_conjuge, quantidade_filhos) " +
                                "                  VALUES(@pessoa_id, @observacao," +
                                "  @data_ultimavenda, " +
                                "                  @data_ultimacompra, @data_nascimento, @nome_pai, @nome_mae, @local_trabalho, " +
                                "                 @renda_mensal, @cargo_id, @data_admissao, @data_demissao, @tipo_sanguineo, " +
                                "                  @naturalidade, @escolaridade, @nome_conjuge, @quantidade_filhos) SET @id = SCOPE_IDENTITY()";

                    // InformacaoPessoa must exist; it receives the new person id like the other
                    // nested objects.
                    model.InformacaoPessoa.pessoa_id = model.pessoa_id;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.InformacaoPessoa.pessoa_id;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.InformacaoPessoa.observacao;

                    // Each of the five dates uses the same HasValue test. The order in which
                    // parameters are added does not matter, because SqlClient binds them by name.
                    if (model.InformacaoPessoa.data_ultimavenda.HasValue)
                    {
                        command.Parameters.Add("@data_ultimavenda", SqlDbType.DateTime).Value = model.InformacaoPessoa.data_ultimavenda;
                    }
                    else
                    {
                        command.Parameters.Add("@data_ultimavenda", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_ultimacompra.HasValue)
                    {
                        command.Parameters.Add("@data_ultimacompra", SqlDbType.DateTime).Value = model.InformacaoPessoa.data_ultimacompra;
                    }
                    else
                    {
                        command.Parameters.Add("@data_ultimacompra", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_nascimento.HasValue)
                    {
                        command.Parameters.Add("@data_nascimento", SqlDbType.DateTime).Value = model.InformacaoPessoa.data_nascimento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_nascimento", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_demissao.HasValue)
                    {
                        command.Parameters.Add("@data_demissao", SqlDbType.DateTime).Value = model.InformacaoPessoa.data_demissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_demissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_admissao.HasValue)
                    {
                        command.Parameters.Add("@data_admissao", SqlDbType.DateTime).Value = model.InformacaoPessoa.data_admissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_admissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    // Remaining text fields must be non-null; renda_mensal goes as Decimal, and
                    // cargo_id and quantidade_filhos go as Int.
                    command.Parameters.Add("@nome_pai", SqlDbType.NVarChar).Value = model.InformacaoPessoa.nome_pai;
                    command.Parameters.Add("@nome_mae", SqlDbType.NVarChar).Value = model.InformacaoPessoa.nome_mae;
                    command.Parameters.Add("@local_trabalho", SqlDbType.NVarChar).Value = model.InformacaoPessoa.local_trabalho;
                    command.Parameters.Add("@renda_mensal", SqlDbType.Decimal).Value = model.InformacaoPessoa.renda_mensal;
                    command.Parameters.Add("@cargo_id", SqlDbType.Int).Value = model.InformacaoPessoa.cargo_id;
                    command.Parameters.Add("@tipo_sanguineo", SqlDbType.NVarChar).Value = model.InformacaoPessoa.tipo_sanguineo;
                    command.Parameters.Add("@naturalidade", SqlDbType.NVarChar).Value = model.InformacaoPessoa.naturalidade;
                    command.Parameters.Add("@escolaridade", SqlDbType.NVarChar).Value = model.InformacaoPessoa.escolaridade;
                    command.Parameters.Add("@nome_conjuge", SqlDbType.NVarChar).Value = model.InformacaoPessoa.nome_conjuge;
                    command.Parameters.Add("@quantidade_filhos", SqlDbType.Int).Value = model.InformacaoPessoa.quantidade_filhos;

                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                }

                //VENDA
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Sales row, last of the six. Besides pessoa_id it carries five int ids, four
                    // Decimal amounts and four text fields.
                    command.CommandText = "INSERT INTO pessoa_venda(pessoa_id,rota_id, vendedor_id, planoconta_id, " +
                                            "                        tipo_venda_id, departamento_id, descontomaximo, limitecredito, " +
                                            "               saldo_credor, saldo_devedor , vendedor , bloqueio , motivo_bloqueio , tipo_bloqueio) " +
                                            "                  VALUES(@pessoa_id, @rota_id, @vendedor_id, @planoconta_id, " +
                                            "                        @tipo_venda_id, @departamento_id, @descontomaximo, @limitecredito, " +
                                            "               @saldo_credor, @saldo_devedor , @vendedor , @bloqueio , @motivo_bloqueio , @tipo_bloqueio) SET @id = SCOPE_IDENTITY()";

                    // VendaPessoa must exist; it receives the new person id before its parameters
                    // are read.
                    model.VendaPessoa.pessoa_id = model.pessoa_id;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.VendaPessoa.pessoa_id;
                    command.Parameters.Add("@rota_id", SqlDbType.Int).Value = model.VendaPessoa.rota_id;
                    command.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.VendaPessoa.vendedor_id;
                    command.Parameters.Add("@planoconta_id", SqlDbType.Int).Value = model.VendaPessoa.planoconta_id;
                    command.Parameters.Add("@tipo_venda_id", SqlDbType.Int).Value = model.VendaPessoa.tipo_venda_id;
                    command.Parameters.Add("@departamento_id", SqlDbType.Int).Value = model.VendaPessoa.departamento_id;
                    command.Parameters.Add("@descontomaximo", SqlDbType.Decimal).Value = model.VendaPessoa.descontomaximo;
                    command.Parameters.Add("@limitecredito", SqlDbType.Decimal).Value = model.VendaPessoa.limitecredito;
                    command.Parameters.Add("@saldo_credor", SqlDbType.Decimal).Value = model.VendaPessoa.saldo_credor;
                    command.Parameters.Add("@saldo_devedor", SqlDbType.Decimal).Value = model.VendaPessoa.saldo_devedor;
                    // These four text fields must be non-null, like the other strings in this
                    // method.
                    command.Parameters.Add("@vendedor", SqlDbType.NVarChar).Value = model.VendaPessoa.vendedor;
                    command.Parameters.Add("@bloqueio", SqlDbType.NVarChar).Value = model.VendaPessoa.bloqueio;
                    command.Parameters.Add("@motivo_bloqueio", SqlDbType.NVarChar).Value = model.VendaPessoa.motivo_bloqueio;
                    command.Parameters.Add("@tipo_bloqueio", SqlDbType.NVarChar).Value = model.VendaPessoa.tipo_bloqueio;


                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    // If this last INSERT fails, the five earlier rows remain unless the caller
                    // rolls back Tran.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception E)
            {
                throw E;
            }

            // Returns the same object passed in, now with pessoa_id set on itself and on each of
            // its five nested objects.
            return model;
        }

    }
}
