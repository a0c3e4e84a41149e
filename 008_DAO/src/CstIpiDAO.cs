/*
 * Reads and writes rows of the cst_ipi table over a SqlConnection supplied by the caller, mapping
 * each row to a CstIpi with the columns cod_cst_ipi, nome_ipi and tipo. Insert, update and delete
 * each run as one parameterized text command with no transaction. Lookups share the base SELECT
 * held in sSqlPadrao and differ only in the filter appended to it. The connection is never opened
 * or closed here, so it must already be open when any method is called, and it stays with the
 * caller.
 */
using POJOS;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;

namespace DAO
{
    public class CstIpiDAO : IDao<CstIpi>, IDisposable
    {
        SqlConnection _connection;
        /// <summary>
        /// Every read starts from this query. It ends right after (NOLOCK) with no trailing space,
        /// so any appended text must begin with a space. The readers' GetInt32(0) and GetString(1)
        /// and GetString(2) depend on the column order 0 cod_cst_ipi, 1 nome_ipi, 2 tipo.
        /// </summary>
        private String sSqlPadrao = "SELECT  cod_cst_ipi, nome_ipi , tipo"
                                 + "      FROM cst_ipi (NOLOCK)";

        public CstIpiDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        #region Metodos Padroes

        /// <summary>
        /// The key is taken from the model, not generated, so a duplicate cod_cst_ipi fails in the
        /// database and reaches the catch below. The model comes back unchanged.
        /// </summary>
        public CstIpi InserirRegistro(CstIpi model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.CommandText = "INSERT INTO cst_ipi(cod_cst_ipi, nome_ipi , tipo ) "
                                     + " VALUES(  @cod_cst_ipi, @nome_ipi , @tipo)";

                    cmd.Parameters.Add("@cod_cst_ipi", SqlDbType.Int).Value = model.cod_cst_ipi;
                    cmd.Parameters.Add("@nome_ipi", SqlDbType.NVarChar).Value = model.nome_ipi;
                    cmd.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Passes a message with the method name and the database error text to
                // MsgErroException, then rethrows, so the caller still receives the exception.
                MsgErroException.GeraMsgException($"Metodo : CstIpiDAO.InserirRegistro\n Erro :{ex.Message}");
                throw ex;
            }
            return model;

        }

        /// <summary>
        /// Changes name and type of the row whose cod_cst_ipi matches the model. The key itself
        /// cannot be changed this way, and a key with no row updates nothing without raising an
        /// error.
        /// </summary>
        public void AtualizarRegistro(CstIpi model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.CommandText = " UPDATE cst_ipi"
                                    + "      SET "
                                    + "           nome_ipi = @nome_ipi , "
                                    + "           tipo = @tipo"
                                    + "    WHERE cod_cst_ipi = @cod_cst_ipi";

                    cmd.Parameters.Add("@cod_cst_ipi", SqlDbType.Int).Value = model.cod_cst_ipi;
                    cmd.Parameters.Add("@nome_ipi", SqlDbType.NVarChar).Value = model.nome_ipi;
                    cmd.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException($"Metodo : CstIpiDAO.AtualizarRegistro\n Erro :{ex.Message}");
                throw ex;
            }
        }

        /// <summary>
        /// Empty: disposing the DAO leaves the shared connection open.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when at least one row was deleted and false when no row had that key.
        /// Errors are rethrown without the message step used by insert and update.
        /// </summary>
        public bool ExcluirRegistro(CstIpi model)
        {
            var bStatus = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cst_ipi WHERE cod_cst_ipi=@cod_cst_ipi";
                    cmd.Parameters.Add("@cod_cst_ipi", SqlDbType.Int).Value = model.cod_cst_ipi;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bStatus = true;
                    };
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bStatus;
        }

        /// <summary>
        /// Only the first element of Keys is used, so an empty Keys array throws. Returns null when
        /// no row matches; otherwise only the first row is read. A NULL nome_ipi or tipo makes
        /// GetString throw.
        /// </summary>
        public CstIpi LocalizarRegistro(params Object[] Keys)
        {
            CstIpi model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE cod_cst_ipi=@cod_cst_ipi";
                    cmd.Parameters.Add("@cod_cst_ipi", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new CstIpi();
                            dr.Read();
                            model.cod_cst_ipi = dr.GetInt32(0);
                            model.nome_ipi = dr.GetString(1);
                            model.tipo = dr.GetString(2);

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
        /// This is an iterator, so the query runs only when the result is first enumerated. The
        /// reader keeps the connection busy until enumeration ends or the enumerator is disposed,
        /// so running another command on the same connection inside the loop needs MARS. cWHERE is
        /// appended verbatim and must start with a space, e.g. " WHERE cod_cst_ipi &gt; 50". A null
        /// cWHERE behaves like "" because concatenating null adds nothing.
        /// </summary>
        public IEnumerable<CstIpi> TodosRegistros(string cWHERE)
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
                        yield return new CstIpi
                        {
                            cod_cst_ipi = reader.GetInt32(0),
                            nome_ipi = reader.GetString(1),
                            tipo = reader.GetString(2)
                        };
                    }
                }
            }
        }
        #endregion


    }

}
