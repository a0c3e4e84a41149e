/*
 * Provides static routines over two database connections that ConexaoSql opens according to the
 * static ConexaoSql.SetarConexao value. excluirMovimento deletes sale movements in a date range
 * through NfSaidaDAO, but only when the range ends at least 90 days before the server date.
 * CargaTXT_Produto reads product ids from a text file, reads each product's data through the
 * connection opened under "1", and passes it to the Tab* and Limpar* helpers. Every failure is
 * reported to the user or the log and returned as false rather than thrown.
 */
using DAO;
using DB;
using Newtonsoft.Json;
using POJOS;
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace UTEIS
{
    public partial class UteisLocalDB
    {
        const int HorasEntrePurgas = 6;
        const int DiasRetencaoFilaSync = 7;

        /// <summary>
        /// Both strings go through Convert.ToDateTime, so an unparsable date throws before the try
        /// block and reaches the caller.
        /// </summary>
        public static bool excluirMovimento(string dataInicial, string dataFinal)
        {            
            DateTime dtInicial = default(DateTime);
            dtInicial = Convert.ToDateTime(dataInicial);

            DateTime dtfinal = default(DateTime);
            dtfinal = Convert.ToDateTime(dataFinal);

            // Days from the final date to the server date; with a final date 100 days back
            // TotalDays is 100 and deletion proceeds, while 30 days back stops with a warning.
            TimeSpan ts = UteisForms.DataServidor().Subtract(Convert.ToDateTime(dataFinal));
            //Verificar quantidade de dias de um periodo
            if (ts.TotalDays < 90)
            {
                MessageBox.Show("A Data final não pode ser superior a " + dtfinal.AddDays(-90).ToString(), "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Formatting to yyyy/MM/dd and parsing back drops any time of day, so the DAO receives
            // both bounds at midnight.
            string DataEmIngles = string.Format("{0:yyyy/MM/dd}", dtInicial);
            string DataEmIngles2 = string.Format("{0:yyyy/MM/dd}", dtfinal);
            try
            {
                // SetarConexao is assigned before the ConexaoSql below is constructed; with
                // Tipo_ConexaoBanco other than 2 the current value is kept.
                if (ConfigFrenteCaixa.Tipo_ConexaoBanco == 2)
                {
                    ConexaoSql.SetarConexao = "2"; 
                }
                var cx = new ConexaoSql();
                using (var conn = cx.Open())
                {
                    NfSaidaDAO rmNfSaidaDAO_local =  new NfSaidaDAO(conn);
                    rmNfSaidaDAO_local.ExcluirMovimento(Convert.ToDateTime(DataEmIngles), Convert.ToDateTime(DataEmIngles2));
                }
            }
            catch(Exception ex)
            {
                // Any DAO or connection error becomes a message box and a false result, never an
                // exception to the caller.
                MessageBox.Show("erro: \nErro:" + ex.Message.ToString(), "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (ConfigFrenteCaixa.Tipo_ConexaoBanco == 2)
                {
                    ConexaoSql.SetarConexao = "2";
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the file is missing or read without error, and false only when reading
        /// throws, after writing the message to the LogsLocalDbErros log.
        /// </summary>
        public static bool CargaTXT2(string Caminho)
        {
            bool executado = true;
            if (File.Exists(Caminho))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(Caminho, System.Text.Encoding.Default))
                    {
                        Application.DoEvents();
                        string dot;
                        while ((dot = sr.ReadLine()) != null)
                        {
                            string IdPlanoPai = dot.ToString().Trim();
                        }
                    };
                }
                catch (Exception ex)
                {
                    executado = false;
                    UteisForms.ArquivoLog(LogsLocalDbErros, "CargaTxt " + ex.Message.ToString());
                }
            }
            return executado;

        }

        
        /// <summary>
        /// Unlike CargaTXT2, a missing file returns false here.
        /// </summary>
        public static bool CargaTXT_Produto(string Caminho)
        {
            bool executado = true;

            if (!File.Exists(Caminho))
            {
                return false;
            }
            try
            {
                // The connection opened under "2" holds every *_local DAO and the transaction; the
                // value must be set before new ConexaoSql() for that instance.
                ConexaoSql.SetarConexao = "2"; 
                conexaoSQLLocal = new ConexaoSql();
                using (connLocal = conexaoSQLLocal.Open())
                {
                    rmProduto_local = new ProdutoDAO(connLocal);
                    rmProdutoEan_local = new ProdutoEanDao(connLocal);
                    rmProdutoPromocaoDAO_local = new ProdutoPromocaoDAO(connLocal);
                    rmProdutoPromocaoCombo_local = new ProdutoPromocaoComboDAO(connLocal);
                    rmGenericDAO_local = new _GenericDAO(connLocal);
                    rmProdutoKitDAO_local =  new ProdutoKitDAO(connLocal);
                    rmPromocaoDAO_local = new PromocaoDAO(connLocal);
                    rmProdutoCartaoDescontoDAO_local = new ProdutoCartaoDescontoDAO(connLocal);

                    // One transaction spans the whole file, so rows written for earlier ids are
                    // committed together with the rest only at the end.
                    tran_local = connLocal.BeginTransaction();

                    // From here SetarConexao stays "1", also after a successful run.
                    ConexaoSql.SetarConexao = "1"; 
                    conexaoSQLServer = new ConexaoSql();
                    using (connServer = conexaoSQLServer.Open())
                    {
                        using (StreamReader sw = new StreamReader(Caminho, System.Text.Encoding.Default))
                        {
                            Application.DoEvents();
                            string id_produto;
                            while ((id_produto = sw.ReadLine()) != null)
                            {
                                // Each line is one product id; surrounding spaces are trimmed
                                // before use.
                                string IdPlanoPai = id_produto.ToString().Trim();
                                using (var cx = new ConexaoSql().Open()) 
                                {
                                    ProdutoDAO rmProduto_server = new ProdutoDAO(connServer);
                                    // The product is searched by produto_id within the current
                                    // company and handed to TabProdutos.
                                    TabProdutos(rmProduto_server.LocalizarRegistro(IdPlanoPai, "produto_id", null, UteisEmpresa.IdEmpresa, false));
                                }
                                ProdutoEanDao rmProdutoEan_server = new ProdutoEanDao(connServer);
                                // Convert.ToInt32 throws on a non-numeric line, which ends the
                                // whole load in the catch block before Commit.
                                string comandoProEan = "\t   SELECT E.produto_ean_id , E.produto_id , E.ean , E.descricao "
                   + "             FROM produto P(NOLOCK) "
                   + "         INNER JOIN produto_ean E (NOLOCK)ON(E.produto_id = p.produto_id) "
                   + "         WHERE P.produto_id = " + Convert.ToInt32(IdPlanoPai) + "" + "  ORDER BY E.produto_ean_id  " + "";
                                foreach (ProdutoEan itemP in rmProdutoEan_server.TodosRegistros_LocalDB(comandoProEan))
                                {
                                    ProdutoEan rmProdEan_Server = new ProdutoEan();
                                    // Null entries from the query are skipped.
                                    if (itemP != null)
                                    {
                                        TabProdutosEan(itemP);
                                    }
                                }

                            // Kit Processo DELETA TODOS
                            LimparProdutoKITLocalDB(Convert.ToInt32(IdPlanoPai));                        
                            // Kit rows for the product are cleared first and then reloaded from
                            // the "1" connection, filtered by company and product, so repeated
                            // loads do not duplicate them.
                            ProdutoKitDAO rmPD =  new ProdutoKitDAO(connServer);
                            string where = " WHERE pc.empresa_id=" + UteisEmpresa.IdEmpresa.ToString() +  " and  pk.produto_id = "+ IdPlanoPai;
                                foreach (ProdutoKit ItemPD in rmPD.TodosRegistros(where))
                                {
                                    TabProdutoKit(ItemPD);
                                }


                                // PRODUTO, cartão DESCONTO 
                                LimparProdutoCartaoDescontoLocalDB(Convert.ToInt32(IdPlanoPai));
                                // Same clear-then-reload order for card discounts, filtered only
                                // by product.
                                ProdutoCartaoDescontoDAO rmPPD =  new ProdutoCartaoDescontoDAO(connServer);
                                 where = " WHERE pp.produto_id = " + IdPlanoPai;
                                foreach (POJOS.ProdutoCartaoDesconto ItemPD in rmPPD.TodosRegistros(where))
                                {
                                    TabProdutoCartaoDesconto(ItemPD);
                                }
                            }
                        }
                    }
                    // Reached only when every line succeeded; an exception skips it and the
                    // transaction is left uncommitted when the connection is disposed.
                    tran_local.Commit();

                    //Fim da leitura
                }
            }
            catch (Exception ex)
            {
                // Resets the connection selector to "1" and logs the message; the method then
                // returns false.
                ConexaoSql.SetarConexao = "1";
                executado = false;
                UteisForms.ArquivoLog(LogsLocalDbErros, "CargaTxt " + ex.Message.ToString());
            }
            return executado;
        }
        //Fim da Carga produto
    }

    }
