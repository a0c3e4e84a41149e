/*
 * Applies stock movements for products at each storage location. It adjusts reserved, ordered and
 * on-hand quantities in produto_estoque and writes history rows to movimenta_estoque.
 * atualizaEstoque is the main path: it skips CFOPs flagged as not moving stock, reads the current
 * balance, and picks entry or exit from the CFOP's first digit and the operation id. It then
 * delegates to Entrada or Saida and afterwards deletes the source invoice item or marks it
 * consolidated. All writes run on the connection given to the constructor and join the caller's
 * SqlTransaction when one is passed, while the product-use and CFOP lookups open their own
 * connection through ConexaoSql; the global setting
 * ConfiguracaoSistema.produto_uso_movimentar_estoque decides whether products flagged produto_uso
 * are moved too.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using DB;
using DAO;
using POJOS;
using UTEIS;

namespace UTEIS
{
    /// <summary>
    /// Holds only the caller's connection and the shared log path, so one instance can serve
    /// several calls inside one transaction; every write method receives the SqlTransaction
    /// explicitly rather than keeping it.
    /// </summary>
    public class UteisEstoque
    {
        /// <summary>
        /// Static log path shared by all instances: the log_dia folder under the application's
        /// startup directory plus the first ten characters of the server date's text with slashes
        /// removed, giving one file per server date. It is set when the type is first used and set
        /// again by every constructor call.
        /// </summary>
        private static string ArquivoMensagem = Application.StartupPath + "\\log_dia\\LogBaixaEstoque-" + UteisForms.DataServidor().ToString().Substring(0, 10).Replace("/", "") + ".txt";
   
        /// <summary>
        /// Connection used by every query and write except the product-use and CFOP lookups.
        /// ExecuteNonQuery and ExecuteReader need it already open, so opening, closing and any
        /// transaction on it belong to the caller.
        /// </summary>
        SqlConnection _connection;

        /// <summary>
        /// Keeps the given connection without opening it; the caller must open it before calling
        /// any method that writes.
        /// </summary>
        public UteisEstoque(SqlConnection connection)
        {
            _connection = connection;

            // Recomputes the shared path, so an instance created after the server date changes
            // logs to the new day's file; because the field is static, instances created earlier
            // switch to that file too.
            ArquivoMensagem = Application.StartupPath + "\\log_dia\\LogBaixaEstoque-" + UteisForms.DataServidor().ToString().Substring(0, 10).Replace("/", "") + ".txt";
        }

        /// <summary>
        /// Asks ProdutoDAO whether the product is flagged for use, on a connection opened and
        /// disposed here, so the check runs outside any transaction the caller holds on
        /// _connection.
        /// </summary>
        public bool VerificarProdutoUso(int ProdutoID)
        {
            try
            {
                using (SqlConnection cn = new ConexaoSql().Open())
                {
                    return new ProdutoDAO(cn).VerificarProdutoDeUso(ProdutoID);
                }
            }
            catch(Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "VerificarProdutoUso - Id Produto:" + ProdutoID.ToString() + " erro = " + ex.Message);
            }

            // False is returned both for a normal product and after a logged failure, so on an
            // error the product is treated as a regular stock product and moved.
            return false;
        }

        /// <summary>
        /// Returns true only when CfopDAO finds the CFOP and its nao_movimenta_estoque flag is
        /// exactly "S". An unknown CFOP, any other flag value or an exception all give false, which
        /// lets stock move. Like VerificarProdutoUso, it uses its own short-lived connection and
        /// not the caller's transaction.
        /// </summary>
        public bool  CFOPNaoMovimentaEstoque(string  CFOP)
        {
            try
            {
                using (SqlConnection cn = new ConexaoSql().Open())
                {
                    // A null result for an unknown CFOP skips both checks and falls through to
                    // false.
                    Cfop tabela = new CfopDAO(cn).LocalizarRegistro(CFOP);

                    if (tabela != null)
                    {
                        if (tabela.nao_movimenta_estoque == "S")
                        {
                            return true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "ListaCFOPNaoMovimentaEstoque - CFOP:" + CFOP   + " erro = " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Adds (Tipo "+") or subtracts (Tipo "-") Quantidade from quantidade_reservada of the
        /// produto_estoque row for the product and location. Any other Tipo runs no SQL and returns
        /// silently. When no row matches, the UPDATE affects zero rows and raises no error.
        /// </summary>
        public void reservaEstoque(string Tipo, decimal Quantidade,
                                     int IdProduto, int IdLocalEstoque,
                                     SqlTransaction tran)
        {
            string sql = "";
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;

                    // Cleared when the product is flagged for use under the restrictive setting;
                    // the command is then built but never executed and no log line is written.
                    Boolean vincula = true;

                    if (Tipo == "+")
                    {
                        // With the setting at "S", products flagged for use are moved like any
                        // other, so a plain UPDATE by product and location is used and vincula
                        // stays true.
                        if (ConfiguracaoSistema.produto_uso_movimentar_estoque == "S")
                        {
                            sql = "	UPDATE produto_estoque " +
                             " SET quantidade_reservada = quantidade_reservada + @quantidade_reservada " +
                             " WHERE produto_id = @produto_id " +
                             "         AND local_estoqueid = @local_estoqueid ";
                        }
                        else
                        {
                            // Otherwise the join with PRODUTO limits the update to produto_uso =
                            // 'N', so the SQL itself would leave a use product untouched even if
                            // it were executed.
                            sql = " UPDATE PE SET PE.quantidade_reservada = PE.quantidade_reservada + @quantidade_reservada " +
                                  " FROM produto_estoque  PE " +
                                  " INNER JOIN PRODUTO P(NOLOCK) ON(P.produto_id = PE.produto_id) " +
                                  " WHERE P.produto_uso = 'N' AND PE.produto_id = @produto_id " +
                                  "         AND local_estoqueid = @local_estoqueid ";

                             // The extra lookup makes the method skip execution and logging for
                             // use products; it goes through its own connection, not tran.
                             if (VerificarProdutoUso(IdProduto))
                             {
                                 vincula = false;
                             }
                        }


                        // Parameters are added to a command that serves only one branch, since
                        // Tipo cannot equal both "+" and "-", so their names never repeat on it.
                        Command.CommandText = sql;
                        Command.Parameters.Add("@quantidade_reservada", SqlDbType.Decimal).Value = Quantidade;
                        Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                        Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                        // When vincula is false, both the statement and its log line are skipped.
                        if (vincula)
                        {
                            // A null tran runs the statement outside any transaction; a non-null
                            // one must belong to _connection for SqlClient to accept it.
                            if (tran != null)
                            {
                                Command.Transaction = tran;
                            }
                            Command.ExecuteNonQuery();

                            UteisForms.ArquivoLog(ArquivoMensagem, "reservaEstoque - Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " apos command.ExecuteNonQuery() 1 ");
                        }
                    }

                    if (Tipo == "-")
                    {
                        if (ConfiguracaoSistema.produto_uso_movimentar_estoque == "S")
                        {
                            sql = "	UPDATE produto_estoque " +
                             " SET quantidade_reservada = quantidade_reservada - @quantidade_reservada " +
                             " WHERE produto_id = @produto_id " +
                             "         AND local_estoqueid = @local_estoqueid ";
                        }
                        else
                        {
                            sql = " UPDATE PE SET PE.quantidade_reservada = PE.quantidade_reservada - " +
                               " @quantidade_reservada " +
                               " FROM produto_estoque  PE " +
                               " INNER JOIN PRODUTO P(NOLOCK) ON(P.produto_id = PE.produto_id) " +
                               " WHERE P.produto_uso = 'N' AND PE.produto_id = @produto_id " +
                               "         AND local_estoqueid = @local_estoqueid ";

                            if (VerificarProdutoUso(IdProduto))
                            {
                                vincula = false;
                            }
                        }

                        // Same as the "+" branch with the sign reversed: Quantidade 3 on a
                        // reserved 10 leaves 7. The code does no range check on the result.
                        Command.CommandText = sql;
                        Command.Parameters.Add("@quantidade_reservada", SqlDbType.Decimal).Value = Quantidade;
                        Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                        Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                        if (vincula)
                        {
                            if (tran != null)
                            {
                                Command.Transaction = tran;
                            }
                            Command.ExecuteNonQuery();
                            UteisForms.ArquivoLog(ArquivoMensagem, "reservaEstoque - Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " apos command.ExecuteNonQuery() 2 ");
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "reservaEstoque - Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString());
                // Logs the product and quantity, then rethrows so the caller can roll back tran.
                throw ex;
            }
        }

        /// <summary>
        /// Same pattern as reservaEstoque but on quantidade_pedido: "+" adds and "-" subtracts
        /// Quantidade for the product and location, and any other Tipo does nothing. Failures are
        /// logged and rethrown.
        /// </summary>
        public void pedidoEstoque(string Tipo, decimal Quantidade,
                                    int IdProduto, int IdLocalEstoque,
                                    SqlTransaction tran)
        {
            string sql = "";
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;

                    Boolean vincula = true;

                    if (Tipo == "+")
                    {

                        // Under setting "S" every product is updated; otherwise only produto_uso =
                        // 'N' products are updated through the PRODUTO join, and execution is
                        // skipped entirely when VerificarProdutoUso reports a use product.
                        if (ConfiguracaoSistema.produto_uso_movimentar_estoque == "S")
                        {
                            sql = "	UPDATE produto_estoque " +
                             " SET quantidade_pedido = quantidade_pedido + @quantidade_pedido " +
                             " WHERE produto_id = @produto_id " +
                             "         AND local_estoqueid = @local_estoqueid ";
                        }
                        else
                        {
                            sql = " UPDATE PE SET PE.quantidade_pedido = PE.quantidade_pedido +  " +
                                " @quantidade_pedido " +
                                " FROM produto_estoque  PE " +
                                " INNER JOIN PRODUTO P(NOLOCK) ON(P.produto_id = PE.produto_id) " +
                                " WHERE P.produto_uso = 'N' AND PE.produto_id = @produto_id " +
                                "         AND local_estoqueid = @local_estoqueid ";

                            if (VerificarProdutoUso(IdProduto))
                            {
                                vincula = false;
                            }
                        }

                        Command.CommandText = sql;
                        Command.Parameters.Add("@quantidade_pedido", SqlDbType.Decimal).Value = Quantidade;
                        Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                        Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                        if (vincula)
                        {
                            if (tran != null)
                            {
                                Command.Transaction = tran;
                            }
                            Command.ExecuteNonQuery();
                            UteisForms.ArquivoLog(ArquivoMensagem, "pedidoEstoque - Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " apos command.ExecuteNonQuery() 1 ");
                        }
                    }

                    if (Tipo == "-")
                    {
                        // Unlike the "+" branch and reservaEstoque, the subtraction always uses
                        // the plain UPDATE and never consults the setting or VerificarProdutoUso,
                        // so it applies to use products as well. For example, quantidade_pedido 8
                        // minus Quantidade 5 gives 3.
                        sql = "UPDATE produto_estoque " +
                            " SET quantidade_pedido = quantidade_pedido - @quantidade_pedido " +
                            " WHERE produto_id = @produto_id " +
                            "         AND local_estoqueid = @local_estoqueid ";

                        Command.CommandText = sql;
                        Command.Parameters.Add("@quantidade_pedido", SqlDbType.Decimal).Value = Quantidade;
                        Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                        Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                        // The decrease runs unconditionally, with tran attached only when it is
                        // given.
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }
                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "pedidoEstoque - Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " apos command.ExecuteNonQuery() 1 ");
                    }

                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "pedidoEstoque - Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Moves stock for one invoice item. The CFOP check comes first and returns true with no
        /// change at all, not even item consolidation. Next the current balance is read and the
        /// direction chosen; Entrada or Saida then moves the quantity and writes history, and
        /// finally the source item is deleted or marked consolidated. Entrada and Saida either
        /// return true or throw, so this method returns true or throws after logging.
        /// </summary>
        public Boolean atualizaEstoque(MovimentaEstoque movimentaEstoque, SqlTransaction tran)
        {
            String sql = "";
            Boolean retorno = true;

            // Both note ids are logged because the movement carries nf_saida_id and nf_entrada_id,
            // and only one of them is used later, depending on the direction.
            UteisForms.ArquivoLog(ArquivoMensagem, "atualizaEstoque <ENTROU> -  Id Nota:" + movimentaEstoque.nf_saida_id.ToString() + "/" + movimentaEstoque.nf_entrada_id.ToString() + "  Id Produto:" + movimentaEstoque.IdProduto.ToString() + "  Qte :" + movimentaEstoque.Quantidade.ToString() + " CFOP=" + movimentaEstoque.CFOP);


            //Verificar se deve Movimentar o estoque 
            if (CFOPNaoMovimentaEstoque(movimentaEstoque.CFOP) == true)
            {
                  // CFOP marked as not moving stock: produto_estoque, movimenta_estoque and the
                  // invoice item tables are all left untouched.
                  return true;
            }
           
            // Stays empty when the CFOP's first digit is not 1, 2, 3, 5, 6 or 7; then neither
            // Entrada nor Saida runs, but the item deletion or consolidation below still does.
            string tipo = "";
            // Holds the note id of the chosen direction for the error log; it stays 0 if the
            // failure happens before a direction is chosen.
            int notaControle = 0;
            // Stays 0 when produto_estoque has no row for the product and location, so the history
            // rows then start from a zero balance.
            Decimal estoqueAnterior = 0;
            string id = "";

            try
            {
                //Pega o saldo do estoque !!!!
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    // Reads the balance before the movement within tran when one is given, so it
                    // sees the caller's own earlier writes; NOLOCK also lets it read uncommitted
                    // data from other sessions. ISNULL turns a NULL quantity into 0.
                    sql = "SELECT ISNULL(quantidade,0) as quantidade" +
                        " FROM produto_estoque (NOLOCK) " +
                        " WHERE produto_id = @produto_id" +
                        "    AND  local_estoqueid = @local_estoqueid ";

                    Command.CommandText = sql;
                    Command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = movimentaEstoque.IdProduto;
                    Command.Parameters.Add("@local_estoqueid", System.Data.SqlDbType.Int).Value = movimentaEstoque.IdLocalEstoque;

                    if (tran != null)
                    {
                        Command.Transaction = tran;
                    }
                    // The reader is disposed before the next command runs on _connection, which
                    // SqlClient requires unless multiple active result sets are enabled.
                    using (SqlDataReader Dr = Command.ExecuteReader())
                    {
                        // If several rows match, only the first one read is used.
                        if (Dr.HasRows)
                        {
                            Dr.Read();
                            estoqueAnterior = Convert.ToDecimal(Dr["quantidade"].ToString());
                        }
                    }
                }

                //Setamos o tipo de movimento: Entrada ou Saída, conforme o CFOP
                if (movimentaEstoque.CFOP.Substring(0, 1) == "1" || movimentaEstoque.CFOP.Substring(0, 1) == "2" || movimentaEstoque.CFOP.Substring(0, 1) == "3")
                {
                    // A first CFOP digit of 1, 2 or 3 means entry by default: CFOP "1102" gives
                    // "E" unless the operation id is 6, 23 or 16, which switch it to exit.
                    // Substring(0, 1) throws on an empty CFOP; that ends in the catch below and is
                    // rethrown.
                    tipo = "E";
                    // NOTA FISCAL - CTE CANCELADA
                    if (movimentaEstoque.IdOperacaoMovimentaEstoque == 6 || movimentaEstoque.IdOperacaoMovimentaEstoque == 23)
                    {

                        // Operation ids 6 and 23 turn an entry CFOP into an exit.
                        tipo = "S";
                    }

                    // NOTA FISCAL - DEVOLUCAO TOTAL VENDA CANCELADA
                    if (movimentaEstoque.IdOperacaoMovimentaEstoque == 16)
                    {

                        // Operation 16 also turns an entry CFOP into an exit.
                        tipo = "S";
                    }
                }

                // A first digit of 5, 6 or 7 means exit by default, and operation ids 6, 7, 12 and
                // 17 turn it into an entry. Because id 6 appears in both groups, it always inverts
                // the CFOP's default direction. For example, CFOP "5102" with operation 7 gives
                // "E".
                if (movimentaEstoque.CFOP.Substring(0, 1) == "5" || movimentaEstoque.CFOP.Substring(0, 1) == "6" || movimentaEstoque.CFOP.Substring(0, 1) == "7")
                {
                    tipo = "S";
                    // NOTA FISCAL : CANCELAMENTO DE VENDAS
                    // NOTA FISCAL - CONFERENCIA DE NOTA FISCAL CANCELADA
                    // NOTA FISCAL - CANCELAMENTO DE TRANSFERENCIAS
                    // NOTA FISCAL - CTE CANCELADA
                    // NOTA FISCAL - ENTRADA EXTERNA CANCELADA
                    // CTE : CANCELAMENTO DE NOTAS FISCAIS
                    // NOTA FISCAL - TRANFERENCIA CANCELADA
                    // NOTA FISCAL - TRANSFERENCIA CANCELAMENTO 
                    // NOTA FISCAL - DEVOLUCAO TOTAL VENDA CANCELADA
                    // NOTA FISCAL - DEVOLUÇÃO TOTAL CANCELADAS
                    // NOTA FISCAL : EXCLUSÃO DE NFS NÃO XMLS
                    // NOTA FISCAL : DEVOLUÇÃO TOTAL EXCLUÍDA
                    // NOTA FISCAL : VENDA EXCLUÍDA
                    // NOTA FISCAL : EXCLUSÃO DE NFS NÃO XMLS
                    // NOTA FISCAL : VENDA CANCELAMENTO
                    // NOTA FISCAL : CANCELAMENTO TRANSFERÊNCIA
                    // NOTA FISCAL : TRANSFERÊNCIA CANCELADA
                    // NOTA FISCAL : DEVOLUÇÃO TOTAL CANCELADA
                    // NOTA FISCAL : TRANSFERÊNCIA CANCELÂMENTO
                    // CTE: CANCELAMENTO DE NOTAS FISCAIS
                    // ENTRADA EXTERNA CANCELADA
                    if (movimentaEstoque.IdOperacaoMovimentaEstoque == 6 || movimentaEstoque.IdOperacaoMovimentaEstoque == 7 || movimentaEstoque.IdOperacaoMovimentaEstoque == 12 || movimentaEstoque.IdOperacaoMovimentaEstoque == 17)
                    {
                        tipo = "E";
                    }
                }

                //Movimento de Entrada 
                if (tipo == "E")
                {
                    // Entries pass the entry note id, which Entrada stores in nf_entrada_id of the
                    // main history row.
                    notaControle = movimentaEstoque.nf_entrada_id;

                    // Entrada changes produto_estoque by Quantidade minus QuantidadeAnterior and
                    // uses estoqueAnterior, read above, as the starting balance of its history
                    // rows.
                    retorno = Entrada(movimentaEstoque.Quantidade, movimentaEstoque.QuantidadeAnterior, movimentaEstoque.IdEmpresa, movimentaEstoque.IdLocalEstoque, movimentaEstoque.IdProduto, movimentaEstoque.IdOperacaoEstorno, estoqueAnterior, movimentaEstoque.PrecoCusto, movimentaEstoque.Historico, movimentaEstoque.IdUsuarioCadastro, movimentaEstoque.IdOperacaoMovimentaEstoque, movimentaEstoque.data_movimento, tran, notaControle);
                }//Movimento de Saída
                else if (tipo == "S")
                {
                    // Exits pass the exit note id, which Saida stores in nf_saida_id of the main
                    // history row.
                    notaControle = movimentaEstoque.nf_saida_id;
                    retorno = Saida(movimentaEstoque.Quantidade, movimentaEstoque.QuantidadeAnterior, movimentaEstoque.IdEmpresa, movimentaEstoque.IdLocalEstoque, movimentaEstoque.IdProduto, movimentaEstoque.IdOperacaoEstorno, estoqueAnterior, movimentaEstoque.PrecoCusto, movimentaEstoque.Historico, movimentaEstoque.IdUsuarioCadastro, movimentaEstoque.IdOperacaoMovimentaEstoque, movimentaEstoque.data_movimento, tran, notaControle);
                }

                //Marca os itens da nota antigo como consolidado
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    // A single command serves this step. The operation ids tested below are all
                    // distinct, so at most one block adds parameters and runs; ids not listed,
                    // such as 16 or 23, leave the item tables unchanged.
                    Command.CommandType = CommandType.Text;
                    // Operation 6 deletes the entry item row by IdNfItens after its stock was
                    // moved above; the delete runs in tran, so a rollback restores both.
                    if (movimentaEstoque.IdOperacaoMovimentaEstoque == 6)//NOTA FISCAL CANCELADA (DELETE ITEM ENTRADA )
                    {
                        sql = "DELETE FROM  nf_entrada_itens WHERE nf_entrada_itens_id = @nf_entrada_itens_id ";

                        Command.CommandText = sql;
                        Command.Parameters.Add("@nf_entrada_itens_id", System.Data.SqlDbType.Int).Value = movimentaEstoque.IdNfItens;
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }
                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "atualizaEstoque <DELETE> -  Id Nota:" + movimentaEstoque.nf_saida_id.ToString() + "/" + movimentaEstoque.nf_entrada_id.ToString() + "  Id Produto:" + movimentaEstoque.IdProduto.ToString() + "  Qte :" + movimentaEstoque.Quantidade.ToString() + " - sql = DELETE FROM  nf_entrada_itens = idItem " + movimentaEstoque.IdNfItens.ToString());

                    }

                    // Operation 7 deletes the exit item row in the same way, also inside tran.
                    if (movimentaEstoque.IdOperacaoMovimentaEstoque == 7)//NOTA FISCAL CANCELADA (DELETE ITEM SAIDA ) 
                    {
                        sql = "DELETE FROM  nf_saida_itens WHERE nf_saida_itens_id = @nf_saida_itens ";

                        Command.CommandText = sql;
                        Command.Parameters.Add("@nf_saida_itens", System.Data.SqlDbType.Int).Value = movimentaEstoque.IdNfItens;
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }
                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "atualizaEstoque <DELETE> -  Id Nota:" + movimentaEstoque.nf_saida_id.ToString() + "/" + movimentaEstoque.nf_entrada_id.ToString() + "  Id Produto:" + movimentaEstoque.IdProduto.ToString() + "  Qte :" + movimentaEstoque.Quantidade.ToString() + " - sql = DELETE FROM  nf_saida_itens - IdItem = " + movimentaEstoque.IdNfItens.ToString());

                    }

                    if (movimentaEstoque.IdOperacaoMovimentaEstoque == 1)//NOTA FISCAL ENTRADA CONSOLIDADA
                    {

                        // Operation 1 marks the entry item consolidated and copies
                        // quantidade_unitaria into quantidade_anterior. The SQL copies the value
                        // stored in the row's column, not movimentaEstoque.Quantidade.
                        sql = "UPDATE nf_entrada_itens " +
                              " SET consolida_estoque = @consolida_estoque, quantidade_anterior = quantidade_unitaria " +
                              " WHERE nf_entrada_itens_id = @nf_entrada_itens_id";

                        Command.CommandText = sql;
                        Command.Parameters.Add("@consolida_estoque", System.Data.SqlDbType.NVarChar).Value = "S";
                        Command.Parameters.Add("@nf_entrada_itens_id", System.Data.SqlDbType.Int).Value = movimentaEstoque.IdNfItens;
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }
                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "atualizaEstoque <UPDATE - CONSOLIDA_ESTOQUE > -  Id Nota:" + movimentaEstoque.nf_saida_id.ToString() + "/" + movimentaEstoque.nf_entrada_id.ToString() + "  Id Produto:" + movimentaEstoque.IdProduto.ToString() + "  Qte :" + movimentaEstoque.Quantidade.ToString() + " - sql = UPDATE nf_entrada_itens " +
                              " SET consolida_estoque = @consolida_estoque, quantidade_anterior = quantidade_unitaria " +
                              " WHERE nf_entrada_itens_id = @nf_entrada_itens_id ");

                    }
                    // Operations 2 and 10 do the same on nf_saida_itens, copying its quantidade
                    // column into quantidade_anterior.
                    if (movimentaEstoque.IdOperacaoMovimentaEstoque == 2 || movimentaEstoque.IdOperacaoMovimentaEstoque == 10)//NOTA FISCAL SAIDA CONSOLIDADA
                    {
                        sql = "UPDATE nf_saida_itens " +
                             " SET consolida_estoque = @consolida_estoque , quantidade_anterior = quantidade" +
                             " WHERE nf_saida_itens_id = @nf_saida_itens_id";

                        Command.CommandText = sql;
                        Command.Parameters.Add("@consolida_estoque", System.Data.SqlDbType.NVarChar).Value = "S";
                        Command.Parameters.Add("@nf_saida_itens_id", System.Data.SqlDbType.Int).Value = movimentaEstoque.IdNfItens;
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }
                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "atualizaEstoque <UPDATE  - CONSOLIDA_ESTOQUE> -  Id Nota:" + movimentaEstoque.nf_saida_id.ToString() + "/" + movimentaEstoque.nf_entrada_id.ToString() + "  Id Produto:" + movimentaEstoque.IdProduto.ToString() + "  Qte :" + movimentaEstoque.Quantidade.ToString() + " - sql = UPDATE nf_saida_itens " +
                             " SET consolida_estoque = @consolida_estoque , quantidade_anterior = quantidade" +
                             " WHERE nf_saida_itens_id = @nf_saida_itens_id");

                    }

                    // PARA A OPERAÇÃO DE REAPROVEITAR ESTOQUE DE PRODUÇÃO
                    if (movimentaEstoque.IdOperacaoMovimentaEstoque == 24)
                    {
                        // Operation 24 only sets the consolidation flag on the production item row
                        // and keeps no quantidade_anterior; the parameter named @nf_saida_itens_id
                        // is compared with nf_saida_itens_producao_id.
                        sql = "UPDATE nf_saida_itens_producao " +
                            " SET consolida_estoque = @consolida_estoque " +
                            " WHERE nf_saida_itens_producao_id = @nf_saida_itens_id";

                        Command.CommandText = sql;
                        Command.Parameters.Add("@consolida_estoque", System.Data.SqlDbType.NVarChar).Value = "S";
                        Command.Parameters.Add("@nf_saida_itens_id", System.Data.SqlDbType.Int).Value = movimentaEstoque.IdNfItens;
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }
                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "atualizaEstoque <UPDATE - CONSOLIDA_ESTOQUE > -  Id Nota:" + movimentaEstoque.nf_saida_id.ToString() + "/" + movimentaEstoque.nf_entrada_id.ToString() + "  Id Produto:" + movimentaEstoque.IdProduto.ToString() + "  Qte :" + movimentaEstoque.Quantidade.ToString() + " - sql = UPDATE nf_saida_itens_producao ");

                    }
                }

            }
            catch (Exception _Err)
            {
                // The log records the direction and note id known at the time of failure before
                // the exception is rethrown to the caller.
                retorno = false;
                UteisForms.ArquivoLog(ArquivoMensagem, "atualizaEstoque - Id Nota: " + notaControle.ToString() + " - Tp: " + tipo + " ProdutoId: " + movimentaEstoque.IdProduto.ToString() + "  Qte :" + movimentaEstoque.Quantidade.ToString() + " erro:" + _Err.Message);
                throw _Err;
            }

            return retorno;
        }

        /// <summary>
        /// Applies an entry: adds the net quantity to produto_estoque and writes history to
        /// movimenta_estoque. With balance 50, Quantidade 10 and QuantidadeAnterior 4,
        /// produto_estoque rises by 6 to 56. A reversal row records -4 starting from 50, and the
        /// main row records +10 starting from 46, ending at 56, so the history agrees with the
        /// stock row.
        /// </summary>
        private Boolean Entrada(Decimal Quantidade, Decimal QuantidadeAnterior, int IdEmpresa, int IdLocalEstoque, int IdProduto, int IdOperacaoEstorno, Decimal estoqueAnterior, Decimal PrecoCusto, string Historico, int IdUsuarioCadastro, int IdOperacaoMovimentaEstoque, DateTime? DataMovimento, SqlTransaction tran, int IdNfEntrada)
        {
            Boolean retorno = true;
            Boolean vincula = true;

            try
            {
                // Atualiza o Estoque - ENTRADA
                string sql = "";
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    // Setting "S" updates any product. Otherwise the PRODUTO join restricts the
                    // update to produto_uso = 'N', and vincula is cleared for use products, which
                    // then get neither the stock update nor any history row.
                    if (ConfiguracaoSistema.produto_uso_movimentar_estoque == "S")
                    {
                        sql = "	UPDATE produto_estoque " +
                         " SET quantidade = quantidade + @quantidade " +
                         " WHERE produto_id = @produto_id " +
                         "         AND local_estoqueid = @local_estoqueid ";
                    }
                    else
                    {
                        sql = " UPDATE PE SET PE.quantidade = PE.quantidade +  @quantidade " +
                            " FROM produto_estoque  PE " +
                            " INNER JOIN PRODUTO P(NOLOCK) ON(P.produto_id = PE.produto_id) " +
                            " WHERE P.produto_uso = 'N' AND PE.produto_id = @produto_id " +
                            "         AND local_estoqueid = @local_estoqueid ";

                        if (VerificarProdutoUso(IdProduto))
                        {
                            vincula = false;
                        }
                    }

                    // The net change can be negative: 3 - 5 = -2 lowers the stock even on an
                    // entry. With QuantidadeAnterior 0, the full quantity is added.
                    Command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = Quantidade - QuantidadeAnterior;
                    // CommandText and the remaining parameters are set only inside this block, so
                    // a skipped product leaves the command unexecuted.
                    if (vincula)
                    {
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }

                        Command.CommandText = sql;
                        Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                        Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "Entrada - IdNota = " + IdNfEntrada.ToString() + " Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " HISTORICO =" + Historico + "  <1> ");
                    }
                }

                // Copia para movimenta_estoque caso existir diferença entre o saldo anterior e a quantidade em estoque OU quando o produto não é de uso
                if (vincula)
                {
                    // A previous quantity above zero is first written off in its own history row
                    // under the operation IdOperacaoEstorno; zero or negative values skip this
                    // row.
                    if (QuantidadeAnterior > 0)
                    {
                        using (SqlCommand Command = _connection.CreateCommand())
                        {
                            Command.CommandType = CommandType.Text;

                            Command.CommandText = "INSERT INTO movimenta_estoque(" +
                                "empresa_id, local_estoqueid , produto_id , operacao_movimenta_estoque_id, " +
                                "estoque_anterior , " +
                                "quantidade, preco_custo ," +
                                "historico," +
                                "usuario_cadastro_id , data_movimento  )  " +
                                "VALUES (@empresa_id, @local_estoqueid , @produto_id , @operacao_movimenta_estoque_id," +
                                "@estoque_anterior , " +
                                "@quantidade, @preco_custo , @historico, @usuario_cadastro_id , " +
                                "@data_movimento ) SET @id = SCOPE_IDENTITY()";

                            Command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                            Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                            Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                            Command.Parameters.Add("@operacao_movimenta_estoque_id", SqlDbType.Int).Value = IdOperacaoEstorno;
                            Command.Parameters.Add("@estoque_anterior", SqlDbType.Decimal).Value = estoqueAnterior;
                            // Stored negative because the earlier entry is being undone:
                            // QuantidadeAnterior 4 is written as -4.
                            Command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = QuantidadeAnterior * -1;
                            Command.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = PrecoCusto;
                            Command.Parameters.Add("@historico", SqlDbType.NVarChar).Value = Historico;
                            Command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = IdUsuarioCadastro;
                            Command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = DataMovimento;
                            Command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = IdNfEntrada;
                            Command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = 0;
                            Command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                            if (tran != null)
                            {
                                Command.Transaction = tran;
                            }

                            Command.ExecuteNonQuery();
                            UteisForms.ArquivoLog(ArquivoMensagem, "Entrada - <INSERT INTO movimenta_estoque>  IdNota = " + IdNfEntrada.ToString() + " Id Produto:" + IdProduto.ToString() + "  Qte Ant. :" + QuantidadeAnterior.ToString() + " HISTORICO =" + Historico + "  <2> <QuantidadeAnterior> ");
                            // Moves the running balance past the reversal so the main row starts
                            // after it: 50 - 4 = 46.
                            estoqueAnterior = estoqueAnterior - QuantidadeAnterior;
                        }
                    }

                    using (SqlCommand Command = _connection.CreateCommand())
                    {
                        Command.CommandType = CommandType.Text;

                        Command.CommandText = "INSERT INTO movimenta_estoque(" +
                            "empresa_id, local_estoqueid , produto_id , operacao_movimenta_estoque_id, " +
                            "estoque_anterior , " +
                            "quantidade, preco_custo ," +
                            "historico," +
                            "usuario_cadastro_id , data_movimento , nf_entrada_id ,nf_saida_id  )  " +
                            "VALUES (@empresa_id, @local_estoqueid , @produto_id , @operacao_movimenta_estoque_id," +
                            "@estoque_anterior , " +
                            "@quantidade, @preco_custo , @historico, @usuario_cadastro_id , " +
                            "@data_movimento , @nf_entrada_id , @nf_saida_id  ) SET @id = SCOPE_IDENTITY()";

                        Command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                        Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                        Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                        // The main row carries the actual operation rather than the reversal one,
                        // and the full Quantidade rather than the net change.
                        Command.Parameters.Add("@operacao_movimenta_estoque_id", SqlDbType.Int).Value = IdOperacaoMovimentaEstoque;
                        Command.Parameters.Add("@IdOperacaoEstorno", SqlDbType.Int).Value = IdOperacaoEstorno;
                        Command.Parameters.Add("@estoque_anterior", SqlDbType.Decimal).Value = estoqueAnterior;
                        // A positive quantity marks an entry; localizaMovimentacaoEstoque labels
                        // rows by this sign.
                        Command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = Quantidade;
                        Command.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = PrecoCusto;
                        Command.Parameters.Add("@historico", SqlDbType.NVarChar).Value = Historico;
                        Command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = IdUsuarioCadastro;
                        Command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = DataMovimento;
                        Command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = IdNfEntrada;
                        Command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = 0;
                        Command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }

                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "Entrada - <INSERT INTO movimenta_estoque>  IdNota = " + IdNfEntrada.ToString() + " Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " HISTORICO =" + Historico + "  <3> ");
                    }
                }
            }
            catch (Exception _Err)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "Entrada - IdNota = " + IdNfEntrada.ToString() + " Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " HISTORICO =" + Historico + "  <ERRO> " + _Err.Message);
                retorno = false;
                throw _Err;
            }

            // Only a successful run reaches this line, so the result is true; failures are
            // rethrown by the catch.
            return retorno;
        }

        /// <summary>
        /// Mirror of Entrada for exits. With balance 50, Quantidade 10 and QuantidadeAnterior 4,
        /// produto_estoque drops by 6 to 44. A reversal row records +4 starting from 50, giving
        /// back the earlier exit, and the main row records -10 starting from 54, ending at 44.
        /// </summary>
        private Boolean Saida(Decimal Quantidade, Decimal QuantidadeAnterior, int IdEmpresa, int IdLocalEstoque, int IdProduto, int IdOperacaoEstorno, Decimal estoqueAnterior, Decimal PrecoCusto, string Historico, int IdUsuarioCadastro, int IdOperacaoMovimentaEstoque, DateTime? DataMovimento, SqlTransaction tran, int IdNfSaida)
        {
            Boolean retorno = true;
            Boolean vincula = true;

            try
            {
                //Atualiza o Estoque - Saida
                string sql = "";
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    // Same gating as Entrada: with any setting other than "S", use products are
                    // excluded by the join, and vincula skips both the update and all history for
                    // them.
                    if (ConfiguracaoSistema.produto_uso_movimentar_estoque == "S")
                    {
                        sql = "	UPDATE produto_estoque " +
                         " SET quantidade = quantidade - @quantidade " +
                         " WHERE produto_id = @produto_id " +
                         "         AND local_estoqueid = @local_estoqueid ";
                    }
                    else
                    {
                        sql = " UPDATE PE SET PE.quantidade = PE.quantidade - @quantidade " +
                            " FROM produto_estoque  PE " +
                            " INNER JOIN PRODUTO P(NOLOCK) ON(P.produto_id = PE.produto_id) " +
                            " WHERE P.produto_uso = 'N' AND PE.produto_id = @produto_id " +
                            "         AND local_estoqueid = @local_estoqueid ";

                        if (VerificarProdutoUso(IdProduto))
                        {
                            vincula = false;
                        }
                    }

                    // Subtracted in SQL, so Quantidade 3 with QuantidadeAnterior 5 gives a net of
                    // -2 and raises the stock by 2.
                    Command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = Quantidade - QuantidadeAnterior;
                    if (vincula)
                    {
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }

                        Command.CommandText = sql;
                        Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                        Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "Saida - IdNota = " + IdNfSaida.ToString() + " Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " HISTORICO =" + Historico + "  <1> ");
                    }
                }

                //Copia para movimenta_estoque caso existir diferença entre o saldo anterior e a quantidade em estoque OU quando o produto não é de uso
                if (vincula)
                {
                    // Only a positive previous quantity is returned to stock in the history, under
                    // IdOperacaoEstorno.
                    if (QuantidadeAnterior > 0)
                    {
                        using (SqlCommand Command = _connection.CreateCommand())
                        {
                            Command.CommandType = CommandType.Text;

                            Command.CommandText = "INSERT INTO movimenta_estoque(" +
                                "empresa_id, local_estoqueid , produto_id , operacao_movimenta_estoque_id, " +
                                "estoque_anterior , " +
                                "quantidade, preco_custo ," +
                                "historico," +
                                "usuario_cadastro_id , data_movimento )  " +
                                "VALUES (@empresa_id, @local_estoqueid , @produto_id , @operacao_movimenta_estoque_id," +
                                "@estoque_anterior , " +
                                "@quantidade, @preco_custo , @historico, @usuario_cadastro_id , " +
                                "@data_movimento ) SET @id = SCOPE_IDENTITY()";

                            Command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                            Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                            Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                            Command.Parameters.Add("@operacao_movimenta_estoque_id", SqlDbType.Int).Value = IdOperacaoEstorno;
                            Command.Parameters.Add("@estoque_anterior", SqlDbType.Decimal).Value = estoqueAnterior;
                            // Positive here because undoing an exit puts the goods back.
                            Command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = QuantidadeAnterior;
                            Command.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = PrecoCusto;
                            Command.Parameters.Add("@historico", SqlDbType.NVarChar).Value = Historico;
                            Command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = IdUsuarioCadastro;
                            Command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = DataMovimento;
                            Command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = 0;
                            Command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                            Command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                            if (tran != null)
                            {
                                Command.Transaction = tran;
                            }

                            Command.ExecuteNonQuery();
                            UteisForms.ArquivoLog(ArquivoMensagem, "Saida - <INSERT INTO movimenta_estoque> -  IdNota = " + IdNfSaida.ToString() + " Id Produto:" + IdProduto.ToString() + "  Qte Anterior:" + QuantidadeAnterior.ToString() + " HISTORICO =" + Historico + "  <2>  <QuantidadeAnterior> ");
                            // Running balance after the reversal: 50 + 4 = 54, used as the main
                            // row's estoque_anterior.
                            estoqueAnterior = estoqueAnterior + QuantidadeAnterior;
                        }
                    }

                    using (SqlCommand Command = _connection.CreateCommand())
                    {
                        Command.CommandType = CommandType.Text;

                        Command.CommandText = "INSERT INTO movimenta_estoque(" +
                            "empresa_id, local_estoqueid , produto_id , operacao_movimenta_estoque_id, " +
                            "estoque_anterior , " +
                            "quantidade, preco_custo ," +
                            "historico," +
                            "usuario_cadastro_id  , data_movimento , nf_entrada_id ,nf_saida_id  )  " +
                            "VALUES (@empresa_id, @local_estoqueid , @produto_id , @operacao_movimenta_estoque_id," +
                            "@estoque_anterior , " +
                            "@quantidade, @preco_custo , @historico, @usuario_cadastro_id , " +
                            "@data_movimento , @nf_entrada_id , @nf_saida_id) SET @id = SCOPE_IDENTITY()";

                        Command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                        Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                        Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                        Command.Parameters.Add("@operacao_movimenta_estoque_id", SqlDbType.Int).Value = IdOperacaoMovimentaEstoque;
                        Command.Parameters.Add("@estoque_anterior", SqlDbType.Decimal).Value = estoqueAnterior;
                        // Exits are stored negative, so 10 becomes -10; this sign is what makes
                        // the report label the row SAIDA.
                        Command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = Quantidade * -1;
                        Command.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = PrecoCusto;
                        Command.Parameters.Add("@historico", SqlDbType.NVarChar).Value = Historico;
                        Command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = IdUsuarioCadastro;
                        Command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = DataMovimento;
                        Command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = 0;
                        Command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                        Command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }

                        Command.ExecuteNonQuery();
                        UteisForms.ArquivoLog(ArquivoMensagem, "Saida - <INSERT INTO movimenta_estoque> -  IdNota = " + IdNfSaida.ToString() + " Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " HISTORICO =" + Historico + "  <3> ");

                    }
                }
            }
            catch (Exception _Err)
            {
                retorno = false;
                UteisForms.ArquivoLog(ArquivoMensagem, "Saida - IdNota = " + IdNfSaida.ToString() + " Id Produto:" + IdProduto.ToString() + "  Qte :" + Quantidade.ToString() + " HISTORICO =" + Historico + "  <ERRO> " + _Err.Message);
                throw _Err;
            }

            return retorno;
        }

        /// <summary>
        /// Builds a stock card for one company, location and product. It lists every
        /// movimenta_estoque row in the date range, ordered by data_movimento, with the balance
        /// before and after each row recomputed from history instead of read from produto_estoque.
        /// </summary>
        public DataTable localizaMovimentacaoEstoque(int IdEmpresa, int IdLocalEstoque, int IdProduto, DateTime DataInicial, DateTime DataFinal)
        {
            using (SqlCommand Command = _connection.CreateCommand())
            {
                Command.CommandType = System.Data.CommandType.Text;

                // saldo_anterior sums the quantities of all rows for the same company, location
                // and product with a strictly earlier data_movimento, including rows before
                // DataInicial; ISNULL gives 0 when there are none. estoque_atual adds the row's
                // own quantity: earlier rows +10 and -4 with a current -3 give 6 and 3. Rows
                // sharing one data_movimento do not count each other, a zero quantity is labelled
                // ENTRADA, and the first column has no name.
                Command.CommandText = " SELECT " +
                    " cast(ME.data_movimento as date), " +
                    " CASE WHEN ME.quantidade < 0 THEN 'SAIDA' ELSE 'ENTRADA' END AS descricao " +
                    ", ME.historico, " +
                    " ISNULL((SELECT SUM(QUANTIDADE) FROM MOVIMENTA_ESTOQUE WHERE movimenta_estoque.data_movimento < ME.data_movimento " +
                    " AND movimenta_estoque.produto_id=ME.produto_id " +
                    " and movimenta_estoque.local_estoqueid = me.local_estoqueid " +
                    " and movimenta_estoque.empresa_id = me.empresa_id),0) AS saldo_anterior, " +
                    " ME.quantidade, " +
                    " ISNULL((SELECT SUM(QUANTIDADE) FROM MOVIMENTA_ESTOQUE WHERE movimenta_estoque.data_movimento < ME.data_movimento " +
                    " AND movimenta_estoque.produto_id=ME.produto_id " +
                    " and movimenta_estoque.local_estoqueid = me.local_estoqueid " +
                    " and movimenta_estoque.empresa_id = me.empresa_id),0) + ME.quantidade as estoque_atual "+
                    " , "+
                    "  ME.hora_cadastro, "+
                    " ME.usuario_cadastro_id "+
                    ", " +
                    "  ME.nf_saida_id , "+
                    "ME.nf_entrada_id,  " +
                    "ME.data_cadastro "+
                    " FROM movimenta_estoque ME (NOLOCK) " +

                    " WHERE ME.empresa_id = @empresa_id " +
                    "   AND ME.local_estoqueid = @local_estoqueid " +
                    "    AND ME.produto_id = @produto_id and " +
                    "    ME.data_movimento between (@data_inicial) and (@data_final) ORDER BY ME.data_movimento ";

                Command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                Command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                Command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                // BETWEEN includes both bounds; when data_movimento holds a time, a DataFinal at
                // midnight leaves out later movements of that same day.
                Command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = DataInicial;
                Command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = DataFinal;


                try
                {
                    SqlDataAdapter Da = new SqlDataAdapter(Command);
                    DataTable TabelaConsulta = new DataTable();

                    // Fill opens _connection itself if it is closed and restores that state
                    // afterwards. The command gets no Transaction, so SqlClient rejects the call
                    // while _connection has a pending local transaction.
                    Da.Fill(TabelaConsulta);
                    return TabelaConsulta;
                }
                catch (Exception _Err)
                {
                    // The table is returned only after a successful fill; any failure reaches the
                    // caller unchanged in type.
                    throw _Err;

                }
            }
        }

    }
}
