/*
 * Reads and writes login_senhas rows through a SqlConnection the caller supplies, mapping each row
 * to a LoginSenhas object. Each method creates its own SqlCommand on that shared connection, which
 * must already be open, except that getDataTable's adapter opens and closes it itself. Inserts
 * write the new identity back into the model, lookups return null when nothing matches, and
 * deletes report whether a row went away. Full-row reads depend on the column order in sSqlPadrao.
 */
using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace DAO
{
    public class LoginSenhasDAO : IDao<LoginSenhas>, IDisposable
    {
        /// <summary>
        /// The constructor only stores it and Dispose leaves it alone, so opening and closing it
        /// stay with the caller.
        /// </summary>
        SqlConnection _connection;
        /// <summary>
        /// Shared base SELECT. Readers use positions 0 login_senhas_id, 1 pessoa_id, 2 senha and 3
        /// data, so reordering these columns breaks their indexes. The trailing space lets a WHERE
        /// clause be appended directly.
        /// </summary>
        string sSqlPadrao = "SELECT login_senhas_id "
        +
        "         , pessoa_id " +
        "         , senha "
        +
         "         , data " +

        "     FROM login_senhas (NOLOCK) "
        ;

        public LoginSenhasDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Returns the same model with IdLoginSenhas set from SCOPE_IDENTITY, the identity created
        /// by this batch in this scope, so inserts from other sessions cannot leak in.
        /// </summary>
        public LoginSenhas InserirRegistro(LoginSenhas model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO login_senhas"
                    + "(pessoa_id,senha,data" +
                    " )"
                    + "  VALUES"
                    + "(@pessoa_id,@senha,@data)"
                    + "; SET @id = SCOPE_IDENTITY()";
                    cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.IdPessoa;
                    cmd.Parameters.Add("@senha", SqlDbType.NVarChar).Value = model.Senha;
                    cmd.Parameters.Add("@data", SqlDbType.DateTime).Value = model.Data;
                    // Output parameter that carries the new identity back after ExecuteNonQuery;
                    // the 0 only makes AddWithValue type it as int.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();

                    model.IdLoginSenhas = Convert.ToInt32(cmd.Parameters["@id"].Value);


                }
            }
            catch (Exception e)
            {

                throw e;
            }

            return model;
        }

        /// <summary>
        /// Overwrites pessoa_id, senha and data by login_senhas_id. An id that matches no row
        /// changes nothing and raises no error, because the affected-row count is ignored.
        /// </summary>
        public void AtualizarRegistro(LoginSenhas model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                    " UPDATE login_senhas " +
                    "      SET pessoa_id = @pessoa_id," +

                    "           senha = @senha," +    
                    "            data=@data " +        
                
                   " WHERE login_senhas_id = @login_senhas_id";
                    cmd.Parameters.Add("@pessoa_id", SqlDbType.NVarChar).Value = model.IdPessoa;
                    cmd.Parameters.Add("@senha", SqlDbType.NVarChar).Value = model.Senha;
                    cmd.Parameters.Add("@data", SqlDbType.DateTime).Value = model.Data;
             
                    cmd.Parameters.Add("@login_senhas_id", SqlDbType.Int).Value = model.IdLoginSenhas;
                    cmd.ExecuteNonQuery();


                }
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// True when the DELETE removed at least one row, false when the id matched none.
        /// </summary>
        public bool ExcluirRegistro(LoginSenhas model)
        {
            Boolean lRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM login_senhas WHERE login_senhas_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdLoginSenhas;

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        lRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return lRetorno;
        }

        public List<LoginSenhas> ListaTodosRegistros(LoginSenhas model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// TOP 1 with ORDER BY login_senhas_id DESC picks the newest row for the pessoa: with rows
        /// 3 and 7 for pessoa 5, row 7's data and senha come back. Only Data and Senha are filled,
        /// and null means the pessoa has no rows.
        /// </summary>
        public LoginSenhas ValidarEntrada(int IdFuncionario)
        {
            string consulta = "SELECT TOP 1 data , senha FROM login_senhas WHERE  pessoa_id = @pessoa_id ORDER BY login_senhas_id DESC";
            LoginSenhas objEntrada = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = consulta;
                    cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = IdFuncionario;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            objEntrada = new LoginSenhas();
                            // HasRows guarantees this Read succeeds. Senha has no null check, so a
                            // NULL there makes GetString throw.
                            reader.Read();
                            objEntrada.Data = reader.IsDBNull(0) ? null : (DateTime?)reader.GetDateTime(0);
                            objEntrada.Senha = reader.GetString(1);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return objEntrada;
        }

        /// <summary>
        /// Only Keys[0] is used, as login_senhas_id. Extra keys are ignored, and an empty array
        /// throws IndexOutOfRangeException.
        /// </summary>
        public LoginSenhas LocalizarRegistro(params object[] Keys)
        {
            LoginSenhas model = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE login_senhas_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new LoginSenhas();
                            reader.Read();
                            model.IdLoginSenhas = reader.GetInt32(0);
                            model.IdPessoa = reader.GetInt32(1);
                            model.Senha = reader.GetString(2);
                            model.Data = (reader.IsDBNull(3)) ? null : (DateTime?)reader.GetDateTime(3);


                        }

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }



        public DataTable getDataTable(String sqlConsulta)
        {

            using (SqlCommand cmd = _connection.CreateCommand())
            {

                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    // Fill opens the connection if it is closed and closes it again afterwards, so
                    // this method also works on a closed connection.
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
        /// Iterator: the query runs only when enumeration starts, and the reader keeps the
        /// connection busy until enumeration ends or the enumerator is disposed. cWHERE is appended
        /// after FROM as given, so it must carry its own WHERE; an empty or null value returns
        /// every row.
        /// </summary>
        public IEnumerable<LoginSenhas> TodosRegistros(string cWHERE)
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
                        LoginSenhas model = new LoginSenhas()
                        {
                            IdLoginSenhas = reader.GetInt32(0),
                            IdPessoa = reader.GetInt32(1),
                            Senha = reader.GetString(2),
                            Data = (reader.IsDBNull(3)) ? null : (DateTime?)reader.GetDateTime(3),



                        };
                        yield return model;
                    }


                }
            }


        }
    }
}
