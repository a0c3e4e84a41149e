/*
 * Turns one parsed query command (a consulta name plus its parametros) into a reply for the
 * WhatsApp agent. The reply is either a formatted text message, a PDF from RelatorioPdfService or
 * DanfePdfService, or a custom-report definition saved through RelatorioPersonalizadoDAO. Executar
 * routes on the consulta name and the requested formato. The PDF, cash and report paths build
 * their own SQL strings and hand them to DAO classes. The remaining queries go through
 * ExecutarTexto, which calls the WhatsApp DAOs and passes their results to the Formatar methods.
 * Queries run on the caller's open SqlConnection, scoped to the given empresaId, and the only
 * instance state is the optional WhatsAppConfig that the DANFE path reads.
 */
using AGENTEWHATSAPP.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using DAO;
using POJOS;
using Newtonsoft.Json;

namespace AGENTEWHATSAPP.Services
{
    /// <summary>
    /// Executa as consultas do catálogo seguro devolvendo um resumo em texto
    /// claro, do jeito que vai ser mandado de volta pro WhatsApp.
    /// </summary>
    public class CatalogoConsultasService
    {
        /// <summary>
        /// One shared pt-BR culture drives every currency and number format in the replies, so
        /// amounts read like "R$ 1.234,56" with comma decimals whatever the server culture is.
        /// Being static and readonly, a single instance serves all calls and all instances.
        /// </summary>
        private static readonly CultureInfo _ptBR = new CultureInfo("pt-BR");

        /// <summary>
        /// Configuração do cliente — necessária apenas para a consulta de DANFE.
        /// Opcional nas demais consultas.
        /// </summary>
        private readonly WhatsAppConfig _config;

        /// <summary>
        /// The config may be left null. Only GerarDanfe reads it, and when it is null that path
        /// answers with a "not available" message instead of failing, so every other query works
        /// without it.
        /// </summary>
        public CatalogoConsultasService(WhatsAppConfig config = null)
        {
            _config = config;
        }

        /// <summary>
        /// Executa a consulta e devolve a resposta pronta pra o WhatsApp: texto
        /// e, quando a consulta tem volume, o relatório completo como PDF.
        /// </summary>
        public RespostaAgente Executar(ComandoConsulta comando, int empresaId, SqlConnection conn)
        {
            // The order of these checks is part of the contract. DANFE, inventory and the PDF
            // forms of the stock lists and ruptura are tested before any date is parsed, so they
            // work when the command has no data_inicial or data_final. For example, ruptura with
            // formato pdf stops at GerarRupturaPdf, while plain ruptura falls through to the
            // ConsultaSemPeriodo branch and is answered as text.
            if (comando.consulta == "danfe")
            {
                // Única que devolve PDF sem ser relatório
                return GerarDanfe(comando, empresaId, conn);
            }

            // Inventory is always the current stock position and takes no period. GerarInventario
            // itself chooses between the PDF and the text summary, so it must stay ahead of the
            // date parsing below.
            if (comando.consulta == "inventario")
            {
                return GerarInventario(comando, empresaId, conn);
            }

            // The formato value is coalesced to an empty string, so a missing formato simply falls
            // through to the text form. comando.parametros is dereferenced as soon as the consulta
            // name matches, so a command that reaches this check must carry parametros.
            if (comando.consulta == "produtos_sem_movimentacao"
                && (comando.parametros.formato ?? "") == "pdf")
            {
                // The day count is read inside GerarProdutoSemMovimentoPdf with the same default
                // of 90 as the text path, so both forms of this query cover the same products.
                return GerarProdutoSemMovimentoPdf(comando, empresaId, conn);
            }

            // This PDF needs only the company, because its SQL compares the current cost with the
            // current sale price and has no period or day count.
            if (comando.consulta == "produtos_margem_negativa"
                && (comando.parametros.formato ?? "") == "pdf")
            {
                // Unlike the neighbouring PDF branches, the command itself is not passed on, since
                // nothing in it changes the negative-margin query.
                return GerarProdutoMargemNegativaPdf(empresaId, conn);
            }

            // The validity PDF reads the optional dias value and the lot configuration on its own.
            // It needs no dates, so it is placed before the date parsing.
            if (comando.consulta == "produtos_validade"
                && (comando.parametros.formato ?? "") == "pdf")
            {
                // GerarProdutoValidadePdf picks between lot validity and the product's fixed
                // validity date with the same configuration test that the text path uses.
                return GerarProdutoValidadePdf(comando, empresaId, conn);
            }

            // The ruptura PDF is the purchase-suggestion report, built from its own SQL against
            // the minimum stock. It is a different query from the 30-item text list that
            // ExecutarTexto produces for ruptura.
            if (comando.consulta == "ruptura" && (comando.parametros.formato ?? "") == "pdf")
            {
                // No day count or period applies here: the suggestion list is computed from the
                // current stock and the products' minimum and ideal levels.
                return GerarRupturaPdf(empresaId, conn);
            }

            // Every other no-period query is answered as text. ExecutarTexto checks the same list
            // again and puts today's date in place of the unused period.
            if (ConsultaSemPeriodo(comando.consulta))
            {
                // The text result is wrapped in a text-only reply, with no attachment.
                return RespostaAgente.DeTexto(ExecutarTexto(comando, empresaId, conn));
            }

            // From here on, every path needs a period. Both strings must match yyyy-MM-dd exactly
            // under the invariant culture. Otherwise ParseExact throws FormatException, or
            // ArgumentNullException for a null string, and the exception is not caught in this
            // class.
            DateTime di = DateTime.ParseExact(comando.parametros.data_inicial, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            // The final date is parsed with the same rules. Nothing here checks that it is on or
            // after the initial date. An inverted range just reaches the SQL as given.
            DateTime df = DateTime.ParseExact(comando.parametros.data_final, "yyyy-MM-dd", CultureInfo.InvariantCulture);

            // Report creation does not return data. It saves a report definition, and the parsed
            // dates only seed the saved SQL, its filter and the titles.
            if (comando.consulta == "criar_relatorio_vendas")
            {
                // CriarRelatorioVendas builds one of four report shapes (product, dimension,
                // analytic or ABC curve) from the parametros before saving it.
                return CriarRelatorioVendas(comando, empresaId, conn, di, df);
            }

            // The note report uses the same save-a-definition flow, limited to issued sales notes.
            if (comando.consulta == "criar_relatorio_notas")
            {
                // CriarRelatorioNotas builds the SELECT from the requested column names and saves
                // it with a period filter the user can change later.
                return CriarRelatorioNotas(comando, empresaId, conn, di, df);
            }

            // Both sales and purchase notes go through one method, which picks the SQL builder,
            // the DAO and the PDF by the consulta name.
            if (comando.consulta == "notas_venda" || comando.consulta == "notas_compra")
            {
                // GerarNotasFiscais answers with a count and total in text, or with the full list
                // as a PDF when formato is pdf.
                return GerarNotasFiscais(comando, empresaId, conn, di, df);
            }

            // Cash movement runs its own SQL through a SqlDataReader and handles both the PDF and
            // the text summary.
            if (comando.consulta == "movimento_caixa")
            {
                // The period is passed already parsed, and its dates end up in a BETWEEN that
                // includes both ends.
                return GerarMovimentoCaixa(comando, empresaId, conn, di, df);
            }

            // The cash-count check also decides between PDF and text itself and totals the
            // per-shift differences.
            if (comando.consulta == "conferencia_caixa")
            {
                // GerarConferenciaCaixa returns a text message when no count exists in the period,
                // instead of an empty PDF.
                return GerarConferenciaCaixa(comando, empresaId, conn, di, df);
            }

            // Contas a pagar/receber em PDF
            if ((comando.parametros.formato ?? "") == "pdf")
            {
                // Contas requests without formato pdf skip this block and reach ExecutarTexto,
                // which answers with the synthetic totals or, when detalhe is analitico, with a
                // 40-item list.
                if (comando.consulta == "contas_pagar" || comando.consulta == "contas_receber")
                {
                    // One flag drives the title, the empty message, the file name and the PDF
                    // layout choice passed to RelatorioPdfService.
                    bool ehReceber = comando.consulta == "contas_receber";
                    // The two-letter code is the tipo value that MontarSqlContasAnalitico filters
                    // on in conta_pagar_receber.
                    string tipoConta = ehReceber ? "CR" : "CP";
                    // Only open titles whose due date falls in the period are selected. The final
                    // day is included through an exclusive next-day bound.
                    string sqlContas = MontarSqlContasAnalitico(tipoConta, di, df, empresaId);
                    // The DAO result is copied into a List so that its Count can be tested and the
                    // same rows handed to the PDF service.
                    List<ContaPagarReceber> contas = new List<ContaPagarReceber>(new ContaPagarReceberDAO(conn).ContaPagarAnalitico(sqlContas));
                    // An empty result becomes a plain text answer instead of a PDF with no rows.
                    if (contas.Count == 0)
                    {
                        // The empty message repeats the period so the user can see which range was
                        // searched.
                        return RespostaAgente.DeTexto("*" + (ehReceber ? "Contas a receber" : "Contas a pagar") + " — " + PeriodoTexto(di, df) + "*\n\n"
                            + (ehReceber ? "Nenhuma conta a receber em aberto no período." : "Nenhuma conta a pagar em aberto no período."));
                    }

                    // The flag tells the PDF service which of the two layouts (receivable or
                    // payable) to render for the same row type.
                    byte[] pdfAnalitico = new RelatorioPdfService().ContasAnaliticoOficialPdf(contas, ehReceber, di, df);
                    // The file name carries only the year and month of the initial date. A range
                    // that spans two months is still named after its first month.
                    string nomeAnalitico = (ehReceber ? "contas-a-receber-" : "contas-a-pagar-") + di.ToString("yyyy-MM") + ".pdf";
                    // The caption is sent with the document and names the kind of account and the
                    // searched period.
                    string legDoc = (ehReceber ? "📎 Contas a receber — " : "📎 Contas a pagar — ") + PeriodoTexto(di, df);
                    // The reply carries the PDF bytes, the file name and the caption together.
                    return RespostaAgente.ComPdf(pdfAnalitico, nomeAnalitico, legDoc);
                }
            }

            // Price changes handle text and PDF inside GerarAlteracaoPreco, so this branch does
            // not check formato.
            if (comando.consulta == "alteracao_preco")
            {
                // The period limits the change records by their registration date, with both days
                // included.
                return GerarAlteracaoPreco(comando, empresaId, conn, di, df);
            }

            // Without formato pdf, fluxo_caixa falls through to ExecutarTexto, which shows a
            // single projected total. The PDF path instead builds a day-by-day projection with a
            // running balance.
            if (comando.consulta == "fluxo_caixa" && (comando.parametros.formato ?? "") == "pdf")
            {
                // The command is not passed on because the cash-flow PDF uses only the company and
                // the period.
                return GerarFluxoCaixaPdf(empresaId, conn, di, df);
            }

            // Only the PDF form of the rankings is handled here. The text forms are in
            // ExecutarTexto, and both use the same DAO calls and titles.
            if ((comando.consulta == "mais_vendidos" || comando.consulta == "mais_comprados")
                && (comando.parametros.formato ?? "") == "pdf")
            {
                // The last argument selects the purchases DAO and the purchase wording when the
                // consulta is mais_comprados.
                return GerarRankingPdf(comando, empresaId, conn, di, df, comando.consulta == "mais_comprados");
            }

            // Sold products answer with a short text summary unless formato is pdf, which returns
            // the product-by-product list.
            if (comando.consulta == "produtos_vendidos")
            {
                // GerarProdutosVendidos passes ordenar_por to a fixed set of ORDER BY choices, so
                // only known values change the order.
                return GerarProdutosVendidos(comando, empresaId, conn, di, df);
            }

            // The ABC curve shown here is computed in C# from percentages returned by SQL. It is a
            // different path from the saved ABC report built by MontarSqlCurvaAbc for report
            // creation.
            if (comando.consulta == "curva_abc")
            {
                // GerarCurvaAbc reads the A, B and C cut-offs from configuration before
                // classifying the products.
                return GerarCurvaAbc(comando, empresaId, conn, di, df);
            }

            // Everything not caught above, such as faturamento, ticket_medio, the text rankings
            // and text contas, ends in ExecutarTexto. Names it does not know make it throw.
            return RespostaAgente.DeTexto(ExecutarTexto(comando, empresaId, conn));
        }

        /// <summary>
        /// Executa a consulta devolvendo só o texto da resposta (sem PDF).
        /// </summary>
        private string ExecutarTexto(ComandoConsulta comando, int empresaId, SqlConnection conn)
        {
            // The dates are parsed again because this method is reached only through Executar. The
            // same parse rules and exceptions apply. Queries without a period skip the parse.
            bool semPeriodo = ConsultaSemPeriodo(comando.consulta);
            // When semPeriodo is true, today's date is only a placeholder. None of the seven
            // no-period cases passes di or df to its DAO.
            DateTime di = semPeriodo ? DateTime.Today : DateTime.ParseExact(comando.parametros.data_inicial, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            // The final date follows the same rule: a placeholder for no-period queries, otherwise
            // parsed again with the same format.
            DateTime df = semPeriodo ? DateTime.Today : DateTime.ParseExact(comando.parametros.data_final, "yyyy-MM-dd", CultureInfo.InvariantCulture);

            // One sales DAO is created up front because several cases use it. The other cases
            // create their own DAO on the same connection inside their branch.
            ConsultaVendasWhatsAppDAO vendasDao = new ConsultaVendasWhatsAppDAO(conn);

            switch (comando.consulta)
            {
                // Sales totals go to FormatarResumo with compra false. That hides the ticket line,
                // since ticket_medio is a separate query.
                case "faturamento":
                    // The DAO returns the count of notes and the total. A zero count makes the
                    // formatter print the no-sales message.
                    return FormatarResumo(vendasDao.FaturamentoPeriodo(di, df, empresaId), di, df, false);

                case "ticket_medio":
                    // The average ticket comes ready from the DAO. The formatter only guards
                    // against a zero count.
                    return FormatarTicketMedio(vendasDao.TicketMedio(di, df, empresaId), di, df);

                // top_n.Value throws InvalidOperationException when top_n has no value, so ranking
                // commands must carry it. ordenar_por and dimensao pass unchanged to the DAO and
                // also choose the title and the labels.
                case "mais_vendidos":
                    return FormatarRanking(
                        vendasDao.MaisVendidos(di, df, empresaId, comando.parametros.top_n.Value, comando.parametros.ordenar_por, comando.parametros.dimensao),
                        di, df, comando.parametros.dimensao, false);

                case "vendas_forma_pagamento":
                    // Each payment method row is listed with its value, and the formatter adds up
                    // the grand total itself.
                    return FormatarFormasPagamento(vendasDao.VendasPorFormaPagamento(di, df, empresaId), di, df);

                case "vendas_terminal":
                    // Each row is one terminal shift. The formatter adds the date only when the
                    // period spans more than one day.
                    return FormatarTerminais(vendasDao.VendasPorTerminalTurno(di, df, empresaId), di, df);

                // Purchases reuse the sales summary formatter with compra true. That switches the
                // labels and adds the average-ticket line.
                case "compras":
                    ConsultaComprasWhatsAppDAO comprasDaoPeriodo = new ConsultaComprasWhatsAppDAO(conn);
                    // The purchase DAO returns the same summary type as sales, so one formatter
                    // serves both.
                    return FormatarResumo(comprasDaoPeriodo.ComprasPeriodo(di, df, empresaId), di, df, true);

                // Purchase rankings have the same top_n precondition as sales rankings. The last
                // formatter flag switches to the purchase wording.
                case "mais_comprados":
                    ConsultaComprasWhatsAppDAO comprasDaoRanking = new ConsultaComprasWhatsAppDAO(conn);
                    return FormatarRanking(
                        comprasDaoRanking.MaisComprados(di, df, empresaId, comando.parametros.top_n.Value, comando.parametros.ordenar_por, comando.parametros.dimensao),
                        di, df, comando.parametros.dimensao, true);

                // Promotions depend only on the company. The formatter stamps the current date
                // into the title.
                case "promocoes_dia":
                    ConsultaPromocaoWhatsAppDAO promoDao = new ConsultaPromocaoWhatsAppDAO(conn);
                    return FormatarPromocoesDia(promoDao.PromocoesDoDia(empresaId));

                // The DRE DAO returns gross sales, the cost of goods sold and the expenses. Gross
                // profit and the result are derived in FormatarDre.
                case "dre":
                    ConsultaDreWhatsAppDAO dreDao = new ConsultaDreWhatsAppDAO(conn);
                    return FormatarDre(dreDao.DreSimplificado(di, df, empresaId), di, df);

                // Two periods are compared with two separate calls to the same revenue query. The
                // difference and the percentage are computed in C#.
                case "comparativo_vendas":
                    {
                        DateTime prevDi;
                        DateTime prevDf;
                        // The explicit second period is used only when both of its strings are
                        // non-empty. Otherwise the current period is shifted back one month.
                        if (!string.IsNullOrEmpty(comando.parametros.data_inicial_2) && !string.IsNullOrEmpty(comando.parametros.data_final_2))
                        {
                            // The explicit comparison dates must also match yyyy-MM-dd, or
                            // ParseExact throws.
                            prevDi = DateTime.ParseExact(comando.parametros.data_inicial_2, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            prevDf = DateTime.ParseExact(comando.parametros.data_final_2, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // Padrão: o mesmo período, no mês anterior
                            prevDi = di.AddMonths(-1);
                            // AddMonths clamps to the last valid day of the month, so a range
                            // ending on day 31 is compared with one ending on day 30 when the
                            // previous month has 30 days.
                            prevDf = df.AddMonths(-1);
                        }

                        // The current period's revenue is read first. Its total is the base of the
                        // variation.
                        POJOS.WhatsAppVendaResumo atual = vendasDao.FaturamentoPeriodo(di, df, empresaId);
                        // The previous period uses the same query and company, so both totals are
                        // computed the same way.
                        POJOS.WhatsAppVendaResumo anterior = vendasDao.FaturamentoPeriodo(prevDi, prevDf, empresaId);
                        return FormatarComparativo(atual, anterior, di, df, prevDi, prevDf);
                    }

                // Sales and purchases for the same period come from two different DAOs. The
                // difference and the proportion are built in FormatarVendasXCompras.
                case "vendas_x_compras":
                    {
                        POJOS.WhatsAppVendaResumo vendas = vendasDao.FaturamentoPeriodo(di, df, empresaId);
                        ConsultaComprasWhatsAppDAO comprasDaoVxC = new ConsultaComprasWhatsAppDAO(conn);
                        POJOS.WhatsAppVendaResumo compras = comprasDaoVxC.ComprasPeriodo(di, df, empresaId);
                        // The formatter prints the sales-minus-purchases balance and, when sales
                        // are non-zero, the purchases as a percentage of sales.
                        return FormatarVendasXCompras(vendas, compras, di, df);
                    }

                case "margem_periodo":
                    // The DAO returns total sales and total cost. The formatter derives the profit
                    // and the margin percentage.
                    return FormatarMargemPeriodo(vendasDao.MargemPeriodo(di, df, empresaId), di, df);

                // top_n.Value is required here as well. The formatter states in its title that the
                // list is ordered by largest profit.
                case "margem_produto":
                    return FormatarMargemProduto(
                        vendasDao.MargemPorProduto(di, df, empresaId, comando.parametros.top_n.Value), di, df);

                // Debtors take no period: the DAO ranks clients by open debt, limited by top_n,
                // which must have a value.
                case "clientes_devedores":
                    {
                        ConsultaFinanceiroWhatsAppDAO finDaoDev = new ConsultaFinanceiroWhatsAppDAO(conn);
                        // Each ranking item carries the debt total and, in its quantity field, the
                        // number of open titles.
                        return FormatarClientesDevedores(
                            finDaoDev.ClientesDevedores(empresaId, comando.parametros.top_n.Value));
                    }

                // The text cash flow uses a single summary object from the DAO. The projected
                // balance is computed in FormatarFluxoCaixa.
                case "fluxo_caixa":
                    {
                        ConsultaFluxoCaixaWhatsAppDAO fluxoDao = new ConsultaFluxoCaixaWhatsAppDAO(conn);
                        // The period limits which open receivables and payables enter the
                        // projection.
                        return FormatarFluxoCaixa(fluxoDao.FluxoCaixa(di, df, empresaId), di, df);
                    }

                case "estoque_produto":
                    {
                        // A blank or missing search term gets a question back and no query runs.
                        if (string.IsNullOrWhiteSpace(comando.parametros.termo))
                        {
                            return "Qual produto você quer consultar? Me diga o nome ou o código de barras.";
                        }
                        ConsultaEstoqueWhatsAppDAO estoqueDaoProd = new ConsultaEstoqueWhatsAppDAO(conn);
                        // The limit of 15 passed to the DAO is the same number at which
                        // FormatarEstoque adds its "showing the first 15" note.
                        return FormatarEstoque(estoqueDaoProd.EstoqueProduto(comando.parametros.termo, empresaId, 15), comando.parametros.termo);
                    }

                case "ruptura":
                    {
                        ConsultaEstoqueWhatsAppDAO estoqueDaoRupt = new ConsultaEstoqueWhatsAppDAO(conn);
                        // The limit of 30 matches the truncation note in FormatarRuptura.
                        return FormatarRuptura(estoqueDaoRupt.Ruptura(empresaId, 30));
                    }

                case "produtos_por_fornecedor":
                    {
                        // Without a supplier name nothing is searched. The reply asks for the name
                        // instead.
                        if (string.IsNullOrWhiteSpace(comando.parametros.termo))
                        {
                            return "De qual fornecedor você quer ver os produtos? Me diga o nome do fornecedor.";
                        }
                        ConsultaComprasWhatsAppDAO compDaoPF = new ConsultaComprasWhatsAppDAO(conn);
                        // The limit of 20 matches the note in FormatarProdutosPorFornecedor, which
                        // treats a full page as cut off.
                        return FormatarProdutosPorFornecedor(
                            compDaoPF.ProdutosPorFornecedor(comando.parametros.termo, empresaId, 20), comando.parametros.termo);
                    }

                case "produtos_sem_movimentacao":
                    {
                        // dias defaults to 90 when absent, the same default as the PDF path, so
                        // text and PDF list the same kind of idle stock.
                        int diasSemMov = comando.parametros.dias.GetValueOrDefault(90);
                        ConsultaEstoqueWhatsAppDAO estoqueDaoSM = new ConsultaEstoqueWhatsAppDAO(conn);
                        // The DAO receives both the day threshold and a limit of 20, which is also
                        // the count at which the formatter adds its truncation note.
                        return FormatarSemMovimentacao(
                            estoqueDaoSM.ProdutosSemMovimentacao(empresaId, diasSemMov, 20), diasSemMov);
                    }

                case "produtos_margem_negativa":
                    {
                        ConsultaEstoqueWhatsAppDAO estoqueDaoMN = new ConsultaEstoqueWhatsAppDAO(conn);
                        // Negative-margin products come from the current cost and price, limited
                        // to 20 rows, the count at which the formatter adds its "worst 20" note.
                        return FormatarMargemNegativa(estoqueDaoMN.ProdutosMargemNegativa(empresaId, 20));
                    }

                case "produtos_validade":
                    {
                        // The look-ahead window defaults to 30 days, matching the PDF path.
                        int diasVal = comando.parametros.dias.GetValueOrDefault(30);
                        // Se o cliente usa o recurso de validade por lote (produto_validade), ele
                        // tem preferência sobre a data de validade fixa do cadastro.
                        POJOS.ConfiguracaoSistema confVal = new ConfiguracaoSistemaDAO(conn)
                            .LocalizarRegistro("validade_produto", empresaId);
                        // Only the value S, after trimming and ignoring case, turns on lot
                        // validity. A missing configuration row or any other value keeps the
                        // product's fixed validity date.
                        bool porLote = confVal != null && (confVal.ValorParametro ?? "").Trim().ToUpperInvariant() == "S";
                        ConsultaEstoqueWhatsAppDAO estoqueDaoVal = new ConsultaEstoqueWhatsAppDAO(conn);
                        // The same 20-row limit drives the formatter's truncation note, and
                        // porLote tells the DAO which validity source to read.
                        return FormatarProdutosValidade(
                            estoqueDaoVal.ProdutosValidade(empresaId, diasVal, porLote, 20), diasVal);
                    }

                case "contas_pagar":
                    {
                        ConsultaFinanceiroWhatsAppDAO finDaoPagar = new ConsultaFinanceiroWhatsAppDAO(conn);
                        // detalhe must be exactly "analitico" to get the item list. Any other
                        // value, including null, gives the totals.
                        if (comando.parametros.detalhe == "analitico")
                        {
                            // The list is limited to 40 titles, the count at which
                            // FormatarContasAnalitico adds its "first 40 by due date" note.
                            return FormatarContasAnalitico(
                                finDaoPagar.ContasPagarAnalitico(di, df, empresaId, 40), di, df, false);
                        }
                        // The synthetic form returns only the count and the sum of open payables
                        // in the period.
                        return FormatarContasSintetico(finDaoPagar.ContasPagarSintetico(di, df, empresaId), di, df, false);
                    }

                case "contas_receber":
                    {
                        ConsultaFinanceiroWhatsAppDAO finDaoReceber = new ConsultaFinanceiroWhatsAppDAO(conn);
                        // The same detalhe rule as for payables selects the list or the totals.
                        if (comando.parametros.detalhe == "analitico")
                        {
                            // The last argument switches the labels and icons to receivables in
                            // the shared formatter.
                            return FormatarContasAnalitico(
                                finDaoReceber.ContasReceberAnalitico(di, df, empresaId, 40), di, df, true);
                        }
                        // Receivable totals use the same formatter as payables, with receber true.
                        return FormatarContasSintetico(finDaoReceber.ContasReceberSintetico(di, df, empresaId), di, df, true);
                    }

                default:
                    // An unknown consulta raises a general Exception carrying the name. Nothing in
                    // this class catches it, so the caller decides what the user sees.
                    throw new Exception("Consulta não suportada: " + comando.consulta);
            }
        }

        // ────────────────────────────────────────────────────────────────
        // Mensagens fixas
        // ────────────────────────────────────────────────────────────────
        public static string MensagemNaoEntendi()
        {
            // Fixed fallback text with sample questions. The asterisks are WhatsApp bold markers,
            // not literal characters.
            return "Desculpe, não entendi sua pergunta. 🤔\n\n"
                 + "Digite *menu* para ver tudo o que posso responder, ou tente:\n"
                 + "• Quanto vendi essa semana?\n"
                 + "• Produtos mais vendidos em junho\n"
                 + "• Quanto tenho a pagar esse mês?\n"
                 + "• Estoque da coca cola 2l";
        }

        public static string MensagemMenu()
        {
            // The menu is hand-written and not derived from the routing, so a new consulta does
            // not appear here unless this text is edited as well.
            return "*O que posso responder* 📊\n\n"
                 + "*Vendas*\n"
                 + "• Quanto vendi hoje / essa semana / em junho\n"
                 + "• Ticket médio do mês\n"
                 + "• Mais vendidos (produto / grupo / seção)\n"
                 + "• Clientes / vendedores / cidades que mais compraram\n"
                 + "• Vendas por forma de pagamento\n"
                 + "• Vendas por caixa (terminal/turno)\n"
                 + "• Comparativo com o mês anterior\n"
                 + "• Vendas x compras do período\n"
                 + "• Margem de lucro do período\n"
                 + "• Margem de lucro por produto\n"
                 + "• Notas fiscais de venda (resumo, ou *em PDF* a lista)\n\n"
                 + "*Compras*\n"
                 + "• Quanto comprei no período\n"
                 + "• Mais comprados (produto / grupo / fornecedor)\n"
                 + "• Produtos de um fornecedor (preço, estoque e última compra)\n"
                 + "• Notas fiscais de compra (resumo, ou *em PDF* a lista)\n\n"
                 + "*Financeiro*\n"
                 + "• Contas a pagar / a receber (resumo ou detalhado)\n"
                 + "• Clientes devedores (maior dívida)\n"
                 + "• DRE / lucro do mês\n"
                 + "• Fluxo de caixa\n"
                 + "• Movimento diário de caixas (resumo ou *em PDF*)\n"
                 + "• Conferência de caixa (resumo ou *em PDF*)\n\n"
                 + "*Estoque*\n"
                 + "• Estoque de um produto (ex.: estoque da coca 2l)\n"
                 + "• Inventário do estoque (resumo, ou *em PDF* a lista completa)\n"
                 + "• Produtos em ruptura\n"
                 + "• Produtos parados / sem movimentação (ex.: sem vender há 60 dias)\n"
                 + "• Produtos com margem negativa (custo acima do preço de venda)\n"
                 + "• Validade de produtos (ex.: vencendo nos próximos 30 dias)\n"
                 + "• Promoções do dia\n\n"
                 + "*Criar relatórios* (salva no Gerador de Relatórios) 📝\n_comece a frase com *criar* ou *cadastrar*_\n"
                 + "• Criar relatório de vendas por produto (colunas: ean, descrição, qtd, custo, preço, total)\n"
                 + "• ...analítico (venda a venda) ou agrupado por grupo / seção / subgrupo / categoria\n"
                 + "• ...curva ABC dos mais vendidos com lucro (classe A/B/C)\n"
                 + "• Criar relatório de notas fiscais (número, cliente, cnpj, natureza, valores)\n\n"
                 + "*Documentos em PDF* 📎\n"
                 + "• Contas a pagar/receber *em PDF*\n"
                 + "• DANFE de uma nota (ex.: danfe da nota 123 série 1 modelo 65)\n\n"
                 + "É só perguntar em linguagem natural. 🙂";
        }

        public static string MensagemErroInterno()
        {
            // Generic message with no error details, so nothing internal is shown to the user.
            return "Não consegui processar sua pergunta agora. Tente novamente em alguns minutos.";
        }

        // ────────────────────────────────────────────────────────────────
        // Formatadores
        // ────────────────────────────────────────────────────────────────
        private static bool ConsultaSemPeriodo(string consulta)
        {
            // Exactly seven consulta names skip date parsing. A new query that takes no period
            // must be added here, or Executar will try to parse dates the command does not carry.
            return consulta == "estoque_produto" || consulta == "ruptura" || consulta == "promocoes_dia"
                || consulta == "clientes_devedores" || consulta == "produtos_sem_movimentacao"
                || consulta == "produtos_margem_negativa" || consulta == "produtos_validade";
        }

        private static string PeriodoTexto(DateTime dataInicial, DateTime dataFinal)
        {
            // A one-day range prints a single dd/MM/yyyy date. A longer range prints both ends
            // joined by " a ".
            if (dataInicial.Date == dataFinal.Date)
            {
                // Only the date part is compared, so two values on the same day but at different
                // times still print as a single date.
                return dataInicial.ToString("dd/MM/yyyy");
            }
            return dataInicial.ToString("dd/MM/yyyy") + " a " + dataFinal.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// SQL do relatório de contas a pagar/receber analítico (títulos em aberto),
        /// filtrada pelo período de vencimento pedido pela pessoa.
        /// </summary>
        private static string MontarSqlContasAnalitico(string tipo, DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            // The dates are written as yyyy-MM-dd strings and placed straight into the SQL text.
            string inicio = dataInicial.Date.ToString("yyyy-MM-dd");
            // The end bound is the day after the final date and is used with "<". That keeps every
            // time of the final day. For example, a final day X gives the condition
            // data_vencimento < X+1 at midnight.
            string fim = dataFinal.Date.AddDays(1).ToString("yyyy-MM-dd");
            // Selects open titles (situacao 'A') of the given tipo. The bank is a LEFT JOIN, so
            // accounts without a bank code still appear. The other joins are INNER, so a title
            // missing its document type, account, plan or person is left out. Rows are ordered by
            // due date, then person name.
            return
" SELECT C.numero_documento, T.nome_tipo_documento, P.nome_pessoa, C.data_emissao, C.data_vencimento" +
"        , C.valor, C.valor_pago, C.data_pagamento, C.observacao, CB.numero_conta, B.codbanco" +
"        , C.plano_conta_id, PC.descricao_conta " +
" FROM conta_pagar_receber C (NOLOCK) " +
"    INNER JOIN tipo_documento T (NOLOCK) ON T.tipo_documento_id = C.tipo_documento_id " +
"    INNER JOIN conta_bancaria CB (NOLOCK) ON CB.conta_bancaria_id = C.conta_bancaria_id " +
"    INNER JOIN plano_conta PC (NOLOCK) ON PC.plano_conta_id = C.plano_conta_id " +
"    LEFT JOIN banco B (NOLOCK) ON B.banco_id = CB.banco_id " +
"    INNER JOIN pessoa P (NOLOCK) ON P.pessoa_id = C.pessoa_id " +
" WHERE C.empresa_id = " + empresaId + " AND C.situacao = 'A' AND C.tipo = '" + tipo + "' " +
"   AND C.data_vencimento >= '" + inicio + "' AND C.data_vencimento < '" + fim + "' " +
" ORDER BY C.data_vencimento, P.nome_pessoa ";
        }

        /// <summary>
        /// SQL do relatório "Inventário de Produtos": produtos com saldo em estoque.
        /// </summary>
        private static string MontarSqlInventario(int empresaId)
        {
            // Stock is quantity minus reserved quantity, summed over every stock location of the
            // company. HAVING keeps only positive totals. Grouping also covers cost, NCM and tax
            // rate, so each product should have one cost row per company to appear once.
            return
" SELECT P.produto_id, P.ean_principal, P.referencia, P.nome_produto, U.sigla_saida" +
"        , SUM(E.quantidade - E.quantidade_reservada) AS quantidade, PC.custo_liquido, P.ncm, AL.nome_aliquota_ecf " +
" FROM produto_estoque E (NOLOCK) " +
"    INNER JOIN produto P (NOLOCK) ON P.produto_id = E.produto_id " +
"    INNER JOIN produto_custo PC (NOLOCK) ON PC.produto_id = E.produto_id " +
"    INNER JOIN aliquota_ecf AL (NOLOCK) ON AL.aliquota_ecf_id = PC.aliquota_ecf_id " +
"    INNER JOIN unidade_medida U (NOLOCK) ON U.unidade_medida_id = P.unidade_medida_id " +
"    INNER JOIN local_estoque L (NOLOCK) ON L.local_estoque_id = E.local_estoqueid " +
" WHERE PC.empresa_id = " + empresaId + " AND P.produto_uso = 'N' AND P.produto_kit = 'N' AND L.empresa_id = " + empresaId +
" GROUP BY P.produto_id, P.ean_principal, P.referencia, P.nome_produto, U.sigla_saida, PC.custo_liquido, P.ncm, AL.nome_aliquota_ecf " +
" HAVING SUM(E.quantidade - E.quantidade_reservada) > 0 " +
" ORDER BY P.nome_produto ";
        }

        /// <summary>
        /// SQL do relatório "Notas Fiscais de Venda": notas emitidas
        /// (status_nf_saida = 'F') do período pedido.
        /// </summary>
        private static string MontarSqlNotasVenda(int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            // Same date handling as the accounts SQL: yyyy-MM-dd start and an exclusive next-day
            // end.
            string inicio = dataInicial.Date.ToString("yyyy-MM-dd");
            // The next-day end keeps notes issued at any time on the final day.
            string fim = dataFinal.Date.AddDays(1).ToString("yyyy-MM-dd");
            // Issued notes only (status 'F'). The CROSS APPLY TOP 1 keeps just persons that have
            // at least one address row, without repeating a note once per address. The join on
            // pessoa_documento brings the IE column.
            return
" SELECT S.numero_nota, S.serie, S.data_emissao, P.nome_pessoa, S.cpfcnpj, S.valor_nf" +
"        , S.base_icms, S.valor_icms, S.terminal_id, N.nome_natureza, S.modelo, S.valor_produtos" +
"        , S.valor_desconto, S.valor_despesas, S.natureza_operacao_id, PD.ie, S.data_cadastro " +
" FROM nf_saida S (NOLOCK) " +
"    INNER JOIN pessoa P (NOLOCK) ON P.pessoa_id = S.pessoa_id " +
"    CROSS APPLY (SELECT TOP 1 PE1.pessoa_id FROM pessoa_endereco PE1 (NOLOCK) WHERE PE1.pessoa_id = P.pessoa_id) PE " +
"    INNER JOIN pessoa_documento PD (NOLOCK) ON PD.pessoa_id = P.pessoa_id " +
"    INNER JOIN natureza_operacao N (NOLOCK) ON N.natureza_operacao_id = S.natureza_operacao_id " +
" WHERE S.empresa_id = " + empresaId + " AND S.status_nf_saida = 'F' " +
"   AND S.data_emissao >= '" + inicio + "' AND S.data_emissao < '" + fim + "' " +
" ORDER BY S.data_emissao, S.numero_nota ";
        }

        /// <summary>
        /// SQL do relatório "Notas Fiscais de Compra": NFs de entrada
        /// (status_nf_entrada = 'F' ou 'X') na natureza de tipo de entrada 'E'.
        /// </summary>
        private static string MontarSqlNotasCompra(int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            // The period is turned into an inclusive start and an exclusive next-day end, as in
            // the other note query.
            string inicio = dataInicial.Date.ToString("yyyy-MM-dd");
            string fim = dataFinal.Date.AddDays(1).ToString("yyyy-MM-dd");
            // Entry notes with status F or X whose nature has tipo 'E'. The model column is given
            // the alias nome_tipo_documento_fiscal in the result. Company, status and period
            // filters are all in the WHERE clause.
            return
" SELECT NE.data_emissao, NE.numero_nota, P.nome_pessoa, NE.valor_nf, NE.base_icms," +
"        NE.valor_icms, N.nome_natureza, NE.modelo AS nome_tipo_documento_fiscal, NE.valor_ipi," +
"        NE.valor_frete, NE.valor_icms_st, NE.valor_despesas " +
" FROM nf_entrada NE (NOLOCK) " +
"    INNER JOIN pessoa P (NOLOCK) ON P.pessoa_id = NE.fornecedor_id " +
"    INNER JOIN natureza_operacao N (NOLOCK) ON N.natureza_operacao_id = NE.natureza_operacao_id " +
" WHERE NE.status_nf_entrada IN ('F','X') AND N.tipo = 'E' AND NE.empresaid = " + empresaId +
"   AND NE.data_emissao >= '" + inicio + "' AND NE.data_emissao < '" + fim + "' " +
" ORDER BY NE.data_emissao, NE.numero_nota ";
        }

        private static string Moeda(decimal valor)
        {
            // C2 with pt-BR yields amounts such as "R$ 1.234,50". Negative values keep the
            // culture's minus sign.
            return valor.ToString("C2", _ptBR);
        }

        private static string Quantidade(decimal valor)
        {
            // Whole numbers print without decimals and fractions with three. For example, 12
            // becomes "12" and 1.5 becomes "1,500".
            return valor == Math.Truncate(valor) ? valor.ToString("N0", _ptBR) : valor.ToString("N3", _ptBR);
        }

        private string FormatarTicketMedio(POJOS.WhatsAppVendaResumo resumo, DateTime dataInicial, DateTime dataFinal)
        {
            // A zero count returns the no-sales message instead of showing an average of zero.
            if (resumo.qtde_notas == 0)
            {
                return "*Ticket médio — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhuma venda encontrada no período.";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*Ticket médio — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            // The average comes ready from the DAO. Below it, the total and the count show how the
            // average was reached.
            sb.Append("🎫 *").Append(Moeda(resumo.ticket_medio)).Append("*\n");
            sb.Append("(").Append(Moeda(resumo.valor_total)).Append(" em ").Append(resumo.qtde_notas.ToString("N0", _ptBR)).Append(" vendas)");
            return sb.ToString();
        }

        private string FormatarResumo(POJOS.WhatsAppVendaResumo resumo, DateTime dataInicial, DateTime dataFinal, bool compra)
        {
            // One formatter serves sales and purchases. The flag chooses the title, the icons and
            // the empty message.
            string titulo = compra ? "Compras" : "Faturamento";
            string descricaoVazia = compra ? "Nenhuma compra encontrada no período." : "Nenhuma venda encontrada no período.";

            // The empty test uses the count of notes, not the total, so a period whose notes add
            // up to zero still shows the figures.
            if (resumo.qtde_notas == 0)
            {
                return "*" + titulo + " — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\n" + descricaoVazia;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*").Append(titulo).Append(" — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            sb.Append(compra ? "🛒 Total comprado: *" : "💰 Total vendido: *").Append(Moeda(resumo.valor_total)).Append("*\n");
            sb.Append(compra ? "📦 Notas de entrada: " : "🧾 Vendas realizadas: ").Append(resumo.qtde_notas.ToString("N0", _ptBR));

            // Only purchases show an average ticket here. Sales have their own ticket_medio query.
            if (compra)
            {
                sb.Append("\n📊 Ticket médio: ").Append(Moeda(resumo.ticket_medio));
            }
            return sb.ToString();
        }

        // ────────────────────────────────────────────────────────────────
        // Formatadores novos
        // ────────────────────────────────────────────────────────────────

        private string FormatarDre(POJOS.WhatsAppDre dre, DateTime dataInicial, DateTime dataFinal)
        {
            // Gross profit is sales minus the cost of goods sold, and the result then subtracts
            // expenses. For example, sales 10.000, CMV 6.000 and expenses 2.500 give a profit of
            // 4.000 (40,0%) and a result of 1.500.
            decimal lucro = dre.venda_bruta - dre.cmv;
            decimal resultado = lucro - dre.despesas;
            // A zero gross sale would divide by zero, so the percentage is forced to 0 then.
            decimal percLucro = dre.venda_bruta != 0 ? Math.Round((lucro * 100m) / dre.venda_bruta, 1) : 0m;

            // The period counts as empty only when both sales and expenses are zero. With expenses
            // but no sales, the statement still prints and shows a negative result.
            if (dre.venda_bruta == 0 && dre.despesas == 0)
            {
                return "*DRE simplificado — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nSem movimento no período.";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*DRE simplificado — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            sb.Append("🟢 Venda bruta: ").Append(Moeda(dre.venda_bruta)).Append("\n");
            sb.Append("🔴 (-) CMV: ").Append(Moeda(dre.cmv)).Append("\n");
            sb.Append("💠 (=) Lucro bruto: *").Append(Moeda(lucro)).Append("* (").Append(percLucro.ToString("N1", _ptBR)).Append("%)\n");
            sb.Append("🔴 (-) Despesas: ").Append(Moeda(dre.despesas)).Append("\n");
            sb.Append("🏁 (=) Resultado: *").Append(Moeda(resultado)).Append("*");
            return sb.ToString();
        }

        /// <summary>
        /// The caller asks the DAO for 30 rows, and the "30 most critical" note appears when the
        /// list reaches that size.
        /// </summary>
        private string FormatarRuptura(List<POJOS.WhatsAppRuptura> itens)
        {
            if (itens.Count == 0)
            {
                return "*Produtos em ruptura*\n\nNenhum produto abaixo do estoque mínimo. 👍";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("*Produtos em ruptura (abaixo do mínimo)*\n\n");
            int n = 1;
            foreach (POJOS.WhatsAppRuptura r in itens)
            {
                sb.Append(n).Append(". ").Append(r.nome_produto).Append("\n")
                  .Append("   Saldo: ").Append(Quantidade(r.saldo)).Append(" / mín: ").Append(Quantidade(r.estoque_minimo));
                // The suggested purchase is shown only when it is positive. Products already at
                // their ideal level show just saldo and minimum.
                if (r.sugestao > 0)
                {
                    sb.Append(" → comprar *").Append(Quantidade(r.sugestao)).Append(" ").Append(r.unidade).Append("*");
                }
                sb.Append("\n");
                n++;
            }
            if (itens.Count >= 30)
            {
                sb.Append("\n(mostrando os 30 mais críticos)");
            }
            // Every item ends with a newline. TrimEnd removes the last one so the message has no
            // blank tail.
            return sb.ToString().TrimEnd('\n');
        }

        private string FormatarEstoque(List<POJOS.WhatsAppEstoqueProduto> itens, string termo)
        {
            if (itens.Count == 0)
            {
                // An empty result echoes the search term so the user can check the spelling.
                return "Não encontrei nenhum produto com \"" + termo + "\".";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("*Estoque — \"").Append(termo).Append("\"*\n\n");
            foreach (POJOS.WhatsAppEstoqueProduto p in itens)
            {
                sb.Append("📦 ").Append(p.nome_produto).Append("\n")
                  .Append("   Saldo: *").Append(Quantidade(p.quantidade)).Append("* ").Append(p.unidade)
                  .Append(" — venda ").Append(Moeda(p.preco_venda)).Append("\n");
            }
            // Reaching 15 rows, the DAO limit, is read as a cut-off result and adds the hint to
            // refine the search.
            if (itens.Count >= 15)
            {
                sb.Append("\n(mostrando os 15 primeiros — refine o nome se precisar)");
            }
            return sb.ToString().TrimEnd('\n');
        }

        private string FormatarProdutosPorFornecedor(List<POJOS.WhatsAppProdutoFornecedor> itens, string termo)
        {
            if (itens.Count == 0)
            {
                // The empty message echoes the supplier term so the user can check the spelling.
                return "Não encontrei compras de nenhum fornecedor com \"" + termo + "\".";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("*Produtos do fornecedor — \"").Append(termo).Append("\"*\n\n");
            foreach (POJOS.WhatsAppProdutoFornecedor p in itens)
            {
                sb.Append("📦 ").Append(p.nome_produto).Append("\n");
                // The EAN line is written only when the product has a non-blank barcode.
                if (!string.IsNullOrWhiteSpace(p.ean))
                {
                    sb.Append("   EAN ").Append(p.ean).Append("\n");
                }
                // Each product shows cost, sale price and stock, then the date and quantity of the
                // last purchase in the product's sale unit.
                sb.Append("   Custo ").Append(Moeda(p.custo)).Append(" · Venda ").Append(Moeda(p.preco_venda))
                  .Append(" · Estoque *").Append(Quantidade(p.saldo)).Append("* ").Append(p.unidade).Append("\n")
                  .Append("   🛒 Últ. compra ").Append(p.data_ultima_compra.ToString("dd/MM/yyyy"))
                  .Append(" — ").Append(Quantidade(p.qtd_ultima_compra)).Append(" ").Append(p.unidade).Append("\n");
            }
            // Twenty rows is the DAO limit, so a full page is reported as truncated.
            if (itens.Count >= 20)
            {
                sb.Append("\n(mostrando as 20 compras mais recentes — refine o fornecedor se precisar)");
            }
            return sb.ToString().TrimEnd('\n');
        }

        private string FormatarSemMovimentacao(List<POJOS.WhatsAppProdutoSemMovimento> itens, int dias)
        {
            if (itens.Count == 0)
            {
                // The empty message names the day threshold used, so the user sees which window
                // had no idle stock.
                return "Nenhum produto com saldo parado há mais de " + dias.ToString() + " dias. 👍";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("*Produtos parados (sem vender há +").Append(dias).Append(" dias)*\n\n");
            foreach (POJOS.WhatsAppProdutoSemMovimento p in itens)
            {
                // Idle time is counted from today's date to the last sale date. For example, a
                // last sale ten days ago prints "parado há 10 dias". A product with no sale date
                // prints "nunca vendeu".
                string tempo = p.data_ultima_venda.HasValue
                    ? "parado há " + ((int)(DateTime.Today - p.data_ultima_venda.Value.Date).TotalDays).ToString() + " dias"
                    : "nunca vendeu";
                // The idle value is cost times balance. For example, 10 units at R$ 4,00 show R$
                // 40,00 tied up.
                sb.Append("🐌 ").Append(p.nome_produto).Append("\n")
                  .Append("   Saldo *").Append(Quantidade(p.saldo)).Append("* ").Append(p.unidade)
                  .Append(" · ").Append(tempo).Append(" · ").Append(Moeda(p.custo * p.saldo)).Append(" parado\n");
            }
            if (itens.Count >= 20)
            {
                sb.Append("\n(mostrando os 20 mais parados)");
            }
            return sb.ToString().TrimEnd('\n');
        }

        private string FormatarMargemNegativa(List<POJOS.WhatsAppMargemNegativa> itens)
        {
            if (itens.Count == 0)
            {
                return "*Produtos com margem negativa*\n\nNenhum produto vendendo abaixo do custo. 👍";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("*Produtos com margem negativa*\n\n");
            foreach (POJOS.WhatsAppMargemNegativa p in itens)
            {
                // Margin is (price − cost) / price × 100. For example, price 10 and cost 12 give
                // −20,0%. A zero price would divide by zero, so it shows 0 instead.
                decimal margem = p.preco_venda != 0 ? Math.Round((p.preco_venda - p.custo_final) * 100m / p.preco_venda, 1) : 0m;
                sb.Append("⚠️ ").Append(p.nome_produto).Append("\n")
                  .Append("   Venda ").Append(Moeda(p.preco_venda)).Append(" · Custo ").Append(Moeda(p.custo_final))
                  .Append(" · Margem *").Append(margem.ToString("N1", _ptBR)).Append("%*\n");
            }
            if (itens.Count >= 20)
            {
                sb.Append("\n(mostrando os 20 piores)");
            }
            return sb.ToString().TrimEnd('\n');
        }

        private string FormatarProdutosValidade(List<POJOS.WhatsAppProdutoValidade> itens, int dias)
        {
            if (itens.Count == 0)
            {
                return "Nenhum produto com saldo vencendo nos próximos " + dias.ToString() + " dias. 👍";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("*Validade — próximos ").Append(dias).Append(" dias*\n\n");
            foreach (POJOS.WhatsAppProdutoValidade p in itens)
            {
                // Days left are the validity date minus today. For example, −3 prints "VENCIDO há
                // 3 dias", 0 prints "vence hoje" and 5 prints "faltam 5 dias". The SQL has no
                // lower bound, so expired lots with stock do appear.
                int diasFaltam = (int)(p.data_validade.Date - DateTime.Today).TotalDays;
                string quando = diasFaltam < 0
                    ? "VENCIDO há " + (-diasFaltam).ToString() + " dias"
                    : (diasFaltam == 0 ? "vence hoje" : "faltam " + diasFaltam.ToString() + " dias");
                sb.Append("⏰ ").Append(p.nome_produto).Append("\n")
                  .Append("   Vence ").Append(p.data_validade.ToString("dd/MM/yyyy")).Append(" (").Append(quando)
                  .Append(") · Saldo *").Append(Quantidade(p.saldo)).Append("*\n");
            }
            if (itens.Count >= 20)
            {
                sb.Append("\n(mostrando os 20 mais próximos do vencimento)");
            }
            return sb.ToString().TrimEnd('\n');
        }

        private string FormatarFluxoCaixa(POJOS.WhatsAppFluxoCaixa fc, DateTime dataInicial, DateTime dataFinal)
        {
            // Entradas previstas: a receber + cartões + cheques a receber.
            // Saídas previstas: a pagar + cheques emitidos.
            decimal entradas = fc.a_receber + fc.cartoes + fc.cheques_receber;
            // Outflows add payables and cheques issued.
            decimal saidas = fc.a_pagar + fc.cheques_pagar;
            // For example, balance 5.000, receivables 2.000, cards 500, payables 3.000 and cheques
            // issued 200 give inflows 2.500, outflows 3.200 and a projected 4.300.
            decimal saldoPrevisto = fc.saldo_atual + entradas - saidas;

            StringBuilder sb = new StringBuilder();
            sb.Append("*Fluxo de caixa — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            sb.Append("🏦 Saldo atual em conta: ").Append(Moeda(fc.saldo_atual)).Append("\n\n");
            sb.Append("*Entradas previstas*\n");
            sb.Append("🟢 A receber: ").Append(Moeda(fc.a_receber)).Append("\n");
            // Cards and cheques appear only when non-zero. Receivables and payables are always
            // printed, even at zero.
            if (fc.cartoes != 0) sb.Append("💳 Cartões: ").Append(Moeda(fc.cartoes)).Append("\n");
            if (fc.cheques_receber != 0) sb.Append("🧾 Cheques a receber: ").Append(Moeda(fc.cheques_receber)).Append("\n");
            sb.Append("\n*Saídas previstas*\n");
            sb.Append("🔴 A pagar: ").Append(Moeda(fc.a_pagar)).Append("\n");
            if (fc.cheques_pagar != 0) sb.Append("🧾 Cheques emitidos: ").Append(Moeda(fc.cheques_pagar)).Append("\n");
            sb.Append("\n💵 Saldo projetado: *").Append(Moeda(saldoPrevisto)).Append("*");
            return sb.ToString();
        }

        private string FormatarComparativo(POJOS.WhatsAppVendaResumo atual, POJOS.WhatsAppVendaResumo anterior, DateTime di, DateTime df, DateTime prevDi, DateTime prevDf)
        {
            // The variation is current minus previous total. For example, 1.200 against 1.000
            // gives +R$ 200,00 and +20,0%.
            decimal variacao = atual.valor_total - anterior.valor_total;
            decimal perc = anterior.valor_total != 0 ? Math.Round((variacao * 100m) / anterior.valor_total, 1) : 0m;
            // The arrow shows the direction, and a zero variation gets the neutral arrow.
            string seta = variacao > 0 ? "📈" : (variacao < 0 ? "📉" : "➡️");
            // Only non-negative values get an explicit "+". Negative ones already carry the minus
            // sign from the currency format.
            string sinal = variacao >= 0 ? "+" : "";

            StringBuilder sb = new StringBuilder();
            sb.Append("*Comparativo de vendas*\n\n");
            sb.Append("Atual (").Append(PeriodoTexto(di, df)).Append("): *").Append(Moeda(atual.valor_total)).Append("*\n");
            sb.Append("Anterior (").Append(PeriodoTexto(prevDi, prevDf)).Append("): ").Append(Moeda(anterior.valor_total)).Append("\n\n");
            sb.Append(seta).Append(" Variação: *").Append(sinal).Append(Moeda(variacao)).Append("*");
            // With a zero previous total no percentage is printed, since it would divide by zero.
            if (anterior.valor_total != 0)
            {
                sb.Append(" (").Append(sinal).Append(perc.ToString("N1", _ptBR)).Append("%)");
            }
            return sb.ToString();
        }

        private string FormatarVendasXCompras(POJOS.WhatsAppVendaResumo vendas, POJOS.WhatsAppVendaResumo compras, DateTime dataInicial, DateTime dataFinal)
        {
            // Only when both totals are zero does the message say the period had no activity.
            if (vendas.valor_total == 0 && compras.valor_total == 0)
            {
                return "*Vendas x Compras — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nSem vendas nem compras no período.";
            }

            // The balance is sales minus purchases for the same period.
            decimal diferenca = vendas.valor_total - compras.valor_total;
            string seta = diferenca > 0 ? "📈" : (diferenca < 0 ? "📉" : "➡️");
            string sinal = diferenca >= 0 ? "+" : "";

            StringBuilder sb = new StringBuilder();
            sb.Append("*Vendas x Compras — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            sb.Append("💰 Vendas: *").Append(Moeda(vendas.valor_total)).Append("*\n");
            sb.Append("🛒 Compras: *").Append(Moeda(compras.valor_total)).Append("*\n\n");
            sb.Append(seta).Append(" Saldo (vendas − compras): *").Append(sinal).Append(Moeda(diferenca)).Append("*\n");
            if (vendas.valor_total != 0)
            {
                // Purchases as a share of sales. For example, sales 1.000 and purchases 400 show
                // 40,0%. The line is skipped when sales are zero.
                decimal proporcao = Math.Round((compras.valor_total * 100m) / vendas.valor_total, 1);
                sb.Append("📊 Compras = ").Append(proporcao.ToString("N1", _ptBR)).Append("% das vendas\n");
            }
            sb.Append("\n_(fluxo do período; para lucro use o DRE)_");
            return sb.ToString();
        }

        // ────────────────────────────────────────────────────────────────
        // Movimento de caixa (movimento diário de caixas)
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarMovimentoCaixa(ComandoConsulta comando, int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal)
        {
            // Only the date part is kept. Both strings go into an inclusive BETWEEN on
            // data_movimento.
            string di = dataInicial.Date.ToString("yyyy-MM-dd");
            string df = dataFinal.Date.ToString("yyyy-MM-dd");

            // Sums movement values of types '0' and '5' per shift, since caixa_turnos_id is in the
            // GROUP BY, with terminal, operator, shift and opening and closing hours. The closing
            // hour is converted to text with style 108, and rows are ordered by movement date.
            string sql =
" SELECT CA.data_movimento, CA.terminal_id, TE.nome_terminal, LG.nome_login, CT.turno," +
"        CT.hora_abertura, CONVERT(varchar(10), CT.hora_fechamento, 108) AS hora_fechamento," +
"        SUM(CM.valor_movimento) AS valor " +
" FROM caixa_movimento CM (NOLOCK) " +
"    INNER JOIN caixa_turnos CT (NOLOCK) ON CT.caixa_turnos_id = CM.caixa_turnos_id " +
"    INNER JOIN caixa_abertura_fechamento CA (NOLOCK) ON CT.caixa_abertura_fechamento_id = CA.caixa_abertura_fechamento_id " +
"    INNER JOIN login LG (NOLOCK) ON CT.operador_id = LG.pessoa_id " +
"    INNER JOIN terminal TE (NOLOCK) ON CA.terminal_id = TE.terminal_id " +
" WHERE CA.empresa_id = " + empresaId + " AND (CM.Tipo_Movimento = '0' OR CM.Tipo_Movimento = '5') " +
"   AND CA.data_movimento BETWEEN '" + di + "' AND '" + df + "' " +
" GROUP BY CA.terminal_id, TE.nome_terminal, CM.caixa_turnos_id, LG.nome_login, CT.turno, " +
"          CT.hora_abertura, CONVERT(varchar(10), CT.hora_fechamento, 108), CA.data_movimento " +
" ORDER BY CA.data_movimento ";

            // Records and the grand total are filled in one pass over the reader, so the text
            // summary needs no second loop.
            List<POJOS.ImprimeMonitorVendas> registros = new List<POJOS.ImprimeMonitorVendas>();
            decimal totalGeral = 0;

            // Leitura direta das colunas do SqlDataReader, na ordem da query.
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                // The command timeout is raised to 60 seconds for this aggregate.
                cmd.CommandTimeout = 60;
                using (SqlDataReader rd = cmd.ExecuteReader())
                {
                    // Column ordinals follow the SELECT order. Any change to the SELECT list must
                    // also change these indexes.
                    while (rd.Read())
                    {
                        // A null sum counts as zero and is added to the total before the record is
                        // built.
                        decimal valor = rd.IsDBNull(7) ? 0m : Convert.ToDecimal(rd.GetValue(7));
                        totalGeral += valor;
                        registros.Add(new POJOS.ImprimeMonitorVendas
                        {
                            Data = rd.IsDBNull(0) ? DateTime.MinValue : Convert.ToDateTime(rd.GetValue(0)),
                            terminal_id = rd.IsDBNull(1) ? 0 : Convert.ToInt32(rd.GetValue(1)),
                            nome_terminal = rd.IsDBNull(2) ? "" : rd.GetValue(2).ToString(),
                            nome_login = rd.IsDBNull(3) ? "" : rd.GetValue(3).ToString(),
                            turno = rd.IsDBNull(4) ? "" : rd.GetValue(4).ToString(),
                            hora_abertura = rd.IsDBNull(5) ? "" : rd.GetValue(5).ToString(),
                            hora_fechamento = rd.IsDBNull(6) ? "" : rd.GetValue(6).ToString(),
                            Valor = valor
                        });
                    }
                }
            }

            // An empty period gets a text message instead of an empty PDF.
            if (registros.Count == 0)
            {
                return RespostaAgente.DeTexto("*Movimento diário de caixas — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\n" +
                    "Nenhum movimento de caixa no período.");
            }

            // "is object" is a non-null test. A missing parametros therefore falls to the text
            // summary.
            if (comando.parametros is object && (comando.parametros.formato ?? "") == "pdf")
            {
                byte[] pdf = new RelatorioPdfService().MovimentoDiarioPdf(registros, dataInicial, dataFinal);
                // The file is named after the initial date in yyyy-MM-dd form.
                string nome = "movimento-caixa-" + dataInicial.ToString("yyyy-MM-dd") + ".pdf";
                return RespostaAgente.ComPdf(pdf, nome, "📎 Movimento diário de caixas — " + PeriodoTexto(dataInicial, dataFinal));
            }

            // Fallback (mantido por segurança, caso o formato chegue diferente de "pdf"): resumo em texto.
            StringBuilder sb = new StringBuilder();
            // The text form shows only the number of shift rows and the grand total, and points to
            // the PDF for details.
            sb.Append("*Movimento diário de caixas — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            sb.Append("🧾 Turnos/caixas: ").Append(registros.Count.ToString("N0", _ptBR)).Append("\n");
            sb.Append("💰 Total: *").Append(Moeda(totalGeral)).Append("*\n\n");
            sb.Append("_Peça *em PDF* para o relatório completo._");
            return RespostaAgente.DeTexto(sb.ToString());
        }

        // ────────────────────────────────────────────────────────────────
        // Conferência de caixa
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarConferenciaCaixa(ComandoConsulta comando, int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal)
        {
            // Dates are cut to yyyy-MM-dd and used in an inclusive BETWEEN on data_movimento.
            string di = dataInicial.Date.ToString("yyyy-MM-dd");
            string df = dataFinal.Date.ToString("yyyy-MM-dd");

            // The difference is computed in SQL as counted minus system total, so a positive value
            // means more was counted than recorded. Rows are ordered by closing date.
            string sql =
" SELECT C.caixa_turnos_id, LG.nome_login, CA.data_movimento, CA.terminal_id," +
"        C.total_caixa, C.total_conferido, (C.total_conferido - C.total_caixa) AS diferenca " +
" FROM caixa_turnos C (NOLOCK) " +
"    INNER JOIN caixa_abertura_fechamento CA (NOLOCK) ON CA.caixa_abertura_fechamento_id = C.caixa_abertura_fechamento_id " +
"    INNER JOIN pessoa L (NOLOCK) ON L.pessoa_id = C.operador_id " +
"    INNER JOIN login LG (NOLOCK) ON L.pessoa_id = LG.pessoa_id " +
" WHERE CA.empresa_id = " + empresaId + " AND CA.data_movimento BETWEEN '" + di + "' AND '" + df + "' " +
" ORDER BY CA.data_fechamento ";

            // The DAO runs the prepared SQL. The result is copied into a List for counting and for
            // the PDF.
            List<POJOS.ConferenciaCaixa> registros = new List<POJOS.ConferenciaCaixa>(new CaixaTurnosDAO(conn).RelConferenciaCaixa(sql));

            if (registros.Count == 0)
            {
                return RespostaAgente.DeTexto("*Conferência de caixa — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\n" +
                    "Nenhuma conferência no período.");
            }

            // Totals are summed in C#, so the text summary and the PDF start from the same rows.
            decimal totalCaixa = 0, totalConferido = 0, totalDif = 0;
            foreach (POJOS.ConferenciaCaixa c in registros)
            {
                totalCaixa += c.total_caixa;
                totalConferido += c.total_conferido;
                // The per-shift difference read by the DAO is summed as it comes, keeping its
                // sign.
                totalDif += c.total_diferenca;
            }

            if (comando.parametros is object && (comando.parametros.formato ?? "") == "pdf")
            {
                byte[] pdf = new RelatorioPdfService().ConferenciaCaixaPdf(registros, dataInicial, dataFinal);
                string nome = "conferencia-caixa-" + dataInicial.ToString("yyyy-MM-dd") + ".pdf";
                return RespostaAgente.ComPdf(pdf, nome, "📎 Conferência de caixa — " + PeriodoTexto(dataInicial, dataFinal));
            }

            // Fallback (mantido por segurança, caso o formato chegue diferente de "pdf"): resumo em texto.
            StringBuilder sb = new StringBuilder();
            sb.Append("*Conferência de caixa — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            sb.Append("🧾 Turnos: ").Append(registros.Count.ToString("N0", _ptBR)).Append("\n");
            sb.Append("💵 Total caixa (sistema): ").Append(Moeda(totalCaixa)).Append("\n");
            sb.Append("✅ Total conferido: ").Append(Moeda(totalConferido)).Append("\n");
            // The balance icon appears only on an exact zero difference. Any other value, positive
            // or negative, gets the warning icon.
            sb.Append(totalDif == 0 ? "⚖️" : "⚠️").Append(" Diferença: *").Append(Moeda(totalDif)).Append("*\n\n");
            sb.Append("_Peça *em PDF* para o relatório completo._");
            return RespostaAgente.DeTexto(sb.ToString());
        }

        // ────────────────────────────────────────────────────────────────
        // Notas Fiscais de Venda / Compra
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarNotasFiscais(ComandoConsulta comando, int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal)
        {
            // The consulta name alone separates purchase notes from sales notes.
            bool ehCompra = comando.consulta == "notas_compra";
            // A null parametros is treated as a text request instead of failing.
            bool ehPdf = comando.parametros != null && (comando.parametros.formato ?? "") == "pdf";
            string titulo = ehCompra ? "Notas fiscais de compra" : "Notas fiscais de venda";

            if (ehCompra)
            {
                string sqlCompra = MontarSqlNotasCompra(empresaId, dataInicial, dataFinal);
                // Purchase notes use NfEntradaDAO with the entry-note SQL. The result is copied
                // into a List for counting.
                List<NfEntrada> notasCompra = new List<NfEntrada>(new NfEntradaDAO(conn).RelVendasNotasFiscais(sqlCompra));

                if (notasCompra.Count == 0)
                {
                    return RespostaAgente.DeTexto("*" + titulo + " — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhuma nota no período.");
                }

                decimal totalC = 0;
                // The total adds valor_nf over every returned note.
                foreach (NfEntrada n in notasCompra) totalC += n.valor_nf;

                if (ehPdf)
                {
                    byte[] pdfC = new RelatorioPdfService().NotasCompraPdf(notasCompra, dataInicial, dataFinal);
                    // The file name uses the year and month of the initial date.
                    string nomeC = "notas-compra-" + dataInicial.ToString("yyyy-MM") + ".pdf";
                    return RespostaAgente.ComPdf(pdfC, nomeC, "📎 " + titulo + " — " + PeriodoTexto(dataInicial, dataFinal));
                }
                // The text form shows only count and total, through the shared ResumoNotas helper.
                return RespostaAgente.DeTexto(ResumoNotas(titulo, notasCompra.Count, totalC, dataInicial, dataFinal));
            }

            string sql = MontarSqlNotasVenda(empresaId, dataInicial, dataFinal);
            // Sales notes use NfSaidaDAO with the issued-notes SQL.
            List<NfSaida> notas = new List<NfSaida>(new NfSaidaDAO(conn).RelVendasNotasFiscais(sql));

            if (notas.Count == 0)
            {
                return RespostaAgente.DeTexto("*" + titulo + " — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhuma nota no período.");
            }

            decimal total = 0;
            // The total is the sum of valor_nf over the notes returned.
            foreach (NfSaida n in notas) total += n.valor_nf;

            if (ehPdf)
            {
                byte[] pdf = new RelatorioPdfService().NotasVendaPdf(notas, dataInicial, dataFinal);
                string nome = "notas-venda-" + dataInicial.ToString("yyyy-MM") + ".pdf";
                return RespostaAgente.ComPdf(pdf, nome, "📎 " + titulo + " — " + PeriodoTexto(dataInicial, dataFinal));
            }

            return RespostaAgente.DeTexto(ResumoNotas(titulo, notas.Count, total, dataInicial, dataFinal));
        }

        /// <summary>
        /// Shared by both note types. It prints the count and the total and points to the PDF for
        /// the full list.
        /// </summary>
        private string ResumoNotas(string titulo, int qtde, decimal total, DateTime di, DateTime df)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("*").Append(titulo).Append(" — ").Append(PeriodoTexto(di, df)).Append("*\n\n");
            sb.Append("🧾 Notas: ").Append(qtde.ToString("N0", _ptBR)).Append("\n");
            sb.Append("💰 Valor total: *").Append(Moeda(total)).Append("*\n\n");
            sb.Append("_Peça *em PDF* para a lista completa._");
            return sb.ToString();
        }

        // ────────────────────────────────────────────────────────────────
        // Inventário de produtos — posição de estoque ATUAL (sem filtro de período).
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarInventario(ComandoConsulta comando, int empresaId, SqlConnection conn)
        {
            // Inventory has no period. The SQL reflects the stock at the moment the query runs.
            string sql = MontarSqlInventario(empresaId);
            List<POJOS.ProdutoRelatorioInventario> registros = new List<POJOS.ProdutoRelatorioInventario>(new ProdutoDAO(conn).RelatorioProdutoInventario(sql));

            decimal totalGeral = 0;
            decimal totalAcumulado = 0;
            foreach (POJOS.ProdutoRelatorioInventario p in registros)
            {
                // Each line total is cost times stock, rounded to two decimals.
                p.Total = decimal.Round(p.PrecoCusto * p.Estoque, 2);
                totalGeral += p.Total;
                // TotalParcial holds the running total up to this row. For example, line totals
                // 10,00 and 5,50 give 10,00 and 15,50.
                p.TotalParcial = totalGeral;
                // totalAcumulado adds the same rounded values, so it equals the last running total
                // and feeds the text summary.
                totalAcumulado += p.Total;
            }

            // The loop above does nothing for an empty list, so the empty check can safely come
            // after it.
            if (registros.Count == 0)
            {
                return RespostaAgente.DeTexto("*Inventário atual*\n\nNenhum produto com estoque no momento.");
            }

            if (comando.parametros is object && (comando.parametros.formato ?? "") == "pdf")
            {
                // The PDF is dated today because the figures are current stock, not a period.
                byte[] pdf = new RelatorioPdfService().InventarioOficialPdf(registros, DateTime.Today);
                string nome = "inventario-" + DateTime.Today.ToString("yyyy-MM-dd") + ".pdf";
                return RespostaAgente.ComPdf(pdf, nome, "📎 Inventário de produtos — " + DateTime.Today.ToString("dd/MM/yyyy"));
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*Inventário atual — ").Append(DateTime.Today.ToString("dd/MM/yyyy")).Append("*\n\n");
            sb.Append("📦 Produtos com estoque: ").Append(registros.Count.ToString("N0", _ptBR)).Append("\n");
            sb.Append("💰 Valor total (a custo): *").Append(Moeda(totalAcumulado)).Append("*\n\n");
            sb.Append("_Peça *em PDF* para a lista completa._");
            return RespostaAgente.DeTexto(sb.ToString());
        }

        // ────────────────────────────────────────────────────────────────
        // "Criar relatório de vendas" — transforma a pergunta em uma definição salva
        // no Gerador de Relatórios (relatorio_personalizado), em vez de devolver um
        // resultado pronto: o relatório pode ser aberto/visualizado/exportado depois.
        // ────────────────────────────────────────────────────────────────
        private static CampoVenda MapearCampoVenda(string campo)
        {
            // Maps a requested column name to a SQL expression over t2 (sale item) and t3
            // (product) from FromJoinsVendas. Agregada marks SUM expressions that stay out of the
            // GROUP BY. Unknown names return null, and the caller drops them.
            switch (campo)
            {
                case "ean":
                    return new CampoVenda { Expr = "t3.ean_principal", Alias = "ean", Titulo = "EAN", Formato = null, Alinhamento = "Esquerda", Funcao = "", Agregada = false, Largura = 4 };
                case "descricao":
                    return new CampoVenda { Expr = "t3.nome_produto", Alias = "descricao", Titulo = "Descrição", Formato = null, Alinhamento = "Esquerda", Funcao = "", Agregada = false, Largura = 8 };
                case "quantidade":
                    // Funcao SUM marks the quantity column as one the report grid totals.
                    return new CampoVenda { Expr = "SUM(t2.quantidade)", Alias = "quantidade_vendida", Titulo = "Qtd Vendida", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = true, Largura = 3 };
                case "preco_custo":
                    // Weighted average cost. For example, 2 units at 3,00 and 1 at 6,00 give (6 +
                    // 6) / 3 = 4,00. NULLIF makes the result NULL instead of dividing by zero when
                    // the quantity is zero.
                    return new CampoVenda { Expr = "SUM(t2.custo_final * t2.quantidade) / NULLIF(SUM(t2.quantidade), 0)", Alias = "custo_medio", Titulo = "Custo Médio", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "", Agregada = true, Largura = 3 };
                case "preco_venda":
                    // Average net price: each line is quantity × price − discount + extra charges,
                    // and the sum is divided by the total quantity, guarded by NULLIF.
                    return new CampoVenda { Expr = "SUM(((t2.quantidade * t2.preco_venda) - t2.valor_desconto) + t2.valor_despesas) / NULLIF(SUM(t2.quantidade), 0)", Alias = "preco_venda_medio", Titulo = "Preço Venda Médio", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "", Agregada = true, Largura = 3.5 };
                case "total":
                    // The total uses the same net line formula and is marked SUM so the grid
                    // totals it.
                    return new CampoVenda { Expr = "SUM(((t2.quantidade * t2.preco_venda) - t2.valor_desconto) + t2.valor_despesas)", Alias = "total_vendido", Titulo = "Total Vendido", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = true, Largura = 3.5 };
                default:
                    return null;
            }
        }

        // Fragmento de FROM/JOIN comum às agregações de vendas: itens de NF de venda
        // (natureza 13) emitidas, cruzados com o produto e, opcionalmente, com a dimensão pedida.
        private static string FromJoinsVendas(int empresaId, string dimJoin)
        {
            // Builds the FROM part of the sales reports. Company, nature 13, issued status, the
            // excluded SEFAZ statuses and positive quantity sit in the INNER JOIN's ON, which
            // filters like a WHERE. The caller appends the date WHERE, GROUP BY and ORDER BY. Each
            // fragment ends with CRLF so the parts join cleanly.
            StringBuilder sb = new StringBuilder();
            sb.Append("FROM nf_saida t1 (NOLOCK)\r\n");
            sb.Append("INNER JOIN nf_saida_itens t2 (NOLOCK) ON t2.nf_saida_id = t1.nf_saida_id\r\n");
            sb.Append("     AND t1.empresa_id = ").Append(empresaId).Append("\r\n");
            sb.Append("     AND t1.natureza_operacao_id = 13\r\n");
            sb.Append("     AND t1.status_nf_saida = 'F'\r\n");
            sb.Append("     AND t1.status_sefaz NOT IN (3, 101)\r\n");
            sb.Append("     AND t2.quantidade > 0\r\n");
            sb.Append("INNER JOIN produto t3 (NOLOCK) ON t3.produto_id = t2.produto_id\r\n");
            // A null or empty join (product and analytic modes) adds no dimension table.
            if (!string.IsNullOrEmpty(dimJoin))
            {
                sb.Append(dimJoin).Append("\r\n");
            }
            return sb.ToString();
        }

        private static List<CampoVenda> ColunasAnalitico(string colData, string tituloData)
        {
            // Analytic columns are raw item values with no aggregation, since that mode has no
            // GROUP BY. Funcao SUM only tells the grid which columns to total. Style 103 prints
            // the date as dd/mm/yyyy.
            return new List<CampoVenda>
            {
                new CampoVenda { Expr = "CONVERT(varchar(10), t1." + colData + ", 103)", Alias = "data", Titulo = tituloData, Formato = null, Alinhamento = "Esquerda", Funcao = "", Agregada = false, Largura = 2.6 },
                new CampoVenda { Expr = "t1.nf_saida_id", Alias = "nf_saida_id", Titulo = "NF Saída", Formato = null, Alinhamento = "Direita", Funcao = "", Agregada = false, Largura = 2.2 },
                new CampoVenda { Expr = "t3.produto_id", Alias = "codigo", Titulo = "Código", Formato = null, Alinhamento = "Direita", Funcao = "", Agregada = false, Largura = 2.2 },
                new CampoVenda { Expr = "t3.nome_produto", Alias = "descricao", Titulo = "Descrição", Formato = null, Alinhamento = "Esquerda", Funcao = "", Agregada = false, Largura = 6.5 },
                new CampoVenda { Expr = "t2.quantidade", Alias = "quantidade", Titulo = "Qtd", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2 },
                new CampoVenda { Expr = "t2.preco_venda", Alias = "preco_venda", Titulo = "Preço Venda", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "", Agregada = false, Largura = 2.4 },
                new CampoVenda { Expr = "t2.valor_desconto", Alias = "desconto", Titulo = "Desconto", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2.4 },
                new CampoVenda { Expr = "t2.valor_despesas", Alias = "acrescimo", Titulo = "Acréscimo", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2.4 },
                new CampoVenda { Expr = "(t2.valor_total - t2.valor_desconto) + t2.valor_despesas", Alias = "valor_total", Titulo = "Valor Total", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2.6 }
            };
        }

        // ────────────────────────────────────────────────────────────────
        // "Criar relatório de curva ABC": todos os produtos vendidos no período,
        // somados por produto, ordenados pelo critério escolhido (quantidade, valor
        // ou lucro), com o percentual acumulado e a classe A/B/C gravados na própria
        // consulta. A classe usa o acumulado ANTERIOR à linha (a primeira linha cai
        // sempre em A): abaixo de 80% é A, abaixo de 95% é B, o resto é C.
        // ────────────────────────────────────────────────────────────────
        private static string MontarSqlCurvaAbc(ComandoConsulta comando, int empresaId, string colData, string di, string df, out List<CampoVenda> defs, out string tituloModo)
        {
            // Missing parametros or ordenar_por means ranking by quantity. Any value other than
            // valor or lucro also ranks by quantity.
            string ordenarPor = comando.parametros != null ? (comando.parametros.ordenar_por ?? "quantidade") : "quantidade";
            string colunaCriterio;
            string rotuloCriterio;
            if (ordenarPor == "valor")
            {
                colunaCriterio = "total_vendido";
                rotuloCriterio = "valor";
            }
            else if (ordenarPor == "lucro")
            {
                colunaCriterio = "lucro";
                rotuloCriterio = "lucro";
            }
            else
            {
                colunaCriterio = "quantidade_vendida";
                rotuloCriterio = "quantidade";
            }

            string classe = comando.parametros != null ? (comando.parametros.abc_classe ?? "ab") : "ab";
            string filtroClasse = classe == "a"
                ? "WHERE abc.classe_abc = 'A'"
                : (classe == "todos" ? "" : "WHERE abc.classe_abc IN ('A', 'B')");

            // These definitions have no Expr because the full SELECT is written below. They feed
            // only the JSON column map and the list of titles in the reply.
            defs = new List<CampoVenda>
            {
                new CampoVenda { Alias = "ean", Titulo = "EAN", Formato = null, Alinhamento = "Esquerda", Funcao = "", Largura = 4 },
                new CampoVenda { Alias = "descricao", Titulo = "Descrição", Formato = null, Alinhamento = "Esquerda", Funcao = "", Largura = 7 },
                new CampoVenda { Alias = "quantidade_vendida", Titulo = "Qtd Vendida", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Largura = 3 },
                new CampoVenda { Alias = "total_vendido", Titulo = "Total Vendido", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Largura = 3.2 },
                new CampoVenda { Alias = "lucro", Titulo = "Lucro", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Largura = 3.2 },
                new CampoVenda { Alias = "perc_acumulado", Titulo = "% Acum.", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "", Largura = 2.4 },
                new CampoVenda { Alias = "classe_abc", Titulo = "Classe", Formato = null, Alinhamento = "Esquerda", Funcao = "", Largura = 2 }
            };
            // The mode title becomes the report title and names the ranking criterion.
            tituloModo = "Curva ABC de Vendas (por " + rotuloCriterio + ")";

            // The running sum includes the current row. Ties in the criterion are broken by
            // produto_id, so the order and the percentages do not change between runs.
            string acumulado = "SUM(agg." + colunaCriterio + ") OVER (ORDER BY agg." + colunaCriterio + " DESC, agg.produto_id ROWS UNBOUNDED PRECEDING)";
            // This running sum stops at the previous row, so the first product has no earlier
            // rows. ISNULL below turns that NULL into 0.
            string acumuladoAnterior = "SUM(agg." + colunaCriterio + ") OVER (ORDER BY agg." + colunaCriterio + " DESC, agg.produto_id ROWS BETWEEN UNBOUNDED PRECEDING AND 1 PRECEDING)";
            // NULLIF turns a zero grand total into NULL, so the division below yields NULL instead
            // of failing.
            string totalGeral = "NULLIF(SUM(agg." + colunaCriterio + ") OVER (), 0)";

            StringBuilder sbAbc = new StringBuilder();
            sbAbc.Append("SELECT abc.ean AS [ean],\r\n");
            sbAbc.Append("       abc.descricao AS [descricao],\r\n");
            sbAbc.Append("       abc.quantidade_vendida AS [quantidade_vendida],\r\n");
            sbAbc.Append("       abc.total_vendido AS [total_vendido],\r\n");
            sbAbc.Append("       abc.lucro AS [lucro],\r\n");
            sbAbc.Append("       abc.perc_acumulado AS [perc_acumulado],\r\n");
            sbAbc.Append("       abc.classe_abc AS [classe_abc]\r\n");
            sbAbc.Append("FROM (\r\n");
            sbAbc.Append("    SELECT agg.ean, agg.descricao, agg.quantidade_vendida, agg.total_vendido, agg.lucro,\r\n");
            // perc_acumulado is this product's running share including itself, cast to
            // decimal(9,2). It is NULL when the grand total is zero.
            sbAbc.Append("           CAST(100.0 * ").Append(acumulado).Append(" / ").Append(totalGeral).Append(" AS decimal(9,2)) AS perc_acumulado,\r\n");
            // The class uses the share before the row. For example, criterion values 50, 30, 15
            // and 5 have previous shares 0, 50, 80 and 95, giving A, A, B and C. A NULL share
            // fails both tests and becomes C.
            sbAbc.Append("           CASE WHEN 100.0 * ISNULL(").Append(acumuladoAnterior).Append(", 0) / ").Append(totalGeral).Append(" < 80 THEN 'A'\r\n");
            sbAbc.Append("                WHEN 100.0 * ISNULL(").Append(acumuladoAnterior).Append(", 0) / ").Append(totalGeral).Append(" < 95 THEN 'B'\r\n");
            sbAbc.Append("                ELSE 'C' END AS classe_abc\r\n");
            sbAbc.Append("    FROM (\r\n");
            sbAbc.Append("        SELECT t3.produto_id,\r\n");
            sbAbc.Append("               t3.ean_principal AS ean,\r\n");
            sbAbc.Append("               t3.nome_produto AS descricao,\r\n");
            sbAbc.Append("               SUM(t2.quantidade) AS quantidade_vendida,\r\n");
            // Each item line is rounded to two decimals before summing, matching the other sales
            // totals in this class.
            sbAbc.Append("               SUM(ROUND(((t2.quantidade * t2.preco_venda) - t2.valor_desconto) + t2.valor_despesas, 2)) AS total_vendido,\r\n");
            // Profit per line is the net line value minus quantity × custo_final, also rounded per
            // line.
            sbAbc.Append("               SUM(ROUND((((t2.quantidade * t2.preco_venda) - t2.valor_desconto) + t2.valor_despesas) - (t2.quantidade * t2.custo_final), 2)) AS lucro\r\n");
            sbAbc.Append("        FROM nf_saida t1 (NOLOCK)\r\n");
            sbAbc.Append("        INNER JOIN nf_saida_itens t2 (NOLOCK) ON t2.nf_saida_id = t1.nf_saida_id\r\n");
            sbAbc.Append("             AND t1.empresa_id = ").Append(empresaId).Append("\r\n");
            sbAbc.Append("             AND t1.natureza_operacao_id = 13\r\n");
            sbAbc.Append("             AND t1.status_nf_saida = 'F'\r\n");
            sbAbc.Append("             AND t1.status_sefaz NOT IN (3, 101)\r\n");
            sbAbc.Append("             AND t2.quantidade > 0\r\n");
            // The period is written into the subquery, which is why the saved ABC report keeps a
            // fixed period and gets no editable filter.
            sbAbc.Append("             AND CAST(t1.").Append(colData).Append(" AS DATE) BETWEEN '").Append(di).Append("' AND '").Append(df).Append("'\r\n");
            sbAbc.Append("        INNER JOIN produto t3 (NOLOCK) ON t3.produto_id = t2.produto_id\r\n");
            // Products are grouped by id, EAN and name, so each product is one row of the curve.
            sbAbc.Append("        GROUP BY t3.produto_id, t3.ean_principal, t3.nome_produto\r\n");
            sbAbc.Append("    ) agg\r\n");
            sbAbc.Append(") abc\r\n");
            // The class filter is applied after classification. The A/B/C limits are therefore
            // computed over all products, not only the ones shown.
            if (filtroClasse.Length > 0)
            {
                sbAbc.Append(filtroClasse).Append("\r\n");
            }
            // Ascending running share follows the descending criterion order used in the window
            // sums.
            sbAbc.Append("ORDER BY abc.perc_acumulado");
            return sbAbc.ToString();
        }

        private RespostaAgente CriarRelatorioVendas(ComandoConsulta comando, int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal)
        {
            // Without parametros or dimensao, the report aggregates by product.
            string dimensao = comando.parametros != null ? (comando.parametros.dimensao ?? "produto") : "produto";
            // The analytic option is ignored for the ABC curve, which is always aggregated.
            bool analitico = dimensao != "abc" && comando.parametros != null && (comando.parametros.detalhe ?? "") == "analitico";

            // Only "emissao" selects the issue date. Any other value, including null, uses the
            // exit date.
            string tipoData = comando.parametros != null && (comando.parametros.tipo_data ?? "") == "emissao" ? "emissao" : "saida";
            string colData = tipoData == "emissao" ? "data_emissao" : "data_saida";
            string tituloData = tipoData == "emissao" ? "Data Emissão" : "Data Saída";
            // No time or next-day adjustment here: the strings feed a BETWEEN on the date part of
            // the column, which includes both ends.
            string inicio = dataInicial.ToString("yyyy-MM-dd");
            string fim = dataFinal.ToString("yyyy-MM-dd");

            List<CampoVenda> campos;
            string from = null;
            string joinDimensao = null;
            string groupBy = null;
            string orderBy = null;
            string titulo;
            // periodoFixo is set only for the ABC curve. It suppresses the saved filter and
            // changes the closing hint in the reply.
            bool periodoFixo = false;
            string orientacao = "Retrato";

            if (analitico)
            {
                // Venda a venda: uma linha por item de NF, ordenado por data e NF.
                campos = ColunasAnalitico(colData, tituloData);
                // Analytic rows are ordered by date, then by NF, then by item number within each
                // NF.
                orderBy = "ORDER BY t1." + colData + ", t1.nf_saida_id, t2.numero_item";
                titulo = "Vendas Analítico";
            }
            else if (dimensao == "abc")
            {
                // The ABC curve carries its period inside the SQL and uses landscape for its seven
                // columns.
                periodoFixo = true;
                orientacao = "Paisagem";
                // The ABC builder returns the complete SQL and fills campos and titulo through its
                // out parameters. from is then non-null, and the generic SELECT assembly is
                // skipped.
                from = MontarSqlCurvaAbc(comando, empresaId, colData, inicio, fim, out campos, out titulo);
            }
            else if (dimensao != "produto")
            {
                // Agrega as vendas (natureza 13) por grupo/seção/subgrupo/categoria.
                string dimJoin;
                string dimExpr;
                string dimGroupBy;
                string tituloDim;
                // Known dimensions are grupo, secao and subgrupo. Anything else falls to
                // categoria, and dimensao is rewritten so the column alias matches.
                switch (dimensao)
                {
                    case "grupo":
                        tituloDim = "Grupo";
                        dimExpr = "t4.nome_grupo";
                        // An INNER JOIN on grupo leaves out products that have no group. The same
                        // holds for secao below.
                        dimJoin = "INNER JOIN grupo t4 (NOLOCK) ON t4.grupo_id = t3.grupo_id";
                        dimGroupBy = "t4.grupo_id, t4.nome_grupo";
                        break;
                    case "secao":
                        tituloDim = "Seção";
                        dimExpr = "t4.nome_secao";
                        dimJoin = "INNER JOIN secao t4 (NOLOCK) ON t4.secao_id = t3.secao_id";
                        dimGroupBy = "t4.secao_id, t4.nome_secao";
                        break;
                    case "subgrupo":
                        tituloDim = "Subgrupo";
                        // For subgroups a LEFT JOIN with ISNULL keeps products without a subgroup
                        // and gathers them under "SEM SUBGRUPO". Categories use the same pattern.
                        dimExpr = "ISNULL(t4.nome_subgrupo, 'SEM SUBGRUPO')";
                        dimJoin = "LEFT JOIN subgrupo t4 (NOLOCK) ON t4.subgrupo_id = t3.subgrupo_id";
                        dimGroupBy = "t4.subgrupo_id, t4.nome_subgrupo";
                        break;
                    default:
                        dimensao = "categoria";
                        tituloDim = "Categoria";
                        dimExpr = "ISNULL(t4.nome_categoria, 'SEM CATEGORIA')";
                        dimJoin = "LEFT JOIN categoria t4 (NOLOCK) ON t4.categoria_id = t3.categoria_id";
                        dimGroupBy = "t4.categoria_id, t4.nome_categoria";
                        break;
                }

                joinDimensao = dimJoin;
                groupBy = dimGroupBy;
                // Dimension rows are ordered by net sold value, largest first.
                orderBy = "ORDER BY SUM(ROUND(((t2.quantidade * t2.preco_venda) - t2.valor_desconto) + t2.valor_despesas, 2)) DESC";
                // Cost is summed per line as quantity × custo_final, rounded like the sold total,
                // so the two columns can be compared.
                campos = new List<CampoVenda>
                {
                    new CampoVenda { Expr = dimExpr, Alias = dimensao, Titulo = tituloDim, Formato = null, Alinhamento = "Esquerda", Funcao = "", Agregada = false, Largura = 8 },
                    new CampoVenda { Expr = "SUM(t2.quantidade)", Alias = "quantidade_vendida", Titulo = "Qtd Vendida", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = true, Largura = 3 },
                    new CampoVenda { Expr = "SUM(ROUND(((t2.quantidade * t2.preco_venda) - t2.valor_desconto) + t2.valor_despesas, 2))", Alias = "total_vendido", Titulo = "Total Vendido", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = true, Largura = 3.5 },
                    new CampoVenda { Expr = "SUM(ROUND(t2.quantidade * t2.custo_final, 2))", Alias = "custo_total", Titulo = "Custo Total", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = true, Largura = 3.5 }
                };
                titulo = "Vendas por " + tituloDim;
            }
            else
            {
                // Campos escolhidos pelo cliente, agregados por produto.
                List<string> camposSolicitados = comando.parametros != null && comando.parametros.campos != null
                    ? comando.parametros.campos
                    : new List<string>();
                // With no requested columns, six default columns are used: EAN, description,
                // quantity, average cost, average price and total.
                if (camposSolicitados.Count == 0)
                {
                    camposSolicitados = new List<string> { "ean", "descricao", "quantidade", "preco_custo", "preco_venda", "total" };
                }

                campos = new List<CampoVenda>();
                foreach (string c in camposSolicitados)
                {
                    CampoVenda campo = MapearCampoVenda(c);
                    if (campo != null) campos.Add(campo);
                }
                // If no requested name is known, quantity is used so the SELECT is never empty.
                if (campos.Count == 0) campos.Add(MapearCampoVenda("quantidade"));

                // GROUP BY starts with produto_id and adds each non-aggregated expression. For
                // example, ean, descricao and quantidade give "t3.produto_id, t3.ean_principal,
                // t3.nome_produto". Two products with the same name stay separate.
                StringBuilder grupoBy = new StringBuilder("t3.produto_id");
                foreach (CampoVenda campo in campos)
                    if (!campo.Agregada) grupoBy.Append(", ").Append(campo.Expr);
                groupBy = grupoBy.ToString();
                // Product reports are always ordered by quantity sold, whatever columns were
                // requested.
                orderBy = "ORDER BY SUM(t2.quantidade) DESC";
                titulo = "Vendas por Produto";
            }

            StringBuilder sb = new StringBuilder();
            // A prebuilt SQL (ABC) is used as it is. Otherwise SELECT, FROM, WHERE, GROUP BY and
            // ORDER BY are put together from the parts chosen above.
            if (from != null)
            {
                sb.Append(from);
            }
            else
            {
                StringBuilder sbSelect = new StringBuilder("SELECT ");
                bool primeirosql = true;
                foreach (CampoVenda campo in campos)
                {
                    if (!primeirosql) sbSelect.Append(",\r\n       ");
                    // Each column is written as "expression AS [alias]". The alias is the name the
                    // column map refers to.
                    sbSelect.Append(campo.Expr).Append(" AS [").Append(campo.Alias).Append("]");
                    primeirosql = false;
                }
                sb.Append(sbSelect).Append("\r\n");
                sb.Append(FromJoinsVendas(empresaId, joinDimensao));
                // CAST to DATE drops the time, so BETWEEN covers the whole first and last days.
                sb.Append("WHERE CAST(t1.").Append(colData).Append(" AS DATE) BETWEEN '").Append(inicio).Append("' AND '").Append(fim).Append("'\r\n");
                // Only analytic mode has no GROUP BY, since its columns are raw item values.
                if (groupBy != null) sb.Append("GROUP BY ").Append(groupBy).Append("\r\n");
                sb.Append(orderBy);
            }

            // Mapa de colunas com título, largura, formato, alinhamento e totalização de cada coluna.
            List<object> colunasJson = new List<object>();
            foreach (CampoVenda c in campos)
            {
                // Each column becomes a JSON object. "title" carries the SQL alias, "titulo" the
                // header, "width", "formato", "alinhamento", and "tipo" the totaling function.
                // "title" must stay equal to the alias in the SELECT whenever columns change.
                colunasJson.Add(new { title = c.Alias, titulo = c.Titulo, width = c.Largura, formato = c.Formato, alinhamento = c.Alinhamento, tipo = c.Funcao ?? "" });
            }
            string mapaCampos = JsonConvert.SerializeObject(colunasJson);

            // Filtro de período salvo junto com o relatório; na curva ABC o período
            // já fica fixo dentro da própria consulta.
            string filtros = null;
            if (!periodoFixo)
            {
                // The saved filter is a one-item array applying BETWEEN to the date column, with
                // values written as "inicio|fim", for example "yyyy-MM-dd|yyyy-MM-dd".
                filtros = JsonConvert.SerializeObject(new[]
                {
                    new { descricao = "", campo = colData, tipoFiltro = "BETWEEN", valores = inicio + "|" + fim }
                });
            }

            string periodoTexto = PeriodoTexto(dataInicial, dataFinal);
            // The grid title ends with the period and the date type in use (emissão or saída).
            string tituloAto = " — " + periodoTexto + (tipoData == "emissao" ? " (emissão)" : " (saída)");

            string nomeRelatorio = comando.parametros != null ? (comando.parametros.nome_relatorio ?? "") : "";
            nomeRelatorio = nomeRelatorio.Trim();
            if (nomeRelatorio.Length == 0)
            {
                // Without a given name, the default combines the mode title, the analytic marker
                // and the period, for example "Vendas por Grupo — " followed by the period.
                nomeRelatorio = titulo + (analitico ? " (venda a venda)" : "") + " — " + periodoTexto;
            }

            string tituloGrade = titulo + (analitico ? " (venda a venda)" : "") + tituloAto;

            int novoId;
            try
            {
                // Saves the definition as a free-SQL report with a timestamped description, the
                // SQL, the column map, the filters (null for ABC), the grid title and the
                // orientation. The returned value is treated as the new report's id.
                novoId = new RelatorioPersonalizadoDAO(conn).Inserir(nomeRelatorio, "Relatório criado pelo Assistente IA em " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), "SQL_LIVRE", sb.ToString(), mapaCampos, filtros, tituloGrade, orientacao, 0);
            }
            catch (Exception ex)
            {
                // A database error becomes a text reply that includes the exception message,
                // instead of propagating.
                return RespostaAgente.DeTexto("Não consegui salvar o relatório de vendas: " + ex.Message);
            }

            // A zero or negative id counts as a failed save.
            if (novoId <= 0)
            {
                return RespostaAgente.DeTexto("Não consegui salvar o relatório de vendas (retorno inválido do banco).");
            }

            StringBuilder sbResposta = new StringBuilder();
            // The reply confirms the name and the new id, then lists the period and column titles
            // so the user can find the report.
            sbResposta.Append("✅ Relatório *").Append(nomeRelatorio).Append("* criado (id ").Append(novoId).Append(").\n\n");
            sbResposta.Append("📅 Período: ").Append(periodoTexto).Append(" (por data de ").Append(tipoData == "emissao" ? "emissão" : "saída").Append(")\n");
            sbResposta.Append("📊 Colunas: ");
            bool primeiroCampo = true;
            foreach (CampoVenda c in campos)
            {
                if (!primeiroCampo) sbResposta.Append(", ");
                sbResposta.Append(c.Titulo);
                primeiroCampo = false;
            }
            sbResposta.Append("\n\n");
            sbResposta.Append("Abra em *Ferramentas → Gerador de Relatórios*, selecione o relatório e clique em Visualizar. ");
            // The closing hint differs for the ABC curve, whose period is in the SQL and cannot be
            // changed in the report tool.
            sbResposta.Append(periodoFixo ? "Período FIXO (curva ABC) — para outro período, crie um novo relatório." : "O período pode ser alterado lá.");
            return RespostaAgente.DeTexto(sbResposta.ToString());
        }

        // "Criar relatório de notas fiscais" — mesma estratégia do CriarRelatorioVendas, aplicada às
        // notas fiscais de venda emitidas.
        private static CampoVenda MapearCampoNota(string campo, string colData, string tituloData)
        {
            // Maps note column names to expressions over t1 (nf_saida), t2 (pessoa) and t3
            // (natureza_operacao) as joined in CriarRelatorioNotas. Nothing is aggregated because
            // each row is one note. Unknown names return null.
            switch (campo)
            {
                case "numero_nota":
                    return new CampoVenda { Expr = "t1.numero_nota", Alias = "numero_nota", Titulo = "Nº Nota", Formato = null, Alinhamento = "Direita", Funcao = "", Agregada = false, Largura = 2 };
                case "serie":
                    return new CampoVenda { Expr = "t1.serie", Alias = "serie", Titulo = "Série", Formato = null, Alinhamento = "Direita", Funcao = "", Agregada = false, Largura = 1.5 };
                case "modelo":
                    return new CampoVenda { Expr = "t1.modelo", Alias = "modelo", Titulo = "Modelo", Formato = null, Alinhamento = "Direita", Funcao = "", Agregada = false, Largura = 1.8 };
                case "data":
                    // The date column follows the chosen date type and is printed as dd/mm/yyyy by
                    // style 103.
                    return new CampoVenda { Expr = "CONVERT(varchar(10), t1." + colData + ", 103)", Alias = "data", Titulo = tituloData, Formato = null, Alinhamento = "Esquerda", Funcao = "", Agregada = false, Largura = 2.6 };
                case "cliente":
                    return new CampoVenda { Expr = "t2.nome_pessoa", Alias = "cliente", Titulo = "Cliente", Formato = null, Alinhamento = "Esquerda", Funcao = "", Agregada = false, Largura = 7 };
                case "cnpj":
                    return new CampoVenda { Expr = "t1.cpfcnpj", Alias = "cnpj", Titulo = "CNPJ/CPF", Formato = null, Alinhamento = "Esquerda", Funcao = "", Agregada = false, Largura = 3.5 };
                case "natureza":
                    return new CampoVenda { Expr = "t3.nome_natureza", Alias = "natureza", Titulo = "Natureza", Formato = null, Alinhamento = "Esquerda", Funcao = "", Agregada = false, Largura = 4 };
                case "valor_produtos":
                    return new CampoVenda { Expr = "t1.valor_produtos", Alias = "valor_produtos", Titulo = "Vlr Produtos", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2.6 };
                case "desconto":
                    return new CampoVenda { Expr = "t1.valor_desconto", Alias = "desconto", Titulo = "Desconto", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2.4 };
                case "acrescimo":
                    return new CampoVenda { Expr = "t1.valor_despesas", Alias = "acrescimo", Titulo = "Acréscimo", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2.4 };
                case "valor_nf":
                    return new CampoVenda { Expr = "t1.valor_nf", Alias = "valor_nf", Titulo = "Valor NF", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2.6 };
                case "base_icms":
                    return new CampoVenda { Expr = "t1.base_icms", Alias = "base_icms", Titulo = "Base ICMS", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2.6 };
                case "valor_icms":
                    return new CampoVenda { Expr = "t1.valor_icms", Alias = "valor_icms", Titulo = "Valor ICMS", Formato = "#,##0.00", Alinhamento = "Direita", Funcao = "SUM", Agregada = false, Largura = 2.6 };
                case "terminal":
                    return new CampoVenda { Expr = "t1.terminal_id", Alias = "terminal", Titulo = "Terminal", Formato = null, Alinhamento = "Direita", Funcao = "", Agregada = false, Largura = 2 };
                default:
                    return null;
            }
        }

        private RespostaAgente CriarRelatorioNotas(ComandoConsulta comando, int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal)
        {
            // The date type rule matches CriarRelatorioVendas: only "emissao" selects
            // data_emissao.
            string tipoData = comando.parametros != null && (comando.parametros.tipo_data ?? "") == "emissao" ? "emissao" : "saida";
            string colData = tipoData == "emissao" ? "data_emissao" : "data_saida";
            string tituloData = tipoData == "emissao" ? "Data Emissão" : "Data Saída";
            // No time is added: the strings feed a CAST-to-DATE BETWEEN that covers both whole
            // days.
            string inicio = dataInicial.ToString("yyyy-MM-dd");
            string fim = dataFinal.ToString("yyyy-MM-dd");

            List<string> camposSolicitados = comando.parametros != null && comando.parametros.campos != null
                ? comando.parametros.campos
                : new List<string>();
            if (camposSolicitados.Count == 0)
            {
                // With no requested columns, nine defaults are used: number, series, date, client,
                // document, nature, product value, discount and note value.
                camposSolicitados = new List<string> { "numero_nota", "serie", "data", "cliente", "cnpj", "natureza", "valor_produtos", "desconto", "valor_nf" };
            }

            List<CampoVenda> campos = new List<CampoVenda>();
            foreach (string c in camposSolicitados)
            {
                CampoVenda campo = MapearCampoNota(c, colData, tituloData);
                if (campo != null) campos.Add(campo);
            }
            // If none of the requested names is known, the note number alone is used so the SELECT
            // has a column.
            if (campos.Count == 0) campos.Add(MapearCampoNota("numero_nota", colData, tituloData));

            StringBuilder sbSelect = new StringBuilder("SELECT ");
            bool primeirosql = true;
            foreach (CampoVenda campo in campos)
            {
                if (!primeirosql) sbSelect.Append(",\r\n       ");
                sbSelect.Append(campo.Expr).Append(" AS [").Append(campo.Alias).Append("]");
                primeirosql = false;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(sbSelect).Append("\r\n");
            // The filters mirror the sales reports: company, nature 13, issued status and the same
            // excluded SEFAZ statuses, placed in the INNER JOIN's ON clause.
            sb.Append("FROM nf_saida t1 (NOLOCK)\r\n");
            sb.Append("INNER JOIN pessoa t2 (NOLOCK) ON t2.pessoa_id = t1.pessoa_id\r\n");
            sb.Append("     AND t1.empresa_id = ").Append(empresaId).Append("\r\n");
            sb.Append("     AND t1.natureza_operacao_id = 13\r\n");
            sb.Append("     AND t1.status_nf_saida = 'F'\r\n");
            sb.Append("     AND t1.status_sefaz NOT IN (3, 101)\r\n");
            sb.Append("INNER JOIN natureza_operacao t3 (NOLOCK) ON t3.natureza_operacao_id = t1.natureza_operacao_id\r\n");
            // Casting the chosen date column to DATE makes the saved BETWEEN cover whole days.
            sb.Append("WHERE CAST(t1.").Append(colData).Append(" AS DATE) BETWEEN '").Append(inicio).Append("' AND '").Append(fim).Append("'\r\n");
            // Notes are listed by the chosen date and then by number.
            sb.Append("ORDER BY t1.").Append(colData).Append(", t1.numero_nota");

            // Mapa de colunas com título, largura, formato, alinhamento e totalização de cada coluna.
            List<object> colunasJson = new List<object>();
            foreach (CampoVenda c in campos)
            {
                // The column map uses the same JSON shape as the sales reports, with "title" equal
                // to each SQL alias.
                colunasJson.Add(new { title = c.Alias, titulo = c.Titulo, width = c.Largura, formato = c.Formato, alinhamento = c.Alinhamento, tipo = c.Funcao ?? "" });
            }
            string mapaCampos = JsonConvert.SerializeObject(colunasJson);

            // Filtro de período padrão, para o Gerador de Relatórios abrir já no período pedido.
            string filtros = JsonConvert.SerializeObject(new[]
            {
                new { descricao = "", campo = colData, tipoFiltro = "BETWEEN", valores = inicio + "|" + fim }
            });

            string nomeRelatorio = comando.parametros != null ? (comando.parametros.nome_relatorio ?? "") : "";
            nomeRelatorio = nomeRelatorio.Trim();
            string periodoTexto = PeriodoTexto(dataInicial, dataFinal);
            if (nomeRelatorio.Length == 0)
            {
                // The default name is "Notas Fiscais — " followed by the period.
                nomeRelatorio = "Notas Fiscais — " + periodoTexto;
            }

            string tipoAto = tipoData == "emissao" ? "emissão" : "saída";
            string tituloAto = "Notas Fiscais de Venda — " + periodoTexto + " (" + tipoAto + ")";

            int novoId;
            try
            {
                // Note reports are always saved in landscape, with the title naming the period and
                // date type.
                novoId = new RelatorioPersonalizadoDAO(conn).Inserir(nomeRelatorio, "Relatório criado pelo Assistente IA em " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), "SQL_LIVRE", sb.ToString(), mapaCampos, filtros, tituloAto, "Paisagem", 0);
            }
            catch (Exception ex)
            {
                // Save errors are turned into a text reply carrying the exception message.
                return RespostaAgente.DeTexto("Não consegui salvar o relatório de notas: " + ex.Message);
            }

            if (novoId <= 0)
            {
                // A non-positive id is reported as an invalid database return.
                return RespostaAgente.DeTexto("Não consegui salvar o relatório de notas (retorno inválido do banco).");
            }

            StringBuilder sbResposta = new StringBuilder();
            // The confirmation lists name, id, period, date type and column titles, like the sales
            // version.
            sbResposta.Append("✅ Relatório *").Append(nomeRelatorio).Append("* criado (id ").Append(novoId).Append(").\n\n");
            sbResposta.Append("📅 Período: ").Append(periodoTexto).Append(" (por data de ").Append(tipoData == "emissao" ? "emissão" : "saída").Append(")\n");
            sbResposta.Append("📄 Colunas: ");
            bool primeiroCampo = true;
            foreach (CampoVenda c in campos)
            {
                if (!primeiroCampo) sbResposta.Append(", ");
                sbResposta.Append(c.Titulo);
                primeiroCampo = false;
            }
            sbResposta.Append("\n\n");
            sbResposta.Append("Abra em *Ferramentas → Gerador de Relatórios*, selecione o relatório e clique em Visualizar. ");
            sbResposta.Append("O período pode ser alterado lá.");
            return RespostaAgente.DeTexto(sbResposta.ToString());
        }

        // ────────────────────────────────────────────────────────────────
        // Alterações de preço no produto (resumo em texto ou relatório em PDF)
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarAlteracaoPreco(ComandoConsulta comando, int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal)
        {
            // The SQL limits change records to the company and to the registration dates in the
            // period.
            string sql = MontarSqlAlteracaoPreco(empresaId, dataInicial, dataFinal);
            List<ProdutoAlteracaoPreco> itens = new List<ProdutoAlteracaoPreco>(new ProdutoAlteracaoPrecoDAO(conn).RelatorioAlteracaoPreco(sql));

            string titulo = "Alteração de preços — " + PeriodoTexto(dataInicial, dataFinal);
            // An empty result answers in text for both formats.
            if (itens.Count == 0)
            {
                return RespostaAgente.DeTexto("*" + titulo + "*\n\nNenhuma alteração de preço no período.");
            }

            // The PDF carries every change. The text form below lists at most 40.
            if (comando.parametros != null && (comando.parametros.formato ?? "") == "pdf")
            {
                byte[] pdf = new RelatorioPdfService().AlteracaoPrecoPdf(itens, dataInicial, dataFinal);
                string nome = "alteracao-precos-" + dataInicial.ToString("yyyy-MM") + ".pdf";
                return RespostaAgente.ComPdf(pdf, nome, "📎 " + titulo);
            }

            int subiram = 0;
            int desceram = 0;
            foreach (ProdutoAlteracaoPreco it in itens)
            {
                // Rises and drops are counted separately. A record with equal old and new price
                // counts as neither.
                if (it.preco_atual > it.preco_anterior) subiram++;
                else if (it.preco_atual < it.preco_anterior) desceram++;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*").Append(titulo).Append("*\n\n");
            sb.Append("🔁 Alterações: *").Append(itens.Count.ToString("N0", _ptBR)).Append("*  ");
            sb.Append("(⬆️ ").Append(subiram.ToString("N0", _ptBR)).Append("  ⬇️ ").Append(desceram.ToString("N0", _ptBR)).Append(")\n\n");

            int listados = 0;
            foreach (ProdutoAlteracaoPreco it in itens)
            {
                // The text lists the first 40 records, newest first as the SQL orders them.
                if (listados >= 40) break;
                string seta = it.preco_atual > it.preco_anterior ? "⬆️" : (it.preco_atual < it.preco_anterior ? "⬇️" : "•");
                sb.Append(seta).Append(" ").Append(it.nome_produto).Append("\n");
                sb.Append("   ").Append(Moeda(it.preco_anterior)).Append(" → *").Append(Moeda(it.preco_atual)).Append("*");
                // The change date is shown only when present, as day and month.
                if (it.data_cadastro.HasValue)
                {
                    sb.Append("  _(").Append(it.data_cadastro.Value.ToString("dd/MM")).Append(")_");
                }
                sb.Append("\n\n");
                listados++;
            }
            if (itens.Count > 40)
            {
                // For example, 45 changes list 40 and end with "… e mais 5".
                sb.Append("_… e mais ").Append((itens.Count - 40).ToString("N0", _ptBR)).Append(". Peça *em PDF* para a lista completa._");
            }
            else
            {
                sb.Append("_Peça *em PDF* para o relatório oficial completo._");
            }

            return RespostaAgente.DeTexto(sb.ToString());
        }

        private static string MontarSqlAlteracaoPreco(int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            // The LEFT JOIN on login keeps changes whose user has no login row, with a null user
            // name. CAST to DATE includes both whole days, and the newest changes come first.
            return
"SELECT P.produto_id, P.ean_principal, P.nome_produto," +
"       R.preco_anterior, R.preco_atual, R.data_cadastro," +
"       R.origem, L.nome_login AS nome_usuario, R.empresa_id" +
" FROM produto_alteracao_preco R (NOLOCK)" +
" INNER JOIN produto P (NOLOCK) ON (P.produto_id = R.produto_id)" +
" LEFT JOIN login L (NOLOCK) ON (L.pessoa_id = R.usuario_cadastro_id)" +
" WHERE R.empresa_id = " + empresaId +
"   AND CAST(R.data_cadastro AS DATE) BETWEEN '" + dataInicial.ToString("yyyy-MM-dd") + "' AND '" + dataFinal.ToString("yyyy-MM-dd") + "'" +
" ORDER BY R.data_cadastro DESC";
        }

        // ────────────────────────────────────────────────────────────────
        // Sugestão de compras (estoque mínimo) em PDF
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarRupturaPdf(int empresaId, SqlConnection conn)
        {
            // The purchase suggestion uses its own SQL against minimum and ideal stock,
            // independent of the text ruptura DAO.
            string sql = MontarSqlSugestaoEstoqueMinimo(empresaId);
            List<SugestaoCompra> itens = new List<SugestaoCompra>(new ProdutoDAO(conn).RelatorioSugestaoComprasEstoqueMinimo(sql));

            // No product at or below its minimum gives a text reply instead of a PDF.
            if (itens.Count == 0)
            {
                return RespostaAgente.DeTexto("*Sugestão de compras (estoque mínimo)*\n\nNenhum produto abaixo do estoque mínimo. 👍");
            }

            byte[] pdf = new RelatorioPdfService().SugestaoComprasPdf(itens);
            // The file is dated today, since the list reflects the current stock.
            string nome = "sugestao-compras-" + DateTime.Today.ToString("yyyy-MM-dd") + ".pdf";
            return RespostaAgente.ComPdf(pdf, nome, "📎 Sugestão de compras (estoque mínimo) — " + DateTime.Today.ToString("dd/MM/yyyy"));
        }

        // Produtos ativos com saldo no estoque mínimo ou abaixo dele.
        private static string MontarSqlSugestaoEstoqueMinimo(int empresaId)
        {
            // Only active products with estoque_minimo above zero are considered. Stock is
            // quantity minus reserved over the company's locations, and HAVING keeps balances at
            // or below the minimum. The suggestion is ideal minus balance: for example, ideal 50
            // and balance 8 suggest 42.
            return
"SELECT P.produto_id, P.ean_principal, P.nome_produto, U.sigla_saida, c.data_compra, C.custo_fornecedor2, P.estoque_minimo, P.estoque_ideal," +
"       SUM(E.quantidade - E.quantidade_reservada) AS quantidade," +
"       P.estoque_ideal - SUM(E.quantidade - E.quantidade_reservada) as sugestao" +
" FROM produto_estoque E (NOLOCK)" +
" INNER JOIN produto P (NOLOCK) ON (P.produto_id = E.produto_id)" +
" INNER JOIN produto_custo C (NOLOCK) ON (C.produto_id = E.produto_id)" +
" INNER JOIN unidade_medida U (NOLOCK) ON (U.unidade_medida_id = P.unidade_medida_id)" +
" INNER JOIN local_estoque L (NOLOCK) ON (L.local_estoque_id = E.local_estoqueid)" +
" WHERE C.empresa_id = " + empresaId +
"   AND P.inativo = 'N' AND P.produto_uso = 'N' AND P.estoque_minimo > 0" +
"   AND L.empresa_id = " + empresaId +
" GROUP BY P.produto_id, P.ean_principal, P.nome_produto, U.sigla_saida, c.data_compra, C.custo_fornecedor2, P.estoque_minimo, P.estoque_ideal" +
" HAVING SUM(E.quantidade - E.quantidade_reservada) <= P.estoque_minimo" +
" ORDER BY P.nome_produto";
        }

        // ────────────────────────────────────────────────────────────────
        // Produtos sem movimentação em PDF
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarProdutoSemMovimentoPdf(ComandoConsulta comando, int empresaId, SqlConnection conn)
        {
            // dias defaults to 90, as in the text path.
            int dias = comando.parametros.dias.GetValueOrDefault(90);
            string sql = MontarSqlProdutoSemMovimento(empresaId, dias);
            // The DAO reads rows from the SQL built with the same day threshold shown in the
            // caption.
            List<ProdutoRelatorio> itens = new List<ProdutoRelatorio>(new ProdutoDAO(conn).RelatorioProdutoSemMovimento(sql));

            if (itens.Count == 0)
            {
                // The empty text is the same as the text path, so both forms agree when nothing is
                // idle.
                return RespostaAgente.DeTexto("Nenhum produto com saldo parado há mais de " + dias.ToString() + " dias. 👍");
            }

            byte[] pdf = new RelatorioPdfService().ProdutoSemMovimentoPdf(itens, dias);
            string nome = "produtos-sem-movimentacao-" + DateTime.Today.ToString("yyyy-MM-dd") + ".pdf";
            return RespostaAgente.ComPdf(pdf, nome, "📎 Produtos sem movimentação (há +" + dias.ToString() + " dias) — " + DateTime.Today.ToString("dd/MM/yyyy"));
        }

        // Produtos com saldo cuja última venda é anterior ao número de dias pedido (ou que nunca venderam).
        private static string MontarSqlProdutoSemMovimento(int empresaId, int dias)
        {
            // The OUTER APPLY finds each product's last issued sale date. Products never sold keep
            // a NULL and are included. Otherwise the last sale must be before today minus dias:
            // with 90, anything sold in the last 90 days is left out. Only positive balances
            // count, and ascending order puts NULLs (never sold) first.
            return
"SELECT P.produto_id, P.ean_principal, P.referencia, P.nome_produto," +
"       uv.data_ultima_venda," +
"       DATEDIFF(DAY, uv.data_ultima_venda, GETDATE())," +
"       SUM(E.quantidade - E.quantidade_reservada)," +
"       MAX(PC.custo_fornecedor1)" +
" FROM produto P (NOLOCK)" +
" INNER JOIN produto_custo PC (NOLOCK) ON PC.produto_id = P.produto_id AND PC.empresa_id = " + empresaId +
" INNER JOIN produto_estoque E (NOLOCK) ON E.produto_id = P.produto_id" +
" INNER JOIN local_estoque LE (NOLOCK) ON LE.local_estoque_id = E.local_estoqueid" +
" OUTER APPLY (SELECT MAX(S.data_saida) AS data_ultima_venda" +
"   FROM nf_saida S (NOLOCK)" +
"   INNER JOIN nf_saida_itens I (NOLOCK) ON S.nf_saida_id = I.nf_saida_id" +
"   WHERE S.empresa_id = " + empresaId + " AND I.produto_id = P.produto_id" +
"     AND S.status_nf_saida = 'F') uv" +
" WHERE LE.empresa_id = " + empresaId +
"   AND P.produto_uso = 'N' AND P.inativo = 'N'" +
"   AND (uv.data_ultima_venda IS NULL OR uv.data_ultima_venda < DATEADD(DAY, -" + dias.ToString() + ", CAST(GETDATE() AS DATE)))" +
" GROUP BY P.produto_id, P.ean_principal, P.referencia, P.nome_produto, uv.data_ultima_venda" +
" HAVING SUM(E.quantidade - E.quantidade_reservada) > 0" +
" ORDER BY uv.data_ultima_venda ASC";
        }

        // ────────────────────────────────────────────────────────────────
        // Produtos com margem negativa em PDF
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarProdutoMargemNegativaPdf(int empresaId, SqlConnection conn)
        {
            // The SQL compares current cost and price, with no period.
            string sql = MontarSqlProdutoMargemNegativa(empresaId);
            List<ProdutoRelatorio> itens = new List<ProdutoRelatorio>(new ProdutoDAO(conn).RelatorioProduto(sql));

            // An empty list gets the same text as the text path.
            if (itens.Count == 0)
            {
                return RespostaAgente.DeTexto("*Produtos com margem negativa*\n\nNenhum produto vendendo abaixo do custo. 👍");
            }

            foreach (ProdutoRelatorio p in itens)
            {
                p.PrecoCusto = p.Estoque;
            }

            byte[] pdf = new RelatorioPdfService().ProdutoMargemNegativaPdf(itens);
            string nome = "produtos-margem-negativa-" + DateTime.Today.ToString("yyyy-MM-dd") + ".pdf";
            return RespostaAgente.ComPdf(pdf, nome, "📎 Produtos com margem negativa — " + DateTime.Today.ToString("dd/MM/yyyy"));
        }

        // Produtos ativos com custo final acima do preço de venda.
        private static string MontarSqlProdutoMargemNegativa(int empresaId)
        {
            // Only products with a sale price above zero and a final cost strictly above it are
            // listed, ordered by name.
            return
"SELECT P.produto_id, P.ean_principal, P.referencia, P.nome_produto, PC.preco_venda, U.sigla_saida, PC.custo_final" +
" FROM produto P (NOLOCK)" +
" INNER JOIN produto_custo PC (NOLOCK) ON PC.produto_id = P.produto_id" +
" INNER JOIN unidade_medida U (NOLOCK) ON U.unidade_medida_id = P.unidade_medida_id" +
" WHERE PC.empresa_id = " + empresaId +
"   AND PC.preco_venda > 0 AND PC.custo_final > PC.preco_venda" +
"   AND P.produto_uso = 'N' AND P.inativo = 'N'" +
" ORDER BY P.nome_produto";
        }

        // ────────────────────────────────────────────────────────────────
        // Validade de produtos em PDF
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarProdutoValidadePdf(ComandoConsulta comando, int empresaId, SqlConnection conn)
        {
            // The look-ahead window defaults to 30 days, as in the text path.
            int dias = comando.parametros.dias.GetValueOrDefault(30);

            // Se o cliente usa o recurso de validade por lote (configuracao_sistema
            // validade_produto = 'S'), ele tem preferência sobre a data de validade fixa
            // do cadastro do produto.
            POJOS.ConfiguracaoSistema confValidade = new ConfiguracaoSistemaDAO(conn).LocalizarRegistro("validade_produto", empresaId);
            // The lot rule is the same as in ExecutarTexto: only the value S, trimmed and ignoring
            // case, turns it on.
            bool porLote = confValidade != null && (confValidade.ValorParametro ?? "").Trim().ToUpperInvariant() == "S";

            string sql = MontarSqlProdutoValidade(empresaId, dias, porLote);
            // Each validity source has its own DAO method, since the two SQL shapes differ.
            List<POJOS.ProdutoValidade> itens = porLote
                ? new List<POJOS.ProdutoValidade>(new ProdutoValidadeDAO(conn).RelatorioValidade(sql))
                : new List<POJOS.ProdutoValidade>(new ProdutoDAO(conn).RelatorioValidades(sql));

            if (itens.Count == 0)
            {
                return RespostaAgente.DeTexto("Nenhum produto com saldo vencendo nos próximos " + dias.ToString() + " dias. 👍");
            }

            // Dias até o vencimento, calculados sobre a lista já retornada.
            foreach (POJOS.ProdutoValidade it in itens)
            {
                // Days left are the validity date minus today. For example, a lot due in 5 days
                // gets 5 and an expired one a negative value. A missing date gives 0.
                it.qte_dias = it.data_validade.HasValue ? (int)(it.data_validade.Value.Date - DateTime.Today).TotalDays : 0;
            }

            byte[] pdf = new RelatorioPdfService().ProdutoValidadePdf(itens, dias);
            string nome = "validade-produtos-" + DateTime.Today.ToString("yyyy-MM-dd") + ".pdf";
            return RespostaAgente.ComPdf(pdf, nome, "📎 Validade de produtos (próximos " + dias.ToString() + " dias) — " + DateTime.Today.ToString("dd/MM/yyyy"));
        }

        // Validade por LOTE (produto_validade) ou pela data fixa do cadastro do produto.
        private static string MontarSqlProdutoValidade(int empresaId, int dias, bool porLote)
        {
            // In lot mode, quantity is entries minus exits per product and validity date, and only
            // lots with a positive balance are kept. There is no lower bound, so expired lots with
            // stock are listed. With 30 days, anything due up to today plus 30 appears.
            if (porLote)
            {
                return
"SELECT P.ean_principal, P.nome_produto, V.data_validade," +
"       SUM(V.quantidade_entrada) - SUM(V.quantidade_saida)" +
" FROM produto P (NOLOCK)" +
" INNER JOIN produto_validade V (NOLOCK) ON V.produto_id = P.produto_id" +
" WHERE V.empresa_id = " + empresaId +
"   AND V.data_validade <= DATEADD(DAY, " + dias.ToString() + ", CAST(GETDATE() AS DATE))" +
" GROUP BY P.produto_id, P.nome_produto, P.ean_principal, V.data_validade" +
" HAVING SUM(V.quantidade_entrada) - SUM(V.quantidade_saida) > 0" +
" ORDER BY V.data_validade ASC";
            }
            // In product mode, the product's fixed validity date is used for active products with
            // positive stock across the company's locations. Products without a date are excluded.
            return
"SELECT P.ean_principal, P.nome_produto, P.data_validade," +
"       SUM(E.quantidade - E.quantidade_reservada)" +
" FROM produto P (NOLOCK)" +
" INNER JOIN produto_estoque E (NOLOCK) ON E.produto_id = P.produto_id" +
" INNER JOIN local_estoque L (NOLOCK) ON L.local_estoque_id = E.local_estoqueid" +
" WHERE L.empresa_id = " + empresaId +
"   AND P.inativo = 'N' AND P.produto_uso = 'N'" +
"   AND P.data_validade IS NOT NULL AND P.data_validade <= DATEADD(DAY, " + dias.ToString() + ", CAST(GETDATE() AS DATE))" +
" GROUP BY P.produto_id, P.nome_produto, P.ean_principal, P.data_validade" +
" HAVING SUM(E.quantidade - E.quantidade_reservada) > 0" +
" ORDER BY P.data_validade ASC";
        }

        // ────────────────────────────────────────────────────────────────
        // Fluxo de caixa em PDF: saldo das contas, lançamentos previstos por dia de
        // vencimento, média diária de vendas em dinheiro e saldo acumulado dia a dia.
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarFluxoCaixaPdf(int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal)
        {
            // The list of accounts goes to the PDF as it is. saldoTotal is the starting point of
            // the projection.
            ArrayList saldoContas = new ArrayList();
            decimal saldoTotal = 0;

            string sqlSaldo = MontarSqlFluxoSaldoContas(empresaId);
            // One row per account marked for cash flow, with its balance carried in valor_multa.
            foreach (POJOS.ContaBancaria c in new DAO.ContaMovimentacaoDAO(conn).SaldoContas(sqlSaldo))
            {
                saldoTotal += c.valor_multa; // valor_multa traz o saldo da conta
                saldoContas.Add(c);
            }

            // Média por dia das vendas em dinheiro nos 90 dias até a data final.
            decimal totalDinheiro = 0;
            // Each returned row is one day with cash sales, so the count is the number of sale
            // days, not calendar days.
            int diasComVenda = 0;
            foreach (POJOS.NfSaida v in new DAO.NfSaidaPagamentoDAO(conn).RelVendasPorForma(MontarSqlFluxoVendaDinheiro(empresaId, dataFinal)))
            {
                totalDinheiro += v.valor_nf;
                diasComVenda++;
            }
            // Average per sale day. For example, days of 300, 600 and 900 give 600. No sale days
            // give 0.
            decimal mediaDiaria = diasComVenda > 0 ? totalDinheiro / diasComVenda : 0m;

            string sqlF = MontarSqlFluxoContas(empresaId, dataInicial, dataFinal);
            ArrayList fluxo = new ArrayList();
            // The running balance starts from the accounts' current total.
            decimal saldoAcumulado = saldoTotal;
            foreach (POJOS.FluxoCaixa f in new DAO.ContaPagarReceberDAO(conn).RelFluxoCaixa(sqlF))
            {
                f.media_venda_diaria = mediaDiaria;
                // Each due-date row adds the daily average plus receivables, cheques received and
                // cards, then subtracts payables and cheques issued. For example, 1.000 + 200 +
                // 300 − 500 gives 1.000. The average is added once per returned row.
                saldoAcumulado = saldoAcumulado + mediaDiaria + f.contas_receber + f.cheques_recebidos + f.cartoes - (f.contas_pagar + f.cheques_emitidos);
                f.saldo = saldoAcumulado;
                fluxo.Add(f);
            }

            // Account balances alone do not produce a PDF: with no open titles due in the period
            // the reply is text.
            if (fluxo.Count == 0)
            {
                return RespostaAgente.DeTexto("*Fluxo de caixa — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhum lançamento previsto no período.");
            }

            byte[] pdf = new RelatorioPdfService().FluxoCaixaPdf(saldoContas, fluxo, dataInicial, dataFinal);
            string nome = "fluxo-caixa-" + dataInicial.ToString("yyyy-MM") + ".pdf";
            return RespostaAgente.ComPdf(pdf, nome, "📎 Fluxo de caixa — " + PeriodoTexto(dataInicial, dataFinal));
        }

        // Saldo de cada conta listada no fluxo de caixa, com lançamentos até ontem.
        private static string MontarSqlFluxoSaldoContas(int empresaId)
        {
            // Movements dated today are left out by the strict "<" comparison, so the balance
            // covers entries up to yesterday.
            string hoje = DateTime.Today.ToString("yyyy-MM-dd");
            return
"SELECT b.numero_conta, b.agencia, SUM(valor_credito - valor_debito)" +
" FROM conta_movimentacao a (NOLOCK)" +
" INNER JOIN conta_bancaria b (NOLOCK) ON (a.conta_bancaria_id = b.conta_bancaria_id)" +
" WHERE b.listar_fluxocaixa = 'S' AND a.data_lancamento < '" + hoje + "' AND b.empresa_id = " + empresaId +
" GROUP BY b.numero_conta, b.agencia";
        }

        // Vendas em dinheiro (forma de pagamento 01/17) por dia, nos últimos 90 dias até dataFinal.
        private static string MontarSqlFluxoVendaDinheiro(int empresaId, DateTime dataFinal)
        {
            // The window runs from 90 days before the final date up to the final date, both ends
            // included.
            DateTime inicio90 = dataFinal.AddDays(-90);
            // Sums cash payments (methods 01 and 17) per exit date for issued nature-13 notes
            // outside the excluded SEFAZ statuses.
            return
"SELECT a.data_saida, SUM(B.VALOR)" +
" FROM NF_SAIDA A (NOLOCK)" +
" INNER JOIN nf_saida_pagamentos B (NOLOCK) ON (A.nf_saida_id = B.nf_saida_id)" +
" INNER JOIN forma_pagamento C (NOLOCK) ON (B.forma_pagamento_id = C.forma_pagamento_id)" +
" WHERE a.empresa_id = " + empresaId + " AND C.forma_pagamento_nfe_id IN ('01','17')" +
"   AND a.data_saida BETWEEN '" + inicio90.ToString("yyyy-MM-dd") + "' AND '" + dataFinal.ToString("yyyy-MM-dd") + "'" +
"   AND A.natureza_operacao_id = 13 AND A.status_nf_saida = 'F' AND A.STATUS_SEFAZ NOT IN (3,101)" +
" GROUP BY a.data_saida";
        }

        // Agrupamento por dia de vencimento (a receber, a pagar, cheques e cartões) — sem a
        // média por dia, calculada separadamente em C#.
        private static string MontarSqlFluxoContas(int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            // Each distinct due date of open titles in the period gets correlated sums of unpaid
            // titles of tipo CR, CP, CHE and CHR, plus unsettled card parcels due that day. Dates
            // come only from conta_pagar_receber, so card parcels are counted only on days that
            // also have an open title.
            return
"SELECT cp.data_vencimento, " +
" ISNULL((SELECT SUM(valor) FROM conta_pagar_receber cp2 (NOLOCK) WHERE cp2.tipo='CR' AND cp2.empresa_id = cp.empresa_id AND cp2.data_vencimento=cp.data_vencimento AND cp2.data_pagamento IS NULL),0) AS c_receber, " +
" ISNULL((SELECT SUM(valor) FROM conta_pagar_receber cp2 (NOLOCK) WHERE cp2.tipo='CP' AND cp2.empresa_id = cp.empresa_id AND cp2.data_vencimento=cp.data_vencimento AND cp2.data_pagamento IS NULL),0) AS c_pagar, " +
" ISNULL((SELECT SUM(valor) FROM conta_pagar_receber cp2 (NOLOCK) WHERE cp2.tipo='CHE' AND cp2.empresa_id = cp.empresa_id AND cp2.data_vencimento=cp.data_vencimento AND cp2.data_pagamento IS NULL),0) AS ch_emit, " +
" ISNULL((SELECT SUM(valor) FROM conta_pagar_receber cp2 (NOLOCK) WHERE cp2.tipo='CHR' AND cp2.empresa_id = cp.empresa_id AND cp2.data_vencimento=cp.data_vencimento AND cp2.data_pagamento IS NULL),0) AS ch_rec, " +
" ISNULL((SELECT SUM(valor_parcela) FROM venda_cartao cp2 (NOLOCK) WHERE cp2.empresa_id = cp.empresa_id AND cp2.data_vencimento=cp.data_vencimento AND cp2.data_baixa IS NULL),0) AS v_cartao " +
" FROM conta_pagar_receber cp (NOLOCK) WHERE cp.empresa_id = " + empresaId +
" AND cp.data_pagamento IS NULL AND cp.data_vencimento BETWEEN '" + dataInicial.ToString("yyyy-MM-dd") + "' AND '" + dataFinal.ToString("yyyy-MM-dd") + "' GROUP BY cp.data_vencimento, cp.empresa_id ORDER BY cp.data_vencimento";
        }

        /// <summary>
        /// DANFE: PDF da NF-e/NFC-e localizada pelo número, série e modelo da nota de saída.
        /// </summary>
        private RespostaAgente GerarDanfe(ComandoConsulta comando, int empresaId, SqlConnection conn)
        {
            // Missing values become empty strings and all three are trimmed before validation.
            string modelo = (comando.parametros.nota_modelo ?? "").Trim();
            string numero = (comando.parametros.nota_numero ?? "").Trim();
            string serie = (comando.parametros.nota_serie ?? "").Trim();

            // Number and series are required. Without either, the reply asks for them instead of
            // calling the DANFE service.
            if (string.IsNullOrEmpty(numero) || string.IsNullOrEmpty(serie))
            {
                return RespostaAgente.DeTexto("Para gerar a DANFE, me diga o *número*, a *série* e o *modelo* (55 = NF-e, 65 = NFC-e) da nota.");
            }
            // An empty model defaults to 55.
            if (string.IsNullOrEmpty(modelo)) modelo = "55";

            // DANFE needs a config with DanfeDisponivel set. A null config or a disabled flag
            // gives a text reply.
            if (_config == null || !_config.DanfeDisponivel)
            {
                return RespostaAgente.DeTexto("A geração de DANFE não está disponível neste cliente.");
            }

            // The DANFE service receives the connection-string override and the configured paths,
            // not the open SqlConnection used by the other queries.
            string connOverride = DB.ConexaoSql.ConnectionStringOverride;
            string falha;
            // A null PDF signals failure. The reason comes back through the out parameter falha.
            byte[] pdf = new DanfePdfService().Gerar(_config.DanfeHelperPath, _config.DanfeAcbrDir, connOverride, empresaId, modelo, numero, serie, out falha);

            if (pdf == null)
            {
                // Only the "nao_encontrada" reason gets the specific not-found message with the
                // number, series and model. Every other reason gets the generic retry message.
                if (falha == "nao_encontrada")
                {
                    return RespostaAgente.DeTexto("Não encontrei uma nota autorizada com número " + numero + ", série " + serie + " e modelo " + modelo + ".");
                }
                return RespostaAgente.DeTexto("Não consegui gerar a DANFE agora. Confira o número/série/modelo e tente novamente.");
            }

            // The file name uses number and series. The caption also shows the model.
            return RespostaAgente.ComPdf(pdf, "danfe-" + numero + "-" + serie + ".pdf", "📎 DANFE nº " + numero + "/" + serie + " (modelo " + modelo + ")");
        }

        private string FormatarMargemPeriodo(POJOS.WhatsAppMargemResumo m, DateTime dataInicial, DateTime dataFinal)
        {
            // Zero sales returns early, which also keeps the percentage below from dividing by
            // zero.
            if (m.venda == 0)
            {
                return "*Margem de lucro — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhuma venda no período.";
            }
            decimal lucro = m.venda - m.custo;
            // For example, sales 1.000 and cost 700 give a profit of 300 and a margin of 30,0%.
            decimal perc = Math.Round((lucro * 100m) / m.venda, 1);
            StringBuilder sb = new StringBuilder();
            sb.Append("*Margem de lucro — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            sb.Append("🟢 Venda: ").Append(Moeda(m.venda)).Append("\n");
            sb.Append("🔴 Custo: ").Append(Moeda(m.custo)).Append("\n");
            sb.Append("💠 Lucro bruto: *").Append(Moeda(lucro)).Append("*\n");
            sb.Append("📊 Margem: *").Append(perc.ToString("N1", _ptBR)).Append("%*");
            return sb.ToString();
        }

        private string FormatarMargemProduto(List<POJOS.WhatsAppMargemProduto> itens, DateTime dataInicial, DateTime dataFinal)
        {
            if (itens.Count == 0)
            {
                return "*Margem por produto — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhuma venda no período.";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("*Margem por produto — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("* (maior lucro)\n\n");
            int n = 1;
            foreach (POJOS.WhatsAppMargemProduto p in itens)
            {
                decimal lucro = p.venda - p.custo;
                // Same margin formula per product, guarded so a zero sale shows 0%.
                decimal perc = p.venda != 0 ? Math.Round((lucro * 100m) / p.venda, 1) : 0m;
                sb.Append(n).Append(". ").Append(p.nome).Append("\n")
                  .Append("   Venda ").Append(Moeda(p.venda)).Append(" · Lucro *").Append(Moeda(lucro)).Append("* (").Append(perc.ToString("N1", _ptBR)).Append("%)\n");
                n++;
            }
            return sb.ToString().TrimEnd('\n');
        }

        private string FormatarClientesDevedores(List<POJOS.WhatsAppRankingItem> itens)
        {
            if (itens.Count == 0)
            {
                return "*Clientes devedores*\n\nNenhum cliente com conta em aberto. 👍";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("*Clientes devedores (maior dívida)*\n\n");
            decimal totalGeral = 0;
            int n = 1;
            foreach (POJOS.WhatsAppRankingItem item in itens)
            {
                // The ranking item's quantity holds the number of open titles. It is cast to int
                // for the singular or plural label.
                int qtd = (int)item.quantidade;
                sb.Append(n).Append(". ").Append(item.nome).Append(" — *").Append(Moeda(item.valor_total)).Append("*")
                  .Append(" (").Append(qtd).Append(qtd == 1 ? " título)" : " títulos)").Append("\n");
                totalGeral += item.valor_total;
                n++;
            }
            // The total covers only the listed clients, which top_n limits.
            sb.Append("\n💰 Total listado: *").Append(Moeda(totalGeral)).Append("*");
            return sb.ToString();
        }

        private string FormatarPromocoesDia(List<POJOS.WhatsAppProdutoPromocao> itens)
        {
            // The title uses today's date from the local clock.
            string hoje = DateTime.Now.ToString("dd/MM/yyyy");
            if (itens.Count == 0)
            {
                return "*Produtos em promoção — " + hoje + "*\n\nNenhum produto em promoção hoje.";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("*Produtos em promoção hoje (").Append(hoje).Append(")*\n\n");
            int n = 1;
            foreach (POJOS.WhatsAppProdutoPromocao p in itens)
            {
                sb.Append(n).Append(". ").Append(p.nome_produto).Append(" — de ")
                  .Append(Moeda(p.preco_venda)).Append(" por *").Append(Moeda(p.preco_promocao)).Append("*\n");
                n++;
            }
            return sb.ToString().TrimEnd('\n');
        }

        private string FormatarContasSintetico(POJOS.WhatsAppVendaResumo resumo, DateTime dataInicial, DateTime dataFinal, bool receber)
        {
            string titulo = receber ? "Contas a receber" : "Contas a pagar";
            string descricaoVazia = receber
                ? "Nenhuma conta a receber em aberto nesse período."
                : "Nenhuma conta a pagar em aberto nesse período.";

            StringBuilder sb = new StringBuilder();
            sb.Append("*").Append(titulo).Append(" — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");

            // The header is printed before the empty test, so an empty result still shows the
            // title and period.
            if (resumo.qtde_notas == 0)
            {
                sb.Append(descricaoVazia);
                return sb.ToString();
            }

            sb.Append(receber ? "💰 Total a receber: *" : "💸 Total a pagar: *").Append(Moeda(resumo.valor_total)).Append("*\n");
            // The DAO's note count field is used here as the number of open titles.
            sb.Append("📄 Títulos em aberto: ").Append(resumo.qtde_notas.ToString("N0", _ptBR));
            return sb.ToString();
        }

        private string FormatarContasAnalitico(List<POJOS.WhatsAppContaPagar> itens, DateTime dataInicial, DateTime dataFinal, bool receber)
        {
            string titulo = receber ? "Contas a receber (detalhado)" : "Contas a pagar (detalhado)";
            string descricaoVazia = receber
                ? "Nenhuma conta a receber em aberto nesse período."
                : "Nenhuma conta a pagar em aberto nesse período.";

            if (itens.Count == 0)
            {
                return "*" + titulo + " — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\n" + descricaoVazia;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*").Append(titulo).Append(" — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            decimal totalGeral = 0;
            int n = 1;
            foreach (POJOS.WhatsAppContaPagar c in itens)
            {
                // A title without a due date shows "--" instead of a day and month.
                string vencimento = c.data_vencimento.HasValue ? c.data_vencimento.Value.ToString("dd/MM") : "--";
                sb.Append(n).Append(". ").Append(c.fornecedor).Append(" — venc. ").Append(vencimento);
                if (!string.IsNullOrWhiteSpace(c.documento))
                {
                    sb.Append(" — doc ").Append(c.documento);
                }
                sb.Append(" — *").Append(Moeda(c.valor)).Append("*\n");
                totalGeral += c.valor;
                n++;
            }
            sb.Append("\n").Append(receber ? "💰" : "💸").Append(" Total listado: *").Append(Moeda(totalGeral)).Append("*");
            // Forty rows is the DAO limit, so a full page is marked as the first 40 by due date.
            if (itens.Count >= 40)
            {
                sb.Append("\n(mostrando os 40 primeiros por vencimento)");
            }
            return sb.ToString();
        }

        // ────────────────────────────────────────────────────────────────
        // Rankings (produtos / grupos / seções mais vendidos / mais comprados)
        // ────────────────────────────────────────────────────────────────
        private RespostaAgente GerarRankingPdf(ComandoConsulta comando, int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal, bool compra)
        {
            // dimensao can be null. The label helpers then default to the product wording.
            string dimensao = comando.parametros.dimensao;
            List<POJOS.WhatsAppRankingItem> itens;
            if (compra)
            {
                ConsultaComprasWhatsAppDAO comprasDao = new ConsultaComprasWhatsAppDAO(conn);
                // top_n.Value must be present, as in the text rankings.
                itens = comprasDao.MaisComprados(dataInicial, dataFinal, empresaId, comando.parametros.top_n.Value, comando.parametros.ordenar_por, dimensao);
            }
            else
            {
                ConsultaVendasWhatsAppDAO vendasDao = new ConsultaVendasWhatsAppDAO(conn);
                itens = vendasDao.MaisVendidos(dataInicial, dataFinal, empresaId, comando.parametros.top_n.Value, comando.parametros.ordenar_por, dimensao);
            }

            // An empty ranking reuses the text formatter's empty message instead of producing an
            // empty PDF.
            if (itens.Count == 0)
            {
                return RespostaAgente.DeTexto(FormatarRanking(itens, dataInicial, dataFinal, dimensao, compra));
            }

            // Quantities are shown only for product, group and section rankings. The other
            // dimensions list values only.
            bool comQuantidade = dimensao == "produto" || dimensao == "grupo" || dimensao == "secao";
            string titulo = TituloRanking(dimensao, itens.Count, compra);
            string rotuloDimensao = RotuloDimensao(dimensao);

            byte[] pdf = new RelatorioPdfService().RankingPdf(itens, dataInicial, dataFinal, titulo, rotuloDimensao, comQuantidade);
            // The file name uses the year and month of the initial date.
            string nome = (compra ? "mais-comprados-" : "mais-vendidos-") + dataInicial.ToString("yyyy-MM") + ".pdf";
            string legenda = titulo + " — " + PeriodoTexto(dataInicial, dataFinal);
            return RespostaAgente.ComPdf(pdf, nome, legenda);
        }

        private RespostaAgente GerarProdutosVendidos(ComandoConsulta comando, int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal)
        {
            // ordenar_por is matched against a fixed set inside the SQL builder. Unknown values
            // sort by product name.
            string sql = MontarSqlProdutosVendidos(dataInicial, dataFinal, empresaId, comando.parametros.ordenar_por);
            List<POJOS.RelVendasProduto> itens = new List<POJOS.RelVendasProduto>(new NfSaidaDAO(conn).RelVendasProduto(sql));

            if (itens.Count == 0)
            {
                return RespostaAgente.DeTexto("*Produtos vendidos — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhuma venda de produto no período.");
            }

            // With formato pdf the full list is sent. Otherwise only totals are returned.
            if ((comando.parametros.formato ?? "") == "pdf")
            {
                byte[] pdf = new RelatorioPdfService().VendasPorProdutoPdf(itens, dataInicial, dataFinal);
                string nome = "produtos-vendidos-" + dataInicial.ToString("yyyy-MM") + ".pdf";
                return RespostaAgente.ComPdf(pdf, nome, "Produtos vendidos — " + PeriodoTexto(dataInicial, dataFinal));
            }

            // Totals are summed in C# over every returned row.
            decimal totalQtd = 0;
            decimal totalVlr = 0;
            foreach (POJOS.RelVendasProduto p in itens)
            {
                totalQtd += p.quantidade;
                totalVlr += p.total;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*Produtos vendidos — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            // The count is the number of rows, which can exceed the number of distinct products
            // when one product sold under different tax rates.
            sb.Append("Produtos distintos: ").Append(itens.Count).Append("\n");
            sb.Append("Quantidade total: ").Append(Quantidade(totalQtd)).Append("\n");
            sb.Append("Total vendido: ").Append(Moeda(totalVlr)).Append("\n\n");
            sb.Append("Peça o relatório *em pdf* para a lista completa produto a produto.");
            return RespostaAgente.DeTexto(sb.ToString());
        }

        private RespostaAgente GerarCurvaAbc(ComandoConsulta comando, int empresaId, SqlConnection conn, DateTime dataInicial, DateTime dataFinal)
        {
            // Only "valor", trimmed and ignoring case, ranks by value. Any other value ranks by
            // quantity.
            bool porValor = (comando.parametros.ordenar_por ?? "").Trim().ToLowerInvariant() == "valor";
            string ordenarPor = porValor ? "valor" : "quantidade";
            // This overload (with a bool) builds the per-product percentage SQL used here. The
            // other overload builds the saved report.
            string sql = MontarSqlCurvaAbc(dataInicial, dataFinal, empresaId, porValor);
            List<POJOS.CurvaABC> itens = new List<POJOS.CurvaABC>(new DAO.NfSaidaDAO(conn).RelCurvaABC(sql));

            if (itens.Count == 0)
            {
                return RespostaAgente.DeTexto("*Curva ABC de produtos — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhuma venda de produto no período.");
            }

            // Percentuais de corte por classe (configuráveis na ConfiguracaoSistema), aplicados
            // sobre o percentual acumulado de cada item.
            decimal percCorteA = CorteConfig(POJOS.ConfiguracaoSistema.curva_abc_a, 80m);
            // The cut-offs are cumulative: A is the A setting, AB adds B, and ABC adds C. Defaults
            // give 80, 95 and 100.
            decimal percCorteAB = percCorteA + CorteConfig(POJOS.ConfiguracaoSistema.curva_abc_b, 15m);
            decimal percCorteABC = percCorteAB + CorteConfig(POJOS.ConfiguracaoSistema.curva_abc_c, 5m);

            decimal acumulado = 0;
            int qtdA = 0;
            int qtdB = 0;
            int qtdC = 0;
            decimal totalGeral = 0;
            foreach (POJOS.CurvaABC item in itens)
            {
                // Percentages are accumulated in the order the SQL returns them, from the largest
                // criterion down.
                acumulado += item.percentual;
                // For example, with default cut-offs and shares 50, 40, 6 and 4, the running
                // values 50, 90, 96 and 100 fall into A, B, C and C.
                if (percCorteA >= acumulado)
                {
                    item.faixa = "A";
                }
                // B needs the running share above the A limit, no higher than the AB limit, and
                // below the ABC limit.
                if (percCorteAB >= acumulado && percCorteA < acumulado && percCorteABC > acumulado)
                {
                    item.faixa = "B";
                }
                // Anything above the AB limit is C, even if it passes the ABC limit.
                if (percCorteAB < acumulado)
                {
                    item.faixa = "C";
                }
                // The running share is stored on the item so the PDF can print it.
                item.acumulado = acumulado;

                // The total counts every product's sales value, whatever its class.
                totalGeral += item.total_venda;
                if (item.faixa == "A") qtdA++;
                else if (item.faixa == "B") qtdB++;
                else if (item.faixa == "C") qtdC++;
            }

            if ((comando.parametros.formato ?? "") == "pdf")
            {
                // The criterion name goes into the PDF so its header can say how products were
                // ranked.
                byte[] pdf = new RelatorioPdfService().CurvaAbcProdutoPdf(itens, dataInicial, dataFinal, ordenarPor);
                string nome = "curva-abc-produtos-" + dataInicial.ToString("yyyy-MM") + ".pdf";
                return RespostaAgente.ComPdf(pdf, nome, "Curva ABC de produtos — " + PeriodoTexto(dataInicial, dataFinal));
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*Curva ABC de produtos — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n");
            // The text names the ranking criterion and then shows counts per class and the total.
            sb.Append("(ordenado por ").Append(ordenarPor).Append(")\n\n");
            sb.Append("Produtos: ").Append(itens.Count).Append("\n");
            sb.Append("Classe A: ").Append(qtdA).Append("  |  Classe B: ").Append(qtdB).Append("  |  Classe C: ").Append(qtdC).Append("\n");
            sb.Append("Total vendido: ").Append(Moeda(totalGeral)).Append("\n\n");
            sb.Append("Peça o relatório *em pdf* para a curva completa (código, produto, qtd, valor, % e classe).");
            return RespostaAgente.DeTexto(sb.ToString());
        }

        // Corte por classe configurável: valor da ConfiguracaoSistema, ou padrão quando vazio/inválido.
        private static decimal CorteConfig(string valor, decimal padrao)
        {
            // A blank configuration value returns the default cut-off.
            if (string.IsNullOrWhiteSpace(valor)) return padrao;
            decimal v;
            // The pt-BR culture is tried first, so "12,5" reads as 12.5.
            if (decimal.TryParse(valor.Trim(), NumberStyles.Any, new CultureInfo("pt-BR"), out v))
                return v;
            // Next, commas are turned into dots and the invariant culture is tried. If both fail,
            // the default is returned.
            if (decimal.TryParse(valor.Trim().Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out v))
                return v;
            return padrao;
        }

        // Produtos vendidos no período (por data de emissão), com impostos, custos, venda e lucro por produto.
        private static string MontarSqlProdutosVendidos(DateTime dataInicial, DateTime dataFinal, int empresaId, string ordenarPor)
        {
            // Dates feed a CAST-to-DATE BETWEEN on the issue date, so both whole days are
            // included.
            string inicio = dataInicial.ToString("yyyy-MM-dd");
            string fim = dataFinal.ToString("yyyy-MM-dd");

            // Only "valor" and "quantidade" change the order. Anything else, including null,
            // orders by product name.
            string ordenarCte = (ordenarPor ?? "").Trim().ToLowerInvariant();
            string critOrdenacaoCte;
            if (ordenarCte == "valor") critOrdenacaoCte = "tVenda DESC";
            else if (ordenarCte == "quantidade") critOrdenacaoCte = "quantidade DESC";
            else critOrdenacaoCte = "P.nome_produto";

            // Aggregates issued outgoing-nature items outside the listed CFOPs and excluded SEFAZ
            // statuses. pMedio is the rounded net total divided by quantity, rounded again.
            // Grouping includes tax rates and cost parameters, so one product sold at different
            // rates yields several rows.
            return
"SELECT P.produto_id, P.nome_produto, sum(NI.Quantidade) as quantidade, round(sum(round((((NI.quantidade * NI.preco_venda) - NI.valor_desconto) + NI.valor_despesas), 2)) / sum(NI.Quantidade), 2) as pMedio," +
"       NI.aliquota_icms_debito, NI.aliquota_pis, NI.aliquota_COFINS, PC.ir_debito, PC.cs_debito, PC.despesa_operacional," +
"       NI.aliquota_icms_debito + NI.aliquota_pis + NI.aliquota_COFINS + PC.ir_debito + PC.cs_debito as tImpostos," +
"       sum((NI.preco_custo_fornecedor * NI.quantidade)) as tCustoFornecedor," +
"       sum((NI.valor_custo * NI.quantidade)) as tCustoLiq," +
"       sum((NI.custo_final * NI.quantidade)) as tCustoFinal," +
"       sum(round((((NI.quantidade * NI.preco_venda) - NI.valor_desconto) + NI.valor_despesas), 2)) as tVenda," +
"       sum(round((((NI.quantidade * NI.preco_venda) - NI.valor_desconto) + NI.valor_despesas), 2)) - sum(NI.custo_final * NI.quantidade) as lucro," +
"       sum(round((NI.quantidade * NI.preco_venda), 2)) as tVendaBruta, NI.reducao_base_caulculo" +
" FROM nf_saida_itens (NOLOCK) NI" +
" INNER JOIN nf_saida S (NOLOCK) ON (S.nf_saida_id = NI.nf_saida_id)" +
" INNER JOIN produto (NOLOCK) P ON (NI.produto_id = P.produto_id)" +
" INNER JOIN produto_custo (NOLOCK) PC ON (PC.produto_id = P.produto_id)" +
" INNER JOIN natureza_operacao N (NOLOCK) ON (N.natureza_operacao_id = S.natureza_operacao_id)" +
" WHERE PC.empresa_id = " + empresaId + " AND S.empresa_id = " + empresaId +
" AND NI.Quantidade > 0 AND S.STATUS_NF_SAIDA = 'F' AND N.tipo = 'S'" +
" AND NI.CFOP NOT IN ('5929','6929','5922','6922')" +
" AND CAST(S.data_emissao AS DATE) BETWEEN '" + inicio + "' AND '" + fim + "' AND S.STATUS_SEFAZ NOT IN (3,101)" +
" GROUP BY P.produto_id, P.nome_produto, NI.aliquota_icms_debito, NI.aliquota_pis, NI.aliquota_COFINS, PC.ir_debito, PC.cs_debito, PC.despesa_operacional, NI.reducao_base_caulculo" +
" ORDER BY " + critOrdenacaoCte;
        }

        // Curva ABC por produto: quantidade, venda, estoque atual e percentual de cada produto
        // sobre o total do período (por valor ou por quantidade).
        private static string MontarSqlCurvaAbc(DateTime dataInicial, DateTime dataFinal, int empresaId, bool porValor)
        {
            string inicio = dataInicial.ToString("yyyy-MM-dd");
            string fim = dataFinal.ToString("yyyy-MM-dd");
            string empresaStr = empresaId.ToString();

            // Item cost is taken from valor_custo for the cost column of the curve.
            string tCustoItem = "I.valor_custo";

            // Net sold value per product, with each line rounded before summing, as elsewhere in
            // this class.
            string tVenda = "sum(round((((I.quantidade * I.preco_venda) - I.valor_desconto) + I.valor_despesas), 2))";
            // CAST to DATE includes both whole days of the period on the exit date.
            string nfNoIntervalo = "CAST(S.data_saida AS DATE) BETWEEN '" + inicio + "' AND '" + fim + "'";

            // Each product's share is its value or quantity times 100, divided by a subquery total
            // over the same company, nature, statuses and period. By value, the divisor is the sum
            // of the notes' valor_nf.
            string percentual = porValor
                ? "((" + tVenda + " * 100) / (select sum(valor_nf) from nf_saida S (nolock) where S.empresa_id = " + empresaStr + " AND S.natureza_operacao_id = 13 AND S.status_sefaz NOT IN (3,101) AND S.status_nf_saida = 'F' AND CAST(S.data_saida AS DATE) BETWEEN '" + inicio + "' AND '" + fim + "')) as tPercentual"
                : "((sum(round((((I.quantidade))), 2)) * 100) / (select sum(quantidade) from nf_saida (nolock) S INNER JOIN NF_SAIDA_ITENS (nolock) SI ON (S.nf_saida_id = SI.nf_saida_id) where S.empresa_id = " + empresaStr + " AND S.natureza_operacao_id = 13 AND S.status_sefaz NOT IN (3,101) AND S.status_nf_saida = 'F' AND CAST(S.data_saida AS DATE) BETWEEN '" + inicio + "' AND '" + fim + "')) as tPercentual";

            // Ordering follows the chosen criterion, largest first, which is the order
            // GerarCurvaAbc accumulates in.
            string critOrdenacaoCte = porValor ? tVenda + " DESC" : "sum(i.quantidade) DESC";

            // Besides sales, each row carries the current stock through a correlated subquery over
            // the company's locations, and a cost total.
            return
"select I.produto_id, p.ean_principal, p.nome_produto, sum(i.quantidade) as quantidade, U.sigla_saida," +
" " + tVenda + " as tVenda," +
" (select sum(E2.quantidade - E2.quantidade_reservada) from produto_estoque E2 (NOLOCK)" +
"  INNER JOIN local_estoque L2 (NOLOCK) ON (L2.local_estoque_id = E2.local_estoqueid)" +
"  where I.produto_id = E2.produto_id and L2.empresa_id = " + empresaStr + ") as estoque_atual," +
" " + percentual + "," +
" sum(round((I.quantidade * " + tCustoItem + " ), 2)) as tCustp" +
" from nf_saida (nolock) S INNER JOIN nf_saida_itens (NOLOCK) I ON s.nf_saida_id = I.nf_saida_id" +
" INNER JOIN PRODUTO (NOLOCK) P ON I.produto_id = p.produto_id" +
" INNER JOIN unidade_medida (NOLOCK) U ON U.unidade_medida_id = I.unidademedida_id" +
" INNER JOIN natureza_operacao N (NOLOCK) ON (N.natureza_operacao_id = S.natureza_operacao_id)" +
" where S.natureza_operacao_id = 13 AND S.empresa_id = " + empresaStr + " AND S.status_nf_saida = 'F' AND S.status_sefaz NOT IN (3,101) AND N.tipo = 'S'" +
" AND " + nfNoIntervalo + " group by I.produto_id, p.ean_principal, p.nome_produto, U.sigla_saida" +
" order by " + critOrdenacaoCte;
        }

        private static string RotuloDimensao(string dimensao)
        {
            // Unknown or null dimensions fall back to "Produto".
            switch (dimensao)
            {
                case "grupo": return "Grupo";
                case "secao": return "Seção";
                case "cliente": return "Cliente";
                case "vendedor": return "Vendedor";
                case "rota": return "Rota";
                case "cidade": return "Cidade";
                case "fornecedor": return "Fornecedor";
                default: return "Produto";
            }
        }

        private string FormatarRanking(List<POJOS.WhatsAppRankingItem> itens, DateTime dataInicial, DateTime dataFinal, string dimensao, bool compra)
        {
            // The plural noun is used only in the empty message. Non-empty results use
            // TituloRanking.
            string plural = PluralDimensao(dimensao);
            string verbo = compra ? "mais comprados" : "mais vendidos";

            if (itens.Count == 0)
            {
                string vazio = compra ? "Nenhuma compra encontrada no período." : "Nenhuma venda encontrada no período.";
                // For example, an empty product ranking gives "Produtos mais vendidos — " followed
                // by the period.
                return "*" + Capitalizar(plural) + " " + verbo + " — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\n" + vazio;
            }

            string titulo = TituloRanking(dimensao, itens.Count, compra);
            // Quantity is shown for product, group and section, the same rule as the PDF.
            bool comQuantidade = dimensao == "produto" || dimensao == "grupo" || dimensao == "secao";

            StringBuilder sb = new StringBuilder();
            sb.Append("*").Append(titulo).Append(" — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");

            decimal totalGeral = 0;
            int n = 1;
            foreach (POJOS.WhatsAppRankingItem item in itens)
            {
                sb.Append(n).Append(". ").Append(item.nome);
                if (comQuantidade)
                {
                    sb.Append(" — ").Append(Quantidade(item.quantidade)).Append(" un");
                }
                sb.Append(" — ").Append(Moeda(item.valor_total)).Append("\n");
                totalGeral += item.valor_total;
                n++;
            }

            // A grand total is printed only for two or more items.
            if (itens.Count > 1)
            {
                sb.Append("\nTotal listado: ").Append(Moeda(totalGeral));
            }
            return sb.ToString().TrimEnd('\n');
        }

        private static string PluralDimensao(string dimensao)
        {
            // Unknown or null dimensions fall back to "produtos".
            switch (dimensao)
            {
                case "grupo": return "grupos";
                case "secao": return "seções";
                case "cliente": return "clientes";
                case "vendedor": return "vendedores";
                case "rota": return "rotas";
                case "cidade": return "cidades";
                case "fornecedor": return "fornecedores";
                default: return "produtos";
            }
        }

        private static string TituloRanking(string dimensao, int qtd, bool compra)
        {
            // Special titles are checked first for clients, cities and sellers in sales, then
            // suppliers. A single item then gets a "Maior" title, and everything else gets "Top
            // N".
            string plural = PluralDimensao(dimensao);
            string verbo = compra ? "mais comprados" : "mais vendidos";

            if (!compra && dimensao == "cliente" && qtd == 1) return "Cliente que mais comprou";
            if (!compra && dimensao == "cliente") return "Top " + qtd + " clientes que mais compraram";
            if (!compra && dimensao == "cidade" && qtd == 1) return "Cidade que mais comprou";
            if (!compra && dimensao == "cidade") return "Top " + qtd + " cidades que mais compraram";
            if (!compra && dimensao == "vendedor" && qtd == 1) return "Vendedor que mais vendeu";
            if (!compra && dimensao == "vendedor") return "Top " + qtd + " vendedores";
            if (dimensao == "fornecedor" && qtd == 1) return "Fornecedor de quem mais comprei";
            if (dimensao == "fornecedor") return "Top " + qtd + " fornecedores";
            if (qtd == 1) return "Maior " + SingularDimensao(dimensao) + (compra ? " em compras" : " em vendas");
            // For example, a sales ranking of 5 groups gives "Top 5 grupos mais vendidos". With 1
            // group it gives "Maior grupo em vendas".
            return "Top " + qtd + " " + plural + " " + verbo;
        }

        private static string SingularDimensao(string dimensao)
        {
            // Only group, section and route have their own singular. Any other dimension becomes
            // "produto".
            switch (dimensao)
            {
                case "grupo": return "grupo";
                case "secao": return "seção";
                case "rota": return "rota";
                default: return "produto";
            }
        }

        private static string Capitalizar(string s)
        {
            // Empty or null input is returned unchanged. Otherwise the first character is
            // uppercased with the current culture and the rest kept.
            if (string.IsNullOrEmpty(s)) return s;
            return char.ToUpper(s[0]) + s.Substring(1);
        }

        private string FormatarFormasPagamento(List<POJOS.WhatsAppVendaFormaPagamento> formas, DateTime dataInicial, DateTime dataFinal)
        {
            if (formas.Count == 0)
            {
                // No payment rows gives the no-sales message for the period.
                return "*Vendas por forma de pagamento — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhuma venda encontrada no período.";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*Vendas por forma de pagamento — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            decimal total = 0;
            foreach (POJOS.WhatsAppVendaFormaPagamento fp in formas)
            {
                sb.Append("• ").Append(fp.nome_forma_pagamento).Append(": ").Append(Moeda(fp.valor)).Append("\n");
                // The total is summed here from the listed methods, not read from the DAO.
                total += fp.valor;
            }
            sb.Append("\n💰 Total: *").Append(Moeda(total)).Append("*");
            return sb.ToString();
        }

        private string FormatarTerminais(List<POJOS.WhatsAppVendaTurno> turnos, DateTime dataInicial, DateTime dataFinal)
        {
            if (turnos.Count == 0)
            {
                return "*Vendas por caixa — " + PeriodoTexto(dataInicial, dataFinal) + "*\n\nNenhum movimento de caixa encontrado no período.";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("*Vendas por caixa — ").Append(PeriodoTexto(dataInicial, dataFinal)).Append("*\n\n");
            // The date is printed per row only when the period spans more than one day.
            bool mostrarData = dataInicial.Date != dataFinal.Date;
            decimal total = 0;
            foreach (POJOS.WhatsAppVendaTurno t in turnos)
            {
                sb.Append("• ");
                if (mostrarData)
                {
                    sb.Append(t.data_movimento.ToString("dd/MM")).Append(" — ");
                }
                sb.Append(t.nome_terminal).Append(" (turno ").Append(t.turno).Append(", ").Append(t.nome_login)
                  .Append("): ").Append(Moeda(t.valor)).Append("\n");
                total += t.valor;
            }
            sb.Append("\n💰 Total: *").Append(Moeda(total)).Append("*");
            return sb.ToString();
        }

        /// <summary>
        /// Describes one report column. Expr is the SQL expression (left null when a SELECT is
        /// prebuilt), Alias its AS name and the JSON "title", and Titulo the header shown. Formato,
        /// Alinhamento and Largura go to the column map. Funcao marks grid totals, and Agregada
        /// keeps the expression out of the GROUP BY.
        /// </summary>
        private class CampoVenda
        {
            public string Expr;
            public string Alias;
            public string Titulo;
            public string Formato;
            public string Alinhamento;
            public string Funcao;
            public bool Agregada;
            public double Largura;
        }
    }
}
