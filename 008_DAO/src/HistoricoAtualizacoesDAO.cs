/*
 * Reads and writes rows of the historico_atualizacoes table and maps each row to
 * POJOS.HistoricoAtualizacoes, using a SqlConnection the caller supplies. Every method builds its
 * own SqlCommand on that shared connection. Nothing here opens or closes it, so it must already be
 * open before any call and stays open afterwards. Reads share one column list whose ordinals 0 to
 * 4 drive the reader mapping. Writes bind typed parameters, and the insert gets the new identity
 * back through an output parameter. Insert and update failures are passed to
 * MsgErroException.GeraMsgException with a method label and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class HistoricoAtualizacoesDAO : IDao<POJOS.HistoricoAtualizacoes>, IDisposable
    {
        /// <summary>
        /// Held for the object's lifetime and never opened, closed or disposed here, so the caller
        /// owns its lifetime.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// The column order sets the reader ordinals used below: 0 id, 1 descricao, 2 visto, 3
        /// data_hora, 4 sequencial. Reordering it means changing every GetXxx index. NOLOCK lets
        /// reads run without waiting on writers but may return uncommitted rows. The trailing space
        /// lets a clause be appended directly.
        /// </summary>
        private string sSqlPadrao = "SELECT historico_atualizacoes_id ,         descricao ,         visto ,         data_hora ,        sequencial     FROM historico_atualizacoes (NOLOCK) ";
        public HistoricoAtualizacoesDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public POJOS.HistoricoAtualizacoes InserirRegistro(POJOS.HistoricoAtualizacoes model)
        {
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    // Only descricao and sequencial are sent, and visto and data_hora are not
                    // supplied. SCOPE_IDENTITY returns the identity created by this INSERT in the
                    // same scope, so inserts made by triggers in other tables do not change it.
                    comm.CommandText = "INSERT INTO historico_atualizacoes(descricao,sequencial )  VALUES(@descricao,@sequencial); SET @id = SCOPE_IDENTITY()";
                    comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    comm.Parameters.Add("@sequencial", SqlDbType.Int).Value = model.sequencial;
                    // The initial 0 makes AddWithValue infer an Int parameter. The Output
                    // direction lets the SET in the batch write the new id back into it.
                    comm.Parameters.AddWithValue("@id", Convert.ToInt32(0)).Direction = ParameterDirection.Output;
                    comm.ExecuteNonQuery();

                    // The generated key is written onto the same model instance that is returned,
                    // so the caller's object carries its id after the call.
                    model.historico_atualizacoes_id = Convert.ToInt32(comm.Parameters["@id"].Value);
                }
            }
            catch (Exception exc)
            {
                MsgErroException.GeraMsgException("Metodo : HistoricoAtualizacoesDAO.InsereRegistro" + "\n Erro :" + exc.Message);
                throw exc;
            }
            return model;
        }
        public void AtualizarRegistro(POJOS.HistoricoAtualizacoes model)
        {
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    // Only descricao and sequencial change; visto, data_hora and the key are left
                    // as they are. An id that matches no row updates zero rows and raises no
                    // error.
                    comm.CommandText = " UPDATE historico_atualizacoes      SET descricao = @descricao,           sequencial = @sequencial    WHERE historico_atualizacoes_id = @historico_atualizacoes_id";
                    comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;

                    comm.Parameters.Add("@sequencial", SqlDbType.NVarChar).Value = model.sequencial;

                    comm.Parameters.Add("@historico_atualizacoes_id", SqlDbType.Int).Value = model.historico_atualizacoes_id;
                    comm.ExecuteNonQuery();

                }
            }
            catch (Exception exc)
            {
                MsgErroException.GeraMsgException("Metodo : HistoricoAtualizacoesDAO.AtualizarRegistro" + "\n Erro :" + exc.Message);
                throw exc;
            }
        }
        public void AtualizaStatus(int IdHistoricoAtualizacoes)
        {
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    // Marks the entry as seen by setting visto to 'S'. Running it again on the
                    // same id leaves the row unchanged.
                    comm.CommandText = " UPDATE historico_atualizacoes      SET visto = 'S'    WHERE historico_atualizacoes_id = @historico_atualizacoes_id";

                    comm.Parameters.Add("@historico_atualizacoes_id", SqlDbType.Int).Value = IdHistoricoAtualizacoes;
                    comm.ExecuteNonQuery();

                }
            }
            catch (Exception exc)
            {
                MsgErroException.GeraMsgException("Metodo : HistoricoAtualizacoesDAO.AtualizarRegistro" + "\n Erro :" + exc.Message);
                throw exc;
            }
        }
        /// <summary>
        /// Empty, so a using block around this DAO does not close the shared connection.
        /// </summary>
        public void Dispose()
        {
        }
        public bool ExcluirRegistro(POJOS.HistoricoAtualizacoes model)
        {
            bool result = false;
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = "DELETE FROM historico_atualizacoes WHERE historico_atualizacoes_id=@Id";
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = model.historico_atualizacoes_id ;
                    // ExecuteNonQuery returns the affected row count. The result is true when the
                    // id matched at least one row and false when nothing was deleted.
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
        public List<POJOS.HistoricoAtualizacoes> ListaTodosRegistros(POJOS.HistoricoAtualizacoes model)
        {
            return new List<POJOS.HistoricoAtualizacoes>();
        }
        public POJOS.HistoricoAtualizacoes LocalizarRegistro(params object[] Keys)
        {
            POJOS.HistoricoAtualizacoes result = null;
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    // The lookup goes by sequencial, not historico_atualizacoes_id, so Keys[0]
                    // must be a sequencial value. An empty Keys array throws before any query
                    // runs.
                    comm.CommandText = sSqlPadrao + " WHERE sequencial=@Id";
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = comm.ExecuteReader())
                    {
                        // With no match, result stays null. If several rows share the sequencial,
                        // only the first one the server returns is mapped.
                        if (dr.HasRows)
                        {
                            result = new POJOS.HistoricoAtualizacoes();
                            dr.Read();
                            result.historico_atualizacoes_id = dr.GetInt32(0);
                            // GetString and GetDateTime throw on database NULLs, so descricao,
                            // visto and data_hora must be non-null in any row read here.
                            result.descricao = dr.GetString(1);
                            result.visto = dr.GetString(2);
                            result.data_hora = dr.GetDateTime(3);
                            result.sequencial = dr.GetInt32(4);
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
        /// As an iterator, this runs no SQL until the caller starts enumerating. The command and
        /// reader stay alive until enumeration ends or the enumerator is disposed, so the
        /// connection must stay open for that whole span.
        /// </summary>
        public IEnumerable<POJOS.HistoricoAtualizacoes> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // A null cWHERE also yields the bare query, because concatenating null appends
                // nothing.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // cWHERE is appended verbatim and must be a complete clause. For example, "
                    // WHERE visto = 'N'" gives "... FROM historico_atualizacoes (NOLOCK)  WHERE
                    // visto = 'N'".
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader dr = command.ExecuteReader())
                {

                    while (dr.Read())
                    {
                        yield return new POJOS.HistoricoAtualizacoes()
                        {
                            historico_atualizacoes_id = dr.GetInt32(0),
                            descricao = dr.GetString(1),
                            visto = dr.GetString(2),
                            data_hora = dr.GetDateTime(3),
                            sequencial = dr.GetInt32(4),

                        };
                    }
                }

            }

        }


    }
}
