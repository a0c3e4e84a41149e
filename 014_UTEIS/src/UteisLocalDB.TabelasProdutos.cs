using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using DAO;
using POJOS;

namespace UTEIS
{
    public partial class UteisLocalDB
    {
        #region "_LocalDB"

            /// <summary>
            /// Empties the local permissoes table inside tran_local. It switches the selector to
            /// "2" for the delete and always sets it back to "1", even on error. Errors are logged
            /// and rethrown, so the caller can roll back the transaction.
            /// </summary>
            private static void LimparPermissoesLocalDB()
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    String s = "DELETE FROM permissoes";
                    rmGenericDAO_local.LimpaLocalDb(s, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "LimparPermissoesLocalDB " + ex.Message.ToString());
                    throw ex;
                }

            }

            private static void LimparProdutoEanLocalDB()
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    String s = "DELETE FROM produto_ean";
                    rmGenericDAO_local.LimpaLocalDb(s, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros,"LimparEANLocalDB " + ex.Message.ToString());
                    throw ex;
                }

            }

            private static void LimparTerminaisLocalDB()
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    String s = "DELETE FROM TERMINAL";
                    rmGenericDAO_local.LimpaLocalDb(s, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "LimparTerminaisLocalDB " + ex.Message.ToString());
                    throw ex;
                }

            }

            /// <summary>
            /// Runs _cSQL as given when it is not null. When it is null, it deletes every row of
            /// nomeTabela. An empty string is not null, so it is passed through unchanged. The
            /// table name is concatenated into the SQL, so it must be a plain table name.
            /// </summary>
            private static void _LimparTabelasLocalDB(String nomeTabela, string _cSQL){
                
                string cSQL = _cSQL; 
                
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";

                    if (cSQL == null)
                    {
                        cSQL = "DELETE FROM "+ nomeTabela;
                    }

                    rmGenericDAO_local.LimpaLocalDb(cSQL, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "Limpar" + nomeTabela +"LocalDB <CATCH> Erro: " + ex.Message);
                    throw ex;
                }
            }

            /// <summary>
            /// Makes produto_id unique in the local produto_custo table. Once the index exists, a
            /// second cost row for the same product fails to insert. Any error is only logged; that
            /// includes the index already existing, so running this again is harmless. The
            /// selector is set back to "1" on every path.
            /// </summary>
            private static void ProtegeIdProduto()
            {
                try
                {
                     string cSQL =" CREATE UNIQUE NONCLUSTERED INDEX[NonClusteredIndex - 20180522 - 175156] ON[dbo].[produto_custo]  (   [produto_id] ASC  )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ";
                     DB.ConexaoSql.SetarConexao = "2";
                     UTEIS.UteisDB.ExecutaComandoSQl(cSQL);
                        
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "ProtegeIdProduto  ProtegeIdProduto:" +  ex.Message.ToString());
                }
            }

            /// <summary>
            /// Clears cost rows only for the current company (UteisEmpresa.IdEmpresa). Rows
            /// belonging to other companies stay.
            /// </summary>
            private static void LimparProdutoCustoLocalDB()
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    String s = String.Format("DELETE FROM PRODUTO_CUSTO WHERE empresa_id={0}",UteisEmpresa.IdEmpresa);
                    rmGenericDAO_local.LimpaLocalDb(s, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "LimparProdutoCustoLocalDB " + ex.Message.ToString());
                    throw ex;
                }

            }

            private static void LimparPromocaoLocalDB()
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    String s = "DELETE FROM PROMOCAO";
                    rmGenericDAO_local.LimpaLocalDb(s, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "LimparPromocaoLocalDB "  +  ex.Message.ToString());
                    throw ex;
                }
            }

            private static void LimparPromocaoProdutosLocalDB()
            {
                
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    String s = "DELETE FROM PRODUTOS_PROMOCAO";
                    rmGenericDAO_local.LimpaLocalDb(s, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "LimparPromocaoProdutoLocalDB "  +  ex.Message.ToString());
                    throw ex;
                }
            }

            private static void LimparPromocaoProdutoComboLocalDB()
            {
                
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    String s = "DELETE FROM produto_promocao_combo";
                    rmGenericDAO_local.LimpaLocalDb(s, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "LimparpROMOCAOPRODUTOCOMBOLocalDB " +  ex.Message.ToString());
                    throw ex;
                }
            }
             
            /// <summary>
            /// A ProdutoId above zero clears only that product's kit rows. Zero or a negative value
            /// clears the whole table.
            /// </summary>
            private static void LimparProdutoKITLocalDB(int ProdutoId)
            {
                
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    string s = "";
                    if (ProdutoId > 0)
                    {
                        s = String.Format("DELETE FROM produto_kit WHERE produto_id={0}", ProdutoId);
                    }
                    else 
                    { 
                        s = "DELETE FROM produto_kit "; 
                    }
                    
                    rmGenericDAO_local.LimpaLocalDb(s, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "LimparProdutoKitLocalDB "   +  ex.Message.ToString());
                    throw ex;
                }
            }

            /// <summary>
            /// Same rule as LimparProdutoKITLocalDB: a positive ProdutoId deletes that product's
            /// rows, and anything else empties the table. The log tag says Kit.
            /// </summary>
            private static void LimparProdutoCartaoDescontoLocalDB(int ProdutoId)
            {

                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    string s = "";
                    if (ProdutoId > 0)
                    {
                        s = String.Format("DELETE FROM produto_cartao_desconto WHERE produto_id={0}", ProdutoId);
                    }
                    else
                    {
                        s = "DELETE FROM produto_cartao_desconto ";
                    }

                    rmGenericDAO_local.LimpaLocalDb(s, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "LimparProdutoKitLocalDB " + ex.Message.ToString());
                    throw ex;
                }
            }

            /// <summary>
            /// Insert-or-update by id, using the same pattern as the other Tab methods. The lookup
            /// runs on a connection opened for this call, outside tran_local, and the write goes
            /// through tran_local. Errors are logged under the tag TabLogin and rethrown.
            /// </summary>
            private static void TabProdutoCartaoDesconto(POJOS.ProdutoCartaoDesconto OBJ)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        ProdutoCartaoDescontoDAO dao = new ProdutoCartaoDescontoDAO(conn);
                        if (dao.LocalizarRegistro(OBJ.produto_cartao_desconto_id, null) != null)
                        {
                            rmProdutoCartaoDescontoDAO_local.AtualizarRegistro(OBJ, tran_local);
                        }
                        else
                        {
                            rmProdutoCartaoDescontoDAO_local.InserirRegistro(OBJ, tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabLogin " +  ex.Message.ToString());
                    throw ex;
                }

            }

            private static void TabLogin(Login login)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao="2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open()){
                        LoginDAO dao = new LoginDAO(conn);
                        if (dao.LocalizarRegistro(login.login_id)!=null)
                        {
                            rmLoginDAO_local.AtualizarRegistro_LocalDB(login, tran_local);
                        }else
                        {
                            rmLoginDAO_local.InserirRegistro(login,tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao="1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao="1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabLogin " +  ex.Message.ToString());
                    throw ex;
                }
            }

            private static void TabPermissoes(POJOS.Permissoes permissoes)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        PermissoesDAO dao = new PermissoesDAO(conn);
                        if (dao.LocalizarRegistro(permissoes.IdPermissoes) != null)
                        {
                            rmPermissaoDAO_local.AtualizarRegistro(permissoes, tran_local);
                        }
                        else
                        {
                            rmPermissaoDAO_local.InserirRegistro(permissoes,tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabPermissoes " +  ex.Message.ToString());
                    throw ex;
                }
            }

            private static void TabTerminal(POJOS.Terminal terminal)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        TerminalDAO dao = new TerminalDAO(conn);
                        if (dao.LocalizarRegistro(terminal.terminal_id)!=null)
                        {
                            rmTerminalDAO_local.AtualizarRegistro(terminal, tran_local);
                        }
                        else
                        {
                            rmTerminalDAO_local.InserirRegistro(terminal,tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabTerminal " +  ex.Message.ToString());
                    throw ex;
                }
            }

            /// <summary>
            /// A null configuration is skipped without error, but a connection is still opened and
            /// the selector still cycles.
            /// </summary>
            private static void TabTerminalConfiguracao(POJOS.TerminalConfiguracao terminal)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        TerminalConfiguracaoDAO dao = new TerminalConfiguracaoDAO(conn);
                        if (terminal != null)
                        {
                            if (dao.LocalizarRegistro(terminal.terminal_id) != null)
                            {
                                rmTerminalConfiguracaoDAO_local.AtualizarRegistro(terminal, tran_local);
                            }
                            else
                            {
                                rmTerminalConfiguracaoDAO_local.InserirRegistro(terminal,tran_local);
                            }
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabConfiguracao " +  ex.Message.ToString());
                    throw ex;
                }
            }

            private static void TabEmpresa(POJOS.Empresa empresa)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        EmpresaDAO dao = new EmpresaDAO(conn);
                        // Companies are looked up with LocalizarRegistro_localDB, not
                        // LocalizarRegistro as the other types are.
                        if (dao.LocalizarRegistro_localDB(empresa.empresa_id) != null) {
                            rmEmpresaDAO_local.AtualizarRegistro(empresa, tran_local);
                        } else {
                            rmEmpresaDAO_local.InserirRegistro(empresa, tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabEmpresa " +  ex.Message.ToString());
                    throw ex;
                }
            }

            private static void TabUnidadeMedida(POJOS.UnidadeMedida unidadeMedida)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        UnidadeMedidaDAO dao = new UnidadeMedidaDAO(conn);
                        if (dao.LocalizarRegistro(unidadeMedida.unidade_medida_id) != null)
                        {
                            rmUnidadeMedidaDAO_local.AtualizarRegistro(unidadeMedida, tran_local);
                        }
                        else
                        {
                            rmUnidadeMedidaDAO_local.InserirRegistro(unidadeMedida, tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabUnidadMedida " +  ex.Message.ToString());
                    throw ex;
                }
            }

            private static void TabAliquota(POJOS.AliquotaEcf aliquotaecf)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        AliquotaEcfDAO dao = new AliquotaEcfDAO(conn);
                        if (dao.LocalizarRegistro(aliquotaecf.aliquota_ecf_id) != null)
                        {
                            rmAliquotaEcfDAO_local.AtualizarRegistro(aliquotaecf, tran_local);
                        }
                        else
                        {
                            rmAliquotaEcfDAO_local.InserirRegistro(aliquotaecf, tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabAliquota " +  ex.Message.ToString());
                    throw ex;
                }
            }

            private static void TabTipoVenda(POJOS.TipoVenda tipovenda)
            {
                try{
                    DB.ConexaoSql.SetarConexao="2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    { 
                        TipoVendaDAO dao = new TipoVendaDAO(conn);
                        if (dao.LocalizarRegistro(tipovenda.tipo_venda_id) != null) { 
                            rmTipoVendaDAO_local.AtualizarRegistro(tipovenda, tran_local);
                        } else {
                            rmTipoVendaDAO_local.InserirRegistro(tipovenda,tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao="1";
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao="1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabAliquota " +  ex.Message.ToString());
                    throw ex;
                }
            }

            private static void TabGrupos(POJOS.Grupo grupo)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        GrupoDAO dao = new GrupoDAO(conn);
                        if (dao.LocalizarRegistro(grupo.grupo_id) != null)
                        {
                            rmGrupoDAO_local.AtualizarRegistro(grupo,tran_local);
                        }
                        else
                        {
                            rmGrupoDAO_local.InserirRegistro(grupo,tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }
                    
                 catch (Exception ex)
                {
                    
                    DB.ConexaoSql.SetarConexao = "1";
                    // The log also includes MsgErroException.MensagemException, which carries
                    // whatever message another component stored last.
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabGrupos  TabGrupos - id:" + grupo.grupo_id.ToString() + ex.Message.ToString() + " MsgErroException.MensagemException " + MsgErroException.MensagemException);
           
                    throw ex;
                }
            }

            private static void TabSecao(POJOS.Secao secao)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        SecaoDAO dao = new SecaoDAO(conn);
                        if (dao.LocalizarRegistro(secao.secao_id) != null)
                        {
                            rmSecaoDAO_local.AtualizarRegistro(secao, tran_local);
                        }
                        else
                        {
                            rmSecaoDAO_local.InserirRegistro(secao, tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }

                catch (Exception ex)
                {
                    
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabSecao - secao_id:" + secao.secao_id.ToString() + ex.Message.ToString());
                    throw ex;
                }
            }

            /// <summary>
            /// Writes only the sale price of an existing local product, taken from
            /// prod.valor_venda, through AtualizarPrecoVenda with no price-change record. A null
            /// product returns early and leaves the selector untouched.
            /// </summary>
            private static void TabPrecos(POJOS.Produto prod)
            {
                try
                {
                    if (prod == null){
                        return;
                    }
                    DB.ConexaoSql.SetarConexao = "2";
                    // Unlike the other Tab methods, this uses the shared connLocal and opens no
                    // connection of its own.
                    ProdutoDAO dao = new ProdutoDAO(connLocal);
                    POJOS.ProdutoCusto rmProdutoCusto = new POJOS.ProdutoCusto();
                    rmProdutoCusto.produto_id = prod.produto_id;
                    rmProdutoCusto.preco_venda = prod.valor_venda;
                    rmProduto_local.AtualizarPrecoVenda(rmProdutoCusto, (POJOS.ProdutoAlteracaoPreco)null, tran_local);
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabPrecos - Produtoid:" + prod.produto_id.ToString() + ex.Message.ToString());
                    throw ex;
                }
            }

            /// <summary>
            /// Inserts or updates one product in the local database. Unlike most Tab methods, this
            /// one logs errors and does not rethrow them, so one bad product does not stop a batch.
            /// A null product returns before the selector is changed.
            /// </summary>
            private static void TabProdutos(POJOS.Produto prod)
            {
                
                try
                {
                    if (prod==null){
                        return;
                    }

                    DB.ConexaoSql.SetarConexao="2";
                    using (System.Data.SqlClient.SqlConnection conn = new DB.ConexaoSql().Open()) {

                        ProdutoDAO dao = new ProdutoDAO(conn);
                        // The existence check runs on a separate connection outside tran_local,
                        // while the write goes through tran_local. Rows written earlier in the
                        // same open transaction may not be visible to this check.
                        if (dao.LocalizarRegistro_localDB(prod.produto_id, null) != null) 
                        {
                            rmProduto_local.AtualizarRegistro(prod, tran_local);
                        } 
                        else 
                        {
                            rmProduto_local.InserirRegistro(prod, tran_local);
                        }
                    }

                    DB.ConexaoSql.SetarConexao = "1";

                        
                    
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabProd - Produtoid:" + prod.produto_id.ToString() + ex.Message.ToString());
                    
                }
            }

            /// <summary>
            /// Despite the name, this runs the lookup on selector "1" and deletes the product
            /// locally through ExcluiProdutosLocalDB only when that lookup finds nothing. Errors
            /// are logged and swallowed. The selector ends at "1" on every path.
            /// </summary>
            private static void ConsultaExclusaoProdutoLocalDb(POJOS.Produto prod)
            {
                
                try
                {
                    if (prod == null){
                        return;
                    }

                    DB.ConexaoSql.SetarConexao = "1";
                    using (System.Data.SqlClient.SqlConnection conn = new DB.ConexaoSql().Open()) {

                        ProdutoDAO dao = new ProdutoDAO(conn);
                        if (dao.LocalizarRegistro_localDB(prod.produto_id, null) == null) 
                        {
                            ExcluiProdutosLocalDB(prod);
                        } 
                        
                    }
                    DB.ConexaoSql.SetarConexao = "1";
                        
                    
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabProd - Produtoid:" + prod.produto_id.ToString() + ex.Message.ToString());
                    
                }

            }

            /// <summary>
            /// Updates the cost of an existing product through AtualizarCusto; it never inserts. It
            /// rethrows on failure, unlike TabProdutos.
            /// </summary>
            private static void TabProdutoCusto(POJOS.ProdutoCusto prod)
            {
                try
                {
                    if (prod == null) {
                        return;
                    }
                    
                    DB.ConexaoSql.SetarConexao = "2";
                    rmProduto_local.AtualizarCusto(prod, tran_local);
                    
                    DB.ConexaoSql.SetarConexao = "1";
                    
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros,"TabProd - Produtoid:" + prod.produto_id.ToString() + ex.Message.ToString());
                    throw ex;
                }
            }

            /// <summary>
            /// Looks the barcode up by its produto_ean_id turned into text. Errors are logged and
            /// not rethrown, so a batch of barcodes keeps going.
            /// </summary>
            private static void TabProdutosEan(POJOS.ProdutoEan prod)
            {
                
                try
                {
                    DB.ConexaoSql.SetarConexao="2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        ProdutoEanDao dao = new ProdutoEanDao(conn);
                        if (dao.LocalizarRegistroID(prod.produto_ean_id.ToString(), null) != null) {
                            rmProdutoEan_local.AtualizarRegistro(prod, tran_local);
                        } else {
                            rmProdutoEan_local.InserirRegistro(prod, tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                        
                    
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros,"TabProdEan - Produtoid:" + prod.produto_id.ToString() + ex.Message.ToString());
                }
            }

            /// <summary>
            /// Promotion, promotion-product, promotion-combo and kit upserts log errors and swallow
            /// them. A failed row is left out silently while the rest of the sync carries on.
            /// </summary>
            private static void TabPromocao(POJOS.Promocao prod)
            {
                
                try
                {
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        PromocaoDAO dao = new PromocaoDAO(conn);
                        if (dao.LocalizarRegistro(prod.promocao_id, null) != null) {
                            rmPromocaoDAO_local.AtualizarRegistro(prod, tran_local);
                        } else {
                            rmPromocaoDAO_local.InserirRegistro(prod, tran_local);
                        }
                    }

                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                        
                    
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros,"TabPromocao - id:" + prod.promocao_id.ToString() + ex.Message.ToString());
                }

            }

            private static void TabProdutoPromocao(POJOS.ProdutoPromocao prod)
            {
                try
                {
                    
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        ProdutoPromocaoDAO dao = new ProdutoPromocaoDAO(conn);
                        if (dao.LocalizarRegistro(prod.IdProdutoPromocao, null) != null) {
                            rmProdutoPromocaoDAO_local.AtualizarRegistro(prod, tran_local);
                        } else {
                            rmProdutoPromocaoDAO_local.InserirRegistro(prod, tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                        
                    
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros,"TabPromocaoProduto - id:" + prod.IdProdutoPromocao.ToString() + ex.Message.ToString());
                    
                }
            }

            private static void TabProdutoPromocaoCombo(POJOS.ProdutoPromocaoCombo prod)
            {
                try
                {
                    
                    DB.ConexaoSql.SetarConexao = "2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        ProdutoPromocaoComboDAO dao = new ProdutoPromocaoComboDAO(conn);
                        if (dao.LocalizarRegistro(prod.produto_promocao_combo_id, null) != null) {
                            rmProdutoPromocaoCombo_local.AtualizarRegistro(prod, tran_local);
                        } else {
                            rmProdutoPromocaoCombo_local.InserirRegistro(prod,tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                        
                    
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros,"TabPromocaoCombo - id:" + prod.produto_id.ToString() + ex.Message.ToString());
                   
                }
            }

            private static void TabProdutoKit(POJOS.ProdutoKit prod)
            {
                try
                {
                    DB.ConexaoSql.SetarConexao="2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        ProdutoKitDAO dao = new ProdutoKitDAO(conn);
                        if (dao.LocalizarRegistro(prod.produto_kit_id)!=null)
                        {
                            rmProdutoKitDAO_local.AtualizarRegistro(prod, tran_local);
                        }
                        else
                        {
                            rmProdutoKitDAO_local.InserirRegistro(prod,tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                }
                catch (Exception ex)
                {
                    DB.ConexaoSql.SetarConexao = "1";
                    UteisForms.ArquivoLog(LogsLocalDbErros, "TabPromocaoCombo - id:" + prod.produto_id.ToString() + ex.Message.ToString());
                   
                }
            }

            /// <summary>
            /// Errors here and in TabProdutoEstoque are rethrown without being logged.
            /// </summary>
            private static void TabLocalEstoque(POJOS.LocalEstoque prod)
            {
                
                try{
                    DB.ConexaoSql.SetarConexao="2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        LocalEstoqueDAO dao = new LocalEstoqueDAO(conn);

                        if (dao.LocalizarRegistro(prod.local_estoque_id, null) != null) {
                            rmLocalEstoqueDAO_local.AtualizarRegistro(prod, tran_local);
                        } else {
                            rmLocalEstoqueDAO_local.InserirRegistro(prod, tran_local);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                    
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao="1";
                    throw ex;
                }
            }

            /// <summary>
            /// Unlike the other Tab methods, this writes through the DAO on its own connection with
            /// no transaction, not through tran_local. A rollback of tran_local does not undo stock
            /// written here.
            /// </summary>
            private static void TabProdutoEstoque(POJOS.ProdutoEstoque prod)
            {
                
                try{
                    DB.ConexaoSql.SetarConexao="2";
                    DB.ConexaoSql ConexaoSql = new DB.ConexaoSql();
                    using (System.Data.SqlClient.SqlConnection conn = ConexaoSql.Open())
                    {
                        ProdutoEstoqueDAO dao = new ProdutoEstoqueDAO(conn);
                        if (dao.LocalizarRegistro(prod.IdProdutoEstoque, null) != null) {
                            dao.AtualizarRegistro(prod);
                        } else {
                            dao.InserirRegistro(prod,null);
                        }
                    }
                    ConexaoSql.Close();
                    DB.ConexaoSql.SetarConexao = "1";
                    
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao="1";
                    throw ex;
                }
            }

            /// <summary>
            /// Posts stock movements for the items of one issued consumer sales invoice. Only items
            /// whose consolida_estoque is "N" are posted; any other value, including null, skips
            /// the item. Every item is sent with the same Operacao. An empty item list posts
            /// nothing. It leaves the connection selector at "2" whether it ends normally or by
            /// exception, unlike the Tab and Limpar methods, which leave it at "1".
            /// </summary>
            private static void acertaEstoque(int Operacao, int idNota)
            {
                // The invoice items are read through selector "1", so this is set before the
                // connection below is opened. The selector is a static, process-wide setting, so
                // it also decides what any other code that opens a connection at this moment will
                // use.
                DB.ConexaoSql.SetarConexao = "1";
                try{    
                    
                    using (System.Data.SqlClient.SqlConnection conn = new DB.ConexaoSql().Open())
                    {
                        NfSaidaItensDAO DAO = new NfSaidaItensDAO(conn);
                        List<POJOS.NfSaidaItens> lNfSaidaItens = DAO.TodosRegistros(idNota, null).ToList();
                        foreach (POJOS.NfSaidaItens item in lNfSaidaItens)
                        {
                            if (item.consolida_estoque == "N")
                            {
                                int IdOperacaoEstorno = 0;
                                int IdProduto = item.produto_id;
                                int IdLocalEstoque = item.local_estoque_id;
                                Decimal Quantidade = item.quantidade;
                                Decimal PrecoVenda = item.preco_venda;
                                Decimal iQuantidadeAnterior = item.quantidade_anterior;
                                string sCFop = item.cfop;
                                string sHistorico = "";
                                int iNfItens = item.nf_saida_itens_id;
                                decimal dPrecoCusto = item.valor_custo;
                                DateTime? dDataMovimento = item.data_saida;

                                sHistorico = "Terminal : " + POJOS.ConfigFrenteCaixa.IdTerminal.ToString() + " - NFCE : " + idNota.ToString();

                                // A previous quantity above zero marks the item as posted before.
                                // Such a movement goes out with reversal operation 10, and all
                                // others with 0. For example, quantidade_anterior = 2 gives
                                // IdOperacaoEstorno = 10, while 0 or a negative value leaves it at
                                // 0.
                                if (iQuantidadeAnterior > 0)
                                    IdOperacaoEstorno = 10;


                                // Convert.ToDateTime on a null data_saida returns
                                // DateTime.MinValue rather than throwing, so an item with no
                                // departure date is posted with that minimum date.
                                atualizaEstoque(idNota, IdProduto, IdLocalEstoque, Quantidade, PrecoVenda, sHistorico, iNfItens, iQuantidadeAnterior, Operacao, IdOperacaoEstorno, sCFop, dPrecoCusto, Convert.ToDateTime(dDataMovimento));

                            }
                        }
                    }

                    // Sets the selector back to "2" for the caller, which is expected to continue
                    // with work on selector "2".
                    DB.ConexaoSql.SetarConexao ="2";
                  
                }
                catch (Exception ex){
                    DB.ConexaoSql.SetarConexao="2";
                    UteisForms.ArquivoLog(LogsLocalDbErros,"AceertaEstoque"+ ex.Message.ToString());
                    throw ex;
                    }
            }

            /// <summary>
            /// Builds one stock movement and hands it to rmUteisEstoque inside tran, not
            /// tran_local. Failures are logged, shown in a message box and rethrown, so
            /// acertaEstoque stops and its caller sees that the movement failed.
            /// </summary>
            private static void atualizaEstoque(int idNota,
                                              int IdProduto, 
                                              int IdLocalEstoque, 
                                              Decimal Quantidade, 
                                              Decimal PrecoVenda, 
                                              string Historico,
                                              int IdNfItens, 
                                              decimal QuantidadeAnterior, 
                                              int Operacao, 
                                              int IdOperacaoEstorno,
                                              string Cfop,
                                              decimal PrecoCusto,
                                              DateTime DataMovimento)
            {   

                try{

                    // The movement is stored in a shared static field rather than a local
                    // variable. Each call overwrites it, so it only ever holds the last item
                    // posted.
                    rmMovimentaEstoque = new POJOS.MovimentaEstoque();
                    rmMovimentaEstoque.IdEmpresa = UTEIS.UteisEmpresa.IdEmpresa;
                    rmMovimentaEstoque.IdLocalEstoque = IdLocalEstoque;
                    rmMovimentaEstoque.IdProduto = IdProduto;
                    rmMovimentaEstoque.IdOperacaoMovimentaEstoque = Operacao;
                    rmMovimentaEstoque.Quantidade = Quantidade;
                    rmMovimentaEstoque.PrecoCusto = PrecoCusto;
                    rmMovimentaEstoque.Historico = Historico;
                    rmMovimentaEstoque.IdUsuarioCadastro = POJOS.ConfigFrenteCaixa.IdOperador;
                    rmMovimentaEstoque.IdNfItens = IdNfItens;
                    rmMovimentaEstoque.QuantidadeAnterior = QuantidadeAnterior;
                    rmMovimentaEstoque.IdOperacaoEstorno = IdOperacaoEstorno;
                    rmMovimentaEstoque.CFOP = Cfop;
                    rmMovimentaEstoque.nf_saida_id = idNota;
                    rmMovimentaEstoque.data_movimento = DataMovimento;

                    rmUteisEstoque.atualizaEstoque(rmMovimentaEstoque, tran);
                    // Operation 6 is the only one that shows a confirmation box. That box blocks
                    // the thread until the operator closes it, so a sync pass that posts operation
                    // 6 for several items stops at each one.
                    if (rmMovimentaEstoque.IdOperacaoMovimentaEstoque == 6){
                        MessageBox.Show("Item Excluído com sucesso!", "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }

                }catch(Exception ex){
                    UteisForms.ArquivoLog(LogsLocalDbErros, "AceertaEstoque" + ex.Message.ToString());
                    MessageBox.Show(" Erro :: " + ex.Message);
                    throw ex;
                }

            }
        #endregion "_LocalDB"
    }
}
