/*
 * Persists stock-loss records from the controle_perda table as ControlePerda objects and runs
 * caller-written report queries over them. Each record holds supplier, product, reason, quantity,
 * stock location and the text flags consolida_estoque and baixado. Insert, update, delete and the
 * nf_saida_id update accept an optional SqlTransaction, so they can commit together with other
 * work on the same connection; LocalizarRegistro and both iterators run without one. All commands
 * are created on the connection given to the constructor, which this class never opens or closes.
 * Reads map the fifteen columns of sSqlPadrao by position and replace NULLs with 0, "", a null
 * date or "N".
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class ControlePerdaDAO
    {
        /// <summary>
        /// Shared by every command created here; the caller owns it and must keep it open.
        /// </summary>
        private SqlConnection _connection;
        //string para consulta databales
        string sSqlPadrao = @"SELECT controle_perda_id   
                                           ,fornecedor_id   
                                           ,produto_id
                                           ,motivo_id
                                           ,quantidade
                                           ,observacao
                                           ,data
                                           ,local_estoque_id 
                                           ,consolida_estoque
                                           ,data_cadastro                                            
                                           ,usuario_cadastro_id 
                                           ,data_ultima_alteracao    
                                           ,usuario_alteracao_id 
                                           ,empresa_id  
                                           ,baixado
                                      FROM controle_perda (NOLOCK) ";

        public ControlePerdaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// insei um registro
        /// </summary>
        public ControlePerda InserirRegistro(ControlePerda model, SqlTransaction Tran)
        {
            // Inserts the eleven supplied columns, leaving data_cadastro, data_ultima_alteracao
            // and usuario_alteracao_id out of the statement. It then stores the key that
            // SCOPE_IDENTITY assigns into controle_perda_id through the @id output parameter and
            // returns the same model.
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"INSERT INTO controle_perda (fornecedor_id,produto_id,motivo_id,quantidade,observacao,data,local_estoque_id,consolida_estoque,baixado,usuario_cadastro_id,empresa_id ) " +
                                        "VALUES(@fornecedor_id,@produto_id,@motivo_id,@quantidade,@observacao,@data,@local_estoque_id,@consolida_estoque,@baixado,@usuario_cadastro_id,@empresa_id);" +
                                        "SET @id = SCOPE_IDENTITY()";
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.Add("@motivo_id", SqlDbType.Int).Value = model.motivo_id;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    // consolida_estoque and baixado are sent as text, matching the string values
                    // the readers map back.
                    cmd.Parameters.Add("@consolida_estoque", SqlDbType.NVarChar).Value = model.consolida_estoque;
                    
                    cmd.Parameters.Add("@baixado", SqlDbType.NVarChar).Value = model.baixado;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    cmd.Parameters.Add("@data", SqlDbType.DateTime).Value = model.data;

                    //parametro de saida para verificar o id inserido
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // Enlisting matters whenever the connection has a pending local transaction,
                    // because SqlClient refuses to run a command on such a connection unless the
                    // command carries that transaction.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                    // @id is only filled once ExecuteNonQuery has returned.
                    model.controle_perda_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                // A failure is first passed to MsgErroException.GeraMsgException with a method
                // label and the error text, then rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : BancoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Overwrites the editable columns of the row keyed by controle_perda_id, including the
        /// change-audit pair data_ultima_alteracao and usuario_alteracao_id taken from the model.
        /// local_estoque_id, empresa_id and the creation audit columns are not in the SET list and
        /// keep their inserted values. An id that matches no row is not reported.
        /// </summary>
        public void AtualizarRegistro(ControlePerda model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE controle_perda 
                     SET fornecedor_id = @fornecedor_id, 
                          produto_id = @produto_id, 
                          motivo_id = @motivo_id, 
                          quantidade = @quantidade, 
                          observacao = @observacao, 
                          consolida_estoque = @consolida_estoque, 
                          baixado = @baixado, 
                          data = @data,  
                          data_ultima_alteracao=@data_ultima_alteracao,
                         usuario_alteracao_id=@usuario_alteracao_id   
                    WHERE controle_perda_id = @controle_perda_id";

                    cmd.Parameters.Add("@baixado", SqlDbType.NVarChar).Value = model.baixado;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@motivo_id", SqlDbType.Int).Value = model.motivo_id;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    cmd.Parameters.Add("@consolida_estoque", SqlDbType.NVarChar).Value = model.consolida_estoque;
                    
                    cmd.Parameters.Add("@data", SqlDbType.DateTime).Value = model.data;
                    cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@controle_perda_id", SqlDbType.Int).Value = model.controle_perda_id;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                // Uses the same reporting path as the insert before the exception reaches the
                // caller.
                MsgErroException.GeraMsgException("Metodo : BancoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the row keyed by controle_perda_id and returns true only if a row was removed.
        /// There is no id check here, so an id of 0 still goes to the server and simply yields
        /// false.
        /// </summary>
        public bool ExcluirRegistro(ControlePerda model, SqlTransaction Tran)
        {
            bool blnretorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM controle_perda WHERE controle_perda_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.controle_perda_id;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }


                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        blnretorno = true;
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return blnretorno;
        }

        /// <summary>
        /// Looks up one record by the key in Keys[0] and returns null when no row matches. Further
        /// keys are ignored, and an empty array throws before any query runs.
        /// </summary>
        public ControlePerda LocalizarRegistro(params object[] Keys)
        {
            ControlePerda model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE controle_perda_id=@Id";
                    // The first key is bound as an int parameter, so it must be convertible to
                    // int.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    // No transaction is attached, so this lookup cannot run while the connection
                    // has a pending local transaction.
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new ControlePerda();

                            reader.Read();
                            // Each column falls back when NULL: ids and quantity become 0, texts
                            // become "", dates stay null and baixado becomes "N".
                            model.controle_perda_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0;
                            model.fornecedor_id = (!reader.IsDBNull(1)) ? reader.GetInt32(1) : 0;
                            model.produto_id = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0;
                            model.motivo_id = (!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0;
                            model.quantidade = (!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0;
                            model.observacao = (!reader.IsDBNull(5)) ? reader.GetString(5) : "";
                            model.data = (!reader.IsDBNull(6)) ? reader.GetDateTime(6) : (DateTime?)null;
                            model.local_estoque_id = (!reader.IsDBNull(7)) ? reader.GetInt32(7) : 0;
                            model.consolida_estoque = (!reader.IsDBNull(8)) ? reader.GetString(8) : "";
                            model.data_cadastro = (!reader.IsDBNull(9)) ? reader.GetDateTime(9) : (DateTime?)null;
                            model.usuario_cadastro_id = (!reader.IsDBNull(10)) ? reader.GetInt32(10) : 0;
                            model.data_ultima_alteracao = (!reader.IsDBNull(11)) ? reader.GetDateTime(11) : (DateTime?)null;
                            model.usuario_alteracao_id = (!reader.IsDBNull(12)) ? reader.GetInt32(12) : 0;
                            model.empresa_id = (!reader.IsDBNull(13)) ? reader.GetInt32(13) : 0;
                            model.baixado = (!reader.IsDBNull(14)) ? reader.GetString(14) : "N";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Sets or clears the nf_saida_id link of one loss record and returns true when a row was
        /// changed.
        /// </summary>
        public bool AtualizaNfSaidaId(int? IdNfSaida, int idControlePerda, SqlTransaction Tran)
        {
            bool blnRetorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // A non-null invoice id is bound as a parameter, while null writes SQL NULL
                    // directly into the statement text, so that branch has no @nf_saida_id
                    // parameter at all.
                    if (IdNfSaida != null)
                    {
                        cmd.CommandText = "UPDATE controle_perda " +
                                 " SET nf_saida_id = @nf_saida_id " +
                                " WHERE controle_perda_id=@controle_perda_id";
                        cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                    }
                    else
                    {
                        cmd.CommandText = "UPDATE controle_perda  SET nf_saida_id = null WHERE controle_perda_id=@controle_perda_id";
                    }
                    cmd.Parameters.Add("@controle_perda_id", SqlDbType.NVarChar).Value = idControlePerda;

                    // Ids of zero or below return false without running anything; for example,
                    // AtualizaNfSaidaId(10, 0, tran) leaves the table untouched.
                    if (idControlePerda > 0)
                    {
                        if (Tran != null)
                        {
                            cmd.Transaction = Tran;
                        }
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            blnRetorno = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return blnRetorno;
        }

        /// <summary>
        /// Runs a caller-written report query lazily and yields partly filled models. The SELECT
        /// must return eight columns in this order and type: int id, datetime, int product id,
        /// string EAN, string product name, decimal quantity, decimal cost price and string
        /// supplier name. All other model fields keep their defaults.
        /// </summary>
        public IEnumerable<ControlePerda> RelControlePerdas(string Sql)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;

                // Until enumeration ends the open reader occupies the connection, so unless
                // Multiple Active Result Sets is enabled, no other command can run on it
                // meanwhile.
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ControlePerda model = new ControlePerda();
                        // NULL handling follows LocalizarRegistro: 0 for numbers, "" for text and
                        // null for the date.
                        model.controle_perda_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0;
                        model.data = (!reader.IsDBNull(1)) ? reader.GetDateTime(1) : (DateTime?)null;
                        model.produto_id = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0;
                        model.ean = (!reader.IsDBNull(3)) ? reader.GetString(3) : "";
                        model.nome_produto = (!reader.IsDBNull(4)) ? reader.GetString(4) : "";
                        model.quantidade = (!reader.IsDBNull(5)) ? reader.GetDecimal(5) : 0;
                        model.preco_custo = (!reader.IsDBNull(6)) ? reader.GetDecimal(6) : 0;
                        model.nome_fornecedor = (!reader.IsDBNull(7)) ? reader.GetString(7) : "";
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same fifteen-column mapping as LocalizarRegistro, but over every row that
        /// matches the filter, yielding one model at a time as the caller enumerates.
        /// </summary>
        public IEnumerable<ControlePerda> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // An empty filter lists the whole table; otherwise the text is appended after the
                // base query's trailing space, for example "WHERE baixado = 'N'".
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ControlePerda model = new ControlePerda();
                        model.controle_perda_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0;
                        model.fornecedor_id = (!reader.IsDBNull(1)) ? reader.GetInt32(1) : 0;
                        model.produto_id = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0;
                        model.motivo_id = (!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0;
                        model.quantidade = (!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0;
                        model.observacao = (!reader.IsDBNull(5)) ? reader.GetString(5) : "";
                        model.data = (!reader.IsDBNull(6)) ? reader.GetDateTime(6) : (DateTime?)null;
                        model.local_estoque_id = (!reader.IsDBNull(7)) ? reader.GetInt32(7) : 0;
                        model.consolida_estoque = (!reader.IsDBNull(8)) ? reader.GetString(8) : "";
                        model.data_cadastro = (!reader.IsDBNull(9)) ? reader.GetDateTime(9) : (DateTime?)null;
                        model.usuario_cadastro_id = (!reader.IsDBNull(10)) ? reader.GetInt32(10) : 0;
                        model.data_ultima_alteracao = (!reader.IsDBNull(11)) ? reader.GetDateTime(11) : (DateTime?)null;
                        model.usuario_alteracao_id = (!reader.IsDBNull(12)) ? reader.GetInt32(12) : 0;
                        model.empresa_id = (!reader.IsDBNull(13)) ? reader.GetInt32(13) : 0;
                        model.baixado = (!reader.IsDBNull(14)) ? reader.GetString(14) : "N";
                        yield return model;
                    }
                }
            }
        }
    }
}
