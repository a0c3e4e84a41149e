/*
 * Reads and writes rows of the historico table and maps them to POJOS.Historico, using a
 * SqlConnection the caller supplies and has already opened. Inserts record the creating user and
 * return the model with its new identity. Updates store the last change date and user. Deletes and
 * lookups go by historico_id. Reads map only historico_id and nome_historico, even though the
 * shared column list also selects the audit columns. getDataTable runs any SQL text on the same
 * connection and buffers the whole result in a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class HistoricoDAO : IDao<POJOS.Historico>, IDisposable
    {
        /// <summary>
        /// Shared by every command built here and never closed by this class, so its lifetime
        /// belongs to the caller.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// The ordinals used below come from this list: 0 historico_id, 1 nome_historico. The date
        /// and user columns at ordinals 2 to 5 are selected but not mapped. The leading and
        /// trailing spaces let text be joined on either side.
        /// </summary>
        private string sSqlPadrao = " SELECT historico_id  ,  nome_historico  ,  data_cadastro  ,  usuario_cadastro_id  ,  data_ultima_alteracao  ,  usuario_alteracao_id    FROM historico (NOLOCK) ";
        public HistoricoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public POJOS.Historico InserirRegistro(POJOS.Historico model)
        {
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    // data_cadastro, data_ultima_alteracao and usuario_alteracao_id are not sent.
                    // The batch returns the new key through SCOPE_IDENTITY into the @id output
                    // parameter.
                    comm.CommandText = "INSERT INTO historico(nome_historico,usuario_cadastro_id )  VALUES(@nome_historico,@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";
                    comm.Parameters.Add("@nome_historico", SqlDbType.NVarChar).Value = model.nome_historico;
                    comm.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    comm.Parameters.AddWithValue("@id", Convert.ToInt32(0)).Direction = ParameterDirection.Output;
                    comm.ExecuteNonQuery();

                    // Convert.ToInt32 reads the output value the batch set, and the returned model
                    // carries it.
                    model.historico_id = Convert.ToInt32(comm.Parameters["@id"].Value);
                }
            }
            catch (Exception exc)
            {
                MsgErroException.GeraMsgException("Metodo : HistoricoDAO.InsereRegistro" + "\n Erro :" + exc.Message);
                throw exc;
            }
            return model;
        }
        public void AtualizarRegistro(POJOS.Historico model)
        {
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    // Nothing here fills in data_ultima_alteracao or usuario_alteracao_id; they
                    // are written exactly as the model holds them. data_cadastro and
                    // usuario_cadastro_id keep their values from the insert.
                    comm.CommandText = " UPDATE historico      SET nome_historico = @nome_historico,            data_ultima_alteracao=@data_ultima_alteracao,          usuario_alteracao_id=@usuario_alteracao_id   WHERE historico_id = @historico_id";
                    comm.Parameters.Add("@nome_historico", SqlDbType.NVarChar).Value = model.nome_historico;
                    comm.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    comm.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    comm.Parameters.Add("@historico_id", SqlDbType.Int).Value = model.historico_id;
                    comm.ExecuteNonQuery();

                }
            }
            catch (Exception exc)
            {
                MsgErroException.GeraMsgException("Metodo : HistoricoDAO.AtualizarRegistro" + "\n Erro :" + exc.Message);
                throw exc;
            }
        }
        /// <summary>
        /// Empty, so disposing this DAO leaves the shared connection open.
        /// </summary>
        public void Dispose()
        {
        }
        public bool ExcluirRegistro(POJOS.Historico model)
        {
            bool result = false;
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = "DELETE FROM historico WHERE historico_id=@Id";
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = model.historico_id;
                    // True only when at least one row had this historico_id. An unknown id returns
                    // false rather than throwing.
                    if (comm.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }
        public List<POJOS.Historico> ListaTodosRegistros(POJOS.Historico model)
        {
            return new List<POJOS.Historico>();
        }
        public POJOS.Historico LocalizarRegistro(params object[] Keys)
        {
            POJOS.Historico result = null;
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = sSqlPadrao + " WHERE historico_id=@Id";
                    // Keys[0] must be a historico_id that converts to int. With an empty Keys
                    // array this line throws IndexOutOfRangeException before any query runs.
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = comm.ExecuteReader())
                    {
                        // With no match, result stays null. Only historico_id and nome_historico
                        // are filled, so the audit fields of the returned model keep their default
                        // values.
                        if (dr.HasRows)
                        {
                            result = new POJOS.Historico();
                            dr.Read();
                            result.historico_id = dr.GetInt32(0);
                            result.nome_historico = dr.GetString(1);
                           }
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }
        /// <summary>
        /// Runs sqlConsulta as given, with no parameters, and returns every row in a new DataTable.
        /// Column names and types come from the query itself. Fill uses the connection, which is
        /// already open, and leaves it open afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand comm = this._connection.CreateCommand())
            {
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(comm);
                    DataTable dt = new DataTable();
                    da.Fill(dt);

                    return dt;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Deferred: the SELECT runs only when enumeration starts. The reader is closed when
        /// enumeration finishes or the enumerator is disposed, so the connection must stay open
        /// until then.
        /// </summary>
        public IEnumerable<POJOS.Historico> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // A null or empty cWHERE gives the bare query, because string concatenation treats
                // null as empty.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // The text is appended verbatim after "(NOLOCK) ", so it must be a full
                    // clause. For example, "WHERE historico_id > 10 ORDER BY nome_historico".
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader dr = command.ExecuteReader())
                {

                    while (dr.Read())
                    {
                        yield return new POJOS.Historico()
                        {
                            historico_id = dr.GetInt32(0),
                            nome_historico = dr.GetString(1),

                        };
                    }
                }

            }

        }


    }
}
