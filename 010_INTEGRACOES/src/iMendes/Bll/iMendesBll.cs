/*
 * Builds SQL text for the active products of the company in UteisEmpresa.IdEmpresa and hands it to
 * ProdutoDAO, which runs it. Each method opens its own SqlConnection inside a using block, so no
 * connection is shared between calls. Rows filtered by imendes_status become counts, raw DAO
 * objects or Model.Produto entries. Two write-back methods update status or code by EAN. The only
 * shared instance state is the log file path, fixed when the object is built; every outer catch
 * rethrows to the caller.
 */
using DAO;
using DB;
using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using UTEIS;

namespace INTEGRACOES.iMendes.Bll
{
    public class iMendesBll
    {

        /// <summary>
        /// Evaluated once per instance at construction. It takes the first ten characters of the
        /// server date's culture-formatted string and strips the slashes, so the log name changes
        /// daily only when the date renders in a form like dd/MM/yyyy.
        /// </summary>
        readonly string LogImendes = Application.StartupPath + "\\imendes\\" + "LogImendes-" + UteisForms.DataServidor().ToString().Substring(0, 10).Replace("/", "") + ".txt";

        public int QteTotalProdutos(string tipo)
        {
            try
            {
                // The inner joins drop any product missing a cost row, an ECF rate or a PIS/COFINS
                // type, so the count can be lower than the number of active products.
                string csql = @"select count(*)
                               from produto(nolock) p
                                    INNER JOIN produto_custo(NOLOCK) pc on p.produto_id = pc.produto_id
                                    INNER JOIN aliquota_ecf(NOLOCK) AL ON(pc.aliquota_ecf_id = al.aliquota_ecf_id)
                                    INNER JOIN tipo_piscofins(NOLOCK) Tpc ON(pc.tipo_piscofins_id = Tpc.tipo_piscofins_id)";
                csql = csql + " WHERE P.inativo = 'N' AND pc.empresa_id = " + UteisEmpresa.IdEmpresa;
                // The tipo value is placed inside single quotes, so passing N yields IN('N') and
                // matches exactly one status value.
                csql = csql + " AND P.imendes_status IN('" + tipo + "') ";

                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    return new ProdutoDAO(conn).TotalProdutoImendes(csql);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the same joined set as QteTotalProdutos but with tax columns. When the flag is
        /// false, no status filter is added and every active product of the company is listed.
        /// </summary>
        public ArrayList ListaProdutosEnviados(bool filtrar_pendentesEnaoEnviados)
        {
            ArrayList lista = new ArrayList();

            try
            {
                string csql = @"select P.produto_id, P.ean_principal, P.nome_produto, p.cest, p.ncm, al.nome_aliquota_ecf, 
                                        al.cod_cst, al.icms, al.reducao_base_calculo, Tpc.nome_tipo, 
                                        pc.cod_natureza_receita, p.cod_ajuste_cbenef, p.cbenef, p.aliquota_FCP, p.imendes_status
                               from produto(nolock) p
                                    INNER JOIN produto_custo(NOLOCK) pc on p.produto_id = pc.produto_id
                                    INNER JOIN aliquota_ecf(NOLOCK) AL ON(pc.aliquota_ecf_id = al.aliquota_ecf_id)
                                    INNER JOIN tipo_piscofins(NOLOCK) Tpc ON(pc.tipo_piscofins_id = Tpc.tipo_piscofins_id)";
                csql = csql + " WHERE P.inativo = 'N' AND pc.empresa_id = " + UteisEmpresa.IdEmpresa;

                if (filtrar_pendentesEnaoEnviados)
                {
                    // Pending-or-unsent means a NULL status or status N or P.
                    csql = csql + " AND ((P.imendes_status is null) OR P.imendes_status IN('N', 'P')) ";
                }

                using (SqlConnection conn = new ConexaoSql().Open())
                {

                    foreach (AppDashProdutoTributacao tributacao in new ProdutoDAO(conn).ListaProdutosPendentesImendes(csql).ToArray())
                    {
                        lista.Add(tributacao);
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lista;

        }

        /// <summary>
        /// Filter precedence: a non-empty CodigoImendes selects that single EAN; otherwise a
        /// non-empty ListaProdutosAlterados selects those EANs; otherwise the flag picks statuses
        /// NULL/N/P, and without the flag only NULL/N. A null CodigoImendes counts as non-empty, so
        /// it takes the top 1 path and the concatenation yields IN ('').
        /// </summary>
        public List<Model.Produto> ListaProdutos(bool filtrar_pendentesEnaoEnviados, string ListaProdutosAlterados, string CodigoImendes, int topReg)
        {
            List<Model.Produto> listaProdutos = new List<Model.Produto>();
            string cDescEAN = "";
            try
            {
                string csql = "";

                if (CodigoImendes != "")
                {
                    csql = @"select  top 1 P.ean_principal, P.nome_produto, P.imendes_codigo   
                                from produto (nolock) p
                                INNER JOIN produto_custo (NOLOCK) pc on p.produto_id = pc.produto_id";
                }
                else
                {
                    // topReg is formatted straight into TOP, so it must be a positive integer for
                    // the statement to run.
                    csql = string.Format(@"select  top {0} P.ean_principal, P.nome_produto, P.imendes_codigo   
                                from produto (nolock) p
                                INNER JOIN produto_custo (NOLOCK) pc on p.produto_id = pc.produto_id", topReg);
                }

                csql = csql + " WHERE P.inativo = 'N' AND pc.empresa_id = " + UteisEmpresa.IdEmpresa;
                if (CodigoImendes == "")
                {
                    if (ListaProdutosAlterados != "")
                    {
                        csql = csql + " AND P.ean_principal IN (" + UteisForms.AdicionarAspasSimples(ListaProdutosAlterados) + ")";

                    }
                    else if (filtrar_pendentesEnaoEnviados)
                    {
                        csql = csql + " AND ((P.imendes_status is null) OR P.imendes_status IN('N', 'P')) ";
                    }
                    else
                    {
                        csql = csql + " AND ((P.imendes_status is null) OR P.imendes_status IN('N')) ";
                    }
                }
                else
                {
                    // Single quotes inside the code are doubled, so an EAN such as 12'3 becomes
                    // '12''3' in the SQL.
                    csql = csql + " AND P.ean_principal IN ('" + (CodigoImendes == null ? null : CodigoImendes.Replace("'", "''")) + "')";
                }

                // The full SQL text is written to the daily log before execution, which helps
                // trace which filter branch ran.
                UteisForms.ArquivoLog(LogImendes, "<iMendesBll> ListaProdutos - ListaProdutos cSQL = " + csql);

                using (SqlConnection conn = new ConexaoSql().Open())
                {

                    foreach (Produto tributacao in new ProdutoDAO(conn).listaProdutosiMendes(csql).ToArray())
                    {
                        int Tipo = 0;
                        string refeicao = "N";
                        string cImendesCodigo = "";

                        cDescEAN = tributacao.ean_principal + " " + tributacao.nome_produto;
                        try
                        {
                            // The check reads the 13 characters after the first, so a stored
                            // 14-character EAN such as 07891234567895 is validated as
                            // 7891234567895.
                            if (!UteisNfe.ValidaEAN(tributacao.ean_principal.Substring(1, 13)))
                            {
                                // Converting through double drops leading zeros, so 07891234567895
                                // becomes 7891234567895. Type 1 marks a code that failed EAN
                                // validation; the valid branch below does the same conversion but
                                // keeps Type 0.
                                tributacao.ean_principal = Convert.ToDouble(tributacao.ean_principal).ToString();
                                Tipo = 1;
                            }
                            else
                            {
                                Tipo = 0;
                                tributacao.ean_principal = Convert.ToDouble(tributacao.ean_principal).ToString();

                            }

                            // A lookup by code overrides the type to 2 and copies the row's
                            // referencia into CodigoImendes, regardless of the EAN check.
                            if (CodigoImendes != "")
                            {
                                Tipo = 2;
                                cImendesCodigo = tributacao.referencia;
                            }

                            Model.Produto p = new Model.Produto();
                            p.Codigo = tributacao.ean_principal;
                            p.Descricao = tributacao.nome_produto;
                            p.TipoCodigo = Tipo;
                            // Refeicao is never changed from N in this method.
                            p.Refeicao = refeicao;
                            p.CodigoImendes = cImendesCodigo;

                            listaProdutos.Add(p);
                        }
                        catch (Exception)
                        {
                            UteisForms.ArquivoLog(LogImendes, "<iMendesBll> ListaProdutos - EAN Invalido  = " + cDescEAN);

                        }

                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaProdutos;

        }

        /// <summary>
        /// Lists every active product of the company with no status filter. Each entry gets the
        /// company CNPJ, or an empty string, as its code and the product name as its description.
        /// </summary>
        public List<Model.Produto> CabecalhoEnvioProdutos(bool filtrar_status_envio)
        {
            List<Model.Produto> listaProdutos = new List<Model.Produto>();

            try
            {
                string csql = @"select  P.ean_principal, P.nome_produto, P.imendes_codigo   
                                from produto (nolock) p
                                INNER JOIN produto_custo (NOLOCK) pc on p.produto_id = pc.produto_id";

                csql = csql + " WHERE P.inativo = 'N' AND pc.empresa_id = " + UteisEmpresa.IdEmpresa;

                using (SqlConnection conn = new ConexaoSql().Open())
                {

                    foreach (Produto tributacao in new ProdutoDAO(conn).listaProdutosiMendes(csql).ToArray())
                    {
                        //Cabecalho ,onde o CNPJ 
                        tributacao.ean_principal = UteisEmpresa.Cnpj;
                        // The check runs on the 13 characters after the first of the CNPJ. A CNPJ
                        // shorter than 14 characters makes Substring throw, and the outer catch
                        // rethrows it, so the whole list fails rather than one entry.
                        if (!UteisNfe.ValidaEAN(tributacao.ean_principal.Substring(1, 13)))
                        {
                            tributacao.ean_principal = "";
                        }

                        Model.Produto p = new Model.Produto();
                        p.Codigo = tributacao.ean_principal;
                        p.Descricao = tributacao.nome_produto;
                        listaProdutos.Add(p);
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaProdutos;

        }




        /// <summary>
        /// Opens a connection just for this update and passes null as the DAO's third argument.
        /// </summary>
        public void AtualizaStatusEnvio(string ean, string Status)
        {
            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    new ProdutoDAO(conn).AtualizaStatusEnvioImendes(ean, Status, null);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same pattern as AtualizaStatusEnvio: one connection per call, keyed by EAN, with null as
        /// the DAO's third argument.
        /// </summary>
        public void AtualizaCodigoImendes(string ean, string CodImendes)
        {
            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    new ProdutoDAO(conn).AtualizaCodigoImendes(ean, CodImendes, null);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
