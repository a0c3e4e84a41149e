using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DAO
{
    public class BalancoProdutoDAO : IDao<POJOS.BalancoProduto>, IDisposable
    {
        /// <summary>
        /// Owned by the caller; Dispose leaves it untouched.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT balanco_produto_id " +
        "        ,produto_id " +
        "        ,preco_custo " +
        "        ,quantidade " +
        "        ,usuario_alteracao_id " +
        "    FROM balanco_produto (NOLOCK) ";

        public BalancoProdutoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one counted item and returns the same model with balanco_produto_id set;
        /// balanco_id, produto_id and the amounts are written exactly as the model holds them.
        /// </summary>
        public POJOS.BalancoProduto InserirRegistro(POJOS.BalancoProduto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The semicolon ends the INSERT, and SCOPE_IDENTITY in the same batch returns
                    // the identity that insert produced into the @id output parameter.
                    command.CommandText = "INSERT INTO " +
                                          "balanco_produto(balanco_id,produto_id,preco_custo, quantidade, usuario_cadastro_id ) " +
                                          " VALUES(@balanco_id,@produto_id,@preco_custo,@quantidade,@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@balanco_id",
                                                           SqlDbType.Int).Value = model.balanco_id;
                    command.Parameters.Add("@produto_id",
                                                           SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@preco_custo",
                                                           SqlDbType.Decimal).Value = model.preco_custo;
                    command.Parameters.Add("@quantidade",
                                                           SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@usuario_cadastro_id",
                                                           SqlDbType.Int).Value = model.usuario_cadastro_id;


                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();

                    // Read after execution because the output parameter is filled only once the
                    // batch has run; an INSERT that creates row 120 leaves 120 here.
                    model.balanco_produto_id = Convert.ToInt32(command.Parameters["@id"].Value);


                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : BalancoProdutoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }


        /// <summary>
        /// Updates balanco_id, preco_custo and quantidade of the row with balanco_produto_id.
        /// produto_id and the user columns cannot be changed through this method.
        /// </summary>
        public void AtualizarRegistro(POJOS.BalancoProduto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE balanco_produto" +
                                          "  SET balanco_id = @balanco_id," +
                                          "      preco_custo = @preco_custo," +

                                          "      quantidade  = @quantidade   " +
                                          "  WHERE balanco_produto_id = @balanco_produto_id";


                    command.Parameters.Add("@balanco_id",
                                                           SqlDbType.Int).Value = model.balanco_id;

                    command.Parameters.Add("@preco_custo",
                                                           SqlDbType.Decimal).Value = model.preco_custo;

                    command.Parameters.Add("@quantidade",
                                                           SqlDbType.Decimal).Value = model.quantidade;


                    command.Parameters.Add("@balanco_produto_id",
                                                           SqlDbType.Int).Value = model.balanco_produto_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : BalancoProdutoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }


        public void Dispose()
        {
        }

        /// <summary>
        /// True when a row was deleted, false when the id matched nothing; any exception is
        /// rethrown to the caller.
        /// </summary>
        public bool ExcluirRegistro(POJOS.BalancoProduto model)
        {
            bool resultado = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"DELETE FROM balanco_produto WHERE balanco_produto_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.balanco_produto_id;


                    if (command.ExecuteNonQuery() > 0)
                    {
                        resultado = true;
                    }
                }
            }
            catch (Exception oEx)
            {

                throw oEx;
            }

            return resultado;
        }

        /// <summary>
        /// Looks up by Keys[0] as the integer balanco_produto_id and returns null when no row
        /// matches; a NULL preco_custo or quantidade becomes 0.
        /// </summary>
        public POJOS.BalancoProduto LocalizarRegistro(params object[] Keys)
        {
            POJOS.BalancoProduto model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          @" WHERE balanco_produto_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.BalancoProduto();
                            reader.Read();
                            model.balanco_produto_id = reader.GetInt32(0);
                            model.produto_id = reader.GetInt32(1);
                            model.preco_custo = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2);
                            model.quantidade = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3);


                        }
                    }

                }
            }
            catch (Exception oEx)
            {

                throw oEx;
            }

            return model;
        }


        /// <summary>
        /// Value of one balanço: the sum of quantidade times preco_custo over its rows. For rows 3
        /// × 2.50 and 1 × 10.00 the result is 17.50.
        /// </summary>
        public decimal TotalBalanco(int idBalanco)
        {
            decimal resultado = 0;


            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // An aggregate without GROUP BY always returns exactly one row, so HasRows is
                    // true even for a balanço with no items.
                    command.CommandText = " SELECT SUM(QUANTIDADE*PRECO_CUSTO) AS TOTAL from balanco_produto WHERE balanco_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = idBalanco;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            reader.Read();


                            // With no items, or only rows with a NULL factor, SUM returns NULL and
                            // the result stays 0.
                            resultado = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);


                        }
                    }

                }
            }
            catch (Exception oEx)
            {

                throw oEx;
            }


            return resultado;
        }


        /// <summary>
        /// Counts distinct products in a balanço, not rows or units: the query yields one group per
        /// produto_id, and the loop counts the groups.
        /// </summary>
        public int TotalItens(int idBalanco)
        {
            int resultado = 0;


            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The COUNT column is never read; only the number of grouped rows matters.
                    // Rows for products 5, 5 and 7 give two groups, so the result is 2.
                    command.CommandText = " SELECT COUNT(*) AS TOTAL, produto_id from balanco_produto WHERE balanco_id=@Id GROUP BY produto_id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = idBalanco;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            while (reader.Read())
                            {
                                resultado = resultado + 1;
                            }

                        }
                    }

                }
            }
            catch (Exception oEx)
            {

                throw oEx;
            }


            return resultado;
        }

        /// <summary>
        /// Runs the given SQL text as it is and returns all result rows in a new DataTable.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand oCmd = _connection.CreateCommand())
            {
                oCmd.CommandType = CommandType.Text;
                oCmd.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(oCmd);
                    
                    DataTable dt = new DataTable();
                    
                    // Fill opens the connection if it is closed and closes it again afterward; an
                    // already open connection is left open.
                    da.Fill(dt);
                    
                    return dt;
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }    
            }
            
        }


        /// <summary>
        /// Lazy iterator: the command runs when enumeration starts, and the reader holds the shared
        /// connection until enumeration ends. cWHERE is appended verbatim after the FROM clause, so
        /// it must start with its own space and keyword; null and empty both give the bare SELECT.
        /// </summary>
        public IEnumerable<POJOS.BalancoProduto> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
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
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only the four columns at ordinals 0 to 3 are mapped; other model fields
                        // keep their defaults.
                        yield return new POJOS.BalancoProduto()
                        {
                            balanco_produto_id = reader.GetInt32(0),
                            produto_id = reader.GetInt32(1),
                            preco_custo = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                            quantidade = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// ESTOQUE ATUAL
        /// </summary>
        public IEnumerable<POJOS.BalancoProduto> EstoqueAtual(int Id)
        {
            // Produces one row per product counted in balanço @Id, with quantidade summed over all
            // its counting rows and the product's EAN and name joined from produto. A product
            // counted in two rows with 3 and 4 yields a single item with quantidade 7.
            string Sql = @" SELECT  BP.produto_id , P.ean_principal , P.nome_produto ,  SUM(BP.quantidade) AS quantidade " +


               " FROM balanco_produto  BP (NOLOCK) " +
               " INNER JOIN produto P (NOLOCK) ON (P.produto_id = BP.produto_id) " +

                " WHERE BP.balanco_id = @Id" +
               " GROUP BY BP.produto_id , P.ean_principal , P.nome_produto " +
               " ";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                command.Parameters.Add("@Id", SqlDbType.Int).Value = Id;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // ean_principal and nome_produto are read with GetString and no null
                        // check, so a NULL in either throws during enumeration.
                        yield return new POJOS.BalancoProduto()
                        {
                            produto_id = reader.GetInt32(0),
                            Ean = reader.GetString(1),
                            NomeProduto = reader.GetString(2),
                            quantidade = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Lists the balanco_estoque entries of balanço Id whose product appears in balanco_produto
        /// with a quantidade above zero, ordered by product name.
        /// </summary>
        public IEnumerable<POJOS.BalancoProduto> GeraCritica(int Id)
        {
            // Here quantidade comes from balanco_estoque, not from the counting rows. The join
            // repeats an estoque row once per matching balanco_produto row, and DISTINCT folds
            // those identical repeats back into one; a product counted in two rows would otherwise
            // appear twice.
            string Sql = @" SELECT  DISTINCT BE.produto_id , P.ean_principal , P.nome_produto ,  BE.quantidade AS quantidade " +


               " FROM balanco_estoque  BE (NOLOCK) " +
               " INNER JOIN balanco_produto BP (NOLOCK) ON (BE.produto_id = BP.produto_id and  BE.balanco_id = @Id) " +
               " INNER JOIN produto P (NOLOCK) ON (P.produto_id = BP.produto_id) " +

                " WHERE BP.quantidade > 0 and BE.balanco_id = @Id" +
               " order by P.nome_produto " +
               " ";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                // The single @Id parameter feeds both the join condition and the WHERE clause.
                command.Parameters.Add("@Id", SqlDbType.Int).Value = Id;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.BalancoProduto()
                        {
                            produto_id = reader.GetInt32(0),
                            Ean = reader.GetString(1),
                            NomeProduto = reader.GetString(2),
                            quantidade = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)

                        };
                    }
                }
            }
        }
    }
}
