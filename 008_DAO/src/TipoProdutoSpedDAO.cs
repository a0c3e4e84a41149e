using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using POJOS;

namespace DAO
{
    public class TipoProdutoSpedDAO : IDao<TipoProdutoSped>, IDisposable
    {
        /// <summary>
        /// Owned by the caller: no method here opens, closes or disposes it, and none attaches a
        /// transaction to its commands.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Ordinals 0 to 5 are the code, the name, data_cadastro, usuario_cadastro_id,
        /// data_ultima_alteracao and usuario_alteracao_id, in that order, so reordering this list
        /// means changing every reader index. The string ends at the table name with no trailing
        /// space, so any appended clause needs its own leading space.
        /// </summary>
        private string sSqlPadrao =
            "SELECT  cod_tipo_produto_sped, nome_tipo_produto_sped,         data_cadastro,  usuario_cadastro_id, data_ultima_alteracao,       usuario_alteracao_id   FROM tipo_produto_sped";

        public TipoProdutoSpedDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public TipoProdutoSped InserirRegistro(TipoProdutoSped model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Only the code, the name and the creating user appear in the column list; the
                    // creation date and both last-change fields are left out of this statement.
                    cmd.CommandText = "INSERT INTO tipo_produto_sped(cod_tipo_produto_sped,nome_tipo_produto_sped,  usuario_cadastro_id )  VALUES(  @cod_tipo_produto_sped, @nome_tipo_produto_sped, @usuario_cadastro_id)";

                    cmd.Parameters.Add("@cod_tipo_produto_sped", SqlDbType.NVarChar).Value = model.cod_tipo_produto_sped;
                    cmd.Parameters.Add("@nome_tipo_produto_sped", SqlDbType.NVarChar).Value = model.nome_tipo_produto_sped;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Passes the method name and the driver message to
                // MsgErroException.GeraMsgException, then rethrows so the caller still sees the
                // failure.
                MsgErroException.GeraMsgException("Metodo : TipoProdutoSpedDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            // The key is the code that the caller supplied, so nothing is copied back and the same
            // instance comes back unchanged.
            return model;
        }

        public void AtualizarRegistro(TipoProdutoSped model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The row is matched by cod_tipo_produto_sped, so this method cannot change
                    // the code itself. The affected-row count is not checked, so a code with no
                    // row ends without error.
                    cmd.CommandText = @" UPDATE tipo_produto_sped
                      SET  
          nome_tipo_produto_sped = @nome_tipo_produto_sped,
   
          data_ultima_alteracao=@DataUltimaAlteracao,
          usuario_alteracao_id=@UsuarioAlteracaoId   WHERE cod_tipo_produto_sped = @cod_tipo_produto_sped";

                    cmd.Parameters.Add("@cod_tipo_produto_sped", SqlDbType.NVarChar).Value = model.cod_tipo_produto_sped;
                    cmd.Parameters.Add("@nome_tipo_produto_sped", SqlDbType.NVarChar).Value = model.nome_tipo_produto_sped;
                    // The timestamp comes from the model, not from the database clock, so the
                    // caller sets data_ultima_alteracao before calling.
                    cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TipoProdutoSpedDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        public bool ExcluirRegistro(TipoProdutoSped model)
        {
            bool bRetorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM tipo_produto_sped  WHERE cod_tipo_produto_sped=@cod_tipo_produto_sped";

                    cmd.Parameters.Add("@cod_tipo_produto_sped", SqlDbType.NVarChar).Value = model.cod_tipo_produto_sped;

                    // Returns true when at least one row was deleted. An unknown code affects 0
                    // rows and gives false rather than an exception, while database errors still
                    // propagate through the rethrow.
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRetorno;
        }

        public List<TipoProdutoSped> ListaTodosRegistros(TipoProdutoSped model)
        {
            // Ignores the model argument and reads the whole unfiltered sequence into a list, so
            // the reader is already closed when the list is returned.
            return new List<TipoProdutoSped>(TodosRegistros(""));
        }

        public TipoProdutoSped LocalizarRegistro(params object[] Keys)
        {
            TipoProdutoSped Dados = null;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = sSqlPadrao + " WHERE cod_tipo_produto_sped=@Id";
                    // Only Keys[0] is used, bound as NVarChar against the code. Any further keys
                    // are ignored, and an empty array throws IndexOutOfRangeException before any
                    // query runs.
                    Command.Parameters.Add("@Id", SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader dataReader = Command.ExecuteReader())
                    {
                        // HasRows guards the single Read: no match returns null, and a match maps
                        // only the first row. Code and name are read without a null check, while
                        // null dates stay null and null user ids become 0.
                        if (dataReader.HasRows)
                        {
                            Dados = new TipoProdutoSped();
                            dataReader.Read();
                            Dados.cod_tipo_produto_sped = dataReader.GetString(0);
                            Dados.nome_tipo_produto_sped = dataReader.GetString(1);
                            Dados.data_cadastro = !dataReader.IsDBNull(2) ? (DateTime?)dataReader.GetDateTime(2) : null;
                            Dados.usuario_cadastro_id = !dataReader.IsDBNull(3) ? dataReader.GetInt32(3) : 0;
                            Dados.data_ultima_alteracao = !dataReader.IsDBNull(4) ? (DateTime?)dataReader.GetDateTime(4) : null;
                            Dados.usuario_alteracao_id = !dataReader.IsDBNull(5) ? dataReader.GetInt32(5) : 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return Dados;
        }

        /// <summary>
        /// Runs the given SQL text as is and buffers the whole result. SqlDataAdapter.Fill opens
        /// the connection if it is closed and closes it afterwards, whereas the reader-based
        /// methods need it already open.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand Command = _connection.CreateCommand())
            {
                Command.CommandType = CommandType.Text;
                Command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(Command);
                    DataTable dataTable = new DataTable();

                    adapter.Fill(dataTable);

                    return dataTable;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        public IEnumerable<TipoProdutoSped> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty string selects all rows. A null cWHERE takes the else branch, where
                // concatenating null adds nothing, so the query is the same unfiltered one.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TipoProdutoSped Dados =
                new TipoProdutoSped()
                {
                    cod_tipo_produto_sped = reader.GetString(0),
                    nome_tipo_produto_sped = reader.GetString(1),

                    data_cadastro = !reader.IsDBNull(2) ? (DateTime?)reader.GetDateTime(2) : null,

                    usuario_cadastro_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,

                    data_ultima_alteracao = !reader.IsDBNull(4) ? (DateTime?)reader.GetDateTime(4) : null,

                    usuario_alteracao_id = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0
                };
                        yield return Dados;
                    }
                }
            }
        }
    }
}
