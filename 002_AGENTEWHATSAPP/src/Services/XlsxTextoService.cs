/*
 * Turns the bytes of an xlsx file into plain text for the AI context by opening the zip package,
 * loading the shared string table and rendering the first worksheet row by row with " | " between
 * cells. Output is capped by row count and by character count. Every outcome, failures included,
 * comes back as a string wrapped in a bracketed header that carries the file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace AGENTEWHATSAPP.Services
{
    public static class XlsxTextoService
    {
        // Limite de segurança: evita explodir o contexto da IA com planilhas enormes.
        private const int MAX_CHARS = 30000;
        private const int MAX_LINHAS = 500;

        public static string ExtrairTexto(byte[] bytes, string nomeArquivo)
        {
            // Any exception is caught, including for null or non-zip bytes, so callers get a
            // message string and never an exception.
            try
            {
                using (var ms = new MemoryStream(bytes))
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Read))
                {
                    // Strings compartilhadas: grande parte do texto de uma planilha fica aqui.
                    var sharedStrings = LerSharedStrings(zip);

                    // Pegamos a primeira aba disponível (sheet1, sheet2, ...).
                    var sheet = zip.Entries
                        .Where(en => en.FullName.StartsWith("xl/worksheets/") && en.FullName.EndsWith(".xml"))
                        .OrderBy(en => en.FullName, StringComparer.OrdinalIgnoreCase)
                        .FirstOrDefault();

                    if (sheet == null) return $"[Planilha \"{nomeArquivo}\" sem abas legíveis.]";

                    var texto = LerPlanilha(sheet, sharedStrings);
                    return $"[Conteúdo da planilha \"{nomeArquivo}\" (1ª aba)]:\n{texto}";
                }
            }
            catch (Exception ex)
            {
                return $"[Não foi possível ler a planilha \"{nomeArquivo}\": {ex.Message}]";
            }
        }

        private static List<string> LerSharedStrings(ZipArchive zip)
        {
            var lista = new List<string>();
            var entrada = zip.GetEntry("xl/sharedStrings.xml");
            if (entrada == null) return lista;

            using (var stream = entrada.Open())
            {
                var doc = XDocument.Load(stream);
                // Elements are matched by local name, so the spreadsheet namespace does not need
                // to be declared. The list position of each <si> is the index that "s" cells refer
                // to.
                foreach (var si in doc.Root.Elements().Where(e => e.Name.LocalName == "si"))
                {
                    var sb = new StringBuilder();
                    // Cada <si> pode conter vários <t> (runs) que precisam ser concatenados.
                    foreach (var t in si.Descendants().Where(e => e.Name.LocalName == "t"))
                        sb.Append(t.Value);

                    lista.Add(sb.ToString());
                }
            }
            return lista;
        }

        /// <summary>
        /// Reads the &lt;row&gt; elements under sheetData in order. Only cells that exist in the
        /// XML are listed, and inner empty values are kept as empty strings between separators.
        /// </summary>
        private static string LerPlanilha(ZipArchiveEntry sheet, List<string> sharedStrings)
        {
            var sb = new StringBuilder();
            int linhasLidas = 0;

            using (var stream = sheet.Open())
            {
                var doc = XDocument.Load(stream);
                var sheetData = doc.Descendants().FirstOrDefault(e => e.Name.LocalName == "sheetData");
                if (sheetData == null) return "(planilha vazia)";

                foreach (var row in sheetData.Elements().Where(e => e.Name.LocalName == "row"))
                {
                    var valores = new List<string>();
                    foreach (var cell in row.Elements().Where(e => e.Name.LocalName == "c"))
                    {
                        valores.Add(ValorCelula(cell, sharedStrings));
                    }
                    // Remove colunas vazias no final da linha (padding à direita).
                    while (valores.Count > 0 && string.IsNullOrEmpty(valores[valores.Count - 1]))
                        valores.RemoveAt(valores.Count - 1);

                    // A row whose cells are all empty still adds an empty line.
                    sb.AppendLine(string.Join(" | ", valores));

                    // Both limits are checked after the row is appended. The 500th row is
                    // therefore included before the marker, and the text can pass MAX_CHARS by up
                    // to one row.
                    linhasLidas++;
                    if (linhasLidas >= MAX_LINHAS) { sb.AppendLine($"[...planilha truncada em {MAX_LINHAS} linhas...]"); break; }
                    if (sb.Length > MAX_CHARS) { sb.AppendLine("[...conteúdo truncado...]"); break; }
                }
            }
            return sb.ToString();
        }

        private static string ValorCelula(XElement c, List<string> sharedStrings)
        {
            // The t attribute selects how the cell is read, and a cell without it is read directly
            // from <v>.
            var tipo = (string)c.Attribute("t");
            var v = c.Elements().FirstOrDefault(e => e.Name.LocalName == "v");

            // inlineStr: texto embutido direto na célula, sem passar por sharedStrings.
            if (tipo == "inlineStr")
            {
                var inline = c.Elements().FirstOrDefault(e => e.Name.LocalName == "is");
                if (inline != null)
                {
                    var sb = new StringBuilder();
                    foreach (var t in inline.Descendants().Where(e => e.Name.LocalName == "t"))
                        sb.Append(t.Value);
                    return sb.ToString();
                }
                return "";
            }

            if (v == null) return "";

            // s = índice em sharedStrings; qualquer outro tipo (n, str, b...) = valor direto.
            if (tipo == "s")
            {
                int idx;
                // A non-numeric or out-of-range index gives an empty cell and does not throw.
                if (int.TryParse(v.Value, out idx) && idx >= 0 && idx < sharedStrings.Count)
                    return sharedStrings[idx];
                return "";
            }

            // The raw <v> text is returned without formatting, so numbers and dates appear as
            // stored.
            return v.Value;
        }
    }
}
