/*
 * Maps the Gado table (integer id, name, decimal value and optional date) to Gado objects through
 * insert, update, delete, lookup by id and filtered listing. Every command is created on the
 * SqlConnection passed to the constructor, which must be open and remains the caller's to close,
 * since Dispose is empty. Reads turn database NULLs into 0, an empty string or a null date.
 * Failures in the four single-record methods are passed to MsgErroException.GeraMsgException
 * before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;
namespace DAO
{
    public class GadoDAO : IDao<Gado>, IDisposable
    {
        private SqlConnection _connection;
        private string sSqlPadrao = " SELECT gado_id, nome_gado, valor, data FROM Gado (NOLOCK) ";
        public GadoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public Gado InserirRegistro(Gado model)
        {
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = "INSERT INTO Gado(nome_gado, valor, data) VALUES(@nome_gado, @valor, @data) " +
                        "SET @id = SCOPE_IDENTITY()";
                    Comm.Parameters.Add("@nome_gado", System.Data.SqlDbType.NVarChar).Value = model.nome_gado;
                    Comm.Parameters.Add("@valor", System.Data.SqlDbType.Decimal).Value = model.valor;
                    Comm.Parameters.Add("@data", System.Data.SqlDbType.DateTime).Value = model.data;
                    Comm.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    Comm.ExecuteNonQuery();
                    model.gado_id = Convert.ToInt32(Comm.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo: InserirRegistro -  Erro:" + ex.Message);
                throw ex;
            }

            return model;
        }
        /// <summary>
        /// Overwrites the name, value and date of the row whose gado_id matches. A nonexistent id
        /// updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(Gado model)
        {
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = "UPDATE Gado SET " +
                                        "    nome_gado = @nome_gado, " +
                                        "    valor = @valor, " +
                                        "    data = @data " +
                                        "    WHERE gado_id =@gado_id";
                    Comm.Parameters.Add("@gado_id", System.Data.SqlDbType.Int).Value = model.gado_id;
                    Comm.Parameters.Add("@nome_gado", System.Data.SqlDbType.NVarChar).Value = model.nome_gado;
                    Comm.Parameters.Add("@valor", System.Data.SqlDbType.Decimal).Value = model.valor;
                    Comm.Parameters.Add("@data", System.Data.SqlDbType.DateTime).Value = model.data;

                    Comm.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo: AtualizarRegistro -  Erro:" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by gado_id only. Returns true when at least one row was affected and false when
        /// the id was not found.
        /// </summary>
        public bool ExcluirRegistro(Gado model)
        {
            bool bRetorno = false;
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = "DELETE FROM Gado  WHERE gado_id = @id";
                    Comm.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = model.gado_id;
                    if (Comm.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo: ExcluirRegistro -  Erro:" + ex.Message);
                throw ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Uses Keys[0] as the integer id, so an empty array throws. Returns null when nothing
        /// matches; otherwise it builds a Gado from the first row, with NULLs replaced by 0 for id
        /// and value, "" for name and null for the date.
        /// </summary>
        public Gado LocalizarRegistro(params object[] Keys)
        {
            Gado oRetorno = null;
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    // This repeats the text of sSqlPadrao instead of reusing the field, so a
                    // column change must be made in both places.
                    Comm.CommandText = " SELECT gado_id, nome_gado, valor, data FROM Gado (NOLOCK) " +
                        " WHERE gado_id=@Id";
                    Comm.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = Comm.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            oRetorno = new Gado();
                            dr.Read();
                            oRetorno.gado_id = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                            oRetorno.nome_gado = dr.IsDBNull(1) ? "" : dr.GetString(1);
                            oRetorno.valor = dr.IsDBNull(2) ? 0 : dr.GetDecimal(2);
                            oRetorno.data = dr.IsDBNull(3) ? (DateTime?)null : dr.GetDateTime(3);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo: LocalizarRegistro -  Erro:" + ex.Message);
                throw ex;
            }
            return oRetorno;
        }

        /// <summary>
        /// Iterator: the SQL executes only when enumeration starts, and the connection must stay
        /// open until it ends. cWHERE is appended right after "(NOLOCK) " and must include its own
        /// WHERE keyword. A null cWHERE behaves like "".
        /// </summary>
        public IEnumerable<Gado> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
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
                        yield return new Gado
                        {
                            gado_id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                            nome_gado = reader.IsDBNull(1) ? "" : reader.GetString(1),
                            valor = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                            data = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the connection open; closing it is up to whoever created it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
