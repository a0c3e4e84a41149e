/*
 * Reads and writes rows of the enquadramento_ipi table, where each row is an integer code and a
 * name, through a SqlConnection that the caller supplies and keeps. Insert, update and delete each
 * run one parameterized statement keyed on the code. The lookup and the listing both start from
 * the shared select in sSqlPadrao and map its columns by position. Every statement runs on the
 * shared connection without a transaction, so the caller must open that connection before any
 * call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using POJOS;

namespace DAO
{
    public class EnquadramentoIpiDAO : IDao<EnquadramentoIpi>, IDisposable
    {
        /// <summary>
        /// Shared connection passed in by the caller. Each method creates its own command on it,
        /// and nothing in this class opens or closes it.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Base select that the lookup and the listing reuse. Column 0 is the code and column 1 is
        /// the name, and the readers map them by that position. The string ends right after
        /// "(NOLOCK)" with no trailing space, so any text appended to it must begin with a space.
        /// </summary>
        private string sSqlPadrao = "SELECT " +
                                            " cod_enquadramento_ipi , " +
                                            " nome_enquadramento_ipi " +
                                     "     FROM enquadramento_ipi (NOLOCK)";

        public EnquadramentoIpiDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The caller supplies the code, and nothing is generated or read back from the database.
        /// The same model instance is returned unchanged.
        /// </summary>
        public EnquadramentoIpi InserirRegistro(EnquadramentoIpi model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO enquadramento_ipi(" +
                                                                " cod_enquadramento_ipi , " +
                                                                " nome_enquadramento_ipi " +
                                                      " )" +
                                                      " VALUES(" +
                                                                " @cod_enquadramento_ipi, " +
                                                                "  @nome_enquadramento_ipi)";

                    cmd.Parameters.Add("@cod_enquadramento_ipi", SqlDbType.Int).Value = model.cod_enquadramento_ipi;
                    cmd.Parameters.Add("@nome_enquadramento_ipi", SqlDbType.NVarChar).Value = model.nome_enquadramento_ipi;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // Passes the method name and the error text to MsgErroException.GeraMsgException,
                // then rethrows, so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : EnquadramentoIpiDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;

            }
            return model;
        }

        /// <summary>
        /// Only the name is rewritten, for the row whose code matches. If no row matches, zero rows
        /// are affected and no error is raised.
        /// </summary>
        public void AtualizarRegistro(EnquadramentoIpi model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE enquadramento_ipi " +
                                       "     SET " +
                                       "          nome_enquadramento_ipi = @nome_enquadramento_ipi   " +

                                       "    WHERE cod_enquadramento_ipi = @cod_enquadramento_ipi";
                    cmd.Parameters.Add("@cod_enquadramento_ipi", SqlDbType.Int).Value = model.cod_enquadramento_ipi;
                    cmd.Parameters.Add("@nome_enquadramento_ipi", SqlDbType.NVarChar).Value = model.nome_enquadramento_ipi;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : EnquadramentoIpiDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Empty, so disposing this object leaves the shared connection open and still owned by the
        /// caller.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when at least one row with the model's code was deleted, and false when
        /// none matched.
        /// </summary>
        public bool ExcluirRegistro(EnquadramentoIpi model)
        {
            bool lretorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM enquadramento_ipi WHERE cod_enquadramento_ipi=@cod_enquadramento_ipi";
                    cmd.Parameters.Add("@cod_enquadramento_ipi", SqlDbType.Int).Value = model.cod_enquadramento_ipi;
                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        lretorno = true;
                    }

                }
            }
            catch (Exception e)
            {

                throw e;
            }
            return lretorno;


        }

        public List<EnquadramentoIpi> ListaTodosRegistros(EnquadramentoIpi model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keys[0] is the code to look for. An empty Keys array throws IndexOutOfRangeException,
        /// which the catch rethrows. Returns null when no row matches.
        /// </summary>
        public EnquadramentoIpi LocalizarRegistro(params object[] Keys)
        {
            EnquadramentoIpi Enquadramento_Ipi = null;
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = this.sSqlPadrao + " WHERE cod_enquadramento_ipi=@cod_enquadramento_ipi";
                    cmd.Parameters.Add("@cod_enquadramento_ipi", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // Only the first matching row is read. A NULL in the name column would
                        // make GetString throw.
                        if (dr.HasRows)
                        {

                            Enquadramento_Ipi = new EnquadramentoIpi();
                            dr.Read();
                            Enquadramento_Ipi.cod_enquadramento_ipi = dr.GetInt32(0);
                            Enquadramento_Ipi.nome_enquadramento_ipi = dr.GetString(1);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return Enquadramento_Ipi;
        }

        /// <summary>
        /// Iterator method, so the command is built and executed only when enumeration starts, and
        /// the connection must be open at that point. The reader stays open until enumeration ends
        /// or the enumerator is disposed. cWHERE is appended verbatim and must begin with a space,
        /// for example " WHERE cod_enquadramento_ipi &gt; 10". A null cWHERE is not equal to "",
        /// but concatenating null adds nothing, so it also yields the plain select.
        /// </summary>
        public IEnumerable<EnquadramentoIpi> TodosRegistros(String cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {


                    while (reader.Read())
                    {
                        yield return new EnquadramentoIpi()
                        {
                            cod_enquadramento_ipi = reader.GetInt32(0),
                            nome_enquadramento_ipi = reader.GetString(1)
                        };
                    }
                }
            }
        }
    }
}
