/*
 * Reads and writes familia_preco rows, each just an identity and a name, through a caller-owned
 * SqlConnection behind the IDao<FamiliaPreco> contract. The insert reads back the new identity
 * through an output parameter. The lookup and list methods share sSqlPadrao and map columns 0 and
 * 1 by position. None of the methods accepts a transaction, and Dispose leaves the connection
 * untouched.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using POJOS;

namespace DAO
{
    public class FamiliaPrecoDAO : IDao<FamiliaPreco>, IDisposable
    {
        /// <summary>
        /// Every method creates its command from this connection and none opens or closes it; only
        /// getDataTable works on a closed connection, because Fill handles that itself.
        /// </summary>
        SqlConnection _connection;
        private string sSqlPadrao = " SELECT familia_preco_id " +
                                    " ,   nome_familia_preco  " +
                                    " FROM familia_preco (NOLOCK) ";

        public FamiliaPrecoDAO(SqlConnection connection)
        {
            _connection = connection;
        }


        public FamiliaPreco InserirRegistro(FamiliaPreco model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO familia_preco" +
                                            "(nome_familia_preco) " +
                                            " VALUES" +
                                            "(" +
                                            "@nome_familia_preco" +
                                            ") SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nome_familia_preco", SqlDbType.NVarChar).Value = model.nome_familia_preco;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();

                    model.familia_preco_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : FamiliaPrecoDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;

            }
            return model;
        }

        /// <summary>
        /// Renames the row matched by familia_preco_id; an id that matches no row updates nothing
        /// and raises no error.
        /// </summary>
        public void AtualizarRegistro(FamiliaPreco model)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE familia_preco " +
                                              "   SET nome_familia_preco = @nome_familia_preco " +
                                              " WHERE familia_preco_id = @familia_preco_id";
                    command.Parameters.Add("@nome_familia_preco", SqlDbType.NVarChar).Value = model.nome_familia_preco;
                    command.Parameters.Add("@familia_preco_id", SqlDbType.Int).Value = model.familia_preco_id;

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : FamiliaPrecoDAO.AtualizarRegistro\n Erro :" + e.Message);

                throw e;

            }
        }

        /// <summary>
        /// Does nothing, so disposing the DAO neither closes nor disposes the connection, which the
        /// caller still has to manage.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true only when a row with model.familia_preco_id was actually deleted; a missing
        /// id gives false.
        /// </summary>
        public bool ExcluirRegistro(FamiliaPreco model)
        {
            bool ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM familia_preco " +
                                          " WHERE familia_preco_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.familia_preco_id;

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

        public List<FamiliaPreco> ListaTodosRegistros(FamiliaPreco model)
        {
            return TodosRegistros("").ToList();
        }

        /// <summary>
        /// Binds only Keys[0] as the Int id, so an empty Keys array throws
        /// IndexOutOfRangeException. Returns null when no row matches, and GetString(1) throws if
        /// nome_familia_preco is NULL.
        /// </summary>
        public FamiliaPreco LocalizarRegistro(params object[] Keys)
        {
            FamiliaPreco ret = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE familia_preco_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows == true)
                        {
                            ret = new FamiliaPreco();

                            reader.Read();

                            ret.familia_preco_id = reader.GetInt32(0);
                            ret.nome_familia_preco = reader.GetString(1);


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
        /// Runs any SQL text as given and copies every result row into a DataTable. Fill opens a
        /// closed connection and closes it again afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    DataTable ret = new DataTable();
                    adapter.Fill(ret);
                    return ret;
                }
                catch (Exception e)
                {
                    throw e;
                }

            }
        }
        /// <summary>
        /// Deferred like any iterator: the query runs on the first MoveNext, and the reader stays
        /// open on the connection until enumeration ends or the enumerator is disposed. An empty or
        /// null cWHERE lists every row. Otherwise cWHERE is appended as is, so "WHERE
        /// familia_preco_id &gt; 10" yields only ids above 10.
        /// </summary>
        public IEnumerable<FamiliaPreco> TodosRegistros(string cWHERE)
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
                    command.CommandText = sSqlPadrao +
                        cWHERE;
                }


                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        var ret = new FamiliaPreco
                        {

                            familia_preco_id = reader.GetInt32(0),

                            nome_familia_preco = reader.GetString(1)

                        };

                        yield return ret;
                    }
                }

            }
        }

    }
}
