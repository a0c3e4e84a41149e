/*
 * Stores and reads rows of historico_transferencia_mesa_itens, using an open SqlConnection that
 * the caller owns. Each row links a parent historico_transferencia_mesa_id to a cardapio_id. Reads
 * join cardapio, so each item comes back with nome_cardapio stored in nome_caradapio. As in
 * HistoricoTransferenciaMesaDAO, only InserirRegistro accepts a SqlTransaction, so parent and item
 * inserts can share one transaction the caller controls. Insert and update failures are reported
 * through MsgErroException.GeraMsgException and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class HistoricoTransferenciaMesaItensDAO
    {
        /// <summary>
        /// The caller opens, closes and disposes this connection; this class only creates commands
        /// on it.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// The inner join leaves out, in both reads, any item whose cardapio_id has no matching
        /// cardapio row. Ordinals: 0 item id, 1 parent id, 2 cardapio_id, 3 nome_cardapio. Both
        /// tables have cardapio_id, so appended filters must name it as I.cardapio_id or
        /// C.cardapio_id.
        /// </summary>
        private string sSqlPadrao = "SELECT     I.historico_transferencia_mesa_itens_id , I.historico_transferencia_mesa_id ,            I.cardapio_id ,   C.nome_cardapio       FROM historico_transferencia_mesa_itens I (NOLOCK) INNER JOIN cardapio C (NOLOCK) ON (C.cardapio_id = I.cardapio_id) ";
        public HistoricoTransferenciaMesaItensDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public POJOS.HistoricoTransferenciaMesaItens InserirRegistro(POJOS.HistoricoTransferenciaMesaItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = System.Data.CommandType.Text;
                    // model.historico_transferencia_mesa_id is sent as given. When the parent is
                    // inserted in the same transaction, its returned key must be copied onto this
                    // model first.
                    comm.CommandText = "INSERT INTO historico_transferencia_mesa_itens (historico_transferencia_mesa_id, cardapio_id)  VALUES(@historico_transferencia_mesa_id, @cardapio_id) SET @id = SCOPE_IDENTITY()";
                    comm.Parameters.Add("@historico_transferencia_mesa_id", System.Data.SqlDbType.Int).Value = model.historico_transferencia_mesa_id;

                    comm.Parameters.Add("@cardapio_id", System.Data.SqlDbType.Int).Value = model.cardapio_id;
                    comm.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    // A pending local transaction on the connection must be attached here or
                    // SqlClient rejects the command. A null transaction runs the insert outside
                    // any transaction.
                    if (Tran != null) comm.Transaction = Tran;
                    comm.ExecuteNonQuery();
                    // SCOPE_IDENTITY from the same batch comes back through @id and is written
                    // onto the returned model.
                    model.historico_transferencia_mesa_itens_id = Convert.ToInt32(comm.Parameters["@id"].Value);
                }
            }
            catch (Exception exc)
            {
                MsgErroException.GeraMsgException("Metodo : HistoricoTransferenciaMesaItensDAO.InserirRegistro" + "\n Erro :" + exc.Message);
                throw exc;
            }
            return model;
        }
        public void AtualizarRegistro(POJOS.HistoricoTransferenciaMesaItens model)
        {
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = System.Data.CommandType.Text;
                    // Changing historico_transferencia_mesa_id or cardapio_id lets an item move to
                    // another parent or cardapio_id, while the key in the WHERE stays fixed. No
                    // transaction is attached.
                    comm.CommandText = " UPDATE historico_transferencia_mesa_itens      SET historico_transferencia_mesa_id = @historico_transferencia_mesa_id,           cardapio_id = @cardapio_id   WHERE historico_transferencia_mesa_itens_id = @historico_transferencia_mesa_itens_id";
                    comm.Parameters.Add("@historico_transferencia_mesa_id", System.Data.SqlDbType.Int).Value = model.historico_transferencia_mesa_id;

                    comm.Parameters.Add("@cardapio_id", System.Data.SqlDbType.Int).Value = model.cardapio_id;
                    comm.Parameters.Add("@historico_transferencia_mesa_itens_id", System.Data.SqlDbType.Int).Value = model.historico_transferencia_mesa_itens_id;
                    comm.ExecuteNonQuery();

                }
            }
            catch (Exception exc)
            {
                MsgErroException.GeraMsgException("Metodo : HistoricoTransferenciaMesaItensDAO.AtualizarRegistro" + "\n Erro :" + exc.Message);
                throw exc;
            }
        }
        public bool ExcluirRegistro(POJOS.HistoricoTransferenciaMesaItens model)
        {
            bool result = false;
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = System.Data.CommandType.Text;
                    comm.CommandText = "DELETE FROM historico_transferencia_mesa_itens  WHERE historico_transferencia_mesa_itens_id=@Id";
                    comm.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.historico_transferencia_mesa_itens_id;
                    // True when the item id matched a row, false when it did not.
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
        public POJOS.HistoricoTransferenciaMesaItens LocalizarRegistro(params object[] Keys)
        {
            POJOS.HistoricoTransferenciaMesaItens result = null;
            try
            {
                using (SqlCommand comm = this._connection.CreateCommand())
                {
                    comm.CommandType = System.Data.CommandType.Text;
                    comm.CommandText = sSqlPadrao + " WHERE historico_transferencia_mesa_itens_id=@Id";
                    // Keys[0] is the item id. An empty array throws before the query runs.
                    comm.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = comm.ExecuteReader())
                    {
                        // result stays null on no match, including when the item exists but its
                        // cardapio row does not, because of the inner join.
                        if (dr.HasRows)
                        {
                            result = new POJOS.HistoricoTransferenciaMesaItens();
                            dr.Read();
                            result.historico_transferencia_mesa_itens_id = dr.GetInt32(0);
                            result.historico_transferencia_mesa_id = dr.GetInt32(1);
                            result.cardapio_id = dr.GetInt32(2);
                            // The cardapio name goes into nome_caradapio. GetString throws if
                            // nome_cardapio is NULL.
                            result.nome_caradapio = dr.GetString(3);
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
        /// Deferred iterator: nothing runs until enumeration starts. The connection must stay open
        /// until enumeration finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<POJOS.HistoricoTransferenciaMesaItens> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // A null cWHERE also falls through to the bare query, because concatenating null
                // appends nothing.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // For example, "WHERE I.historico_transferencia_mesa_id = 7" returns the items
                    // of one transfer. The base text already ends with a space after the join
                    // condition.
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        yield return new POJOS.HistoricoTransferenciaMesaItens()
                        {
                            historico_transferencia_mesa_itens_id = dr.GetInt32(0),
                            historico_transferencia_mesa_id = dr.GetInt32(1),
                            cardapio_id = dr.GetInt32(2),
                            nome_caradapio = dr.GetString(3)
                        };
                    }
                }
            }
        }
    }
}
