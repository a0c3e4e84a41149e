/*
 * Reads and writes rows of produto_tabela_preco, each linking a product to a price table, over a
 * SqlConnection handed in by the caller. Each method builds its own parameterized command on that
 * shared connection and never opens or closes it. So the connection must already be open for the
 * insert, update, delete and lookup calls. The lookup and the table query share one SELECT that
 * also joins the price table and product cost to work out a selling price. Any exception is passed
 * back to the caller.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class ProdutoTabelaPrecoDAO
    {
        private SqlConnection _connection;

        /// <summary>
        /// Base SELECT reused by LocalizarRegistro and getDataTable. PrecoVenda is the cost row's
        /// preco_venda raised by the table's percentual: preco_venda 50.00 with percentual 10 gives
        /// 50.00 + 5.00 = 55.00. Inner joins drop links with no matching tabela_preco or
        /// produto_custo row. NOLOCK reads without shared locks and can see uncommitted data.
        /// </summary>
        private string SqlPadrao = "SELECT p.produto_tabela_preco_id,        p.produto_id ,                        p.tabela_preco_id ," +
            "        tp.nome ,         tp.percentual ,\t\t   pc.preco_venda +  cast(((pc.preco_venda * tp.percentual) / 100) AS NUMERIC(12,2)) as PrecoVenda " +
            "   FROM produto_tabela_preco p (NOLOCK) " +
            "     INNER JOIN tabela_preco TP (NOLOCK) ON (tp.tabela_preco_id = p.tabela_preco_id) " +
            "     INNER JOIN produto_custo PC (NOLOCK) ON (PC.produto_id = p.produto_id) ";

        public ProdutoTabelaPrecoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Only the two foreign keys are sent, so produto_tabela_preco_id is left to the database.
        /// </summary>
        public ProdutoTabelaPreco InserirRegistro(ProdutoTabelaPreco model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " INSERT INTO produto_tabela_preco " +
                                          "   (tabela_preco_id,      produto_id) " +
                                          " VALUES " +
                                          "   (@tabela_preco_id,   @produto_id) ";

                    command.Parameters.Add("@tabela_preco_id", SqlDbType.Int).Value = model.tabela_preco_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns the same object, so its produto_tabela_preco_id is not filled in from the
            // new row.
            return model;
        }

        /// <summary>
        /// Rewrites both keys of the row chosen by produto_tabela_preco_id. If no row has that id,
        /// nothing changes and no error is raised.
        /// </summary>
        public void AtualizarRegistro(ProdutoTabelaPreco model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE produto_tabela_preco " +
                                          " SET tabela_preco_id = @tabela_preco_id, " +
                                          " produto_id = @produto_id " +
                                          "               WHERE produto_tabela_preco_id = @produto_tabela_preco_id";

                    command.Parameters.Add("@tabela_preco_id", SqlDbType.Int).Value = model.tabela_preco_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@produto_tabela_preco_id", SqlDbType.Int).Value = model.produto_tabela_preco_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool ExcluirRegistro(ProdutoTabelaPreco model)
        {
            bool ret = false;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM produto_tabela_preco WHERE produto_tabela_preco_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.produto_tabela_preco_id;
                    // True only when at least one row was deleted, so an unknown id returns false.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// Only Keys[0] is used, as the row id. An empty array throws before the query runs.
        /// </summary>
        public ProdutoTabelaPreco LocalizarRegistro(params object[] Keys)
        {
            ProdutoTabelaPreco ret = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE p.produto_tabela_preco_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (var reader = command.ExecuteReader())
                    {
                        // Returns null when the join yields nothing. Otherwise only the first row
                        // is read.
                        if (reader.HasRows)
                        {
                            ret = new ProdutoTabelaPreco();
                            reader.Read();
                            // Only the first three columns are copied. nome, percentual and
                            // PrecoVenda are not kept on the model.
                            ret.produto_tabela_preco_id = reader.GetInt32(0);
                            ret.produto_id = reader.GetInt32(1);
                            ret.tabela_preco_id = reader.GetInt32(2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// Returns every price-table link for one product, with all six columns including the
        /// computed PrecoVenda. A product with no links gives an empty table.
        /// </summary>
        public DataTable getDataTable(int IdProduto)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = SqlPadrao + " WHERE p.produto_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;

                try
                {
                    var adapter = new SqlDataAdapter(command);
                    var ret = new DataTable();
                    // Fill opens the connection itself if it is closed and closes it again
                    // afterwards.
                    adapter.Fill(ret);
                    return ret;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
