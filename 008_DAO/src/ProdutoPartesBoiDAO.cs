/*
 * Data access for produto_partes_boi rows, which link a product (produto_id) to part products
 * (produto_id2), each with a porcentagem. It runs parameterized SQL through one SqlConnection
 * passed in from outside. Insert, update, delete and single-row lookup work by key. Listing
 * methods return DataTables of the parts of one produto_id. Other methods split parts into those
 * whose product name contains PERDA and the rest, and compute quantities, sales, cost shares,
 * profit and margin from a quantity and company prices. Every method rethrows any exception to the
 * caller.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class ProdutoPartesBoiDAO
    {
        /// <summary>
        /// Shared by every command; the class never opens or closes it, so the caller manages the
        /// connection's state and lifetime.
        /// </summary>
        private SqlConnection _connection; //criando uma conexão                         
        /// <summary>
        /// Base query with no WHERE clause, so callers append one. Column order 0 to 4 is what
        /// LocalizarRegistro reads by index. The inner join keeps only links whose produto_id2
        /// exists in produto, and nome_produto is the part's name.
        /// </summary>
        private string SqlPadrao = "SELECT pb.produto_partes_boi_id, \r\n            pb.produto_id, \r\n            pb.produto_id2, \r\n             P.nome_produto, \r\n            pb.porcentagem \r\n            FROM produto_partes_boi pb  \r\n            INNER JOIN produto P ON (P.produto_id = pb.produto_id2) "; //sql padrao utilizado para retorna os dados 

        public ProdutoPartesBoiDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

    

        /// <summary>
        /// Inserts only produto_id, produto_id2 and porcentagem, leaving produto_partes_boi_id to
        /// the database. It returns the same model it received, so its id is not filled in from the
        /// new row.
        /// </summary>
        public ProdutoPartesBoi InserirRegistro(ProdutoPartesBoi model)
        {
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text; //configurando o tipo de execubçao
                    command.CommandText = " INSERT INTO produto_partes_boi " +
                                          "    (produto_id,      produto_id2 ,     porcentagem )" + //instrucao sql que iseri um registro(obs:campo id primary key customizado sqlserver)
                                          "  VALUES " +
                        "    (@produto_id,   @produto_id2 ,   @porcentagem) ";



                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id; //passando os parametros para a instrucao sql
                    command.Parameters.Add("@produto_id2", SqlDbType.Int).Value = model.produto_id2;
                    command.Parameters.Add("@porcentagem", SqlDbType.Decimal).Value = model.porcentagem;
                  
                    command.ExecuteNonQuery(); //executando a instuçao sql


                }

            }
            catch (Exception e)
            {
                throw e; //caso ocorra algum erro ele retorna o erro        
            }

            return model;
        }

        /// <summary>
        /// Changes only produto_id2 and porcentagem of the row matched by produto_partes_boi_id;
        /// produto_id stays as stored. Zero matched rows raises no error.
        /// </summary>
        public void AtualizarRegistro(ProdutoPartesBoi model)
        {
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text; //configurando o tipo de execubçao
                    command.CommandText = "UPDATE produto_partes_boi " +
                        "  SET " +
                        "produto_id2 = @produto_id2, " +
                        " porcentagem = @porcentagem " +
                        "WHERE produto_partes_boi_id = @produto_partes_boi_id";//instrucao sql que atualiza um registro conforme o codigo       
                    {
                        command.Parameters.Add("@produto_id2", SqlDbType.Int).Value = model.produto_id2; //passando os parametros para a instrucao sql
                        command.Parameters.Add("@porcentagem", SqlDbType.Decimal).Value = model.porcentagem;
                        command.Parameters.Add("@produto_partes_boi_id", SqlDbType.Int).Value = model.produto_partes_boi_id;
                        command.ExecuteNonQuery(); //executando a instuçao sql
                    }
                }
            }
            catch (Exception e)
            {
                throw e; //caso ocorra algum erro ele retorna o erro    
            }

        }

        /// <summary>
        /// Only produto_partes_boi_id is read from the model. The result is true when at least one
        /// row was deleted, otherwise false.
        /// </summary>
        public bool ExcluirRegistro(ProdutoPartesBoi model)
        {
            bool Registro_exluido = false;
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM produto_partes_boi " +
                                          "WHERE produto_partes_boi_id=@Id"; //instrucao sql que deleta um registro

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.produto_partes_boi_id;//passando os parametros para a instrucao sql
                    if (command.ExecuteNonQuery() > 0)
                    {
                        Registro_exluido = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e; //caso ocorra algum erro ele retorna o erro   

            }

            return Registro_exluido;
        }



        /// <summary>
        /// Only Keys[0] is used, as the produto_partes_boi_id. An empty call fails on the index.
        /// The result stays null when no row matches.
        /// </summary>
        public ProdutoPartesBoi LocalizarRegistro(params object[] Keys)
        {
            ProdutoPartesBoi ProdutoPartesBoi = null;
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text; //configurando o tipo de execubçao
                    command.CommandText = this.SqlPadrao + 
                                          "  WHERE produto_partes_boi_id=@Id";     //instrucao sql que localiza um registro conforme o codigo

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            // Only the first row is read; the id is matched exactly, so at most
                            // one row is expected.
                            ProdutoPartesBoi = new ProdutoPartesBoi();
                            reader.Read();
                            ProdutoPartesBoi.produto_partes_boi_id = reader.GetInt32(0);
                            ProdutoPartesBoi.produto_id = reader.GetInt32(1);
                            ProdutoPartesBoi.produto_id2 = reader.GetInt32(2);
                            // Column 3 is the part's nome_produto from the join, stored in
                            // Descricao.
                            ProdutoPartesBoi.Descricao = reader.GetString(3);
                            ProdutoPartesBoi.porcentagem = reader.GetDecimal(4); 
                          
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e; //caso ocorra algum erro ele retorna o erro 
            }

            return ProdutoPartesBoi;
        }


        /// <summary>
        /// Returns all part rows whose owning product is IdProduto, in SqlPadrao's column layout.
        /// An empty table means no parts.
        /// </summary>
        public DataTable getDataTable(int IdProduto)
        {
            using (SqlCommand command = _connection.CreateCommand()) //returnando um dataTable
            {                                                        //recebe a sql padra e um parametro de pesquisa
                command.CommandType = CommandType.Text;
                command.CommandText = this.SqlPadrao + " WHERE pb.produto_id=@Id "; //aqui eu add a instruçao que deve ser cumprida
                {
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;

                    try
                    {
                        SqlDataAdapter da = new SqlDataAdapter(command);
                        DataTable dataTable = new DataTable();
                        da.Fill(dataTable);
                        return dataTable;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
            }
        }





        /// <summary>
        /// Returns the parts of IdProduto, excluding those named with PERDA, priced with
        /// produto_custo for empresaId. TotalVenda and TotalCusto are whole-product totals used to
        /// spread cost over each part. Parts without a produto_custo row for that company are
        /// dropped by the inner join.
        /// </summary>
        public DataTable getDataTableSemPerda(int IdProduto, decimal Quantidade, int empresaId, decimal TotalVenda, decimal TotalCusto)
        {
            using (SqlCommand command = _connection.CreateCommand()) //returnando um dataTable
            {                                                        //recebe a sql padra e um parametro de pesquisa
                // Per row: quantidade = porcentagem*Quantidade/100; totalvenda =
                // quantidade*preco_venda; perc = totalvenda/TotalVenda*100; pcusto =
                // perc*TotalCusto/100; lucro = totalvenda-pcusto; margem = lucro*100/pcusto.
                // Example: porcentagem 10, Quantidade 200, preco_venda 5, TotalVenda 1000,
                // TotalCusto 600 gives 20, 100, 10, 60, 40 and 66.67.
                var CommandText = @"SELECT pb.produto_partes_boi_id, pb.produto_id, pb.produto_id2,
                    P.nome_produto, 
                    pb.porcentagem,
                    (pb.porcentagem * @Quantidade) / 100 as quantidade,  
                    (((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) as totalvenda, 
                    (((((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) / @TotalVenda) * 100) as perc,  
                    (((((((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) / @TotalVenda) * 100) * @TotalCusto) / 100) as pcusto, 
                    (((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) - (((((((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) / @TotalVenda) * 100) * @TotalCusto) / 100)  as lucro, 
                    CASE WHEN (((((((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) / @TotalVenda) * 100) * @TotalCusto) / 100) <> 0 THEN 
                    (((((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) - (((((((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) / @TotalVenda) * 100) * @TotalCusto) / 100)) * 100) / (((((((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) / @TotalVenda) * 100) * @TotalCusto) / 100) 
                    ELSE 0 END as margem 
                    FROM produto_partes_boi pb 
                    INNER JOIN produto P ON(P.produto_id = pb.produto_id2) 
                    INNER JOIN produto_custo PC ON(PC.produto_id = pb.produto_id2 and PC.empresa_id = @empresaId) 
                    where pb.produto_id=@Id and p.nome_produto not like '%PERDA%'";





                command.CommandType = CommandType.Text;
                command.CommandText = CommandText; //aqui eu add a instruçao que deve ser cumprida
                {
                    // Each named parameter is used in the SQL above, and @Quantidade, @TotalVenda
                    // and @TotalCusto are reused across the repeated expressions.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;
                    command.Parameters.Add("@Quantidade", SqlDbType.Decimal).Value = Quantidade;
                    command.Parameters.Add("@empresaId", SqlDbType.Int).Value = empresaId;
                    command.Parameters.Add("@TotalVenda", SqlDbType.Decimal).Value = TotalVenda;
                    command.Parameters.Add("@TotalCusto", SqlDbType.Decimal).Value = TotalCusto;    

                    try
                    {
                        SqlDataAdapter da = new SqlDataAdapter(command);
                        DataTable dataTable = new DataTable();
                        da.Fill(dataTable);
                        return dataTable;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
            }
        }



        /// <summary>
        /// Returns the porcentagem of the part of IdProduto whose name contains PERDA, or 0 when
        /// there is none.
        /// </summary>
        public decimal RetornaTotalPerdas_partesboi(int IdProduto)
        {
            decimal porcentagem = 0;

            var SQLSemPerda = "SELECT pb.porcentagem FROM produto_partes_boi pb " +
                            " INNER JOIN produto P ON(P.produto_id = pb.produto_id2) " +
                            " where p.nome_produto like '%PERDA%'";
            using (SqlCommand commandPerda = _connection.CreateCommand())
            {
                commandPerda.CommandType = CommandType.Text;
                // The produto_id filter is appended here, so the base string alone would match
                // PERDA parts of every product.
                commandPerda.CommandText = SQLSemPerda + " AND pb.produto_id=@Id";
                commandPerda.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;

                try
                {
                    using (SqlDataReader reader = commandPerda.ExecuteReader())
                    {
                        // Only the first matching row is read, so with several PERDA parts this is
                        // one row's value, not a sum.
                        if (reader.HasRows)
                        {
                            reader.Read();
                            porcentagem = reader.GetDecimal(0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return porcentagem;
        }


        /// <summary>
        /// Sums the same totalvenda expression that getDataTableSemPerda returns per row, with the
        /// same joins and filters. For equal IdProduto, Quantidade and empresaId, the result equals
        /// the sum of that column.
        /// </summary>
        public decimal RetornaTotalVendasParteBoi(int IdProduto, decimal Quantidade, int empresaId)
        {
            decimal totalVenda = 0;
            // Example: parts at 10% and 30% with prices 5 and 2 and Quantidade 200 give 20*5 +
            // 60*2 = 220.
            var SQLSemPerda = "SELECT  (((pb.porcentagem * @Quantidade) / 100) * PC.preco_venda) as totalvenda " +
                                    " FROM produto_partes_boi pb " +
                                    " INNER JOIN produto P ON(P.produto_id = pb.produto_id2) " +
                                    " INNER JOIN produto_custo PC ON(PC.produto_id = pb.produto_id2 and PC.empresa_id = @empresaId) " +
                                    " where pb.produto_id=@Id and p.nome_produto not like '%PERDA%'";

            using (SqlCommand commandPerda = _connection.CreateCommand())
            {
                commandPerda.CommandType = CommandType.Text;
                commandPerda.CommandText = SQLSemPerda; //aqui eu add a instruçao que deve ser cumprida
                {
                    commandPerda.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;
                    commandPerda.Parameters.Add("@Quantidade", SqlDbType.Decimal).Value = Quantidade;
                    commandPerda.Parameters.Add("@empresaId", SqlDbType.Int).Value = empresaId;

                    try
                    {
                       using (SqlDataReader reader = commandPerda.ExecuteReader())
                        {
                            // Each row adds its totalvenda; with no rows the loop does not run and
                            // 0 is returned.
                            while (reader.Read())
                            {
                                if (reader.HasRows)
                                {
                                    totalVenda += reader.GetDecimal(0);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }

                }
            }
            return totalVenda;
        }
    }
}
