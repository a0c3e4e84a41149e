/*
 * Builds the row sets that a dashboard reads from the company's sales notes, cash-register shifts,
 * payables, logins and product tax settings. Each public method opens its own connection through
 * ConexaoSql inside a using block, so the connection is disposed even when a query throws. Every
 * method except CadastrarCliente reads rows through a DAO and copies each one into a new AppDash
 * object stamped with UteisEmpresa.Cnpj; apart from ListaLogin, the SQL those DAOs run is built
 * here as a string. Date windows are computed from UteisForms.DataServidor, and the carga
 * argument, where a method takes one, narrows them. Company id, CNPJ, configuration flags and
 * module state are read from static holders (UteisEmpresa, ConfiguracaoSistema, Informativo,
 * ConexaoSql.SetarConexao), so those must be loaded before any call.
 */
using DB;
using System;
using System.Data.SqlClient;

using UTEIS;
using DAO;
using POJOS;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
    /// <summary>
    /// Holds no fields, so instances are interchangeable and no call depends on an earlier one.
    /// Each list method builds a new list during the call. Any failure reaches the caller, because
    /// every method catches only to rethrow.
    /// </summary>
    public class AppDashBll
    {

        /// <summary>
        /// Inserts one Pessoa through PessoaDAO on a connection opened just for this call. The
        /// second argument to InserirRegistro is passed as null.
        /// </summary>
        public bool CadastrarCliente(Pessoa cad)
        {
            try
            {
                // The using block disposes the connection when the insert returns and also when it
                // throws.
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    //Tenta inserir o ...
                    PessoaDAO dao = new PessoaDAO(conn);
                    dao.InserirRegistro(cad, null);
                }
            }
            catch (Exception ex)
            {
                // Rethrows so the caller decides how to report a failed insert. By this point the
                // using block has already disposed the connection.
                throw ex;
            }

            // The method returns true only when InserirRegistro finished without an exception. A
            // failure surfaces as an exception, never as false.
            return true;
        }

        public List<AppDashUsuario> ListaLogin()
        {
            // The list is created only after the connection opens. An earlier failure is rethrown,
            // so the method does not return null.
            List<AppDashUsuario> listaRet = null;
            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    LoginDAO dao = new LoginDAO(conn);
                    listaRet = new List<AppDashUsuario>();

                    foreach (Login log in dao.TodosRegistros(""))
                    {
                        AppDashUsuario item = new AppDashUsuario();
                        // The login name goes through removeCaracteresEspeciais before it is sent,
                        // in the same way as the company name below.
                        item.usuario = UteisForms.removeCaracteresEspeciais(log.nome_login);
                        // Only the exact value "N" counts as active. "S", any other text or null
                        // all give bloqueado = 1.
                        if (log.inativo == "N")
                        {
                            item.bloqueado = 0;
                        }
                        else
                        {
                            item.bloqueado = 1;
                        }
                        // Either flag is enough. For example, administrador "N" with supervisor
                        // "S" gives admin = 1. Only when both differ from "S" does admin stay 0.
                        if ((log.administrador == "S") || (log.supervisor == "S"))
                        {
                            item.admin = 1;
                        }
                        else
                        {
                            item.admin = 0;
                        }
                        item.usuario_id = log.login_id;
                        // CNPJ and company name come from the static UteisEmpresa, so they are
                        // identical on every row of the list.
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.razao_social = UteisForms.removeCaracteresEspeciais(UteisEmpresa.RazaoSocial);
                        // The stored password is converted with ToString and passed to
                        // Criptografia.DescriptografaTexto, so the decrypted text goes into the
                        // dashboard row.
                        item.senha = Criptografia.DescriptografaTexto(log.senha_login.ToString());

                        // A null module flag is sent as the text "0". Any other value, including
                        // an empty string, is copied unchanged.
                        if (Informativo.modulo_dashboard == null)
                        {
                            item.modulo_ativado = "0";
                        }
                        else
                        {
                            item.modulo_ativado = Informativo.modulo_dashboard;
                        }
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return listaRet;
        }

        /// <summary>
        /// Returns one row per month that has finished outgoing notes. Each row holds sales
        /// (tVenda), cost of goods (tCMV), returns (tDevol) and expenses. The source of the
        /// expenses depends on ConfiguracaoSistema.dre_despesas_origem_cp.
        /// </summary>
        public List<AppDashReceitaDespesa> ListaReceitaDespesa(string carga)
        {
            List<AppDashReceitaDespesa> listaRet = null;

            string ini = "", fim = "", sql;
            // The default window runs from one year before the server date to the server date. For
            // example, on the 15th of a month, ini is the 15th of that month a year earlier.
            // ToShortDateString uses the current culture, and the result is pasted between quotes
            // in the SQL, so the database must read that format.
            ini = UteisForms.DataServidor().AddYears(-1).ToShortDateString();
            fim = UteisForms.DataServidor().ToShortDateString();
            // Only "1" narrows the window to the current month. Any other value, including null,
            // keeps the one-year window.
            if (carga == "1")
            {
                //primeiro dia do mes corrente
                ini = UteisForms.PrimeiroDiaMes(UteisForms.DataServidor()).ToShortDateString();
                fim = UteisForms.DataServidor().ToShortDateString();
            }

            sql = "";


            //adicionado as despesas debito do caixa
            if (ConfiguracaoSistema.dre_despesas_origem_cp == "S") //despesas oriundos de contas a pagar
            {
                // Expenses here are paid payables (receber_pagar 'P' with a data_pagamento),
                // summed by payment month, leaving out the account list in plano_conta_cmv. The
                // outer query groups finished notes by month. Each column is a correlated subquery
                // matched only on month and year, so a month that is partly inside the window
                // still gets full-month totals. A month with expenses but no finished sale yields
                // no row. Sales add up round(qty*price - discount + despesas, 2) per item: 2 ×
                // 10.00 − 1.00 + 0.50 = 19.50. Placeholders {0}, {1}, {2}, {4} and {5} all receive
                // IdEmpresa.
                sql = String.Format("SELECT MONTH(S.data_saida) AS 'Mes', YEAR(S.data_saida) AS 'ano' ,   \r\n                    (SELECT  sum(round((((NI2.quantidade * NI2.preco_venda) - NI2.valor_desconto) + NI2.valor_despesas), 2))\r\n                        FROM nf_saida_itens NI2(NOLOCK)\r\n                        INNER JOIN nf_saida S2(NOLOCK) ON(NI2.nf_saida_id = S2.nf_saida_id)\r\n                        INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S2.natureza_operacao_id)\r\n                        WHERE s2.empresa_id = {0}  AND N.tipo = 'S'  AND S2.STATUS_NF_SAIDA = 'F' AND S2.status_sefaz NOT IN(3, 101)\r\n                            AND s2.natureza_operacao_id = 13 AND NI2.CFOP NOT IN('5929')\r\n                            AND MONTH(S.data_saida) = MONTH(S2.data_saida) and YEAR(S.data_saida) = YEAR(S2.DATA_SAIDA)  AND S2.STATUS_SEFAZ NOT IN(3, 101)) as tVenda ,\r\n                    (SELECT  sum(round(NI2.valor_custo * NI2.quantidade, 2))\r\n                         FROM nf_saida_itens NI2(NOLOCK)\r\n                         INNER JOIN nf_saida S2(NOLOCK) ON(NI2.nf_saida_id = S2.nf_saida_id)\r\n                        INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S2.natureza_operacao_id)\r\n                         WHERE s2.empresa_id = {1} AND N.tipo = 'S'  AND S2.STATUS_NF_SAIDA = 'F' AND S2.status_sefaz NOT IN(3, 101)\r\n                            AND s2.natureza_operacao_id IN(13) AND NI2.CFOP NOT IN('5929')\r\n                            AND MONTH(S.data_saida) = MONTH(S2.data_saida) and YEAR(S.data_saida) = YEAR(S2.DATA_SAIDA)  AND S2.STATUS_SEFAZ NOT IN(3, 101)) as tCMV ,\r\n                    (SELECT  sum(round((((NI2.quantidade * NI2.preco_venda) - NI2.valor_desconto) + NI2.valor_despesas), 2))\r\n                        FROM nf_saida_itens NI2(NOLOCK)\r\n                        INNER JOIN nf_saida S2(NOLOCK) ON(NI2.nf_saida_id = S2.nf_saida_id)\r\n                        INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S2.natureza_operacao_id)\r\n                        WHERE s2.empresa_id = {2} AND S2.STATUS_NF_SAIDA = 'F' AND S2.status_sefaz NOT IN(3, 101)\r\n                            AND NI2.CFOP IN('1202', '1411') \r\n\t\t                    AND MONTH(S.data_saida) = MONTH(S2.data_saida) and YEAR(S.data_saida) = YEAR(S2.DATA_SAIDA)  AND S2.STATUS_SEFAZ NOT IN(3, 101)) as tDevol,\r\n\t\t            (SELECT sum(CP.valor_pago) FROM conta_pagar_receber CP(NOLOCK)\r\n                           INNER JOIN plano_conta pc(NOLOCK) ON(pc.plano_conta_id = CP.plano_conta_id)\r\n                            WHERE CP.receber_pagar = 'P' AND CP.plano_conta_id NOT IN({3}) and\r\n                            CP.empresa_id = {4}  AND CP.data_pagamento is not null AND MONTH(S.data_saida) = MONTH(CP.data_pagamento) and YEAR(S.data_saida) = YEAR(CP.data_pagamento))  as despesas                      \r\n                    FROM nf_saida S(NOLOCK)\r\n                        INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id)\r\n                        WHERE s.empresa_id =  {5}   AND N.tipo = 'S'  AND S.STATUS_NF_SAIDA = 'F'\r\n                        AND S.data_saida BETWEEN '{6}' AND  '{7}'  AND S.STATUS_SEFAZ NOT IN(3, 101) \r\n                        GROUP BY MONTH(s.data_saida) , YEAR(s.data_saida) ORDER BY YEAR(s.data_saida), MONTH(s.data_saida) ", UteisEmpresa.IdEmpresa, UteisEmpresa.IdEmpresa, UteisEmpresa.IdEmpresa, ConfiguracaoSistema.plano_conta_cmv, UteisEmpresa.IdEmpresa, UteisEmpresa.IdEmpresa, ini, fim);
            }
            else
            {
                // This branch differs only in the expense column. It sums valor_debito from
                // conta_movimentacao on accounts whose plano_conta classificao_conta is 'D',
                // matched by data_lancamento month, again leaving out the plano_conta_cmv list.
                // The value of plano_conta_cmv is pasted into NOT IN(...), so it must read as a
                // valid SQL list.
                sql = String.Format("SELECT MONTH(S.data_saida) AS 'Mes', YEAR(S.data_saida) AS 'ano' ,   \r\n                    (SELECT  sum(round((((NI2.quantidade * NI2.preco_venda) - NI2.valor_desconto) + NI2.valor_despesas), 2))\r\n                        FROM nf_saida_itens NI2(NOLOCK)\r\n                        INNER JOIN nf_saida S2(NOLOCK) ON(NI2.nf_saida_id = S2.nf_saida_id)\r\n                        INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S2.natureza_operacao_id)\r\n                        WHERE s2.empresa_id = {0}  AND N.tipo = 'S'  AND S2.STATUS_NF_SAIDA = 'F' AND S2.status_sefaz NOT IN(3, 101)\r\n                            AND s2.natureza_operacao_id = 13 AND NI2.CFOP NOT IN('5929')\r\n                            AND MONTH(S.data_saida) = MONTH(S2.data_saida) and YEAR(S.data_saida) = YEAR(S2.DATA_SAIDA)  AND S2.STATUS_SEFAZ NOT IN(3, 101)) as tVenda ,\r\n                    (SELECT  sum(round(NI2.valor_custo * NI2.quantidade, 2))\r\n                         FROM nf_saida_itens NI2(NOLOCK)\r\n                         INNER JOIN nf_saida S2(NOLOCK) ON(NI2.nf_saida_id = S2.nf_saida_id)\r\n                        INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S2.natureza_operacao_id)\r\n                         WHERE s2.empresa_id = {1} AND N.tipo = 'S'  AND S2.STATUS_NF_SAIDA = 'F' AND S2.status_sefaz NOT IN(3, 101)\r\n                            AND s2.natureza_operacao_id IN(13) AND NI2.CFOP NOT IN('5929')\r\n                            AND MONTH(S.data_saida) = MONTH(S2.data_saida) and YEAR(S.data_saida) = YEAR(S2.DATA_SAIDA)  AND S2.STATUS_SEFAZ NOT IN(3, 101)) as tCMV ,\r\n                    (SELECT  sum(round((((NI2.quantidade * NI2.preco_venda) - NI2.valor_desconto) + NI2.valor_despesas), 2))\r\n                        FROM nf_saida_itens NI2(NOLOCK)\r\n                        INNER JOIN nf_saida S2(NOLOCK) ON(NI2.nf_saida_id = S2.nf_saida_id)\r\n                        INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S2.natureza_operacao_id)\r\n                        WHERE s2.empresa_id = {2} AND S2.STATUS_NF_SAIDA = 'F' AND S2.status_sefaz NOT IN(3, 101)\r\n                            AND NI2.CFOP IN('1202', '1411') \r\n\t\t                    AND MONTH(S.data_saida) = MONTH(S2.data_saida) and YEAR(S.data_saida) = YEAR(S2.DATA_SAIDA)  AND S2.STATUS_SEFAZ NOT IN(3, 101)) as tDevol,\r\n                    (SELECT sum(CP.valor_debito)   FROM conta_movimentacao CP(NOLOCK)\r\n                               INNER JOIN plano_conta pc(NOLOCK) ON(pc.plano_conta_id = CP.plano_conta_id)\r\n                               WHERE pc.classificao_conta = 'D' AND CP.plano_conta_id NOT IN({3})\r\n                               and CP.empresa_id = {4} AND MONTH(S.data_saida) = MONTH(CP.data_lancamento) and YEAR(S.data_saida) = YEAR(CP.data_lancamento))  as despesas\r\n                    FROM nf_saida S(NOLOCK)\r\n                        INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id)\r\n                        WHERE s.empresa_id =  {5}   AND N.tipo = 'S'  AND S.STATUS_NF_SAIDA = 'F'\r\n                        AND S.data_saida BETWEEN '{6}' AND  '{7}'  AND S.STATUS_SEFAZ NOT IN(3, 101) \r\n                        GROUP BY MONTH(s.data_saida) , YEAR(s.data_saida) ORDER BY YEAR(s.data_saida), MONTH(s.data_saida) ", UteisEmpresa.IdEmpresa, UteisEmpresa.IdEmpresa, UteisEmpresa.IdEmpresa, ConfiguracaoSistema.plano_conta_cmv, UteisEmpresa.IdEmpresa, UteisEmpresa.IdEmpresa, ini, fim);
            }

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashReceitaDespesa>();

                    // The DAO already returns AppDashReceitaDespesa rows. They are copied into new
                    // objects so that cnpj can be added. Only month, year, vendas, cmv, devolucoes
                    // and despesas are carried over, and compras keeps its default.
                    foreach (AppDashReceitaDespesa log in dao.RelReceitasDespesasAppDash(sql))
                    {
                        AppDashReceitaDespesa item = new AppDashReceitaDespesa();
                        item.ano = log.ano;
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.mes = log.mes;
                        item.vendas = log.vendas;
                        item.cmv = log.cmv;
                        item.devolucoes = log.devolucoes;
                        item.despesas = log.despesas;
                        listaRet.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns one row per month with finished outgoing notes, holding the total of their
        /// valor_nf (tSAIDAS) and the total of incoming notes for the same month (tENTRADAS). The
        /// window and the carga rule are the same as in ListaReceitaDespesa.
        /// </summary>
        public List<AppDashReceitaDespesa> ListaComprasVendas(string carga)
        {
            List<AppDashReceitaDespesa> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddYears(-1).ToShortDateString();
            fim = UteisForms.DataServidor().ToShortDateString();
            if (carga == "1")
            {
                //primeiro dia do mes corrente
                ini = UteisForms.PrimeiroDiaMes(UteisForms.DataServidor()).ToShortDateString();
                fim = UteisForms.DataServidor().ToShortDateString();
            }

            sql = "";

            // Purchases are nf_entrada notes with status 'F' or 'X' and natureza tipo 'E', matched
            // to the sales month by month and year only. ISNULL turns a month with no purchases
            // into 0 instead of NULL. The entry table filters on E.empresaid, while the sales
            // table uses empresa_id. Both placeholders {0} and {1} receive IdEmpresa.
            sql = String.Format("SELECT MONTH(S.data_saida) AS 'Mes', YEAR(S.data_saida) AS 'ano' , sum(s.valor_nf) as tSAIDAS,                       \r\n                      ISNULL((SELECT  sum(E.valor_nf)\r\n                         FROM nf_entrada E(NOLOCK)                                                 \r\n                         INNER JOIN natureza_operacao N2(NOLOCK) ON(N2.natureza_operacao_id = E.natureza_operacao_id)\r\n                         WHERE E.empresaid = {0} AND E.status_nf_entrada IN ('F','X')\r\n                            AND N2.tipo = 'E'   AND MONTH(E.data_entrada) = MONTH(S.data_saida) and YEAR(S.data_saida) = YEAR(E.DATA_ENTRADA)),0)   as tENTRADAS \r\n                    \r\n                    FROM nf_saida S(NOLOCK)\r\n                        INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id)\r\n                        WHERE s.empresa_id =  {1}   AND N.tipo = 'S'  AND S.STATUS_NF_SAIDA = 'F'\r\n                        AND S.data_saida BETWEEN '{2}' AND  '{3}'  AND S.STATUS_SEFAZ NOT IN(3, 101) \r\n                        GROUP BY MONTH(s.data_saida) , YEAR(s.data_saida) ORDER BY YEAR(s.data_saida), MONTH(s.data_saida) ", UteisEmpresa.IdEmpresa, UteisEmpresa.IdEmpresa, ini, fim);

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashReceitaDespesa>();

                    // Only vendas and compras are copied from each DAO row, together with month,
                    // year and cnpj. The cost, return and expense fields stay at their defaults.
                    foreach (AppDashReceitaDespesa log in dao.RelVendasComprasAppDash(sql))
                    {
                        AppDashReceitaDespesa item = new AppDashReceitaDespesa();
                        item.ano = log.ano;
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.mes = log.mes;
                        item.vendas = log.vendas;
                        item.compras = log.compras;
                        listaRet.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }


        /// <summary>
        /// Returns the finished sales of one calendar year grouped by month, with the sale value
        /// and two cost totals, in month order. RelVendasLucroLiquidoAnualAppDash reads the rows.
        /// </summary>
        public List<AppDashVendasAnual> ListaVendaMensal(string carga)
        {
            List<AppDashVendasAnual> listaRet = null;

            string ano = UteisForms.DataServidor().Year.ToString();

            // The bounds are built as day/month/year text, while other methods use
            // ToShortDateString. For a server year Y, the window is '01/01/Y' to '31/12/Y'. The
            // database must read both styles the same way for the filters to agree.
            string ini = "01/01/" + ano;
            string fim = "31/12/" + ano;

            // With "1", the window becomes the first day of the current month up to the server
            // date. Other values keep the whole year.
            if(carga == "1")
            {
                ini = UteisForms.PrimeiroDiaMes(UteisForms.DataServidor()).ToShortDateString();
                fim = UteisForms.DataServidor().ToShortDateString();
            }

            // Only items of finished notes with natureza_operacao_id 13 and tipo 'S' count,
            // excluding status_sefaz 3 and 101. tVenda rounds each item to 2 places before
            // summing. The two cost columns multiply the unit cost by the quantity without
            // rounding.
            string sql = " SELECT MONTH(S.data_saida) AS 'Mes', YEAR(S.data_saida) AS 'ano' ,   sum(round((((NI.quantidade * NI.preco_venda) - NI.valor_desconto) + NI.valor_despesas), 2)) as tVenda ,  Sum(NI.valor_custo * NI.quantidade ) AS valor_custo , Sum(NI.custo_final * NI.quantidade ) AS custo_final  FROM nf_saida_itens NI(NOLOCK)    INNER JOIN nf_saida S(NOLOCK) ON(NI.nf_saida_id = S.nf_saida_id)    INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id)   LEFT JOIN terminal T(NOLOCK) ON(T.terminal_id = S.terminal_id)  WHERE s.empresa_id = " + UteisEmpresa.IdEmpresa + " AND N.tipo = 'S'  AND S.natureza_operacao_id = 13  AND S.STATUS_NF_SAIDA = 'F' AND  S.status_sefaz NOT IN (3,101)   AND S.data_saida  BETWEEN '" + ini + "' AND '" + fim + "'";
            sql += " AND  S.STATUS_SEFAZ NOT IN(3,101) ";
            sql += " GROUP BY MONTH(s.data_saida) , YEAR(s.data_saida) ORDER BY MONTH(s.data_saida) ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashVendasAnual>();

                    foreach (RelLucroLiquido log in dao.RelVendasLucroLiquidoAnualAppDash(sql))
                    {
                        AppDashVendasAnual item = new AppDashVendasAnual();
                        item.ano = log.ano;
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.mes = log.mes;
                        // The names differ between the DAO row and the output. custo_final comes
                        // from total_custo2 and custo_liquido from total_custo.
                        item.valor_venda = log.total_venda;                        
                        item.custo_final = log.total_custo2;
                        item.custo_liquido = log.total_custo;
                        listaRet.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns sales totals for the seven calendar days ending today. A day without sales still
        /// appears with 0, and the days come in date order.
        /// </summary>
        public List<AppDashVendasDia> ListaVendaSemana()
        {
            List<AppDashVendasDia> listaRet = null;

            string ano, mes, ini, fim, sql;
            ano = UteisForms.DataServidor().Year.ToString();
            mes = UteisForms.DataServidor().Month.ToString();

            ini = "";
            // RetornaUltimoDiaMes's result is joined with the zero-padded month and the year. For
            // example, if it yields 31 and the month is 3, fim is "31/03/Y".
            fim = UteisForms.RetornaUltimoDiaMes(UteisForms.DataServidor()).ToString() + "/" + mes.PadLeft(2, '0') + "/" + ano;

            // The lower bound is seven days before the server date. That covers the six earlier
            // days that the CTE generates.
            ini = UteisForms.DataServidor().AddDays(-7).ToShortDateString();

            // The CTE lists today and the six days before it, taken from the database's GETDATE(),
            // not from DataServidor. The LEFT JOIN keeps every listed day, and COALESCE turns a
            // day with no matching note into 0. Here a sale is any nf_saida for the company with
            // natureza_operacao_id 13 and status_sefaz not in (3, 101), totalled by valor_nf;
            // STATUS_NF_SAIDA and tipo are not checked. The constant zero cost columns give the
            // row the same four-column shape as the ListaVendaDia query, which feeds the same DAO
            // method.
            sql = string.Format(" WITH VendaSemana AS(\r\n                                SELECT CAST(GETDATE() AS DATE) AS Data\r\n                                UNION ALL\r\n                                SELECT CAST(DATEADD(DAY, -1, GETDATE()) AS DATE)\r\n                                UNION ALL\r\n                                SELECT CAST(DATEADD(DAY, -2, GETDATE()) AS DATE)\r\n                                UNION ALL\r\n                                SELECT CAST(DATEADD(DAY, -3, GETDATE()) AS DATE)\r\n                                UNION ALL\r\n                                SELECT CAST(DATEADD(DAY, -4, GETDATE()) AS DATE)\r\n                                UNION ALL\r\n                                SELECT CAST(DATEADD(DAY, -5, GETDATE()) AS DATE)\r\n                                UNION ALL\r\n                                SELECT CAST(DATEADD(DAY, -6, GETDATE()) AS DATE)\r\n                            )\r\n                            SELECT\r\n                                V.Data AS Data, COALESCE(SUM(S.valor_nf), 0) AS TotalVendas,\r\n                                0.00 as valor_custo, 0.00 as custo_final\r\n                            FROM\r\n                                VendaSemana V\r\n                            LEFT JOIN\r\n                                nf_saida S(NOLOCK) ON CAST(S.data_saida AS DATE) = V.Data and S.empresa_id =  {0} AND S.natureza_operacao_id = 13 AND  S.status_sefaz NOT IN (3,101)  AND S.data_saida  BETWEEN '{1}' AND '{2}'                            \r\n                            GROUP BY\r\n                                V.Data\r\n                            ORDER BY\r\n                               V.Data", UteisEmpresa.IdEmpresa, ini, fim);

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashVendasDia>();

                    foreach (RelLucroLiquido log in dao.RelVendasDia(sql))
                    {
                        AppDashVendasDia item = new AppDashVendasDia();
                        item.cnpj = UteisEmpresa.Cnpj;
                        // The date is formatted with ToString, so its text follows the current
                        // culture and includes whatever time part data_venda carries.
                        item.data = log.data_venda.ToString();
                        item.valor = log.total_venda;
                        listaRet.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns sales grouped by the stored data_saida value. By default it covers the whole
        /// current month, from the first to the last day.
        /// </summary>
        public List<AppDashVendasDia> ListaVendaDia(string carga)
        {
            List<AppDashVendasDia> listaRet = null;

            string ano, mes, ini, fim, sql;
            ano = UteisForms.DataServidor().Year.ToString();
            mes = UteisForms.DataServidor().Month.ToString();

            // The month is padded to two digits, so month 3 gives "01/03/Y".
            ini = "01/" + mes.PadLeft(2, '0') + "/" + ano;
            fim = UteisForms.RetornaUltimoDiaMes(UteisForms.DataServidor()).ToString() + "/" + mes.PadLeft(2, '0') + "/" + ano;

            // "1" covers the first day of the month up to today. "3" moves only the start to seven
            // days back while fim stays at the last day of the month. Any other value keeps the
            // full month.
            if(carga == "1")
            {
                //primeiro dia do mes corrente
                ini = UteisForms.PrimeiroDiaMes(UteisForms.DataServidor()).ToShortDateString();
                fim = UteisForms.DataServidor().ToShortDateString();
            }
            else if (carga == "3")
            {
                ini = UteisForms.DataServidor().AddDays(-7).ToShortDateString();
            }

              // The filters match ListaVendaMensal's query. Grouping on raw S.data_saida means one
              // row per distinct stored value, so rows fall one per calendar day only if that
              // column holds no time of day.
              sql = " SELECT S.data_saida ,   sum(round((((NI.quantidade * NI.preco_venda) - NI.valor_desconto) + NI.valor_despesas), 2)) as tVenda ,  Sum(NI.valor_custo * NI.quantidade ) AS valor_custo , Sum(NI.custo_final * NI.quantidade ) AS custo_final  FROM nf_saida_itens NI(NOLOCK)    INNER JOIN nf_saida S(NOLOCK) ON(NI.nf_saida_id = S.nf_saida_id)    INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id)   LEFT JOIN terminal T(NOLOCK) ON(T.terminal_id = S.terminal_id)  WHERE s.empresa_id = " + UteisEmpresa.IdEmpresa + " AND N.tipo = 'S'  AND S.natureza_operacao_id = 13  AND S.STATUS_NF_SAIDA = 'F' AND  S.status_sefaz NOT IN (3,101)   AND S.data_saida  BETWEEN '" + ini + "' AND '" + fim + "'";
            sql += " AND  S.STATUS_SEFAZ NOT IN(3,101) ";
            sql += " GROUP BY S.data_saida order by  S.data_saida ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashVendasDia>();

                    // Only the date and the sale total go into the output. The cost columns are
                    // read by the DAO but are not copied.
                    foreach (RelLucroLiquido log in dao.RelVendasDia(sql))
                    {
                        AppDashVendasDia item = new AppDashVendasDia();
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.data = log.data_venda.ToString();
                        item.valor = log.total_venda;
                        listaRet.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns finished sales grouped by year, from five years before the server date up to
        /// today, with the same sale and cost columns as ListaVendaMensal.
        /// </summary>
        public List<AppDashVendasAnual> ListaVendaAno(string carga)
        {
            List<AppDashVendasAnual> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddYears(-5).ToShortDateString();
            fim = UteisForms.DataServidor().ToShortDateString();
            // With "1", only the current month is covered, so at most one year row comes back.
            if(carga == "1")
            {
                //primeiro dia do mes corrente
                ini = UteisForms.PrimeiroDiaMes(UteisForms.DataServidor()).ToShortDateString();
                fim = UteisForms.DataServidor().ToShortDateString();
            }

            // The month column is the constant 0, so every row's mes is 0. The query has no ORDER
            // BY, so the year rows arrive in whatever order the server returns them.
            sql = " SELECT 0 AS 'Mes', YEAR(S.data_saida) AS 'ano' ,   sum(round((((NI.quantidade * NI.preco_venda) - NI.valor_desconto) + NI.valor_despesas), 2)) as tVenda ,  Sum(NI.valor_custo * NI.quantidade ) AS valor_custo , Sum(NI.custo_final * NI.quantidade ) AS custo_final  FROM nf_saida_itens NI(NOLOCK)    INNER JOIN nf_saida S(NOLOCK) ON(NI.nf_saida_id = S.nf_saida_id)    INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id)   LEFT JOIN terminal T(NOLOCK) ON(T.terminal_id = S.terminal_id)  WHERE s.empresa_id = " + UteisEmpresa.IdEmpresa + " AND N.tipo = 'S'  AND S.natureza_operacao_id = 13  AND S.STATUS_NF_SAIDA = 'F' AND  S.status_sefaz NOT IN (3,101)   AND S.data_saida  BETWEEN '" + ini + "' AND '" + fim + "'";
            sql += " AND  S.STATUS_SEFAZ NOT IN(3,101) ";
            sql += " GROUP BY YEAR(s.data_saida)";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashVendasAnual>();

                    foreach (RelLucroLiquido log in dao.RelVendasLucroLiquidoAnualAppDash(sql))
                    {
                        AppDashVendasAnual item = new AppDashVendasAnual();
                        item.ano = log.ano;
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.mes = log.mes;
                        item.valor_venda = log.total_venda;                       
                        item.custo_final = log.total_custo2;
                        item.custo_liquido = log.total_custo;
                        listaRet.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns the net amount received per month and payment method over the last twelve
        /// months, or over the current month when carga is "1".
        /// </summary>
        public List<AppDashVendasFormasPagamento> ListaVendaFormaPagamento(string carga)
        {
            List<AppDashVendasFormasPagamento> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddMonths(-12).ToShortDateString();
            fim = UteisForms.DataServidor().ToShortDateString();
            if (carga == "1")
            {
                //primeiro dia do mes corrente
                ini = UteisForms.PrimeiroDiaMes(UteisForms.DataServidor()).ToShortDateString();
                fim = UteisForms.DataServidor().ToShortDateString();
            }

            // Each payment counts valor minus troco. For example, 50.00 paid with 5.50 change adds
            // 44.50. These payments are joined to finished notes of tipo 'S', and no particular
            // natureza_operacao_id is required, unlike the item-based sales queries.
            sql = "SELECT MONTH(S.data_saida) AS 'Mes', YEAR(S.data_saida) AS 'ano' ,   F.nome_forma_pagamento , SUM(SP.valor - SP.troco) AS VALOR   FROM nf_saida  S (NOLOCK)  INNER JOIN nf_saida_pagamentos SP (NOLOCK) ON (SP.nf_saida_id = S.nf_saida_id)  INNER JOIN forma_pagamento F(NOLOCK) ON(F.forma_pagamento_id = SP.forma_pagamento_id)   INNER JOIN natureza_operacao N (NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id)  WHERE  s.empresa_id = " + UteisEmpresa.IdEmpresa + " AND N.tipo = 'S'  AND  S.STATUS_NF_SAIDA = 'F' AND  S.data_saida  BETWEEN '" + ini + "' AND '" + fim + "'";
            sql += " AND  S.STATUS_SEFAZ NOT IN(3,101) ";
            // HAVING drops any month and method pair whose net total is zero or negative. Rows are
            // ordered only by payment method name, so within one method the months come in no set
            // order.
            sql += " GROUP BY MONTH(s.data_saida) , YEAR(s.data_saida), F.nome_forma_pagamento  HAVING  SUM(SP.valor - SP.troco) > 0 ORDER BY F.nome_forma_pagamento";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashVendasFormasPagamento>();

                    foreach (RelVendasFormaPagamentoData log in dao.RelVendasFormaPagamentoMensal(sql))
                    {
                        AppDashVendasFormasPagamento item = new AppDashVendasFormasPagamento();
                        item.ano = log.ano;
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.mes = log.mes;
                        item.valor = log.valor;
                        item.forma_pagamento = log.nome_forma_pagamento;
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns one row per cash shift with at least one movement of type 0 or 5 in the window.
        /// Each row holds the operator, terminal, opening and closing times, receipt count,
        /// cancelled total and average ticket. The default window is the last 31 days.
        /// </summary>
        public List<AppDashMovimentoCaixa> ListaMovimentoCaixa(string carga)
        {
            List<AppDashMovimentoCaixa> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddDays(-31).ToShortDateString();
            fim = UteisForms.DataServidor().ToShortDateString();
            // With "1", only the server date is covered. The text form depends on
            // ConexaoSql.SetarConexao: "1" uses ToShortDateString, and anything else uses the
            // yyyy/MM/dd pattern. In that .NET pattern "/" is replaced by the culture's date
            // separator.
            if (carga == "1")
            {
                if (ConexaoSql.SetarConexao == "1")
                {
                    ini = UteisForms.DataServidor().ToShortDateString();
                    fim = UteisForms.DataServidor().ToShortDateString();
                }
                else
                {
                    ini = string.Format("{0:yyyy/MM/dd}", UteisForms.DataServidor());
                    fim = string.Format("{0:yyyy/MM/dd}", UteisForms.DataServidor());
                }

            }

            // totcupons counts type '0' movements minus type '5' movements in the shift. For
            // example, 10 and 2 give 8. totcancelados sums the type '5' amounts, and valor sums
            // both types. These are the codes that ListaMovimentoCaixaDetalhes labels VENDA BRUTA
            // and CANCELAMENTONF. The operator is found by joining caixa_turnos.operador_id to
            // login.pessoa_id.
            sql = "select  CT.caixa_turnos_id, CA.data_movimento , CA.terminal_id, TE.nome_terminal ,  LG.nome_login , CT.turno, CT.hora_abertura, CT.hora_fechamento ,   ISNULL((select count(CM2.valor_movimento)  from caixa_movimento CM2 WHERE CM2.Tipo_Movimento = '0' and CM2.caixa_turnos_id = CM.caixa_turnos_id)   -(select count(CM2.valor_movimento)  from caixa_movimento CM2 WHERE CM2.Tipo_Movimento = '5' and CM2.caixa_turnos_id = CM.caixa_turnos_id), 0) as totcupons ,   ISNULL((select sum(CM2.valor_movimento)  from caixa_movimento CM2 WHERE CM2.Tipo_Movimento = '5' and CM2.caixa_turnos_id = CM.caixa_turnos_id), 0.00) as totcancelados ,  sum(CM.valor_movimento) as valor, CA.data_fechamento   from caixa_movimento CM INNER JOIN caixa_turnos CT(NOLOCK) ON(CT.caixa_turnos_id = CM.caixa_turnos_id) INNER JOIN caixa_abertura_fechamento CA (NOLOCK)ON(CT.caixa_abertura_fechamento_id = CA.caixa_abertura_fechamento_id) INNER JOIN login LG(NOLOCK) ON(CT.operador_id = LG.pessoa_id) INNER JOIN terminal TE(NOLOCK) ON(CA.terminal_id = TE.terminal_id) WHERE CA.empresa_id = " + UteisEmpresa.IdEmpresa + " and     ( CM.Tipo_Movimento = '0'  OR CM.Tipo_Movimento = '5' ) and CA.data_movimento BETWEEN '" + ini + "' AND '" + fim + "' group by CT.caixa_turnos_id, CA.terminal_id, TE.nome_terminal, CM.caixa_turnos_id, LG.nome_login, CT.turno, CT.hora_abertura, CT.hora_fechamento  , CA.data_movimento , CA.data_fechamento ORDER BY CA.data_movimento";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    CaixaTurnosDAO dao = new CaixaTurnosDAO(conn);
                    listaRet = new List<AppDashMovimentoCaixa>();


                    foreach (CaixaTurnos log in dao.ListaMovimentoCaixaAppDash(sql))
                    {
                        AppDashMovimentoCaixa item = new AppDashMovimentoCaixa();
                        item.turno_id = log.IdCaixaTurnos;
                        item.turno = log.Turno;
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.operador = log.NomeOperador;
                        item.valor = log.total_caixa;
                        // The sign is flipped: a total of -25.00 becomes 25.00, and 25.00 becomes
                        // -25.00.
                        item.total_cancelado = log.total_cancelamento * -1;
                        item.terminal_id = log.IdTerminal;
                        item.nome_terminal = log.NomeTerminal;
                        item.quantidade_cupons = log.total_cupons;
                        item.data_movimento = log.data_movimento.ToString();
                        item.data_encerramento = log.data_fechamento.ToString();
                        // Text longer than eight characters keeps only its first eight. For
                        // example, "08:15:30.1234567" becomes "08:15:30", while an eight-character
                        // value passes through unchanged.
                        if (log.HoraAbertura.ToString().Length > 8)
                        {
                            item.hora_abertura = log.HoraAbertura.ToString().Substring(0, 8);
                        }
                        else
                        {
                            item.hora_abertura = log.HoraAbertura.ToString();
                        }


                        if (log.HoraFechamento.ToString().Length > 8)
                        {
                            item.hora_fechamento = log.HoraFechamento.ToString().Substring(0, 8);

                        }
                        else
                        {
                            item.hora_fechamento = log.HoraFechamento.ToString();
                        }

                        // The average is computed only when both the amount and the receipt count
                        // are positive. For example, 400.00 over 8 receipts gives 50.00. Otherwise
                        // it is 0, which also keeps a zero count out of the division.
                        if (log.total_caixa > 0 && log.total_cupons > 0)
                        {
                            item.ticket_medio = log.total_caixa / log.total_cupons;
                        }
                        else
                        {
                            item.ticket_medio = 0;
                        }
                        listaRet.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns, for each shift and terminal, the total of every movement type, labelled by
        /// name. The default window is the last 31 days.
        /// </summary>
        public List<AppDashMovimentoCaixaDetalhes> ListaMovimentoCaixaDetalhes(string carga)
        {
            List<AppDashMovimentoCaixaDetalhes> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddDays(-31).ToShortDateString();
            fim = UteisForms.DataServidor().ToShortDateString();
            // "2" moves the start to seven days back. "1" covers only the server date, using the
            // same format choice as ListaMovimentoCaixa. The two values exclude each other, so the
            // order of the checks makes no difference.
            if (carga == "2")
            {
                ini = UteisForms.DataServidor().AddDays(-7).ToShortDateString();
            }
            if (carga == "1")
            {
                if (ConexaoSql.SetarConexao == "1")
                {
                    ini = UteisForms.DataServidor().ToShortDateString();
                    fim = UteisForms.DataServidor().ToShortDateString();
                }
                else
                {
                    ini = string.Format("{0:yyyy/MM/dd}", UteisForms.DataServidor());
                    fim = string.Format("{0:yyyy/MM/dd}", UteisForms.DataServidor());
                }

            }

            // The CASE turns codes 0 to 11 into labels, and any other code gets a NULL label. In
            // SQL Server, GROUP BY cannot see the select alias, so tipo_movimento there refers to
            // the raw CM column. Grouping therefore happens on the numeric code, which maps
            // one-to-one to a label.
            sql = " SELECT CT.caixa_turnos_id, CA.terminal_id, tipo_movimento =  CASE CM.tipo_movimento            WHEN 0 THEN 'VENDA BRUTA'             WHEN 1 THEN 'SUPRIMENTO'             WHEN 2 THEN 'FUNDO DE CAIXA'            WHEN 3 THEN 'SANGRIA'           WHEN 4 THEN 'RECEBIMENTO'           WHEN 5 THEN 'CANCELAMENTONF'           WHEN 6 THEN 'VALE FUNCIONÁRIO'           WHEN 7 THEN 'CORBAN'           WHEN 8 THEN 'RECARGA'           WHEN 9 THEN 'CARTAO SMART'           WHEN 10 THEN 'DEVOLUÇÃO'           WHEN 11 THEN 'VALE CREDITO'    END ,   SUM(CM.valor_movimento) AS valor  FROM caixa_movimento CM (nolock)  INNER JOIN caixa_turnos CT(NOLOCK) ON(CT.caixa_turnos_id = CM.caixa_turnos_id)  INNER JOIN caixa_abertura_fechamento CA (NOLOCK)ON(CT.caixa_abertura_fechamento_id = CA.caixa_abertura_fechamento_id)  WHERE  CA.empresa_id = " + UteisEmpresa.IdEmpresa + " and  CA.data_movimento BETWEEN '" + ini + "' AND '" + fim + "'   GROUP BY CT.caixa_turnos_id, CA.terminal_id, tipo_movimento ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    CaixaTurnosDAO dao = new CaixaTurnosDAO(conn);
                    listaRet = new List<AppDashMovimentoCaixaDetalhes>();

                    foreach (CaixaMovimento log in dao.ListaMovimentoCaixaDetalhesAppDash(sql))
                    {
                        AppDashMovimentoCaixaDetalhes item = new AppDashMovimentoCaixaDetalhes();
                        item.turno_id = log.IdCaixaTurnos;
                        item.terminal_id = log.IdTerminal;
                        item.cnpj = UteisEmpresa.Cnpj;
                        // The label text arrives in the DAO row's Observacao field and goes out as
                        // descricao.
                        item.descricao = log.Observacao;
                        item.valor = log.Valor;
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns, for each terminal, shift and payment method, the sales amount recorded in
        /// caixa_forma_pagamentos and the receipts amount from caixa_movimento. The window rules
        /// are the same as in ListaMovimentoCaixa.
        /// </summary>
        public List<AppDashMovimentoCaixaPagamentos> ListaMovimentoCaixaPagamentos(string carga)
        {
            List<AppDashMovimentoCaixaPagamentos> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddDays(-31).ToShortDateString();
            fim = UteisForms.DataServidor().ToShortDateString();
            if (carga == "1")
            {
                if (ConexaoSql.SetarConexao == "1")
                {
                    ini = UteisForms.DataServidor().ToShortDateString();
                    fim = UteisForms.DataServidor().ToShortDateString();
                }
                else
                {
                    ini = string.Format("{0:yyyy/MM/dd}", UteisForms.DataServidor());
                    fim = string.Format("{0:yyyy/MM/dd}", UteisForms.DataServidor());
                }

            }

            // ValorVenda sums caixa_forma_pagamentos for the shift and method. ValorRec sums
            // movements of type '4' and ValorDev sums type '10', the codes the detail query labels
            // RECEBIMENTO and DEVOLUÇÃO. These are correlated subqueries, so several payment rows
            // of one method are collapsed by the GROUP BY without being multiplied. ISNULL turns
            // missing totals into 0.
            sql = "SELECT  CA.terminal_id, CP.caixa_turnos_id , FP.nome_forma_pagamento ,   ISNULL((SELECT SUM(CP1.valor_forma_pagamentos) AS valor  FROM caixa_forma_pagamentos CP1  where CP1.caixa_turnos_id = CP.caixa_turnos_id  and cp1.forma_pagamento_id = fp.forma_pagamento_id),0) as ValorVenda,  ISNULL((SELECT SUM(CP2.valor_movimento) AS valor  FROM caixa_movimento CP2  where CP2.tipo_movimento = '4' AND CP2.caixa_turnos_id = CP.caixa_turnos_id   and cp2.forma_pagamento_id = fp.forma_pagamento_id),0) as ValorRec,  ISNULL((SELECT SUM(CP2.valor_movimento) AS valor  FROM caixa_movimento CP2  where CP2.tipo_movimento = '10' AND CP2.caixa_turnos_id = CP.caixa_turnos_id   and cp2.forma_pagamento_id = fp.forma_pagamento_id),0) as ValorDev   FROM caixa_forma_pagamentos CP(NOLOCK)  INNER JOIN caixa_turnos CT(NOLOCK) ON(CT.caixa_turnos_id = CP.caixa_turnos_id)  INNER JOIN caixa_abertura_fechamento CA(NOLOCK)ON(CT.caixa_abertura_fechamento_id = CA.caixa_abertura_fechamento_id)  INNER JOIN forma_pagamento FP(NOLOCK) ON(CP.forma_pagamento_id = FP.forma_pagamento_id)  WHERE   CA.empresa_id = " + UteisEmpresa.IdEmpresa + " and  CA.data_movimento BETWEEN '" + ini + "' AND '" + fim + "'   GROUP BY  CA.terminal_id, CP.caixa_turnos_id , fp.forma_pagamento_id, FP.nome_forma_pagamento ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    CaixaTurnosDAO dao = new CaixaTurnosDAO(conn);
                    listaRet = new List<AppDashMovimentoCaixaPagamentos>();

                    foreach (AppDashMovimentoCaixaPagamentos log in dao.ListaMovimentoCaixaPagamentosAppDash(sql))
                    {
                        AppDashMovimentoCaixaPagamentos item = new AppDashMovimentoCaixaPagamentos();
                        item.turno_id = log.turno_id;
                        item.terminal_id = log.terminal_id;
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.forma_pagamento = log.forma_pagamento;
                        // Only the sales and receipts totals are copied, together with the keys
                        // and cnpj.
                        item.vendas = log.vendas;
                        item.recebimentos = log.recebimentos;
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns the company's unpaid payables ('P' with no data_pagamento) that fall due within
        /// 365 days before or after the server date.
        /// </summary>
        public List<AppDashContaPagar> ListaContaPagar()
        {
            List<AppDashContaPagar> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddDays(-365).ToShortDateString();
            fim = UteisForms.DataServidor().AddDays(365).ToShortDateString();

            // The INNER JOIN on pessoa leaves out any payable whose pessoa_id has no matching
            // person. The rows have no ORDER BY.
            sql = " SELECT C.numero_documento , C.tipo, P.nome_pessoa , C.data_vencimento , C.valor   FROM conta_pagar_receber C  (NOLOCK)     INNER JOIN pessoa P(NOLOCK) ON(P.pessoa_id = C.pessoa_id)  WHERE C.receber_pagar = 'P' AND C.data_pagamento is null and  C.empresa_id = " + UteisEmpresa.IdEmpresa + " and  C.data_vencimento BETWEEN '" + ini + "' AND '" + fim + "' ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    ContaPagarReceberDAO dao = new ContaPagarReceberDAO(conn);
                    listaRet = new List<AppDashContaPagar>();

                    foreach (ContaPagarReceber log in dao.ListaContaPagarReceberAppDash(sql))
                    {
                        AppDashContaPagar item = new AppDashContaPagar();
                        // The document number and supplier name are cleaned with
                        // removeCaracteresEspeciais. The document type and amount are copied as
                        // they are, and the due date goes out as culture-formatted text.
                        item.numero_doc = UteisForms.removeCaracteresEspeciais(log.numero_documento);
                        item.fornecedor = UteisForms.removeCaracteresEspeciais(log.nome_pessoa);
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.tipo_doc = log.tipo;
                        item.valor = log.valor;
                        item.vencimento = log.data_vencimento.ToString();
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns up to 20 products ranked by quantity sold over the last 30 days, counting
        /// finished notes with natureza_operacao_id 13.
        /// </summary>
        public List<AppDashprodutosTop10Quantidade> ListaProdutosTOP10Quantidade()
        {
            List<AppDashprodutosTop10Quantidade> listaRet = null;

            string ini = "", fim = "", sql;
            // The window uses full ToString, not ToShortDateString, so each bound carries the time
            // of day as well as the date.
            ini = UteisForms.DataServidor().AddDays(-30).ToString();
            fim = UteisForms.DataServidor().ToString();

            // Rows are grouped by EAN and product name together, so items sharing both are added
            // up as one product. The INNER JOIN on unidade_medida leaves out items whose unit id
            // has no match.
            sql = " select top 20 p.ean_principal, p.nome_produto, sum(i.quantidade) as quantidade,  sum(round((((I.quantidade * I.preco_venda) - I.valor_desconto) + I.valor_despesas), 2)) as tVenda  from nf_saida (nolock)S INNER JOIN nf_saida_itens(NOLOCK) I ON s.nf_saida_id = I.nf_saida_id  INNER JOIN PRODUTO(NOLOCK) P ON I.produto_id = p.produto_id  INNER JOIN unidade_medida(NOLOCK) U ON U.unidade_medida_id = I.unidademedida_id  INNER JOIN natureza_operacao N (NOLOCK) ON  (N.natureza_operacao_id = S.natureza_operacao_id)  where S.natureza_operacao_id = 13 AND  S.empresa_id = " + UteisEmpresa.IdEmpresa + " AND S.status_nf_saida = 'F'  AND  S.status_sefaz NOT IN (3,101)   and N.tipo = 'S'   AND S.data_saida BETWEEN '" + ini + "' AND '" + fim + "' group by p.ean_principal, p.nome_produto ";
            sql += " order by sum(i.quantidade) DESC ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashprodutosTop10Quantidade>();

                    foreach (CurvaABC log in dao.RelCurvaABCProdutoTop10(sql))
                    {
                        AppDashprodutosTop10Quantidade item = new AppDashprodutosTop10Quantidade();
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.codigo = log.ean;
                        item.descricao = UteisForms.removeCaracteresEspeciais(log.nome);
                        item.quantidade = log.quantidade;
                        // preco receives the summed sale total of the product, not a unit price.
                        item.preco = log.total_venda;
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Lists the tax setup of every product that has inativo 'N' and produto_uso 'N' and has a
        /// cost row for the company. The INNER JOINs leave out any product without a matching
        /// aliquota_ecf or PIS/COFINS type.
        /// </summary>
        public List<AppDashProdutoTributacao> ListaProdutosTributacao()
        {
            List<AppDashProdutoTributacao> listaRet = null;

            string sql = "SELECT P.produto_id , P.ean_principal , P.NCM, P.CEST, P.nome_produto , AL.cod_aliquota_ecf,  E.nome_tipo, PC.cod_natureza_receita, P.cbenef, P.cod_ajuste_cbenef, AL.ICMS, AL.reducao_base_calculo  FROM produto P(NOLOCK)  INNER JOIN PRODUTO_CUSTO PC (NOLOCK)ON(PC.produto_id = P.produto_id)  INNER JOIN aliquota_ecf AL (NOLOCK)ON(AL.aliquota_ecf_id = PC.aliquota_ecf_id)  INNER JOIN tipo_piscofins E(NOLOCK) ON(E.tipo_piscofins_id = PC.tipo_piscofins_id)  WHERE PC.empresa_id = " + UteisEmpresa.IdEmpresa + " AND P.produto_uso = 'N' AND P.inativo = 'N'";
            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    ProdutoDAO dao = new ProdutoDAO(conn);
                    listaRet = new List<AppDashProdutoTributacao>();

                    foreach (ProdutoRelatorio log in dao.RelatorioProdutoTributacaoNuvem(sql))
                    {
                        AppDashProdutoTributacao item = new AppDashProdutoTributacao();
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.produto_id = log.IdProduto;
                        item.ean = log.EanPrincipal;
                        item.cod_natureza_receita = log.CodNaturezaReceita;
                        item.cest = log.Cest;
                        item.ncm = log.Ncm;
                        item.cbenef = log.Cbenef;
                        item.motivo_cbenef = log.codCbenef;
                        // The ICMS code becomes a label: "II" gives ISENTO, "NN" gives NÃO TRIB
                        // and "FF" gives ST. Any other code, including null, falls to TRIB.
                        if (log.AliquotaICMS == "II")
                        {
                            item.tipo_aliquota_icms = "ISENTO";
                        }
                        else if (log.AliquotaICMS == "NN")
                        {
                            item.tipo_aliquota_icms = "NÃO TRIB";
                        }
                        else if (log.AliquotaICMS == "FF")
                        {
                            item.tipo_aliquota_icms = "ST";
                        }
                        else
                        {
                            item.tipo_aliquota_icms = "TRIB";
                        }
                        item.tipo_pis_cofins = log.AliquotaPisCofins;
                        // Only the product name is cleaned with removeCaracteresEspeciais. NCM,
                        // CEST, EAN and the benefit codes are copied unchanged.
                        item.nome_produto = UteisForms.removeCaracteresEspeciais(log.Descricao);
                        item.percentual_icms = log.percentual_icms;
                        item.reducao_base_icms = log.reducao_base_icms;
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns up to 20 products over the same 30-day window and filters as the quantity
        /// ranking, but ordered by sale value, highest first.
        /// </summary>
        public List<AppDashprodutosTop10Valor> ListaProdutosTOP10Valor()
        {
            List<AppDashprodutosTop10Valor> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddDays(-30).ToString();
            fim = UteisForms.DataServidor().ToString();

            sql = " select top 20 p.ean_principal, p.nome_produto, sum(i.quantidade) as quantidade,   sum(round((((I.quantidade * I.preco_venda) - I.valor_desconto) + I.valor_despesas), 2)) as tVenda  from nf_saida (nolock)S INNER JOIN nf_saida_itens(NOLOCK) I ON s.nf_saida_id = I.nf_saida_id  INNER JOIN PRODUTO(NOLOCK) P ON I.produto_id = p.produto_id  INNER JOIN unidade_medida(NOLOCK) U ON U.unidade_medida_id = I.unidademedida_id  INNER JOIN natureza_operacao N (NOLOCK) ON  (N.natureza_operacao_id = S.natureza_operacao_id)  where S.natureza_operacao_id = 13 AND  S.empresa_id = " + UteisEmpresa.IdEmpresa + " AND S.status_nf_saida = 'F'  AND  S.status_sefaz NOT IN (3,101)   and N.tipo = 'S'   AND S.data_saida BETWEEN '" + ini + "' AND '" + fim + "' group by      p.ean_principal, p.nome_produto ";
            // The ORDER BY repeats the tVenda expression instead of the alias, so the sort key is
            // exactly the summed, per-item-rounded sale value.
            sql += " order by sum(round((((I.quantidade * I.preco_venda) - I.valor_desconto) + I.valor_despesas), 2)) DESC ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashprodutosTop10Valor>();

                    foreach (CurvaABC log in dao.RelCurvaABCProdutoTop10(sql))
                    {
                        AppDashprodutosTop10Valor item = new AppDashprodutosTop10Valor();
                        item.cnpj = UteisEmpresa.Cnpj;
                        item.codigo = log.ean;
                        item.descricao = UteisForms.removeCaracteresEspeciais(log.nome);
                        // The average unit price is the sale total divided by the quantity. For
                        // example, 150.00 over 3 units gives 50.00.
                        item.preco = log.total_venda / log.quantidade;
                        item.valor = log.total_venda;
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns up to 10 product groups ranked by sale value over the last 30 days. It reads
        /// through the same DAO method as the product rankings.
        /// </summary>
        public List<AppDashGruposTop10> ListaGruposTOP10Valor()
        {
            List<AppDashGruposTop10> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddDays(-30).ToString();
            fim = UteisForms.DataServidor().ToString();

            // The blank ' ' code column gives the row the same shape as the product query, with
            // the group name in the name position. Products whose grupo_id has no matching group
            // are dropped by the INNER JOIN.
            sql = " select  top 10 ' ' as cod, g.nome_grupo, sum(i.quantidade) as quantidade,  sum(round((((I.quantidade * I.preco_venda) - I.valor_desconto) + I.valor_despesas), 2)) as tVenda  from nf_saida (nolock)S  INNER JOIN nf_saida_itens(NOLOCK) I ON s.nf_saida_id = I.nf_saida_id  INNER JOIN PRODUTO(NOLOCK) P ON I.produto_id = p.produto_id  INNER JOIN GRUPO(NOLOCK) G ON G.grupo_id = p.grupo_id  INNER JOIN natureza_operacao N (NOLOCK) ON  (N.natureza_operacao_id = S.natureza_operacao_id)  where S.natureza_operacao_id = 13 AND  S.empresa_id = " + UteisEmpresa.IdEmpresa + " AND S.status_nf_saida = 'F'  AND  S.status_sefaz NOT IN (3,101)   and N.tipo = 'S'   AND S.data_saida BETWEEN '" + ini + "' AND '" + fim + "' group by     g.nome_grupo order by sum(round((((I.quantidade * I.preco_venda) - I.valor_desconto) + I.valor_despesas), 2)) DESC ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashGruposTop10>();

                    foreach (CurvaABC log in dao.RelCurvaABCProdutoTop10(sql))
                    {
                        AppDashGruposTop10 item = new AppDashGruposTop10();
                        item.cnpj = UteisEmpresa.Cnpj;
                        // The group name is cleaned before it goes out. The quantity is the sum of
                        // item quantities in that group.
                        item.grupo = UteisForms.removeCaracteresEspeciais(log.nome);
                        item.valor = log.total_venda;
                        item.quantidade = log.quantidade;
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Returns up to 10 customers ranked by the total valor_nf of their finished notes over the
        /// last 30 days. It reuses the group row type, with the customer name in grupo.
        /// </summary>
        public List<AppDashGruposTop10> ListaClientesTOP10Valor()
        {
            List<AppDashGruposTop10> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddDays(-30).ToString();
            fim = UteisForms.DataServidor().ToString();

            // Rows are grouped by nome_pessoa, so different customers with the same name are added
            // up as one. The quantity column is the constant 0.00, which keeps the row shape that
            // RelCurvaABCProdutoTop10 reads.
            sql = " select  top 10 ' ' as cod, p.nome_pessoa, 0.00 as quantidade , sum(s.valor_nf) as tVenda from nf_saida (nolock)S  INNER JOIN PESSOA P (NOLOCK) ON  (P.pessoa_id = S.pessoa_id)  INNER JOIN natureza_operacao N (NOLOCK) ON  (N.natureza_operacao_id = S.natureza_operacao_id)  where S.natureza_operacao_id = 13 AND  S.empresa_id = " + UteisEmpresa.IdEmpresa + " AND S.status_nf_saida = 'F'  AND  S.status_sefaz NOT IN (3,101)   and N.tipo = 'S'   AND S.data_saida BETWEEN '" + ini + "' AND '" + fim + "' group by p.nome_pessoa order by sum(s.valor_nf) DESC ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashGruposTop10>();

                    foreach (CurvaABC log in dao.RelCurvaABCProdutoTop10(sql))
                    {
                        AppDashGruposTop10 item = new AppDashGruposTop10();
                        item.cnpj = UteisEmpresa.Cnpj;
                        // grupo carries the cleaned customer name, and quantidade carries the
                        // constant zero from the query.
                        item.grupo = UteisForms.removeCaracteresEspeciais(log.nome);
                        item.valor = log.total_venda;
                        item.quantidade = log.quantidade;
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }

        /// <summary>
        /// Ranks up to 10 sellers in the same way as the customer ranking, joining the note's
        /// vendedor_id to pessoa instead of pessoa_id.
        /// </summary>
        public List<AppDashGruposTop10> ListaVendedoresTOP10Valor()
        {
            List<AppDashGruposTop10> listaRet = null;

            string ini = "", fim = "", sql;
            ini = UteisForms.DataServidor().AddDays(-30).ToString();
            fim = UteisForms.DataServidor().ToString();

            // The INNER JOIN leaves out notes whose vendedor_id matches no person. Sellers are
            // grouped by name, so two sellers with the same name are added up as one.
            sql = " select  top 10 ' ' as cod, p.nome_pessoa, 0.00 as quantidade, sum(s.valor_nf) as tVenda  from nf_saida (nolock)S  INNER JOIN PESSOA P (NOLOCK) ON  (P.pessoa_id = S.vendedor_id)  INNER JOIN natureza_operacao N (NOLOCK) ON  (N.natureza_operacao_id = S.natureza_operacao_id)  where S.natureza_operacao_id = 13 AND  S.empresa_id = " + UteisEmpresa.IdEmpresa + " AND S.status_nf_saida = 'F'  AND  S.status_sefaz NOT IN (3,101)   and N.tipo = 'S'   AND S.data_saida BETWEEN '" + ini + "' AND '" + fim + "' group by p.nome_pessoa order by sum(s.valor_nf) DESC ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    NfSaidaDAO dao = new NfSaidaDAO(conn);
                    listaRet = new List<AppDashGruposTop10>();

                    foreach (CurvaABC log in dao.RelCurvaABCProdutoTop10(sql))
                    {
                        AppDashGruposTop10 item = new AppDashGruposTop10();
                        item.cnpj = UteisEmpresa.Cnpj;
                        // The seller name goes into grupo after cleaning, matching the field the
                        // customer and group rankings use for their names.
                        item.grupo = UteisForms.removeCaracteresEspeciais(log.nome);
                        item.valor = log.total_venda;
                        item.quantidade = log.quantidade;
                        listaRet.Add(item);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return listaRet;
        }
    }


}
