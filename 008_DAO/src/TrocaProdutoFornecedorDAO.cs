using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using POJOS;
using DB;

namespace DAO
{
    public class TrocaProdutoFornecedorDAO : IDao<TrocaProdutoFornecedor>, IDisposable
    {
        /// <summary>
        /// Held but not owned: Dispose leaves it untouched, so whoever passed it in decides when it
        /// is closed.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = @" SELECT  tf.troca_produto_fornecedor_id, " +
                                    "         tf.fornecedor_id , " +
                                    "         tf.data_lancamento , " +
                                    "         tf.data_baixa , " +
                                    "         tf.produto_id , " +
                                    "         p.nome_produto, " +
                                    "         tf.quantidade , " +
                                    "         tf.preco_custo , " +
                                    "         tf.observacao , " +
                                    "         tf.data_cadastro , " +
                                    "         tf.usuario_cadastro_id , " +
                                    "         tf.data_ultima_alteracao , " +
                                    "         tf.usuario_alteracao_id  " +
                                    "  FROM troca_produto_fornecedor tf (NOLOCK) " +
                                    " INNER JOIN produto P ON (P.produto_id = tf.produto_id)";



        /// <summary>
        /// Only stores the connection; nothing is validated or opened here.
        /// </summary>
        public TrocaProdutoFornecedorDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and returns the same model with troca_produto_fornecedor_id set to the
        /// new key. data_cadastro, data_ultima_alteracao and usuario_alteracao_id are not in the
        /// column list, so their values come from the database side.
        /// </summary>
        public TrocaProdutoFornecedor InserirRegistro(TrocaProdutoFornecedor model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The trailing SET runs in the same batch as the INSERT, so SCOPE_IDENTITY()
                    // returns the identity created by this statement and not one created in
                    // another scope, such as a trigger.
                    cmd.CommandText = "INSERT INTO troca_produto_fornecedor(" +
                                    "fornecedor_id, " +
                                    "data_lancamento , " +
                                    "data_baixa , " +
                                    "produto_id,   " +
                                    "quantidade," +
                                    "preco_custo ," +
                                    "observacao, " +
                                    "usuario_cadastro_id " +
                                    ") " +
                                    " VALUES (" +
                                    "@fornecedor_id, " +
                                    "@data_lancamento , " +
                                    "@data_baixa , " +
                                    "@produto_id,   " +
                                    "@quantidade, " +
                                    "@preco_custo , " +
                                    "@observacao, " +
                                    "@usuario_cadastro_id " +
                                    ") " +
                                    " SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    // A null date is sent as DBNull.Value because ADO.NET treats a parameter whose
                    // Value is a C# null as not supplied.
                    if (model.data_lancamento != null)
                    {
                        cmd.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = model.data_lancamento;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.data_baixa != null)
                    {
                        cmd.Parameters.Add("@data_baixa", SqlDbType.DateTime).Value = model.data_baixa;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_baixa", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
                    // A null observacao is stored as an empty string, and the update does the
                    // same, so rows written by this class keep a non-null text in that column.
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao ?? "";
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // Output parameter filled by SCOPE_IDENTITY(); after execution its Value holds
                    // the new key, for example 57, which Convert.ToInt32 copies into the model.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    model.troca_produto_fornecedor_id = System.Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TrocaProdutoFornecedorDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites every editable column of the row whose key is
        /// model.troca_produto_fornecedor_id, leaving usuario_cadastro_id as it was.
        /// data_ultima_alteracao and usuario_alteracao_id are sent exactly as the caller set them.
        /// A key with no matching row changes nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(TrocaProdutoFornecedor model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE troca_produto_fornecedor " +
                                      "     SET fornecedor_id = @fornecedor_id, " +
                                      "          data_lancamento = @data_lancamento , " +
                                      "          data_baixa = @data_baixa , " +
                                      "          produto_id = @produto_id , " +
                                      "          quantidade = @quantidade , " +
                                      "          preco_custo = @preco_custo , " +
                                      "          observacao = @observacao , " +
                                      "          data_ultima_alteracao=@DataUltimaAlteracao, " +
                                      "          usuario_alteracao_id=@UsuarioAlteracaoId  " +
                                      "  WHERE troca_produto_fornecedor_id = @troca_produto_fornecedor_id";

                    cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    if (model.data_lancamento != null)
                    {
                        cmd.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = model.data_lancamento;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.data_baixa != null)
                    {
                        cmd.Parameters.Add("@data_baixa", SqlDbType.DateTime).Value = model.data_baixa;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_baixa", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao ?? "";

                    cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    cmd.Parameters.Add("@troca_produto_fornecedor_id", SqlDbType.Int).Value = model.troca_produto_fornecedor_id;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TrocaProdutoFornecedorDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Empty: there is nothing of its own to release, and the shared connection stays open for
        /// its owner.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by key only; returns true when at least one row was affected and false when no
        /// row had that key.
        /// </summary>
        public bool ExcluirRegistro(TrocaProdutoFornecedor model)
        {
            Boolean retorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM troca_produto_fornecedor " +
                                      " WHERE troca_produto_fornecedor_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.troca_produto_fornecedor_id;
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

        public List<TrocaProdutoFornecedor> ListaTodosRegistros(TrocaProdutoFornecedor model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Uses Keys[0] as the primary key and ignores any further keys; returns null when no row
        /// matches, and an empty Keys array throws inside the try and is rethrown.
        /// </summary>
        public TrocaProdutoFornecedor LocalizarRegistro(params object[] Keys)
        {
            TrocaProdutoFornecedor model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE tf.troca_produto_fornecedor_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // HasRows guards the single Read, so only the first returned row is
                        // mapped.
                        if (reader.HasRows)
                        {
                            model = new TrocaProdutoFornecedor();
                            reader.Read();
                            model.troca_produto_fornecedor_id = reader.GetInt32(0);
                            model.fornecedor_id = reader.GetInt32(1);
                            // Nullable dates turn DBNull into null; nome_produto at index 5 and
                            // the audit columns 9 to 12 are selected but not copied.
                            model.data_lancamento = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
                            model.data_baixa = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                            model.produto_id = reader.GetInt32(4);
                            model.quantidade = reader.GetDecimal(6);
                            model.preco_custo = reader.GetDecimal(7);
                            model.observacao = reader.GetString(8);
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
        /// The value passed as IdProduto is matched against tf.fornecedor_id, and every matching
        /// row, nome_produto included, is returned as a DataTable.
        /// </summary>
        public DataTable getDataTable(int IdProduto)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSqlPadrao + " WHERE tf.fornecedor_id=@Id";
                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;

                try
                {
                    // Fill opens the connection itself when it is closed and closes it again
                    // afterwards, so this method also works on a closed connection.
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
        /// Runs the caller's SQL text exactly as given, with no parameters, and returns the result
        /// set as a DataTable.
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
        /// Iterator: the query runs only when enumeration starts, rows are mapped one at a time,
        /// and the reader and command are disposed when enumeration ends or the enumerator is
        /// disposed. cWHERE is appended verbatim after the join, so it needs its own leading space,
        /// e.g. " WHERE tf.fornecedor_id = 3"; an empty or null cWHERE lists all rows, since
        /// concatenating null adds nothing.
        /// </summary>
        public IEnumerable<TrocaProdutoFornecedor> TodosRegistros(string cWHERE)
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
                        // Same ordinal mapping as LocalizarRegistro, again skipping index 5.
                        var model = new TrocaProdutoFornecedor
                        {
                            troca_produto_fornecedor_id = reader.GetInt32(0),
                            fornecedor_id = reader.GetInt32(1),
                            data_lancamento = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
                            data_baixa = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            produto_id = reader.GetInt32(4),
                            quantidade = reader.GetDecimal(6),
                            preco_custo = reader.GetDecimal(7),
                            observacao = reader.GetString(8)
                        };
                        yield return model;
                    }
                }
            }
        }
    }
}
