/*
 * Turns caller-supplied SQL text into typed report rows over the shared _connection: sales by hour
 * and day, item-level sales detail, margin analysis, monthly product totals, department totals,
 * summary maps, and PIS/COFINS and ICMS ledgers. Most methods follow one pattern: create a
 * command, apply the configured query timeout, run a reader and yield one object per row. Columns
 * are mapped by ordinal, and NULLs become 0, an empty string or a null date. These methods are
 * iterators, so they run nothing until enumerated, and the reader stays open until enumeration
 * ends. Two methods differ: one runs two fixed UPDATEs on nf_saida, and one looks up a single
 * status with a parameter.
 */
using System;
using POJOS;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace DAO
{
    public partial class NfSaidaDAO
    {

        /// <summary>
        /// Maps each row of the caller's query to a RelLucroLiquido. The SELECT must return, in
        /// this order, a date, a text month/year label, a decimal sale total, an int quantity and a
        /// decimal cost total. Each getter reads a fixed ordinal and does not convert types, so a
        /// column of another type throws InvalidCastException.
        /// </summary>
        public IEnumerable<RelLucroLiquido> RelVendasLucroLiquidoHora(string Sql)
        {

            // This runs inside an iterator, so the command is only created when the caller first
            // calls MoveNext. _connection must therefore be open at enumeration time, not just
            // when this method is called. The using blocks dispose the reader and the command when
            // the loop ends or when the enumerator is disposed early.
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The timeout comes from system configuration and is set per command. Every report
                // query in this class applies it; only the status lookup and the reset leave the
                // command's default.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                // ExecuteReader runs when enumeration starts, so an error from bad SQL or a
                // timeout surfaces from the caller's MoveNext, not from the call to this method.
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL date stays null instead of taking a default, unlike the numeric
                        // and text columns, so consumers can tell a missing date from a real one.
                        yield return new RelLucroLiquido
                        {
                            data_venda = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),
                            mes_ano = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            total_venda = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            quantidade = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            total_custo = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same row shape as the hourly report, but without the month/year label, so the ordinals
        /// shift down by one. Column 1 is the sale total, column 2 the quantity and column 3 the
        /// cost. Here the quantity is read with GetDecimal, so the query's third column must be
        /// decimal-typed.
        /// </summary>
        public IEnumerable<RelLucroLiquido> RelVendasDia(string Sql)
        {

            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new RelLucroLiquido
                        {
                            data_venda = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),
                            total_venda = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            quantidade = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            total_custo = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Each row carries invoice-level fields (id, number, series, dates, ValorNF, discount and
        /// expense) and item-level fields (item, product, quantity, prices, totals and costs).
        /// Columns 0 to 20 must match the caller's SELECT exactly in order and type.
        /// </summary>
        public IEnumerable<RelVendaPdvAnalitico> RelVendasPdvAnalitico(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // serie, ean_principal, nome_produto and Operador fall back to an empty
                        // string and both dates to null. An absent value therefore never throws
                        // during mapping; only a column of the wrong type does.
                        yield return new RelVendaPdvAnalitico
                        {
                            nf_saida_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            numero_nota = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            serie = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            DataSaida = !reader.IsDBNull(3) ? reader.GetDateTime(3) : (DateTime?)null,
                            DataCadastro = !reader.IsDBNull(4) ? reader.GetDateTime(4) : (DateTime?)null,
                            ValorNF = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            ValorDesconto = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            ValorDespesa = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            item = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0,
                            produto_id = !reader.IsDBNull(9) ? reader.GetInt32(9) : 0,
                            Quantidade = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            Desconto = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            Acrescimo = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            PrecoVenda = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,
                            ean_principal = !reader.IsDBNull(14) ? reader.GetString(14) : "",
                            nome_produto = !reader.IsDBNull(15) ? reader.GetString(15) : "",
                            Operador = !reader.IsDBNull(16) ? reader.GetString(16) : "",
                            Total = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,
                            SubTotal = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0,
                            CustoLiquido = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0,
                            CustoFinal = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Builds one margin-analysis row per result row. Columns 0 to 12 are copied as descriptive
        /// fields. Columns 13 to 22 are first read into locals so the margins can be computed
        /// before the object is built. Every derived value comes from these locals in C#, not from
        /// the query.
        /// </summary>
        public IEnumerable<RelBuyHelpVenda> RelBuyHelpVenda(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        // NULL numeric columns become 0 here. A missing tax percentage simply
                        // drops out of the tax sum, and a missing CustoVenda makes the whole value
                        // count as margin.
                        decimal Qtde = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,
                        ValorLiquido = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0,
                        ValorDescontos = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0,
                        ValorAcrescimos = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0,
                        PercICMS = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,
                        PercFCP = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0,
                        PercPIS = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0,
                        PercCOFINS = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0,
                        CustoVenda = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0,
                        CustoMedio = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;

                        // All derived values start at zero and are overwritten below in a fixed
                        // order, because each later figure depends on earlier ones.
                        decimal ValorResultante = 0,
                        PercImpostos = 0, Custo = 0, ValorResultado = 0, ValorResultadoLine = 0, MargemBrutaAntes = 0,
                        VlrImpostosAntes = 0, MargemLiquidaAntes = 0, MargemBrutaDepois = 0, VlrImpostosDepois = 0, MargemLiquidaDepois = 0;

                        // The steps below use this example: Qtde 2, ValorLiquido 100,
                        // ValorDescontos 10, ValorAcrescimos 5, percentages 18, 2, 1.65 and 7.6,
                        // and CustoVenda 30. The combined rate is 18 + 2 + 1.65 + 7.6 = 29.25
                        // percent.
                        PercImpostos = (PercICMS + PercFCP + PercPIS + PercCOFINS);
                        // Value after discounts and surcharges: 100 - 10 + 5 = 95. The Antes
                        // figures below are based on ValorLiquido, and the Depois figures on this
                        // value.
                        ValorResultante = (ValorLiquido) - (ValorDescontos) + (ValorAcrescimos);
                        // CustoVenda is treated as a per-unit cost and multiplied by quantity: 30
                        // * 2 = 60.
                        Custo = (CustoVenda * Qtde);
                        // Gross margin on the unadjusted value: 100 - 60 = 40.
                        ValorResultado = ValorLiquido - (Custo);
                        MargemBrutaAntes = ValorResultado;
                        // Taxes on the unadjusted value are rounded to two decimals: 100 * 29.25 /
                        // 100 = 29.25, so MargemLiquidaAntes is 40 - 29.25 = 10.75. Math.Round on
                        // decimal rounds a midpoint to the even digit by default.
                        VlrImpostosAntes = Math.Round((ValorLiquido * PercImpostos) / 100, 2);
                        MargemLiquidaAntes = MargemBrutaAntes - VlrImpostosAntes;
                        // Gross margin on the adjusted value: 95 - 60 = 35.
                        ValorResultadoLine = ValorResultante - Custo;
                        MargemBrutaDepois = ValorResultadoLine;
                        // Taxes on the adjusted value: 95 * 29.25 / 100 = 27.7875, rounded to
                        // 27.79. This gives MargemLiquidaDepois = 35 - 27.79 = 7.21.
                        VlrImpostosDepois = Math.Round((ValorResultante * PercImpostos) / 100, 2);
                        MargemLiquidaDepois = MargemBrutaDepois - VlrImpostosDepois;

                        // MargemLiquidaResultado is the Depois net margin minus the Antes one:
                        // 7.21 - 10.75 = -3.54 in the example. PercICMS, PercPIS and PercCOFINS
                        // are read again from the reader with the same NULL rule, so they equal
                        // the locals. ValorTaxa and PercTaxa are always 0, and IndBuyHelp is
                        // always S.
                        yield return new RelBuyHelpVenda
                        {
                            Unidade = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            Cnpj = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Data = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null,
                            Transacao = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            Pdv = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0,
                            Cupom = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0,
                            ChaveDFe = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            Sequencial = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0,
                            Produto = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0,
                            CodBarras = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            Descricao = !reader.IsDBNull(10) ? reader.GetString(10) : "",
                            CodDpto = !reader.IsDBNull(11) ? reader.GetInt32(11) : 0,
                            Departamento = !reader.IsDBNull(12) ? reader.GetString(12) : "",
                            Qtde = Qtde,
                            ValorLiquido = ValorLiquido,
                            ValorDescontos = ValorDescontos,
                            ValorAcrescimos = ValorAcrescimos,
                            ValorResultante = ValorResultante,
                            PercICMS = reader.IsDBNull(17) ? 0 : reader.GetDecimal(17),
                            PercFCP = PercFCP,
                            PercPIS = reader.IsDBNull(19) ? 0 : reader.GetDecimal(19),
                            PercCOFINS = reader.IsDBNull(20) ? 0 : reader.GetDecimal(20),
                            PercImpostos = PercImpostos,
                            Custo = Custo,
                            ValorResultado = ValorResultado,
                            MargemBrutaAntes = MargemBrutaAntes,
                            VlrImpostosAntes = VlrImpostosAntes,
                            MargemLiquidaAntes = MargemLiquidaAntes,
                            MargemBrutaDepois = MargemBrutaDepois,
                            VlrImpostosDepois = VlrImpostosDepois,
                            MargemLiquidaDepois = MargemLiquidaDepois,
                            ValorTaxa = 0,
                            PercTaxa = 0,
                            MargemLiquidaResultado = MargemLiquidaDepois - MargemLiquidaAntes,
                            IndBuyHelp = "S",
                            CustoMedio = CustoMedio,
                            CustoVenda = CustoVenda,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Yields one row per product and year, with twelve monthly values mes1 to mes12 at
        /// ordinals 4 to 15. Nothing is summed or pivoted here, so the caller's query must already
        /// return the months as columns. A NULL month becomes 0 and cannot be told apart from a
        /// true zero.
        /// </summary>
        public IEnumerable<RelVendasProduto> RelVendasProdutoAnual(string Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;


                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new RelVendasProduto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            ean = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            ano = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            mes1 = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            mes2 = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            mes3 = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            mes4 = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            mes5 = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            mes6 = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                            mes7 = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            mes8 = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            mes9 = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            mes10 = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,
                            mes11 = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0,
                            mes12 = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Uses the RelVendaPdvAnalitico type to carry only an id. Only column 0 is read into
        /// nf_saida_id, so every other property keeps its type default, and any further columns in
        /// the query are ignored.
        /// </summary>
        public IEnumerable<RelVendaPdvAnalitico> ListaIdNotaFerramentaArrasto(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new RelVendaPdvAnalitico
                        {
                            nf_saida_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,

                        };
                    }
                }
            }
        }

        /// <summary>
        /// The mapping is identical, ordinal for ordinal, to RelVendasPdvAnalitico's. The query
        /// passed here must therefore return the same 21 columns in the same order and types; only
        /// the SQL text differs between the two.
        /// </summary>
        public IEnumerable<RelVendaPdvAnalitico> RelVendasPdvAnaliticoRestaurante(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new RelVendaPdvAnalitico
                        {
                            nf_saida_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            numero_nota = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            serie = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            DataSaida = !reader.IsDBNull(3) ? reader.GetDateTime(3) : (DateTime?)null,
                            DataCadastro = !reader.IsDBNull(4) ? reader.GetDateTime(4) : (DateTime?)null,
                            ValorNF = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            ValorDesconto = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            ValorDespesa = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            item = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0,
                            produto_id = !reader.IsDBNull(9) ? reader.GetInt32(9) : 0,
                            Quantidade = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            Desconto = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            Acrescimo = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            PrecoVenda = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,
                            ean_principal = !reader.IsDBNull(14) ? reader.GetString(14) : "",
                            nome_produto = !reader.IsDBNull(15) ? reader.GetString(15) : "",
                            Operador = !reader.IsDBNull(16) ? reader.GetString(16) : "",
                            Total = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,
                            SubTotal = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0,
                            CustoLiquido = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0,
                            CustoFinal = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Yields department totals exactly as the query returns them. percentual and
        /// qte_funcionario are taken as given, with no calculation here, and a NULL in any column
        /// becomes 0 or an empty string.
        /// </summary>
        public IEnumerable<VendaDepartamento> RelVendasDepartamento(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new VendaDepartamento
                        {
                            departamento_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            nome_departamento = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            valor_venda = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            valor_custo = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            percentual = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            qte_funcionario = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Runs two fixed UPDATE statements on nf_saida that set status_sefaz to 1 and
        /// xml_enviado_sefaz to '0' on matching rows. The row counts from ExecuteNonQuery are
        /// discarded. The statements share no transaction here, so if the second one fails, the
        /// first stays applied.
        /// </summary>
        public void ReenviarNotasComErros()
        {
            try
            {

                // One command is reused for both statements by swapping CommandText. No timeout is
                // set, so the provider's default applies.
                using (var command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Matches every row whose status_sefaz is 2, whatever its chavenfe.
                    command.CommandText = " UPDATE nf_saida SET status_sefaz = 1 , xml_enviado_sefaz = '0' WHERE status_sefaz = 2";
                    command.ExecuteNonQuery();
                    // Rows changed by the first statement now have status 1, so they cannot match
                    // here. This statement only touches status 100 rows whose chavenfe equals the
                    // empty string. In SQL, a NULL chavenfe does not compare equal to '', so those
                    // rows are left as they are.
                    command.CommandText = " UPDATE nf_saida SET status_sefaz = 1, xml_enviado_sefaz = '0' WHERE status_sefaz = 100 and chavenfe =  '' ";
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Yields summary rows of date, model, series and CST with total, base and ICMS amounts.
        /// Modelo keeps only the first two characters of column 1, so a non-NULL value there must
        /// have at least two characters or Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public IEnumerable<MapaResumo> MapaResumoSerie(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new MapaResumo
                        {
                            Data = !reader.IsDBNull(0) ? reader.GetDateTime(0) : (DateTime?)null,
                            Modelo = !reader.IsDBNull(1) ? reader.GetString(1).Substring(0, 2) : "",
                            Serie = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Cst = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            Valor_Total = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            Base_Calculo = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            Icms = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same MapaResumo type with another layout. There is no model or series; instead, net,
        /// surcharge and discount amounts sit at ordinals 2 to 4. This moves the total, base and
        /// ICMS to ordinals 5 to 7. Properties not read here keep their defaults.
        /// </summary>
        public IEnumerable<MapaResumo> MapaResumoData(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new MapaResumo
                        {
                            Data = !reader.IsDBNull(0) ? reader.GetDateTime(0) : (DateTime?)null,
                            Cst = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Liquido = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            Acrescimos = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            Desconto = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            Valor_Total = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            Base_Calculo = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            Icms = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Model but no series: CST moves to ordinal 2 and the amounts to ordinals 3 to 5. Modelo
        /// is cut to two characters as in MapaResumoSerie, with the same minimum-length
        /// requirement.
        /// </summary>
        public IEnumerable<MapaResumo> MapaResumoModelo(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new MapaResumo
                        {
                            Data = !reader.IsDBNull(0) ? reader.GetDateTime(0) : (DateTime?)null,
                            Modelo = !reader.IsDBNull(1) ? reader.GetString(1).Substring(0, 2) : "",
                            Cst = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            Valor_Total = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            Base_Calculo = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            Icms = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Uses the NfSaidaItens type for PIS/COFINS rows. It reads a text type name and CST, the
        /// total, then base, rate and value for PIS, followed by the same three for COFINS. Every
        /// other NfSaidaItens property stays at its default.
        /// </summary>
        public IEnumerable<NfSaidaItens> VendasPisCofins(String Sql)
        {

            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaItens
                        {
                            nome_tipo_pis_cofins = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            cst_pis_cofins = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            valor_total = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            base_pis = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            aliquota_pis = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            valor_pis = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            base_cofins = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            aliquota_cofins = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            valor_cofins = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Returns an NfSaida holding only status_sefaz and MotivoSefaz for the given id, or null
        /// when no row matches. The IN list and the equality both apply, so any Status outside 0,
        /// 1, 2, 3, 100, 101 and 302 gives null even if the table holds it. Unlike the report
        /// methods, this method is not an iterator and queries at once.
        /// </summary>
        public NfSaida StatusSefaz(int Status)
        {

            // Stays null unless a row is read, which is what callers receive for an unmatched
            // status.
            NfSaida nf = null;

            string Sql = "SELECT status_id , motivo FROM status_sefaz (NOLOCK) WHERE status_id IN (0 , 1 , 2 , 3 , 100 , 101, 302)   AND  status_id = @status_id ";

            try
            {

                using (var command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = Sql;

                    // The id goes in as a typed Int parameter, not as part of the SQL text.
                    command.Parameters.Add("@status_id", SqlDbType.Int).Value = Status;

                    using (var reader = command.ExecuteReader())
                    {

                        // HasRows guards the single Read, so only the first matching row is used;
                        // any further rows with the same status_id are ignored.
                        if (reader.HasRows)
                        {
                            nf = new NfSaida();
                            reader.Read();
                            nf.status_sefaz = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0;
                            nf.MotivoSefaz = !reader.IsDBNull(1) ? reader.GetString(1) : "";
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return nf;

        }

        /// <summary>
        /// Yields ICMS summary lines from six columns: CST and CFOP as text, then total, ICMS base,
        /// rate and ICMS value as decimals. A NULL rate becomes 0 and cannot be told apart from a
        /// zero rate.
        /// </summary>
        public IEnumerable<LivroApuracaoIcmsSaida> RelLivroApuracaoIcms(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new LivroApuracaoIcmsSaida
                        {
                            cst = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            cfop = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            total = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            base_calc_icms = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            aliquota = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            valor_icms = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Yields ledger lines from ten columns at ordinals 0 to 9: date, number, state, model,
        /// series, accounting value, CFOP, base, rate and ICMS. Model and series must be text
        /// columns, while numero_nota must be an int column.
        /// </summary>
        public IEnumerable<LivroSaidaIcms> RelLivroSaidaIcms(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new LivroSaidaIcms
                        {
                            data_saida = !reader.IsDBNull(0) ? reader.GetDateTime(0) : (DateTime?)null,
                            numero_nota = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            uf = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            modelo = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            serie = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            valor_contabil = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            cfop = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            base_calc_icms = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            aliquota = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            valor_icms = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Yields per-CFOP totals: accounting value, ICMS base and ICMS, then
        /// valor_isentas_nao_tributadas and valor_isentas_outras at ordinals 4 and 5. Every amount
        /// defaults to 0 when NULL.
        /// </summary>
        public IEnumerable<LivroSaidaIcmsCfop> RelLivroSaidaIcmsCfop(String Sql)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new LivroSaidaIcmsCfop
                        {
                            cfop = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            valor_contabil = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            base_calc_icms = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            valor_icms = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            valor_isentas_nao_tributadas = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            valor_isentas_outras = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                        };
                    }
                }
            }
        }
    }
}
