using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class ContaMesaItensCanceladosDAO 
    {
        private SqlConnection _connection;

        private String sSqlPadrao = " SELECT " +
                                    " conta_mesa_itens_cancelados_id , " +
                                    " conta_mesa_id , " +
                                    " nome_mesa," +
                                    " vendedor_id," +
                                    " produto_id," +
                                    " quantidade," +
                                    " motivo," +
                                    " data_cancelamento,  " +
                                    " usuario_id  " +
                                    " FROM " +
                                    " conta_mesa_itens_cancelados  (NOLOCk) ";
        public ContaMesaItensCanceladosDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the cancellation and returns the same model with conta_mesa_itens_cancelados_id
        /// set to the new identity. nome_estacao and caixa_turnos_id are written here but are not
        /// part of the SELECT that reads rows back.
        /// </summary>
        public ContaMesaItensCancelados InserirRegistro(ContaMesaItensCancelados model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    // SET @id = SCOPE_IDENTITY() runs in the same batch, so it yields the identity
                    // created by this INSERT and not one created by a trigger or another session.
                    cmd.CommandText =" INSERT INTO conta_mesa_itens_cancelados  ( conta_mesa_id , " +
                                     " nome_mesa," +
                                     " produto_id," +
                                     " vendedor_id," +
                                     " quantidade," +
                                     " motivo," +
                                     " nome_estacao," +
                                     " caixa_turnos_id," +
                                     " data_cancelamento,  " +
                                     " usuario_id  " +
                                     " ) " +
                                     " VALUES  ( @conta_mesa_id , " +
                                     " @nome_mesa," +
                                     " @produto_id," +
                                     " @vendedor_id," +
                                     " @quantidade," +
                                     " @motivo," +
                                     " @nome_estacao," +
                                     " @caixa_turnos_id," +
                                     " @data_cancelamento, " +
                                     " @usuario_id " +
                                     " ) " +
                                     " SET " +
                                     " @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.caixa_turnos_id;
                    cmd.Parameters.Add("@nome_estacao", SqlDbType.NVarChar).Value = model.nome_estacao;
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = model.nome_mesa;
                    cmd.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@motivo", SqlDbType.NVarChar).Value = model.motivo;
                    cmd.Parameters.Add("@data_cancelamento", SqlDbType.DateTime).Value = model.data_cancelamento;
                    cmd.Parameters.Add("@usuario_id", SqlDbType.NVarChar).Value = model.usuario_id;
                    // AddWithValue with 0 infers an Int32 parameter. Marking it Output lets the
                    // server overwrite the value when the batch completes.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // When the connection has a pending local transaction, SqlCommand throws
                    // unless that transaction is assigned. Passing null runs the insert on its
                    // own.
                    if (tran != null) cmd.Transaction = tran;

                    cmd.ExecuteNonQuery();

                    // Output parameters are filled only once the command completes, so this read
                    // must follow ExecuteNonQuery. Convert.ToInt32 turns the returned object into
                    // the int key.
                    model.conta_mesa_itens_cancelados_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        public void AtualizarRegistro(ContaMesaItens model)
        {
             
        }

        public bool ExcluirRegistro(ContaMesaItens model, SqlTransaction Tran)
        {
            return false;
        }

        public ContaMesaItens LocalizarRegistro(params object[] Keys)
        {
           return null;
        }


        /// <summary>
        /// As an iterator, the query runs only when enumeration starts, and the reader stays open
        /// until it ends. An empty cWHERE gives the bare SELECT; otherwise the text is appended
        /// verbatim, so " WHERE conta_mesa_id = 5" limits the result to that account. A null cWHERE
        /// also gives the bare SELECT, because concatenating null adds nothing.
        /// </summary>
        public IEnumerable<ContaMesaItensCancelados> TodosRegistros(String cWHERE)
        {
            using (SqlCommand cmd = this._connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                if(cWHERE=="")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }
                

                using (SqlDataReader dr = cmd.ExecuteReader())
                {

                    while (dr.Read())
                    {
                        // Columns 0 to 3 are read without NULL checks, so a NULL in any of them
                        // throws during enumeration. The remaining columns map NULL to 0, "" or a
                        // null data_cancelamento.
                        yield return new ContaMesaItensCancelados
                        {
                            conta_mesa_itens_cancelados_id = dr.GetInt32(0),
                            conta_mesa_id = dr.GetInt32(1),
                            nome_mesa = dr.GetString(2),
                            vendedor_id = dr.GetInt32(3),
                            produto_id = !dr.IsDBNull(4) ? dr.GetInt32(4) : 0,
                            quantidade = !dr.IsDBNull(5) ? dr.GetDecimal(5) : 0,
                            motivo = !dr.IsDBNull(6) ? dr.GetString(6) : "",
                            data_cancelamento =!dr.IsDBNull(7) ? dr.GetDateTime(7) : (DateTime?)null,
                            usuario_id = !dr.IsDBNull(8) ? dr.GetInt32(8) : 0
                        };
                    }
                }
            }
        }




    }
}
