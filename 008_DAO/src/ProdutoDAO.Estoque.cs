/*
 * Reads and writes product, cost and stock rows in SQL Server for the partial ProdutoDAO class.
 * Each method builds its own command from the shared _connection and disposes it before returning.
 * Most update methods take an optional SqlTransaction and attach it only when it is non-null, so a
 * caller that owns the transaction can group several calls. Methods returning IEnumerable are
 * iterators: the query runs only when enumeration starts, and the reader stays open on _connection
 * until enumeration ends or the enumerator is disposed. Single-value lookups read at most one row
 * and fall back to a default (0, 1, false or an empty string) when no row or a NULL comes back.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using POJOS;
using System.Windows.Forms;
using DB;
using System.Data;
using MySql.Data.MySqlClient;

namespace DAO
{
	public partial class ProdutoDAO
	{

		/// <summary>
		/// Sets carga_produto = 'S' on every active product (inativo = 'N') in one statement, while
		/// inactive products keep their flag. Unlike AtualizarCarga, it takes no transaction and
		/// leaves data_ultima_alteracao unchanged.
		/// </summary>
		public void MarcarTodosProdutosCargaProduto()
		{
			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;

					var sql = " UPDATE produto SET carga_produto = 'S' WHERE inativo = 'N' ";
					command.CommandText = sql;
					command.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				// A database error reaches the caller without a message box, which differs from
				// AtualizarCarga below.
				throw ex;
			}
		}

		/// <summary>
		/// Errors here are shown in a message box and then rethrown, so a caller passing a transaction
		/// is told that the update failed. Tran is attached only when given, which lets the
		/// method run outside a transaction as well.
		/// </summary>
		public void AtualizarCarga(int IdProduto, string Carga, DateTime DataAlteracao, SqlTransaction Tran)
		{
			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;

					var sql = " UPDATE produto " +
							  " SET carga_produto = @carga_produto " +
							  "     , data_ultima_alteracao = @data_ultima_alteracao " +
							  "    WHERE produto_id = @produto_id ";

					// The flag and the change time are written in the same statement, so the two
					// columns always move together. A produto_id with no row updates nothing and
					// raises no error.
					command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = DataAlteracao;

					command.Parameters.Add("@carga_produto", SqlDbType.NVarChar).Value = Carga;
					command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;

					if (Tran != null)
					{
						command.Transaction = Tran;
					}

					command.CommandText = sql;
					command.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw;
			}
		}

		/// <summary>
		/// With Tipo 0, lists active products this company sold in the last 365 days on invoices
		/// whose status_sefaz is 100, one row per product and cost/tax combination with the
		/// quantities summed. Any other Tipo lists every active product that has a cost row for the
		/// company, with quantity 0.00. Both branches return the same ten columns in the same
		/// order, and the reader below depends on that order.
		/// </summary>
		public IEnumerable<POJOS.ProdutoCargaInicialFGF> CargaInicialFGF(int Tipo, int IdEmpresa)
		{
			string sqldetalhado = "";

			if (Tipo == 0)
			{
				// GETDATE() - 365 subtracts days from the current datetime. The window therefore
				// moves with the clock and starts at the current time of day one year back.
				sqldetalhado = " SELECT P.ean_principal " +
							 "    , P.nome_produto " +
							 "    , P.produto_id " +
							 "    , G.nome_grupo " +
							 "    , P.ncm " +
							 "    , A.nome_aliquota_ecf " +
							 "    , T.nome_tipo  " +
							 "    , ISNULL(SUM(I.quantidade), 0) AS quantidade " +
							 "    , C.custo_fornecedor1 " +
							 "    , C.preco_venda " +

							 "  FROM  nf_saida_itens I(NOLOCK) " +

							 "  INNER JOIN nf_saida S ON(S.nf_saida_id = I.nf_saida_id) " +
							 "  INNER JOIN produto P(NOLOCK) ON(I.produto_id = P.produto_id) " +
							 "  INNER JOIN produto_custo C(NOLOCK) ON(C.produto_id = P.produto_id) " +
							 "  INNER JOIN grupo G(NOLOCK) ON(G.grupo_id = P.grupo_id) " +
							 "  INNER JOIN aliquota_ecf A(NOLOCK) ON(A.aliquota_ecf_id = C.aliquota_ecf_id) " +
							 "  INNER JOIN tipo_piscofins T(NOLOCK) ON(T.tipo_piscofins_id = C.tipo_piscofins_id) " +

							 "  WHERE S.status_sefaz = 100 AND S.data_emissao >= GETDATE() - 365 AND " +
							 "  I.produto_id = P.produto_id " +
							 "  and P.inativo = 'N' and C.empresa_id=@empresa_id " +
							 "  GROUP BY P.ean_principal " +
							 "    , P.nome_produto " +
							 "    , P.produto_id " +
							 "    , G.nome_grupo " +
							 "    , P.ncm " +
							 "    , A.nome_aliquota_ecf " +
							 "    , T.nome_tipo  " +

							 "    , C.custo_fornecedor1 " +
							 "    , C.preco_venda " +
							 "  ORDER BY P.nome_produto ";
			}
			else
			{
				// This branch does not read invoices, so a product with no sales still appears.
				// The quantity is a decimal literal, so GetDecimal(7) below works for both
				// branches.
				sqldetalhado = "  SELECT P.ean_principal " +
							 "    , P.nome_produto " +
							 "    , P.produto_id " +
							 "    , G.nome_grupo " +
							 "    , P.ncm " +
							 "    , A.nome_aliquota_ecf " +
							 "    , T.nome_tipo  " +
							 "    , 0.00 AS quantidade " +
							 "    , C.custo_fornecedor1 " +
							 "    , C.preco_venda " +

							 "  FROM  produto P(NOLOCK) " +

							 "   INNER JOIN grupo G(NOLOCK) ON(G.grupo_id = P.grupo_id) " +
							 "   INNER JOIN produto_custo C(NOLOCK) ON(C.produto_id = P.produto_id) " +
							 "   INNER JOIN aliquota_ecf A(NOLOCK) ON(A.aliquota_ecf_id = C.aliquota_ecf_id) " +
							 "   INNER JOIN tipo_piscofins T(NOLOCK) ON(T.tipo_piscofins_id = C.tipo_piscofins_id) " +

							 "    WHERE P.inativo = 'N' and C.empresa_id=@empresa_id" +
							 "  ORDER BY P.nome_produto ";
			}

			// The command and reader live inside the iterator, so _connection must still be open
			// when the caller starts enumerating, not only when this method is called.
			using (var command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
				command.CommandText = sqldetalhado;

				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						// GetString and GetDecimal throw on a NULL column, so any NULL ncm,
						// name, cost or price stops the enumeration part way.
						yield return new POJOS.ProdutoCargaInicialFGF()
						{
							ean_principal = !reader.IsDBNull(0) ? reader.GetString(0) : "",
							nome_produto = reader.GetString(1),
							produto_id = reader.GetInt32(2),
							nome_grupo = reader.GetString(3),
							ncm = reader.GetString(4),
							nome_aliquota_ecf = reader.GetString(5),
							nome_tipo_pis_cofins = reader.GetString(6),
							quantidade = reader.GetDecimal(7),
							custo = reader.GetDecimal(8),
							valor_venda = reader.GetDecimal(9)
						};
					}
				}
			}

		}

		/// <summary>
		/// Counts invoice item rows with the same sales filter as CargaInicialFGF with Tipo 0, but
		/// before any grouping, so a product sold on several items is counted several times. It
		/// also joins aliquota_ecf and tipo_piscofins through produto rather than produto_custo.
		/// For both reasons the figure need not equal the number of rows that method yields.
		/// </summary>
		public Int32 TotalRegistrosCargaInicialFGF(int IdEmpresa)
		{
			int TotalRegistros = 0;

			string sqldetalhado = " SELECT count(*) " +
							 "  FROM  nf_saida_itens I(NOLOCK) " +

							 "  INNER JOIN nf_saida S ON(S.nf_saida_id = I.nf_saida_id) " +
							 "  INNER JOIN produto P(NOLOCK) ON(I.produto_id = P.produto_id) " +
							 "  INNER JOIN grupo G(NOLOCK) ON(G.grupo_id = P.grupo_id) " +
							 "  INNER JOIN aliquota_ecf A(NOLOCK) ON(A.aliquota_ecf_id = P.aliquota_ecf_id) " +
							 "  INNER JOIN tipo_piscofins T(NOLOCK) ON(T.tipo_piscofins_id = P.tipo_piscofins_id) " +
							 "  INNER JOIN produto_custo C(NOLOCK) ON(C.produto_id = P.produto_id) " +

							 "  WHERE S.status_sefaz = 100 AND S.data_emissao >= GETDATE() - 365 AND " +
							 "  I.produto_id = P.produto_id " +
							 "  and P.inativo = 'N' and C.empresa_id=@empresa_id ";

			using (var command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
				command.CommandText = sqldetalhado;

				using (SqlDataReader reader = command.ExecuteReader())
				{
					// count(*) always returns exactly one row, so this loop body runs once. The
					// IsDBNull guard can only keep the default of 0.
					while (reader.Read())
					{
						if (reader.HasRows)
						{
							TotalRegistros = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0;
						}
					}
				}
			}

			return TotalRegistros;
		}

		/// <summary>
		/// Lists products whose produto_tributacao row has status_sincronizacao 'N' and that have a
		/// cost row for the company. Quantity is fixed at 0.00 so each row has the shape
		/// CargaInicialFGF returns. No inativo filter is applied, so inactive products can appear.
		/// A product with several matching produto_tributacao rows appears once per row.
		/// </summary>
		public IEnumerable<POJOS.ProdutoCargaInicialFGF> ProdutosNaoCadastrados(int IdEmpresa)
		{
			string sqldetalhado = " SELECT P.ean_principal " +
							 "    , P.nome_produto " +
							 "    , P.produto_id " +
							 "    , G.nome_grupo " +
							 "    , P.ncm " +
							 "    , A.nome_aliquota_ecf " +
							 "    , T.nome_tipo  " +
							 "    , 0.00 AS quantidade " +
							 "    , C.custo_fornecedor1 " +
							 "    , C.preco_venda " +

							 "    FROM produto P (NOLOCK) " +

							 "    INNER JOIN grupo G(NOLOCK) ON(G.grupo_id = P.grupo_id) " +
							 "    INNER JOIN aliquota_ecf A(NOLOCK) ON(A.aliquota_ecf_id = P.aliquota_ecf_id) " +
							 "    INNER JOIN tipo_piscofins T(NOLOCK) ON(T.tipo_piscofins_id = P.tipo_piscofins_id) " +
							 "    INNER JOIN produto_custo C(NOLOCK) ON(C.produto_id = P.produto_id) " +
							 "  INNER JOIN produto_tributacao PT (NOLOCK) ON (PT.produto_id = P.produto_id) " +

							 "    WHERE PT.status_sincronizacao = 'N' and C.empresa_id=@empresa_id" +

							 "   ORDER BY P.nome_produto";

			using (var command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
				command.CommandText = sqldetalhado;

				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						// As in CargaInicialFGF, only ean_principal is guarded against NULL. A
						// NULL in any other column throws during enumeration.
						yield return new POJOS.ProdutoCargaInicialFGF()
						{
							ean_principal = !reader.IsDBNull(0) ? reader.GetString(0) : "",
							nome_produto = reader.GetString(1),
							produto_id = reader.GetInt32(2),
							nome_grupo = reader.GetString(3),
							ncm = reader.GetString(4),
							nome_aliquota_ecf = reader.GetString(5),
							nome_tipo_pis_cofins = reader.GetString(6),
							quantidade = reader.GetDecimal(7),
							custo = reader.GetDecimal(8),
							valor_venda = reader.GetDecimal(9)
						};
					}
				}
			}
		}

		/// <summary>
		/// Applies tax settings in two statements on one command. The first goes to produto rows
		/// matched by EAN, the second to those products' produto_custo rows for one company. The
		/// produto update has no company filter, so it changes every product row sharing that
		/// ean_principal. A null string argument leaves its parameter with no value, and SqlClient
		/// reports that as a missing parameter. Each string therefore needs a non-null value,
		/// because DBNull is not substituted here.
		/// </summary>
		public void AtualizarDadosProdutoTributacao(string Ean
													 , string Ncm
													 , string Cest
													 , int TipoPisCofins
													 , string CodNaturezaReceita
													 , int IdAliquotaEcf
													 , string CSTSaida
													 , string CFOPSaida
													 , decimal fcp
													 , string cbenef
													 , string cod_ajuste_cbenef
													 , string motivo_desoneracao
													 , decimal aliquota_icms_desoneracao
													 , string cst_pis_cofins_entrada
													 , string cst_pis_cofins_saida
													 , string cst_cbs
													 , string codCClassTrib
													 , decimal aliquotaCBS
													 , decimal ReducaoAliquotaCBS
													 , decimal aliquotaIBS
													 , decimal ReducaoAliquotaIBS
													 , decimal pisDebito
													 , decimal cofinsDebito
													 , int empresa_id
													 , SqlTransaction Tran)
		{
			// The single CFOPSaida value is written to both cfop_saida_nfe and cfop_saida_nfce.
			string SqlUpdateProduto = "UPDATE produto " +
									  " SET ncm = @ncm " +
									  "     , cest = @cest " +
									  "     , cst_saida = @CSTSaida " +
									  "     , cfop_saida_nfe = @CFOPSaida " +
									  "     , cfop_saida_nfce = @CFOPSaida " +

									  "     , aliquota_fcp = @fcp " +
									  "     , cbenef = @cbenef" +
									  "     , cod_ajuste_cbenef = @cod_ajuste_cbenef" +
									  "     , aliquota_icms_desoneracao = @aliquota_icms_desoneracao" +
									  "     , motivo_desoneracao = @motivo_desoneracao" +

									  "  WHERE ean_principal = @ean_principal ";

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = SqlUpdateProduto;

					command.Parameters.Add("@motivo_desoneracao", SqlDbType.NVarChar).Value = motivo_desoneracao;

					command.Parameters.Add("@cbenef", SqlDbType.NVarChar).Value = cbenef;

					command.Parameters.Add("@cod_ajuste_cbenef", SqlDbType.NVarChar).Value = cod_ajuste_cbenef;

					command.Parameters.Add("@aliquota_icms_desoneracao", SqlDbType.Decimal).Value = aliquota_icms_desoneracao;


					command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = Ncm;
					command.Parameters.Add("@cest", SqlDbType.NVarChar).Value = Cest;
					command.Parameters.Add("@CFOPSaida", SqlDbType.NVarChar).Value = CFOPSaida;
					command.Parameters.Add("@CSTSaida", SqlDbType.NVarChar).Value = CSTSaida;
					command.Parameters.Add("@fcp", SqlDbType.Decimal).Value = fcp;

					command.Parameters.Add("@ean_principal", SqlDbType.NVarChar).Value = Ean;

					if (Tran != null)
					{
						command.Transaction = Tran;
					}

					// If this first update fails, the second one never runs. The error is
					// shown in a message box and then rethrown to the caller.
					command.ExecuteNonQuery();

					// The same command object is reused, so the parameters added for the first
					// update stay in the collection. The second statement depends on the
					// @ean_principal already present to find the product, so the collection must
					// not be cleared between the two statements.
					command.CommandType = CommandType.Text;

					// Updates produto_custo through a join on produto so the EAN can select the
					// rows. Only rows for the given empresa_id change. If the product has no cost
					// row for that company, nothing changes and no error is raised.
					var sql = "UPDATE a  SET "
						+ "a.tipo_piscofins_id = @tipo_piscofins_id "
						+ ", a.cod_natureza_receita = @cod_natureza_receita  "
						+ ",a.aliquota_ecf_id = @aliquota_ecf_id"
						+ ", a.cst_pis_cofins_entrada = @cst_pis_cofins_entrada"
						+ ", a.cst_pis_cofins_saida = @cst_pis_cofins_saida "
						+ ", a.cst_codigo = @cst_cbs"
						+ ", a.cclasstrib_codigo = @codCClassTrib"
						+ ", a.aliquota_padrao_cbs = @aliquotaCBS"
						+ ", a.cbs_reducao_aliquota = @ReducaoAliquotaCBS"

						+ ", a.aliquota_padrao_ibs = @aliquotaIBS"
						+ ", a.ibs_reducao_aliquota = @ReducaoAliquotaIBS"

						+ ", a.pis_debito = @pisDebito"
						+ ", a.cofins_debito = @cofinsDebito"

						+ " from produto_custo a "
						+ " INNER JOIN produto b on a.produto_id = b.produto_id "
						+ " WHERE ean_principal = @ean_principal and a.empresa_id = @empresa_id ";

					command.CommandText = sql;

					command.Parameters.Add("@pisDebito", SqlDbType.Decimal).Value = pisDebito;
					command.Parameters.Add("@cofinsDebito", SqlDbType.Decimal).Value = cofinsDebito;

					command.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = TipoPisCofins;
					command.Parameters.Add("@cod_natureza_receita", SqlDbType.NVarChar).Value = CodNaturezaReceita;
					command.Parameters.Add("@aliquota_ecf_id", SqlDbType.Int).Value = IdAliquotaEcf;
					command.Parameters.Add("@cst_pis_cofins_entrada", SqlDbType.NVarChar).Value = cst_pis_cofins_entrada;
					command.Parameters.Add("@cst_pis_cofins_saida", SqlDbType.NVarChar).Value = cst_pis_cofins_saida;

					command.Parameters.Add("@ReducaoAliquotaCBS", SqlDbType.Decimal).Value = ReducaoAliquotaCBS;
					command.Parameters.Add("@aliquotaCBS", SqlDbType.Decimal).Value = aliquotaCBS;
					command.Parameters.Add("@codCClassTrib", SqlDbType.NVarChar).Value = codCClassTrib;
					command.Parameters.Add("@cst_cbs", SqlDbType.NVarChar).Value = cst_cbs;

					command.Parameters.Add("@ReducaoAliquotaIBS", SqlDbType.Decimal).Value = ReducaoAliquotaIBS;
					command.Parameters.Add("@aliquotaIBS", SqlDbType.Decimal).Value = aliquotaIBS;
					command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;

					// Tran was already attached before the first statement; setting it again keeps
					// the command bound to the same transaction.
					if (Tran != null)
					{
						command.Transaction = Tran;
					}

					command.ExecuteNonQuery();
				}

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw;
			}
		}

		/// <summary>
		/// Only the row for this product and company is changed. A failure is shown in a
		/// message box and then rethrown.
		/// </summary>
		public void AtualizarDadosProdutoTributacao_ReducaoBase(int produto_id, decimal ReducaoBaseCalculo, SqlTransaction Tran, int IdEmpresa )
		{

			string sql = "UPDATE produto_custo SET reducao_base_calculo = @ReducaoBaseCalculo " +
						" WHERE produto_id = @produto_id and empresa_id = @empresa_id ";

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = sql;

					command.Parameters.Add("@ReducaoBaseCalculo", SqlDbType.Decimal).Value = ReducaoBaseCalculo;
					command.Parameters.Add("@produto_id", SqlDbType.Int).Value = produto_id;

					command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;

					if (Tran != null)
					{
						command.Transaction = Tran;
					}

					command.ExecuteNonQuery();
				}

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw;
			}
		}

		/// <summary>
		/// Writes a new last-change time by product id. Unlike the other updates here, a failure is
		/// only shown in a message box and not rethrown, so a caller holding Tran carries on as if
		/// the update succeeded. A null DataEntrada gives the parameter a null Value, which
		/// SqlClient treats as unsupplied, so that case also ends in the message box.
		/// </summary>
		public void AtualizaDataAlteracao(DateTime? DataEntrada, int IdProduto, SqlTransaction Tran)
		{
			string sql = "UPDATE produto " +
						  " SET  data_ultima_alteracao = @data_ultima_alteracao " +
						  " WHERE produto_id = @produto_id ";

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = sql;

					command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
					command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = DataEntrada;

					if (Tran != null)
					{
						command.Transaction = Tran;
					}

					command.ExecuteNonQuery();
				}

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Runs whatever SQL text the caller passes and reads its first two columns as produto_id
		/// and local_estoque_id. NULLs become 0 and any further columns are ignored. The query must
		/// return integer values in those two positions, since GetInt32 does not convert other
		/// types. Nothing is changed in the database here.
		/// </summary>
		public IEnumerable<Produto> ZerarEstoque(string SQL)
		{
			using (var command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				command.CommandText = SQL;

				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						yield return new Produto
						{
							produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
							local_estoque_id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0
						};
					}
				}
			}
		}

		/// <summary>
		/// Sets quantidade to the given Quantidade, which may be any value and not only zero, and
		/// always clears quantidade_reservada. It matches one product at one location; if no such
		/// row exists, nothing is inserted.
		/// </summary>
		public void ZeraProdutoEstoque(int IdProduto, int IdLocalEstoque, decimal Quantidade, SqlTransaction Tran)
		{
			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;


					var sql = " UPDATE produto_estoque " +
							 "    SET quantidade = @quantidade " +
							 "        , quantidade_reservada = 0 " +
							 "  WHERE produto_id = @produto_id AND local_estoqueid = @local_estoqueid ";


					command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
					command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
					command.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = Quantidade;

					if (Tran != null)
					{
						command.Transaction = Tran;
					}

					command.CommandText = sql;
					command.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Marks the product's GTIN as valid and overwrites NCM and CEST in the same statement, so
		/// the three columns change together for that product id.
		/// </summary>
		public void AtualizarStatusGTIN(int IdProduto, string NCM, string CEST, SqlTransaction Tran)
		{
			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;


					var sql = " UPDATE PRODUTO "
						+ "   SET  gtin_valido='S', NCM=@NCM, CEST=@CEST "
						+ "   WHERE produto_id = @produto_id ";


					command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
					command.Parameters.Add("@NCM", SqlDbType.NVarChar).Value = NCM;
					command.Parameters.Add("@CEST", SqlDbType.NVarChar).Value = CEST;

					if (Tran != null)
					{
						command.Transaction = Tran;
					}

					command.CommandText = sql;
					command.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Returns the stock available at one location, the sum of quantidade minus
		/// quantidade_reservada over its rows. For rows (10, 2) and (5, 0) the result is 8 + 5 =
		/// 13. An aggregate without GROUP BY always yields one row, which is NULL when nothing
		/// matches and becomes 0 here.
		/// </summary>
		public decimal ValorEstoque(int IdProduto, int IdLocalEstoqueId)
		{
			var sql = "SELECT "
				+ " SUM(QUANTIDADE-QUANTIDADE_RESERVADA) as quantidade "
				+ " FROM produto_estoque (NOLOCK) "
				+ " WHERE produto_id = @produto_id " +
				 " AND local_estoqueid = @IdLocalEstoqueId";

			decimal ValorEstoque = 0;

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = sql;

					command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
					command.Parameters.Add("@IdLocalEstoqueId", SqlDbType.Int).Value = IdLocalEstoqueId;

					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (reader.HasRows)
						{
							reader.Read();

							ValorEstoque = !reader.IsDBNull(0) ? reader.GetDecimal(0) : 0;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return ValorEstoque;
		}

		/// <summary>
		/// Builds a per-month history of one product between two dates. Sales come from
		/// status_nf_saida 'F' invoices with natureza tipo 'S', excluding one CFOP, summed from
		/// quantidade. Entries are summed from quantidade_unitaria. Both are grouped by year,
		/// month, company and stock location. The literal tipo column keeps sale and entry rows
		/// distinct, so UNION cannot merge one into the other. Result column names come from the
		/// first SELECT.
		/// </summary>
		public IEnumerable<POJOS.MovimentaEstoqueLojas> ListaComprasVendaPorLojaLocalEstoque(POJOS.HistoricoCompraVenda model)
		{
			string sql = "SELECT "
						+ " YEAR(S.data_saida) AS ano "
						+ ",  MONTH(S.data_saida)"
						+ ", SUM(I.quantidade) AS quantidade "
						+ ",  'SAIDA' AS tipo "
						+ ", S.empresa_id "
						+ ",  i.local_estoque_id "
						+ " FROM nf_saida S (NOLOCK) "
						+ " INNER JOIN nf_saida_itens I(NOLOCK) ON(I.nf_saida_id = S.nf_saida_id) "
						+ " INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id) "
						+ " INNER JOIN empresa EM(NOLOCK) ON(S.empresa_id = EM.empresa_id) "

						+ " WHERE "
						+ " S.data_saida BETWEEN @data_inicial AND @data_final "
						+ " AND "
						+ " I.produto_id = @produto_id "
						+ " AND "
						+ " S.STATUS_NF_SAIDA = 'F' "
						+ " AND N.tipo = 'S' "
						+ " AND I.CFOP NOT IN('5929') "

						+ " GROUP BY "
						+ " MONTH(S.data_saida) "
						+ " , YEAR(S.data_saida) "
						+ " , S.empresa_id,  i.local_estoque_id "

						+ " UNION "

						+ " SELECT "
						+ " YEAR(E.data_entrada) AS ano "
						+ ",  MONTH(E.data_entrada) AS mes "
						+ ", SUM(I.quantidade_unitaria) AS quantidade "
						+ ", 'ENTRADA' AS tipo"
						+ ", E.empresaid"
						+ ",  i.local_estoque_id "
						+ " FROM nf_entrada E (NOLOCK) "
						+ " INNER JOIN nf_entrada_itens I(NOLOCK) ON(I.nf_entrada_id = E.nf_entrada_id) "
						+ " INNER JOIN empresa EM(NOLOCK) ON(E.empresaid = EM.empresa_id) "

						+ " WHERE "
						+ " E.data_entrada BETWEEN @data_inicial AND @data_final "
						+ " AND "
						+ " I.produto_id = @produto_id "

						+ " GROUP BY "
						+ " MONTH(E.data_entrada) "
						+ ", YEAR(E.data_entrada)"
						+ ", E.empresaid,  i.local_estoque_id order by YEAR(S.data_saida) , MONTH(S.data_saida) ";

			using (var command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				command.CommandText = sql;

				// A null model value is sent as DBNull, and BETWEEN or = against NULL matches
				// nothing, so the result is then empty. BETWEEN includes both ends of the range.
				command.Parameters.AddWithValue("@data_inicial", (object)model.data_inicial ?? DBNull.Value);
				command.Parameters.AddWithValue("@data_final", (object)model.data_final ?? DBNull.Value);
				command.Parameters.AddWithValue("@produto_id", (object)model.produto_id ?? DBNull.Value);

				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						// Mes is read as an int and stored as its string form, so month 3 becomes
						// "3" without a leading zero.
						yield return new POJOS.MovimentaEstoqueLojas()
						{
							Ano = reader.GetInt32(0),
							Mes = reader.GetInt32(1).ToString(),
							quantidade = reader.GetDecimal(2),
							tipo = reader.GetString(3),
							empresa_id = reader.GetInt32(4),
							local_estoque_id = reader.GetInt32(5),
						};
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds stock on hand as of a day by summing every movement for the product and
		/// location registered strictly before that day, rounded to three decimals. The location
		/// must belong to IdEmpresa through local_estoque; otherwise no rows match and 0 is
		/// returned.
		/// </summary>
		public decimal RetornaEstoqueRetroativoProduto(int IdProduto, int IdEmpresa, int IdLocalEstoqueId, DateTime data)
		{
			string sql = @"SELECT ROUND(SUM(M.quantidade), 3) AS estoque 
							 FROM movimenta_estoque m(NOLOCK)
							 INNER JOIN local_estoque L(NOLOCK)ON(m.local_estoqueid = L.local_estoque_id) 
							 WHERE produto_id = @produto_id 
							 AND m.local_estoqueid  = @IdLocalEstoqueId AND L.empresa_id = @EmpresaID 
							 AND cast(m.data_cadastro as date) < @data";

			decimal ValorEstoque = 0;

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = sql;

					command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
					command.Parameters.Add("@IdLocalEstoqueId", SqlDbType.Int).Value = IdLocalEstoqueId;
					command.Parameters.Add("@EmpresaID", SqlDbType.Int).Value = IdEmpresa;
					// Only the date part is sent, and data_cadastro is cast to date. Movements on
					// the given day are therefore excluded whatever their time. Passing any time
					// on day D counts movements up to the end of the day before D.
					command.Parameters.Add("@data", SqlDbType.DateTime).Value = data.Date;


					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (reader.HasRows)
						{
							reader.Read();

							ValorEstoque = !reader.IsDBNull(0) ? reader.GetDecimal(0) : 0;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return ValorEstoque;
		}

		/// <summary>
		/// Reads custo_liquido for one product and company. A missing row or a NULL both return 0,
		/// so a caller cannot tell an absent cost from a zero cost. If several rows match, only the
		/// first one read is used.
		/// </summary>
		public decimal ValorCusto(int IdProduto, int IdEmpresa)
		{
			var sql = "SELECT "
				+ " custo_liquido "
				+ " FROM produto_custo (NOLOCK) "
				+ " WHERE produto_id = @produto_id and empresa_id = @empresa_id";

			decimal ValorCusto = 0;

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = sql;

					command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
					command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;

					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (reader.HasRows)
						{
							reader.Read();

							ValorCusto = !reader.IsDBNull(0) ? reader.GetDecimal(0) : 0;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return ValorCusto;
		}

		/// <summary>
		/// Looks up the name stored for a code in anp. An unknown code or a NULL name returns an
		/// empty string.
		/// </summary>
		public string DescricaoAnp(string CodigoAnp)
		{
			var sql = "SELECT  nome_anp " +
				 " FROM anp (NOLOCK) " +
				 " WHERE codigo_anp  = @codigo_anp ";

			string nome_anp = "";

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = sql;

					command.Parameters.Add("@codigo_anp", SqlDbType.NVarChar).Value = CodigoAnp;

					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (reader.HasRows)
						{
							reader.Read();

							nome_anp = !reader.IsDBNull(0) ? reader.GetString(0) : "";
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return nome_anp;
		}

		/// <summary>
		/// Returns the first free number after the lowest run of consecutive numeric EANs, not
		/// after the highest EAN. Codes that begin with five zeros and contain only digits are
		/// gathered from produto and produto_ean, cast to BIGINT and de-duplicated. In ascending
		/// order, the query takes the first value whose successor is missing and returns that
		/// successor. With stored values 1, 2, 3, 5 it returns 4, because 3 + 1 is absent. With 1,
		/// 2, 3 it also returns 4.
		/// </summary>
		public long LocalizarUltimoEan()
		{
			string sql =
						@"WITH TodosEans AS (
                            SELECT DISTINCT ean_numerico FROM (
                                SELECT CAST(ean_principal AS BIGINT) AS ean_numerico
                                FROM produto (NOLOCK)
                                WHERE ean_principal LIKE '00000%'
                                  AND ean_principal NOT LIKE '%[^0-9]%'

                                UNION ALL

                                SELECT CAST(ean AS BIGINT)
                                FROM produto_ean (NOLOCK)
                                WHERE ean LIKE '00000%'
                                  AND ean NOT LIKE '%[^0-9]%'
                            ) AS combined
                        )
                        SELECT TOP 1 e1.ean_numerico + 1 AS MissingEAN
                        FROM TodosEans e1
                        LEFT JOIN TodosEans e2 ON e1.ean_numerico + 1 = e2.ean_numerico
                        WHERE e2.ean_numerico IS NULL
                        ORDER BY e1.ean_numerico;
            ";

			long UltimoEan = 0;

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = sql;

					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (reader.HasRows)
						{
							reader.Read();

							UltimoEan = !reader.IsDBNull(0) ? reader.GetInt64(0) : 0;
						}

						// With no matching codes the query returns no row and the value stays 0,
						// which is turned into 1. The result is a plain BIGINT number; the leading
						// zeros dropped by the cast are not restored here.
						if (UltimoEan == 0)
						{
							UltimoEan += 1;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return UltimoEan;
		}
		
		/// <summary>
		/// Returns true only when produto_uso is exactly "S". A NULL is read as "N" and a missing
		/// product leaves an empty string. The comparison is case-sensitive, so "s" gives false.
		/// </summary>
		public bool VerificarProdutoDeUso(int ProdutoId)
		{
			string SqlMontaEan = @" SELECT produto_uso 
                                    FROM produto(NOLOCK)
                                    WHERE 
										produto_id = @produto_id";

			bool produtoDeUso = false;

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = SqlMontaEan;

					command.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoId;

					using (SqlDataReader reader = command.ExecuteReader())
					{
						string produtoDeUsoStr = "";

						if (reader.HasRows)
						{
							reader.Read();

							produtoDeUsoStr = !reader.IsDBNull(0) ? reader.GetString(0) : "N";
						}

						if (produtoDeUsoStr == "S")
						{
							produtoDeUso = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return produtoDeUso;
		}
	}
}
