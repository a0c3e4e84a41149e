/*
 * Reads product data for reports and stock routines from SQL Server through the shared
 * _connection, turning each result row into a Produto, ProdutoRelatorio, ProdutoCusto,
 * SugestaoCompra or similar object. Most methods take the full SQL text from the caller and map
 * its columns strictly by position, so the query must return its columns in the order and with the
 * types each mapping expects; the others build their own fixed query. Every reading method is an
 * iterator built with yield return, so no command runs until the caller enumerates the result, and
 * the command and reader stay open until enumeration ends or the enumerator is disposed. A
 * database NULL becomes an empty string, zero or a null date wherever the column is checked with
 * IsDBNull. Two methods at the end update the carga_produto flag and its date directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using POJOS;
using System.Data.SqlClient;
using System.Data;
using System.Data.SqlTypes;
namespace DAO
{
    public partial class ProdutoDAO
    {
        /// <summary>
        /// Yields one Produto per product with only produto_id and ncm filled, ordered by NCM;
        /// because this is an iterator, each enumeration of the returned sequence runs the query
        /// again.
        /// </summary>
        public IEnumerable<Produto> listaProdutoNCM()
        {
            // In SQL Server an ascending ORDER BY puts NULL values first, so products without an
            // NCM come out at the start of the sequence, and they carry an empty ncm.
            string SQL = "SELECT produto_id, NCM FROM produto ORDER BY NCM";
            // The command is created only when the caller first calls MoveNext, not when the
            // method is called, so _connection must be open at that moment rather than at call
            // time.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = SQL;
                // While this reader is open it holds the connection, and SQL Server allows only
                // one open reader per connection unless MARS is enabled, so other commands on
                // _connection should wait until enumeration finishes.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // When Read returns false the loop ends and the using blocks dispose the
                    // reader first and then the command; a caller that stops early and disposes
                    // the enumerator triggers the same cleanup.
                    while (reader.Read())
                    {
                        // produto_id is read with GetInt32 and no IsDBNull check, so a NULL in
                        // column 0 throws SqlNullValueException, while a NULL NCM becomes an empty
                        // string.
                        yield return new Produto()
                        {
                            produto_id = reader.GetInt32(0),
                            ncm = !reader.IsDBNull(1) ? reader.GetString(1) : ""
                        };
                    }
                }
            }
        }


        #region RELATORIOS_PRODUTO

        /// <summary>
        /// Runs the caller's SQL and expects seven columns in this order: product id, main EAN,
        /// reference, description, sale price, unit of measure and stock. Sale price and stock must
        /// be decimal-typed columns, because SqlDataReader.GetDecimal does not convert int or float
        /// values and throws InvalidCastException on them.
        /// </summary>
        public IEnumerable<ProdutoRelatorio> RelatorioProduto(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The text is executed exactly as received, with no parameters added, so any
                // filter values must already be part of the string.
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Each Read moves to the next row and the object for the previous row has
                    // already been handed to the caller, so rows are streamed one at a time rather
                    // than loaded into a list.
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new ProdutoRelatorio()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Referencia = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Descricao = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            PrecoVenda = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            UnidadeMedida = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            Estoque = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0
                        };

                    }
                }
            }
        }


        /// <summary>
        /// Grade variant of the product report: six columns are expected, namely id, EAN,
        /// description, size, colour name and stock. Referencia, PrecoVenda and UnidadeMedida are
        /// not read here and keep the defaults of ProdutoRelatorio.
        /// </summary>
        public IEnumerable<ProdutoRelatorio> RelatorioProdutoGrade(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Size and colour come from columns 3 and 4, so a query that returns them in the
                // other order fills tamanho with the colour and nome_cor with the size, without
                // raising any error.
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new ProdutoRelatorio()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Descricao = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            tamanho = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            nome_cor = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            Estoque = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0
                        };

                    }
                }
            }
        }


        /// <summary>
        /// Cost and price report: eight columns are expected, and cost comes before sale price, in
        /// columns 4 and 5. Both, plus stock in column 7, must be decimal-typed in the result set.
        /// </summary>
        public IEnumerable<ProdutoRelatorio> RelatorioProdutoCustoVenda(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new ProdutoRelatorio()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Referencia = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Descricao = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            PrecoCusto = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            PrecoVenda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            UnidadeMedida = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            Estoque = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0
                        };

                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds a past stock figure per product: for each row it takes current stock, sales,
        /// sales returns and entries, and yields a Produto whose estoque_atual holds the computed
        /// earlier stock instead of the current one. Only ean_principal, custo_medio and
        /// estoque_atual are filled.
        /// </summary>
        public IEnumerable<Produto> GerarEstoqueRetroativo(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // These totals are declared outside the loop but all four inputs are
                    // reassigned from the current row before use, so no value carries over from
                    // one product to the next.
                    decimal _estoqueAtual = 0;
                    decimal _vendas = 0;
                    decimal _devol_vendas = 0;
                    decimal _entradas = 0;
                    decimal _estoqueRetroativo = 0;
                    while (reader.Read())
                    {
                        // The expected layout is 0 EAN, 1 average cost, 2 current stock, 3 sales,
                        // 4 sales returns and 5 entries; a NULL in any quantity column counts as
                        // zero in the formula below.
                        _estoqueAtual = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0;
                        _vendas = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0;
                        _devol_vendas = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        _entradas = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;

                        // Undoes the movements to reach the earlier stock: sales are added back,
                        // and entries and sales returns are taken away. For example current 10,
                        // sales 4, entries 6, returns 1 gives (10 + 4 - 6) - 1 = 7. The result can
                        // be negative when entries plus returns exceed current stock plus sales.
                        _estoqueRetroativo = (_estoqueAtual + _vendas - _entradas) - _devol_vendas;
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new Produto()
                        {
                            ean_principal = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            custo_medio = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            estoque_atual = _estoqueRetroativo,
                        };

                    }
                }
            }
        }


        /// <summary>
        /// Report of products without movement: eight columns are expected, namely id, EAN,
        /// reference, description, last purchase date, days without movement, stock and cost price.
        /// A NULL date stays null instead of being replaced by a default date.
        /// </summary>
        public IEnumerable<ProdutoRelatorio> RelatorioProdutoSemMovimento(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // This method, the inventory report and the moving-average report use the
                // configured query timeout; every other command here keeps the SqlCommand default
                // of 30 seconds.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new ProdutoRelatorio()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Referencia = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Descricao = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            DataCompra = !reader.IsDBNull(4) ? reader.GetDateTime(4) : (DateTime?)null, // Data da última compra
                            QuantidadeDias = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0, // Número de dias sem movimento
                            Estoque = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,   // Saldo em estoque
                            PrecoCusto = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0  // Preço de custo do produto no Estoque
                        };

                    }
                }
            }
        }


        /// <summary>
        /// Stock movement summary per product, with eleven columns in the order assigned below. All
        /// quantities, including opening and closing stock, are taken as the SQL computed them;
        /// nothing here checks that opening stock plus entries minus exits equals closing stock.
        /// </summary>
        public IEnumerable<MovimentacaoEstoqueProduto> RelatorioMovimentacaoEstoqueProduto(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                // Columns 4 to 10 must all be decimal-typed, since each is read with GetDecimal.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new MovimentacaoEstoqueProduto()
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            Ean = !reader.IsDBNull(1) ? reader.GetString(1) : "", // Ean principal do produto
                            nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            SiglaSaida = !reader.IsDBNull(3) ? reader.GetString(3) : "", // Unidade de medida de saída
                            EstoqueInicial = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0, // Estoque até o dia anterior da data inicial
                            Entradas = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0, // Entradas por compras e conversões
                            Saidas = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0, // Saídas por vendas e conversões
                            EstoqueFinal = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0, // Estoque na data final
                            Compras = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,      // Compras
                            Vendas = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,      // Vendas
                            Devol_Vendas = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0 // Devolução de Vendas
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Purchase suggestion based on minimum stock: ten columns are expected, and the suggested
        /// quantity is read from column 9 as the SQL produced it, not calculated here from the
        /// minimum, ideal and current stock columns.
        /// </summary>
        public IEnumerable<SugestaoCompra> RelatorioSugestaoComprasEstoqueMinimo(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new SugestaoCompra()
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EAN = !reader.IsDBNull(1) ? reader.GetString(1) : "", // Ean principal do produto
                            nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            UnMedida = !reader.IsDBNull(3) ? reader.GetString(3) : "",// Unidade de medida de saída
                            data_compra = !reader.IsDBNull(4) ? reader.GetDateTime(4) : (DateTime?)null, // Data da última compra
                            PrecoCusto = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0, // Preço de custo do produto no Estoque
                            estoque_minimo = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,   // Estoque mínimo
                            estoque_ideal = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,  // estoque ideal
                            estoque_atual = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            Quantidade_Sugerida = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0
                        };

                    }
                }
            }
        }


        /// <summary>
        /// Purchase suggestion based on purchase forecast, filling the same SugestaoCompra type
        /// with a different twelve-column layout. Last purchase quantity is column 4 and its date
        /// column 5, the supplier name is column 8, and the ordered quantity and MGD come last. The
        /// two suggestion methods cannot share one query, because in this layout a date column sits
        /// where the other method reads cost.
        /// </summary>
        public IEnumerable<SugestaoCompra> RelatorioSugestaoComprasPrevisaoCompras(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new SugestaoCompra()
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EAN = !reader.IsDBNull(1) ? reader.GetString(1) : "", // Ean principal do produto
                            nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            UnMedida = !reader.IsDBNull(3) ? reader.GetString(3) : "",// Unidade de medida de saída
                            Quantidade_Ultima_Compra = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0, // Quantidade última compra
                            data_compra = !reader.IsDBNull(5) ? reader.GetDateTime(5) : (DateTime?)null, // Data da última compra                        
                            PrecoCusto = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0, // Preço de custo do produto no Estoque
                            estoque_minimo = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,   // Estoque mínimo
                            NomeFornecedor = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            estoque_atual = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                            quantidade_pedido = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            MGD = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0
                        };

                    }
                }
            }
        }

        /// <summary>
        /// Tax report with sixteen columns: identification and NCM/CEST first, then ICMS and
        /// PIS/COFINS rates and revenue nature code as text, and then the IBS/CBS fields. Only
        /// columns 10 to 13, the CBS and IBS rates and reductions, are decimals; every other tax
        /// column, including both CST codes, must be a string column.
        /// </summary>
        public IEnumerable<ProdutoRelatorio> RelatorioProdutoTributacao(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new ProdutoRelatorio()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Ncm = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Cest = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            Descricao = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            AliquotaICMS = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            AliquotaPisCofins = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            CodNaturezaReceita = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            cst_ibs_cbs = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            codigo_cclasstrib = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            aliquota_cbs = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            reducao_cbs = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            aliquota_ibs = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            reducao_ibs = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,
                            cst_piscofins = !reader.IsDBNull(14) ? reader.GetString(14) : "",
                            cst_icms = !reader.IsDBNull(15) ? reader.GetString(15) : ""
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Cloud variant of the tax report: the first eight columns match the method above, but
        /// columns 8 to 11 carry the benefit fields and the ICMS percentage and base reduction
        /// instead of the IBS/CBS data, and only twelve columns are read.
        /// </summary>
        public IEnumerable<ProdutoRelatorio> RelatorioProdutoTributacaoNuvem(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new ProdutoRelatorio()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Ncm = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Cest = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            Descricao = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            AliquotaICMS = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            AliquotaPisCofins = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            CodNaturezaReceita = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            Cbenef = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            codCbenef = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            percentual_icms = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            reducao_base_icms = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0
                        };

                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Yields id and average cost for products whose produto_uso is 'N', ordered by id.
        /// </summary>
        public IEnumerable<Produto> ListaProdutoCustoMedio()
        {
            // Because all joins are INNER, a product is left out if it lacks a matching stock,
            // cost, rate, unit or stock location row, and it appears once per matching
            // combination, so a product stored in two stock locations is yielded twice. NOLOCK
            // lets the query read rows that other transactions have not yet committed.
            string SQL = "SELECT P.produto_id, P.custo_medio FROM PRODUTO as P (NOLOCK) INNER JOIN produto_estoque PE(NOLOCK) ON(p.produto_id = PE.produto_id) INNER JOIN produto_custo PC(NOLOCK) ON(p.produto_id = PC.produto_id) INNER JOIN aliquota_ecf AL (NOLOCK) ON (AL.aliquota_ecf_id = PC.aliquota_ecf_id) INNER JOIN unidade_medida U (NOLOCK) ON (U.unidade_medida_id = P.unidade_medida_id) INNER JOIN local_estoque L(NOLOCK)ON(PE.local_estoqueid = L.local_estoque_id) WHERE P.produto_uso = 'N' order by P.produto_id";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = SQL;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Produto()
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            custo_medio = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Relatorio quatro precos
        /// </summary>
        public IEnumerable<ProdutoRelatorio> RelatorioProduto4Precos(string Sql)
        {
            // Four-price report: ten columns are expected, with the four sale prices in columns 4
            // to 7 between the description and the unit of measure. A NULL price becomes zero, so
            // a zero in PrecoVenda2 to PrecoVenda4 can mean either no price or a stored zero.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new ProdutoRelatorio()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Referencia = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Descricao = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            PrecoVenda = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            PrecoVenda2 = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            PrecoVenda3 = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            PrecoVenda4 = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            UnidadeMedida = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            Estoque = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0
                        };

                    }
                }
            }
        }

        /// <summary>
        /// produtos preco varejo atacado minimo
        /// </summary>
        public IEnumerable<ProdutoRelatorio> RelatorioProdutoTipoPreco(string Sql)
        {
            // Only four columns are read: id, EAN, description and one price. Which price type
            // ends up in PrecoVenda depends entirely on the caller's SQL, and all other
            // ProdutoRelatorio fields keep their defaults.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new ProdutoRelatorio()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Descricao = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            PrecoVenda = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                        };

                    }
                }
            }
        }


        /// <summary>
        /// relatorio produto inventario
        /// </summary>
        public IEnumerable<ProdutoRelatorioInventario> RelatorioProdutoInventario(string Sql)
        {
            // Inventory report with nine columns, run with the configured query timeout because it
            // can be slow.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Total and TotalParcial are not read from the query; each item starts
                        // with both at zero, so any totals must be worked out after enumeration.
                        yield return new ProdutoRelatorioInventario()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Referencia = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Descricao = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            UnidadeMedida = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            Estoque = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            PrecoCusto = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            ncm = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            Aliquota = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            Total = 0,
                            TotalParcial = 0
                        };

                    }
                }
            }
        }


        /// <summary>
        /// Yields one row per stock movement, with product data, movement id, date, quantity and
        /// cost, for moving-average calculations; it uses the configured timeout.
        /// </summary>
        public IEnumerable<MovimentoMediaMovel> RelatorioMovimentosMediaMovel(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // IdMovimento goes through Convert.ToInt64 on GetValue, so the column may be
                    // int, bigint or numeric without a cast error, whereas GetDecimal and
                    // GetDateTime elsewhere need exact types. A NULL date becomes
                    // DateTime.MinValue, so callers that sort or filter by date will see those
                    // rows as the earliest.
                    while (reader.Read())
                    {
                        //retorna um item e aguarda até o próximo MoveNext
                        yield return new MovimentoMediaMovel()
                        {
                            IdProduto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            EanPrincipal = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Referencia = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Descricao = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            UnidadeMedida = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            ncm = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            Aliquota = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            IdMovimento = !reader.IsDBNull(7) ? Convert.ToInt64(reader.GetValue(7)) : 0,
                            DataMovimento = !reader.IsDBNull(8) ? reader.GetDateTime(8) : DateTime.MinValue,
                            Quantidade = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                            PrecoCusto = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Custo produto,Carregar tabela produto_custo
        /// </summary>
        public IEnumerable<ProdutoCusto> TodosProdutosCusto(string _WHERE)
        {
            // The select list fixes the ordinal mapping used below: 45 columns, from produto_id at
            // 0 to simples_nacional at 44. Inserting, removing or reordering a column here shifts
            // every index after it. Column 3 is computed as the ICMS rate minus its base reduction
            // and cast to numeric(14,2); for example icms 18 with a 33.33 reduction gives 18 -
            // 5.9994 = 12.0006, stored as 12.00.
            string SQL = "SELECT   pc.produto_id" +
                "  , pc.custo_liquido" +
                "  , pc.despesa_operacional" +
                "  , cast(AL.icms - ((AL.icms*AL.reducao_base_calculo)/100) as numeric (14,2)) as aliquota_reduzida" +
                "  , pc.ipi_debito" +
                "  , pc.iss_debito" +
                "  , pc.pis_debito" +
                "  , pc.cofins_debito" +
                "  , pc.ir_debito" +
                "  , pc.cs_debito" +
                "  , pc.comissao_debito" +
                "  , pc.custo_final" +
                "  , pc.margem_lucro1" +
                "  , pc.margem_lucro2" +
                "  , pc.preco_venda" +
                "  , pc.preco_venda2" +
                "  , pc.preco_venda3" +
                "  , pc.preco_venda4" +
                "  , pc.preco_venda5" +
                "  , pc.preco_minimo" +
                "  , pc.preco_atacado" +
                "  ,  pc.preco_especial" +
                "  , pc.custo_fornecedor2" +
                "  , pc.icms_credito" +
                "  , pc.pis_credito" +
                "  , pc.cofins_credito" +
                "  , pc.valor_frete" +
                "  , pc.valor_ipi" +
                "  , pc.valor_despesas" +
                "  , pc.valor_seguro" +
                "  , pc.valor_antecipacaoparcial" +
                "  , pc.valor_st" +
                "  , pc.valor_bonificacao" +
                "  ,  pc.tipo_piscofins_id" +
                "  ,  pc.aliquota_ecf_id" +
                "  ,  pc.cst_pis_cofins_entrada" +
                "  ,  pc.cst_pis_cofins_saida" +
                "  ,  pc.cod_natureza_receita" +
                "  ,  pc.custo_fornecedor1" +
                "  , pc.qte_emb" +
                "  , pc.quantidade" +
                "  , pc.nf_entrada_id" +
                "  , pc.data_compra"+
                "  , pc.empresa_id"+
                "  , pc.simples_nacional "+
                "  FROM produto_custo pc (NOLOCK) " +
                " INNER JOIN produto p (NOLOCK) ON (p.produto_id = pc.produto_id) " +
                " INNER JOIN aliquota_ecf AL (NOLOCK) ON (pc.aliquota_ecf_id = AL.aliquota_ecf_id) " +
                "";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // _WHERE is appended after a single space, right after the joins, so it can hold a
                // WHERE clause, an ORDER BY or both; an empty string returns every cost row that
                // has a matching product and rate.
                command.CommandText = SQL + " " + _WHERE;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // icms_debito receives the computed reduced rate from column 3, not a
                        // stored pc.icms_debito value; all other fields map one to one to the
                        // produto_custo columns in the order of the select list.
                        yield return new ProdutoCusto()
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            custo_liquido = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            despesa_operacional = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            icms_debito = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            ipi_debito = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            iss_debito = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            pis_debito = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            cofins_debito = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            ir_debito = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            cs_debito = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                            comissao_debito = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            custo_final = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            margem_lucro1 = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            margem_lucro2 = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,
                            preco_venda = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0,
                            preco_venda2 = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0,
                            preco_venda3 = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0,
                            preco_venda4 = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,
                            preco_venda5 = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0,
                            preco_minimo = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0,
                            preco_atacado = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0,
                            preco_especial = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0,
                            custo_fornecedor2 = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0,
                            icms_credito = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0,
                            pis_credito = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0,
                            cofins_credito = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0,
                            valor_frete = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0,
                            valor_ipi = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0,
                            valor_despesas = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0,
                            valor_seguro = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0,
                            valor_antecipacaoparcial = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0,
                            valor_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0,
                            valor_bonificacao = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0,
                            tipo_piscofins_id = !reader.IsDBNull(33) ? reader.GetInt32(33) : 0,
                            aliquota_ecf_id = !reader.IsDBNull(34) ? reader.GetInt32(34) : 0,
                            cst_pis_cofins_entrada = !reader.IsDBNull(35) ? reader.GetString(35) : "",
                            cst_pis_cofins_saida = !reader.IsDBNull(36) ? reader.GetString(36) : "",
                            cod_natureza_receita = !reader.IsDBNull(37) ? reader.GetString(37) : "",
                            custo_fornecedor1 = !reader.IsDBNull(38) ? reader.GetDecimal(38) : 0,
                            qte_emb = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0,
                            quantidade = !reader.IsDBNull(40) ? reader.GetDecimal(40) : 0,
                            nf_entrada_id = !reader.IsDBNull(41) ? reader.GetInt32(41) : 0,
                            data_compra = !reader.IsDBNull(42) ? reader.GetDateTime(42) : (DateTime?)null,
                            empresa_id = !reader.IsDBNull(43) ? reader.GetInt32(43) : 0,
                            simples_nacional = !reader.IsDBNull(44) ? reader.GetDecimal(44) : 0
                        };

                    }
                }
            }
        }


        /// <summary>
        /// produto custo,carregar natureza,tipo_piscofins inicio do modulo
        /// Carregar tabela Natureza Receita e tipo_piscofins
        /// Inicio do Módulo
        /// </summary>
        public IEnumerable<ProdutoCusto> TodosProdutosNaturezaReceita(string Sql)
        {
            // Reads only two columns, PIS/COFINS type id and revenue nature code, into otherwise
            // empty ProdutoCusto objects, using whatever SQL the caller supplies.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ProdutoCusto()
                        {
                            tipo_piscofins_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            cod_natureza_receita = !reader.IsDBNull(1) ? reader.GetString(1) : ""
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Clears the carga_produto flag on every product that has it set to 'S', in a single
        /// UPDATE.
        /// </summary>
        public void LimparCargaProduto()
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The number of affected rows returned by ExecuteNonQuery is discarded, so the
                    // caller cannot tell whether any product was flagged.
                    command.CommandText = " UPDATE produto SET carga_produto = 'N' WHERE carga_produto = 'S' ";
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller sees the SqlException as raised by ExecuteNonQuery.
                throw;
            }
        }

        /// <summary>
        /// Stamps data_ultima_carga on every product still flagged with carga_produto = 'S'.
        /// </summary>
        public void MarcarCargaProduto()
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // getdate() takes the database server's clock, not the client's. Since the
                    // WHERE clause depends on the flag, this must run before LimparCargaProduto;
                    // called after it, no row matches and no date is set.
                    command.CommandText = " UPDATE produto SET data_ultima_carga = getdate()  WHERE carga_produto = 'S' ";

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
