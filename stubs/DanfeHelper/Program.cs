// Stand-in for the DANFE helper program that the WhatsApp agent runs (Config/Danfe/helper_path):
// reads the authorised invoice (nf_saida, status_sefaz 100/150) and its items from the database and
// writes a one-page PDF of it. Arguments: --conn --acbr --empresa --modelo --numero --serie --saida.
// Exit 0 with the PDF written; otherwise exit 2 printing "nao_encontrada" or exit 1 printing "erro ...".
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

static class Program
{
    static int Main(string[] args)
    {
        var a = new Dictionary<string, string>();
        for (int i = 0; i + 1 < args.Length; i += 2) a[args[i].TrimStart('-')] = args[i + 1];
        try
        {
            var pt = new CultureInfo("pt-BR");
            using (var cn = new SqlConnection(a["conn"]))
            {
                cn.Open();
                var cmd = new SqlCommand("SELECT S.nf_saida_id, S.numero_nota, S.serie, S.modelo, S.data_emissao, S.chavenfe, S.protocolo_sefaz, S.valor_produtos, S.valor_desconto, S.valor_nf, P.nome_pessoa, S.cpfcnpj, E.razao_social, E.cnpj" +
                    " FROM nf_saida S LEFT JOIN pessoa P ON P.pessoa_id = S.pessoa_id LEFT JOIN empresa E ON E.empresa_id = S.empresa_id" +
                    " WHERE S.empresa_id = @empresa AND S.numero_nota = @numero AND S.serie = @serie AND S.modelo = @modelo AND S.status_sefaz IN (100, 150)", cn);
                cmd.Parameters.Add("@empresa", SqlDbType.Int).Value = int.Parse(a["empresa"]);
                cmd.Parameters.Add("@numero", SqlDbType.Int).Value = int.Parse(a["numero"]);
                cmd.Parameters.Add("@serie", SqlDbType.VarChar).Value = a["serie"];
                cmd.Parameters.Add("@modelo", SqlDbType.VarChar).Value = a["modelo"];
                var cab = new List<string>(); int id; decimal total;
                using (var r = cmd.ExecuteReader())
                {
                    if (!r.Read()) { Console.WriteLine("nao_encontrada"); return 2; }
                    id = r.GetInt32(0); total = r.IsDBNull(9) ? 0 : r.GetDecimal(9);
                    cab.Add((a["modelo"] == "65" ? "DANFE NFC-e" : "DANFE") + " - Nº " + r.GetValue(1) + " Série " + r.GetValue(2) + " Modelo " + r.GetValue(3));
                    cab.Add("Emitente: " + r.GetValue(12) + "  CNPJ: " + r.GetValue(13));
                    cab.Add("Emissão: " + (r.IsDBNull(4) ? "" : r.GetDateTime(4).ToString("dd/MM/yyyy HH:mm")));
                    cab.Add("Chave de acesso: " + r.GetValue(5));
                    cab.Add("Protocolo: " + r.GetValue(6));
                    cab.Add("Destinatário: " + r.GetValue(10) + "  " + r.GetValue(11));
                }
                var itens = new List<string[]>();
                cmd = new SqlCommand("SELECT P.nome_produto, I.quantidade, I.preco_venda, I.valor_total FROM nf_saida_itens I LEFT JOIN produto P ON P.produto_id = I.produto_id WHERE I.nf_saida_id = @id", cn);
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = id;
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        itens.Add(new[] { Convert.ToString(r.GetValue(0)), r.GetDecimal(1).ToString("N3", pt), r.GetDecimal(2).ToString("N2", pt), r.GetDecimal(3).ToString("N2", pt) });

                GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
                var doc = new PdfDocument();
                doc.Options.CompressContentStreams = false;
                var g = XGraphics.FromPdfPage(doc.AddPage());
                var opt = new XPdfFontOptions(PdfFontEncoding.WinAnsi);
                var f = new XFont("Arial", 9, XFontStyleEx.Regular, opt);
                double y = 40;
                g.DrawString(cab[0], new XFont("Arial", 13, XFontStyleEx.Bold, opt), XBrushes.Black, 40, y += 10);
                foreach (string linha in cab.GetRange(1, cab.Count - 1)) g.DrawString(linha, f, XBrushes.Black, 40, y += 16);
                y += 14;
                double[] xs = { 40, 330, 410, 490 };
                string[] tit = { "Produto", "Qtd", "Unitário", "Total" };
                for (int c = 0; c < 4; c++) g.DrawString(tit[c], new XFont("Arial", 9, XFontStyleEx.Bold, opt), XBrushes.Black, xs[c], y);
                foreach (string[] it in itens) { y += 14; for (int c = 0; c < 4; c++) g.DrawString(it[c], f, XBrushes.Black, xs[c], y); }
                g.DrawString("Valor total da nota: " + total.ToString("N2", pt), new XFont("Arial", 10, XFontStyleEx.Bold, opt), XBrushes.Black, 40, y += 24);
                doc.Save(a["saida"]);
            }
            return 0;
        }
        catch (Exception ex)
        {
            Console.WriteLine("erro " + ex.Message);
            return 1;
        }
    }
}
