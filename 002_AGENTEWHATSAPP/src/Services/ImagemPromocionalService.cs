using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;

namespace AGENTEWHATSAPP.Services
{
    /// <summary>
    /// Desenha as imagens que o assistente anexa: o card (lista de itens com preço) e os gráficos
    /// de pizza, barras e colunas. Devolve os bytes do PNG.
    /// </summary>
    public class ImagemPromocionalService
    {
        #region Atributos
        private const int LARGURA = 1080;
        private static readonly CultureInfo _ptBR = new CultureInfo("pt-BR");
        private static readonly Color _corFundo = Color.White;
        private static readonly Color _corTitulo = Color.FromArgb(0, 92, 75);
        private static readonly Color[] _paleta =
        {
            Color.FromArgb(0, 150, 136), Color.FromArgb(255, 152, 0), Color.FromArgb(63, 81, 181), Color.FromArgb(233, 30, 99),
            Color.FromArgb(139, 195, 74), Color.FromArgb(121, 85, 72), Color.FromArgb(0, 188, 212), Color.FromArgb(255, 87, 34)
        };
        #endregion

        /// <summary>Card: faixa de título e uma linha por item (nome, detalhe e preço à direita).</summary>
        public byte[] GerarCard(string titulo, List<ItemImagem> itens)
        {
            const int topo = 170, alturaItem = 110;
            return Desenhar(topo + itens.Count * alturaItem + 40, titulo, g =>
            {
                using (var fNome = new Font("Arial", 26, FontStyle.Bold, GraphicsUnit.Pixel))
                using (var fDet = new Font("Arial", 20, FontStyle.Regular, GraphicsUnit.Pixel))
                using (var fPreco = new Font("Arial", 32, FontStyle.Bold, GraphicsUnit.Pixel))
                using (var zebra = new SolidBrush(Color.FromArgb(240, 247, 245)))
                using (var corPreco = new SolidBrush(_corTitulo))
                {
                    var direita = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };
                    for (int i = 0; i < itens.Count; i++)
                    {
                        int y = topo + i * alturaItem;
                        if (i % 2 == 0) g.FillRectangle(zebra, 20, y, LARGURA - 40, alturaItem);
                        g.DrawString(itens[i].Nome ?? "", fNome, Brushes.Black, new RectangleF(40, y + 15, 700, 40));
                        if (!string.IsNullOrWhiteSpace(itens[i].Detalhe))
                            g.DrawString(itens[i].Detalhe, fDet, Brushes.DimGray, new RectangleF(40, y + 60, 700, 35));
                        g.DrawString(Rotulo(itens[i]), fPreco, corPreco, new RectangleF(740, y, LARGURA - 780, alturaItem), direita);
                    }
                }
            });
        }

        /// <summary>
        /// Gráfico dos valores dos itens: "pizza"/"pie"/"torta", "coluna"/"column"/"colunas"; qualquer
        /// outro tipo desenha barras horizontais.
        /// </summary>
        public byte[] GerarGrafico(string titulo, string tipo, List<ItemImagem> itens)
        {
            tipo = (tipo ?? "").Trim().ToLowerInvariant();
            decimal[] valores = itens.Select(i => Math.Max(0m, i.ValorNumerico())).ToArray();
            decimal maximo = valores.Length == 0 ? 0m : valores.Max();
            decimal soma = valores.Sum();
            bool pizza = tipo == "pizza" || tipo == "pie" || tipo == "torta";
            bool coluna = tipo == "coluna" || tipo == "column" || tipo == "colunas";
            int altura = pizza || coluna ? 900 : 170 + itens.Count * 80 + 40;

            return Desenhar(altura, titulo, g =>
            {
                using (var fRot = new Font("Arial", 20, FontStyle.Regular, GraphicsUnit.Pixel))
                using (var fVal = new Font("Arial", 20, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    if (pizza)
                    {
                        // Fatias proporcionais à soma, a partir do topo; legenda com o percentual de cada item.
                        float inicio = -90f;
                        for (int i = 0; i < itens.Count; i++)
                        {
                            float angulo = soma == 0 ? 0f : (float)(valores[i] / soma * 360m);
                            using (var b = new SolidBrush(_paleta[i % _paleta.Length]))
                            {
                                g.FillPie(b, 60, 220, 560, 560, inicio, angulo);
                                g.FillRectangle(b, 660, 240 + i * 50, 30, 30);
                            }
                            inicio += angulo;
                            decimal perc = soma == 0 ? 0m : valores[i] * 100m / soma;
                            g.DrawString((itens[i].Nome ?? "") + " — " + perc.ToString("N1", _ptBR) + "%", fRot, Brushes.Black, new RectangleF(700, 242 + i * 50, LARGURA - 720, 30));
                        }
                    }
                    else if (coluna)
                    {
                        // Colunas de altura proporcional ao maior valor, valor acima e nome abaixo.
                        const int baseY = 780, alturaMax = 520, x0 = 60;
                        float larg = itens.Count == 0 ? 0 : (LARGURA - 2 * x0) / (float)itens.Count;
                        var centro = new StringFormat { Alignment = StringAlignment.Center };
                        for (int i = 0; i < itens.Count; i++)
                        {
                            float h = maximo == 0 ? 0 : (float)(valores[i] / maximo) * alturaMax;
                            float x = x0 + i * larg;
                            using (var b = new SolidBrush(_paleta[i % _paleta.Length]))
                                g.FillRectangle(b, x + larg * 0.15f, baseY - h, larg * 0.7f, h);
                            g.DrawString(Rotulo(itens[i]), fVal, Brushes.Black, new RectangleF(x, baseY - h - 32, larg, 30), centro);
                            g.DrawString(itens[i].Nome ?? "", fRot, Brushes.Black, new RectangleF(x, baseY + 10, larg, 60), centro);
                        }
                        g.DrawLine(Pens.Gray, x0, baseY, LARGURA - x0, baseY);
                    }
                    else
                    {
                        // Barras horizontais: nome à esquerda, comprimento proporcional ao maior valor.
                        const int x0 = 340, comprimentoMax = 560;
                        for (int i = 0; i < itens.Count; i++)
                        {
                            int y = 170 + i * 80;
                            float w = maximo == 0 ? 0 : (float)(valores[i] / maximo) * comprimentoMax;
                            g.DrawString(itens[i].Nome ?? "", fRot, Brushes.Black, new RectangleF(30, y + 15, x0 - 40, 30));
                            using (var b = new SolidBrush(_paleta[i % _paleta.Length]))
                                g.FillRectangle(b, x0, y + 10, w, 50);
                            g.DrawString(Rotulo(itens[i]), fVal, Brushes.Black, x0 + w + 10, y + 22);
                        }
                    }
                }
            });
        }

        /// <summary>Texto do valor: o rótulo 'Preco' quando veio, senão o número em pt-BR.</summary>
        private static string Rotulo(ItemImagem item)
        {
            return !string.IsNullOrWhiteSpace(item.Preco) ? item.Preco : item.ValorNumerico().ToString("N2", _ptBR);
        }

        private static byte[] Desenhar(int altura, string titulo, Action<Graphics> corpo)
        {
            using (var bmp = new Bitmap(LARGURA, altura))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                using (var faixa = new SolidBrush(_corTitulo))
                using (var fTitulo = new Font("Arial", 40, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    g.Clear(_corFundo);
                    g.FillRectangle(faixa, 0, 0, LARGURA, 140);
                    g.DrawString(titulo ?? "", fTitulo, Brushes.White, new RectangleF(30, 0, LARGURA - 60, 140),
                        new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                    corpo(g);
                }
                using (var ms = new MemoryStream())
                {
                    bmp.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }
    }
}
