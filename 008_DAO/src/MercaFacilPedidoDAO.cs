/*
 * Stores and reads merca_facil_pedido rows, which hold pedido_id, nf_saida_id and empresa_id,
 * through a SqlConnection owned by the caller. The insert and the update pass a message to
 * MsgErroException.GeraMsgException before rethrowing, while the lookup just rethrows. Every read
 * maps a NULL in any of the four columns to 0. Only AtualizarRegistro accepts a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class MercaFacilPedidoDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// An instance field, unlike the static prefix in MenuPermissaoDAO. Its column order 0
        /// merca_facil_pedido_id, 1 pedido_id, 2 nf_saida_id, 3 empresa_id fixes the reader
        /// ordinals, and the trailing space lets a clause be appended directly.
        /// </summary>
        string sSqlPadrao = "SELECT merca_facil_pedido_id " +
                           ",pedido_id " +
                           ",nf_saida_id " +
                           ",empresa_id " +
                 " FROM merca_facil_pedido (NOLOCK) ";

        public MercaFacilPedidoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Has no transaction parameter, so the insert runs on its own and cannot join a
        /// transaction pending on _connection.
        /// </summary>
        public MercaFacilPedido InserirRegistro(MercaFacilPedido model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    // The generated key comes back through the output @id in the same batch and is
                    // written onto the returned model.
                    cmd.CommandText = "INSERT INTO merca_facil_pedido(pedido_id,nf_saida_id,empresa_id ) " +
                         " VALUES(@pedido_id,@nf_saida_id,@empresa_id) SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@pedido_id", SqlDbType.NVarChar).Value = model.pedido_id;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.NVarChar).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    model.merca_facil_pedido_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (Exception ex)
            {
                // The text handed to GeraMsgException combines a method label with ex.Message; the
                // original exception is then thrown on to the caller.
                MsgErroException.GeraMsgException("Metodo : InsereRegistro\n"+
                                                  " Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Takes the two ids directly instead of a model and sets nf_saida_id on every row whose
        /// pedido_id matches. When nothing matches, zero rows change and no error is raised.
        /// </summary>
        public void AtualizarRegistro( int pedido_id, int nf_saida_id, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE merca_facil_pedido
                                      SET nf_saida_id = @nf_saida_id
                                    WHERE pedido_id = @pedido_id";
                    cmd.Parameters.Add("@pedido_id", SqlDbType.NVarChar).Value = pedido_id;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.NVarChar).Value = nf_saida_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : BancoDAO.AtualizarRegistro\n" + " Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Keys[0] is matched against pedido_id, not against the table's own merca_facil_pedido_id.
        /// Only the first matching row is mapped, and null comes back when none exists.
        /// </summary>
        public MercaFacilPedido LocalizarRegistro(params object[] Keys)
        {
            MercaFacilPedido model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE pedido_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    
                    using (SqlDataReader oDataReader = cmd.ExecuteReader())
                    {
                        if (oDataReader.HasRows)
                        {
                            model = new MercaFacilPedido();
                            oDataReader.Read();

                            // A NULL is read as 0, so 0 can mean either a stored zero or a missing
                            // value.
                            model.merca_facil_pedido_id = !oDataReader.IsDBNull(0) ? oDataReader.GetInt32(0) : 0;
                            model.pedido_id = !oDataReader.IsDBNull(1) ? oDataReader.GetInt32(1) : 0;
                            model.nf_saida_id = !oDataReader.IsDBNull(2) ? oDataReader.GetInt32(2) : 0;
                            model.empresa_id = !oDataReader.IsDBNull(3) ? oDataReader.GetInt32(3) : 0;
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
        /// Lazy iterator: the query runs on the first MoveNext, the connection must stay open
        /// through enumeration, and each enumeration repeats the query. cWHERE is appended verbatim
        /// after the FROM clause, for example " WHERE empresa_id = 3".
        /// </summary>
        public IEnumerable<MercaFacilPedido> TodosRegistros(string cWHERE)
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

                        yield return new MercaFacilPedido
                            {
                                merca_facil_pedido_id = !reader.IsDBNull(0) ? reader.GetInt32(0):0 ,

                                pedido_id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,

                                nf_saida_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0,

                                empresa_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            };
                    }
                }
            }
        }
    }
}
