/*
 * Prints a shift-closing report through System.Drawing.Printing. ImprimeFechamento copies every
 * argument into static fields, creates a PrintDocument and sends it to the named printer, or shows
 * a PrintDialog when the name is empty, then calls Print. The PrintPage handler
 * pdRelatorios_PrintPage takes no data of its own: it reads those fields to draw the company
 * header, a payment-method summary, a cash summary with a derived net total, signature lines, and
 * then optional detail sections, each switched on by an "S" flag in ConfiguracaoSistema. Because
 * all data travels through static fields, they must be set before Print raises PrintPage, and a
 * later call replaces the data of an earlier one. The handler draws the whole report in a single
 * PrintPage call.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using POJOS;

namespace UTEIS
{
	public static class ImprimeFechamentoTurno
	{
		/// <summary>
		/// Recreated on every ImprimeFechamento call, so each job has a fresh document with exactly
		/// one PrintPage subscription.
		/// </summary>
		private static PrintDocument oPrintDocument = null;
		/// <summary>
		/// Incremented at the end of every PrintPage event and never reset by ImprimeFechamento, so
		/// it keeps growing across jobs.
		/// </summary>
		private static int paginaAtual = 1;
		/// <summary>
		/// Printer name. An empty string makes ImprimeFechamento ask the user through a PrintDialog
		/// instead of printing directly.
		/// </summary>
		private static string _portaImpressora = "";


		/// <summary>
		/// Header values, printed exactly as the caller passes them, with no formatting or checks.
		/// </summary>
		private static string _terminal = "";
		private static string _dataMovimento = "";
		private static string _horaAbertura = "";
		/// <summary>
		/// Totals computed by the caller. The page handler prints them unchanged and does not
		/// derive them again from the grids.
		/// </summary>
		private static decimal _TotalCaixa = 0;
		private static decimal _TotalCaixaForma = 0;
		private static decimal _TotalCancelamento = 0;
		private static decimal _TotalDesconto = 0;
		private static decimal _TotalAcrescimo = 0;
		private static string _OperadorId = "";
		private static string _OperadorNome = "";
		private static string _TurnoId = "";
		private static string _TurnoNome = "";
		private static string _dataEncerramento = "";
		private static string _horaEncerramento = "";
		/// <summary>
		/// The handler reads cells by position. _gridCaixa has a label in cell 0 and a signed
		/// amount in cell 1. _gridFormaPagamento has the method name in cell 0 and three amounts in
		/// cells 1 to 3.
		/// </summary>
		private static DataGridView _gridCaixa = null;
		private static DataGridView _gridFormaPagamento = null;
		/// <summary>
		/// Detail tables for the optional sections. Each is read by column name, so its columns
		/// must match the names used in pdRelatorios_PrintPage.
		/// </summary>
		private static DataTable _LeitorRecebimento = null;
		private static DataTable _LeitorCancelamentos = null;
		private static DataTable _LeitorSangriaSuprimento = null;
		private static DataTable _LeitorConferenciaTurno = null;
		private static DataTable _LeitorVendasContas = null;
		private static DataTable _LeitorVendasGarcom = null;
		private static DataTable _LeitorVendasGrupo = null;
		private static DataTable _LeitorVendasProduto = null;
		/// <summary>
		/// Printed under SANGRIA FINAL only when it is greater than zero.
		/// </summary>
		private static decimal _valorSangria = 0;

		/// <summary>
		/// Stores each argument in its static field before anything is printed, because the page
		/// handler reads only those fields. Note the pairings LeitorCancelamento to
		/// _LeitorCancelamentos and TotalAcrescimeto to _TotalAcrescimo. Print does not return
		/// until the page handler has run.
		/// </summary>
		public static void ImprimeFechamento(String portaImpressora, String terminal, String dataMovimento, String horaAbertura, String OperadorId,String OperadorNome,
			                            String TurnoId, String TurnoNome, String dataEncerramento, String horaEncerramento,
			                            DataGridView gridCaixa,DataGridView gridFormaPagamento,DataTable LeitorRecebimento,
			                            DataTable LeitorSangriaSuprimento,decimal TotalCaixa,decimal TotalCaixaForma,
			                            decimal TotalCancelamento,decimal TotalDesconto,decimal TotalAcrescimeto, decimal valorSangria, DataTable LeitorCancelamento,
			                            DataTable LeitorConferenciaTurno, DataTable LeitorVendasContas, DataTable LeitorVendasGarcom, DataTable LeitorVendasGrupo, DataTable LeitorVendasProduto)
		{
			try
			{
				oPrintDocument = new PrintDocument();
				_portaImpressora = portaImpressora;
				_terminal = terminal;
				_dataMovimento = dataMovimento;
				_horaAbertura = horaAbertura;
				_OperadorId = OperadorId;
				_OperadorNome = OperadorNome;
				_TurnoId = TurnoId;
				_TurnoNome = TurnoNome;
				_horaEncerramento = horaEncerramento;
				_dataEncerramento = dataEncerramento;
				_gridCaixa = gridCaixa;
				_gridFormaPagamento = gridFormaPagamento;			
				_LeitorRecebimento = LeitorRecebimento;
				_LeitorSangriaSuprimento = LeitorSangriaSuprimento;
				_LeitorCancelamentos = LeitorCancelamento;
				_TotalCaixa = TotalCaixa;
				_TotalCaixaForma = TotalCaixaForma;
				_TotalCancelamento = TotalCancelamento;
				_TotalDesconto = TotalDesconto;
				_TotalAcrescimo = TotalAcrescimeto;
				_valorSangria = valorSangria;
				_LeitorConferenciaTurno = LeitorConferenciaTurno;
				_LeitorVendasContas = LeitorVendasContas;
				_LeitorVendasGarcom = LeitorVendasGarcom;
				_LeitorVendasGrupo = LeitorVendasGrupo;
				_LeitorVendasProduto = LeitorVendasProduto;				



				// With no printer name the user chooses one. If the dialog is cancelled, no
				// handler is attached, nothing prints and the method returns normally.
				if (_portaImpressora == "")
				{
					PrintDialog oPrintDialog = new PrintDialog();
					oPrintDialog.Document = oPrintDocument;

					if (oPrintDialog.ShowDialog() == DialogResult.OK)
					{
						// The handler is attached only after OK. Because the dialog's Document was
						// set, the printer picked in the dialog is already in
						// oPrintDocument.PrinterSettings.
						oPrintDocument.PrintPage += new PrintPageEventHandler(pdRelatorios_PrintPage);
						oPrintDocument.Print();
					}
				}
				else
				{
					oPrintDocument.PrintPage += new PrintPageEventHandler(pdRelatorios_PrintPage);
					// The name goes straight into PrinterSettings. If the spooler does not know
					// that name, Print fails with an exception, which reaches the catch below.
					oPrintDocument.PrinterSettings.PrinterName = _portaImpressora;
					oPrintDocument.Print();

				}
			}

			catch (Exception ex)
			{
				// Any failure from the dialog, the printer settings or the page handler is passed
				// on to the caller.
				throw ex;

			}
		}



		/// <summary>
		/// Draws the whole report top to bottom on one page. yPos is the running vertical position:
		/// header lines step by 15, rules and titles by 20, and signature gaps by 40. count tracks
		/// how many lines the optional sections have drawn.
		/// </summary>
		static void pdRelatorios_PrintPage(object sender, PrintPageEventArgs e)
		{
			float linesPerPage = 0;
			float yPos = 0;
			int count = 0;
			// Horizontal layout uses fixed offsets added to this constant, not
			// e.MarginBounds.Left.
			float leftMargin = 5;
			int rightMargin = e.MarginBounds.Right;
			int bottomMargin = e.MarginBounds.Bottom;
			Pen black_pen = new Pen(Color.Black, 1);
			Font arialFont15 = null;
			Font arialFont13 = null;
			Font arialFont12 = null;
			Font arialFont10 = null;
			Font arialFont9 = null;


			// Every font is Consolas whatever the variable name says. A monospaced face keeps the
			// PadRight padding and the 47-character rules lined up as columns.
			arialFont12 = new Font("Consolas", 9, FontStyle.Bold);
			arialFont15 = new Font("Consolas", 13, FontStyle.Bold);
			arialFont13 = new Font("Consolas", 12, FontStyle.Bold);
			arialFont10 = new Font("Consolas", 8);
			arialFont9 = new Font("Consolas", 9);

			// Far on both axes makes the given point the bottom-right corner of the text. A label
			// drawn top-aligned at y and a value drawn with this format after the following yPos
			// += 15 therefore land on the same printed row, with the value right-aligned at its x
			// offset.
			StringFormat DireitaAlign = new StringFormat();
			DireitaAlign.Alignment = StringAlignment.Far;
			DireitaAlign.LineAlignment = StringAlignment.Far;

			// Centres text on the point both ways. Titles at leftMargin + 125 are centred at x =
			// 130, and half their height rises above yPos, so a title is followed by only a
			// 10-unit step.
			StringFormat CentroAlign = new StringFormat();
			CentroAlign.Alignment = StringAlignment.Center;
			CentroAlign.LineAlignment = StringAlignment.Center;

			// Number of Consolas 9 lines that fit in the margin height. Example: a height of 1000
			// and a font height of 14 give 71.4, rounded to 71.
			linesPerPage = Convert.ToInt32(e.MarginBounds.Height / arialFont9.GetHeight(e.Graphics));
			count = 0;

			yPos = 20;

			// Company identity comes from UteisEmpresa static properties, not from the arguments.
			e.Graphics.DrawString(UteisEmpresa.NomeEmpresa, arialFont13, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			
			yPos += 15;
			e.Graphics.DrawString(UteisEmpresa.Logradouro + " , " + UteisEmpresa.Numero,arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString(UteisEmpresa.Bairro , arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString(UteisEmpresa.Cidade + " Tel.:" + UteisEmpresa.Telefone, arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString(new string('=', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 20;
			e.Graphics.DrawString("FECHAMENTO DE TURNO", arialFont15, Brushes.Black, leftMargin + 125, yPos, CentroAlign);
			yPos += 10;
			e.Graphics.DrawString("TERMINAL..... : " + _terminal, arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			yPos += 15;
			e.Graphics.DrawString("DATA MOV..... : " + _dataMovimento, arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			yPos += 15;
			e.Graphics.DrawString("HORA ABERTURA.: " + _horaAbertura, arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			yPos += 15;
			e.Graphics.DrawString("HORA ENC......: " + _horaEncerramento, arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			yPos += 15;
			e.Graphics.DrawString("DATA ENC......: " + _dataEncerramento, arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			yPos += 15;			
			e.Graphics.DrawString("TURNO... .... : " + _TurnoId + " - " + _TurnoNome, arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			yPos += 15;
			e.Graphics.DrawString("OPERADOR..... : " + _OperadorId + " - " + _OperadorNome, arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			yPos += 15;
			e.Graphics.DrawString(new string('=', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			yPos += 20;
			e.Graphics.DrawString("RESUMO DE FORMAS PAGTO", arialFont15, Brushes.Black, leftMargin + 125, yPos, CentroAlign);
			yPos += 15;
			// TotalFormaPagamento builds the figure printed as TOTAL LIQUIDO. It is added to in
			// this loop and in the cash loop, and finally TotalEntrada is added to it.
			decimal TotalFormaPagamento = 0;
			decimal vendas;
			decimal recbtos;
			decimal totalCasa=0;

			TotalFormaPagamento = 0;
			vendas = 0;
			recbtos = 0;

			// With an empty grid the column headers and rows are skipped, but the TOTAL block
			// below still prints, with vendas at 0.
			if (_gridFormaPagamento.RowCount > 0)
			{
				e.Graphics.DrawString("FORMA PAGTO", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
				yPos += 15;
				// Bottom-aligned at the stepped yPos, so these headers share the row of FORMA
				// PAGTO.
				e.Graphics.DrawString("VENDAS", arialFont12, Brushes.Black, leftMargin + 210, yPos, DireitaAlign);
				e.Graphics.DrawString("RECBTOS", arialFont12, Brushes.Black, leftMargin + 280, yPos, DireitaAlign);

				for (int i = 0; i <= _gridFormaPagamento.Rows.Count - 1; i++)
				{
					// Convert.ToDecimal(object) turns a null cell into 0. The label in cell 0 must
					// not be null, because ToString is called on it.
					decimal valorvenda = Convert.ToDecimal(_gridFormaPagamento.Rows[i].Cells[1].Value);
					recbtos = Convert.ToDecimal(_gridFormaPagamento.Rows[i].Cells[2].Value);
					totalCasa = Convert.ToDecimal(_gridFormaPagamento.Rows[i].Cells[3].Value);

					// The length check guards Substring(0, 5), so only names longer than five
					// characters reach the prefix test. Example: a DINHEIRO row with cells 100, 20
					// and 5 adds 125 to the net total.
					if (_gridFormaPagamento.Rows[i].Cells[0].Value.ToString().Length>5)
					{ 

					if (_gridFormaPagamento.Rows[i].Cells[0].Value.ToString().Substring(0, 5) == "DINHE" || _gridFormaPagamento.Rows[i].Cells[0].Value.ToString().Substring(0, 5) == "CHEQU")
					{
						TotalFormaPagamento += valorvenda + recbtos + totalCasa;
					}
					}
					e.Graphics.DrawString(_gridFormaPagamento.Rows[i].Cells[0].Value.ToString(), arialFont10, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15;
					e.Graphics.DrawString(valorvenda.ToString("######,##0.00"), arialFont10, Brushes.Black, leftMargin + 210, yPos, DireitaAlign);
					e.Graphics.DrawString(recbtos.ToString("######,##0.00"), arialFont10, Brushes.Black, leftMargin + 280, yPos, DireitaAlign);
					// vendas sums cell 2 and is printed in the RECBTOS column of the TOTAL row.
					// The VENDAS column total is _TotalCaixaForma as passed in, not a sum of cell
					// 1.
					vendas += recbtos;
				}
			}

			yPos += 15;
			e.Graphics.DrawString("TOTAL :" , arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			e.Graphics.DrawString("_________", arialFont9, Brushes.Black, leftMargin + 210, yPos, DireitaAlign);
			e.Graphics.DrawString("_________", arialFont9, Brushes.Black, leftMargin + 280, yPos, DireitaAlign);

			yPos += 15;

			// These values are bottom-aligned, so the '=' rule drawn top-aligned at the same yPos
			// falls on the row below them.
			e.Graphics.DrawString(vendas.ToString("###,##0.00"), arialFont12, Brushes.Black, leftMargin + 280, yPos, DireitaAlign);
			e.Graphics.DrawString(_TotalCaixaForma.ToString("###,##0.00"), arialFont12, Brushes.Black, leftMargin + 210, yPos, DireitaAlign);

			e.Graphics.DrawString(new string('=', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());


			yPos += 20;
			e.Graphics.DrawString("RESUMO DO CAIXA", arialFont15, Brushes.Black, leftMargin + 125, yPos, CentroAlign);

			yPos += 10;
			decimal TotalEntrada = 0;
			decimal TotalSaida = 0;
			decimal TotalBruto = 0;
			decimal TotalTaxaServico = 0;
			decimal TotalCouvert = 0;




			// The sign of cell 1 picks the branch. Amounts above zero go to TotalSaida; zero and
			// negative amounts go to TotalEntrada.
			if (_gridCaixa.RowCount > 0)
			{
				for (int i = 0; i <= _gridCaixa.Rows.Count - 1; i++)
				{
					decimal valorDestaLinha = Convert.ToDecimal(_gridCaixa.Rows[i].Cells[1].Value);
					e.Graphics.DrawString(_gridCaixa.Rows[i].Cells[0].Value.ToString().PadRight(30, ' '), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15;
					e.Graphics.DrawString(valorDestaLinha.ToString("######,##0.00"), arialFont9, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);

					if (valorDestaLinha > 0)
					{
						TotalSaida += valorDestaLinha;

							if (_gridCaixa.Rows[i].Cells[0].Value.ToString().Length > 4)
							{
								// Positive rows add to the net total unless their label starts
								// with VENDA or RECEB. A label shorter than five characters is not
								// added.
								if (_gridCaixa.Rows[i].Cells[0].Value.ToString().Substring(0, 5) != "VENDA" &&
									_gridCaixa.Rows[i].Cells[0].Value.ToString().Substring(0, 5) != "RECEB")
								{
									TotalFormaPagamento += valorDestaLinha;
								}
							}
					}
					else
					{
						// As in the positive branch, a length check comes before Substring(0, 5),
						// so shorter labels skip this test.
						if (_gridCaixa.Rows[i].Cells[0].Value.ToString().Length > 4 &&
							_gridCaixa.Rows[i].Cells[0].Value.ToString().Substring(0, 5) == "DEVOL")
						{
							TotalFormaPagamento += valorDestaLinha * -1;
						}
						TotalEntrada += valorDestaLinha;

						// Only labels of at least 14 characters are compared with the 14-character
						// prefix.
						if (_gridCaixa.Rows[i].Cells[0].Value.ToString().Length > 13)
						{
							if (_gridCaixa.Rows[i].Cells[0].Value.ToString().Substring(0, 14) == "CANCELAMENTONF")
							{

								TotalFormaPagamento += valorDestaLinha * -1;
							}
						}
					}
				}
			}

			yPos += 15;
			// Because values are bottom-aligned after each step, TotalSaida (the positive rows) is
			// printed on the TOTAL ENTRADAS row, TotalEntrada (zero and negative rows) on the
			// TOTAL SAIDAS row, and _TotalCaixa on the TOTAL CAIXA row.
			e.Graphics.DrawString("_____________", arialFont9, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);
			e.Graphics.DrawString("TOTAL ENTRADAS:", arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString(TotalSaida.ToString("###,##0.00"), arialFont9, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);
			e.Graphics.DrawString("TOTAL SAIDAS  :", arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString(TotalEntrada.ToString("###,##0.00"), arialFont9, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);
			e.Graphics.DrawString("TOTAL CAIXA   :", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString(_TotalCaixa.ToString("###,##0.00"), arialFont12, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);
			// TotalEntrada is zero or negative, so this subtracts. Example: DINHEIRO 100 + 20 + 5
			// gives 125. Cash rows SUPRIMENTO 50, SANGRIA -30 and DEVOLUCAO -10 raise it to 185
			// and leave TotalEntrada at -40. The printed net is 145.
			TotalFormaPagamento += TotalEntrada;
			e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString("TOTAL LIQUIDO :", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
			yPos += 15;
			e.Graphics.DrawString(TotalFormaPagamento.ToString("###,##0.00"), arialFont12, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);
			// Drawn top-aligned at the same yPos as the bottom-aligned value, so the formula text
			// sits on the row below the number.
			e.Graphics.DrawString("T.LIQ = DINHEIRO+CHEQUE+ENTRADAS-SAIDAS", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString(new string('=', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			// The same label-then-value pattern continues, so each amount shares a row with the
			// label drawn before the step.
			e.Graphics.DrawString("CANCELAMENTOS ÍTEM :", arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			decimal _totalcancelamento = _TotalCancelamento;
			e.Graphics.DrawString(_totalcancelamento.ToString("###,##0.00"), arialFont9, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);

			e.Graphics.DrawString("DESCONTO :", arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString(_TotalDesconto.ToString("###,##0.00"), arialFont9, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);
			e.Graphics.DrawString("ACRÉSCIMOS :", arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			yPos += 15;
			e.Graphics.DrawString(_TotalAcrescimo.ToString("###,##0.00"), arialFont9, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);

			// A zero or negative sangria adds no lines, so the signature block moves up by one
			// row.
			if(_valorSangria>0)
			{
				e.Graphics.DrawString("SANGRIA FINAL:", arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
				yPos += 15;
				e.Graphics.DrawString(_valorSangria.ToString("###,##0.00"), arialFont9, Brushes.Black, leftMargin + 250, yPos, DireitaAlign);

			}


			yPos += 40;

			// Signature lines centred at x = 130, with 40-unit gaps for handwriting.
			e.Graphics.DrawString("________________________________________", arialFont9, Brushes.Black, leftMargin + 125, yPos, CentroAlign);
			yPos += 20;

			e.Graphics.DrawString("VISTO DO CAIXA", arialFont9, Brushes.Black, leftMargin + 125, yPos, CentroAlign);
			yPos += 40;

			e.Graphics.DrawString("________________________________________", arialFont9, Brushes.Black, leftMargin + 125, yPos, CentroAlign);
			yPos += 20;

			e.Graphics.DrawString("VISTO DO SUPERVISOR", arialFont9, Brushes.Black, leftMargin + 125, yPos, CentroAlign);

			// Adds ConfigFrenteCaixa.AvancaLinhas blank 20-unit rows. A value of zero or less adds
			// none.
			for (int i = 0; i < POJOS.ConfigFrenteCaixa.AvancaLinhas; i++)
			{
				yPos += 20;
				e.Graphics.DrawString(" ", arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());

			}



			// Each optional section is gated by an exact, case-sensitive comparison with "S". With
			// the flag on but no table, only the closing rule and gap are drawn.
			if (POJOS.ConfiguracaoSistema.imprimir_recebimento_fechamento == "S")
			{
				if (_LeitorRecebimento != null)
				{
					e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15; count++;
					e.Graphics.DrawString("*****  RECEBIMENTOS        *****", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15; count++;
					for (int i = 0; _LeitorRecebimento.Rows.Count > i; i++)
					{
						string forma = _LeitorRecebimento.Rows[i]["nome_forma_pagamento"].ToString();
						// Convert.ToDecimal(string) parses with the current culture. An empty or
						// DBNull value makes it throw, and this section does not catch that.
						decimal valor = Convert.ToDecimal(_LeitorRecebimento.Rows[i]["valor_movimento"].ToString());
						string des = _LeitorRecebimento.Rows[i]["observacao"].ToString();
						// PadRight(11) pads short method names so values line up. Longer names are
						// not cut and push the value to the right.
						e.Graphics.DrawString(forma.PadRight(11, ' ') + " " + valor.ToString("###,##0.00") + " " + des.ToString(), arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;
					}
				}
				e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
				yPos += 40;
				count++;

			}

			if (POJOS.ConfiguracaoSistema.imprimir_sangria_fechamento == "S")
			{
				if (_LeitorSangriaSuprimento != null)
				{
					e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15; count++;
					e.Graphics.DrawString("*****  S  A N G R I A S   *****", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15; count++;
					for (int i = 0; _LeitorSangriaSuprimento.Rows.Count > i; i++)
					{
						string forma = _LeitorSangriaSuprimento.Rows[i]["nome_forma_pagamento"].ToString();
						decimal valor = Convert.ToDecimal(_LeitorSangriaSuprimento.Rows[i]["valor_movimento"].ToString());
						string des = _LeitorSangriaSuprimento.Rows[i]["observacao"].ToString();
						e.Graphics.DrawString(forma.PadRight(11, ' ') + "  " + valor.ToString("###,##0.00") + " " + des.ToString(), arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;
					}
				}
				e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
				yPos += 40;
				count++;
			}

			if (POJOS.ConfiguracaoSistema.restaurante_fechamento_imprimir_contas == "S")
			{
				if(count + 2>linesPerPage)
				{
					e.HasMorePages = true;
				}

				// The column headers sit at the same x offsets as the row values drawn in the loop
				// below.
				if (_LeitorVendasContas != null)
				{
					
					e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15; count++;

					e.Graphics.DrawString("RELATÓRIO DE CONTAS", arialFont13, Brushes.Black, leftMargin + 14, yPos, new StringFormat());
					yPos += 15; count++;

					e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15; count++;



					e.Graphics.DrawString("Mesa", arialFont10, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					e.Graphics.DrawString("conta", arialFont10, Brushes.Black, leftMargin + 44, yPos, new StringFormat());
					e.Graphics.DrawString("Garc", arialFont10, Brushes.Black, leftMargin + 94, yPos, new StringFormat());
					e.Graphics.DrawString("Total", arialFont10, Brushes.Black, leftMargin + 134, yPos, new StringFormat());
					e.Graphics.DrawString("Couvert", arialFont10, Brushes.Black, leftMargin + 184, yPos, new StringFormat());
					e.Graphics.DrawString("Tx.Serv", arialFont10, Brushes.Black, leftMargin + 224, yPos, new StringFormat());
					yPos += 15; count++;
					e.Graphics.DrawString(new string('-', 47), arialFont10, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15; count++;

					for (int i = 0; _LeitorVendasContas.Rows.Count > i; i++)
					{
						// Convert.ToInt32 on the string form throws if the column is empty or not
						// an integer.
						int _conta = Convert.ToInt32(_LeitorVendasContas.Rows[i]["conta_mesa_id"].ToString());
						int _garcom = Convert.ToInt32(_LeitorVendasContas.Rows[i]["vendedor_id"].ToString());
						int _qtde = Convert.ToInt32(_LeitorVendasContas.Rows[i]["vendedor_id"].ToString());
						string _mesa = _LeitorVendasContas.Rows[i]["nome_mesa"].ToString();
						decimal _total = Convert.ToDecimal(_LeitorVendasContas.Rows[i]["valor_total"].ToString());
						decimal _totalcouvert = Convert.ToDecimal(_LeitorVendasContas.Rows[i]["valor_couvert"].ToString());
						decimal _totalTaxaserv = Convert.ToDecimal(_LeitorVendasContas.Rows[i]["valor_taxa_servico"].ToString());
						e.Graphics.DrawString(_mesa.ToString(), arialFont10, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						e.Graphics.DrawString(_conta.ToString(), arialFont10, Brushes.Black, leftMargin + 44, yPos, new StringFormat());
						e.Graphics.DrawString(_garcom.ToString(), arialFont10, Brushes.Black, leftMargin + 94, yPos, new StringFormat());
						e.Graphics.DrawString(_total.ToString("###,##0.00"), arialFont10, Brushes.Black, leftMargin + 124, yPos, new StringFormat());
						e.Graphics.DrawString(_totalcouvert.ToString("###,##0.00"), arialFont10, Brushes.Black, leftMargin + 184, yPos, new StringFormat());
						e.Graphics.DrawString(_totalTaxaserv.ToString("###,##0.00"), arialFont10, Brushes.Black, leftMargin + 224, yPos, new StringFormat());

						
						yPos += 15; count++;
						// Running sums printed once, under the Total, Couvert and Tx.Serv columns,
						// after the loop.
						TotalBruto += _total;
						TotalCouvert += _totalcouvert;
						TotalTaxaServico += _totalTaxaserv;
					}
					e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 15; count++;
					e.Graphics.DrawString(TotalBruto.ToString("###,##0.00"), arialFont10, Brushes.Black, leftMargin + 124, yPos, new StringFormat());
					e.Graphics.DrawString(TotalCouvert.ToString("###,##0.00"), arialFont10, Brushes.Black, leftMargin + 184, yPos, new StringFormat());
					e.Graphics.DrawString(TotalTaxaServico.ToString("###,##0.00"), arialFont10, Brushes.Black, leftMargin + 224, yPos, new StringFormat());

				}
			}


			if (POJOS.ConfiguracaoSistema.imprimir_cancelamento_fechamento == "S")
			{
				if (_LeitorCancelamentos != null)
				{
					// Terminal type 4 (restaurant) uses a layout that reads nome_mesa,
					// data_cancelamento and nome_supervisor. Other types read valor,
					// data_hora_cancelamento, nome_pessoa and tipo, so the cancellations table
					// must carry the columns of the terminal's branch.
					if(ConfigFrenteCaixa.TipoTerminal==4 )
					{
						//RESTAURANTE

						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;

						e.Graphics.DrawString("RELATÓRIO DE CANCELAMENTOS", arialFont13, Brushes.Black, leftMargin + 14, yPos, new StringFormat());
						yPos += 15; count++;
						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;


						e.Graphics.DrawString("Mesa", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						e.Graphics.DrawString("Cód.", arialFont12, Brushes.Black, leftMargin + 64, yPos, new StringFormat());
						e.Graphics.DrawString("Produto", arialFont12, Brushes.Black, leftMargin + 124, yPos, new StringFormat());
						yPos += 15; count++;
						e.Graphics.DrawString("Qtde", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						e.Graphics.DrawString("Data Hora", arialFont12, Brushes.Black, leftMargin + 44, yPos, new StringFormat());
						e.Graphics.DrawString("Supervisor", arialFont12, Brushes.Black, leftMargin + 204, yPos, new StringFormat());
						yPos += 15; count++;
						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;

						// Each cancellation takes two printed rows: identity on the first,
						// quantity, time and supervisor on the second.
						for (int i = 0; _LeitorCancelamentos.Rows.Count > i; i++)
						{
							int produtoId = Convert.ToInt32(_LeitorCancelamentos.Rows[i]["produto_id"].ToString());
							string nome = _LeitorCancelamentos.Rows[i]["nome_produto"].ToString();
							string mesa = _LeitorCancelamentos.Rows[i]["nome_mesa"].ToString();
							decimal qtde = Convert.ToDecimal(_LeitorCancelamentos.Rows[i]["quantidade"].ToString());							
							// Convert.ToDateTime parses with the current culture, and the printed
							// form uses DateTime.ToString() in that same culture.
							DateTime datacancel = Convert.ToDateTime(_LeitorCancelamentos.Rows[i]["data_cancelamento"].ToString());
							string supervisor = _LeitorCancelamentos.Rows[i]["nome_supervisor"].ToString();

							e.Graphics.DrawString(mesa.ToString(), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
							e.Graphics.DrawString(produtoId.ToString(), arialFont9, Brushes.Black, leftMargin + 64, yPos, new StringFormat());
							e.Graphics.DrawString(nome, arialFont9, Brushes.Black, leftMargin + 124, yPos, new StringFormat());
							yPos += 15; count++;
							e.Graphics.DrawString(qtde.ToString("###,##0.00"),arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
							e.Graphics.DrawString(datacancel.ToString(), arialFont9, Brushes.Black, leftMargin + 44, yPos, new StringFormat());
							e.Graphics.DrawString(supervisor, arialFont9, Brushes.Black, leftMargin + 204, yPos, new StringFormat());
							yPos += 15; count++;

						}
						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;

					}
					else
					{
						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;

						e.Graphics.DrawString("RELATÓRIO DE CANCELAMENTOS", arialFont13, Brushes.Black, leftMargin + 14, yPos, new StringFormat());
						yPos += 15; count++;
						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;


						e.Graphics.DrawString("Cód.", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						e.Graphics.DrawString("Produto", arialFont12, Brushes.Black, leftMargin + 64, yPos, new StringFormat());
						e.Graphics.DrawString("Qtde", arialFont12, Brushes.Black, leftMargin + 270, yPos, new StringFormat());
						e.Graphics.DrawString("Total", arialFont12, Brushes.Black, leftMargin + 310, yPos, new StringFormat());
						yPos += 15; count++;

						e.Graphics.DrawString("Data Hora", arialFont12, Brushes.Black, leftMargin + 20, yPos, new StringFormat());
						e.Graphics.DrawString("Supervisor", arialFont12, Brushes.Black, leftMargin + 180, yPos, new StringFormat());
						e.Graphics.DrawString("Tipo", arialFont12, Brushes.Black, leftMargin + 270, yPos, new StringFormat());

						yPos += 15; count++;
						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;

						// A local sum of the listed cancellation values, independent of the
						// _TotalCancelamento amount printed in the cash summary.
						decimal TotalCancelamento = 0;
						for (int i = 0; _LeitorCancelamentos.Rows.Count > i; i++)
						{
							int produtoId = Convert.ToInt32(_LeitorCancelamentos.Rows[i]["produto_id"].ToString());
							string nome = _LeitorCancelamentos.Rows[i]["nome_produto"].ToString();
							decimal qtde = Convert.ToDecimal(_LeitorCancelamentos.Rows[i]["quantidade"].ToString());
							decimal totregistro = Convert.ToDecimal(_LeitorCancelamentos.Rows[i]["valor"].ToString());
							DateTime datacancel = Convert.ToDateTime(_LeitorCancelamentos.Rows[i]["data_hora_cancelamento"].ToString());
							string supervisor = _LeitorCancelamentos.Rows[i]["nome_pessoa"].ToString();
							string tipo = _LeitorCancelamentos.Rows[i]["tipo"].ToString();
							e.Graphics.DrawString(produtoId.ToString(), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
							e.Graphics.DrawString(nome, arialFont9, Brushes.Black, leftMargin + 64, yPos, new StringFormat());
							e.Graphics.DrawString(qtde.ToString("###,##0.00"), arialFont9, Brushes.Black, leftMargin + 270, yPos, new StringFormat());
							e.Graphics.DrawString(totregistro.ToString("###,##0.00"), arialFont9, Brushes.Black, leftMargin + 310, yPos, new StringFormat());
							yPos += 15; count++;
							e.Graphics.DrawString(datacancel.ToString(), arialFont9, Brushes.Black, leftMargin + 20, yPos, new StringFormat());
							e.Graphics.DrawString(supervisor, arialFont9, Brushes.Black, leftMargin + 180, yPos, new StringFormat());
							e.Graphics.DrawString(tipo, arialFont9, Brushes.Black, leftMargin + 270, yPos, new StringFormat());
							yPos += 15; count++;
							TotalCancelamento += totregistro;

						}
						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;
						e.Graphics.DrawString("Total: ", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;
						// Bottom-aligned at x = 195 after the step, so the amount shares the row
						// of "Total: ".
						e.Graphics.DrawString(TotalCancelamento.ToString("###,##0.00"), arialFont12, Brushes.Black, leftMargin + 190, yPos, DireitaAlign);
						yPos += 15; count++;
						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;
					}

				}

				// Drawn whenever the flag is "S", including when _LeitorCancelamentos is null.
				e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
				yPos += 40; count++;
			}
			


			if (POJOS.ConfiguracaoSistema.conferencia_caixa_fechamento == "S")
			{
				// If _LeitorConferenciaTurno is null, or a value fails to convert, the empty catch
				// drops the rest of this section, closing rule included. Lines already drawn stay
				// on the page.
				try
				{
					if (_LeitorConferenciaTurno.Rows != null)
					{
						e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;
						e.Graphics.DrawString("***** CONFERÊNCIA DE VALORES  *****", arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
						yPos += 15; count++;
						for (int i = 0; _LeitorConferenciaTurno.Rows.Count > i; i++)
						{
							string Forma_pagamento = _LeitorConferenciaTurno.Rows[i]["nome_forma_pagamento"].ToString();
							// The valor column must convert to decimal; values are listed one per
							// line with no total.
							decimal valor = Convert.ToDecimal(_LeitorConferenciaTurno.Rows[i]["valor"].ToString());
							e.Graphics.DrawString(Forma_pagamento.PadRight(11, ' ') + "  " + valor.ToString("###,##0.00"), arialFont12, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
							yPos += 15; count++;
						}
					}
					e.Graphics.DrawString(new string('-', 47), arialFont9, Brushes.Black, leftMargin + 4, yPos, new StringFormat());
					yPos += 40; count++;
				}
				catch (Exception)
				{
				}
			}
			

			linesPerPage = Convert.ToInt32(e.MarginBounds.Height / arialFont9.GetHeight(e.Graphics) - 9);
			count = count + Convert.ToInt32(arialFont9.GetHeight(e.Graphics));
			count++;
			// Counts PrintPage events, one per call to this handler.
			paginaAtual++;
			// PrintDocument reads HasMorePages after the handler returns, so this final false ends
			// the job after this page whatever was assigned earlier.
			e.HasMorePages = false;
		}

	}


}
