/*
 * Reads and writes rows of the cotacao_fornecedor table, which links a quote (cotacao_id) to a
 * supplier and an optional representative. It uses a SqlConnection handed in by the caller. Every
 * method creates its own SqlCommand on that shared connection, and nothing here opens or closes
 * it, so the caller must open it first. InserirRegistro can join the caller's SqlTransaction and
 * writes the new identity back into the model. LocalizarRegistro and ExcluirRegistro work by
 * cotacao_fornecedor_id. EnviarJSonFornecedor streams the rows of caller-supplied SQL as
 * CotacaoFornecedorJson objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Data access for CotacaoFornecedor through the IDao contract. Each call is independent and
    /// keeps no state besides the connection.
    /// </summary>
    public class CotacaoFornecedorDAO:IDao<CotacaoFornecedor>
    {
        /// <summary>
        /// Shared by every command this class creates. Its lifetime and open state belong to the
        /// caller.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT with no WHERE clause, so callers append their own filter. Its column order
        /// (id, cotacao, fornecedor, representante) is the order LocalizarRegistro reads by index.
        /// NOLOCK lets the read skip waiting on locks and see uncommitted rows.
        /// </summary>
        private string sSqlPadrao = "SELECT cotacao_fornecedor_id, cotacao_id, fornecedor_id, representante_id " +
                   " FROM cotacao_fornecedor (NOLOCK)";

        public CotacaoFornecedorDAO(SqlConnection connection)
        {
           _connection = connection; 
        }
        public CotacaoFornecedor InserirRegistro(CotacaoFornecedor model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // SET @id = SCOPE_IDENTITY() runs in the same batch as the INSERT. It returns
                    // the identity made by this statement in this scope, not one made by a trigger
                    // or another session.
                    cmd.CommandText = "INSERT INTO cotacao_fornecedor"+
                                        "(cotacao_id, fornecedor_id, representante_id)"+
                                      " VALUES(" +
                                          "@cotacao_id, " +
                                          "@fornecedor_id " +
                                          ",@representante_id"+
                                      ") SET @id = SCOPE_IDENTITY()";
            // Parameters are matched by name, so the Add calls need not follow the order of the
            // column list.
            cmd.Parameters.Add("@cotacao_id", SqlDbType.Int).Value = model.cotacao_id;
            cmd.Parameters.Add("@representante_id", SqlDbType.Int).Value = model.representante_id;
            cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
            // The value 0 only gives AddWithValue an Int type for the output parameter. The server
            // overwrites it with the new identity.
            cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // If the connection has a pending local transaction, SqlCommand must have it
                    // set or ExecuteNonQuery throws. A null tran runs the insert on its own.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();
                    // Example: if the server assigns identity 57, model.cotacao_fornecedor_id
                    // becomes 57 and the same instance is returned.
                    model.cotacao_fornecedor_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception error)
            {
                // The error text goes to MsgErroException.GeraMsgException and is then rethrown,
                // so the caller still gets the exception and no model is returned.
                MsgErroException.GeraMsgException("Metodo : ANPDAO.InserirRegistro\n Erro :" + error.Message);
                throw error;
            }
            return model;
        }
        public void AtualizarRegistro(CotacaoFornecedor model)
        {
           
        }
        /// <summary>
        /// Sets codigo_acesso on one row. The first argument is compared with the
        /// cotacao_fornecedor_id column, so callers pass that row key. If no row matches, nothing
        /// changes and no error is raised.
        /// </summary>
        public void AtualizarCodigoAcesso(int fornecedor_id,string codigo_cesso) {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE cotacao_fornecedor " +
                                     "  SET codigo_acesso = @codigo_acesso "+
                                   "WHERE cotacao_fornecedor_id = @fornecedor_id";

                    cmd.Parameters.Add("@codigo_acesso", SqlDbType.NVarChar).Value = codigo_cesso;
                    cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = fornecedor_id;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                MsgErroException.GeraMsgException("Metodo : ANPDAO.AtualizarRegistro\n Erro :" + error.Message);
                throw error;
            }
        }
        public void Dispose()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only model.cotacao_fornecedor_id is used. Returns true when at least one row was
        /// deleted, and false when the id matched nothing.
        /// </summary>
        public bool ExcluirRegistro(CotacaoFornecedor model)
        {
            bool resp = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cotacao_fornecedor WHERE cotacao_fornecedor_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.cotacao_fornecedor_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        resp = true;
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return resp;
        }

        /// <summary>
        /// Uses only Keys[0] as cotacao_fornecedor_id. An empty Keys array throws
        /// IndexOutOfRangeException before any query runs. Returns null when no row matches.
        /// </summary>
        public CotacaoFornecedor LocalizarRegistro(params object[] Keys)
        {
            CotacaoFornecedor CotacaoFornecedor = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE cotacao_fornecedor_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var leitura = cmd.ExecuteReader())
                    {
                        if (leitura.HasRows)
                        {
                            CotacaoFornecedor = new CotacaoFornecedor();

                            // HasRows guarantees there is a row, and only the first one is read.
                            leitura.Read();

                            CotacaoFornecedor.cotacao_fornecedor_id = leitura.GetInt32(0);
                            CotacaoFornecedor.cotacao_id = leitura.GetInt32(1);
                            CotacaoFornecedor.fornecedor_id = leitura.GetInt32(2);
                            // A NULL representante_id becomes 0. The other three columns are read
                            // with GetInt32, which throws if the value is NULL.
                            CotacaoFornecedor.representante_id = (!leitura.IsDBNull(3) ? leitura.GetInt32(3) : 0);
                            
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return CotacaoFornecedor;
        }
        /// <summary>
        /// Runs the given SQL as is. Because this is an iterator, nothing executes until the caller
        /// starts enumerating. The command and reader stay open for the whole loop and are disposed
        /// when enumeration finishes or the enumerator is disposed, so the shared connection is
        /// busy until then.
        /// </summary>
        public IEnumerable<CotacaoFornecedorJson> EnviarJSonFornecedor(string sql)
        {
                using (var command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                        command.CommandText = sql;
                    
                    // Executa consulta 
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The query must return, in this order: a string, an int, a string and
                            // an int. The second column is an integer turned into text for senha.
                            // A NULL in any of these columns throws.
                            yield return new CotacaoFornecedorJson()
                            {
                                cnpj_fornecedor = reader.GetString(0),
                                senha = reader.GetInt32(1).ToString(),
                                razao_social = reader.GetString(2),
                                cotacao_id = reader.GetInt32(3)
                            };
                        }
                    };
                };
        }
        

        public List<CotacaoFornecedor> ListaTodosRegistros(CotacaoFornecedor model)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<CotacaoFornecedor> TodosRegistros(string cWHERE)
        {
            throw new NotImplementedException();
        }

        public CotacaoFornecedor InserirRegistro(CotacaoFornecedor model)
        {
            throw new NotImplementedException();
        }
    }
}
