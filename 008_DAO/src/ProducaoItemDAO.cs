using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;


namespace DAO
{
    /// <summary>
    /// Data access for producao_item rows. Unlike ProducaoDAO, it implements neither IDao nor
    /// IDisposable.
    /// </summary>
    public class ProducaoItemDAO
    {
        /// <summary>
        /// Caller-owned connection shared by every command this instance creates.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT whose order gives the reader ordinals: producao_item_id 0, producao_id 1,
        /// produto_id 2 and quantidade 3. The trailing space lets a WHERE clause follow directly.
        /// </summary>
        private string sSqlPadrao = "SELECT " +
          "producao_item_id " +
         ",producao_id " +
         ",produto_id " +
         ",quantidade " +
         "FROM producao_item (NOLOCK) ";

        public ProducaoItemDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts producao_id, produto_id and quantidade, then stores the generated
        /// producao_item_id in the model and returns that same instance.
        /// </summary>
        public ProducaoItem InserirRegistro(ProducaoItem model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO producao_item" +
                        "(producao_id" +
                        ",produto_id" +
                        ",quantidade)" +
                        " VALUES" +
                        "(@producao_id" +
                        ",@produto_id, " +
                        "@quantidade); " +
                        "SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@producao_id", SqlDbType.Int).Value = model.producao_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;

                    // Output Int parameter that receives SCOPE_IDENTITY() from the same batch.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // The transaction is attached before execution; when Tran is null, the command
                    // runs without one.
                    if (Tran != null) { command.Transaction = Tran; }
                    command.ExecuteNonQuery();
                    model.producao_item_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch(Exception erro)
            {
               // Records the method name and error text, then rethrows the same exception to the
               // caller.
               MsgErroException.GeraMsgException("Metodo : ProducaoItemDAO.InsereRegistro\n Erro :" + erro.Message);
               throw erro;
            }

            return model;
        }

        /// <summary>
        /// Rewrites all three data columns by producao_item_id, so changing producao_id moves the
        /// item to another production. A key that matches no row changes nothing without an error.
        /// </summary>
        public void AtualizarRegistro(ProducaoItem model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " " +
                        "UPDATE producao_item " +
                        "     SET producao_id = @producao_id," +
                        "          produto_id = @produto_id," +
                        "          quantidade = @quantidade" +
                        "    WHERE producao_item_id = @producao_item_id";

                    command.Parameters.Add("@producao_id", SqlDbType.Int).Value = model.producao_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@producao_item_id", SqlDbType.Int).Value = model.producao_item_id;

                    if (Tran != null) { command.Transaction = Tran; }
                    command.ExecuteNonQuery();
                }
            }
            catch(Exception erro)
            {
              MsgErroException.GeraMsgException("Metodo : ProducaoItemDAO.AtualizarRegistro\n Erro :" + erro.Message);
              throw erro;
            }
        }

        /// <summary>
        /// Deletes by producao_item_id only, with no transaction. Returns true when a row was
        /// removed and false when none matched.
        /// </summary>
        public bool ExcluirRegistro(ProducaoItem model)
        {
            bool ret = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM producao_item WHERE producao_item_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.producao_item_id;

                    if (command.ExecuteNonQuery() > 0) { ret = true; }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return ret;
        }

        /// <summary>
        /// Looks up one item by Keys[0] as producao_item_id and ignores further keys. Returns null
        /// when nothing matches.
        /// </summary>
        public ProducaoItem LocalizarRegistro(params object[] Keys)
        {
            ProducaoItem model = null;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE producao_item_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new ProducaoItem();
                            // HasRows ensures this Read succeeds; only the first row is mapped.
                            reader.Read();
                            model.producao_item_id = reader.GetInt32(0);
                            model.producao_id = reader.GetInt32(1);
                            model.produto_id = reader.GetInt32(2);
                            model.quantidade = reader.GetDecimal(3);
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return model;
        }

        /// <summary>
        /// Runs caller-built SQL text as is. The query must return data_producao, producao_id,
        /// produto_id, nome_produto and quantidade in that order. producao_item_id is left at its
        /// default, and NULLs map to null, 0 or an empty string.
        /// </summary>
        public IEnumerable<ProducaoItem> RelProducao(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ProducaoItem()
                        {
                            data_producao = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),
                            producao_id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            produto_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0,
                            nome_produto = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Appends cWHERE after the base SELECT; an empty string lists every item. Execution is
        /// deferred until enumeration.
        /// </summary>
        public IEnumerable<ProducaoItem> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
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

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ProducaoItem()
                        {

                            producao_item_id =reader.GetInt32(0),
                            producao_id=reader.GetInt32(1),
                            produto_id=reader.GetInt32(2),
                            quantidade=reader.GetDecimal(3)

                        };
                    }
                }
            }
        }
        /// <summary>
        /// Lists items produced on the calendar day of DataInicial for company IdEmpresa, each with
        /// its net cost from produto_custo for the same company. An idProduto of 0 means all
        /// products; any other value filters to that product.
        /// </summary>
        public IEnumerable<ProducaoItem> ListarProducaoItens_entrada(int IdEmpresa, int idProduto, DateTime DataInicial)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                String Sql = "";

                // For example, idProduto 0 takes the query without the produto_id filter, while
                // idProduto 17 adds a.produto_id = 17.
                if (idProduto == 0)
                {
                    Sql = "SELECT a.produto_id, a.quantidade, pc.custo_liquido, b.data_producao, b.producao_id " +
                        " from producao_item (nolock)  a" +
                        " INNER JOIN producao (nolock) b on a.producao_id = b.producao_id" +
                        " INNER JOIN produto_custo (nolock) pc on a.produto_id = pc.produto_id" +
                        " WHERE cast(b.data_producao as date) =  @DataInicial and  b.empresa_id=@IdEmpresa and pc.empresa_id =  @IdEmpresa ";

                }
                else
                {
                    Sql = "SELECT a.produto_id, a.quantidade, pc.custo_liquido, b.data_producao, b.producao_id " +
                        " from producao_item (nolock)  a" +
                        " INNER JOIN producao (nolock) b on a.producao_id = b.producao_id" +
                        " INNER JOIN produto_custo (nolock) pc on a.produto_id = pc.produto_id" +
                        " WHERE cast(b.data_producao as date) =  @DataInicial and  b.empresa_id=@IdEmpresa and pc.empresa_id =  @IdEmpresa and a.produto_id=@IdProduto ";
                }

                command.CommandText = Sql;
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = IdEmpresa;
                // This parameter is added in both branches, even though the unfiltered query never
                // references it.
                command.Parameters.Add("@idProduto", SqlDbType.Int).Value = idProduto;
                // The date-cast column is compared with a datetime parameter, so DataInicial
                // should carry a midnight time; for example, the same day at 14:30 matches no row.
                command.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = DataInicial;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // preco_custo receives custo_liquido. produto_id is read without a NULL
                        // check because it is the join key with produto_custo.
                        yield return new ProducaoItem()
                        {
                            produto_id = reader.GetInt32(0),
                            quantidade = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            preco_custo = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            data_producao = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            producao_id = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0
                        };
                    }
                }
            }



        }
    }
}
