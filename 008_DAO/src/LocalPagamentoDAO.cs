/*
 * Reads and writes rows of the local_pagamento table as LocalPagamento objects through the
 * IDao<LocalPagamento> contract, using a SqlConnection the caller supplies. Inserts let the
 * database generate the id and read it back with SCOPE_IDENTITY() in the same batch. No method
 * takes or attaches a transaction, and Dispose releases nothing, so the connection's lifetime
 * stays with the caller. Reads fill only the id and name fields, and most commands need the
 * connection already open.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
namespace DAO
{
    public class LocalPagamentoDAO : IDao<LocalPagamento>, IDisposable
    {
        private SqlConnection _connection;
        private string sSqlPadrao = " SELECT " +
                                        "local_pagamento_id ,  " +
                                       "nome_local_pagamento, " +
                                       "data_cadastro, " +
                                       "usuario_cadastro_id, " +
                                       "data_ultima_alteracao, " +                                       
                                       "usuario_alteracao_id" +
                                    " FROM local_pagamento ";


        public LocalPagamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Returns the same model with local_pagamento_id replaced by the new identity value; any
        /// id already on the model is ignored by the INSERT.
        /// </summary>
        public LocalPagamento InserirRegistro(LocalPagamento model)
        {
            try
            { 
                
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText =       "INSERT INTO local_pagamento" +
                                                "(" +
                                                "nome_local_pagamento, "+
                                                " usuario_cadastro_id " +                                
                                                ")" +
                                                " VALUES(" +                                                
                                                "@nome_local_pagamento,"+
                                                "@usuario_cadastro_id) " +
                                                "SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nome_local_pagamento", SqlDbType.NVarChar).Value = model.nome_local_pagamento;                        
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 types @id as Int, so the identity value read back is an
                    // int, which Convert.ToInt32 then unboxes.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    
                    command.ExecuteNonQuery();
                    model.local_pagamento_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
                
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Writes the name and alteration audit fields from the model into the row with the model's
        /// id. data_ultima_alteracao is taken from the model as is, and a missing row is not
        /// reported.
        /// </summary>
        public void AtualizarRegistro(LocalPagamento model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                        
                    command.CommandText = " UPDATE local_pagamento " +
                                        " SET nome_local_pagamento = @nome_local_pagamento, "+                                             
                                        "      data_ultima_alteracao=@data_ultima_alteracao,"+
                                        "      usuario_alteracao_id=@usuario_alteracao_id " +                                
                                        " WHERE local_pagamento_id = @local_pagamento_id";

                    command.Parameters.Add("@nome_local_pagamento", SqlDbType.NVarChar).Value = model.nome_local_pagamento;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@local_pagamento_id", SqlDbType.Int).Value = model.local_pagamento_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Empty, so wrapping this DAO in a using block leaves the connection open.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when a row was deleted and false when no row had the model's id.
        /// </summary>
        public bool ExcluirRegistro(LocalPagamento model)
        {
            bool flag = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM local_pagamento " +
                                            " WHERE local_pagamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.local_pagamento_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return flag;
        }

        public List<LocalPagamento> ListaTodosRegistros(LocalPagamento model)
        {
            return new List<LocalPagamento>(TodosRegistros(""));
        }

        /// <summary>
        /// Keys[0] must be the id, and an empty array throws before querying. Returns null when
        /// nothing matches; otherwise only id and name are filled.
        /// </summary>
        public LocalPagamento LocalizarRegistro(params object[] Keys)
        {
            LocalPagamento obj = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao +
                                      " WHERE local_pagamento_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr.HasRows)
                        {
                            obj = new LocalPagamento();

                            rdr.Read();
                            obj.local_pagamento_id = rdr.GetInt32(0);
                            obj.nome_local_pagamento = rdr.GetString(1);
                            
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return obj;
        }

        /// <summary>
        /// Runs the SQL text unchanged into a new DataTable. Fill opens a closed connection and
        /// closes it again afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            
            using (SqlCommand cmd = this._connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter rdr = new SqlDataAdapter(cmd);
                    DataTable ds = new DataTable();
                    rdr.Fill(ds);

                    return ds;

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            
        }

        /// <summary>
        /// This is a lazy iterator: the query runs only when enumeration starts. The open reader
        /// holds the connection until enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<LocalPagamento> TodosRegistros(string cWHERE) 
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE goes in as raw SQL; for example, "WHERE local_pagamento_id > 5" yields
                // "... FROM local_pagamento WHERE local_pagamento_id > 5", and null behaves like
                // an empty string.
                if(cWHERE == "" )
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
                        yield return
                            new LocalPagamento
                            {
                                local_pagamento_id = reader.GetInt32(0),                                
                                nome_local_pagamento = reader.GetString(1),        
                                
                            };
                    }
                }
            }
        }     
         
    }
}
