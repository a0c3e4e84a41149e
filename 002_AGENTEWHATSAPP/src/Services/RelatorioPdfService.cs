/*
 * Turns in-memory report data into PDF byte arrays with the ReportViewer LocalReport engine, along
 * two paths. The first path fills a DataTable and builds column, page and total settings, then
 * lets ReportEngine generate the report definition at run time. The second path loads an RDLC
 * embedded in the assembly and binds the caller's lists to named datasets. Both paths add the same
 * company header fields, which DadosCabecalho collects and which fall back to empty strings. Each
 * render runs on its own STA background thread that the caller joins, and any exception caught on
 * that thread is thrown again on the calling thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Reporting.WinForms;
using POJOS;
using RELATORIOS;

namespace AGENTEWHATSAPP.Services
{
    /// <summary>
    /// Holds no instance state, so one instance can serve any number of calls; every public method
    /// returns the finished PDF bytes.
    /// </summary>
    public class RelatorioPdfService
    {
        /// <summary>
        /// Used only for the DataHora timestamp; the other "dd/MM/yyyy" formats use the current
        /// culture, so their '/' follows that culture's date separator.
        /// </summary>
        private static readonly CultureInfo _ptBR = new CultureInfo("pt-BR");

        /// <summary>
        /// The receber flag only changes the title and the first column header, while the name
        /// still goes into the "Fornecedor" column in both cases.
        /// </summary>
        public byte[] ContasAnaliticoPdf(List<WhatsAppContaPagar> itens, DateTime dataInicial, DateTime dataFinal, bool receber)
        {
            string tituloRelatorio = receber ? "Contas a Receber" : "Contas a Pagar";

            // The table name "Data" must match the dataset name that RenderizarPdf passes to
            // BuildLocalReport, and the column names must match ColumnConfig.Name and
            // GroupTotal.FieldName below.
            DataTable dt = new DataTable("Data");
            dt.Columns.Add("Fornecedor", typeof(string));
            dt.Columns.Add("Documento", typeof(string));
            dt.Columns.Add("Vencimento", typeof(DateTime));
            dt.Columns.Add("Valor", typeof(decimal));
            foreach (WhatsAppContaPagar item in itens)
            {
                DataRow row = dt.NewRow();
                // A DataRow cell cannot take a plain null, so missing strings are stored as DBNull
                // and print as blank cells.
                row["Fornecedor"] = (object)item.fornecedor ?? DBNull.Value;
                row["Documento"] = (object)item.documento ?? DBNull.Value;
                // A due date with no value is stored as DBNull; the Vencimento column is typed
                // DateTime, so nothing else fits there.
                row["Vencimento"] = item.data_vencimento.HasValue ? (object)item.data_vencimento.Value : (object)DBNull.Value;
                row["Valor"] = item.valor;
                dt.Rows.Add(row);
            }

            // The widths add up to 8.5 + 4 + 3 + 3.5 = 19 cm, which equals the 21 cm page width
            // minus the two 1 cm side margins.
            List<ColumnConfig> cols = new List<ColumnConfig>()
            {
                new ColumnConfig() { Name = "Fornecedor", Header = receber ? "Cliente" : "Fornecedor", WidthCm = 8.5, Align = TextAlign.Left },
                new ColumnConfig() { Name = "Documento", Header = "Documento", WidthCm = 4.0, Align = TextAlign.Left },
                new ColumnConfig() { Name = "Vencimento", Header = "Vencimento", WidthCm = 3.0, Align = TextAlign.Center, Format = "dd/MM/yyyy" },
                new ColumnConfig() { Name = "Valor", Header = "Valor", WidthCm = 3.5, Align = TextAlign.Right, Format = "#,##0.00" }
            };

            // The page is A4 portrait (21 × 29.7 cm) with 1 cm margins on every side, the same
            // settings RankingPdf uses.
            ReportOptions options = new ReportOptions()
            {
                Title = tituloRelatorio,
                Author = "Diamante Retaguarda",
                ShowTitleOnPage = true,
                PageWidthCm = "21cm",
                PageHeightCm = "29.7cm",
                MarginLeftCm = "1cm",
                MarginRightCm = "1cm",
                MarginTopCm = "1cm",
                MarginBottomCm = "1cm"
            };

            // This single grand total sums the Valor column across all rows and uses the same
            // number format as the column.
            var totais = new List<GroupTotal>()
            {
                new GroupTotal() { FieldName = "Valor", Funcao = "SUM", Format = "#,##0.00", Label = "Total", Align = TextAlign.Right }
            };

            string nomeEmpresa, endereco, telefone, email, site, caminhoLogo;
            DadosCabecalho(out nomeEmpresa, out endereco, out telefone, out email, out site, out caminhoLogo);

            // The keys mirror the header parameter names in ParamsPadrao, so generated and
            // embedded reports show the same header fields.
            Dictionary<string, object> parametros = new Dictionary<string, object>()
            {
                { "Nome", nomeEmpresa },
                { "Endereco", endereco },
                { "Telefone", telefone },
                { "Email", email },
                { "Site", site },
                { "CaminhoLogo", caminhoLogo },
                { "DataHora", DateTime.Now.ToString("dd/MM/yyyy HH:mm", _ptBR) },
                { "Filtro1", "Período: " + Periodo(dataInicial, dataFinal) }
            };

            return RenderizarPdf(dt, cols, options, totais, parametros);
        }

        /// <summary>
        /// Only the date parts are compared, so two timestamps on the same day give a single date,
        /// and different days give "start a end".
        /// </summary>
        private static string Periodo(DateTime di, DateTime df)
        {
            return di.Date == df.Date ? di.ToString("dd/MM/yyyy") : di.ToString("dd/MM/yyyy") + " a " + df.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Positions follow the order of the list, so the caller must sort it before calling;
        /// mostrarQtd decides whether the quantity column is shown.
        /// </summary>
        public byte[] RankingPdf(List<WhatsAppRankingItem> itens, DateTime dataInicial, DateTime dataFinal, string titulo, string cabecalhoNome, bool mostrarQtd)
        {
            DataTable dt = new DataTable("Data");
            dt.Columns.Add("Posicao", typeof(int));
            dt.Columns.Add("Nome", typeof(string));
            dt.Columns.Add("Quantidade", typeof(decimal));
            dt.Columns.Add("Valor", typeof(decimal));
            // Numbering starts at 1 and goes up by one per row, so with three items the positions
            // are 1, 2 and 3.
            int pos = 1;
            foreach (WhatsAppRankingItem item in itens)
            {
                DataRow row = dt.NewRow();
                row["Posicao"] = pos++;
                row["Nome"] = (object)item.nome ?? DBNull.Value;
                // Quantidade is always filled in, even when mostrarQtd hides its column, because
                // the table layout stays the same in both cases.
                row["Quantidade"] = item.quantidade;
                row["Valor"] = item.valor_total;
                dt.Rows.Add(row);
            }

            List<ColumnConfig> cols = new List<ColumnConfig>()
            {
                new ColumnConfig() { Name = "Posicao", Header = "#", WidthCm = 1.2, Align = TextAlign.Center },
                new ColumnConfig() { Name = "Nome", Header = cabecalhoNome, WidthCm = mostrarQtd ? 10.3 : 13.3, Align = TextAlign.Left }
            };
            // The "#,##0.###" format shows up to three decimal places, so fractional quantities
            // are printed as they are.
            if (mostrarQtd)
                cols.Add(new ColumnConfig() { Name = "Quantidade", Header = "Qtd", WidthCm = 3.0, Align = TextAlign.Right, Format = "#,##0.###" });
            // Valor is always added last, so it stays the right-most column whether or not
            // Quantidade is present.
            cols.Add(new ColumnConfig() { Name = "Valor", Header = "Valor (R$)", WidthCm = 3.5, Align = TextAlign.Right, Format = "#,##0.00" });

            ReportOptions options = new ReportOptions()
            {
                Title = titulo,
                Author = "Diamante Retaguarda",
                ShowTitleOnPage = true,
                PageWidthCm = "21cm",
                PageHeightCm = "29.7cm",
                MarginLeftCm = "1cm",
                MarginRightCm = "1cm",
                MarginTopCm = "1cm",
                MarginBottomCm = "1cm"
            };

            var totais = new List<GroupTotal>()
            {
                new GroupTotal() { FieldName = "Valor", Funcao = "SUM", Format = "#,##0.00", Label = "Total", Align = TextAlign.Right }
            };

            string nomeEmpresa, endereco, telefone, email, site, caminhoLogo;
            DadosCabecalho(out nomeEmpresa, out endereco, out telefone, out email, out site, out caminhoLogo);

            Dictionary<string, object> parametros = new Dictionary<string, object>()
            {
                { "Nome", nomeEmpresa },
                { "Endereco", endereco },
                { "Telefone", telefone },
                { "Email", email },
                { "Site", site },
                { "CaminhoLogo", caminhoLogo },
                { "DataHora", DateTime.Now.ToString("dd/MM/yyyy HH:mm", _ptBR) },
                { "Filtro1", "Período: " + Periodo(dataInicial, dataFinal) }
            };

            return RenderizarPdf(dt, cols, options, totais, parametros);
        }

        // ------------------------------------------------------------------
        // Relatórios a partir dos RDLC embutidos. As listas são enviadas no
        // dataset e o LocalReport renderiza o RDLC. Rodam em STA.
        // ------------------------------------------------------------------

        public byte[] ContasAnaliticoOficialPdf(IList lista, bool receber, DateTime dataInicial, DateTime dataFinal)
        {
            // The same RDLC serves both payables and receivables; only the TituloRelatorio
            // parameter differs.
            string titulo = receber ? "Contas a Receber" : "Contas a Pagar";
            // These locals are captured by the thread delegate; the Join below guarantees the
            // worker's writes are complete before the caller reads them.
            byte[] bytes = null; System.Exception erro = null;
            // LocalReport rendering here happens on a dedicated STA thread rather than on the
            // caller's thread, and the same pattern is repeated in every render method.
            Thread t = new Thread(delegate()
            {
                try
                {
                    LocalReport rep = new LocalReport();
                    // LocalReport refuses external image references unless this flag is set, and
                    // the CaminhoLogo parameter carries a file path.
                    rep.EnableExternalImages = true;
                    using (Stream rdlc = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                        "AGENTEWHATSAPP.Relatorios.rptContaPagarAnaliticoSemQuebra.rdlc"))
                    {
                        // GetManifestResourceStream returns null when the resource name doesn't
                        // match exactly, so a renamed or moved RDLC fails here with its name in
                        // the message.
                        if (rdlc == null) throw new System.Exception("RDLC embutido não encontrado: AGENTEWHATSAPP.Relatorios.rptContaPagarAnaliticoSemQuebra.rdlc");
                        rep.LoadReportDefinition(rdlc);
                    }
                    // The data source name must equal the dataset name declared inside the RDLC,
                    // or the report has no data to bind.
                    rep.DataSources.Clear();
                    rep.DataSources.Add(new ReportDataSource("DtsContaPagarReceber", lista));
                    // The filter text names the due date as the period being shown; the header
                    // parameters come from ParamsComTitulo.
                    rep.SetParameters(ParamsComTitulo("Período (vencimento): " + Periodo(dataInicial, dataFinal), titulo));
                    bytes = new ReportEngine().Export(rep, "PDF");
                }
                catch (System.Exception e) { erro = e; }
            });
            // Join blocks the caller until the PDF is ready, and IsBackground keeps a stuck render
            // from holding the process open at shutdown.
            t.SetApartmentState(ApartmentState.STA); t.IsBackground = true; t.Start(); t.Join();
            // Throwing the captured object here carries the worker's error to the caller, with its
            // stack trace starting again at this line.
            if (erro != null) throw erro;
            return bytes;
        }

        /// <summary>
        /// Same thread and RDLC pattern as ContasAnaliticoOficialPdf; dataInventario only appears
        /// in the filter text and does not select any data.
        /// </summary>
        public byte[] InventarioOficialPdf(IList lista, System.DateTime dataInventario)
        {
            byte[] bytes = null; System.Exception erro = null;
            Thread t = new Thread(delegate()
            {
                try
                {
                    LocalReport rep = new LocalReport();
                    rep.EnableExternalImages = true;
                    using (Stream rdlc = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                        "AGENTEWHATSAPP.Relatorios.rptProdutoRelatorioInventario.rdlc"))
                    {
                        if (rdlc == null) throw new System.Exception("RDLC embutido não encontrado: AGENTEWHATSAPP.Relatorios.rptProdutoRelatorioInventario.rdlc");
                        rep.LoadReportDefinition(rdlc);
                    }
                    rep.DataSources.Clear();
                    rep.DataSources.Add(new ReportDataSource("DtsProdutoRelatorio", lista));
                    rep.SetParameters(ParamsComTitulo("Data do inventário: " + dataInventario.ToString("dd/MM/yyyy"), "Inventário de Produtos"));
                    bytes = new ReportEngine().Export(rep, "PDF");
                }
                catch (System.Exception e) { erro = e; }
            });
            t.SetApartmentState(ApartmentState.STA); t.IsBackground = true; t.Start(); t.Join();
            if (erro != null) throw erro;
            return bytes;
        }

        /// <summary>
        /// ParamsPadrao sends no TituloRelatorio parameter, unlike the ParamsComTitulo calls.
        /// </summary>
        public byte[] NotasVendaPdf(IList lista, DateTime dataInicial, DateTime dataFinal)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptVendasNotasFiscais.rdlc",
                "DtsVendasNotasFiscais", lista, ParamsPadrao("Período: " + Periodo(dataInicial, dataFinal)));
        }

        public byte[] NotasCompraPdf(IList lista, DateTime dataInicial, DateTime dataFinal)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptComprasNotasFiscais.rdlc",
                "DtsComprasNotasFiscais", lista, ParamsPadrao("Período: " + Periodo(dataInicial, dataFinal)));
        }

        /// <summary>
        /// Note that "Período" here has no colon, unlike the other period filters.
        /// </summary>
        public byte[] MovimentoDiarioPdf(IList lista, DateTime dataInicial, DateTime dataFinal)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptMovimentoDiario.rdlc",
                "DtsMonitorVenda", lista,
                ParamsComTitulo("Período " + Periodo(dataInicial, dataFinal), "Fechamento de Vendas - Movimento Diário"));
        }

        /// <summary>
        /// Both dates are always printed here, even when they are the same day, unlike the filters
        /// built with Periodo.
        /// </summary>
        public byte[] ConferenciaCaixaPdf(IList lista, DateTime dataInicial, DateTime dataFinal)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptRelConferenciaCaixa.rdlc",
                "DtsFechamentoTurno", lista,
                ParamsPadrao("Data Inicial: " + dataInicial.ToString("dd/MM/yyyy") + " Data Final: " + dataFinal.ToString("dd/MM/yyyy")));
        }

        /// <summary>
        /// The filter and title go to the embedded alteration RDLC through the shared RenderOficial
        /// path.
        /// </summary>
        public byte[] AlteracaoPrecoPdf(IList lista, DateTime dataInicial, DateTime dataFinal)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptAlteracaoPreco.rdlc",
                "DtsAlteracaoPreco", lista,
                ParamsComTitulo("Período: " + Periodo(dataInicial, dataFinal), "Alteração de Preços"));
        }

        /// <summary>
        /// The filter is fixed text, because this report takes no date or count argument.
        /// </summary>
        public byte[] SugestaoComprasPdf(IList lista)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptSugestaoComprasEstoqueMinimo.rdlc",
                "DtsSugestaoComprasEstoqueMinimo", lista,
                ParamsComTitulo("Produtos abaixo do estoque mínimo", "Sugestão de Compras p/ Estoque Mínimo"));
        }

        /// <summary>
        /// dias is only written into the filter text; for example, 30 gives "Sem venda há mais de
        /// 30 dias (ou nunca vendidos)".
        /// </summary>
        public byte[] ProdutoSemMovimentoPdf(IList lista, int dias)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptProdutoRelatorioSemMovimento2.rdlc",
                "DtsProdutoRelatorio", lista,
                ParamsComTitulo("Sem venda há mais de " + dias + " dias (ou nunca vendidos)", "Produtos sem Movimentação"));
        }

        /// <summary>
        /// The filter text states the rule the rows are expected to meet; this code does not check
        /// it.
        /// </summary>
        public byte[] ProdutoMargemNegativaPdf(IList lista)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptProdutoRelatorioMargemNegativa.rdlc",
                "DtsProdutoRelatorio", lista,
                ParamsComTitulo("Custo final acima do preço de venda", "Produtos c/ Margem Negativa"));
        }

        /// <summary>
        /// As with ProdutoSemMovimentoPdf, dias only shapes the text; for example, 15 gives
        /// "Vencendo em até 15 dias (inclui vencidos)".
        /// </summary>
        public byte[] ProdutoValidadePdf(IList lista, int dias)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptProdutoValidade.rdlc",
                "DtsProduto", lista,
                ParamsComTitulo("Vencendo em até " + dias + " dias (inclui vencidos)", "Validade de Produtos"));
        }

        /// <summary>
        /// Uses ParamsPadrao, so no TituloRelatorio parameter is sent.
        /// </summary>
        public byte[] VendasPorProdutoPdf(IList lista, DateTime dataInicial, DateTime dataFinal)
        {
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptVendasProduto.rdlc",
                "DtsVendasProduto", lista, ParamsPadrao("Período: " + Periodo(dataInicial, dataFinal)));
        }

        /// <summary>
        /// metrica is appended to the filter exactly as the caller passes it, after a "|"
        /// separator.
        /// </summary>
        public byte[] CurvaAbcProdutoPdf(IList lista, DateTime dataInicial, DateTime dataFinal, string metrica)
        {
            string filtro = "Período: " + Periodo(dataInicial, dataFinal) + "  |  Ordenado por: " + metrica;
            return RenderOficial("AGENTEWHATSAPP.Relatorios.rptCurvaABCProduto.rdlc",
                "DtsCurvaABC", lista, ParamsComTitulo(filtro, "Curva ABC de Produtos - Vendas"));
        }

        // Fluxo de Caixa: 2 datasets.
        public byte[] FluxoCaixaPdf(IList saldoContas, IList fluxoDiario, DateTime dataInicial, DateTime dataFinal)
        {
            // Uses "Data Inicial :" with a space before the colon, and both dates are always
            // shown.
            string filtro = "Data Inicial : " + dataInicial.ToString("dd/MM/yyyy") +
                            " Data Final : " + dataFinal.ToString("dd/MM/yyyy");
            // The account balances and the daily flow fill two separate datasets of one RDLC.
            return RenderMestreDetalhe("AGENTEWHATSAPP.Relatorios.rptRelFluxoCaixa.rdlc",
                "DtsSaldoContas", saldoContas, "DtsFluxoCaixa", fluxoDiario,
                ParamsFluxo(filtro, "Relatório de Fluxo de Caixa"));
        }

        /// <summary>
        /// Sends "Filtro" instead of "Filtro1", which is why it repeats the header fields rather
        /// than reusing ParamsPadrao.
        /// </summary>
        private static ReportParameter[] ParamsFluxo(string filtro, string titulo)
        {
            string nomeEmpresa, endereco, telefone, email, site, caminhoLogo;
            DadosCabecalho(out nomeEmpresa, out endereco, out telefone, out email, out site, out caminhoLogo);
            var p = new List<ReportParameter>();
            p.Add(new ReportParameter("Nome", nomeEmpresa));
            p.Add(new ReportParameter("DataHora", DateTime.Now.ToString("dd/MM/yyyy HH:mm", _ptBR)));
            p.Add(new ReportParameter("Endereco", endereco));
            p.Add(new ReportParameter("Telefone", telefone));
            p.Add(new ReportParameter("Email", email));
            p.Add(new ReportParameter("Site", site));
            p.Add(new ReportParameter("CaminhoLogo", caminhoLogo));
            p.Add(new ReportParameter("Filtro", filtro));
            p.Add(new ReportParameter("TituloRelatorio", titulo));
            return p.ToArray();
        }

        /// <summary>
        /// Returns every ParamsPadrao parameter followed by TituloRelatorio, as a new array.
        /// </summary>
        private static ReportParameter[] ParamsComTitulo(string filtro1, string titulo)
        {
            var lista = new List<ReportParameter>(ParamsPadrao(filtro1));
            lista.Add(new ReportParameter("TituloRelatorio", titulo));
            return lista.ToArray();
        }

        /// <summary>
        /// Each call reads the company data again and stamps the current time, so two reports built
        /// a minute apart show different DataHora values.
        /// </summary>
        private static ReportParameter[] ParamsPadrao(string filtro1)
        {
            string nomeEmpresa, endereco, telefone, email, site, caminhoLogo;
            DadosCabecalho(out nomeEmpresa, out endereco, out telefone, out email, out site, out caminhoLogo);
            var p = new List<ReportParameter>();
            p.Add(new ReportParameter("Nome", nomeEmpresa));
            p.Add(new ReportParameter("DataHora", DateTime.Now.ToString("dd/MM/yyyy HH:mm", _ptBR)));
            p.Add(new ReportParameter("Endereco", endereco));
            p.Add(new ReportParameter("Telefone", telefone));
            p.Add(new ReportParameter("Email", email));
            p.Add(new ReportParameter("Site", site));
            p.Add(new ReportParameter("CaminhoLogo", caminhoLogo));
            p.Add(new ReportParameter("Filtro1", filtro1));
            return p.ToArray();
        }

        /// <summary>
        /// Every output starts as an empty string, and any exception while reading the company data
        /// or the logo is swallowed, so a bad header never stops the report; it just prints blank.
        /// </summary>
        private static void DadosCabecalho(out string nome, out string endereco, out string telefone, out string email, out string site, out string logo)
        {
            nome = ""; endereco = ""; telefone = ""; email = ""; site = ""; logo = "";
            try
            {
                ArrayList d = UTEIS.UteisEmpresa.DadosEmpresa;
                // The entry is indexed up to position 7, so a null list or one with fewer than 8
                // items leaves all text fields empty.
                if (d != null && d.Count >= 8)
                {
                    string fantasia = Str(d[0]);
                    string razao = Str(d[6]);
                    // With trade name "X" and legal name "Y" the result is "X\nY"; if the legal
                    // name is blank or equal to "X", only "X" is used.
                    nome = (string.IsNullOrWhiteSpace(razao) || razao == fantasia) ? fantasia : fantasia + "\n" + razao;
                    endereco = Str(d[1]);
                    telefone = Str(d[2]);
                    // Two entries are joined by a space and trimmed, so if one of them is empty,
                    // no stray space is left.
                    email = (Str(d[3]) + " " + Str(d[7])).Trim();
                    // The labels are always added, so with empty values the result is "CNPJ:
                    // I.E.:" rather than an empty string.
                    site = "CNPJ:" + Str(d[4]) + " I.E.:" + Str(d[5]);
                }
            }
            catch { }
            try
            {
                string l = ConfigRetaguarda.caminhoLogoEmpresa;
                // The logo path is passed on only if that file exists on disk; otherwise
                // CaminhoLogo stays an empty string.
                if (!string.IsNullOrWhiteSpace(l) && File.Exists(l)) logo = l;
            }
            catch { }
        }

        /// <summary>
        /// Turns null into "" so the header fields never carry null into a report parameter.
        /// </summary>
        private static string Str(object o) { return o == null ? "" : o.ToString(); }

        // Relatório mestre/detalhe com 2 datasets (mesma lógica do RenderOficial).
        private static byte[] RenderMestreDetalhe(string recurso, string dataset1, IList lista1, string dataset2, IList lista2, ReportParameter[] parametros)
        {
            byte[] bytes = null; System.Exception erro = null;
            Thread t = new Thread(delegate()
            {
                try
                {
                    LocalReport rep = new LocalReport();
                    rep.EnableExternalImages = true;
                    using (Stream rdlc = Assembly.GetExecutingAssembly().GetManifestResourceStream(recurso))
                    {
                        if (rdlc == null) throw new System.Exception("RDLC embutido não encontrado: " + recurso);
                        rep.LoadReportDefinition(rdlc);
                    }
                    rep.DataSources.Clear();
                    rep.DataSources.Add(new ReportDataSource(dataset1, lista1));
                    rep.DataSources.Add(new ReportDataSource(dataset2, lista2));
                    // A null or empty parameter array skips SetParameters, leaving the RDLC's own
                    // default values in place.
                    if (parametros != null && parametros.Length > 0)
                        rep.SetParameters(parametros);
                    bytes = new ReportEngine().Export(rep, "PDF");
                }
                catch (System.Exception e) { erro = e; }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            t.Join();
            if (erro != null) throw erro;
            return bytes;
        }

        /// <summary>
        /// Shared path for the single-dataset embedded reports: load the resource by name, bind one
        /// list, set the parameters if any, export to PDF, all on an STA thread.
        /// </summary>
        private static byte[] RenderOficial(string recurso, string datasetName, IList lista, ReportParameter[] parametros)
        {
            byte[] bytes = null; System.Exception erro = null;
            Thread t = new Thread(delegate()
            {
                try
                {
                    LocalReport rep = new LocalReport();
                    rep.EnableExternalImages = true;
                    using (Stream rdlc = Assembly.GetExecutingAssembly().GetManifestResourceStream(recurso))
                    {
                        if (rdlc == null) throw new System.Exception("RDLC embutido não encontrado: " + recurso);
                        rep.LoadReportDefinition(rdlc);
                    }
                    rep.DataSources.Clear();
                    rep.DataSources.Add(new ReportDataSource(datasetName, lista));
                    // Same rule as in RenderMestreDetalhe: with no parameters, nothing is set.
                    if (parametros != null && parametros.Length > 0)
                        rep.SetParameters(parametros);
                    bytes = new ReportEngine().Export(rep, "PDF");
                }
                catch (System.Exception e) { erro = e; }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            t.Join();
            if (erro != null) throw erro;
            return bytes;
        }

        /// <summary>
        /// Builds the report definition from the DataTable and column settings at run time instead
        /// of loading an embedded RDLC.
        /// </summary>
        private static byte[] RenderizarPdf(DataTable dados, IList<ColumnConfig> colunas, ReportOptions options, IList<GroupTotal> grandTotals, System.Collections.Generic.IDictionary<string, object> parametros)
        {
            byte[] resultado = null;
            System.Exception erro = null;
            Thread thread = new Thread(delegate ()
            {
                try
                {
                    ReportEngine engine = new ReportEngine();
                    // An empty totals list is passed as null, so an empty list and null are
                    // handled the same way.
                    string rdlc = engine.GenerateRdlc(dados, colunas, null, options, null, false, grandTotals != null && grandTotals.Count > 0 ? grandTotals : null);
                    // "Data" is the dataset name, and it matches the DataTable name set by
                    // ContasAnaliticoPdf and RankingPdf.
                    LocalReport report = engine.BuildLocalReport(rdlc, dados, "Data", parametros);
                    resultado = engine.Export(report, "PDF");
                }
                catch (System.Exception ex)
                {
                    erro = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            thread.Join();
            // The exception from the worker thread is thrown again here, so callers see it just as
            // they would if rendering ran on their own thread.
            if (erro != null) throw erro;
            return resultado;
        }
    }
}
