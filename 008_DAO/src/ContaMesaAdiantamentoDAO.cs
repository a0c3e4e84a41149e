/*
 * Reads and writes rows of the conta_mesa_adiantamento table through a SqlConnection handed in by
 * the caller, which must already be open because no method here opens or closes it. Inserts write
 * the generated key back into the model, transfers move every row from one conta_mesa_id to
 * another, and deletion removes one row by its key. Lookup and listing share the sSqlPadrao
 * SELECT, which joins forma_pagamento for the payment name, and read its nine columns by position
 * into ContaMesaAdiantamento. CalculaAdiantamento totals valor for one conta_mesa_id. Only insert
 * and transfer accept a transaction to attach to their command.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace DAO
{
    public class ContaMesaAdiantamentoDAO
    {
        /// <summary>
        /// Shared by every command this instance creates; the caller keeps ownership and its open
        /// or closed state.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = " SELECT " +
                                    " CA.conta_mesa_adiantamento_id , " +
                                    " CA.conta_mesa_id , " +
                                    " CA.forma_pagamento_id," +
                                    " F.nome_forma_pagamento ," +
                                    " CA.valor," +
                                    " CA.data_cadastro," +
                                    " CA.usuario_cadastro_id," +
                                    " CA.data_ultima_alteracao," +
                                    " CA.usuario_alteracao_id  " +
                                    " FROM " +
                                    " conta_mesa_adiantamento  CA (NOLOCk) " +
                                    "  INNER JOIN forma_pagamento F (NOLOCk) " +
                                    " ON (F.forma_pagamento_id = CA.forma_pagamento_id) ";

        public ContaMesaAdiantamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public ContaMesaAdiantamento InserirRegistro(ContaMesaAdiantamento model, SqlTransaction tran)
        {
            #region BANCO

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    #region SQL
                    // SCOPE_IDENTITY in the same batch returns the identity generated by this
                    // INSERT in this scope, not one created by a trigger. data_cadastro and the
                    // alteration columns are not supplied by this statement.
                    cmd.CommandText = " INSERT INTO conta_mesa_adiantamento " +
                                        " (conta_mesa_id , " +
                                        " forma_pagamento_id , " +
                                        " valor , " +
                                        " usuario_cadastro_id )" +
                                        " VALUES " +
                                        " (@conta_mesa_id , " +
                                        " @forma_pagamento_id , " +
                                        " @valor , " +
                                        " @usuario_cadastro_id )" +
                                        " SET @id = SCOPE_IDENTITY()";
                    #endregion


                    #region PARAMETROS

                    cmd.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;
                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
   
                    // The value 0 makes the parameter an int; it is only a placeholder that the
                    // batch overwrites through SET @id.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    #endregion



                    // A null tran runs the command on its own; when the caller has begun a
                    // transaction on this connection, the command has to be enlisted in it.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }

                    cmd.ExecuteNonQuery();



                    // The output value can only be read after execution; the same model instance
                    // is updated and returned.
                    model.conta_mesa_adiantamento_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            #endregion


            return model;
        }

        /// <summary>
        /// Reassigns all adiantamentos of ContaOrigem to ContaDestino in one UPDATE. For example,
        /// three rows on conta 10 moved to conta 20 are then counted by CalculaAdiantamento(20). If
        /// no row matches ContaOrigem nothing changes and no error is raised.
        /// </summary>
        public void TransferirRegistro(int ContaOrigem, int ContaDestino, SqlTransaction tran)
        {
            #region BANCO

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    #region SQL
                    cmd.CommandText = " UPDATE conta_mesa_adiantamento  " +
                                       " SET " +
                                       " conta_mesa_id = @ContaDestino " +
                                       "  WHERE conta_mesa_id = @ContaOrigem";
                    #endregion


                    #region PARAMETROS

                    cmd.Parameters.Add("@ContaOrigem", SqlDbType.Int).Value = ContaOrigem;


                    cmd.Parameters.Add("@ContaDestino", SqlDbType.Int).Value = ContaDestino;
   

                    #endregion



                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }

                    cmd.ExecuteNonQuery();


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            #endregion

        }

        /// <summary>
        /// Only model.conta_mesa_adiantamento_id is used. Returns true when at least one row was
        /// deleted and false when no row has that id.
        /// </summary>
        public bool ExcluirRegistro(ContaMesaAdiantamento model)
        {
            bool retorno = false;
            #region BANCO

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    #region SQL
                    cmd.CommandText = " DELETE FROM conta_mesa_adiantamento " +
                                        " WHERE conta_mesa_adiantamento_id=@conta_mesa_adiantamento_id";
                    #endregion


                    #region PARAMETROS

                    cmd.Parameters.Add("@conta_mesa_adiantamento_id", SqlDbType.Int).Value = model.conta_mesa_adiantamento_id;
                   

                    #endregion 



                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            #endregion


            return retorno;
        }

        /// <summary>
        /// Only Keys[0] is used, as the adiantamento id; an empty Keys array throws before any
        /// query runs.
        /// </summary>
        public ContaMesaAdiantamento LocalizarRegistro(params object[] Keys)
        {
            ContaMesaAdiantamento model = null;
            #region BANCO

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    #region SQL
                    cmd.CommandText = sSqlPadrao +
                                        " WHERE  CA.conta_mesa_adiantamento_id=@Id";
                    #endregion

                    #region PARAMETROS

                    // Keys[0] is an object, so its conversion to int happens when the command
                    // executes, not here.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
  
                    #endregion

                    #region LEITURABANCO
                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {

                        // Returns null when no row matches; if several rows came back, only the
                        // first would be read.
                        if (rd.HasRows)
                        {
                            model = new ContaMesaAdiantamento();
                            rd.Read();
                            model.conta_mesa_adiantamento_id = rd.GetInt32(0);
                            model.conta_mesa_id = rd.GetInt32(1);
                            model.forma_pagamento_id = rd.GetInt32(2);
                            // Columns 0 to 4 are read with no null check, while columns 5 to 8
                            // turn NULL into a null date or a user id of 0.
                            model.nome_forma_pagamento = rd.GetString(3);
                            model.valor = rd.GetDecimal(4);
                            model.data_cadastro = rd.IsDBNull(5) ? (DateTime?)null : rd.GetDateTime(5);
                            model.usuario_cadastro_id = rd.IsDBNull(6) ? 0 : rd.GetInt32(6);
                            model.data_ultima_alteracao = rd.IsDBNull(7) ? (DateTime?)null : rd.GetDateTime(7);
                            model.usuario_alteracao_id = rd.IsDBNull(8) ? 0 : rd.GetInt32(8);

                        }
                    }
                    #endregion

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            #endregion



            return model;
        }

        /// <summary>
        /// As an iterator, this runs no query until enumeration begins, and the command and reader
        /// stay open until enumeration ends or the enumerator is disposed. With no try block,
        /// database errors surface during enumeration rather than at the call.
        /// </summary>
        public IEnumerable<ContaMesaAdiantamento> TodosRegistros(string cWHERE)
        {
            #region BANCO

            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                // cWHERE is appended right after the join, so it must carry its own leading space
                // and WHERE keyword, as in " WHERE CA.conta_mesa_id = 5". An empty string returns
                // every row; null takes the else branch, but appending null leaves the base query
                // unchanged.
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }
                #region LEITURABANCO
                using (SqlDataReader rd = cmd.ExecuteReader())
                {

                    while (rd.Read())
                    {
                        yield return new ContaMesaAdiantamento()
                        {
                            conta_mesa_adiantamento_id = rd.GetInt32(0),
                            conta_mesa_id = rd.GetInt32(1),
                            forma_pagamento_id = rd.GetInt32(2),
                            nome_forma_pagamento = rd.GetString(3),
                            valor = rd.GetDecimal(4),
                            data_cadastro = rd.IsDBNull(5) ? (DateTime?)null : rd.GetDateTime(5),
                            usuario_cadastro_id = rd.IsDBNull(6) ? 0 : rd.GetInt32(6),
                            data_ultima_alteracao = rd.IsDBNull(7) ? (DateTime?)null : rd.GetDateTime(7),
                            usuario_alteracao_id = rd.IsDBNull(8) ? 0 : rd.GetInt32(8),


                        };

                    }
                }
                #endregion


            }
            #endregion

        }

        /// <summary>
        /// SUM with no GROUP BY always yields a single row, whose value is NULL when no
        /// adiantamento matches. Rows of 50.00 and 25.50 give 75.50, and none give 0.
        /// </summary>
        public decimal CalculaAdiantamento(int IdContaMesa)
        {
            decimal retorno;
            retorno = 0;

            #region BANCO

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    #region SQL
                    cmd.CommandText = " SELECT SUM(valor) " +
                                        "  FROM conta_mesa_adiantamento (NOLOCK) " +
                                        " WHERE conta_mesa_id =@Id";
                    #endregion

                    #region PARAMETROS

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdContaMesa;
                  

                    #endregion

                    #region LEITURABANCO
                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {

                        // For this aggregate the row is always present, so the IsDBNull check is
                        // what handles the empty case.
                        if (rd.HasRows)
                        {

                            rd.Read();
                            // NULL is mapped to 0 so callers always receive a number instead of a
                            // DBNull error.
                            retorno = rd.IsDBNull(0) ? 0 : rd.GetDecimal(0);
                  

                        }
                    }
                    #endregion

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            #endregion



            return retorno;

        }

    }
}
