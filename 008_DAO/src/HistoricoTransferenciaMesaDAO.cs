/*
 * Stores and reads rows of historico_transferencia_mesa, using an open SqlConnection that the
 * caller owns. Each row holds origin and destination names, origin and destination account ids,
 * and the creating user. Only InserirRegistro accepts a SqlTransaction, so it can run inside a
 * larger unit of work whose commit or rollback stays with the caller. The other methods issue
 * commands with no transaction attached. Reads use one shared column list whose ordinals drive the
 * mapping, and data_cadastro is the only column handled as nullable. Insert and update failures
 * are reported through MsgErroException.GeraMsgException and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class HistoricoTransferenciaMesaDAO
    {
        /// <summary>
        /// Never opened, closed or disposed here; the caller controls its lifetime and any
        /// transaction on it.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Ordinals for the readers below: 0 id, 1 nome_mesa_origem, 2 nome_mesa_destino, 3
        /// conta_origem_id, 4 conta_destino_id, 5 data_cadastro, 6 usuario_cadastro_id. empresa_id
        /// is written on insert but not selected. No space follows (NOLOCK), so appended clauses
        /// should start with one.
        /// </summary>
        private string sSqlPadrao = "SELECT historico_transferencia_mesa_id ,    nome_mesa_origem, nome_mesa_destino ,   conta_origem_id,  conta_destino_id ,  data_cadastro,   usuario_cadastro_id       FROM historico_transferencia_mesa (NOLOCK)";
       public HistoricoTransferenciaMesaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public POJOS.HistoricoTransferenciaMesa InserirRegistro(POJOS.HistoricoTransferenciaMesa model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = System.Data.CommandType.Text;
                    // data_cadastro is not supplied. The SET after the INSERT runs in the same
                    // batch, so SCOPE_IDENTITY returns the key of this insert.
                    comm.CommandText = "INSERT INTO historico_transferencia_mesa (nome_mesa_origem, nome_mesa_destino, conta_origem_id ,  conta_destino_id,  usuario_cadastro_id, empresa_id)  VALUES(@nome_mesa_origem, @nome_mesa_destino, @conta_origem_id ,  @conta_destino_id,  @usuario_cadastro_id, @empresa_id) SET @id = SCOPE_IDENTITY()";
                    comm.Parameters.Add("@nome_mesa_origem", System.Data.SqlDbType.NVarChar).Value = model.nome_mesa_origem;
                    comm.Parameters.Add("@nome_mesa_destino", System.Data.SqlDbType.NVarChar).Value = model.nome_mesa_destino;
                    comm.Parameters.Add("@conta_origem_id", System.Data.SqlDbType.Int).Value = model.conta_origem_id;
                    comm.Parameters.Add("@conta_destino_id", System.Data.SqlDbType.Int).Value = model.conta_destino_id;
                    comm.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    comm.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    comm.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    // SqlClient refuses to run a command on a connection with a pending local
                    // transaction unless the command is enlisted in it, so callers inside a
                    // transaction must pass it here. A null transaction runs the insert outside
                    // any transaction.
                    if (Tran != null) comm.Transaction = Tran;
                    comm.ExecuteNonQuery();

                    // The new key is stored on the model passed in, which is also returned. The
                    // caller can use it right away, for example as the
                    // historico_transferencia_mesa_id of item rows.
                    model.historico_transferencia_mesa_id = Convert.ToInt32(comm.Parameters["@id"].Value);
                }
            }
            catch (Exception exc)
            {
                MsgErroException.GeraMsgException("Metodo : HistoricoTransferenciaMesaDAO.InserirRegistro" + "\n Erro :" + exc.Message);
                throw exc;
            }
            return model;
        }
        public void AtualizarRegistro(POJOS.HistoricoTransferenciaMesa model)
        {
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = System.Data.CommandType.Text;
                    // Only the names and account ids are updated; data_cadastro,
                    // usuario_cadastro_id and empresa_id keep their inserted values. No
                    // transaction is attached, so this cannot run while a local transaction is
                    // pending on the connection.
                    comm.CommandText = " UPDATE historico_transferencia_mesa      SET nome_mesa_origem = @nome_mesa_origem,           nome_mesa_destino = @nome_mesa_destino ,          conta_origem_id=@conta_origem_id,          conta_destino_id=@conta_destino_id   WHERE historico_transferencia_mesa_id = @historico_transferencia_mesa_id";
                    comm.Parameters.Add("@nome_mesa_origem", System.Data.SqlDbType.NVarChar).Value = model.nome_mesa_origem;
                    comm.Parameters.Add("@nome_mesa_destino", System.Data.SqlDbType.NVarChar).Value = model.nome_mesa_destino;
                    comm.Parameters.Add("@conta_origem_id", System.Data.SqlDbType.Int).Value = model.conta_origem_id;
                    comm.Parameters.Add("@conta_destino_id", System.Data.SqlDbType.Int).Value = model.conta_destino_id;
                    comm.Parameters.Add("@historico_transferencia_mesa_id", System.Data.SqlDbType.Int).Value = model.historico_transferencia_mesa_id;
                    comm.ExecuteNonQuery();

                }
            }
            catch (Exception exc)
            {
                MsgErroException.GeraMsgException("Metodo : HistoricoTransferenciaMesaDAO.AtualizarRegistro" + "\n Erro :" + exc.Message);
                throw exc;
            }
        }
        public bool ExcluirRegistro(POJOS.HistoricoTransferenciaMesa model)
        {
            bool result = false;
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = System.Data.CommandType.Text;
                    comm.CommandText = "DELETE FROM historico_transferencia_mesa  WHERE historico_transferencia_mesa_id=@Id";
                    comm.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.historico_transferencia_mesa_id;
                    // An affected-row count above zero means the id existed. Otherwise false is
                    // returned and no exception is raised.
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
        public POJOS.HistoricoTransferenciaMesa LocalizarRegistro(params object[] Keys)
        {
            POJOS.HistoricoTransferenciaMesa result = null;
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = System.Data.CommandType.Text;
                    comm.CommandText = sSqlPadrao + " WHERE historico_transferencia_mesa_id=@Id";
                    // Keys[0] is the historico_transferencia_mesa_id and any further keys are
                    // ignored. An empty array throws before the query runs.
                    comm.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = comm.ExecuteReader())
                    {
                        // result stays null when nothing matches. HasRows means the following Read
                        // lands on a row.
                        if (dr.HasRows)
                        {
                            result = new POJOS.HistoricoTransferenciaMesa();
                            dr.Read();
                            result.historico_transferencia_mesa_id = dr.GetInt32(0);
                            result.nome_mesa_origem = dr.GetString(1);
                            result.nome_mesa_destino = dr.GetString(2);
                            result.conta_origem_id = dr.GetInt32(3);
                            result.conta_destino_id = dr.GetInt32(4);
                            // data_cadastro is the only column checked for NULL. The string and
                            // int columns throw on NULL through GetString and GetInt32.
                            result.data_cadastro = dr.IsDBNull(5) ? (DateTime?)null : dr.GetDateTime(5);
                            result.usuario_cadastro_id = dr.GetInt32(6);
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
        /// As an iterator, the query runs when enumeration begins, not at the call. The command and
        /// reader are disposed when enumeration ends or the enumerator is disposed, so the
        /// connection must stay open through the loop. Like the update, it attaches no transaction.
        /// </summary>
        public IEnumerable<POJOS.HistoricoTransferenciaMesa> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // A null cWHERE also produces the bare query, since concatenating null appends
                // nothing.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // The base text ends right after (NOLOCK). For example, " WHERE
                    // conta_origem_id = 5" yields "... (NOLOCK) WHERE conta_origem_id = 5".
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader dr = command.ExecuteReader())
                {

                    while (dr.Read())
                    {
                        yield return new POJOS.HistoricoTransferenciaMesa()
                        {
                            historico_transferencia_mesa_id = dr.GetInt32(0),
                            nome_mesa_origem = dr.GetString(1),
                            nome_mesa_destino = dr.GetString(2),
                            conta_origem_id = dr.GetInt32(3),
                            conta_destino_id = dr.GetInt32(4),
                            data_cadastro = dr.IsDBNull(5) ? (DateTime?)null : dr.GetDateTime(5),
                            usuario_cadastro_id = dr.GetInt32(6)

                        };
                    }
                }
            }
        }
    }
}
