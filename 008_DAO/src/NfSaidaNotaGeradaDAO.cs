/*
 * Records which outgoing invoice item a pre-sale item came from and which invoice item it later
 * produced, in nf_saida_nota_gerada. A row is first inserted with the origin invoice, origin item
 * and pre-sale keys. AtualizarDestino later fills the destination invoice and item for the
 * matching pre-sale pair, so it only affects rows already inserted. The lookup and both deletes
 * find rows by their destination keys, so a row is reachable through them only after its
 * destination has been filled. Every method uses the caller's open connection, and most accept an
 * optional transaction.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class NfSaidaNotaGeradaDAO
    {
        /// <summary>
        /// Connection opened and owned by the caller and shared by all commands.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// No WHERE, so lookups append their own. Column order fixes ordinals 0 to 6 used in both
        /// readers.
        /// </summary>
        private string sSqlPadrao = "SELECT nf_saida_nota_gerada_id " +
                "        ,nf_saida_id_origem " +
                "        ,nf_saida_itens_id_origem " +
                "        ,nf_saida_id_destino " +
                "        ,nf_saida_itens_id_destino " +
                "        ,pre_venda_id " +
                "        ,pre_venda_itens_id " +
                "    FROM nf_saida_nota_gerada (NOLOCK) ";
        public NfSaidaNotaGeradaDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Stores the origin side of a link; the destination columns are not in the column list, so
        /// they get whatever the table provides until AtualizarDestino runs. Returns the same model
        /// with its new key set.
        /// </summary>
        public NfSaidaNotaGerada InserirRegistro(NfSaidaNotaGerada model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The semicolon ends the INSERT before SET in the same batch, so
                    // SCOPE_IDENTITY() returns this row's identity.
                    command.CommandText = "INSERT INTO nf_saida_nota_gerada" +
                                            "(nf_saida_id_origem," +
                                            "nf_saida_itens_id_origem " +
                                            ", pre_venda_id " +
                                            ", pre_venda_itens_id " +
                                            " )" +
                                        " VALUES(@nf_saida_id_origem," +
                                            "@nf_saida_itens_id_origem " +
                                            ", @pre_venda_id " +
                                            ", @pre_venda_itens_id " +
                                            "); " +
                                        "SET @id = SCOPE_IDENTITY()";

                    // Added before the inputs; parameters bind by name, so the order does not
                    // matter.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.Parameters.Add("@nf_saida_id_origem", SqlDbType.Int).Value = model.nf_saida_id_origem;
                    command.Parameters.Add("@nf_saida_itens_id_origem", SqlDbType.Int).Value = model.nf_saida_itens_id_origem;
                    command.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id;
                    command.Parameters.Add("@pre_venda_itens_id", SqlDbType.Int).Value = model.pre_venda_itens_id;

                    // Enlisting is needed when the connection has a pending transaction, since
                    // SqlClient rejects unenlisted commands then.
                    if (Tran != null) { command.Transaction = Tran; }
                    command.ExecuteNonQuery();
                    // Filled once execution completes; e.g. identity 88 becomes the model's key
                    // 88.
                    model.nf_saida_nota_gerada_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                // Before the rethrow, GeraMsgException receives a text that names the method and
                // carries ex.Message; the exception then propagates unless that call throws first.
                MsgErroException.GeraMsgException("Metodo : NfSaidaNotaGeradaDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Sets the destination invoice and item on every row with this pre-sale id and item id;
        /// all matching rows are updated, and zero matches raises no error. For example, after an
        /// insert with pre_venda_id 5 and pre_venda_itens_id 2, AtualizarDestino(5, 2, 900, 901,
        /// tran) writes destination 900/901 to that row.
        /// </summary>
        public void AtualizarDestino(Int32 IdPreVenda, Int32 IdPreVendaItens, Int32 IdNFSaidaDestino, Int32 IdNfSaidaItensDestino, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_saida_nota_gerada " +
                                        "     SET nf_saida_id_destino = @nf_saida_id_destino, " +
                                           "    nf_saida_itens_id_destino = @nf_saida_itens_id_destino " +
                                        "   WHERE pre_venda_id = @pre_venda_id " +
                                        " AND  pre_venda_itens_id = @pre_venda_itens_id ";

                    command.Parameters.Add("@nf_saida_id_destino", SqlDbType.Int).Value = IdNFSaidaDestino;
                    command.Parameters.Add("@nf_saida_itens_id_destino", SqlDbType.Int).Value = IdNfSaidaItensDestino;
                    command.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = IdPreVenda;
                    command.Parameters.Add("@pre_venda_itens_id", SqlDbType.Int).Value = IdPreVendaItens;

                    if (Tran != null) { command.Transaction = Tran; }
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        /// <summary>
        /// Deletes every row pointing at the model's destination item, whatever its destination
        /// invoice. It takes no transaction, so it runs as its own command. Returns true when at
        /// least one row was removed.
        /// </summary>
        public Boolean ExcluirRegistroDestino(NfSaidaNotaGerada model)
        {

            Boolean ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM nf_saida_nota_gerada WHERE nf_saida_itens_id_destino=@nf_saida_itens_id_destino";
                    command.Parameters.Add("@nf_saida_itens_id_destino", SqlDbType.Int).Value = model.nf_saida_itens_id_destino;
                    if (command.ExecuteNonQuery() > 0) { ret = true; };
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// Finds the link for a destination item so the caller can read its origin and pre-sale
        /// keys. Returns null when none exists and only the first row when several match.
        /// </summary>
        public NfSaidaNotaGerada LocalizarRegistroOrigem(Int32 IdSaidaItensDestino, SqlTransaction Tran)
        {
            NfSaidaNotaGerada ret = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE nf_saida_itens_id_destino=@nf_saida_itens_id_destino";
                    command.Parameters.Add("@nf_saida_itens_id_destino", SqlDbType.Int).Value = IdSaidaItensDestino;
                    // Accepts the caller's transaction so the lookup can run on a connection that
                    // has one pending.
                    if (Tran != null) { command.Transaction = Tran; }
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            ret = new NfSaidaNotaGerada();
                            reader.Read();
                            ret.nf_saida_nota_gerada_id = reader.GetInt32(0);
                            ret.nf_saida_id_origem = reader.GetInt32(1);
                            ret.nf_saida_itens_id_origem = reader.GetInt32(2);
                            ret.nf_saida_id_destino = reader.GetInt32(3);
                            ret.nf_saida_itens_id_destino = reader.GetInt32(4);
                            ret.pre_venda_id = reader.GetInt32(5);
                            ret.pre_venda_itens_id = reader.GetInt32(6);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// Lazily streams link rows, appending cWHERE after the SELECT. Nothing runs until
        /// enumeration starts, and the reader holds the connection until it ends or is disposed.
        /// </summary>
        public IEnumerable<NfSaidaNotaGerada> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty string returns all rows. Other text is appended as is and needs its own
                // leading space and keyword, e.g. " WHERE pre_venda_id = 5".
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
                        // All seven columns are read by position as each row is yielded.
                        yield return new NfSaidaNotaGerada
                        {
                            nf_saida_nota_gerada_id = reader.GetInt32(0),
                            nf_saida_id_origem = reader.GetInt32(1),
                            nf_saida_itens_id_origem = reader.GetInt32(2),
                            nf_saida_id_destino = reader.GetInt32(3),
                            nf_saida_itens_id_destino = reader.GetInt32(4),
                            pre_venda_id = reader.GetInt32(5),
                            pre_venda_itens_id = reader.GetInt32(6)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Deletes links that match both the destination invoice and the destination item, a
        /// narrower match than ExcluirRegistroDestino. It can join the caller's transaction and
        /// returns true when any row was removed.
        /// </summary>
        public Boolean ExcluirRegistro(Int32 IdNfSaidaDestino, Int32 IdNfSaidaItensDestino, SqlTransaction Tran)
        {

            Boolean ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE " +
                                        " FROM nf_saida_nota_gerada " +
                                        " WHERE nf_saida_id_destino = @nf_saida_id_destino " +
                                        " AND nf_saida_itens_id_destino = @nf_saida_itens_id_destino";
                    command.Parameters.Add("@nf_saida_id_destino", SqlDbType.Int).Value = IdNfSaidaDestino;
                    command.Parameters.Add("@nf_saida_itens_id_destino", SqlDbType.Int).Value = IdNfSaidaItensDestino;
                    if (Tran != null) { command.Transaction = Tran; }
                    if (command.ExecuteNonQuery() > 0) { ret = true; };
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

    };
}
