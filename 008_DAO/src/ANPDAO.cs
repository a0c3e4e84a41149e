/*
 * Reads and writes rows of the ANP table over a SqlConnection supplied by the caller, and maps
 * each row to an ANP object with anp_id, codigo_anp and nome_anp. The lookups and the listing
 * build on the shared SELECT in sSqlPadrao by appending a WHERE clause. Insert, update and delete
 * send their own statements, keyed by anp_id. The connection is never opened or closed here, so it
 * must already be open for every call except where noted, and it stays with whoever created it.
 */
using DB;
using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class ANPDAO : IDao<ANP>, IDisposable

    {
        /// <summary>
        /// Held for the DAO's lifetime; Dispose releases nothing, so closing it is left to the
        /// caller.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// The column order fixes the reader ordinals used below (0 anp_id, 1 codigo_anp, 2
        /// nome_anp). NOLOCK reads without shared locks, so uncommitted rows can appear. Every
        /// appended clause starts with a space, because this string ends right after the hint.
        /// </summary>
        private string sSqlPadrao = "SELECT anp_id, codigo_anp, nome_anp" +
                 "      FROM ANP (NOLOCK)";

        public ANPDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Returns the anp_id of the row whose codigo_anp equals the argument, or 0 when none
        /// matches. With several matches, only the first row the server returns is used.
        /// </summary>
        public int LocalizarIdAnp(string Codigo_anp)
        {
            int id = 0;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE codigo_anp=@codigo_anp";
                    command.Parameters.Add("@codigo_anp", System.Data.SqlDbType.NVarChar).Value = Codigo_anp;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            id = reader.GetInt32(0);
                        }

                    }

                }
                return id;

            }
            catch (Exception e)
            {
                throw e;
            }

        }
        public ANP InserirRegistro(ANP model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {


                    command.CommandType = System.Data.CommandType.Text;
                        // The INSERT and SCOPE_IDENTITY run as one batch, so @id receives the
                        // identity generated by this insert in this scope and not one from another
                        // session or a trigger.
                        command.CommandText = "INSERT INTO ANP"+ "(codigo_ANP, nome_ANP) " +
                        " VALUES(  @codigo_anp, @nome_anp ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@codigo_anp", System.Data.SqlDbType.NVarChar).Value = model.codigo_anp;
                    command.Parameters.Add("@nome_anp", System.Data.SqlDbType.NVarChar).Value = model.nome_anp;

                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    // Writes the new key back into the same model instance that is returned, so
                    // the caller's object holds its id after the call.
                    model.anp_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }


            }
            catch (Exception e)
            {
                // Passes the method name and the error message to
                // MsgErroException.GeraMsgException, then rethrows to the caller.
                MsgErroException.GeraMsgException("Metodo : ANPDAO.InserirRegistro\n Erro :" + e.Message);


                throw e;
            }
            return model;

        }
        public void AtualizarRegistro(ANP model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // Matches on anp_id only. If no row has that id, the statement affects nothing
                    // and no error is raised.
                    command.CommandText = " UPDATE ANP " +
                        "     SET codigo_anp = @codigo_anp, " +
                        "          nome_anp = @nome_anp " +
                        "  WHERE anp_id = @anp_id";

                    command.Parameters.Add("@codigo_anp", System.Data.SqlDbType.NVarChar).Value = model.codigo_anp;
                    command.Parameters.Add("@nome_anp", System.Data.SqlDbType.NVarChar).Value = model.nome_anp;
                    command.Parameters.Add("@anp_id", System.Data.SqlDbType.Int).Value = model.anp_id;

                    command.ExecuteNonQuery();

                }

            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : ANPDAO.AtualizarRegistro\n Erro :" + e.Message);


                throw e;
            }
        }
        public void Dispose()
        {
        }

        public bool ExcluirRegistro(ANP model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @"DELETE FROM ANP " +
                                               " WHERE anp_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.anp_id;
                    // True only when at least one row was deleted; an id that does not exist
                    // yields false, not an exception.
                    if (command.ExecuteNonQuery() > 0) retorno = true;

                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return retorno;
        }

        /// <summary>
        /// Only Keys[0] is used, as the anp_id. An empty array throws before the query runs, and
        /// null is returned when no row matches.
        /// </summary>
        public ANP LocalizarRegistro(params object[] Keys)
        {
            ANP p = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE anp_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        if (reader.HasRows)
                        {
                            p = new ANP();

                            reader.Read();
                            p.anp_id = reader.GetInt32(0);
                            p.codigo_anp = reader.GetString(1);
                            p.nome_anp = reader.GetString(2);
                        }

                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return p;
        }

        /// <summary>
        /// As an iterator, nothing runs until enumeration starts, and the reader stays open on the
        /// connection until the loop ends or is disposed. Without MARS, no other command can use
        /// this connection in the meantime.
        /// </summary>
        public IEnumerable<ANP> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                // cWHERE is appended as given, so it needs its own leading space and WHERE
                // keyword. A null argument fails this test but concatenates as empty, which gives
                // the same plain query as "".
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
                        yield return
                            new ANP()
                            {
                                anp_id = reader.GetInt32(0), 
                                codigo_anp = reader.GetString(1),
                                nome_anp = reader.GetString(2)

                            };

                    }
                }


            }
        }

        public List<ANP> ListaTodosRegistros(ANP model)
        {
            throw new NotSupportedException();
        }
    }
}
