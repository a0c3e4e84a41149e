/*
 * Manages the condicao_pagamento_prazo rows, each linking a prazo integer to a
 * condicao_pagamento_id, on a caller-supplied SqlConnection. Besides single-row insert, update,
 * delete and lookup by its own id, it offers three views of all prazos of one payment condition: a
 * DataTable, a lazy sequence and a row count. Readers map columns by position from sSqlPadrao: 0
 * condicao_pagamento_prazo_id, 1 condicao_pagamento_id, 2 prazo. None of the queries sort, so
 * prazos come back in whatever order the server produces.
 */
using System;
using System.Collections.Generic;
using POJOS;
using System.Data.SqlClient;
using System.Data;
using DB;

namespace DAO
{
    public class CondicaoPagamentoPrazoDAO 
    {
        SqlConnection _connection;
        /// <summary>
        /// Column order fixes the reader indexes; NOLOCK reads without taking shared locks.
        /// </summary>
        string sSqlPadrao = "SELECT condicao_pagamento_prazo_id, "+
        "        condicao_pagamento_id, "+
            "        prazo " +
                        "  FROM condicao_pagamento_prazo (NOLOCK) ";
        public CondicaoPagamentoPrazoDAO(SqlConnection connection)
        {
            _connection = connection;
        }


       


    /// <summary>
    /// Unlike the other inserts here, no identity is read back: model.condicao_pagamento_prazo_id
    /// stays as it was, and the same instance is returned. Errors are rethrown without logging.
    /// </summary>
    public CondicaoPagamentoPrazo InserirRegistro(CondicaoPagamentoPrazo model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " INSERT INTO condicao_pagamento_prazo "+
                        "   (condicao_pagamento_id, "+
                        "     prazo) " +
                        " VALUES " +
                        "   (@condicao_pagamento_id, "+
                        "  @prazo) "; 
                   
              
                    command.Parameters.Add("@condicao_pagamento_id", SqlDbType.Int).Value = model.condicao_pagamento_id;
                    command.Parameters.Add("@prazo", SqlDbType.Int).Value = model.prazo;
              
                    command.ExecuteNonQuery();


                   


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }


        /// <summary>
        /// Rewrites both the parent condition id and the prazo of the row identified by
        /// model.condicao_pagamento_prazo_id, so it can also move a prazo to another condition.
        /// </summary>
        public void AtualizarRegistro(CondicaoPagamentoPrazo model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE condicao_pagamento_prazo "+
                     " SET condicao_pagamento_id = @condicao_pagamento_id, "+
                        " prazo = @prazo"+
                               "   WHERE condicao_pagamento_prazo_id = @condicao_pagamento_prazo_id";
                   
              
                    command.Parameters.Add("@condicao_pagamento_id", SqlDbType.Int).Value = model.condicao_pagamento_id;
                    command.Parameters.Add("@prazo", SqlDbType.Int).Value = model.prazo;
                    command.Parameters.Add("@condicao_pagamento_prazo_id", SqlDbType.Int).Value = model.condicao_pagamento_prazo_id;
                    
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns true when at least one row was removed, false when the id matched nothing.
        /// </summary>
        public bool ExcluirRegistro(CondicaoPagamentoPrazo model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM condicao_pagamento_prazo" +
                           " WHERE condicao_pagamento_prazo_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.condicao_pagamento_prazo_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Finds one prazo by Keys[0] as its own id. All three columns are read without NULL
        /// checks, and null is returned when no row exists.
        /// </summary>
        public CondicaoPagamentoPrazo LocalizarRegistro(params object[] Keys)
        {
            CondicaoPagamentoPrazo model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + 
                                    "  WHERE condicao_pagamento_prazo_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new CondicaoPagamentoPrazo();
                            dr.Read();
                            model.condicao_pagamento_prazo_id = dr.GetInt32(0);
                            model.condicao_pagamento_id = dr.GetInt32(1);
                            model.prazo = dr.GetInt32(2);
                           
 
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
        /// Lists all prazos of one payment condition as a DataTable, which is empty when the
        /// condition has none. Fill opens a closed connection itself.
        /// </summary>
        public DataTable getDataTable(int IdCondicaoPagamento)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao + " WHERE condicao_pagamento_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdCondicaoPagamento;
                try
                {
                    SqlDataAdapter adap = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    adap.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Same filter as getDataTable(int) but as a lazy sequence: the query runs on first
        /// enumeration, and the reader holds the shared connection until enumeration ends.
        /// </summary>
        public IEnumerable<CondicaoPagamentoPrazo> LocalizaPrazo(int IdCondicaoPagamento)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao + " WHERE condicao_pagamento_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdCondicaoPagamento;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CondicaoPagamentoPrazo
                        {
                            condicao_pagamento_prazo_id = reader.GetInt32(0),
                            condicao_pagamento_id = reader.GetInt32(1),
                            prazo = reader.GetInt32(2),

                        };
                    }
                }
            }
        }


        /// <summary>
        /// Counts the prazo rows of one payment condition. COUNT always yields one row, so a
        /// condition with no prazos gives 0, and one with prazos 30, 60 and 90 returns 3. The loop
        /// reads that single row. There is no try/catch here, so exceptions reach the caller
        /// unlogged.
        /// </summary>
        public int QuatidadeParcelas(int IdCondicaoPagamento)
        {
            int retorno = 0;
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = " SELECT COUNT(condicao_pagamento_prazo_id) as qtde " +
                                      "  FROM condicao_pagamento_prazo (NOLOCK) WHERE condicao_pagamento_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdCondicaoPagamento ;
                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while ( dr.Read())
                    {
                        retorno = dr.GetInt32(0);
                    }
                }
            }
            return retorno;
        }
        }
}
