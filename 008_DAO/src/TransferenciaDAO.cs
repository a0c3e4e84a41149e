using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using POJOS;
using System.Data;

namespace DAO
{
      /// <summary>
      /// Holds no state between calls besides the connection reference, so one instance can serve
      /// any number of calls in sequence on the same connection.
      /// </summary>
      public class TransferenciaDAO : IDao<Transferencia>, IDisposable
        {
            //Objeto de conexão
            private SqlConnection _connection;
            //variavel de string padrão
            private string sSqlPadrao = "SELECT transferencia_id" +
                                         "         ,data_transferencia" +
                                         "        ,empresa_origem" +
                                         "        ,empresa_destino" +
                                         "        ,local_estoque_origem" +
                                         "        ,local_estoque_destino" +
                                         "        ,status_transferencia" +
                                         "        ,usuario_cadastro_id " +
                                         "    FROM transferencia (NOLOCK) ";

            /// <summary>
            /// Only stores the reference. The connection is neither opened nor checked here, so a
            /// null connection surfaces later, when a method first calls CreateCommand on it.
            /// </summary>
            public TransferenciaDAO (SqlConnection connection)
            {
                //construtor
                _connection = connection;
            }

            /// <summary>
            /// Inserts the header and writes the generated key into model.transferencia_id, then
            /// returns that same instance rather than a copy. usuario_cadastro_id is written only
            /// by this statement, because neither update statement below sets it. On any failure
            /// the message goes to MsgErroException.GeraMsgException and the exception is thrown
            /// again, so transferencia_id keeps whatever value it had before the call.
            /// </summary>
            public Transferencia InserirRegistro(Transferencia model)
            {
                try
                {
                    //instanciando objeto de acesso a comandos do banco de dadaos
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        //configurar o tipo de comando 
                        command.CommandType = CommandType.Text;
                        //informar o texto do comando sql
                        command.CommandText = "INSERT INTO transferencia(data_transferencia," +
                                                                       "empresa_origem," +
                                                                       "empresa_destino," +
                                                                       "local_estoque_origem," +
                                                                       "local_estoque_destino," +
                                                                       "status_transferencia," +
                                                                       "usuario_cadastro_id " +
                                               ")  VALUES(" +
                                               "@data_transferencia," +
                                               "@empresa_origem," +
                                               "@empresa_destino," +
                                               "@local_estoque_origem," +
                                               "@local_estoque_destino," +
                                               "@status_transferencia," +
                                               "@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";
                        //Adicionando Parametros 

                        
                        command.Parameters.Add("@data_transferencia", SqlDbType.DateTime).Value = model.data_transferencia;
                        // Ids are sent as SQL int and the status as nvarchar with no explicit
                        // size, so SqlClient takes the size from the length of the status string.
                        command.Parameters.Add("@empresa_origem", SqlDbType.Int).Value = model.empresa_origem_id;
                        command.Parameters.Add("@empresa_destino", SqlDbType.Int).Value = model.empresa_destino_id;
                        command.Parameters.Add("@local_estoque_origem", SqlDbType.Int).Value = model.local_estoque_origem_id;
                        command.Parameters.Add("@local_estoque_destino", SqlDbType.Int).Value = model.local_estoque_destino_id;
                        command.Parameters.Add("@status_transferencia", SqlDbType.NVarChar).Value = model.status_transferencia;
                        command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                        //parametro out , parametro de resposta do idantity
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                        // The INSERT and SET @id = SCOPE_IDENTITY() run as one batch in the same
                        // scope, so @id receives the key generated by this insert and not one
                        // generated by a trigger. @id was added with AddWithValue(0), which types
                        // it as int, so SQL Server converts the identity to int on output.
                        command.ExecuteNonQuery();
                        // Reads the output value only after ExecuteNonQuery has finished. For
                        // example, a new row that gets identity 42 leaves model.transferencia_id =
                        // 42.
                        model.transferencia_id = Convert.ToInt32(command.Parameters["@id"].Value);

                    }


                }

                catch (Exception e)
                {
                    //Capturando o erro gerado e apresentando a msg
                    MsgErroException.GeraMsgException("Metodo : CargoDAO.InsereRegistro\n Erro :" + e.Message);
                    //jogando erro para cima
                    throw e;

                }


                //retorno do objeto 
                return model;
            }
            /// <summary>
            /// Overwrites the date, both companies, both stock locations and the status of the row
            /// whose transferencia_id matches the model. usuario_cadastro_id is left as stored. If
            /// no row has that id, the statement affects zero rows and the method returns normally,
            /// because the count from ExecuteNonQuery is discarded.
            /// </summary>
            public void AtualizarRegistro(Transferencia model)
            {
            //metodo de atualizar registro
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    //definindo o tipo de comando passado para o banco de dados = Text , sql ou stored procedure
                    command.CommandType = CommandType.Text;

                    //informando o comando em si 
                    command.CommandText = " UPDATE transferencia SET data_transferencia = @data_transferencia," +
                                          "   empresa_origem=@empresa_origem," +
                                          "  empresa_destino=@empresa_destino," +
                                          "  local_estoque_origem=@local_estoque_origem," +
                                          "  local_estoque_destino=@local_estoque_destino," +
                                          "  status_transferencia=@status_transferencia" +
                                          "   WHERE transferencia_id = @transferencia_id";

                    // All six values are taken from the model as they are, so every listed column
                    // is rewritten even when only one field was changed; a model edited after
                    // LocalizarRegistro writes its other loaded values back unchanged.
                    command.Parameters.Add("@data_transferencia", SqlDbType.DateTime).Value = model.data_transferencia;
                    command.Parameters.Add("@empresa_origem", SqlDbType.Int).Value = model.empresa_origem_id;
                    command.Parameters.Add("@empresa_destino", SqlDbType.Int).Value = model.empresa_destino_id;
                    command.Parameters.Add("@local_estoque_origem", SqlDbType.Int).Value = model.local_estoque_origem_id;
                    command.Parameters.Add("@local_estoque_destino", SqlDbType.Int).Value = model.local_estoque_destino_id;
                    command.Parameters.Add("@status_transferencia", SqlDbType.NVarChar).Value = model.status_transferencia;
                    command.Parameters.Add("@transferencia_id", SqlDbType.Int).Value = model.transferencia_id;
                    command.ExecuteNonQuery();

                }

            }
            catch (Exception e)
            {

                //capturando erro caso aconteça
                MsgErroException.GeraMsgException("Metodo : CargoDAO.AtualizarRegistro\n Erro :" + e.Message);
                //jogando erro para cima
                throw e;
            }
        }

        /// <summary>
        /// Changes only status_transferencia and leaves every other column alone. When Tran is
        /// given, the update commits or rolls back together with the rest of that transaction. When
        /// Tran is null, the update runs by itself and takes effect at once.
        /// </summary>
        public void AtualizarStatus(Transferencia model ,SqlTransaction Tran)
        {
            //metodo de atualizar registro
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    //definindo o tipo de comando passado para o banco de dados = Text , sql ou stored procedure
                    command.CommandType = CommandType.Text;

                    //informando o comando em si 
                    command.CommandText = " UPDATE transferencia SET status_transferencia=@status_transferencia" +
                        "     WHERE transferencia_id = @transferencia_id";

                    
                    command.Parameters.Add("@status_transferencia", SqlDbType.NVarChar).Value = model.status_transferencia;
                    command.Parameters.Add("@transferencia_id", SqlDbType.Int).Value = model.transferencia_id;

                    // SqlClient refuses to run a command on a connection that has a pending local
                    // transaction unless the command carries that transaction. A caller who began
                    // one with BeginTransaction on this connection must therefore pass it here
                    // instead of null.
                    if(Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();

                }

            }
            catch (Exception e)
            {

                //capturando erro caso aconteça
                MsgErroException.GeraMsgException("Metodo : CargoDAO.AtualizarRegistro\n Erro :" + e.Message);
                //jogando erro para cima
                throw e;
            }
        }

        /// <summary>
        /// Does nothing, so a using block around this DAO releases no database resources. The
        /// connection from the constructor stays open and remains the caller's to close.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by model.transferencia_id and reads no other field of the model. Returns true
        /// when at least one row was removed and false when no row had that id, so deleting the
        /// same id twice gives true and then false. Errors are rethrown without passing through
        /// MsgErroException.
        /// </summary>
        public bool ExcluirRegistro(Transferencia model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    //informando o comando em si 
                    command.CommandText = "DELETE FROM transferencia WHERE transferencia_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.transferencia_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        //operacao de excluir bem sucedida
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

        public List<Transferencia> ListaTodosRegistros(Transferencia model)
        {
            return new List<Transferencia>(TodosRegistros(""));
        }

        public Transferencia LocalizarRegistro(params object[] Keys)
        {
            Transferencia model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE transferencia_id=@Id";
                    // The key arrives as object and is typed as int only by this parameter, so it
                    // must be convertible to int when the command runs.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //o codigo  e unico
                        if (reader.HasRows)
                        {
                            //instanciar o objeto de retorno
                            model = new Transferencia();
                            //avanca o cursos para carregar os registros do banco
                            reader.Read();

                            //atribuindo os dados do banco para a model de retorno c#
                            model.transferencia_id = reader.GetInt32(0);
                            // GetDateTime, GetInt32 and GetString throw on a NULL column, so each
                            // of these columns must hold a value in the row being read.
                            model.data_transferencia = reader.GetDateTime(1);
                            model.empresa_origem_id = reader.GetInt32(2);
                            model.empresa_destino_id = reader.GetInt32(3);
                            model.local_estoque_origem_id = reader.GetInt32(4);
                            model. local_estoque_destino_id = reader.GetInt32(5);
                            model.status_transferencia = reader.GetString(6);

                        }
                    }

                }
            }
            catch (Exception e)
            {

                throw e;
            }
            //retorno do registro localizado

            return model;


        }

        
        /// <summary>
        /// Runs the caller's complete SQL text and maps each row by position: int transfer id,
        /// datetime, int company, int stock location, EAN string, product name string and decimal
        /// quantity. No database work happens until the caller's first MoveNext. The command and
        /// reader stay open until enumeration finishes or the enumerator is disposed. There is no
        /// try/catch, so errors reach the caller directly while it enumerates.
        /// </summary>
        public IEnumerable<TransferenciaItens> RelTransferencias(string cSQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = cSQL;

                // While this reader is open, the connection cannot run another command unless
                // multiple active result sets are enabled. The sequence therefore has to be
                // finished or copied into a list before this DAO is used again.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new TransferenciaItens
                        {
                            transferencia_id = reader.GetInt32(0),
                            data_cadastro = reader.GetDateTime(1),
                            empresa_id = reader.GetInt32(2),
                            local_estoque_id = reader.GetInt32(3),
                            EAN = reader.GetString(4),
                            nome_produto = reader.GetString(5),
                            quantidade = reader.GetDecimal(6)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Appends cWHERE directly to sSqlPadrao, which ends with a space, so the argument must be
        /// a complete clause. For example, "WHERE status_transferencia = 'A'" produces "... FROM
        /// transferencia (NOLOCK) WHERE status_transferencia = 'A'". Rows are streamed lazily and
        /// mapped with the same positions as LocalizarRegistro.
        /// </summary>
        public IEnumerable<Transferencia> TodosRegistros(string cWHERE)
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // An empty string takes this branch. A null cWHERE takes the else branch
                    // instead, but concatenating null leaves sSqlPadrao unchanged, so null also
                    // means no filter.
                    if (cWHERE == "")
                    {
                        //passando o comando passado pela a variavel de inicialização ou sobrecarga
                        command.CommandText = sSqlPadrao;
                    }
                    else
                    {
                        //passando o comando passado pela a variavel de inicialização ou sobrecarga
                        command.CommandText = sSqlPadrao + cWHERE;
                
                    }
                

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {

                            //retorno de cara registro por varial dentro da funcao
                            //recurso do IENUMERATOR
                            yield return new Transferencia
                            {

                            //atribuindo os dados do banco para a model de retorno c#
                            transferencia_id = reader.GetInt32(0),
                            data_transferencia = reader.GetDateTime(1),                           
                            empresa_origem_id = reader.GetInt32(2),
                            empresa_destino_id = reader.GetInt32(3),
                            local_estoque_origem_id = reader.GetInt32(4),
                            local_estoque_destino_id = reader.GetInt32(5),
                            status_transferencia = reader.GetString(6)

                        };

                        }

                    }


                }


            }

        }
    }
