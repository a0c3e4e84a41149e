/*
 * Moves stock data for a balance: it reads each product's available quantity at a stock location,
 * inserts balance-stock rows that get their generated id back, and lists the product lines
 * recorded for a balance. It uses a caller-owned SqlConnection that must be open when a method
 * runs or, for the two iterators, when they are enumerated. Both iterators keep a data reader open
 * on that connection until enumeration ends.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class BalancoEstoqueDAO 
    {
        SqlConnection _connection;

        public BalancoEstoqueDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts balanco_id, produto_id, unidade_medida_id and quantidade, then copies the
        /// SCOPE_IDENTITY value into model.balanco_estoque_id and returns the same instance.
        /// preco_custo is not written.
        /// </summary>
        public BalancoEstoque InserirRegistro(BalancoEstoque model)
        {

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "INSERT INTO balanco_estoque(balanco_id,produto_id,unidade_medida_id, quantidade ) " +
                              " VALUES(@balanco_id,@produto_id,@unidade_medida_id,@quantidade); SET @id = SCOPE_IDENTITY()";


                    cmd.Parameters.Add("@balanco_id", System.Data.SqlDbType.Int).Value = model.balanco_id;
                    cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@unidade_medida_id", System.Data.SqlDbType.Int).Value = model.unidade_medida_id;

                    cmd.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;

                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    cmd.ExecuteNonQuery();

                    model.balanco_estoque_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }

            }
            catch (Exception e)

            {
                // Logs a message with the error text, then rethrows.
                MsgErroException.GeraMsgException("Metodo : BalancoProdutoDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }


            return model;
        }

        /// <summary>
        /// Yields one item per product stocked at the location, ordered by produto_id.
        /// </summary>
        public IEnumerable<BalancoEstoque> GeraBalancoEstoque( int localEstoqueId )
        {
            // Available stock is quantity minus reserved quantity. For example, 10 on hand with 3
            // reserved gives 7. If either value is NULL the result is NULL, which the reader maps
            // to 0.
            string cSql = " SELECT P.produto_id , P.unidade_medida_id , PE.quantidade - PE.quantidade_reservada AS Estoque " +
                          "  FROM produto_estoque PE(NOLOCK) " +
                          " INNER JOIN produto P (NOLOCK)ON(P.produto_id = PE.produto_id) " +
                          " WHERE PE.local_estoqueid = @local_estoqueid" +
                          " ORDER BY P.produto_id " ;

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSql;
                command.Parameters.Add("@local_estoqueid", System.Data.SqlDbType.Int).Value = localEstoqueId;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        // GetInt32 on unidade_medida_id throws during enumeration if that column
                        // is NULL.
                        yield return new BalancoEstoque
                        {
                            produto_id = reader.GetInt32(0),
                            unidade_medida_id = reader.GetInt32(1),
                            quantidade = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2)
                             
                        };
                    }
                }



            }

        }

        /// <summary>
        /// Yields the raw balanco_produto rows for one balance, without grouping, so a product
        /// stored twice yields two items. unidade_medida_id is left unset.
        /// </summary>
        public IEnumerable<BalancoEstoque> ListaProdutosBalanco(int idBalanco )
        {
            string cSql = " SELECT produto_id , quantidade, preco_custo " +
                          "  FROM balanco_produto (NOLOCK) " +
                          "  WHERE balanco_id=@balanco_id ";
                       

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // The parameter is added before CommandText is set. The two are independent, and
                // both are in place before ExecuteReader.
                command.Parameters.Add("@balanco_id", System.Data.SqlDbType.Int).Value = idBalanco;

                command.CommandText = cSql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        // NULL quantity or cost is returned as 0.
                        yield return new BalancoEstoque
                        {
                            produto_id = reader.GetInt32(0),
                            quantidade = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1),
                            preco_custo = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2)

                        };
                    }
                }



            }

        }


    }
}
