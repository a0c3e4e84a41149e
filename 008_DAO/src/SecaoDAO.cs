/*
 * Maps Secao objects to the secao table over a SQL Server connection supplied by the caller, and
 * every insert or update can join a caller's SqlTransaction. How the key is assigned on insert,
 * and which change date is stored on update, depend on the static settings
 * DB.ConexaoSql.SetarConexao and DB.ConexaoSql.DesativarAutoIncrementoPM, which are read again on
 * each call. Reads share sSqlPadrao, whose column order fixes the reader ordinals. The
 * one-argument insert and update overloads call the transactional versions with a null
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    // Data Access Object (DAO) e um padrao estrutural quem permite separar as camadas de persistencia de uma determinada informacao contida na aplicacao, ou seja, abstrai
    //! fonte de informacao que pode ser banco de dados, arquivos XML, arquivos texto ou webservices.

    public class SecaoDAO : IDao<Secao>, IDisposable
    {
        SqlConnection _connection;

        public SecaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The two settings give four outcomes. With "1" and the flag off, the database generates
        /// the key and SCOPE_IDENTITY copies it into model.secao_id. With the flag on, for any
        /// connection value, model.secao_id is inserted explicitly between IDENTITY_INSERT ON and
        /// OFF. With "2" and the flag off, model.secao_id is inserted explicitly without that
        /// wrapper. With any other value and the flag off, the database picks the key and
        /// model.secao_id is left unchanged.
        /// </summary>
        public Secao InserirRegistro(Secao model, SqlTransaction tran)
        {
            try
            {
                string lIdentityOn = "SET IDENTITY_INSERT[dbo].[secao] ON ";
                string lIdentityOff = "SET IDENTITY_INSERT[dbo].[secao] OFF ";

                string lCampo = "";
                string lIdentityCampo = "";

                // lCampo and lIdentityCampo are set together, so the extra column and its value
                // sit at the same position in the column list and the VALUES list.
                if (DB.ConexaoSql.DesativarAutoIncrementoPM || DB.ConexaoSql.SetarConexao == "2")
                {
                    lCampo = " secao_id , ";
                    lIdentityCampo = "@id , ";
                }

                string lSql = "INSERT INTO secao(" + lCampo + " nome_secao , usuario_cadastro_id )" +
                        " VALUES( " + lIdentityCampo + " @nome_secao, @usuario_cadastro_id) ";

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // When IDENTITY_INSERT is used, it is switched on and back off inside the same
                    // batch as the insert.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                            command.CommandText = lIdentityOn + lSql + lIdentityOff;
                        else
                            command.CommandText = lSql + " SET @id = SCOPE_IDENTITY()";
                    }
                    else
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                            command.CommandText = lIdentityOn + lSql + lIdentityOff;
                        else
                            command.CommandText = lSql;
                    }





                    command.Parameters.Add("@nome_secao", SqlDbType.NVarChar).Value = model.nome_secao;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // SqlClient requires every command on a connection with an open transaction to
                    // carry that transaction, so callers inside one must pass it here.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            // Explicit-key case: the caller's model.secao_id is sent as an input
                            // value.
                            command.Parameters.Add("@id", SqlDbType.Int).Value = model.secao_id;
                            command.ExecuteNonQuery();
                        }
                        else
                        {
                            // Generated-key case: for example, a new key of 12 makes
                            // model.secao_id 12.
                            command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                            command.ExecuteNonQuery();
                            model.secao_id = Convert.ToInt32(command.Parameters["@id"].Value);
                        }
                    }
                    else
                    {
                        // Both remaining cases add @id as NVarChar carrying model.secao_id, and
                        // the model is not changed afterwards.
                        command.Parameters.Add("@id", SqlDbType.NVarChar).Value = model.secao_id;
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // Passes the method name and the error text to MsgErroException.GeraMsgException,
                // then rethrows so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : SecaoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Updates the name, change date and changing user of the row keyed by model.secao_id. A
        /// key that matches no row updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(Secao model, SqlTransaction tran)
        {

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE secao " +
                                          "     SET nome_secao = @nome_secao," +
                                          "          data_ultima_alteracao=@data_ultima_alteracao," +
                                          "          usuario_alteracao_id=@UsuarioAlteracaoId " +
                                          "   WHERE secao_id = @secao_id";

                    command.Parameters.Add("@nome_secao", SqlDbType.NVarChar).Value = model.nome_secao;
                    command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@secao_id", SqlDbType.Int).Value = model.secao_id;
                    // Only with "1" is the model's date stored. Otherwise DateTime.Now from the
                    // machine running this code is used, and model.data_ultima_alteracao is
                    // ignored.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    }

                    else
                    {
                        DateTime Datainterna = DateTime.Now;
                        command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = Datainterna;
                    }
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : SecaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Empty, so the connection stays open and remains its owner's responsibility.
        /// </summary>
        public void Dispose()

        {
        }

        /// <summary>
        /// Returns true when a row was removed and false when none matched. Unlike insert and
        /// update, this command takes no transaction.
        /// </summary>
        public bool ExcluirRegistro(Secao model)
        {

            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM secao " +
                                          " WHERE secao_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.secao_id;
                    if (command.ExecuteNonQuery() > 0)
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

        /// <summary>
        /// Ignores the model argument, and reads the whole sequence into a list so the reader
        /// closes before returning.
        /// </summary>
        public List<Secao> ListaTodosRegistros(Secao model)
        {
            return new List<Secao>(TodosRegistros(""));
        }
        /// <summary>
        /// The NOLOCK hint lets these reads skip waiting for locks, so they can see uncommitted
        /// rows. The trailing space lets a filter be appended directly.
        /// </summary>
        string sSqlPadrao = " SELECT " +
        "  secao_id , " +
        "  nome_secao , " +
        "  data_cadastro , " +
        "  usuario_cadastro_id , " +
        "  data_ultima_alteracao , " +
        "  usuario_alteracao_id " +
        "   FROM secao (NOLOCK) ";

        /// <summary>
        /// Uses only Keys[0], as secao_id, and an empty array throws. Returns null when no row
        /// matches. Otherwise only the key and name are filled, and Read is called because HasRows
        /// does not move the reader.
        /// </summary>
        public Secao LocalizarRegistro(params object[] Keys)
        {
            Secao model = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE secao_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())

                    {
                        if (reader.HasRows)
                        {
                            model = new Secao();
                            reader.Read();
                            
                            model.secao_id = reader.GetInt32(0);
                            model.nome_secao = reader.GetString(1);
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
        /// Runs whatever SQL text the caller passes, with no parameters, and returns all result
        /// rows in a new DataTable.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand scom = _connection.CreateCommand())
            {
                scom.CommandType = CommandType.Text;
                scom.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(scom);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Iterator: the command runs only when enumeration starts, and the reader keeps the
        /// connection busy until it ends. An empty cWHERE selects all rows. Any other value is
        /// appended verbatim, for example "WHERE secao_id &gt; 10".
        /// </summary>
        public IEnumerable<Secao> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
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
                        // Only the first two ordinals are mapped, so the other four selected
                        // columns stay unset on each Secao. nome_secao is read without a null
                        // check.
                        yield return new Secao()
                        {
                            secao_id = reader.GetInt32(0),
                            nome_secao = reader.GetString(1)
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Passing null leaves the command outside any transaction, which fails if one is open on
        /// this connection.
        /// </summary>
        public Secao InserirRegistro(Secao model)
        {
            return InserirRegistro(model, null);
        }

        /// <summary>
        /// Same null-transaction delegation for updates. The change date still follows the
        /// SetarConexao rule.
        /// </summary>
        public void AtualizarRegistro(Secao model)
        {
            AtualizarRegistro(model, null);
        }
    }
}
