using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;
using System.Data;

namespace DAO
{
    public class TransferenciaItensDAO : IDao<TransferenciaItens>, IDisposable
    {
        //Objeto de conexão
        private SqlConnection _connection;
        //variavel de string padrão
        private string sSqlPadrao = "SELECT transferencia_itens_id" +
                                     "   ,transferencia_id" +
                                     "   , produto_id" +
                                     "  ,quantidade " +
                                     "    FROM transferencia_itens (NOLOCK) ";

        /// <summary>
        /// Only stores the connection reference. It is neither opened nor checked, so a null
        /// connection fails at the first CreateCommand call.
        /// </summary>
        public TransferenciaItensDAO (SqlConnection connection)
        {
            //construtor
            _connection = connection;
        }

        /// <summary>
        /// Inserts one line, writes the generated key into model.transferencia_itens_id and returns
        /// that same instance. The line is tied to its header only through model.transferencia_id,
        /// so that property must already hold the header's key, for example the one set by
        /// TransferenciaDAO.InserirRegistro. On failure the message goes to
        /// MsgErroException.GeraMsgException and the exception is thrown again.
        /// </summary>
        public TransferenciaItens InserirRegistro(TransferenciaItens model)
        {
            try
            {
                //instanciando objeto de acesso a comandos do banco de dadaos
                using (SqlCommand command = _connection.CreateCommand())
                {
                    //configurar o tipo de comando 
                    command.CommandType = CommandType.Text;
                    //informar o texto do comando sql
                    command.CommandText = "INSERT INTO transferencia_itens(transferencia_id,produto_id,quantidade, data_validade)  VALUES(@transferencia_id,@produto_id,@quantidade, @data_validade); SET @id = SCOPE_IDENTITY()";
                    //Adicionando Parametros                        
                    command.Parameters.Add("@transferencia_id", SqlDbType.Int).Value = model.transferencia_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    // data_validade is optional. A null value is sent as DBNull.Value because
                    // SqlClient treats a parameter whose Value is null as not supplied, and the
                    // batch would then fail for the missing @data_validade.
                    if (model.data_validade != null)
                    {
                        command.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;
                    }
                    else
                    {
                        command.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    //parametro out , parametro de resposta do idantity
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // The INSERT and SET @id = SCOPE_IDENTITY() run in one batch and scope, so @id
                    // gets this row's identity, already typed int because it was added with the
                    // value 0.
                    command.ExecuteNonQuery();

                    // For example, a new line that gets identity 310 leaves
                    // model.transferencia_itens_id = 310. If the command fails, this line is never
                    // reached and the model keeps its old key.
                    model.transferencia_itens_id = Convert.ToInt32(command.Parameters["@id"].Value);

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
        /// Rewrites every column of the line whose transferencia_itens_id matches. This includes
        /// moving the line to another header through transferencia_id, and storing NULL in
        /// data_validade when the model value is null. When no row matches, nothing is reported,
        /// because the affected-row count is discarded.
        /// </summary>
        public void AtualizarRegistro(TransferenciaItens model)
        {
            //metodo de atualizar registro
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    //definindo o tipo de comando passado para o banco de dados = Text , sql ou stored procedure
                    command.CommandType = CommandType.Text;

                    //informando o comando em si 
                    command.CommandText = " UPDATE transferencia_itens SET quantidade = @quantidade,   produto_id=@produto_id,  transferencia_id=@transferencia_id,  data_validade=@data_validade   WHERE transferencia_itens_id = @transferencia_itens_id";

                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@transferencia_id", SqlDbType.Int).Value = model.transferencia_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    // Uses the same null handling as the insert, so a null date stores NULL
                    // instead of leaving @data_validade unsupplied.
                    if (model.data_validade != null)
                    {
                        command.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;
                    }
                    else
                    {
                        command.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    command.Parameters.Add("@transferencia_itens_id", SqlDbType.Int).Value = model.transferencia_itens_id;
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
        /// Does nothing. The connection passed to the constructor stays open and remains the
        /// caller's to close.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes one line by transferencia_itens_id and leaves its header row in transferencia as
        /// it is. Returns true when a row was removed and false when the id no longer exists.
        /// Errors are rethrown without a call to MsgErroException.
        /// </summary>
        public bool ExcluirRegistro(TransferenciaItens model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    //informando o comando em si 
                    command.CommandText = "DELETE FROM transferencia_itens WHERE transferencia_itens_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.transferencia_itens_id;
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

        public List<TransferenciaItens> ListaTodosRegistros(TransferenciaItens model)
        {
            return new List<TransferenciaItens>(TodosRegistros(""));
        }

        /// <summary>
        /// Treats Keys[0] as the transferencia_itens_id; an empty array throws
        /// IndexOutOfRangeException, which is rethrown. Returns null when nothing matches. Only the
        /// four columns of sSqlPadrao are filled, and data_validade is not in that SELECT, so the
        /// returned object does not carry the stored expiry date.
        /// </summary>
        public TransferenciaItens LocalizarRegistro(params object[] Keys)
        {
            TransferenciaItens model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE transferencia_itens_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //o codigo  e unico
                        if (reader.HasRows)
                        {
                            //instanciar o objeto de retorno
                            model = new TransferenciaItens();
                            //avanca o cursos para carregar os registros do banco
                            reader.Read();

                            //atribuindo os dados do banco para a model de retorno c#
                            model.transferencia_itens_id = reader.GetInt32(0);
                            model.transferencia_id = reader.GetInt32(1);
                            model.produto_id = reader.GetInt32(2);
                            // GetDecimal needs quantidade to be a non-null decimal or numeric
                            // column; any other column type throws InvalidCastException.
                            model.quantidade = reader.GetDecimal(3);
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
        /// Sums the quantities of every line for ProdutoId whose header has status_transferencia
        /// 'A' and whose origin stock location is localEstoque. For example, lines of 3.5 and 2 on
        /// two such headers give 5.5. Inside this method, sSqlPadrao means the local string
        /// declared above, not the field that holds the item SELECT.
        /// </summary>
        public decimal RetornaQuantidadelancada(int ProdutoId, int localEstoque)
        {
            //variavel de string padrão
            string sSqlPadrao = " select sum(ti.quantidade) from transferencia_itens (nolock) ti" +
                                " inner join transferencia(nolock) t on(ti.transferencia_id = t.transferencia_id)" +
                                " where t.status_transferencia = 'A' ";
            
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // The fixed text ends with the status filter and a trailing space, so the
                    // product and origin-location conditions are joined to it with AND.
                    command.CommandText = sSqlPadrao + " AND ti.produto_id = @Id AND t.local_estoque_origem = @LocalEstoque";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = ProdutoId;
                    command.Parameters.Add("@LocalEstoque", SqlDbType.Int).Value = localEstoque;
                    // An aggregate without GROUP BY returns one row even when no line matches, so
                    // HasRows is true and SUM gives NULL. The IsDBNull check turns that NULL into
                    // 0. Returning from inside the using blocks still disposes the reader and the
                    // command.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //o codigo  e unico
                        if (reader.HasRows)
                        {
                            //avanca o cursos para carregar os registros do banco
                            reader.Read();

                            //atribuindo os dados do banco para a model de retorno c#
                            return reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }

                }
            }
            catch (Exception e)
            {

                throw e;
            }
            //retorno do registro localizado

            return 0;


        }

        /// <summary>
        /// Lists lines of product idProduto that arrive at stock location local_estoqueid, meaning
        /// the header's local_estoque_destino, on DataInicial. Each line is priced through the
        /// produto_custo row of empresaId. The date test is equality on the full datetime, so the
        /// time of day must match as well as the day. The inner join drops lines that have no cost
        /// row for the company and repeats lines that have several.
        /// </summary>
        public IEnumerable <TransferenciaItens> ListarTransferenciasItens_entrada(int empresaId, int local_estoqueid, int idProduto, DateTime DataInicial)
        {

            //variavel de string padrão
            string ssqlpadrao = "SELECT a.produto_id, a.quantidade, pc.custo_liquido, b.data_transferencia, b.transferencia_id " +
                                                            "from transferencia_itens (nolock)  a  " +
                                                            "INNER JOIN transferencia (nolock) b on a.transferencia_id = b.transferencia_id  " +
                                                            "INNER JOIN produto_custo (nolock) pc on a.produto_id = pc.produto_id  " +
                                                            "WHERE pc.empresa_id = @IdEmpresa and b.data_transferencia =  @DataInicial and  " +
                                                            "b.local_estoque_destino=@IdLocalEstoque and a.produto_id=@IdProduto";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = ssqlpadrao;


                //adicionando os parametros que serao passados pelo metodo no comando acima
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@IdLocalEstoque", SqlDbType.Int).Value = local_estoqueid;
                command.Parameters.Add("@idProduto", SqlDbType.Int).Value = idProduto;
                // The same four parameters are shared with the saida variant, and only the
                // location column in the WHERE text differs between the two.
                command.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = DataInicial;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // custo_liquido goes into preco_custo and the header's data_transferencia into
                    // data_cadastro. A NULL quantity, cost or transfer id becomes 0 and a NULL
                    // date becomes null. produto_id is read with no NULL check.
                    while (reader.Read())
                    {

                        //retorno de cara registro por varial dentro da funcao
                        //recurso do IENUMERATOR
                        yield return new TransferenciaItens
                        {
                            //atribuindo os dados do banco para a model de retorno c#
                            produto_id = reader.GetInt32(0),
                            quantidade = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1),
                            preco_custo = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                            data_cadastro = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            transferencia_id = reader.IsDBNull(4) ? 0 : reader.GetInt32(4)
                        };

                    }

                }


            }
        }

        /// <summary>
        /// Works like the entrada query but filters on local_estoque_origem instead of
        /// local_estoque_destino, so it lists lines of the product leaving the location on
        /// DataInicial. The exact-date rule, the cost join on empresaId and the mapping are the
        /// same.
        /// </summary>
        public IEnumerable<TransferenciaItens> ListarTransferenciasItens_saida(int empresaId, int local_estoqueid, int idProduto, DateTime DataInicial)
        {

            //variavel de string padrão
            string ssqlpadrao = "SELECT a.produto_id, a.quantidade, pc.custo_liquido, b.data_transferencia, b.transferencia_id " +
                                                            "from transferencia_itens (nolock)  a  " +
                                                            "INNER JOIN transferencia(nolock) b on a.transferencia_id = b.transferencia_id  " +
                                                            "INNER JOIN produto_custo(nolock) pc on a.produto_id = pc.produto_id  " +
                                                            "WHERE pc.empresa_id =  @IdEmpresa and b.data_transferencia =  @DataInicial and  " +
                                                            "b.local_estoque_origem=@IdLocalEstoque and a.produto_id=@IdProduto";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = ssqlpadrao;

                //adicionando os parametros que serao passados pelo metodo no comando acima
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@IdLocalEstoque", SqlDbType.Int).Value = local_estoqueid;
                command.Parameters.Add("@idProduto", SqlDbType.Int).Value = idProduto;
                command.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = DataInicial;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        //retorno de cara registro por varial dentro da funcao
                        //recurso do IENUMERATOR
                        yield return new TransferenciaItens
                        {
                            //atribuindo os dados do banco para a model de retorno c#
                            produto_id = reader.GetInt32(0),
                            quantidade = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1),
                            preco_custo = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                            data_cadastro = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            transferencia_id = reader.IsDBNull(4) ? 0 : reader.GetInt32(4)
                        };

                    }

                }


            }
        }

        public IEnumerable <TransferenciaItens > ListarTransferenciasItens_saida_todas(int idEmpresa, DateTime DataInicial)
        {

            //variavel de string padrão
            string ssqlpadrao = "SELECT a.produto_id, a.quantidade, pc.custo_liquido, b.data_transferencia, b.transferencia_id, b.local_estoque_origem " +
                                                            "from transferencia_itens (nolock)  a  " +
                                                            "INNER JOIN transferencia(nolock) b on a.transferencia_id = b.transferencia_id  " +
                                                            "INNER JOIN produto_custo(nolock) pc on a.produto_id = pc.produto_id  " +
                                                            "WHERE b.data_transferencia =  @DataInicial and  " +
                                                            "b.empresa_origem=@idEmpresa and  " +
                                                            "pc.empresa_id=@idEmpresa  ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = ssqlpadrao;

                //adicionando os parametros que serao passados pelo metodo no comando acima
                command.Parameters.Add("@idEmpresa", SqlDbType.Int).Value = idEmpresa;
                command.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = DataInicial;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // local_estoque_id receives the origin location of each line's header, and a
                    // NULL there becomes 0.
                    while (reader.Read())
                    {

                        //retorno de cara registro por varial dentro da funcao
                        //recurso do IENUMERATOR
                        yield return new TransferenciaItens
                        {
                            //atribuindo os dados do banco para a model de retorno c#
                            produto_id = reader.GetInt32(0),
                            quantidade = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1),
                            preco_custo = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                            data_cadastro = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            transferencia_id = reader.IsDBNull(4) ? 0 : reader.GetInt32(4),
                            local_estoque_id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5)
                        };

                    }

                }


            }
        }

        public IEnumerable <TransferenciaItens> ListarTransferenciasItens_entrada_todas(int idEmpresa, DateTime DataInicial)
        {

            //variavel de string padrão
            string ssqlpadrao = "SELECT a.produto_id, a.quantidade, pc.custo_liquido, b.data_transferencia, b.transferencia_id," +
                                                           "  b.local_estoque_destino " +
                                        "from transferencia_itens (nolock)  a  " +                                       "INNER JOIN transferencia(nolock) b on a.transferencia_id = b.transferencia_id  " +                                        "INNER JOIN produto_custo(nolock) pc on a.produto_id = pc.produto_id  " +
                                        "WHERE b.data_transferencia =  @DataInicial and  " +
                                        "b.empresa_destino=@idEmpresa and  " +
                                        "pc.empresa_id=@idEmpresa ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = ssqlpadrao;

                //adicionando os parametros que serao passados pelo metodo no comando acima
                command.Parameters.Add("@idEmpresa", SqlDbType.Int).Value = idEmpresa;
                command.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = DataInicial;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // local_estoque_id here holds local_estoque_destino, the opposite end from the
                    // saida_todas version, although both versions write to the same property.
                    while (reader.Read())
                    {

                        //retorno de cara registro por varial dentro da funcao
                        //recurso do IENUMERATOR
                        yield return new TransferenciaItens
                        {
                            //atribuindo os dados do banco para a model de retorno c#
                            produto_id = reader.GetInt32(0),
                            quantidade = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1),
                            preco_custo = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                            data_cadastro = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            transferencia_id = reader.IsDBNull(4) ? 0 : reader.GetInt32(4),
                            local_estoque_id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5)
                        };

                    }

                }


            }
        }

        /// <summary>
        /// Appends cWHERE unchanged to sSqlPadrao, so the argument must be a complete clause. For
        /// example, "WHERE transferencia_id = 7" lists the lines of one header with "... FROM
        /// transferencia_itens (NOLOCK) WHERE transferencia_id = 7". Rows are streamed with the
        /// same four positions used by LocalizarRegistro.
        /// </summary>
        public IEnumerable<TransferenciaItens> TodosRegistros(string cWHERE)
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // A null cWHERE goes to the else branch, where concatenating null leaves
                    // sSqlPadrao unchanged, so null behaves like the empty string.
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
                

                    // The query executes only on the caller's first MoveNext. From then until
                    // enumeration ends, the reader holds the connection, and other commands on it
                    // fail unless multiple active result sets are enabled.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {

                            //retorno de cara registro por varial dentro da funcao
                            //recurso do IENUMERATOR
                            yield return new TransferenciaItens
                            {

                            //atribuindo os dados do banco para a model de retorno c#
                            transferencia_itens_id = reader.GetInt32(0),
                            transferencia_id = reader.GetInt32(1),
                            produto_id = reader.GetInt32(2),
                            quantidade = reader.GetDecimal(3)    

                        };

                        }

                    }


                }


            }

    }
}
