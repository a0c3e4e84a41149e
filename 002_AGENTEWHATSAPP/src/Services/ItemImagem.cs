using System;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using AGENTEWHATSAPP.Models;

namespace AGENTEWHATSAPP.Services
{
    /// <summary>
    /// Um item a exibir na imagem promocional (card) e, opcionalmente, nos gráficos.
    /// 'Preco' é o rótulo textual já formatado (ex.: "R$ 9,90"); 'Valor' é o número (p/ pizza/barra/coluna).
    /// </summary>
    public class ItemImagem
    {
        public string Nome { get; set; }
        public string Preco { get; set; }
        public string Detalhe { get; set; }
        /// <summary>Valor numérico do item (usado nos GRÁFICOS). Quando null, tenta ler número do 'Preco'.</summary>
        public decimal? Valor { get; set; }

        /// <summary>Valor numérico efetivo (Valor explícito, ou número extraído do rótulo 'Preco').</summary>
        public decimal ValorNumerico()
        {
            // An explicit Valor always wins over parsing the label, even when it is zero.
            if (Valor.HasValue) return Valor.Value;
            if (string.IsNullOrWhiteSpace(Preco)) return 0m;
            // pega dígitos/pontuação de um texto tipo "R$ 9,90" → 9.90
            var sb = new System.Text.StringBuilder();
            foreach (char c in Preco)
                if (char.IsDigit(c) || c == ',' || c == '.' || c == '-') sb.Append(c);
            decimal d;
            // Same pt-BR reading as the tool parser: "R$ 1.299,90" keeps "1.299,90" → "1299.90" →
            // 1299.90; unparseable text yields 0.
            string s = sb.ToString().Replace(".", "").Replace(",", ".");
            return decimal.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0m;
        }
    }
}
