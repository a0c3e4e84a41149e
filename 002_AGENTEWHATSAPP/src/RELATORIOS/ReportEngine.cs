using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Reporting.WinForms;

namespace RELATORIOS
{
    /// <summary>
    /// Monta um RDLC a partir de um DataTable (cabeçalho da empresa, título, filtro, tabela das colunas
    /// e linha de totais), carrega no LocalReport e exporta.
    /// </summary>
    public class ReportEngine
    {
        #region Atributos
        private static readonly XNamespace ns = "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition";
        private static readonly XNamespace rd = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner";

        /// <summary>Parâmetros do cabeçalho declarados em todo relatório gerado.</summary>
        private static readonly string[] parametrosCabecalho = { "Nome", "Endereco", "Telefone", "Email", "Site", "CaminhoLogo", "DataHora", "Filtro1" };
        #endregion

        /// <summary>
        /// Gera o RDLC. O DataSet leva o nome do DataTable. Agrupamentos, campos calculados e a quebra
        /// por grupo não são usados pelos chamadores atuais (chegam null/false).
        /// </summary>
        public string GenerateRdlc(DataTable dados, IList<ColumnConfig> colunas, IList<GroupInfo> grupos, ReportOptions options, IList<FunctionField> funcoes, bool quebraPorGrupo, IList<GroupTotal> totais)
        {
            double largura = colunas.Sum(c => c.WidthCm);
            string w = Cm(largura);
            var itens = new List<XElement>
            {
                Caixa("Nome", "=Parameters!Nome.Value", null, TextAlign.Left, true, 11, 0, 0, largura - 6, 1),
                Caixa("DataHora", "=Parameters!DataHora.Value", null, TextAlign.Right, false, 8, 0, largura - 6, 6, 0.5),
                Caixa("Endereco", "=Parameters!Endereco.Value", null, TextAlign.Left, false, 8, 1, 0, largura, 0.45),
                Caixa("Telefone", "=Parameters!Telefone.Value", null, TextAlign.Left, false, 8, 1.45, 0, largura, 0.45),
                Caixa("Email", "=Parameters!Email.Value", null, TextAlign.Left, false, 8, 1.9, 0, largura, 0.45),
                Caixa("Site", "=Parameters!Site.Value", null, TextAlign.Left, false, 8, 2.35, 0, largura, 0.45),
                Caixa("Filtro1", "=Parameters!Filtro1.Value", null, TextAlign.Left, false, 9, 3.6, 0, largura, 0.5)
            };
            if (options.ShowTitleOnPage)
                itens.Add(Caixa("Titulo", options.Title, null, TextAlign.Center, true, 12, 2.9, 0, largura, 0.7));

            var cabecalho = colunas.Select(c => Caixa("Cab" + c.Name, c.Header, null, c.Align, true, 9, -1, 0, 0, 0));
            var detalhe = colunas.Select(c => Caixa(c.Name, "=Fields!" + c.Name + ".Value", c.Format, c.Align, false, 9, -1, 0, 0, 0));
            var linhas = new List<XElement> { Linha(cabecalho), Linha(detalhe) };
            var membros = new List<XElement> { new XElement(ns + "TablixMember", new XElement(ns + "KeepWithGroup", "After")), new XElement(ns + "TablixMember", new XElement(ns + "Group", new XAttribute("Name", "Detalhes"))) };
            if (totais != null)
            {
                linhas.Add(Linha(colunas.Select((c, i) =>
                {
                    GroupTotal t = totais.FirstOrDefault(x => x.FieldName == c.Name);
                    if (t != null) return Caixa("Tot" + c.Name, "=" + Funcao(t.Funcao) + "(Fields!" + c.Name + ".Value)", t.Format, t.Align, true, 9, -1, 0, 0, 0);
                    return Caixa("Tot" + c.Name, i == 0 ? totais[0].Label : null, null, TextAlign.Left, true, 9, -1, 0, 0, 0);
                })));
                membros.Add(new XElement(ns + "TablixMember", new XElement(ns + "KeepWithGroup", "Before")));
            }
            itens.Add(new XElement(ns + "Tablix", new XAttribute("Name", "Tabela"),
                new XElement(ns + "TablixBody",
                    new XElement(ns + "TablixColumns", colunas.Select(c => new XElement(ns + "TablixColumn", new XElement(ns + "Width", Cm(c.WidthCm))))),
                    new XElement(ns + "TablixRows", linhas)),
                new XElement(ns + "TablixColumnHierarchy", new XElement(ns + "TablixMembers", colunas.Select(c => new XElement(ns + "TablixMember")))),
                new XElement(ns + "TablixRowHierarchy", new XElement(ns + "TablixMembers", membros)),
                new XElement(ns + "DataSetName", dados.TableName),
                new XElement(ns + "Top", "4.3cm"), new XElement(ns + "Left", "0cm"), new XElement(ns + "Height", Cm(0.6 * linhas.Count)), new XElement(ns + "Width", w)));

            var rdl = new XElement(ns + "Report", new XAttribute(XNamespace.Xmlns + "rd", rd.NamespaceName),
                new XElement(ns + "Author", options.Author),
                new XElement(ns + "DataSources", new XElement(ns + "DataSource", new XAttribute("Name", "DS"),
                    new XElement(ns + "ConnectionProperties", new XElement(ns + "DataProvider", "System.Data.DataSet"), new XElement(ns + "ConnectString", "/* Local Connection */")))),
                new XElement(ns + "DataSets", new XElement(ns + "DataSet", new XAttribute("Name", dados.TableName),
                    new XElement(ns + "Query", new XElement(ns + "DataSourceName", "DS"), new XElement(ns + "CommandText", "/* Local Query */")),
                    new XElement(ns + "Fields", dados.Columns.Cast<DataColumn>().Select(c => new XElement(ns + "Field", new XAttribute("Name", c.ColumnName),
                        new XElement(ns + "DataField", c.ColumnName), new XElement(rd + "TypeName", c.DataType.FullName)))))),
                new XElement(ns + "ReportSections", new XElement(ns + "ReportSection",
                    new XElement(ns + "Body", new XElement(ns + "ReportItems", itens), new XElement(ns + "Height", Cm(4.3 + 0.6 * linhas.Count))),
                    new XElement(ns + "Width", w),
                    new XElement(ns + "Page", new XElement(ns + "PageHeight", options.PageHeightCm), new XElement(ns + "PageWidth", options.PageWidthCm),
                        new XElement(ns + "LeftMargin", options.MarginLeftCm), new XElement(ns + "RightMargin", options.MarginRightCm),
                        new XElement(ns + "TopMargin", options.MarginTopCm), new XElement(ns + "BottomMargin", options.MarginBottomCm)))),
                new XElement(ns + "ReportParameters", parametrosCabecalho.Select(p => new XElement(ns + "ReportParameter", new XAttribute("Name", p),
                    new XElement(ns + "DataType", "String"), new XElement(ns + "Nullable", "true"), new XElement(ns + "AllowBlank", "true")))),
                new XElement(ns + "Language", "pt-BR"));
            return new XDocument(new XDeclaration("1.0", "utf-8", null), rdl).ToString();
        }

        /// <summary>
        /// Carrega o RDLC gerado, liga o DataTable ao DataSet de nome dataSetName e define os parâmetros.
        /// </summary>
        public LocalReport BuildLocalReport(string rdlc, DataTable dados, string dataSetName, IDictionary<string, object> parametros)
        {
            LocalReport report = new LocalReport();
            report.EnableExternalImages = true;
            report.LoadReportDefinition(new StringReader(rdlc));
            report.DataSources.Clear();
            report.DataSources.Add(new ReportDataSource(dataSetName, dados));
            if (parametros != null && parametros.Count > 0)
                report.SetParameters(parametros.Select(p => new ReportParameter(p.Key, p.Value == null ? null : Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
            return report;
        }

        public byte[] Export(LocalReport report, string formato)
        {
            return report.Render(formato);
        }

        private static string Funcao(string funcao)
        {
            switch ((funcao ?? "SUM").ToUpperInvariant())
            {
                case "COUNT": return "Count";
                case "AVG": return "Avg";
                case "MIN": return "Min";
                case "MAX": return "Max";
                default: return "Sum";
            }
        }

        private static string Cm(double v) { return v.ToString("0.###", CultureInfo.InvariantCulture) + "cm"; }

        private static XElement Linha(IEnumerable<XElement> caixas)
        {
            return new XElement(ns + "TablixRow", new XElement(ns + "Height", "0.6cm"),
                new XElement(ns + "TablixCells", caixas.Select(c => new XElement(ns + "TablixCell", new XElement(ns + "CellContents", c)))));
        }

        /// <summary>Textbox RDLC; top &lt; 0 = célula de tabela (sem posição).</summary>
        private static XElement Caixa(string nome, string valor, string formato, TextAlign alinhamento, bool negrito, double fonte, double top, double left, double width, double height)
        {
            var estilo = new XElement(ns + "Style", new XElement(ns + "FontSize", fonte.ToString(CultureInfo.InvariantCulture) + "pt"));
            if (negrito) estilo.Add(new XElement(ns + "FontWeight", "Bold"));
            if (!string.IsNullOrEmpty(formato)) estilo.Add(new XElement(ns + "Format", formato));
            var caixa = new XElement(ns + "Textbox", new XAttribute("Name", nome), new XElement(ns + "CanGrow", "true"),
                new XElement(ns + "Paragraphs", new XElement(ns + "Paragraph",
                    new XElement(ns + "TextRuns", new XElement(ns + "TextRun", new XElement(ns + "Value", valor ?? ""), estilo)),
                    new XElement(ns + "Style", new XElement(ns + "TextAlign", alinhamento.ToString())))));
            if (top >= 0)
                caixa.Add(new XElement(ns + "Top", Cm(top)), new XElement(ns + "Left", Cm(left)), new XElement(ns + "Height", Cm(height)), new XElement(ns + "Width", Cm(width)));
            return caixa;
        }
    }
}
