/*
 * Stores label configurations split across two tables: etiquetas_modelo holds a named model, and
 * etiqueta_config holds per-language settings that point to a model through etiquetas_modelo_id.
 * InserirRegistro does both inserts in one call and feeds the model identity into the config row.
 * InserirModelo, InserirConfig, AtualizarModeloNome and AtualizarOuInserirConfig expose the same
 * steps separately under a caller-supplied transaction. Deletion removes config rows before the
 * model row. LocalizarRegistro runs SQL written by the caller and maps its first row by position,
 * and every method uses the caller's open SqlConnection and rethrows failures.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using POJOS;

namespace DAO
{
    public class EtiquetaConfigDAO
    {
        /// <summary>
        /// Every method creates its commands from this connection without opening or closing it, so
        /// the caller must keep it open for every call.
        /// </summary>
        SqlConnection _connection;
        private string sSqlPadrao = "SELECT etiqueta_config_id" +
                                    ", etiquetas_modelo_id" +
                                    ", linguagem" +
                                    ", linha     " +
                                    " FROM etiqueta_config (NOLOCK)";

        public EtiquetaConfigDAO(SqlConnection connection)
        {
            _connection = connection;
        }


        /// <summary>
        /// Inserts a model row named from model.nome_etiqueta, then a config row linked to it, and
        /// stores both new identities on model. The order matters because the second insert reads
        /// model.etiquetas_modelo_id, which only the first insert sets. Both commands run under
        /// Tran. When Tran is null each insert commits on its own, so a failure in the second
        /// insert leaves the model row in place.
        /// </summary>
        public EtiquetaConfig InserirRegistro(EtiquetaConfig model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO etiquetas_modelo" +
                                            "(nome_etiquetas_modelo) " +
                                            " VALUES" +
                                            "(" +
                                            " @nome_etiquetas_modelo " +
                                            ") SET @id = SCOPE_IDENTITY()";
                    
                    command.Parameters.Add("@nome_etiquetas_modelo", SqlDbType.NVarChar).Value = model.nome_etiqueta;
                    
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // Assigning a null Tran is allowed; the command then runs without a
                    // transaction.
                    command.Transaction = Tran;
                    
                    command.ExecuteNonQuery();
                    
                    // The output parameter carries SCOPE_IDENTITY() from the batch. For example, a
                    // new model id of 12 becomes model.etiquetas_modelo_id = 12, which is then
                    // bound as @etiquetas_modelo_id in the next command.
                    model.etiquetas_modelo_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }

                // The second insert needs its own command and its own @id output, because each
                // command has a separate parameter collection. This @id returns the
                // etiqueta_config identity.
                using (SqlCommand command1 = _connection.CreateCommand())
                {
                    command1.CommandType = CommandType.Text;
                    command1.CommandText = "INSERT INTO etiqueta_config" +
                                            "(etiquetas_modelo_id, linguagem, linha,tamanho_descricao,descricao_quebra_linha) " +
                                            " VALUES" +
                                            "(" +
                                            " @etiquetas_modelo_id, @linguagem, @linha,@tamanho_descricao,@descricao_quebra_linha" +
                                            ") SET @id = SCOPE_IDENTITY()";

                    
                    command1.Parameters.Add("@etiquetas_modelo_id", SqlDbType.Int).Value = model.etiquetas_modelo_id;
                    command1.Parameters.Add("@linguagem", SqlDbType.NVarChar).Value = model.linguagem;
                    command1.Parameters.Add("@linha", SqlDbType.NVarChar).Value = model.linha;
                    command1.Parameters.Add("@tamanho_descricao", SqlDbType.Int).Value = model.tamanho_descricao;
                    command1.Parameters.Add("@descricao_quebra_linha", SqlDbType.NVarChar).Value = model.descricao_quebra_linha;
                    
                    command1.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command1.Transaction = Tran;

                    command1.ExecuteNonQuery();

                    model.etiqueta_config_id = Convert.ToInt32(command1.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : AliquotaEcfDAO.InserirRegistro\n Erro :" + e.Message);
                throw e;

            }
            return model;
        }

        /// <summary>
        /// Updates linha, tamanho_descricao and descricao_quebra_linha of the row whose
        /// etiqueta_config_id matches. linguagem and the owning model stay unchanged, and an
        /// unknown id changes nothing without error.
        /// </summary>
        public void AtualizarRegistro(EtiquetaConfig model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE etiqueta_config " +
                                              "   SET linha = @linha, "+
                                              "   tamanho_descricao = @tamanho_descricao, "+
                                              "   descricao_quebra_linha = @descricao_quebra_linha " +
                                              " WHERE etiqueta_config_id = @etiqueta_config_id";
                    
                    command.Parameters.Add("@etiqueta_config_id", SqlDbType.Int).Value =model.etiqueta_config_id;
                    command.Parameters.Add("@linha", SqlDbType.NVarChar).Value = model.linha;
                    command.Parameters.Add("@tamanho_descricao", SqlDbType.Int).Value = model.tamanho_descricao;
                    command.Parameters.Add("@descricao_quebra_linha", SqlDbType.NVarChar).Value = model.descricao_quebra_linha;

                    command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : AliquotaEcfDAO.AtualizarRegistro\n Erro :" + e.Message);

                throw e;

            }
        }

        public int InserirModelo(string nome, int tipoImpressao, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO etiquetas_modelo(nome_etiquetas_modelo, tipo_impressao) " +
                                            " VALUES(@nome, @tipo) " +
                                            " SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nome", SqlDbType.NVarChar).Value = nome;
                    command.Parameters.Add("@tipo", SqlDbType.Int).Value = tipoImpressao;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.Transaction = tran;
                    command.ExecuteNonQuery();
                    return Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : EtiquetaConfigDAO.InserirModelo\n Erro :" + e.Message);
                throw e;
            }
        }

       
        /// <summary>
        /// Inserts a config row for an existing model. Unlike InserirRegistro, it does not read
        /// back the new identity, so model.etiqueta_config_id keeps whatever it held before.
        /// model.etiquetas_modelo_id must already hold the model's id.
        /// </summary>
        public void InserirConfig(EtiquetaConfig model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO etiqueta_config(etiquetas_modelo_id, linguagem, linha, tamanho_descricao, descricao_quebra_linha) " +
                                            " VALUES(@etiquetas_modelo_id, @linguagem, @linha, @tamanho_descricao, @descricao_quebra_linha)";
                    command.Parameters.Add("@etiquetas_modelo_id", SqlDbType.Int).Value = model.etiquetas_modelo_id;
                    command.Parameters.Add("@linguagem", SqlDbType.NVarChar).Value = model.linguagem;
                    command.Parameters.Add("@linha", SqlDbType.NVarChar).Value = model.linha;
                    command.Parameters.Add("@tamanho_descricao", SqlDbType.Int).Value = model.tamanho_descricao;
                    command.Parameters.Add("@descricao_quebra_linha", SqlDbType.NVarChar).Value = model.descricao_quebra_linha;

                    command.Transaction = tran;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : EtiquetaConfigDAO.InserirConfig\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Renames the model row with the given id; when no row matches, nothing changes and
        /// nothing is reported.
        /// </summary>
        public void AtualizarModeloNome(int modeloId, string nome, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE etiquetas_modelo SET nome_etiquetas_modelo = @nome " +
                                            " WHERE etiquetas_modelo_id = @id";
                    command.Parameters.Add("@nome", SqlDbType.NVarChar).Value = nome;
                    command.Parameters.Add("@id", SqlDbType.Int).Value = modeloId;

                    command.Transaction = tran;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : EtiquetaConfigDAO.AtualizarModeloNome\n Erro :" + e.Message);
                throw e;
            }
        }

        public void AtualizarOuInserirConfig(EtiquetaConfig model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // @modelo, @linguagem, @linha, @td and @q each appear in both statements of
                    // the batch but are bound once, because the whole batch shares one parameter
                    // set.
                    command.CommandText = "UPDATE etiqueta_config SET linha = @linha, tamanho_descricao = @td, descricao_quebra_linha = @q " +
                                            " WHERE etiquetas_modelo_id = @modelo AND linguagem = @linguagem; " +
                                            " IF @@ROWCOUNT = 0 " +
                                            " INSERT INTO etiqueta_config(etiquetas_modelo_id, linguagem, linha, tamanho_descricao, descricao_quebra_linha) " +
                                            " VALUES(@modelo, @linguagem, @linha, @td, @q);";
                    command.Parameters.Add("@modelo", SqlDbType.Int).Value = model.etiquetas_modelo_id;
                    command.Parameters.Add("@linguagem", SqlDbType.NVarChar).Value = model.linguagem;
                    command.Parameters.Add("@linha", SqlDbType.NVarChar).Value = model.linha;
                    command.Parameters.Add("@td", SqlDbType.Int).Value = model.tamanho_descricao;
                    command.Parameters.Add("@q", SqlDbType.NVarChar).Value = model.descricao_quebra_linha;

                    command.Transaction = tran;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : EtiquetaConfigDAO.AtualizarOuInserirConfig\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Executes the caller's SQL text and maps only its first row, or returns null when the
        /// query yields none. The query must return, in this order, an int id, linha as text,
        /// tamanho_descricao as int and descricao_quebra_linha as text. Those positions differ from
        /// sSqlPadrao's column list, so a query built on that list does not fit this mapping.
        /// etiquetas_modelo_id and linguagem are not filled.
        /// </summary>
        public EtiquetaConfig LocalizarRegistro(string sql)
        {
            EtiquetaConfig ret = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;
                    
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows == true)
                        {
                            ret = new EtiquetaConfig();

                            reader.Read();

                            ret.etiqueta_config_id = reader.GetInt32(0);
                            ret.linha = reader.GetString(1);
                            ret.tamanho_descricao = reader.GetInt32(2);
                            ret.descricao_quebra_linha = reader.GetString(3);
                          

                        }
                    }

                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return ret;
        }



        /// <summary>
        /// Deletes every config row of model.etiquetas_modelo_id and then the model row itself,
        /// reusing one command with no transaction. It returns true if either statement removed a
        /// row. Config rows go first, so no config row is left pointing at a model that was already
        /// deleted.
        /// </summary>
        public bool ExcluirRegistro(EtiquetaConfig model)
        {
            bool ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM etiqueta_config " +
                                          " WHERE etiquetas_modelo_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.etiquetas_modelo_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }

                    // The command still holds the earlier @Id parameter, which this statement does
                    // not reference; the same id is bound again under the name @Id2.
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM etiquetas_modelo" +
                                          " WHERE etiquetas_modelo_id=@Id2";

                    command.Parameters.Add("@Id2", SqlDbType.Int).Value = model.etiquetas_modelo_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }
    }
}
