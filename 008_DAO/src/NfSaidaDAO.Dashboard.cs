/*
 * Reads sale-invoice rows, item lines, payments, installments and stored XML by running SQL text,
 * and maps each result row onto the POJOS models by column position; one method writes XML into
 * nf_saida_xml_temp. Every reader method is an iterator, so its command is created and executed
 * only when the caller starts enumerating. The command and reader stay open until enumeration ends
 * or the enumerator is disposed, so _connection must be open for that whole time. A SqlConnection
 * also rejects a second open reader unless multiple active result sets are enabled. The five
 * dashboard reports share LerAppDash, which streams rows, and ValorAppDash, which turns numeric
 * cells into decimals.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        /// <summary>
        /// Runs the caller's SQL as given, with the default command timeout because none is set
        /// here. The select list must deliver 14 columns in the order read below, from cpfcnpj at 0
        /// to status_sefaz at 13, with matching SQL types, because each cell is fetched by position
        /// with a typed getter.
        /// </summary>
        public IEnumerable<NfSaida> ListaVendaMercaFacilPDV(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())

                    while (reader.Read())
                    {
                        // Every column is guarded by IsDBNull, so a NULL becomes an empty string,
                        // 0 or a null date. A non-NULL cell of a different type, for example a
                        // bigint in column 2, still makes GetInt32 throw.
                        NfSaida p = new NfSaida()
                        {
                            cpfcnpj = (!reader.IsDBNull(0)) ? reader.GetString(0) : ""
                            ,
                            data_saida = (!reader.IsDBNull(1)) ? (DateTime?)reader.GetDateTime(1) : null
                            ,
                            nf_saida_id = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0
                            ,
                            numero_nota = (!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0
                            ,
                            serie = (!reader.IsDBNull(4)) ? reader.GetString(4) : ""
                            ,
                            modelo = (!reader.IsDBNull(5)) ? reader.GetString(5) : ""
                            ,
                            usuario_cadastro_id = (!reader.IsDBNull(6)) ? reader.GetInt32(6) : 0
                            ,
                            terminal_id = (!reader.IsDBNull(7)) ? reader.GetInt32(7) : 0
                            ,
                            data_cadastro = (!reader.IsDBNull(8)) ? (DateTime?)reader.GetDateTime(8) : null
                            ,
                            valor_produtos = (!reader.IsDBNull(9)) ? reader.GetDecimal(9) : 0
                            ,
                            valor_nf = (!reader.IsDBNull(10)) ? reader.GetDecimal(10) : 0
                            ,
                            clube_desconto_transacao_id = (!reader.IsDBNull(11)) ? reader.GetString(11) : ""
                            ,
                            clube_desconto_client_id = (!reader.IsDBNull(12)) ? reader.GetString(12) : ""
                            ,
                            status_sefaz = (!reader.IsDBNull(13)) ? reader.GetInt32(13) : 0
                        };
                        // Rows are yielded one at a time, so a caller that stops early (First,
                        // break) disposes the enumerator and with it the reader and the command.
                        yield return p;
                    }
            }
        }

        /// <summary>
        /// Lists invoices with their total and the net sum of their payments so the two can be
        /// compared. _where is appended right after the last join, so it must supply the WHERE
        /// clause and any ORDER BY, using the aliases S, A, N, V and PV.
        /// </summary>
        public IEnumerable< NfSaida> ComparaNfSaidaNfSaidaPagamentos(string _where)
        {
            // The correlated subquery sums valor minus troco over the invoice's payment rows:
            // payments of 50 with 5 change and 60 with 0 change give 105. An invoice with no
            // payment rows gets NULL, which the reader turns into 0. The inner joins leave out
            // invoices whose pessoa, natureza_operacao, vendedor or pessoa_venda row is missing.
            string Sql = @" SELECT  S.nf_saida_id, S.numero_nota , S.serie, S.modelo , " +
                            "    s.valor_nf,       (SELECT  SUM(valor - troco) FROM nf_saida_pagamentos S2(NOLOCK) " +
                            "    where s2.nf_saida_id = s.nf_saida_id) " +
                            "    FROM nf_saida S(NOLOCK) " +
                            " INNER JOIN pessoa A (NOLOCK)on(A.pessoa_id = S.pessoa_id) " +
                            " INNER JOIN natureza_operacao N(NOLOCK) on(N.natureza_operacao_id = S.natureza_operacao_id) " +
                            " INNER JOIN pessoa v(NOLOCK) on(V.pessoa_id = S.vendedor_id) " +
                            "inner join pessoa_venda PV(NOLOCK)on(PV.pessoa_id = V.pessoa_id) " + _where;
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())

                    while (reader.Read())
                    {
                        // The payment sum in column 5 is stored in valor_produtos, so on these
                        // objects that property holds the paid amount, not a products value.
                        yield return new NfSaida()
                        {
                            nf_saida_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0
                            ,
                            numero_nota = (!reader.IsDBNull(1)) ? reader.GetInt32(1) : 0
                            ,
                            serie = (!reader.IsDBNull(2)) ? reader.GetString(2) : ""
                            ,
                            modelo = (!reader.IsDBNull(3)) ? reader.GetString(3) : ""
                            ,
                            valor_nf = (!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0
                            ,
                            valor_produtos = (!reader.IsDBNull(5)) ? reader.GetDecimal(5) : 0                            
                        };
                    }
            }
        }

        /// <summary>
        /// Reads item lines with the configured query timeout. The nine columns must come in the
        /// order EAN, product name, sigla, quantity, price, discount, expenses, total and default
        /// price, with the numeric ones as SQL decimal, because GetDecimal does no conversion,
        /// unlike ValorAppDash.
        /// </summary>
        public IEnumerable<NfSaidaItens> Itens_Espelho_sintetico(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        yield return new NfSaidaItens()
                        {
                            EAN = (!reader.IsDBNull(0)) ? reader.GetString(0) : ""
                            ,
                            NomeProduto = (!reader.IsDBNull(1)) ? reader.GetString(1) : ""
                            ,
                            sigla = (!reader.IsDBNull(2)) ? reader.GetString(2) : ""
                            ,
                            quantidade = (!reader.IsDBNull(3)) ? reader.GetDecimal(3) : 0
                            ,
                            preco_venda = (!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0
                            ,
                            valor_desconto = (!reader.IsDBNull(5)) ? reader.GetDecimal(5) : 0
                            ,
                            valor_despesas = (!reader.IsDBNull(6)) ? reader.GetDecimal(6) : 0
                            ,
                            valor_total = (!reader.IsDBNull(7)) ? reader.GetDecimal(7) : 0
                            ,
                            preco_venda_padrao = (!reader.IsDBNull(8)) ? reader.GetDecimal(8) : 0
                        };
                    }
            }
        }

        /// <summary>
        /// Column order is nf_saida_id, valor_desconto, valor_despesas, valor_nf. Every other
        /// property of the returned NfSaida keeps its default value.
        /// </summary>
        public IEnumerable<NfSaida> ListaNotasReprocessaDespesa(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        yield return new NfSaida()
                        {
                            nf_saida_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0
                            ,
                            valor_desconto = (!reader.IsDBNull(1)) ? reader.GetDecimal(1) : 0
                            ,
                            valor_despesas = (!reader.IsDBNull(2)) ? reader.GetDecimal(2) : 0
                            ,
                            valor_nf = (!reader.IsDBNull(3)) ? reader.GetDecimal(3) : 0
                        };
                    }
            }
        }

        /// <summary>
        /// Pairs each nf_saida_id with the text in column 1, stored in lista_notas_importada; a
        /// NULL text becomes an empty string.
        /// </summary>
        public IEnumerable<NfSaida> ListaNotasImportadas(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        yield return new NfSaida()
                        {
                            nf_saida_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0
                            ,
                            lista_notas_importada = (!reader.IsDBNull(1)) ? reader.GetString(1) : ""
                        };
                    }
            }
        }

        /// <summary>
        /// Yields one payment-method name and amount per row. Any grouping or summing must come
        /// from the caller's SQL.
        /// </summary>
        public IEnumerable<NfSaidaPagamento> pagamentos_Espelho_sintetico(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        yield return new NfSaidaPagamento()
                        {
                            FormaPagamento = (!reader.IsDBNull(0)) ? reader.GetString(0) : ""
                            ,
                            valor = (!reader.IsDBNull(1)) ? reader.GetDecimal(1) : 0
                        };
                    }
            }
        }

        /// <summary>
        /// Yields a due date and an amount per row. A NULL due date stays null instead of becoming
        /// a default date.
        /// </summary>
        public IEnumerable<NfSaidaFaturas> faturas_Espelho_sintetico(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        yield return new NfSaidaFaturas()
                        {
                            Vencimento = (!reader.IsDBNull(0)) ? (DateTime?)reader.GetDateTime(0) : null
                            ,
                            valor = (!reader.IsDBNull(1)) ? reader.GetDecimal(1) : 0
                        };
                    }
            }
        }

        /// <summary>
        /// Streams every row of nf_saida_xml with no filter, so the result grows with the table.
        /// Each XML column is read whole with GetString, and NULLs become empty strings.
        /// </summary>
        public  IEnumerable<NfSaidaXml> NfSaidaXml()
        {
            // The NOLOCK hint reads without shared locks, so rows written by uncommitted
            // transactions can appear.
            string Sql = " select nf_saida_id ,  xml_retorno , xml_envio , xml_cancelamento  from nf_saida_xml (NOLOCK) ";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        yield return new NfSaidaXml()
                        {
                            nf_saida_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0
                            ,
                            xml_retorno = (!reader.IsDBNull(1)) ? reader.GetString(1) : ""
                            ,
                            xml_envio = (!reader.IsDBNull(2)) ? reader.GetString(2) : ""
                            ,
                            xml_cancelamento = (!reader.IsDBNull(3)) ? reader.GetString(3) : ""

                        };
                    }
            }
        }

        /// <summary>
        /// Uses the same mapping as NfSaidaXml, but only for XML rows that have a matching nf_saida
        /// row. _where filters through the aliases NS and NSX.
        /// </summary>
        public IEnumerable<NfSaidaXml> NfSaidaXmlPeriodo(string _where)
        {
            string Sql = " select NS.nf_saida_id ,  NSX.xml_retorno , NSX.xml_envio , NSX.xml_cancelamento  from nf_saida (NOLOCK)  NS " +
                         " INNER JOIN nf_saida_xml (NOLOCK)  NSX ON (ns.nf_saida_id = NSX.nf_saida_id) ";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                // A single space is inserted before _where, so _where must start with its own
                // WHERE keyword.
                command.CommandText = Sql + " " + _where;
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        yield return new NfSaidaXml()
                        {
                            nf_saida_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0
                            ,
                            xml_retorno = (!reader.IsDBNull(1)) ? reader.GetString(1) : ""
                            ,
                            xml_envio = (!reader.IsDBNull(2)) ? reader.GetString(2) : ""
                            ,
                            xml_cancelamento = (!reader.IsDBNull(3)) ? reader.GetString(3) : ""

                        };
                    }
            }
        }

        /// <summary>
        /// Inserts the invoice's three XML texts into nf_saida_xml_temp and returns the same model
        /// object unchanged; nothing generated by the database is read back.
        /// </summary>
        public NfSaida InserirNfSaidaXmlTemp( NfSaida model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO nf_saida_xml_temp(nf_saida_id, xml_envio " +
                        ",   xml_cancelamento , xml_retorno) " +
                                          " VALUES(@nf_saida_id, @xml_envio  " +
                        ",   @xml_cancelamento , @xml_retorno )";
                    // A parameter whose Value is C# null counts as not supplied and makes the
                    // INSERT fail, so each null XML string is mapped to DBNull.Value to store SQL
                    // NULL. NVarChar with no size takes its length from the value.
                    if (model.xml_envio == null)
                        command.Parameters.Add("@xml_envio", System.Data.SqlDbType.NVarChar).Value = DBNull.Value;
                    else
                        command.Parameters.Add("@xml_envio", System.Data.SqlDbType.NVarChar).Value = model.xml_envio;

                    if (model.xml_cancelamento == null)
                        command.Parameters.Add("@xml_cancelamento", System.Data.SqlDbType.NVarChar).Value = DBNull.Value;
                    else
                        command.Parameters.Add("@xml_cancelamento", System.Data.SqlDbType.NVarChar).Value = model.xml_cancelamento;

                    if (model.xml_retorno == null)
                        command.Parameters.Add("@xml_retorno", System.Data.SqlDbType.NVarChar).Value = DBNull.Value;
                    else
                        command.Parameters.Add("@xml_retorno", System.Data.SqlDbType.NVarChar).Value = model.xml_retorno;

                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = model.nf_saida_id;

                    // When tran is given, the insert joins it and commits or rolls back with it.
                    // When tran is null, the insert commits on its own, and SqlClient rejects a
                    // command without a transaction on a connection that has a pending local
                    // transaction.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }


                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {

                // The exception goes back to the caller; no rollback is done here, so ending the
                // transaction is left to whoever owns tran.
                throw e;
            }
            return model;

        }
    

        /// <summary>
        /// Dashboard reports: each runs the SQL built by AppDashBll and reads its columns by position.
        /// </summary>
        public IEnumerable<AppDashReceitaDespesa> RelReceitasDespesasAppDash(string Sql)
        {
            // Builds each model as soon as its row arrives, because LerAppDash hands back the same
            // reader for every row. Month and year go through Convert.ToString, so 3 becomes "3"
            // and NULL becomes an empty string.
            foreach (SqlDataReader reader in LerAppDash(Sql))
                yield return new AppDashReceitaDespesa { mes = Convert.ToString(reader[0]), ano = Convert.ToString(reader[1]), vendas = ValorAppDash(reader, 2), cmv = ValorAppDash(reader, 3), devolucoes = ValorAppDash(reader, 4), despesas = ValorAppDash(reader, 5) };
        }

        public IEnumerable<AppDashReceitaDespesa> RelVendasComprasAppDash(string Sql)
        {
            // Only vendas and compras are set; the other AppDashReceitaDespesa amounts keep their
            // defaults.
            foreach (SqlDataReader reader in LerAppDash(Sql))
                yield return new AppDashReceitaDespesa { mes = Convert.ToString(reader[0]), ano = Convert.ToString(reader[1]), vendas = ValorAppDash(reader, 2), compras = ValorAppDash(reader, 3) };
        }

        public IEnumerable<RelLucroLiquido> RelVendasLucroLiquidoAnualAppDash(string Sql)
        {
            // Columns 2 to 4 fill total_venda, total_custo and total_custo2, in that order.
            foreach (SqlDataReader reader in LerAppDash(Sql))
                yield return new RelLucroLiquido { mes = Convert.ToString(reader[0]), ano = Convert.ToString(reader[1]), total_venda = ValorAppDash(reader, 2), total_custo = ValorAppDash(reader, 3), total_custo2 = ValorAppDash(reader, 4) };
        }

        public IEnumerable<RelVendasFormaPagamentoData> RelVendasFormaPagamentoMensal(string Sql)
        {
            // Column 2 carries the payment-method name as text. Each row pairs one month and year
            // with one method and its amount.
            foreach (SqlDataReader reader in LerAppDash(Sql))
                yield return new RelVendasFormaPagamentoData { mes = Convert.ToString(reader[0]), ano = Convert.ToString(reader[1]), nome_forma_pagamento = Convert.ToString(reader[2]), valor = ValorAppDash(reader, 3) };
        }

        public IEnumerable<CurvaABC> RelCurvaABCProdutoTop10(string Sql)
        {
            // Rows keep the order the SQL returns them in; any top-10 limit or ranking must come
            // from the SQL itself.
            foreach (SqlDataReader reader in LerAppDash(Sql))
                yield return new CurvaABC { ean = Convert.ToString(reader[0]), nome = Convert.ToString(reader[1]), quantidade = ValorAppDash(reader, 2), total_venda = ValorAppDash(reader, 3) };
        }

        /// <summary>
        /// Executes Sql with the configured timeout and yields the one shared reader, positioned on
        /// each row in turn. A yielded reader is valid only until the next MoveNext: keeping it and
        /// reading later gives the next row's data, or, after the loop, a closed reader. Leaving
        /// the foreach early disposes the reader and the command.
        /// </summary>
        private IEnumerable<SqlDataReader> LerAppDash(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return reader;
                }
            }
        }

        /// <summary>
        /// Returns 0 for NULL, and otherwise converts whatever numeric type the column has (int
        /// sums, float, money, decimal) to decimal; an int 1500 becomes 1500m. A text cell that
        /// does not hold a number makes Convert.ToDecimal throw.
        /// </summary>
        private static decimal ValorAppDash(SqlDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? 0 : Convert.ToDecimal(reader.GetValue(i));
        }
    }
}
