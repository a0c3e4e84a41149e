/*
 * Reads and writes rows of nf_saida_itens_estoque_adicional, each tying an nf_saida_itens_id to a
 * produto_id, local_estoque_id, quantidade, cfop and consolida_estoque. Every method runs one
 * command on the connection passed to the constructor and can join a caller's SqlTransaction. None
 * of them opens or closes that connection, so it must already be open. InserirRegistro adds one
 * row and writes its new identity back into the model, while ExcluirRegistroPorItem and
 * ListarPorItem act on every row that shares one nf_saida_itens_id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using POJOS;

namespace DAO
{
    public class NfSaidaItensEstoqueAdicionalDAO
    {
        /// <summary>
        /// Shared by every command in this class; it is never opened, closed or disposed here.
        /// </summary>
        SqlConnection _connection;
        /// <summary>
        /// The column order fixes the ordinals read in ListarPorItem. The trailing space lets a
        /// WHERE clause be appended directly. NOLOCK reads without taking shared locks, so rows
        /// from transactions that have not yet committed can appear.
        /// </summary>
        string sSqlPadrao = @"SELECT nf_saida_itens_estoque_adicional_id
                                           ,nf_saida_id
                                           ,nf_saida_itens_id
                                           ,produto_id
                                           ,local_estoque_id
                                           ,quantidade
                                           ,cfop
                                           ,consolida_estoque
                                       FROM nf_saida_itens_estoque_adicional (NOLOCK) ";

        public NfSaidaItensEstoqueAdicionalDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public NfSaidaItensEstoqueAdicional InserirRegistro(NfSaidaItensEstoqueAdicional model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO nf_saida_itens_estoque_adicional(nf_saida_id, nf_saida_itens_id, produto_id, local_estoque_id, quantidade, cfop, consolida_estoque)  VALUES(@nf_saida_id,@nf_saida_itens_id,@produto_id,@local_estoque_id,@quantidade,@cfop,@consolida_estoque); SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    command.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = model.nf_saida_itens_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = (object)model.cfop ?? DBNull.Value;
                    // A null consolida_estoque is stored as "S", and a null cfop is stored as
                    // NULL. ListarPorItem reads a NULL cfop back as "", so a null cfop does not
                    // survive a round trip.
                    command.Parameters.Add("@consolida_estoque", SqlDbType.NVarChar).Value = (object)model.consolida_estoque ?? "S";
                    // Passing the int 0 to AddWithValue types @id as Int. The SCOPE_IDENTITY value
                    // is converted to that type on output and read with Convert.ToInt32 after
                    // execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // When a transaction is given, it must belong to _connection. With null, the
                    // command runs on its own.
                    if (Tran != null) command.Transaction = Tran;
                    command.ExecuteNonQuery();
                    model.nf_saida_itens_estoque_adicional_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // The method label and message are handed to MsgErroException.GeraMsgException,
                // and then the exception is rethrown so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : NfSaidaItensEstoqueAdicionalDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Deletes every row of the given item, not just one. It returns true if at least one row
        /// was removed and false when the item had none.
        /// </summary>
        public bool ExcluirRegistroPorItem(int nf_saida_itens_id, SqlTransaction Tran)
        {
            bool Resultado = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM nf_saida_itens_estoque_adicional WHERE nf_saida_itens_id=@nf_saida_itens_id";
                    command.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = nf_saida_itens_id;
                    if (Tran != null) command.Transaction = Tran;
                    if (command.ExecuteNonQuery() > 0) Resultado = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Resultado;
        }

        /// <summary>
        /// Returns all rows of one item in whatever order the server yields, since there is no
        /// ORDER BY. An item with no rows gives an empty list, never null. If the connection has a
        /// pending local transaction, SqlClient requires that transaction to be passed in Tran.
        /// </summary>
        public List<NfSaidaItensEstoqueAdicional> ListarPorItem(int nf_saida_itens_id, SqlTransaction Tran = null)
        {
            var lista = new List<NfSaidaItensEstoqueAdicional>();
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao + " WHERE nf_saida_itens_id = @nf_saida_itens_id";
                command.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = nf_saida_itens_id;
                if (Tran != null) command.Transaction = Tran;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // cfop and consolida_estoque turn NULL into "". The int and decimal
                        // columns are read directly and need non-null values.
                        lista.Add(new NfSaidaItensEstoqueAdicional()
                        {
                            nf_saida_itens_estoque_adicional_id = reader.GetInt32(0),
                            nf_saida_id = reader.GetInt32(1),
                            nf_saida_itens_id = reader.GetInt32(2),
                            produto_id = reader.GetInt32(3),
                            local_estoque_id = reader.GetInt32(4),
                            quantidade = reader.GetDecimal(5),
                            cfop = reader.IsDBNull(6) ? "" : reader.GetString(6),
                            consolida_estoque = reader.IsDBNull(7) ? "" : reader.GetString(7)
                        });
                    }
                }
            }
            return lista;
        }
    }
}
