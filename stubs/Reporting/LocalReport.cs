// Stand-in for Microsoft.Reporting.WinForms (ReportViewer's LocalReport, Windows-only and not served):
// reads the RDLC, fills its text boxes and tables with the parameters and the rows of the data sources
// and lays them out as a PDF through PDFsharp. Only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Microsoft.Reporting.WinForms
{
    public class ReportParameter
    {
        public ReportParameter(string name, string value) { Name = name; Values.Add(value); }
        public string Name { get; set; }
        public StringCollection Values { get; } = new StringCollection();
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value) { Name = name; Value = value; }
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource> { }

    public class LocalReport
    {
        static LocalReport() { if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver(); }

        private XDocument _def;
        private readonly Dictionary<string, string> _par = new Dictionary<string, string>();
        private CultureInfo _cult;
        private PdfDocument _doc;
        private XGraphics _g;
        private double _ph, _mt, _mb;

        public bool EnableExternalImages { get; set; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        public void LoadReportDefinition(Stream s) { _def = XDocument.Load(s); }
        public void LoadReportDefinition(TextReader r) { _def = XDocument.Load(r); }

        public void SetParameters(ReportParameter p) { SetParameters(new[] { p }); }

        public void SetParameters(IEnumerable<ReportParameter> ps)
        {
            foreach (ReportParameter p in ps)
            {
                if (!Ds(_def.Root, "ReportParameter").Any(e => (string)e.Attribute("Name") == p.Name))
                    throw new InvalidOperationException("An attempt was made to set a report parameter '" + p.Name + "' that is not defined in this report.");
                _par[p.Name] = p.Values.Count > 0 ? p.Values[0] : null;
            }
        }

        public byte[] Render(string format)
        {
            // The real LocalReport also renders formats such as Excel, Word and Image; this stub
            // accepts only PDF.
            if (format != "PDF") throw new NotSupportedException("Formato não suportado pelo stand-in: " + format);
            string lang = V(D(_def.Root, "Language"));
            // A missing Language, or one given as an expression, falls back to pt-BR here, whereas
            // the real renderer evaluates Language expressions.
            _cult = new CultureInfo(lang == null || lang.StartsWith("=") ? "pt-BR" : lang);
            XElement pg = D(_def.Root, "Page");
            double pw = Pt(V(C(pg, "PageWidth")) ?? "21cm"), ml = Pt(V(C(pg, "LeftMargin")) ?? "1cm");
            _ph = Pt(V(C(pg, "PageHeight")) ?? "29.7cm"); _mt = Pt(V(C(pg, "TopMargin")) ?? "1cm"); _mb = Pt(V(C(pg, "BottomMargin")) ?? "1cm");
            _doc = new PdfDocument();
            _doc.Options.CompressContentStreams = false;
            NovaPagina(pw);
            double delta = _mt;
            // Only Textbox and Tablix items of the Body are drawn, in order of Top, and each later
            // item moves down by however much a table grew; the real renderer also draws page
            // headers, footers, images, lines and rectangles.
            foreach (XElement it in C(D(_def.Root, "Body"), "ReportItems").Elements().OrderBy(e => Pt(V(C(e, "Top")))))
            {
                double x = ml + Pt(V(C(it, "Left"))), y = Pt(V(C(it, "Top"))) + delta;
                if (it.Name.LocalName == "Textbox")
                    Texto(it, x, y, Pt(V(C(it, "Width"))), null, null);
                else if (it.Name.LocalName == "Tablix")
                    delta = Tabela(it, x, y, pw) - Pt(V(C(it, "Top"))) - Pt(V(C(it, "Height")));
            }
            using (var ms = new MemoryStream()) { _doc.Save(ms, false); return ms.ToArray(); }
        }

        private void NovaPagina(double pw)
        {
            PdfPage p = _doc.AddPage();
            p.Width = XUnit.FromPoint(pw); p.Height = XUnit.FromPoint(_ph);
            if (_g != null) _g.Dispose();
            _g = XGraphics.FromPdfPage(p);
        }

        // Lays out the table: header and total rows once, the detail row once per data row; returns where it ends.
        private double Tabela(XElement tb, double x, double y, double pw)
        {
            List<double> larg = Ds(tb, "TablixColumn").Select(c => Pt(V(C(c, "Width")))).ToList();
            List<XElement> linhas = Ds(tb, "TablixRow").ToList();
            List<XElement> membros = Ds(C(tb, "TablixRowHierarchy"), "TablixMember").Where(m => C(m, "TablixMembers") == null).ToList();
            string ds = V(C(tb, "DataSetName"));
            List<object> dados = Linhas(ds);
            // A row whose leaf member has any Group counts as a detail row with one line per data
            // row, and the group expressions are never evaluated, unlike the real Tablix, which
            // groups by them.
            Func<int, bool> det = i => i < membros.Count && C(membros[i], "Group") != null;
            // Rows before the first detail row are repeated on each new page, whereas the real
            // Tablix repeats them only when RepeatOnNewPage is set.
            List<int> cabec = Enumerable.Range(0, linhas.Count).TakeWhile(i => !det(i)).ToList();
            for (int i = 0; i < linhas.Count; i++)
            {
                foreach (object r in det(i) ? dados : new List<object> { null })
                {
                    double h = Pt(V(C(linhas[i], "Height")));
                    if (y + h > _ph - _mb)
                    {
                        NovaPagina(pw); y = _mt;
                        foreach (int c in cabec) y = Linha(linhas[c], larg, x, y, null, ds, false);
                    }
                    y = Linha(linhas[i], larg, x, y, r, ds, det(i));
                }
            }
            return y;
        }

        private double Linha(XElement linha, List<double> larg, double x, double y, object r, string ds, bool det)
        {
            double h = Pt(V(C(linha, "Height"))), xx = x, alt = h;
            int j = 0;
            foreach (XElement cel in Ds(linha, "TablixCell"))
            {
                if (j >= larg.Count) break;
                XElement t = D(cel, "Textbox");
                if (t != null) alt = Math.Max(alt, Texto(t, xx, y, larg[j], r, ds));
                xx += larg[j++];
            }
            if (!det) _g.DrawLine(XPens.Gray, x, y + alt, x + larg.Sum(), y + alt);
            return y + alt;
        }

        // Draws a text box (one line per '\n', cut to its width); returns its height.
        private double Texto(XElement tb, double x, double y, double w, object r, string ds)
        {
            string fs = V(D(tb, "FontSize"));
            // The font family is always Arial and only a Bold weight is read, whatever else the
            // report sets.
            var fonte = new XFont("Arial", fs == null ? 9 : double.Parse(fs.Replace("pt", ""), CultureInfo.InvariantCulture),
                V(D(tb, "FontWeight")) == "Bold" ? XFontStyleEx.Bold : XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi));
            string al = V(D(tb, "TextAlign"));
            XStringFormat sf = al == "Right" ? XStringFormats.TopRight : al == "Center" ? XStringFormats.TopCenter : XStringFormats.TopLeft;
            string[] partes = Formata(Avalia(V(D(tb, "Value")), r, ds), V(D(tb, "Format"))).Split('\n');
            double lh = fonte.GetHeight() * 1.1;
            for (int i = 0; i < partes.Length; i++)
            {
                string s = partes[i].TrimEnd('\r');
                while (s.Length > 1 && _g.MeasureString(s, fonte).Width > w - 4) s = s.Substring(0, s.Length - 1);
                _g.DrawString(s, fonte, XBrushes.Black, new XRect(x + 2, y + 1 + i * lh, w - 4, lh), sf);
            }
            return partes.Length * lh + 2;
        }

        private string Formata(object v, string fmt)
        {
            if (v == null || v is DBNull) return "";
            if (!string.IsNullOrEmpty(fmt) && v is IFormattable f) return f.ToString(fmt, _cult);
            return Convert.ToString(v, _cult);
        }

        // Expressions: literals, Parameters!X.Value, Fields!X.Value, Sum/Count/Avg/Min/Max/First/Last(Fields!X.Value[, "DataSet"]), joined by &.
        private object Avalia(string ex, object r, string ds)
        {
            if (ex == null || !ex.StartsWith("=")) return ex;
            List<string> termos = Regex.Matches(ex.Substring(1), "(\"(?:[^\"]|\"\")*\"|[^&\"])+").Cast<Match>().Select(m => m.Value.Trim()).ToList();
            if (termos.Count == 1) return Termo(termos[0], r, ds);
            return string.Concat(termos.Select(t => Convert.ToString(Termo(t, r, ds), _cult)));
        }

        private object Termo(string t, object r, string ds)
        {
            Match m;
            if (t.StartsWith("\"")) return t.Substring(1, t.Length - 2).Replace("\"\"", "\"");
            if ((m = Regex.Match(t, "^Parameters!(\\w+)\\.Value$")).Success)
                return _par.TryGetValue(m.Groups[1].Value, out string p) ? p : null;
            if ((m = Regex.Match(t, "^Fields!(\\w+)\\.Value$")).Success) return Campo(r, m.Groups[1].Value, ds);
            if ((m = Regex.Match(t, "^(\\w+)\\(Fields!(\\w+)\\.Value(?:\\s*,\\s*\"(\\w+)\")?\\)$")).Success)
            {
                string dsa = m.Groups[3].Success ? m.Groups[3].Value : ds;
                List<object> vs = Linhas(dsa).Select(x => Campo(x, m.Groups[2].Value, dsa)).Where(x => x != null && !(x is DBNull)).ToList();
                switch (m.Groups[1].Value.ToLowerInvariant())
                {
                    case "sum": return vs.Sum(x => Convert.ToDecimal(x));
                    case "avg": return vs.Count == 0 ? 0m : vs.Average(x => Convert.ToDecimal(x));
                    case "count": return vs.Count;
                    case "min": return vs.Min();
                    case "max": return vs.Max();
                    case "first": return vs.FirstOrDefault();
                    case "last": return vs.LastOrDefault();
                }
            }
            if (t == "Globals!ExecutionTime") return DateTime.Now;
            if (t == "Globals!PageNumber") return _doc.PageCount;
            // Only the expression forms above are understood and anything else throws here, while
            // the real engine evaluates full Visual Basic expressions.
            throw new NotSupportedException("Expressão não suportada pelo stand-in: " + t);
        }

        private List<object> Linhas(string ds)
        {
            ReportDataSource fonte = DataSources.FirstOrDefault(d => d.Name == ds);
            if (fonte == null) throw new InvalidOperationException("A data source instance has not been supplied for the data source '" + ds + "'.");
            if (fonte.Value is DataTable dt) return dt.Rows.Cast<object>().ToList();
            return fonte.Value == null ? new List<object>() : ((IEnumerable)fonte.Value).Cast<object>().ToList();
        }

        private object Campo(object r, string campo, string ds)
        {
            if (r == null) return null;
            XElement f = Ds(_def.Root, "DataSet").Where(e => (string)e.Attribute("Name") == ds)
                .SelectMany(e => Ds(e, "Field")).FirstOrDefault(e => (string)e.Attribute("Name") == campo);
            string nome = V(C(f, "DataField")) ?? campo;
            if (r is DataRow dr) return dr.Table.Columns.Contains(nome) ? dr[nome] : null;
            var pi = r.GetType().GetProperty(nome);
            if (pi != null) return pi.GetValue(r, null);
            var fi = r.GetType().GetField(nome);
            return fi != null ? fi.GetValue(r) : null;
        }

        private static IEnumerable<XElement> Ds(XElement e, string n) { return e == null ? Enumerable.Empty<XElement>() : e.Descendants().Where(d => d.Name.LocalName == n); }
        private static XElement D(XElement e, string n) { return Ds(e, n).FirstOrDefault(); }
        private static XElement C(XElement e, string n) { return e == null ? null : e.Elements().FirstOrDefault(d => d.Name.LocalName == n); }
        private static string V(XElement e) { return e == null ? null : e.Value; }

        private static double Pt(string s)
        {
            if (string.IsNullOrEmpty(s)) return 0;
            Match m = Regex.Match(s.Trim(), "^([0-9.]+)\\s*(cm|mm|in|pt)?$");
            double v = double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            switch (m.Groups[2].Value) { case "mm": return v * 72 / 25.4; case "in": return v * 72; case "pt": return v; default: return v * 72 / 2.54; }
        }
    }
}
