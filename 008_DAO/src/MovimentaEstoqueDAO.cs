using System;
using POJOS;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace DAO
{
    public class MovimentaEstoqueDAO
    {
        private SqlConnection _connection;

        private string sSqlPadrao = " SELECT movimenta_estoque_id " +
                                     " , empresa_id " +
                                     " , local_estoqueid " +
                                     " , produto_id " +
                                     " , operacao_movimenta_estoque_id " +
                                     " , estoque_anterior " +
                                     " , quantidade " +
                                     " , preco_custo " +
                                     " , historico " +
                                     " , data_cadastro " +
                                     " , hora_cadastro " +
                                     " , usuario_cadastro_id " +
                                     "  FROM movimenta_estoque (NOLOCK) ";

        public MovimentaEstoqueDAO(SqlConnection connection)
        {
            this._connection = connection;
        }


        /// <summary>
        /// Returns the first row for the company, stock location and product, or null if there is
        /// none. There is no ORDER BY, so when several movements match, the server decides which
        /// one comes first.
        /// </summary>
        public MovimentaEstoque LocalizarRegistro(int IdEmpresa, int IdLocalEstoque, int IdProduto)
        {
            MovimentaEstoque modelo = null;

            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE empresa_id=@empresa_id AND local_estoqueid = @local_estoqueid AND produto_id = @produto_id ";
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                    command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            modelo = new MovimentaEstoque();
                            reader.Read();
                            // Each value is turned into text and then parsed, so a NULL column
                            // becomes an empty string and Int32.Parse or Convert.ToDecimal throws
                            // FormatException. Every column read here must therefore be non-NULL.
                            modelo.IdMovimentaEstoque = Int32.Parse(reader["movimenta_estoque_id"].ToString());
                            modelo.IdEmpresa = Int32.Parse(reader["empresa_id"].ToString());
                            modelo.IdLocalEstoque = Int32.Parse(reader["local_estoqueid"].ToString());
                            modelo.IdProduto = Int32.Parse(reader["produto_id"].ToString());

                            modelo.IdOperacaoMovimentaEstoque = Int32.Parse(reader["operacao_movimenta_estoque_id"].ToString());
                            modelo.EstoqueAnterior = Convert.ToDecimal(reader["estoque_anterior"].ToString());
                            modelo.Quantidade = Convert.ToDecimal(reader["quantidade"].ToString());
                            modelo.PrecoCusto = Convert.ToDecimal(reader["preco_custo"].ToString());
                            modelo.Historico = reader["historico"].ToString();
                            modelo.DataCadastro = Convert.ToDateTime(reader["data_cadastro"].ToString());
                            // The column text is parsed as a DateTime and only the time part is
                            // kept. For example, text 14:30:00 parses to the current date at 14:30
                            // and gives a TimeOfDay of 14:30:00.
                            modelo.HoraCadastro = Convert.ToDateTime(reader["hora_cadastro"].ToString()).TimeOfDay;
                            modelo.IdUsuarioCadastro = Int32.Parse(reader["usuario_cadastro_id"].ToString()); 

                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return modelo;
        }

        /// <summary>
        /// Returns true even when no row was deleted. Any exception is swallowed and reported as
        /// false.
        /// </summary>
        public bool ApagarMovimento(int localEstoqueId, int idProduto,  SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // An idProduto of 0 means every product: the product filter is dropped, so all
                    // movements of the location are removed. @produto_id is still added below, but
                    // the shorter statement never references it.
                    if (idProduto == 0)
                    {
                        command.CommandText = "DELETE FROM  movimenta_estoque WHERE local_estoqueid=@localEstoqueId";
                    }
                    else
                    {
                        command.CommandText = "DELETE FROM  movimenta_estoque WHERE local_estoqueid=@localEstoqueId and produto_id=@produto_id";
                    }

                    command.Parameters.Add("@localEstoqueId", SqlDbType.Int).Value = localEstoqueId;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = idProduto;
                    // When the connection has a pending local transaction, SqlClient requires the
                    // command to carry it, so callers inside a transaction must pass tran. A null
                    // tran runs the delete on its own.
                    if (tran != null)
                        command.Transaction = tran;
                    command.ExecuteNonQuery();
                }

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool AtualizaPrecoCusto(int idEmpresa, int idProduto, decimal PrecoCusto )
        {
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                  
                        // Only rows with a cost below 0.01 are overwritten, across every stock
                        // location of that company and product. Rows that already have a cost are
                        // left alone, so a second call with a different cost changes nothing.
                        command.CommandText = "UPDATE movimenta_estoque SET preco_custo =  @preco_custo WHERE preco_custo < 0.01 and empresa_id=@empresa_id and produto_id=@produto_id";

                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = idEmpresa;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = idProduto;
                    command.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = PrecoCusto;

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }



        public IEnumerable<MovimentaEstoque> TodosRegistros(string cWHERE)

        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Nullable columns fall back to defaults: 0 for ids, 0.0M for amounts, an
                        // empty string for historico, and null for the date and time. Columns 0
                        // and 1 are read without a NULL check. GetTimeSpan requires hora_cadastro
                        // to be a SQL time column. As in the other iterators, the query runs on
                        // first enumeration.
                        yield return new MovimentaEstoque()
                        {
                            IdMovimentaEstoque = reader.GetInt32(0),
                            IdEmpresa = reader.GetInt32(1),
                            IdLocalEstoque = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0,
                            IdProduto = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            IdOperacaoMovimentaEstoque = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0,
                            EstoqueAnterior = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0.0M,
                            Quantidade = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0.0M,
                            PrecoCusto = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0.0M,
                            Historico = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            DataCadastro = !reader.IsDBNull(9) ? reader.GetDateTime(9) : (DateTime?)null,
                            HoraCadastro = !reader.IsDBNull(10) ? reader.GetTimeSpan(10) : (TimeSpan?)null,
                            IdUsuarioCadastro = !reader.IsDBNull(11) ? reader.GetInt32(11) : 0
                        };


                    }
                }
            }
        }

        /// <summary>
        /// Yields one item for each pair of product and supplier cost among this company's
        /// movements that cost under 0.01. In each item, IdMovimentaEstoque holds the number of
        /// such rows, not an id.
        /// </summary>
        public IEnumerable<MovimentaEstoque> TodosRegistrosPrecoCustoZerado(int idEmpresa)
        
        {
            // The INNER JOIN drops products that have no produto_custo row, and a product with two
            // different custo_fornecedor2 values appears twice. For example, product 7 with three
            // zero-cost movements and a custo_fornecedor2 of 12.50 yields IdMovimentaEstoque 3,
            // IdProduto 7 and PrecoCusto 12.50.
            var query = "select count(*), a.produto_id, b.custo_fornecedor2 from movimenta_estoque a (nolock)   INNER JOIN produto_custo b on a.produto_id = b.produto_id  WHERE a.empresa_id = @empresa_id and a.preco_custo < 0.01 group by a.produto_id, b.custo_fornecedor2 ";
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = query;
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = idEmpresa;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new MovimentaEstoque()
                        {
                            IdMovimentaEstoque = reader.GetInt32(0),  
                            IdProduto = reader.GetInt32(1),
                            PrecoCusto = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0.0M
                        };
                    }
                }
            }
        }




        /// <summary>
        /// Runs whatever SQL text is passed and returns the whole result as a DataTable. Fill opens
        /// the connection if it is closed and closes it again afterwards. The table stays usable
        /// after the command is disposed.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                    DataTable dataTable = new DataTable();
                    dataAdapter.Fill(dataTable);
                    return dataTable;
                }
                catch (Exception error)
                {
                    throw error;
                }
            }
           
        }
    }
}
