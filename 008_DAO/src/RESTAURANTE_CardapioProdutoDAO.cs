using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;

namespace DAO
{
    public class RESTAURANTE_CardapioProdutoDAO : IDao<CardapioProduto>, IDisposable
    {
        private SqlConnection _connection;

        /// <summary>
        /// Every read starts from this join. Columns carry the C. or P. alias, so appended filters
        /// should use them too, for example " WHERE C.cardapio_id = 5". The trailing space lets an
        /// appended WHERE start without one. Reader ordinals 0 to 7 follow this order, and the
        /// inner join leaves out links whose produto_id has no produto row.
        /// </summary>
        private string sSqlPadrao ="SELECT C.cardapio_produto_id," +
                                   " C.cardapio_id," +
                                   " C.produto_id," +
                                   " P.nome_produto, " +
                                   " C.preco_venda," +
                                   " C.quantidade," +
                                   " C.pizza ," +
                                   " C.preco_venda_produto " +
                                   " FROM cardapio_produto C (NOLOCK)" +
                                   " INNER JOIN produto P (NOLOCK) ON (P.produto_id = C.produto_id) ";

        public RESTAURANTE_CardapioProdutoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public CardapioProduto InserirRegistro(CardapioProduto model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.CommandText = "INSERT INTO cardapio_produto ( cardapio_id , produto_id " +
                                      ",  preco_venda, " +
                                      " quantidade , pizza , preco_venda_produto) "
                                      + "Values " +
                                      " ( @cardapio_id , @produto_id,  @preco_venda, " +
                                      " @quantidade , @pizza, @preco_venda_produto) " +
                                      " SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@cardapio_id", System.Data.SqlDbType.Int).Value = model.cardapio_id;
                    cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@pizza", System.Data.SqlDbType.NVarChar).Value = model.pizza;
                    // pizza and preco_venda_produto are sent as text, matching the GetString reads
                    // of ordinals 6 and 7, while preco_venda and quantidade go as decimals.
                    cmd.Parameters.Add("@preco_venda_produto", System.Data.SqlDbType.NVarChar).Value = model.preco_venda_produto;
                    cmd.Parameters.Add("@preco_venda", System.Data.SqlDbType.Decimal).Value = model.preco_venda;

                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    model.cardapio_produto_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CardapioProdutoDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Rewrites every column of the row with model.cardapio_produto_id, including cardapio_id,
        /// so an update can move a link to another cardapio. An id that matches no row is not
        /// reported.
        /// </summary>
        public void AtualizarRegistro(CardapioProduto model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.CommandText = @" UPDATE cardapio_produto
      SET cardapio_id = @cardapio_id,
          produto_id = @produto_id ,
          quantidade = @quantidade ,
          pizza = @pizza ,
          preco_venda_produto = @preco_venda_produto ,
          preco_venda = @preco_venda
    WHERE cardapio_produto_id = @cardapio_produto_id";

                    cmd.Parameters.Add("@cardapio_id", System.Data.SqlDbType.Int).Value = model.cardapio_id;
                    cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@pizza", System.Data.SqlDbType.NVarChar).Value = model.pizza;
                    cmd.Parameters.Add("@preco_venda_produto", System.Data.SqlDbType.NVarChar).Value = model.preco_venda_produto;
                    cmd.Parameters.Add("@preco_venda", System.Data.SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@cardapio_produto_id", System.Data.SqlDbType.Int).Value = model.cardapio_produto_id;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CardapioProdutoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Empty, so disposing the DAO leaves the caller's connection open.
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Counts joined rows with the same FROM and join as sSqlPadrao and cWHERE appended
        /// verbatim; an empty or null cWHERE counts every link that has a product. COUNT(*) comes
        /// back as a boxed int, which the direct cast unboxes. There is no try/catch, so errors
        /// reach the caller unchanged.
        /// </summary>
        public int TotalProdutos(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = @"SELECT COUNT(*) FROM cardapio_produto C (NOLOCK)
                                    INNER JOIN produto P (NOLOCK) ON (P.produto_id = C.produto_id) " + cWHERE;
                int iRegistros =(int)cmd.ExecuteScalar();
                return iRegistros ;
            }
        }
        /// <summary>
        /// Deletes one link by model.cardapio_produto_id and returns true only when a row was
        /// actually removed.
        /// </summary>
        public bool ExcluirRegistro(CardapioProduto model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM cardapio_produto  WHERE cardapio_produto_id=@cardapio_produto_id";
                    cmd.Parameters.Add("@cardapio_produto_id", System.Data.SqlDbType.Int).Value = model.cardapio_produto_id;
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
        /// Removes every product link of the given cardapio in one statement. It returns true when
        /// at least one row went and false when the cardapio had none, which is not treated as an
        /// error.
        /// </summary>
        public bool ExcluirCardapioProduto(int IdCardapio)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM cardapio_produto  WHERE cardapio_id=@cardapio_id";
                    cmd.Parameters.Add("@cardapio_id", System.Data.SqlDbType.Int).Value = IdCardapio;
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

        public List<CardapioProduto> ListaTodosRegistros(CardapioProduto model)
        {
            return new List<CardapioProduto>();
        }

        /// <summary>
        /// Keys[0] is matched against C.cardapio_id, not cardapio_produto_id, so this returns the
        /// first link row of that cardapio, or null if it has none. With several links and no ORDER
        /// BY, which row comes first is not fixed.
        /// </summary>
        public CardapioProduto LocalizarRegistro(params object[] Keys)
        {
            CardapioProduto local = null;

            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;

                    comando.CommandText = sSqlPadrao + " WHERE C.cardapio_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = comando.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            local = new POJOS.CardapioProduto();

                            reader.Read();

                            // There is no IsDBNull fallback here, so a NULL in any of the eight
                            // read columns makes the matching Get call throw.
                            local.cardapio_produto_id = reader.GetInt32(0);
                            local.cardapio_id = reader.GetInt32(1);
                            local.produto_id = reader.GetInt32(2);
                            local.nome_produto = reader.GetString(3);
                            local.preco_venda = reader.GetDecimal(4);
                            local.quantidade = reader.GetDecimal(5); 
                            local.pizza = reader.GetString(6);
                            local.preco_venda_produto = reader.GetString(7);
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
        /// Deferred like the other iterators: the query runs on the first MoveNext, and the reader
        /// holds the connection until enumeration finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<CardapioProduto> TodosRegistros(string cWHERE)
        {
            using (SqlCommand comando = _connection.CreateCommand())
            {
                comando.CommandType = System.Data.CommandType.Text;
                // The exact empty string gives the unfiltered join; anything else, such as " WHERE
                // C.cardapio_id = 5", is appended as is, so it must be valid SQL against the C and
                // P aliases.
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
                        CardapioProduto local = new CardapioProduto();

                        local.cardapio_produto_id = reader.GetInt32(0);
                        local.cardapio_id = reader.GetInt32(1);
                        local.produto_id = reader.GetInt32(2);
                        local.nome_produto = reader.GetString(3);
                        local.preco_venda = reader.GetDecimal(4);
                        local.quantidade = reader.GetDecimal(5);
                        local.pizza = reader.GetString(6);
                        local.preco_venda_produto = reader.GetString(7);

                        yield return local;
                    }
                }
            }
        }

    }
}
