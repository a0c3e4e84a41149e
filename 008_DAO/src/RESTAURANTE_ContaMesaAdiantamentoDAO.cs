/*
 * Stores advance payments against a table account in conta_mesa_adiantamento, each with a payment
 * method, an amount and audit fields, and totals them per account. The class has no access
 * modifier, so it is internal to its assembly, and unlike the other DAOs it does not implement
 * IDao. Commands run on the caller's SqlConnection, and only InserirRegistro accepts a
 * SqlTransaction, so SqlClient refuses to run the other methods on that connection while a local
 * transaction is pending there. Reads join forma_pagamento to pick up nome_forma_pagamento.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;

namespace DAO
{
    class RESTAURANTE_ContaMesaAdiantamentoDAO
    {
        private SqlConnection _connection;

        /// <summary>
        /// Shared select list; readers use ordinals 0 to 8 in this order. The inner join leaves out
        /// any advance whose forma_pagamento row is missing. Both tables have forma_pagamento_id,
        /// so appended filters must qualify that column with CA. or F. to avoid an ambiguous-column
        /// error.
        /// </summary>
        private string sSqlPadrao = " SELECT " +
                                    "  CA.conta_mesa_adiantamento_id ," +
                                    "  CA.conta_mesa_id ," +
                                    "  CA.forma_pagamento_id," +
                                    "  F.nome_forma_pagamento ," +
                                    "  CA.valor," +
                                    "  CA.data_cadastro," +
                                    "  CA.usuario_cadastro_id," +
                                    "  CA.data_ultima_alteracao," +
                                    "  CA.usuario_alteracao_id " +
                                    "   FROM  conta_mesa_adiantamento  CA (NOLOCk) " +
                                    "  INNER JOIN forma_pagamento F (NOLOCk) " +
                                    " ON (F.forma_pagamento_id = CA.forma_pagamento_id) ";

        public RESTAURANTE_ContaMesaAdiantamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one advance and returns model with conta_mesa_adiantamento_id set from
        /// SCOPE_IDENTITY. tran may be null when no transaction is open; when one is pending on the
        /// connection it must be passed, or SqlClient throws instead of running the command.
        /// </summary>
        public ContaMesaAdiantamento InserirRegistro(ContaMesaAdiantamento model, SqlTransaction tran )
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    // Only the account, payment method, amount and creating user are sent; the
                    // dates and usuario_alteracao_id take whatever the table supplies.
                    cmd.CommandText = " INSERT INTO conta_mesa_adiantamento "+
                                      " (conta_mesa_id ,"+
                                      " forma_pagamento_id ,"+
                                      " valor ,"+
                                      " usuario_cadastro_id ) "+
                                      " VALUES "+
                                      " (@conta_mesa_id ,"+
                                      " @forma_pagamento_id ,"+
                                      " @valor ,"+
                                      " @usuario_cadastro_id ) "+
                                      " SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@valor", System.Data.SqlDbType.Decimal).Value = model.valor;
                    cmd.Parameters.Add("@conta_mesa_id", System.Data.SqlDbType.Int).Value = model.conta_mesa_id;
                    cmd.Parameters.Add("@forma_pagamento_id", System.Data.SqlDbType.Int).Value = model.forma_pagamento_id;
                    cmd.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    // Enlisting the command lets the insert commit or roll back together with the
                    // caller's other work on the same transaction.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }


                    cmd.ExecuteNonQuery();
                    model.conta_mesa_adiantamento_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (Exception ex)
            {
                // Unlike the cardapio DAOs, nothing is passed to GeraMsgException here; the
                // exception simply propagates.
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Deletes one advance by its id, outside any transaction, and returns true only when a row
        /// was removed.
        /// </summary>
        public bool ExcluirRegistro(ContaMesaAdiantamento model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM conta_mesa_adiantamento  WHERE conta_mesa_adiantamento_id=@conta_mesa_adiantamento_id";
                    cmd.Parameters.Add("@conta_mesa_adiantamento_id", System.Data.SqlDbType.Int).Value = model.conta_mesa_adiantamento_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Finds one advance by the int id in Keys[0], returning null when none matches; Keys must
        /// not be empty.
        /// </summary>
        public ContaMesaAdiantamento LocalizarRegistro(params object[] Keys)
        {
            ContaMesaAdiantamento local = null;

            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;

                    comando.CommandText = sSqlPadrao + " WHERE  CA.conta_mesa_adiantamento_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = comando.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            local = new POJOS.ContaMesaAdiantamento();

                            reader.Read();

                            local.conta_mesa_adiantamento_id = reader.GetInt32(0);
                            local.conta_mesa_id = reader.GetInt32(1);
                            local.forma_pagamento_id = reader.GetInt32(2);
                            local.nome_forma_pagamento = reader.GetString(3);
                            local.valor = reader.GetDecimal(4);
                            // NULL dates become null and NULL user ids become 0, so 0 means no
                            // user recorded. The first five columns have no fallback and must be
                            // non-null, or their Get calls throw.
                            local.data_cadastro = !reader.IsDBNull(5) ? reader.GetDateTime(5) : (DateTime?)null;
                            local.usuario_cadastro_id = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0;
                            local.data_ultima_alteracao = !reader.IsDBNull(7) ? reader.GetDateTime(7) : (DateTime?)null;
                            local.usuario_alteracao_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return local;
        }
    

        /// <summary>
        /// Deferred: the query runs only when enumeration starts and keeps its reader open on the
        /// shared connection until it ends. An empty cWHERE lists every advance, and anything else
        /// is appended verbatim after the join.
        /// </summary>
        public IEnumerable<ContaMesaAdiantamento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand comando = _connection.CreateCommand())
            {
                comando.CommandType = System.Data.CommandType.Text;
                if (cWHERE == "")
                {
                    comando.CommandText = sSqlPadrao;
                }
                else
                {
                    comando.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = comando.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ContaMesaAdiantamento local = new ContaMesaAdiantamento();

                        local.conta_mesa_adiantamento_id = reader.GetInt32(0);
                        local.conta_mesa_id = reader.GetInt32(1);
                        local.forma_pagamento_id = reader.GetInt32(2);
                        local.nome_forma_pagamento = reader.GetString(3);
                        local.valor = reader.GetDecimal(4);
                        local.data_cadastro = !reader.IsDBNull(5) ? reader.GetDateTime(5) : (DateTime?)null;
                        local.usuario_cadastro_id = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0;
                        local.data_ultima_alteracao = !reader.IsDBNull(7) ? reader.GetDateTime(7) : (DateTime?)null;
                        local.usuario_alteracao_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0;

                        yield return local;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the total advanced on one table account, for example 80.00 when the account
        /// holds advances of 50.00 and 30.00.
        /// </summary>
        public decimal CalculaAdiantamento(int IdContaMesa)
        {
            decimal total = 0;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // SUM without GROUP BY always returns exactly one row, which is NULL when the
                    // account has no advances. So HasRows is true, and it is the IsDBNull check
                    // that turns an account without advances into 0.
                    cmd.CommandText = " SELECT SUM(valor) " +
                                      "  FROM conta_mesa_adiantamento WHERE conta_mesa_id =@Id";
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdContaMesa;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            total = !reader.IsDBNull(0) ? reader.GetDecimal(0) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return total;
        }
    
    }
}
