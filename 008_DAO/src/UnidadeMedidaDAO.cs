/*
 * Reads and writes unidade_medida rows through a caller-supplied SqlConnection, mapping them to
 * UnidadeMedida objects and, for one ad hoc query, to Produto objects. Insert and update accept an
 * optional SqlTransaction and shape their SQL from the static settings ConexaoSql.SetarConexao and
 * ConexaoSql.DesativarAutoIncrementoPM. Those settings decide whether the key comes from the
 * identity column or from the model, and where data_ultima_alteracao comes from. Lookups start
 * from sSqlPadrao and read columns by ordinal, so the base column order ties every reader
 * together. Insert and update log through MsgErroException before rethrowing, and the one-argument
 * insert and update only throw NotSupportedException.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using POJOS;
using DB;

namespace DAO
{
    public class UnidadeMedidaDAO : IDao<UnidadeMedida>, IDisposable
    {
        /// <summary>
        /// Not owned: Dispose leaves it open for whoever supplied it.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Ordinal layout every reader below relies on: 0 key, 1 name, 2 and 3 conversion factors,
        /// 4 and 5 dates, 6 and 7 user ids, 8 sigla_saida, 9 sigla_entrada, 10 operador, 11
        /// venda_fracionada, 12 descricao_unidade_medida. It has no WHERE, so callers append one.
        /// </summary>
        private string sSqlPadrao = "SELECT unidade_medida_id, nome_unidade_medida, fator_conversao_entrada, " +
                                    "      fator_conversao_saida, data_cadastro , "+
                                    " data_ultima_alteracao , " +
                                    "        usuario_cadastro_id , usuario_alteracao_id , sigla_saida , sigla_entrada , operador , venda_fracionada, " +
                                    "descricao_unidade_medida " +
                                    "  FROM unidade_medida";



        public UnidadeMedidaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and returns the model with unidade_medida_id set, either to the identity
        /// the database generated or to the value the caller put in the model, depending on the
        /// ConexaoSql settings. The command joins tran when one is given.
        /// </summary>
        public UnidadeMedida InserirRegistro(UnidadeMedida model, SqlTransaction tran)
        {
            try
            {
                // IDENTITY_INSERT ON lets the INSERT write an explicit value into the identity
                // column, and it is switched OFF in the same batch because a session can have it
                // on for only one table at a time.
                string sSqlAIOn = "SET IDENTITY_INSERT[dbo].[unidade_medida] ON ";
                string sSQlAIOff = "SET IDENTITY_INSERT[dbo].[unidade_medida] OFF ";

                //novo parametro para ignorar o parametro auto-incremento e informar o codigo mais alto
                string sID_1 = "";
                string sID_2 = "";
                // The key column and @id are added to the INSERT when the auto-increment flag is
                // set or SetarConexao is "2"; in every other case the database assigns the key.
                if (ConexaoSql.DesativarAutoIncrementoPM || ConexaoSql.SetarConexao == "2")
                {
                    sID_1 = " unidade_medida_id , ";
                    sID_2 = "@id , ";
                }


                string sSql = "INSERT INTO unidade_medida(" + sID_1 +
                                 "nome_unidade_medida, " +
                                 "descricao_unidade_medida, " +
                                 "fator_conversao_entrada , " +
                                 "fator_conversao_saida , " +
                                 "sigla_saida , " +
                                 "sigla_entrada, " +
                                 "usuario_cadastro_id , " +
                                 "operador , " +
                                 "venda_fracionada " +
                                 ") " +
                                 " VALUES( " + sID_2 + " " +
                                 " @nome_unidade_medida, " +
                                 "@descricao_unidade_medida, " +
                                 "@fator_conversao_entrada , " +
                                 "@fator_conversao_saida ,   " +
                                 "@sigla_saida ,  " +
                                 "@sigla_entrada , " +
                                 "@usuario_cadastro_id , " +
                                 "@operador , " +
                                 "@venda_fracionada)";
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    // With SetarConexao "1" and the flag off, the key is read back through
                    // SCOPE_IDENTITY(). With DesativarAutoIncrementoPM set, under either
                    // connection value, the explicit key is wrapped in IDENTITY_INSERT ON and OFF.
                    // Otherwise the plain INSERT runs, and it carries the key column only when
                    // SetarConexao is "2".
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if(ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            cmd.CommandText = sSqlAIOn + sSql + sSQlAIOff;
                        }
                        else
                        {
                            cmd.CommandText = sSql + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else
                    {
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            cmd.CommandText = sSqlAIOn + sSql + sSQlAIOff;
                        }
                        else
                        {
                            cmd.CommandText = sSql;
                        }
                    }

                    cmd.Parameters.Add("@descricao_unidade_medida", SqlDbType.NVarChar).Value = model.descricao_unidade_medida;
                    cmd.Parameters.Add("@venda_fracionada", SqlDbType.NVarChar).Value = model.venda_fracionada;
                    cmd.Parameters.Add("@nome_unidade_medida", SqlDbType.NVarChar).Value = model.nome_unidade_medida;
                    cmd.Parameters.Add("@sigla_saida", SqlDbType.NVarChar).Value = model.sigla_saida;
                    cmd.Parameters.Add("@sigla_entrada", SqlDbType.NVarChar).Value = model.sigla_entrada;
                    cmd.Parameters.Add("@fator_conversao_entrada", SqlDbType.Decimal).Value = model.fator_conversao_entrada;
                    cmd.Parameters.Add("@fator_conversao_saida", SqlDbType.Decimal).Value = model.fator_conversao_saida;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    cmd.Parameters.Add("@operador", SqlDbType.NVarChar).Value = model.operador;

                    // @id is an output parameter only in the SCOPE_IDENTITY() branch; otherwise it
                    // is an input carrying model.unidade_medida_id. For example, with SetarConexao
                    // "2", the flag off and a model key of 15, the INSERT writes 15 into the key
                    // column.
                    if(ConexaoSql.SetarConexao == "1" && !ConexaoSql.DesativarAutoIncrementoPM)
                    {
                        cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        cmd.Parameters.Add("@id", SqlDbType.NVarChar).Value = model.unidade_medida_id; 
                    }

                    if (tran != null) cmd.Transaction = tran;
                    cmd.ExecuteNonQuery();

                    // Reads @id back: the new identity, e.g. 42, in the SCOPE_IDENTITY() case, or
                    // the input value itself in the other cases, so there the model key stays as
                    // the caller set it.
                    model.unidade_medida_id = System.Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : UnidadeMedidaDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Updates every editable column of the row keyed by model.unidade_medida_id, leaving
        /// usuario_cadastro_id and data_cadastro as they were. It runs inside tran when one is
        /// passed, and a key with no row updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(UnidadeMedida model, SqlTransaction tran)
        {
 
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE unidade_medida " +
                                      "     SET nome_unidade_medida = @nome_unidade_medida, " +
                                      "          descricao_unidade_medida = @descricao_unidade_medida , " +
                                      "          sigla_saida = @sigla_saida , " +
                                      "          sigla_entrada = @sigla_entrada , " +
                                      "          fator_conversao_entrada = @fator_conversao_entrada , " +
                                      "          fator_conversao_saida = @fator_conversao_saida , " +
                                      "          data_ultima_alteracao=@data_ultima_alteracao, " +
                                      "          usuario_alteracao_id=@usuario_alteracao_id , " + 
                                      "          venda_fracionada=@venda_fracionada , " +
                                      "          operador = @operador " +  
                                      "          " +
                                      "  WHERE unidade_medida_id = @unidade_medida_id";
                    cmd.Parameters.Add("@descricao_unidade_medida", SqlDbType.NVarChar).Value = model.descricao_unidade_medida;
                    cmd.Parameters.Add("@venda_fracionada", SqlDbType.NVarChar).Value = model.venda_fracionada;
                    cmd.Parameters.Add("@nome_unidade_medida", SqlDbType.NVarChar).Value = model.nome_unidade_medida;
                    cmd.Parameters.Add("@sigla_saida", SqlDbType.NVarChar).Value = model.sigla_saida;
                    cmd.Parameters.Add("@sigla_entrada", SqlDbType.NVarChar).Value = model.sigla_entrada;
                    cmd.Parameters.Add("@fator_conversao_entrada", SqlDbType.Decimal).Value = model.fator_conversao_entrada;
                    cmd.Parameters.Add("@fator_conversao_saida", SqlDbType.Decimal).Value = model.fator_conversao_saida;
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@operador", SqlDbType.NVarChar).Value = model.operador;
                    cmd.Parameters.Add("@unidade_medida_id", SqlDbType.Int).Value = model.unidade_medida_id;

                    // With SetarConexao "1" the caller's data_ultima_alteracao is stored;
                    // otherwise the model's value is ignored and this machine's local clock at the
                    // time of the call is used.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    }
                    else
                    {
                        DateTime hoje = DateTime.Now;
                        cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = hoje;  
                    }

                    if (tran != null) cmd.Transaction = tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : UnidadeMedidaDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Nothing of its own to release; the connection stays with its owner.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by key outside any transaction; returns true when at least one row was removed
        /// and false when the key was not found.
        /// </summary>
        public bool ExcluirRegistro(UnidadeMedida model)
        {
            Boolean retorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM unidade_medida " +
                                      " WHERE unidade_medida_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.unidade_medida_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        public List<UnidadeMedida> ListaTodosRegistros(UnidadeMedida model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Finds a unit by sigla, matching sigla_saida when Tipo is "S" and sigla_entrada when it
        /// is "E". It returns a model carrying only unidade_medida_id, or null when nothing
        /// matches.
        /// </summary>
        public UnidadeMedida getIdUnidadeMedida(string UnidadeMedida, string Tipo)
        {
            POJOS.UnidadeMedida model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    // Any other Tipo leaves CommandText unset, so ExecuteReader throws and the
                    // exception is rethrown to the caller.
                    if (Tipo == "S")
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = sSqlPadrao + " WHERE sigla_saida=@sigla_saida";
                        cmd.Parameters.Add("@sigla_saida", SqlDbType.NVarChar).Value = UnidadeMedida;
                    }
                    if (Tipo == "E")
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = sSqlPadrao + " WHERE sigla_entrada=@sigla_entrada";
                        cmd.Parameters.Add("@sigla_entrada", SqlDbType.NVarChar).Value = UnidadeMedida;
                    }
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row is read, so when several units share the sigla the
                        // result is whichever row the server returns first.
                        if (reader.HasRows)
                        {
                            model = new POJOS.UnidadeMedida();
                            reader.Read();
                            model.unidade_medida_id = reader.GetInt32(0);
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
        /// Looks up by Keys[0] as the key and returns null when it is absent; only the first key is
        /// used.
        /// </summary>
        public UnidadeMedida LocalizarRegistro(params object[] Keys)
        {
            UnidadeMedida model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE unidade_medida_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new UnidadeMedida();
                            reader.Read();
                            model.unidade_medida_id = reader.GetInt32(0);
                            model.nome_unidade_medida = reader.GetString(1);
                            model.fator_conversao_entrada = reader.GetDecimal(2);
                            model.fator_conversao_saida = reader.GetDecimal(3);
                            // Nullable columns get defaults instead of throwing: null dates stay
                            // null, missing user ids become 0, missing siglas, operador and
                            // descricao become "", and a missing venda_fracionada becomes "S".
                            model.data_cadastro = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4);
                            model.data_ultima_alteracao = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            model.usuario_cadastro_id = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0;
                            model.usuario_alteracao_id = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0;
                            model.sigla_saida = !reader.IsDBNull(8) ? reader.GetString(8) : "";
                            model.sigla_entrada = !reader.IsDBNull(9) ? reader.GetString(9) : "";
                            model.operador = !reader.IsDBNull(10) ? reader.GetString(10) : "";
                            model.venda_fracionada = !reader.IsDBNull(11) ? reader.GetString(11) : "S";
                            model.descricao_unidade_medida = !reader.IsDBNull(12) ? reader.GetString(12) : "";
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
        /// Returns a model holding only unidade_medida_id for the first unit whose entrada factor
        /// equals QtdeEmb and whose two siglas both match, e.g. QtdeEmb 12 with siglas "CX" and
        /// "UN". It returns null when no unit matches all three.
        /// </summary>
        public UnidadeMedida LocalizaUnidadeMedida(string SiglaEntrada, string SiglaSaida, decimal QtdeEmb)
        {
            UnidadeMedida model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE fator_conversao_entrada=@fator_conversao_entrada " +
                                                   " AND sigla_entrada = @sigla_entrada AND sigla_saida = @sigla_saida ";
                    cmd.Parameters.Add("@fator_conversao_entrada", SqlDbType.Decimal).Value = QtdeEmb;
                    cmd.Parameters.Add("@sigla_entrada", SqlDbType.NVarChar).Value = SiglaEntrada;
                    cmd.Parameters.Add("@sigla_saida", SqlDbType.NVarChar).Value = SiglaSaida;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new UnidadeMedida();
                            reader.Read();
                            model.unidade_medida_id = reader.GetInt32(0);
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
        /// Runs the caller's SQL as given and returns the result as a DataTable; Fill opens and
        /// closes the connection itself when it is closed.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter adp = new SqlDataAdapter(cmd);
                    DataTable table = new DataTable();
                    adp.Fill(table);
                    return table;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Runs the caller's query and yields one Produto per row, reading column 0 as an int, 1
        /// and 2 as strings and 3 as a decimal, so the SELECT must return them in that order. Nulls
        /// in columns 1 to 3 become "" or 0. Execution is deferred until enumeration, so the
        /// connection must stay open until it ends.
        /// </summary>
        public IEnumerable<Produto> ListaRegistro0220_correcao(string sql)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {

                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;

                using (SqlDataReader reader = cmd.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        var item = new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            SiglaSaida = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            UnidadeMedida = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            quantidade_desconto = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                        };
                        yield return item;

                    }
                }

            }
        }
       

        /// <summary>
        /// Iterator over the base query with cWHERE appended verbatim, so the text needs its own
        /// leading space, e.g. " WHERE sigla_saida = 'UN'"; an empty or null cWHERE lists every
        /// unit. Nothing runs until enumeration starts, and the reader is disposed when enumeration
        /// ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<UnidadeMedida> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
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
                        // Same ordinal layout as LocalizarRegistro; here defaults are applied to
                        // the dates, user ids, venda_fracionada and descricao.
                        var model = new UnidadeMedida
                        {
                            unidade_medida_id = reader.GetInt32(0),
                            nome_unidade_medida = reader.GetString(1),
                            fator_conversao_entrada = reader.GetDecimal(2),
                            fator_conversao_saida = reader.GetDecimal(3),
                            data_cadastro = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
                            data_ultima_alteracao = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),
                            usuario_cadastro_id = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0,
                            usuario_alteracao_id = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0,
                            sigla_saida = reader.GetString(8),
                            sigla_entrada = reader.GetString(9),
                            operador = reader.GetString(10),
                            venda_fracionada = !reader.IsDBNull(11) ? reader.GetString(11) : "S",
                            descricao_unidade_medida = !reader.IsDBNull(12) ? reader.GetString(12) : ""
                        };
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Not supported; inserts go through the overload that takes a SqlTransaction, which may be
        /// passed as null.
        /// </summary>
        public UnidadeMedida InserirRegistro(UnidadeMedida model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported; updates go through the overload that takes a SqlTransaction, which may be
        /// passed as null.
        /// </summary>
        public void AtualizarRegistro(UnidadeMedida model)
        {
            throw new NotSupportedException();
        }

        
    }
}
