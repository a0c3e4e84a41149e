/*
 * Reads and writes rows of the terminal_configuracao table over one SqlConnection given at
 * construction, mapping them to and from TerminalConfiguracao objects. Insert, update and delete
 * use parameterised SQL; the two updates key on terminal_id and the delete keys on
 * terminal_configuracao_id. The insert also reads two static ConexaoSql settings to decide whether
 * the server generates the key or the model's key is written explicitly. The reads share one
 * 30-column SELECT whose column order fixes the ordinals used by both reader mappings, and two
 * helpers count terminals or run any query into a DataTable. Every command is created from the
 * shared connection, and only the insert and the two updates accept an optional transaction.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class TerminalConfiguracaoDAO
    {
        #region atributos
        /**
         * Atributo String que recebera o comando sql*/
        string sSqlPadrao = " SELECT terminal_configuracao_id , " +
            " terminal_id , " +
            " balanca_modelo , " +
            " balanca_porta , " +
            " balanca_velocidade , " +
            " etiqueta_tamanho_codigo , " +
            " etiqueta_tipo , " +
            "   tef , " +
            "    avancar_linhas , " +
            " nome_log , " +
            "  serie_nfec , " +
            "   numero_nota_nfec , " +
            "   impressora_padrao , " +
            "   tipo_papel , " +
            "   certificado ," +
            " tipo_emissao ," +
            " motivo_contingencia ," +
            " ativar_balanca_F2 , " +
            " gaveta , " +
            " portaimpressora ," +
            " modeloimpressora , " +
            " resolucao ," +
            " senha_certificado," +
            " tipo_certificado," +
            " habilitar_localdb , " +
            "  permitir_emissao_nota_pre_venda , " +
            " chave_farmacia_popular, " +
            " porta_impressora_matricial, " +
            " ip_servidor_tef, " +
            " client_id_pix " +
            " FROM terminal_configuracao (NOLOCK) ";

        /**
        * Atributo Connection que recebera a conexao com o banco de dados*/
        private SqlConnection _connection;
        #endregion
        /**
        * Construtor da conexao do banco de dados
        */
        public TerminalConfiguracaoDAO(SqlConnection connection)
        {
            // The connection is only stored, never opened or disposed here, so the caller keeps
            // ownership of it. ExecuteReader and ExecuteNonQuery require an open connection, so
            // every method except getDataTable expects the caller to have opened it first.
            _connection = connection;
        }
        #region Inserir
        public TerminalConfiguracao InserirRegistro(TerminalConfiguracao model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    // Explicit values cannot be written into a SQL Server identity column unless
                    // IDENTITY_INSERT is ON for the table. Turning it OFF in the same batch
                    // restores normal numbering for later inserts on this session.
                    String uSoConexao1 = "SET IDENTITY_INSERT[dbo].[terminal_configuracao] ON ";
                    String uSoConexao2 = "SET IDENTITY_INSERT[dbo].[terminal_configuracao] OFF ";
                    String str_Conexao1 = "";
                    String str_Conexao2 = "";

                    // Both fragments are set together so the column list and the VALUES list stay
                    // the same length. Either both hold 29 entries or both hold 30 with the key
                    // first. For example, with SetarConexao "2" and the flag false, the key column
                    // and @id are both added.
                    if (ConexaoSql.DesativarAutoIncrementoPM || ConexaoSql.SetarConexao == "2")
                    {
                        str_Conexao1 = " terminal_configuracao_id , ";
                        str_Conexao2 = "@id , ";

                    }

                    // VALUES is positional, so each @name must sit at the same position as its
                    // column in the list above. Reordering one list without the other stores
                    // values in the wrong columns, even though parameters bind by name.
                    command.CommandText = command.CommandText = "INSERT INTO terminal_configuracao(" +
                        str_Conexao1 + 
                        "ativar_balanca_F2, " +
                        "terminal_id, " +
                        "balanca_modelo, " +
                        "balanca_porta, " +
                        "balanca_velocidade, " +
                        "etiqueta_tamanho_codigo, " +
                        "etiqueta_tipo, " +
                        "tef, " +
                        "nome_log, " +
                        "numero_nota_nfec, " +
                        "serie_nfec, " +
                        "impressora_padrao, " +
                        "tipo_papel, " +
                        "certificado, " +
                        "tipo_emissao, " +
                        "motivo_contingencia, " +
                        "gaveta, " +
                        "portaimpressora, " +
                        "modeloimpressora, " +
                        "resolucao, " +
                        "senha_certificado, " +
                        "tipo_certificado, " +
                        "habilitar_localdb, " +
                        "avancar_linhas, " +
                        "permitir_emissao_nota_pre_venda, " +
                        "chave_farmacia_popular, " +
                        "porta_impressora_matricial, " +
                        "ip_servidor_tef, " +
                        "client_id_pix )" +
                        " VALUES(" + str_Conexao2 +
                        "@ativar_balanca_F2, " +
                        "@terminal_id, " +
                        "@balanca_modelo, " +
                        "@balanca_porta, " +
                        "@balanca_velocidade, " +
                        "@etiqueta_tamanho_codigo, " +
                        "@etiqueta_tipo, " +
                        "@tef, " +
                        "@nome_log, " +
                        "@numero_nota_nfec, " +
                        "@serie_nfec, " +
                        "@impressora_padrao, " +
                        "@tipo_papel, " +
                        "@certificado, " +
                        "@tipo_emissao, " +
                        "@motivo_contingencia, " +
                        "@gaveta, " +
                        "@portaimpressora, " +
                        "@modeloimpressora, " +
                        "@resolucao, " +
                        "@senha_certificado, " +
                        "@tipo_certificado, " +
                        "@habilitar_localdb, " +
                        "@avancar_linhas, " +
                        "@permitir_emissao_nota_pre_venda, " +
                        "@chave_farmacia_popular, " +
                        "@porta_impressora_matricial, " +
                        "@ip_servidor_tef, " +
                        "@client_id_pix)";
                    command.CommandType = CommandType.Text;



                    // Four cases follow. With "1" and the flag off, the identity is generated and
                    // captured. With "1" and the flag on, the key is written inside
                    // IDENTITY_INSERT. With any other value and the flag on, the same wrapping is
                    // used. With any other value and the flag off, the text is left as built.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = uSoConexao1 + command.CommandText + uSoConexao2;
                        }
                        else
                        {
                            // SCOPE_IDENTITY runs in the same batch, so it returns the identity
                            // generated by this INSERT rather than one generated by a trigger. It
                            // copies that value into the output parameter @id.
                            command.CommandText = command.CommandText + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else
                    {
                        // In this branch with the flag off, the key column is present only when
                        // SetarConexao is "2", and no IDENTITY_INSERT wrapping is added. That
                        // insert succeeds only if terminal_configuracao_id accepts explicit values
                        // in that database. For any other value, no key column is sent and @id
                        // goes unused in the SQL.
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = uSoConexao1 + command.CommandText + uSoConexao2;
                        }
                        else
                        {
                            command.CommandText = command.CommandText;
                        }
                    }

                    // SqlClient binds parameters by name, so the order of these Add calls need not
                    // follow the column list. Int and NVarChar types must match the model field
                    // types. The @certificado value comes from the model member spelled certicado.
                    command.Parameters.Add("@client_id_pix", System.Data.SqlDbType.NVarChar).Value = model.client_id_pix;
                    command.Parameters.Add("@ip_servidor_tef", System.Data.SqlDbType.NVarChar).Value = model.ip_servidor_tef;
                    command.Parameters.Add("@porta_impressora_matricial", System.Data.SqlDbType.NVarChar).Value = model.porta_impressora_matricial;
                    command.Parameters.Add("@chave_farmacia_popular", System.Data.SqlDbType.NVarChar).Value = model.chave_farmacia_popular;
                    command.Parameters.Add("@permitir_emissao_nota_pre_venda", System.Data.SqlDbType.NVarChar).Value = model.permitir_emissao_nota_pre_venda;
                    command.Parameters.Add("@avancar_linhas", System.Data.SqlDbType.Int).Value = model.avancar_linhas;
                    command.Parameters.Add("@habilitar_localdb", System.Data.SqlDbType.NVarChar).Value = model.habilitar_localdb;
                    command.Parameters.Add("@tipo_certificado", System.Data.SqlDbType.NVarChar).Value = model.tipo_certificado;
                    command.Parameters.Add("@senha_certificado", System.Data.SqlDbType.NVarChar).Value = model.senha_certificado;
                    command.Parameters.Add("@resolucao", System.Data.SqlDbType.NVarChar).Value = model.resolucao;
                    command.Parameters.Add("@portaimpressora", System.Data.SqlDbType.NVarChar).Value = model.portaimpressora;
                    command.Parameters.Add("@modeloimpressora", System.Data.SqlDbType.NVarChar).Value = model.modeloimpressora;
                    command.Parameters.Add("@gaveta", System.Data.SqlDbType.NVarChar).Value = model.gaveta;
                    command.Parameters.Add("@ativar_balanca_F2", System.Data.SqlDbType.NVarChar).Value = model.ativar_balanca_F2;
                    command.Parameters.Add("@terminal_id", System.Data.SqlDbType.Int).Value = model.terminal_id;
                    command.Parameters.Add("@balanca_modelo", System.Data.SqlDbType.Int).Value = model.balanca_modelo;
                    command.Parameters.Add("@balanca_porta", System.Data.SqlDbType.NVarChar).Value = model.balanca_porta;
                    command.Parameters.Add("@balanca_velocidade", System.Data.SqlDbType.Int).Value = model.balanca_velocidade;
                    command.Parameters.Add("@etiqueta_tamanho_codigo", System.Data.SqlDbType.Int).Value = model.etiqueta_tamanho_codigo;
                    command.Parameters.Add("@etiqueta_tipo", System.Data.SqlDbType.NVarChar).Value = model.etiqueta_tipo;
                    command.Parameters.Add("@tef", System.Data.SqlDbType.NVarChar).Value = model.tef;
                    command.Parameters.Add("@nome_log", System.Data.SqlDbType.NVarChar).Value = model.nome_log;
                    command.Parameters.Add("@numero_nota_nfec", System.Data.SqlDbType.NVarChar).Value = model.numero_nota_nfec;
                    command.Parameters.Add("@serie_nfec", System.Data.SqlDbType.NVarChar).Value = model.serie_nfec;
                    command.Parameters.Add("@tipo_papel", System.Data.SqlDbType.Int).Value = model.tipo_papel;
                    command.Parameters.Add("@impressora_padrao", System.Data.SqlDbType.NVarChar).Value = model.impressora_padrao;
                    command.Parameters.Add("@certificado", System.Data.SqlDbType.NVarChar).Value = model.certicado;
                    command.Parameters.Add("@tipo_emissao", System.Data.SqlDbType.NVarChar).Value = model.tipo_emissao;
                    command.Parameters.Add("@motivo_contingencia", System.Data.SqlDbType.NVarChar).Value = model.motivo_contingencia;

                    // This condition matches exactly the branch that appended SCOPE_IDENTITY, so
                    // @id is an output only when the server generates the key. In every other case
                    // @id carries the model's own key as an input.
                    if (ConexaoSql.SetarConexao == "1" && !ConexaoSql.DesativarAutoIncrementoPM)
                    {
                        // AddWithValue with the literal 0 infers an Int parameter. Setting
                        // Direction to Output lets the batch's SET @id overwrite that 0 with the
                        // new identity.
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = model.terminal_configuracao_id;
                    }

                    // When a transaction is pending on this connection, ADO.NET rejects commands
                    // that are not enlisted in it. Callers working inside one must therefore pass
                    // it here rather than null.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();

                    // Reads @id after execution. In the output case this is the new identity;
                    // otherwise it echoes the id that was sent, so the model's key is unchanged.
                    model.terminal_configuracao_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception)
            {
                ;
                // The empty statement and bare throw pass the original exception and stack to the
                // caller. Nothing is rolled back here, so a caller that supplied Tran decides
                // whether to roll it back.
                throw;
            }


            // The returned object is the caller's own instance, mutated in place, not a copy.
            return model;
        }

        #endregion

        #region Alterar
        /// <summary>
        /// Overwrites every column in the shared SELECT except terminal_configuracao_id and
        /// terminal_id, for all rows whose terminal_id equals the model's. A terminal_id that
        /// matches no row changes nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(TerminalConfiguracao model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // All 28 SET targets come from the model. A field left at its default in the
                    // model, such as an empty string, overwrites the stored value rather than
                    // keeping it.
                    command.CommandText = " UPDATE terminal_configuracao " +
                     "     SET         " +
                     "  balanca_modelo = @balanca_modelo , " +
                     "  balanca_porta = @balanca_porta , " +
                     "  balanca_velocidade = @balanca_velocidade , " +
                     "  etiqueta_tamanho_codigo=@etiqueta_tamanho_codigo,  " +
                     "  etiqueta_tipo=@etiqueta_tipo , " +
                     "  tef=@tef , " +
                     "    ip_servidor_tef=@ip_servidor_tef, " +
                     "    avancar_linhas=@avancar_linhas , " +
                     "  nome_log=@nome_log , " +
                     "  numero_nota_nfec=@numero_nota_nfec , " +
                     "  serie_nfec=@serie_nfec , " +
                     "  tipo_papel=@tipo_papel , " +
                     "  impressora_padrao=@impressora_padrao , " +
                     "  certificado = @certificado , " +
                     "  tipo_emissao = @tipo_emissao , " +
                     "  motivo_contingencia = @motivo_contingencia ," +
                     "  portaimpressora = @portaimpressora , " +
                     "  modeloimpressora = @modeloimpressora , " +
                     "  resolucao = @resolucao ," +
                     "  senha_certificado = @senha_certificado ," +
                     "  tipo_certificado = @tipo_certificado ," +
                     "  gaveta = @gaveta ," +
                     "  porta_impressora_matricial = @porta_impressora_matricial ," +
                     "  ativar_balanca_F2 = @ativar_balanca_F2, " +
                     "  habilitar_localdb = @habilitar_localdb , " +
                     "  permitir_emissao_nota_pre_venda = @permitir_emissao_nota_pre_venda," +
                       "chave_farmacia_popular = @chave_farmacia_popular, " +
                       "client_id_pix = @client_id_pix " +
                     "  WHERE terminal_id = @terminal_id";
                    command.Parameters.Add("@client_id_pix", System.Data.SqlDbType.NVarChar).Value = model.client_id_pix;
                    command.Parameters.Add("@ip_servidor_tef", System.Data.SqlDbType.NVarChar).Value = model.ip_servidor_tef;
                    command.Parameters.Add("@porta_impressora_matricial", System.Data.SqlDbType.NVarChar).Value = model.porta_impressora_matricial;
                    command.Parameters.Add("@chave_farmacia_popular", System.Data.SqlDbType.NVarChar).Value = model.chave_farmacia_popular;
                    command.Parameters.Add("@permitir_emissao_nota_pre_venda", System.Data.SqlDbType.NVarChar).Value = model.permitir_emissao_nota_pre_venda;
                    command.Parameters.Add("@habilitar_localdb", System.Data.SqlDbType.NVarChar).Value = model.habilitar_localdb;
                    command.Parameters.Add("@tipo_certificado", System.Data.SqlDbType.NVarChar).Value = model.tipo_certificado;
                    command.Parameters.Add("@senha_certificado", System.Data.SqlDbType.NVarChar).Value = model.senha_certificado;
                    command.Parameters.Add("@resolucao", System.Data.SqlDbType.NVarChar).Value = model.resolucao;
                    command.Parameters.Add("@portaimpressora", System.Data.SqlDbType.NVarChar).Value = model.portaimpressora;
                    command.Parameters.Add("@modeloimpressora", System.Data.SqlDbType.NVarChar).Value = model.modeloimpressora;
                    command.Parameters.Add("@gaveta", System.Data.SqlDbType.NVarChar).Value = model.gaveta;
                    command.Parameters.Add("@ativar_balanca_F2", System.Data.SqlDbType.NVarChar).Value = model.ativar_balanca_F2;

                    command.Parameters.Add("@balanca_modelo", System.Data.SqlDbType.Int).Value = model.balanca_modelo;
                    command.Parameters.Add("@balanca_porta", System.Data.SqlDbType.NVarChar).Value = model.balanca_porta;
                    command.Parameters.Add("@balanca_velocidade", System.Data.SqlDbType.Int).Value = model.balanca_velocidade;
                    command.Parameters.Add("@etiqueta_tamanho_codigo", System.Data.SqlDbType.Int).Value = model.etiqueta_tamanho_codigo;
                    command.Parameters.Add("@etiqueta_tipo", System.Data.SqlDbType.NVarChar).Value = model.etiqueta_tipo;
                    command.Parameters.Add("@tef", System.Data.SqlDbType.NVarChar).Value = model.tef;
                    command.Parameters.Add("@avancar_linhas", System.Data.SqlDbType.Int).Value = model.avancar_linhas;
                    command.Parameters.Add("@nome_log", System.Data.SqlDbType.NVarChar).Value = model.nome_log;
                    command.Parameters.Add("@numero_nota_nfec", System.Data.SqlDbType.NVarChar).Value = model.numero_nota_nfec;
                    command.Parameters.Add("@serie_nfec", System.Data.SqlDbType.NVarChar).Value = model.serie_nfec;
                    command.Parameters.Add("@tipo_papel", System.Data.SqlDbType.Int).Value = model.tipo_papel;
                    command.Parameters.Add("@impressora_padrao", System.Data.SqlDbType.NVarChar).Value = model.impressora_padrao;
                    command.Parameters.Add("@certificado", System.Data.SqlDbType.NVarChar).Value = model.certicado;
                    command.Parameters.Add("@tipo_emissao", System.Data.SqlDbType.NVarChar).Value = model.tipo_emissao;
                    command.Parameters.Add("@motivo_contingencia", System.Data.SqlDbType.NVarChar).Value = model.motivo_contingencia;

                    // terminal_id appears only in the WHERE clause, so this method cannot move a
                    // configuration to another terminal.
                    command.Parameters.Add("@terminal_id", System.Data.SqlDbType.Int).Value = model.terminal_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    // The affected-row count is discarded, so callers cannot tell from this method
                    // whether any row matched.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                ;
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Metodo para Atualizar o numero da nota em ta bela terminal
        /// </summary>
        /// <param name="model"></param>
        /// <param name="Tran"></param>
        public void AtualizarNumeroNota_terminal(TerminalConfiguracao model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Only numero_nota_nfec is written, and every other model field except
                    // terminal_id is ignored. The number is stored exactly as the given string;
                    // this method does not compute the next one.
                    command.CommandText = " UPDATE terminal_configuracao " +
                        "     SET         " +
                        "  numero_nota_nfec=@numero_nota_nfec " +
                        "  WHERE terminal_id = @terminal_id";
                    command.Parameters.Add("@numero_nota_nfec", System.Data.SqlDbType.NVarChar).Value = model.numero_nota_nfec;

                    command.Parameters.Add("@terminal_id", System.Data.SqlDbType.Int).Value = model.terminal_id;

                    // The same enlistment rule as the insert applies: pass the pending transaction
                    // if one is open on the connection.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                ;
                throw;
            }
        }
        #region Excluir
        /// <summary>
        /// Deletes by terminal_configuracao_id and returns true when at least one row was removed;
        /// an id matching no row returns false. It takes no transaction, so it can run only while
        /// no local transaction is pending on the connection.
        /// </summary>
        public bool ExcluirRegistro(TerminalConfiguracao model)
        {
            bool b = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM terminal_configuracao" +
                        "  WHERE terminal_configuracao_id=@Id";
                    // Only the key field of the model is read; all other fields are irrelevant to
                    // the delete.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.terminal_configuracao_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        b = true;
                    }
                }
            }
            catch (Exception)
            {
                ;
                throw;
            }
            return b;
        }
        #endregion

        /// <summary>
        /// Finds the terminal whose configuration carries the given NF-e series within one company.
        /// It returns null when there is no match and otherwise a model holding only terminal_id.
        /// </summary>
        public TerminalConfiguracao LocalizaRegistroSerie(string Serie, int EmpresaId)
        {
            // The join to terminal is needed because empresa_id lives on terminal, not on
            // terminal_configuracao.
            string SQLPA = "SELECT T.terminal_id " +
                      " FROM terminal T (NOLOCK) " +
                      "   INNER JOIN terminal_configuracao TC (NOLOCK)ON(TC.terminal_id = T.terminal_id) WHERE TC.serie_nfec = @serie_nfec AND T.empresa_id = @empresa_id ";
            TerminalConfiguracao model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SQLPA;
                    command.Parameters.Add("@serie_nfec", SqlDbType.NVarChar).Value = Serie;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = EmpresaId;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //
                        // Podemos tambem saber se tem alguma linha
                        // utilizando o metodo do objeto
                        // reader.HasRows
                        //
                        if (reader.HasRows)
                        {
                            //Alocando um novo Objeto
                            model = new TerminalConfiguracao();
                            //Lendo o unico registro retornado
                            reader.Read();

                            // Only the first row is read, so when several terminals of the company
                            // share a series, whichever row the server returns first wins. Every
                            // field other than terminal_id keeps its default value.
                            model.terminal_id = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception)
            {
                ;
                throw;
            }

            //Retornando o Objeto localizado.
            return model;
        }

        /**
         *
         * @param Keys identificador do que será pesquisado
         */
        public TerminalConfiguracao LocalizarRegistro(params Object[] Keys)
        {
            // Looks up the configuration of one terminal by terminal_id. It returns null when no
            // row exists, and a fully populated model from the first row otherwise.
            TerminalConfiguracao model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // sSqlPadrao ends with a space after the table hint, which lets the WHERE
                    // clause be appended directly.
                    command.CommandText = sSqlPadrao + " WHERE terminal_id=@Id";
                    // Only Keys[0] is used and any further keys are ignored. An empty array throws
                    // IndexOutOfRangeException before the query runs.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //
                        // Podemos tambem saber se tem alguma linha
                        // utilizando o metodo do objeto
                        // reader.HasRows
                        //
                        if (reader.HasRows)
                        {
                            //Alocando um novo Objeto
                            model = new TerminalConfiguracao();
                            //Lendo o unico registro retornado
                            reader.Read();
                            //Atribuindo os dados do registro retornado no 'SELECT'

                            model.terminal_configuracao_id = reader.GetInt32(0);
                            // Ordinals follow the column order of sSqlPadrao, so inserting or
                            // reordering a column there shifts every index below. Columns 0 to 11
                            // and 13 to 17 are read without a null check, and a NULL in any of
                            // them makes GetInt32 or GetString throw SqlNullValueException.
                            model.terminal_id = reader.GetInt32(1);
                            model.balanca_modelo = reader.GetInt32(2);
                            model.balanca_porta = reader.GetString(3);
                            model.balanca_velocidade = reader.GetInt32(4);
                            model.etiqueta_tamanho_codigo = reader.GetInt32(5);
                            model.etiqueta_tipo = reader.GetString(6);
                            model.tef = reader.GetString(7);
                            model.avancar_linhas = reader.GetInt32(8);
                            model.nome_log = reader.GetString(9);
                            model.serie_nfec = reader.GetString(10);

                            model.numero_nota_nfec = reader.GetString(11);
                            // Nullable text columns are mapped to an empty string, so callers see
                            // "" rather than null for columns 12 and 18 to 29.
                            model.impressora_padrao = reader.IsDBNull(12) ? "" : reader.GetString(12);
                            model.tipo_papel = reader.GetInt32(13);
                            model.certicado = reader.GetString(14);
                            model.tipo_emissao = reader.GetString(15);
                            model.motivo_contingencia = reader.GetString(16);
                            model.ativar_balanca_F2 = reader.GetString(17);
                            model.gaveta = reader.IsDBNull(18) ? "" : reader.GetString(18);
                            model.portaimpressora = reader.IsDBNull(19) ? "" : reader.GetString(19);
                            model.modeloimpressora = reader.IsDBNull(20) ? "" : reader.GetString(20);
                            model.resolucao = reader.IsDBNull(21) ? "" : reader.GetString(21);
                            model.senha_certificado = reader.IsDBNull(22) ? "" : reader.GetString(22);
                            model.tipo_certificado = reader.IsDBNull(23) ? "" : reader.GetString(23);
                            model.habilitar_localdb = reader.IsDBNull(24) ? "" : reader.GetString(24);
                            model.permitir_emissao_nota_pre_venda = reader.IsDBNull(25) ? "" : reader.GetString(25);
                            model.chave_farmacia_popular = reader.IsDBNull(26) ? "" : reader.GetString(26);
                            model.porta_impressora_matricial = reader.IsDBNull(27) ? "" : reader.GetString(27);
                            model.ip_servidor_tef = reader.IsDBNull(28) ? "" : reader.GetString(28);
                            model.client_id_pix = reader.IsDBNull(29) ? "" : reader.GetString(29);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ;
                // Any failure, including the null-read exceptions above, reaches the caller, and
                // no partially filled model is returned.
                throw e;
            }

            //Retornando o Objeto localizado.
            return model;
        }

        /// <summary>
        /// Retorna um DataTable a partir de uma sql que vem como parametro
        /// </summary>
        /// <param name="sqlConsulta">Comando sql </param>
        public DataTable getDataTable(string sqlConsulta)
        {
            // Runs the given text as-is and returns the first result set. The command gets no
            // transaction, so it is subject to the same pending-transaction rule as the delete.
            using (SqlCommand command = _connection.CreateCommand())
            {
                //
                //	Sequencia de comandos utilizando o objeto command
                //
                command.CommandType = CommandType.Text;
                // The text is used exactly as passed, and no parameters are attached.
                command.CommandText = sqlConsulta;
                try
                {
                    //
                    //	Declaração do objeto Adapter passando como parametro
                    // o objeto command.
                    //
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    //
                    //	Declaração do objeto DataTable. Este objeto que receberá
                    // o retorno dos registros.
                    //
                    DataTable dataTable = new DataTable();
                    //
                    // Chamada do método Fill da classe Adapter. Este método
                    // repassa os registros retornados pelo
                    // SELECT para dentro do objeto DataTable
                    //
                    adapter.Fill(dataTable);
                    // SqlDataAdapter.Fill opens a closed connection and closes it again
                    // afterwards, so this is the one method that works on a closed connection. A
                    // query that returns no rows yields a table that has columns but no rows.
                    return dataTable;
                }
                catch (Exception e)
                {
                    ;
                    throw e;
                }
            }
        }

        /// <summary>
        /// Counts terminals of one company with a given tipo_terminal. It returns 0 only when none
        /// match, since COUNT(*) always returns a row.
        /// </summary>
        public int QuantidadeTerminalPorTipo(int idEmpresa, int TipoTerminal)
        {
            int x = 0;
            using (SqlCommand command = _connection.CreateCommand())
            {
                //
                //	Sequencia de comandos utilizando o objeto command
                //
                command.CommandType = CommandType.Text;
                String sql = "SELECT COUNT(*) AS TREG FROM TERMINAL (NOLOCK) WHERE empresa_id=@empresa_id and tipo_terminal=@tipo_terminal";
                command.CommandText = sql;
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = idEmpresa;
                command.Parameters.Add("@tipo_terminal", SqlDbType.Int).Value = TipoTerminal;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // COUNT(*) yields exactly one row, so the loop assigns once. The initial 0
                    // would remain only if the reader returned no rows at all.
                    while (reader.Read())
                    {
                        x = reader.GetInt32(0);
                    }

                }
            }
            return x;
        }

        /// <summary>
        /// Lazily yields one model per row of the shared SELECT, filtered or ordered by cWHERE. As
        /// an iterator, it opens the command and reader only when enumeration starts, not when it
        /// is called.
        /// </summary>
        public IEnumerable<TerminalConfiguracao> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended raw, so it must carry its own keyword, for example "WHERE
                // terminal_id = 5" or "ORDER BY terminal_id". A null argument concatenates as
                // empty text and so behaves like "".
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                // The reader and command stay open on the shared connection until the loop ends or
                // the enumerator is disposed. A consumer that stops early should dispose the
                // enumerator, as foreach does, to release them.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Uses the same ordinal mapping and null handling as LocalizarRegistro.
                        // The same non-null requirement applies to columns 0 to 11 and 13 to 17; a
                        // NULL there throws partway through enumeration, after earlier models have
                        // already been yielded.
                        yield return new TerminalConfiguracao
                        {
                            terminal_configuracao_id = reader.GetInt32(0),
                            terminal_id = reader.GetInt32(1),
                            balanca_modelo = reader.GetInt32(2),
                            balanca_porta = reader.GetString(3),
                            balanca_velocidade = reader.GetInt32(4),
                            etiqueta_tamanho_codigo = reader.GetInt32(5),
                            etiqueta_tipo = reader.GetString(6),
                            tef = reader.GetString(7),
                            avancar_linhas = reader.GetInt32(8),

                            nome_log = reader.GetString(9),
                            serie_nfec = reader.GetString(10),

                            numero_nota_nfec = reader.GetString(11),
                            impressora_padrao = reader.IsDBNull(12) ? "" : reader.GetString(12),
                            tipo_papel = reader.GetInt32(13),
                            certicado = reader.GetString(14),
                            tipo_emissao = reader.GetString(15),
                            motivo_contingencia = reader.GetString(16),
                            ativar_balanca_F2 = reader.GetString(17),
                            gaveta = reader.IsDBNull(18) ? "" : reader.GetString(18),
                            portaimpressora = reader.IsDBNull(19) ? "" : reader.GetString(19),
                            modeloimpressora = reader.IsDBNull(20) ? "" : reader.GetString(20),
                            resolucao = reader.IsDBNull(21) ? "" : reader.GetString(21),
                            senha_certificado = reader.IsDBNull(22) ? "" : reader.GetString(22),
                            tipo_certificado = reader.IsDBNull(23) ? "" : reader.GetString(23),
                            habilitar_localdb = reader.IsDBNull(24) ? "" : reader.GetString(24),
                            permitir_emissao_nota_pre_venda = reader.IsDBNull(25) ? "" : reader.GetString(25),
                            chave_farmacia_popular = reader.IsDBNull(26) ? "" : reader.GetString(26),
                            porta_impressora_matricial = reader.IsDBNull(27) ? "" : reader.GetString(27),
                            ip_servidor_tef = reader.IsDBNull(28) ? "" : reader.GetString(28),
                            client_id_pix = reader.IsDBNull(29) ? "" : reader.GetString(29),



                        };
                    }
                }
            }
        }
    }
}
