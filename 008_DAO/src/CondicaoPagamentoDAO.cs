using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using POJOS;
using System.Data.SqlClient;
using System.Data;
using DB;



namespace DAO
{
    public class CondicaoPagamentoDAO : IDao<CondicaoPagamento>, IDisposable
    {
        /// <summary>
        /// Owned by the caller; Dispose below leaves it untouched.
        /// </summary>
        SqlConnection _connection;
        /// <summary>
        /// Column positions used by every reader here: 0 id, 1 nome_condicao_pagamento, 2
        /// data_cadastro, 3 usuario_cadastro_id, 4 data_ultima_alteracao, 5 usuario_alteracao_id.
        /// NOLOCK reads without shared locks.
        /// </summary>
        string sSqlPadrao = " SELECT  condicao_pagamento_id "+
         " ,          nome_condicao_pagamento  " +
         " ,         data_cadastro " +
         " ,         usuario_cadastro_id " +
         " ,         data_ultima_alteracao " +
         " ,         usuario_alteracao_id  "  +
         "    FROM condicao_pagamento (NOLOCK) ";
        public CondicaoPagamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public CondicaoPagamento InserirRegistro(CondicaoPagamento model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO condicao_pagamento(nome_condicao_pagamento "+
                     ",   usuario_cadastro_id) "+
                     " VALUES( @nome_condicao_pagamento,   @usuario_cadastro_id )"+
                     " SET @id = SCOPE_IDENTITY()";

                   
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@nome_condicao_pagamento", SqlDbType.NVarChar).Value = model.nome_condicao_pagamento;
              
                    // Integer output parameter, read back only after ExecuteNonQuery.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();


                    model.condicao_pagamento_id = Convert.ToInt32(command.Parameters["@id"].Value);


                }
            }
            catch (Exception ex)
            {
                // Logged through MsgErroException, then rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : CondicaoPagamentoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }


        /// <summary>
        /// Changes the name and alteration fields of the row with model.condicao_pagamento_id.
        /// data_ultima_alteracao and usuario_alteracao_id come from the model and must be set by
        /// the caller. No matching row means no change and no error.
        /// </summary>
        public void AtualizarRegistro(CondicaoPagamento model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE condicao_pagamento "+
                                           "  SET nome_condicao_pagamento = @nome_condicao_pagamento, "+
                              "     data_ultima_alteracao=@data_ultima_alteracao, "+
                              "     usuario_alteracao_id=@usuario_alteracao_id "+
                              "   WHERE condicao_pagamento_id = @condicao_pagamento_id";
                    command.Parameters.Add("@nome_condicao_pagamento", SqlDbType.NVarChar).Value = model.nome_condicao_pagamento;
               
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@condicao_pagamento_id", SqlDbType.Int).Value = model.condicao_pagamento_id;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CondicaoPagamentoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Empty: disposing this object does not close or dispose the shared connection.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// True only if at least one row was deleted; an unknown id returns false.
        /// </summary>
        public bool ExcluirRegistro(CondicaoPagamento model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM condicao_pagamento"+
                           " WHERE condicao_pagamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.condicao_pagamento_id;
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

        public List<CondicaoPagamento> ListaTodosRegistros(CondicaoPagamento model)
        {
            return TodosRegistros("").ToList();
        }

        /// <summary>
        /// Looks up by Keys[0] as the integer condicao_pagamento_id and returns null when no row
        /// exists; other keys are ignored.
        /// </summary>
        public CondicaoPagamento LocalizarRegistro(params object[] Keys)
        {
            CondicaoPagamento model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + 
                                         " WHERE condicao_pagamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new CondicaoPagamento();
                            // Read moves onto the first row; HasRows alone does not position the
                            // reader.
                            dr.Read();
                            model.condicao_pagamento_id = dr.GetInt32(0);
                            model.nome_condicao_pagamento = dr.GetString(1);
                            model.data_cadastro = !dr.IsDBNull(2) ? dr.GetDateTime(2) : (DateTime?)null;
                            model.usuario_cadastro_id = !dr.IsDBNull(3) ? dr.GetInt32(3) : 0;
                            model.data_ultima_alteracao= !dr.IsDBNull(4) ? dr.GetDateTime(4) : (DateTime?)null;
                            model.usuario_alteracao_id = !dr.IsDBNull(5) ? dr.GetInt32(5) : 0;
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
        /// Same mapping as LocalizarRegistro but filtered on the table's forma_pagamento_id column,
        /// which is not among the selected fields. When several conditions match, only the first
        /// row read is returned, and null when none does.
        /// </summary>
        public CondicaoPagamento LocalizarRegistroFormaPagamento(params object[] Keys)
        {
            CondicaoPagamento model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                         " WHERE forma_pagamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new CondicaoPagamento();
                            dr.Read();
                            model.condicao_pagamento_id = dr.GetInt32(0);
                            model.nome_condicao_pagamento = dr.GetString(1);
                            model.data_cadastro = !dr.IsDBNull(2) ? dr.GetDateTime(2) : (DateTime?)null;
                            model.usuario_cadastro_id = !dr.IsDBNull(3) ? dr.GetInt32(3) : 0;
                            model.data_ultima_alteracao = !dr.IsDBNull(4) ? dr.GetDateTime(4) : (DateTime?)null;
                            model.usuario_alteracao_id = !dr.IsDBNull(5) ? dr.GetInt32(5) : 0;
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
        /// Returns the row for one condition id as a DataTable whose column names come from
        /// sSqlPadrao; the table is empty when the id does not exist. Fill opens a closed
        /// connection itself.
        /// </summary>
        public DataTable getDataTable(int IdCondicaoPagamento)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao +" WHERE condicao_pagamento_id=@condicao_pagamento_id";
                command.Parameters.Add("@condicao_pagamento_id", SqlDbType.Int).Value = IdCondicaoPagamento;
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
        /// Executes any SQL text unchanged and returns its rows in a new DataTable.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;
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
        /// Lazy: the query runs on first enumeration, and the reader holds the connection until
        /// enumeration finishes. cWHERE is appended after the base SELECT unchanged, and an empty
        /// string returns every condition.
        /// </summary>
        public IEnumerable<CondicaoPagamento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else {
                    command.CommandText = sSqlPadrao + cWHERE ;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CondicaoPagamento
                        {
                           condicao_pagamento_id = reader.GetInt32(0),
                           nome_condicao_pagamento = reader.GetString(1),
                           data_cadastro = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null,
                           usuario_cadastro_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                           data_ultima_alteracao = !reader.IsDBNull(4) ? reader.GetDateTime(4) : (DateTime?)null,
                             usuario_alteracao_id= !reader.IsDBNull(5) ? reader.GetInt32(5) : 0,
                    
                       };
                    }
                }
            }
        }
    }
}
