/*
 * Reads and updates product data in a SQL Server database through the class's _connection, mapping
 * each result row onto POJOS objects by column position. Methods that return IEnumerable are
 * iterators: nothing runs until the caller starts enumerating, the reader stays open for the whole
 * enumeration, and the command and reader are disposed when the loop ends or the enumerator is
 * disposed. Several methods run SQL text passed in by the caller, so that text must return columns
 * in exactly the order and types each mapper reads. The other methods build their own queries,
 * mostly with typed parameters. They return a single object or string (null or "" when nothing
 * matches) or a count, or they perform an insert or update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using POJOS;
using System.Windows.Forms;
using System.Collections;
using MySql.Data.MySqlClient;
using MySql.Data.Types;

namespace DAO
{
    public partial class ProdutoDAO
    {
        /// <summary>
        /// Streams expiry rows from caller-supplied SQL. The query must return the EAN and the
        /// product name as strings, then the expiry as a date/time and the balance as a decimal, in
        /// that order. Because this is an iterator, the SQL runs only on the first MoveNext, so a
        /// SQL error surfaces while the caller enumerates rather than at this call.
        /// </summary>
        public IEnumerable<ProdutoValidade> RelatorioValidades(string Sql)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                // While this reader is open the connection is busy. Running another command on
                // _connection before the enumeration finishes fails unless the connection allows
                // multiple active result sets. Callers that need further queries should consume
                // the sequence fully first, for example with ToList. The same holds for every
                // iterator here.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        // A NULL expiry stays null instead of becoming a default date, so "no
                        // date" stays distinct from a real date. NULL EAN and name become "", and
                        // a NULL balance becomes 0.
                        yield return new ProdutoValidade
                        {
                            ean = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            data_validade = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
                            saldo = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns pairs of id and main EAN from caller SQL. Column 0 must be a non-null int
        /// because GetInt32 has no null check, while a NULL column 1 becomes "".
        /// </summary>
        public IEnumerable<Produto> ProdutosCadastrados(string sql)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        yield return new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            ean_principal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Works like ProdutosCadastrados but reads the product name as column 1. Neither column
        /// has an IsDBNull check, so a NULL id or name throws during enumeration.
        /// </summary>
        public IEnumerable<Produto> ListaProdutosCadastrados(string sql)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        yield return new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            nome_produto = reader.GetString(1),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Loads the four alternate sale prices, preco_venda2 to preco_venda5, of every product
        /// costed for the given company. The inner join leaves out products with no produto_custo
        /// row for that company. NULL prices become 0. These are the same columns that
        /// AtualizaTipoPreco recalculates.
        /// </summary>
        public IEnumerable<Produto> AplicaTipoPreco(int IdEmpresa)
        {
            // The NOLOCK hints read without waiting on locks, so rows being changed by another
            // open transaction can be read in their uncommitted state.
            string sSql = " SELECT P.produto_id , PC.preco_venda2 , PC.preco_venda3 , PC.preco_venda4 , PC.preco_venda5 " +
                            " FROM produto P(NOLOCK) " +
                            " INNER JOIN produto_custo PC (NOLOCK)ON(PC.produto_id = P.produto_id) " +
                            " WHERE PC.empresa_id = @empresa_id";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSql;

                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        yield return new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            preco_venda2 = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            preco_venda3 = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            preco_venda4 = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            preco_venda5 = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Sets each alternate price of every produto_custo row of the company to the base
        /// preco_venda raised by a percentage: new = preco_venda + preco_venda × pct / 100.
        /// Example: with preco_venda 10.00 and Preco2 15, the result is 10 + 150/100 = 11.50.
        /// Preco3 0 copies 10.00, and a negative value such as -10 gives 9.00. There is no product
        /// filter, so every product of that company changes in one statement.
        /// </summary>
        public void AtualizaTipoPreco(int IdEmpresa, decimal Preco2, decimal Preco3, decimal Preco4, decimal Preco5)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // preco_venda itself is never assigned here, and every price is derived from
                    // it. Running the update twice with the same percentages therefore gives the
                    // same result instead of compounding: 15 twice still yields 11.50 from 10.00.
                    command.CommandText = " UPDATE produto_custo " +
                                          "    SET " +
                                          "    preco_venda2 = preco_venda + (preco_venda * @preco_venda2) / 100 , " +
                                          "    preco_venda3 = preco_venda + (preco_venda * @preco_venda3) / 100 , " +
                                          "    preco_venda4 = preco_venda + (preco_venda * @preco_venda4) / 100, " +
                                          "    preco_venda5 = preco_venda + (preco_venda * @preco_venda5) / 100 " +
                                          "   where empresa_id=@empresa_id"; 


                    command.Parameters.Add("@preco_venda2", SqlDbType.Decimal).Value = Preco2;
                    command.Parameters.Add("@preco_venda3", SqlDbType.Decimal).Value = Preco3;
                    command.Parameters.Add("@preco_venda4", SqlDbType.Decimal).Value = Preco4;
                    command.Parameters.Add("@preco_venda5", SqlDbType.Decimal).Value = Preco5;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;

                    // The affected-row count is discarded. A company with no produto_custo rows
                    // updates nothing and raises no error.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Reports whether the product has a produto_medicamento row. It returns an object with
        /// only produto_id filled in, or null when there is no row.
        /// </summary>
        public ProdutoMedicamento LocalizarProdutoMedicamento(int IdProduto)
        {
            ProdutoMedicamento _produtomedicamento = null;

            string sSql = "SELECT produto_id " +
                          "      FROM produto_medicamento WHERE produto_id = @produto_id ";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows followed by a single Read takes the first row only. Any further
                        // rows with the same produto_id are ignored.
                        if (reader.HasRows)
                        {
                            _produtomedicamento = new ProdutoMedicamento();
                            reader.Read();
                            _produtomedicamento.produto_id = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _produtomedicamento;
        }

        /// <summary>
        /// Loads the full cost, price and tax record of one product for one company, or null when
        /// that pair has no produto_custo row. The inner join with produto also gives null when the
        /// produto row itself is missing.
        /// </summary>
        public ProdutoCusto LocalizarProdutoCusto(int IdProduto, int IdEmpresa)
        {
            ProdutoCusto _produtocusto = null;

            // The column order in this SELECT is the contract for the ordinals read below. Index 0
            // is produto_id, 14 is preco_venda, 33 and 34 are the two int ids, 35 to 37 are the
            // string codes, 38 is custo_fornecedor1 and 39 is empresa_id. Inserting or removing a
            // column here shifts every later ordinal.
            string sSql = "SELECT   pc.produto_id " +
                                        "  , pc.custo_liquido " +
                                        "  , pc.despesa_operacional " +
                                        "  , pc.icms_debito " +
                                        "  , pc.ipi_debito " +
                                        "  , pc.iss_debito " +
                                        "  , pc.pis_debito " +
                                        "  , pc.cofins_debito " +
                                        "  , pc.ir_debito " +
                                        "  , pc.cs_debito " +
                                        "  , pc.comissao_debito " +
                                        "  , pc.custo_final " +
                                        "  , pc.margem_lucro1 " +
                                        "  , pc.margem_lucro2 " +
                                        "  , pc.preco_venda " +
                                        "  , pc.preco_venda2 " +
                                        "  , pc.preco_venda3 " +
                                        "  , pc.preco_venda4 " +
                                        "  , pc.preco_venda5 " +
                                        "  , pc.preco_minimo " +
                                        "  , pc.preco_atacado " +
                                        "  , pc.preco_especial" +
                                        "  , pc.custo_fornecedor2 " +
                                        "  , pc.icms_credito " +
                                        "  , pc.pis_credito " +
                                        "  , pc.cofins_credito " +
                                        "  , pc.valor_frete " +
                                        "  , pc.valor_ipi " +
                                        "  , pc.valor_despesas " +
                                        "  , pc.valor_seguro " +
                                        "  , pc.valor_antecipacaoparcial " +
                                        "  , pc.valor_st " +
                                        "  , pc.valor_bonificacao " +
                                        "  , pc.tipo_piscofins_id" +
                                        "  , pc.aliquota_ecf_id" +
                                        "  , pc.cst_pis_cofins_entrada" +
                                        "  , pc.cst_pis_cofins_saida" +
                                        "  , pc.cod_natureza_receita" +
                                        "  , pc.custo_fornecedor1 " +
                                        "  , pc.empresa_id " +
                                        "  FROM produto p (nolock) " +
                                        "  INNER JOIN produto_custo pc (nolock) on p.produto_id = pc.produto_id" +
                                        " WHERE pc.produto_id = @produto_id and pc.empresa_id = @empresa_id";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            // Every field falls back to 0 or "" on NULL, so a zero in the returned
                            // object may be a stored zero or a missing value.
                            _produtocusto = new ProdutoCusto();
                            reader.Read();
                            _produtocusto.produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0;
                            _produtocusto.custo_liquido = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0;
                            _produtocusto.despesa_operacional = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0;
                            _produtocusto.icms_debito = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0;
                            _produtocusto.ipi_debito = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                            _produtocusto.iss_debito = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                            _produtocusto.pis_debito = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                            _produtocusto.cofins_debito = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                            _produtocusto.ir_debito = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            _produtocusto.cs_debito = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                            _produtocusto.comissao_debito = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0;
                            _produtocusto.custo_final = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                            _produtocusto.margem_lucro1 = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                            _produtocusto.margem_lucro2 = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                            _produtocusto.preco_venda = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                            _produtocusto.preco_venda2 = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;
                            _produtocusto.preco_venda3 = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0;
                            _produtocusto.preco_venda4 = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0;
                            _produtocusto.preco_venda5 = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0;
                            _produtocusto.preco_minimo = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0;
                            _produtocusto.preco_atacado = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                            _produtocusto.preco_especial = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0;
                            _produtocusto.custo_fornecedor2 = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                            _produtocusto.icms_credito = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0;
                            _produtocusto.pis_credito = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0;
                            _produtocusto.cofins_credito = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0;
                            _produtocusto.valor_frete = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0;
                            _produtocusto.valor_ipi = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0;
                            _produtocusto.valor_despesas = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0;
                            _produtocusto.valor_seguro = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0;
                            _produtocusto.valor_antecipacaoparcial = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0;
                            _produtocusto.valor_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0;
                            _produtocusto.valor_bonificacao = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                            // Ordinals 33, 34 and 39 are read with GetInt32, and 35 to 37 with
                            // GetString. A column of another SQL type at those positions throws
                            // InvalidCastException.
                            _produtocusto.tipo_piscofins_id = !reader.IsDBNull(33) ? reader.GetInt32(33) : 0;
                            _produtocusto.aliquota_ecf_id = !reader.IsDBNull(34) ? reader.GetInt32(34) : 0;
                            _produtocusto.cst_pis_cofins_entrada = !reader.IsDBNull(35) ? reader.GetString(35) : "";
                            _produtocusto.cst_pis_cofins_saida = !reader.IsDBNull(36) ? reader.GetString(36) : "";
                            _produtocusto.cod_natureza_receita = !reader.IsDBNull(37) ? reader.GetString(37) : "";
                            _produtocusto.custo_fornecedor1 = !reader.IsDBNull(38) ? reader.GetDecimal(38) : 0;
                            _produtocusto.empresa_id = !reader.IsDBNull(39) ? reader.GetInt32(39) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _produtocusto;
        }

        /// <summary>
        /// Returns the largest existing ean_principal that starts with five zeros, exactly as
        /// stored and without incrementing it, so the caller derives the following code. Returns ""
        /// when no such EAN exists or the value is NULL.
        /// </summary>
        public string retornaProximoCodigo()
        {
            // ORDER BY compares strings, not numbers. Codes of equal length sort numerically, but
            // with mixed lengths "000009" ranks above "0000010" because '9' is greater than '1' at
            // the sixth character. The codes must share one width for TOP 1 to return the
            // numerically highest one.
            string sSql = "SELECT TOP 1 \r\n" +
                            "                                EAN_PRINCIPAL\r\n" +
                            "                            FROM\r\n" +
                            "                                PRODUTO(NOLOCK)\r\n" +
                            "                            WHERE\r\n" +
                            "                                EAN_PRINCIPAL LIKE '00000%'\r\n" +
                            "                            ORDER BY\r\n" +
                            "                                EAN_PRINCIPAL DESC;\r\n" +
                            "            ";
            string ProxCodigo = "";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            ProxCodigo = !reader.IsDBNull(0) ? reader.GetString(0) : "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ProxCodigo;
        }

        /// <summary>
        /// Lists products with their price family, optionally narrowed by cWHERE. The text is
        /// appended verbatim after the FROM clause, so it must begin with a space and contain the
        /// WHERE keyword itself, plus any ORDER BY.
        /// </summary>
        public IEnumerable<FamiliaPrecoProduto> ProdutosFamiliaPreco(string cWHERE)
        {
            string sSql = "select p.familia_preco_id, p.produto_id, p.nome_produto, p.ean_principal from produto p (NOLOCK) ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty cWHERE selects every product. A null cWHERE fails this equality test,
                // but concatenating null in C# adds nothing, so null also selects every product.
                if (cWHERE == "")
                {
                    command.CommandText = sSql;
                }
                else
                {
                    command.CommandText = sSql + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        // familia_preco_id, produto_id and nome_produto are read without null
                        // checks. A product whose family id or name is NULL throws during
                        // enumeration, so cWHERE has to exclude such rows when they can occur.
                        yield return new FamiliaPrecoProduto
                        {
                            familia_preco_id = reader.GetInt32(0),
                            produto_id = reader.GetInt32(1),
                            NomeProduto = reader.GetString(2),
                            EanPrincipal = !reader.IsDBNull(3) ? reader.GetString(3) : ""
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Builds per-product available stock for one company: quantity minus reserved, summed over
        /// every stock location of that company. Only products with produto_uso 'N' and a positive
        /// total are kept. Example: 10 units with 3 reserved in one location and 5 with 5 reserved
        /// in another gives 7 + 0 = 7, so the product is returned. If the total came to 0, it would
        /// be dropped.
        /// </summary>
        public IEnumerable<Produto> ListarEstoqueNeoGrid(int IdEmpresa)
        {
            // The aliquota_ecf join selects no columns, but as an inner join it drops products
            // whose cost row has no matching aliquota. Both the cost row and the stock location
            // are restricted to IdEmpresa, which is written into the SQL text as an integer.
            string sSql = "SELECT P.produto_id , P.ean_principal , " +
                          "U.sigla_saida  , " +
                          "     SUM(E.quantidade - E.quantidade_reservada) AS quantidade " +
                          "     FROM produto_estoque E (NOLOCK) " +
                          "  INNER JOIN produto P(NOLOCK) ON(P.produto_id = E.produto_id) " +
                          "  INNER JOIN produto_custo C(NOLOCK) ON(C.produto_id = E.produto_id) " +
                          "   INNER JOIN aliquota_ecf AL(NOLOCK) ON(AL.aliquota_ecf_id = C.aliquota_ecf_id) " +
                          "  INNER JOIN unidade_medida U(NOLOCK) ON(U.unidade_medida_id = P.unidade_medida_id) " +
                          "  INNER JOIN local_estoque L(NOLOCK)ON(L.local_estoque_id = E.local_estoqueid) " +
                          " WHERE C.empresa_id = " + IdEmpresa.ToString() +
                          " AND P.produto_uso = 'N' AND L.empresa_id = " + IdEmpresa.ToString();

            string sOrderBy = " ORDER BY P.ean_principal ";


            // GROUP BY and HAVING are appended after the WHERE and before the ORDER BY, the only
            // order SQL accepts. HAVING repeats the SUM expression because SQL Server does not
            // allow the column alias there.
            sSql += " GROUP BY P.produto_id, P.ean_principal, " + "  U.sigla_saida " +
                              " HAVING SUM(E.quantidade - E.quantidade_reservada ) > 0 " + sOrderBy;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        // estoque_atual receives the summed available quantity from the query, not
                        // a stored stock column. SiglaSaida is the unit abbreviation from
                        // unidade_medida, and NULL becomes "".
                        yield return new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            ean_principal  = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            SiglaSaida = !reader.IsDBNull(2) ? reader.GetString (2) : "",
                            estoque_atual = !reader.IsDBNull (3) ? reader.GetDecimal(3) : 0,

                        };
                    }
                }
            }

        }

        /// <summary>
        /// Lists the stock movements of one product in one company stock location whose
        /// registration date falls in the range, ordered by movement id.
        /// </summary>
        public IEnumerable<ListaMovimentaEstoque> ListaMovimentaEstoque(int IdEmpresa, int IdLocalEstoque, int IdProduto, DateTime DataInicial, DateTime DataFinal)
        {
            // A negative quantity is labelled 'SAIDA', and zero or positive is labelled 'ENTRADA'.
            // Column 6 is the constant 0.00, so Estoque_Atual is always 0 from this query. The
            // LEFT JOIN keeps movements with no matching login, and their user name becomes "".
            // The date part of data_cadastro is compared with DateTime parameters, so it counts as
            // midnight of that day and both ends are inclusive. If DataInicial carries a time
            // after midnight, movements from that same day fall below it and are excluded, so
            // callers should pass date-only values.
            string sql = " SELECT ME.data_cadastro , " +
                         " ME.hora_cadastro, " +
                         "CASE WHEN ME.quantidade < 0 THEN 'SAIDA' ELSE 'ENTRADA' END AS descricao , " +
                         " ME.historico,  " +
                         " ME.estoque_anterior, ME.quantidade, " +
                         " 0.00, " +
                         "cast(ME.data_movimento as date) , " +
                         " l.nome_login, " +
                         "ME.nf_saida_id , " +
                         "ME.nf_entrada_id " +
                         "  FROM movimenta_estoque ME (NOLOCK) " +
                         "  LEFT JOIN Login l (nolock) on ME.usuario_cadastro_id = l.pessoa_id " +
                         " WHERE ME.empresa_id = @empresa_id " +
                         "   AND ME.local_estoqueid = @local_estoqueid " +
                         "    AND ME.produto_id = @produto_id and " +
                         "    cast(ME.data_cadastro as date) between (@data_inicial) and (@data_final)" +
                         " ORDER BY ME.movimenta_estoque_id ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                command.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = IdLocalEstoque;
                command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = DataInicial;
                command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = DataFinal;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        // Ordinal 0, ME.data_cadastro, goes to data_movimento, and ordinal 7, the
                        // date part of ME.data_movimento, goes to DataCadastro. hora_cadastro is
                        // read with GetTimeSpan, so that column must be an SQL time.
                        yield return new ListaMovimentaEstoque
                        {
                            data_movimento = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),
                            HoraCadastro = reader.IsDBNull(1) ? (TimeSpan?)null : reader.GetTimeSpan(1),
                            Operacao = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Historico = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            EstoqueAnterior = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            Quantidade = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            Estoque_Atual = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            DataCadastro = reader.IsDBNull(7) ? (DateTime?)null : reader.GetDateTime(7),
                            NomeUsuario = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            nf_saida_id = !reader.IsDBNull(9) ? reader.GetInt32(9) : 0,
                            nf_entrada_id = !reader.IsDBNull(10) ? reader.GetInt32(10) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Streams catalog rows from caller SQL. The query must return the 13 columns in the order
        /// mapped below: id, EAN, name, stock, preco_venda2, group id and name, minimum stock,
        /// subgroup id and name, the inativo flag, preco_venda3 and the section name. Each NULL
        /// becomes 0 or "".
        /// </summary>
        public IEnumerable<Produto> ListaProdutosMercaFacil(string sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        yield return new Produto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            ean_principal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            estoque_atual = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            preco_venda2 = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            grupo_id = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0,
                            nome_grupo = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            estoque_minimo = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            subgrupo_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0,
                            nome_sub_grupo = !reader.IsDBNull(9) ? reader.GetString (9) : "",
                            inativo = !reader.IsDBNull(10) ? reader.GetString(10): "",
                            preco_venda3 = !reader.IsDBNull (11) ? reader.GetDecimal(11): 0,
                            nome_secao = !reader.IsDBNull(12) ? reader.GetString(12) : ""

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Lists cost rows of the company for active products (inativo 'N') whose PIS/COFINS type
        /// is not id 1 and whose cod_natureza_receita is empty. A NULL code does not satisfy = ''
        /// in SQL, so only empty-string codes are listed. The inner join with tipo_piscofins also
        /// drops rows whose type id has no matching type.
        /// </summary>
        public IEnumerable<ProdutoCusto> ListaProdutosSemNaturezaReceita(int empresa_id)
        {
            string sql = "select pc.produto_id, pc.tipo_piscofins_id from produto_custo (nolock) pc " +
                  "  INNER JOIN tipo_piscofins tp ON (pc.tipo_piscofins_id  = tp.tipo_piscofins_id)  " +
                  "  INNER JOIN produto p ON (pc.produto_id  = p.produto_id ) " +
                  "  where pc.empresa_id = " + empresa_id.ToString() + " and p.inativo = 'N' and pc.tipo_piscofins_id <> 1 and pc.cod_natureza_receita = ''";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        yield return new ProdutoCusto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            tipo_piscofins_id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Point-of-sale variant of ListaProdutosMercaFacil. The caller SQL must return 8 columns
        /// in the order mapped below. Here a NULL unit abbreviation defaults to "UN" instead of "".
        /// </summary>
        public IEnumerable<Produto> ListaProdutosMercaFacilPDV(string sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        yield return new Produto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            ean_principal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            preco_venda2 = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            preco_venda3 = !reader.IsDBNull(4) ? reader.GetDecimal (4) : 0,
                            nome_secao = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            nome_grupo = !reader.IsDBNull(6) ? reader.GetString(6) : "" ,
                            SiglaSaida = !reader.IsDBNull(7) ? reader.GetString(7) : "UN"

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a produto_medicamento row for the product with every other column set to a blank
        /// value: empty strings, zeros and farmacia_popular 'N'. After this runs,
        /// LocalizarProdutoMedicamento finds the product.
        /// </summary>
        public void InserirProdutoMedicamento(int IdProduto,SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText =
                                          " INSERT INTO produto_medicamento " +
                                          " (produto_id, " +
                                          " registro_ms, " +
                                          " classe_terapeutica, " +
                                          " laboratorio_id, " +
                                          " unidade_medida_id, " +
                                          " principio_ativo, " +
                                          " substancia_id, " +
                                          " qte_emb, " +
                                          " valor_comprimido, " +
                                          " uso_medicamento , " +
                                          "farmacia_popular ) " +
                                          "VALUES " +
                                          "(@produto_id, " +
                                          " @registro_ms, " +
                                          " @classe_terapeutica, " +
                                          "@laboratorio_id, " +
                                          " @unidade_medida_id, " +
                                          " @principio_ativo, " +
                                          " @substancia_id, " +
                                          " @qte_emb, " +
                                          " @valor_comprimido, " +
                                          " @uso_medicamento , " +
                                          "@farmacia_popular )";

                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    command.Parameters.Add("@registro_ms", SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@classe_terapeutica", SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@laboratorio_id", SqlDbType.Int).Value = 0;
                    command.Parameters.Add("@unidade_medida_id", SqlDbType.Int).Value = 0;
                    command.Parameters.Add("@principio_ativo", SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@substancia_id", SqlDbType.Decimal).Value = 0;
                    command.Parameters.Add("@qte_emb", SqlDbType.Int).Value = 0;
                    command.Parameters.Add("@valor_comprimido", SqlDbType.Decimal).Value = 0;
                    command.Parameters.Add("@uso_medicamento", SqlDbType.Int).Value = 0;
                    command.Parameters.Add("@farmacia_popular", SqlDbType.NVarChar).Value = "N";

                    // The transaction is attached only when one is given. If the connection has a
                    // pending local transaction, SqlClient refuses a command that does not carry
                    // it, so callers inside a transaction must pass Tran. With null, the insert
                    // runs on its own.
                    if (Tran != null)
                        command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Counts the produto_custo rows of a company. count(*) always returns exactly one row, so
        /// the loop assigns once, and the initial 0 stays only if no row came back.
        /// </summary>
        public int TotalRegistrosProdutoCusto(int IdEmpresa)
        {
            int total = 0;

            string sql = "SELECT count(*) FROM produto_custo (NOLOCK)" +
                         " WHERE empresa_id=@empresa_id ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;

                command.CommandText = sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        total = reader.GetInt32(0);
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Same pattern for the products of one price family. The result is 0 when the family has
        /// no products.
        /// </summary>
        public int TotalProdutoFamiliaPreco(int IdFamilia)
        {
            int total = 0;

            string sql = "SELECT count(*) FROM produto(NOLOCK)" +
                         " WHERE familia_preco_id=@familia_preco_id";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.Parameters.Add("@familia_preco_id", SqlDbType.Int).Value = IdFamilia;

                command.CommandText = sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        total = reader.GetInt32(0);
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Returns the classification fields of one product that has the given NCM and a grupo_id
        /// above 0, or null when none matches. These fields are group, subgroup, category, section,
        /// department, the SPED codes, the price family and the unit. TOP 1 has no ORDER BY, so
        /// which matching product supplies the values is not fixed.
        /// </summary>
        public Produto LocalizarProdutoNCM(string ncm)
        {
            Produto _produto = null;

            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT top 1  grupo_id, subgrupo_id, categoria_id, secao_id, departamento_id, cod_genero_sped, cod_tipo_produto_sped, familia_preco_id, unidade_medida_id FROM produto(NOLOCK) ");
            sql.Append("  WHERE grupo_id > 0 and ncm=@ncm");

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = ncm;

                command.CommandText = sql.ToString();

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Because of TOP 1 the loop runs at most once. NULL ids become 0, and a
                        // NULL cod_tipo_produto_sped becomes "00" instead of "".
                        _produto = new Produto()
                        {
                            grupo_id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                            subgrupo_id = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                            categoria_id = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                            secao_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3),
                            departamento_id = reader.IsDBNull(4) ? 0 : reader.GetInt32(4),
                            cod_genero_sped = reader.IsDBNull(5) ? "" : reader.GetString(5),
                            cod_tipo_produto_sped = reader.IsDBNull(6) ? "00" : reader.GetString(6),
                            familia_preco_id = reader.IsDBNull(7) ? 0 : reader.GetInt32(7),
                            unidade_medida_id = reader.IsDBNull(8) ? 0 : reader.GetInt32(8)
                        };
                    }
                }
            }

            return _produto;
        }

        /// <summary>
        /// Runs caller SQL and returns the value in column 0 of its last row, or 0 when no rows
        /// come back. That column must be a non-null SQL int, since GetInt32 throws for bigint or
        /// decimal results and for NULL.
        /// </summary>
        public int TotalProdutoImendes(string cSql)
        {
            int total = 0;

            string sql = cSql;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        total = reader.GetInt32(0);
                    }
                }
            }

            return total;
        }

    }
}
