/*
 * Stores named SQL texts in consulta_sql and reads them back as ConsultaSql objects. It works over
 * a caller-supplied SqlConnection that must already be open for the command-based calls. Inserts
 * can join an existing SqlTransaction and fill consulta_sql_id from SCOPE_IDENTITY, and the
 * one-argument overload simply passes no transaction. Reads share sSqlPadrao and map only the id,
 * name, text and type columns, turning NULL strings into empty strings. Insert and update failures
 * are passed to MsgErroException.GeraMsgException before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class ConsultaSqlDAO : IDao<ConsultaSql>
    {
        private SqlConnection _connection;

        /// <summary>
        /// This query ends right after (NOLOCK) with no trailing space, so any appended clause must
        /// supply its own leading space. Columns 4 and 5 are selected but never read.
        /// </summary>
        private string sSqlPadrao = "SELECT consulta_sql_id, consulta_sql_nome, consulta_sql_texto, consulta_sql_tipo, usuario_cadastro_id, data_cadastro      FROM consulta_sql (NOLOCK)";

        public ConsultaSqlDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        public ConsultaSql InserirRegistro(ConsultaSql model, SqlTransaction tran)
        {
            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO consulta_sql(consulta_sql_nome, consulta_sql_texto, consulta_sql_tipo, usuario_cadastro_id, empresa_id) " +
                                          " VALUES(@consulta_sql_nome, @consulta_sql_texto, @consulta_sql_tipo, @usuario_cadastro_id, @empresa_id  ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@consulta_sql_nome", SqlDbType.NVarChar).Value = model.consulta_sql_nome;
                    command.Parameters.Add("@consulta_sql_texto", SqlDbType.NVarChar).Value = model.consulta_sql_texto;
                    command.Parameters.Add("@consulta_sql_tipo", SqlDbType.NVarChar).Value = model.consulta_sql_tipo;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // A command on a connection with a pending local transaction must carry that
                    // transaction, or execution throws. With null, the insert runs in autocommit
                    // mode.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }


                    command.ExecuteNonQuery();

                    // The output parameter is populated only after execution. For example, a new
                    // row with identity 12 gives a returned model with consulta_sql_id 12.
                    model.consulta_sql_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }

            }
            catch (Exception e)
            {
                // Passes the error text on first, then rethrows so the caller still receives the
                // exception.
                MsgErroException.GeraMsgException("Metodo : ANPDAO.InserirRegistro\n Erro :" + e.Message);
                throw e;

            }
            return model;
        }

        /// <summary>
        /// Writes only consulta_sql_texto and consulta_sql_tipo for the given consulta_sql_id. The
        /// name, user and company columns keep their stored values.
        /// </summary>
        public void AtualizarRegistro(ConsultaSql model)
        {
            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE consulta_sql " +
                                          "      SET consulta_sql_texto = @consulta_sql_texto," +
                                          "           consulta_sql_tipo = @consulta_sql_tipo " +
                                          "    WHERE consulta_sql_id = @consulta_sql_id";

                    command.Parameters.Add("@consulta_sql_nome", SqlDbType.NVarChar).Value = model.consulta_sql_nome;
                    command.Parameters.Add("@consulta_sql_texto", SqlDbType.NVarChar).Value = model.consulta_sql_texto;
                    command.Parameters.Add("@consulta_sql_tipo", SqlDbType.NVarChar).Value = model.consulta_sql_tipo;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@consulta_sql_id", SqlDbType.Int).Value = model.consulta_sql_id;

                    command.ExecuteNonQuery();

                }

            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : ANPDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }

        }

        /// <summary>
        /// Returns true when at least one row with that consulta_sql_id was deleted, and false when
        /// none matched.
        /// </summary>
        public bool ExcluirRegistro(ConsultaSql model)
        {
            bool retorno = false;

            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM consulta_sql WHERE consulta_sql_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.consulta_sql_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return (retorno);
        }


        /// <summary>
        /// Reads the first row for the id in Keys[0], or returns null when there is none.
        /// usuario_cadastro_id and data_cadastro are left at their defaults on the returned model.
        /// </summary>
        public ConsultaSql LocalizarRegistro(params object[] Keys)
        {

            ConsultaSql model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE consulta_sql_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new ConsultaSql();

                            dr.Read();

                            model.consulta_sql_id = dr.GetInt32(0);
                            model.consulta_sql_nome = (!dr.IsDBNull(1) ? dr.GetString(1) : "");
                            model.consulta_sql_texto = (!dr.IsDBNull(2) ? dr.GetString(2) : "");
                            model.consulta_sql_tipo = (!dr.IsDBNull(3) ? dr.GetString(3) : "");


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
    
        /// <summary>
        /// Same as the two-argument overload with no transaction, so it fails if the connection has
        /// a pending local transaction.
        /// </summary>
        public ConsultaSql InserirRegistro(ConsultaSql model)
        {
            return InserirRegistro(model, null);
        }

        /// <summary>
        /// Lazy: the query runs only when enumeration starts. cWHERE is appended directly and needs
        /// its own leading space, as in " WHERE consulta_sql_tipo = 'R'". An empty string or null
        /// returns every row.
        /// </summary>
        public IEnumerable<ConsultaSql> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao + cWHERE;

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        yield return new ConsultaSql
                        {
                            consulta_sql_id = dr.GetInt32(0),
                            consulta_sql_nome = (!dr.IsDBNull(1) ? dr.GetString(1) : ""),
                            consulta_sql_texto = (!dr.IsDBNull(2) ? dr.GetString(2) : ""),
                            consulta_sql_tipo = (!dr.IsDBNull(3) ? dr.GetString(3) : "")
                        };
                    }
                }
            }
        }

        /// <summary>
        /// There is nothing to release, because the connection belongs to the caller.
        /// </summary>
        public void Dispose()
        {
        }
}
}
