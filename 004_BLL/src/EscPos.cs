using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BLL
{
    public enum EscAlign { Left = 0, Center = 1, Right = 2 }

    public enum EscFontSize { Normal = 0x00, Large = 0x11 }

    public enum EscFontStyle { Normal = 0, Bold = 1 }

    /// <summary>
    /// One printed line; a line without style takes the style set on the builder.
    /// </summary>
    public class EscPosLine
    {
        #region Atributos
        public string Texto { get; set; }
        public EscAlign Alinhamento { get; set; }
        public EscFontSize Tamanho { get; set; }
        public EscFontStyle? Estilo { get; set; }
        #endregion

        public EscPosLine(string texto, EscAlign alinhamento, EscFontSize tamanho = EscFontSize.Normal, EscFontStyle? estilo = null)
        {
            Texto = texto ?? "";
            Alinhamento = alinhamento;
            Tamanho = tamanho;
            Estilo = estilo;
        }
    }

    /// <summary>
    /// Builds the bytes of an ESC/POS print job (ESC @, ESC a, GS !, ESC E, LF, GS V).
    /// </summary>
    public class EscPosBuilder
    {
        private const byte ESC = 0x1B, GS = 0x1D, LF = 0x0A;
        private static readonly Encoding Codificacao = Encoding.GetEncoding(28591);
        private readonly MemoryStream _buffer = new MemoryStream();
        private EscFontStyle _estilo = EscFontStyle.Normal;

        public int LineWidth { get; private set; } = 48;

        public EscPosBuilder Init()
        {
            Bytes(ESC, (byte)'@', ESC, (byte)'t', 16);
            _estilo = EscFontStyle.Normal;
            return this;
        }

        public EscPosBuilder SetLineWidth(int largura)
        {
            LineWidth = largura;
            return this;
        }

        public EscPosBuilder SetStyle(EscFontStyle estilo)
        {
            _estilo = estilo;
            Bytes(ESC, (byte)'E', (byte)estilo);
            return this;
        }

        public EscPosBuilder AddLine(EscPosLine linha)
        {
            EscFontStyle estilo = linha.Estilo ?? _estilo;
            Bytes(ESC, (byte)'a', (byte)linha.Alinhamento, GS, (byte)'!', (byte)linha.Tamanho, ESC, (byte)'E', (byte)estilo);
            Texto(linha.Texto);
            Bytes(LF);
            // volta ao tamanho normal e ao estilo do builder para as próximas linhas
            Bytes(ESC, (byte)'a', 0, GS, (byte)'!', 0, ESC, (byte)'E', (byte)_estilo);
            return this;
        }

        public EscPosBuilder AddEmpty(int linhas)
        {
            for (int i = 0; i < linhas; i++)
                Bytes(LF);
            return this;
        }

        /// <summary>
        /// Prints one line of columns; the widths are proportions of the given line width.
        /// </summary>
        public EscPosBuilder AddColumnsRelative(List<string> colunas, List<EscAlign> alinhamentos, List<int> larguras, int larguraLinha)
        {
            int soma = 0;
            foreach (int l in larguras) soma += l;
            StringBuilder sb = new StringBuilder();
            int usado = 0;
            for (int i = 0; i < colunas.Count; i++)
            {
                int largura = i == colunas.Count - 1 ? larguraLinha - usado : larguras[i] * larguraLinha / soma;
                usado += largura;
                string texto = colunas[i] ?? "";
                if (texto.Length > largura) texto = texto.Substring(0, largura);
                if (alinhamentos[i] == EscAlign.Right) texto = texto.PadLeft(largura);
                else if (alinhamentos[i] == EscAlign.Center) texto = texto.PadLeft((largura + texto.Length) / 2).PadRight(largura);
                else texto = texto.PadRight(largura);
                sb.Append(texto);
            }
            return AddLine(new EscPosLine(sb.ToString(), EscAlign.Left));
        }

        /// <summary>
        /// Paper cut: full (GS V 0) or partial (GS V 1).
        /// </summary>
        public EscPosBuilder Cut(bool parcial)
        {
            Bytes(GS, (byte)'V', (byte)(parcial ? 1 : 0));
            return this;
        }

        public byte[] Build()
        {
            return _buffer.ToArray();
        }

        private void Texto(string texto)
        {
            byte[] b = Codificacao.GetBytes(texto);
            _buffer.Write(b, 0, b.Length);
        }

        private void Bytes(params byte[] b)
        {
            _buffer.Write(b, 0, b.Length);
        }
    }

    /// <summary>
    /// Sends raw bytes to a printer port or spool file (LPT1, COM1, \\server\printer, /dev/usb/lp0 or a plain file).
    /// </summary>
    public static class RawPrinter
    {
        public static void Send(string porta, byte[] dados)
        {
            using (FileStream fs = new FileStream(porta, FileMode.OpenOrCreate, FileAccess.Write))
            {
                if (fs.CanSeek)
                    fs.Seek(0, SeekOrigin.End);
                fs.Write(dados, 0, dados.Length);
            }
        }
    }

    /// <summary>
    /// One item of a kitchen slip: printer, menu item, quantity, notes and seat.
    /// </summary>
    public class ListaImpressaoComanda : POJOS.ImprimeComanda { }
}
