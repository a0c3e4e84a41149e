using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;


namespace DAO
{
    public class NfSaidaItensProducaoDAO
    {
        /// <summary>
        /// Used by every command; it must be open before any method is called and is never closed
        /// here.
        /// </summary>
        SqlConnection _connection;
        string sSqlPadrao = @"SELECT nf_saida_itens_producao_id
                                           ,nf_saida_itens_id  
                                           ,produto_id  
                                           ,quantidade  
                                           ,consolida_estoque  
                                           ,local_estoque_Id
                                       FROM nf_saida_itens_producao (NOLOCK) ";

        public NfSaidaItensProducaoDAO (SqlConnection connection)
        {
            _connection = connection;
        }
        public NfSaidaItensProducao InserirRegistro(NfSaidaItensProducao model, SqlTransaction Tran)
        {


            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;


                    command.CommandText = "INSERT INTO nf_saida_itens_producao(nf_saida_itens_id,produto_id, quantidade, consolida_estoque,local_estoque_Id)  VALUES(@nf_saida_itens_id,@produto_id,@quantidade,@consolida_estoque,@local_estoque_Id); SET @id = SCOPE_IDENTITY()";


                    // SqlClient binds parameters by name, so the order in which they are added
                    // need not match their order in the SQL text.
                    command.Parameters.Add("@local_estoque_Id", System.Data.SqlDbType.Int).Value = model.local_estoque_Id;
                    command.Parameters.Add("@nf_saida_itens_id", System.Data.SqlDbType.Int).Value = model.nf_saida_itens_id;
                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@consolida_estoque", System.Data.SqlDbType.NVarChar).Value = model.consolida_estoque;
                    // The 0 passed to AddWithValue types the output as Int. Its value is read with
                    // Convert.ToInt32 once the command has run.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;


                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                    model.nf_saida_itens_producao_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }



            }
            catch (Exception ex)
            {
                // The label and error message go to MsgErroException.GeraMsgException, and then
                // the exception is rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : nf_saida_itens_producaoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }


            return model;
        }

        /// <summary>
        /// Overwrites produto_id, quantidade, consolida_estoque and local_estoque_Id of the row
        /// matched by nf_saida_itens_producao_id. nf_saida_itens_id is not in the SET list, so an
        /// update never moves the row to another item. Nothing is returned, so an id that matches
        /// no row passes silently.
        /// </summary>
        public void AtualizarRegistro(NfSaidaItensProducao model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;


                    command.CommandText = @" UPDATE nf_saida_itens_producao
                                                     SET 
                                                          produto_id = @produto_id,
                                                          quantidade=@quantidade,   
                                                          consolida_estoque=@consolida_estoque,  
                                                          local_estoque_Id=@local_estoque_Id  
                                                   WHERE nf_saida_itens_producao_id = @nf_saida_itens_producao_id";

                    command.Parameters.Add("@nf_saida_itens_id", System.Data.SqlDbType.Int).Value = model.nf_saida_itens_id;
                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@consolida_estoque", System.Data.SqlDbType.NVarChar).Value = model.consolida_estoque;
                    command.Parameters.Add("@local_estoque_Id", System.Data.SqlDbType.Int).Value = model.local_estoque_Id;
                    command.Parameters.Add("@nf_saida_itens_producao_id", System.Data.SqlDbType.Int).Value = model.nf_saida_itens_producao_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();

                }

            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : nf_saida_itens_producaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Deletes by model.nf_saida_itens_producao_id alone and ignores every other field. It
        /// returns true when a row was removed and false when the id was not found.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaItensProducao model, SqlTransaction Tran)
        {


            bool Resultado = false;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM nf_saida_itens_producao WHERE nf_saida_itens_producao_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.nf_saida_itens_producao_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    if (command.ExecuteNonQuery() > 0)
                    {
                        Resultado = true;
                    }


                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Resultado;


        }

        /// <summary>
        /// Only Keys[0] is used, bound as an Int, so calling with no keys throws
        /// IndexOutOfRangeException. It returns null when no row matches and the first row read
        /// otherwise.
        /// </summary>
        public NfSaidaItensProducao LocalizarRegistro(params object[] Keys)
        {


            NfSaidaItensProducao model = null;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;


                    command.CommandText = sSqlPadrao + " WHERE nf_saida_itens_producao_id=@Id";


                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        // HasRows is checked before the single Read, so a missing id leaves model
                        // null instead of yielding an empty object.
                        if (reader.HasRows)
                        {
                            model = new NfSaidaItensProducao();
                            reader.Read();

                            model.nf_saida_itens_producao_id = reader.GetInt32(0);
                            model.nf_saida_itens_id = reader.GetInt32(1);
                            model.produto_id = reader.GetInt32(2);
                            model.quantidade = reader.GetDecimal(3);
                            // consolida_estoque is read with no DBNull check, while a NULL
                            // local_estoque_Id becomes 0.
                            model.consolida_estoque = reader.GetString(4);
                            model.local_estoque_Id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5);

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
        /// cWHERE is appended verbatim after the base SELECT, so it must carry its own WHERE
        /// keyword, e.g. "WHERE nf_saida_itens_id = 10". An empty string lists the whole table, and
        /// so does null, since concatenating null adds nothing. The query runs on the first
        /// MoveNext, not at the call, and the open reader holds the connection until enumeration
        /// ends. Materialise the results, e.g. with ToList, before running another command on the
        /// same connection.
        /// </summary>
        public IEnumerable<NfSaidaItensProducao> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = System.Data.CommandType.Text;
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
                        // Each row is yielded as soon as it is read, so callers handle results
                        // while later rows are still on the server.
                        yield return new NfSaidaItensProducao()
                        {
                            nf_saida_itens_producao_id = reader.GetInt32(0),
                            nf_saida_itens_id = reader.GetInt32(1),
                            produto_id = reader.GetInt32(2),
                            quantidade = reader.GetDecimal(3),
                            consolida_estoque = reader.GetString(4),
                            local_estoque_Id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5)

                        };
                    }

                }


            }


        }

        public IEnumerable<NfSaidaItensProducao> ListarPorIdProdudo(string cWHERE)
        {

            string sSqlPadrao = @"SELECT a.nf_saida_itens_producao_id
                                           ,a.nf_saida_itens_id  
                                           ,a.produto_id  
                                           ,a.quantidade  
                                           ,a.consolida_estoque  
                                           ,a.local_estoque_Id
                                           ,c.nf_saida_id
                                       FROM nf_saida_itens_producao a (NOLOCK) 
                                        INNER JOIN nf_saida_itens b (NOLOCK) on a.nf_saida_itens_id = b.nf_saida_itens_id                         
                                        INNER JOIN nf_saida c (NOLOCK) on b.nf_saida_id = c.nf_saida_id " ;

           using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = System.Data.CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE ;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new NfSaidaItensProducao()
                        {
                            nf_saida_itens_producao_id = reader.GetInt32(0),
                            nf_saida_itens_id = reader.GetInt32(1),
                            produto_id = reader.GetInt32(2),
                            quantidade = reader.GetDecimal(3),
                            consolida_estoque = reader.GetString(4),
                            local_estoque_Id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5),
                            nf_saida_id = reader.IsDBNull(6) ? 0 : reader.GetInt32(6)
                        };
                    }

                }


            }


        }



    }
}
