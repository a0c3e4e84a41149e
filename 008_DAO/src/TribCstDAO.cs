/*
 * Provides insert, update, delete, single lookup and filtered listing for the trib_cst table,
 * keyed by cst_codigo, through the IDao<TribCst> contract. Each call creates its own command on
 * the connection given to the constructor. That connection stays owned by the caller: Dispose is
 * empty, and nothing here opens or closes it. Writes send the description and the seven indicator
 * fields as parameters, turning null into DBNull. Reads map ordinals 0 to 7 of sSqlPadrao back
 * into a TribCst, with a NULL description becoming null and a NULL indicator becoming false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;

using POJOS;
using System.Windows.Forms;
using System.Data.SqlTypes;

namespace DAO
{
    public class TribCstDAO : IDao<TribCst>, IDisposable
    {
        private readonly SqlConnection _connection;

        /// <summary>
        /// This column order fixes the ordinals used by both readers: 0 is cst_codigo, 1 is
        /// cst_descricao, and 2 to 7 are the indicator columns in the order listed.
        /// </summary>
        private readonly string sSqlPadrao = "SELECT cst_codigo, cst_descricao, ind_gIBSCBS, ind_gIBSCBSMono, ind_gRed, ind_gDif, ind_gTransfCred, IndRedBC   FROM trib_cst (NOLOCK)";

        public TribCstDAO(SqlConnection connection)
        {
            // A null connection is rejected at construction, so every later method can use
            // _connection without checking it.
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        /// <summary>
        /// Metodo insere registro
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public TribCst InserirRegistro(TribCst model)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                        "INSERT INTO trib_cst (cst_codigo, cst_descricao, ind_gIBSCBS, ind_gIBSCBSMono, ind_gRed, ind_gDif, ind_gTransfCred, IndRedBC   " +
                        ") VALUES (@cst_codigo, @cst_descricao, @ind_gIBSCBS, @ind_gIBSCBSMono, @ind_gRed, @ind_gDif, @ind_gTransfCred, @IndRedBC) ";

                    // The code is sent as VarChar with Size 10; for a variable-length type,
                    // ADO.NET sends at most Size characters of a longer string.
                    cmd.Parameters.Add("@cst_codigo", SqlDbType.VarChar, 10).Value = model.cst_codigo;
                    // Each optional value is cast to object before ?? so that a null reference is
                    // sent as DBNull.Value, because a parameter whose Value is null is treated as
                    // not supplied.
                    cmd.Parameters.Add("@cst_descricao", SqlDbType.VarChar, 250).Value = (object)model.cst_descricao ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gIBSCBS", SqlDbType.TinyInt).Value = (object)model.ind_gIBSCBS ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gIBSCBSMono", SqlDbType.TinyInt).Value = (object)model.ind_gIBSCBSMono ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gRed", SqlDbType.TinyInt).Value = (object)model.ind_gRed ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gDif", SqlDbType.TinyInt).Value = (object)model.ind_gDif ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gTransfCred", SqlDbType.TinyInt).Value = (object)model.ind_gTransfCred ?? DBNull.Value;
                    cmd.Parameters.Add("@IndRedBC", SqlDbType.TinyInt).Value = (object)model.IndRedBC ?? DBNull.Value;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The failure is reported with the method name through
                // MsgErroException.GeraMsgException, and the bare throw keeps the original stack
                // trace for the caller.
                MsgErroException.GeraMsgException("Metodo : TribCstDAO.InserirRegistro\nErro: " + ex.Message);
                throw;
            }

            return model;
        }

        /// <summary>
        /// Metodo update
        /// </summary>
        /// <param name="model"></param>
        public void AtualizarRegistro(TribCst model)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Every column except the key is overwritten from the model, and the row is
                    // chosen by cst_codigo, so the code itself cannot be changed here. If no row
                    // matches, nothing changes and no error is raised.
                    cmd.CommandText =
                        "UPDATE trib_cst SET " +
                        " cst_descricao = @cst_descricao, " +
                        " ind_gIBSCBS = @ind_gIBSCBS," +
                        " ind_gIBSCBSMono = @ind_gIBSCBSMono," +
                        " ind_gRed=@ind_gRed," +
                        " ind_gDif=@ind_gDif, " +
                        " IndRedBC = @IndRedBC," +
                        " ind_gTransfCred=@ind_gTransfCred WHERE cst_codigo = @cst_codigo";

                    cmd.Parameters.Add("@cst_codigo", SqlDbType.VarChar, 10).Value = model.cst_codigo;
                    cmd.Parameters.Add("@cst_descricao", SqlDbType.VarChar, 250).Value = (object)model.cst_descricao ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gIBSCBS", SqlDbType.TinyInt).Value = (object)model.ind_gIBSCBS ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gIBSCBSMono", SqlDbType.TinyInt).Value = (object)model.ind_gIBSCBSMono ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gRed", SqlDbType.TinyInt).Value = (object)model.ind_gRed ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gDif", SqlDbType.TinyInt).Value = (object)model.ind_gDif ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_gTransfCred", SqlDbType.TinyInt).Value = (object)model.ind_gTransfCred ?? DBNull.Value;
                    cmd.Parameters.Add("@IndRedBC", SqlDbType.TinyInt).Value = (object)model.IndRedBC ?? DBNull.Value;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TribCstDAO.AtualizarRegistro\nErro: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Metodo exclui
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool ExcluirRegistro(TribCst model)
        {
            bool ok = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM trib_cst WHERE cst_codigo=@cst_codigo";
                    cmd.Parameters.Add("@cst_codigo", SqlDbType.VarChar, 10).Value = model.cst_codigo;
                    // Returns true only when at least one row was deleted, so a missing code gives
                    // false rather than an exception.
                    ok = cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return ok;
        }

        /// <summary>
        /// Metodo localiza
        /// </summary>
        /// <param name="Keys"></param>
        /// <returns></returns>
        public TribCst LocalizarRegistro(params object[] Keys)
        {
            TribCst tRet = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE cst_codigo=@cst_codigo";
                    // Only Keys[0] is used as the code; an empty array throws
                    // IndexOutOfRangeException.
                    cmd.Parameters.Add("@cst_codigo", SqlDbType.VarChar, 10).Value = Keys[0];

                    using (var r = cmd.ExecuteReader())
                    {
                        // A single Read maps at most one row; with no match the method returns
                        // null.
                        if (r.Read())
                        {
                            // The description keeps NULL as null. Each indicator becomes true only
                            // when its column is not NULL and reads as true, so NULL and false
                            // both end up as false.
                            tRet = new TribCst
                            {
                                cst_codigo = r.GetString(0),
                                cst_descricao = r.IsDBNull(1) ? null : r.GetString(1),
                                ind_gIBSCBS = !r.IsDBNull(2) && r.GetBoolean(2),
                                ind_gIBSCBSMono = !r.IsDBNull(3) && r.GetBoolean(3),
                                ind_gRed = !r.IsDBNull(4) && r.GetBoolean(4),
                                ind_gDif = !r.IsDBNull(5) && r.GetBoolean(5),
                                ind_gTransfCred = !r.IsDBNull(6) && r.GetBoolean(6),
                                IndRedBC = !r.IsDBNull(7) && r.GetBoolean(7),
                            };
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return tRet;
        }

        /// <summary>
        /// Metodo todos
        /// </summary>
        /// <param name="cWHERE"></param>
        /// <returns></returns>
        public IEnumerable<TribCst> TodosRegistros(String cWHERE)
        {
            // As an iterator, this body runs only when the result is enumerated. The command and
            // its reader stay open across the caller's loop, so the connection must remain open
            // until enumeration finishes, and without MARS no other command can run on it
            // meanwhile.
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // A null, empty or whitespace filter returns every row. Otherwise a space is
                // inserted and the text is appended as written, so it must start with its own
                // keyword, e.g. "WHERE cst_codigo = '01'".
                command.CommandText = string.IsNullOrWhiteSpace(cWHERE)
                    ? sSqlPadrao
                    : sSqlPadrao + " " + cWHERE;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new TribCst
                        {
                            cst_codigo = reader.GetString(0),
                            cst_descricao = reader.IsDBNull(1) ? null : reader.GetString(1),
                            ind_gIBSCBS = !reader.IsDBNull(2) && reader.GetBoolean(2),
                            ind_gIBSCBSMono = !reader.IsDBNull(3) && reader.GetBoolean(3),
                            ind_gRed = !reader.IsDBNull(4) && reader.GetBoolean(4),
                            ind_gDif = !reader.IsDBNull(5) && reader.GetBoolean(5),
                            ind_gTransfCred = !reader.IsDBNull(6) && reader.GetBoolean(6),
                            IndRedBC = !reader.IsDBNull(7) && reader.GetBoolean(7),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Runs any SQL text and returns all its result rows in a new DataTable. If the connection
        /// is closed, the adapter opens it for the fill and closes it again afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                using (var adapter = new SqlDataAdapter(command))
                {
                    var dt = new DataTable();
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// Does nothing: the connection is neither closed nor disposed here, so its lifetime stays
        /// with whoever created it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
