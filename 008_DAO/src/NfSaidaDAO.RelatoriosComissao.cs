/*
 * Runs sales-invoice report queries and maps each row to a typed object, and also reads, inserts,
 * clears and deletes rows in nf_saida and nf_saida_xml and their child tables. Every method
 * creates its own SqlCommand from the shared _connection, so that connection must already be open.
 * The report methods take complete SQL text from the caller and are lazy iterators: the query only
 * runs when enumeration starts, and the reader stays open until enumeration ends or is disposed.
 * The write methods accept an optional SqlTransaction and attach it when it is not null.
 * ExcluirMovimento deletes child rows before their parent invoices, because each child delete
 * finds its rows by joining to NF_SAIDA.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using POJOS;
using DB;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        /// <summary>
        /// Maps each row of the caller's query by column position: UF, CFOP, then five decimal
        /// totals. A NULL text column becomes "" and a NULL decimal becomes 0, so a partly empty
        /// row still yields an object. Because this is an iterator, none of this runs until the
        /// result is enumerated.
        /// </summary>
        public IEnumerable<LivroSaidaIcmsCfopUf> RelLivroSaidaIcmsUf(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            { 
                command.CommandType = System.Data.CommandType.Text;
                // Only some of the report readers in this class set the configured query timeout.
                // Those that do not keep the SqlCommand default.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = (Sql);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The query must return its columns in this exact order and with these
                        // types. GetString or GetDecimal throws if a column has any other SQL
                        // type.
                        yield return new LivroSaidaIcmsCfopUf()
                        {
                            uf = (reader.IsDBNull(0) ? "" : reader.GetString(0)),
                            cfop = (reader.IsDBNull(1) ? "" : reader.GetString(1)),
                            valor_contabil = (reader.IsDBNull(2) ? 0 : reader.GetDecimal(2)),
                            base_calc_icms = (reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)),
                            valor_icms = (reader.IsDBNull(4) ? 0 : reader.GetDecimal(4)),
                            valor_isentas_nao_tributadas = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5)),
                            valor_isentas_outras = (reader.IsDBNull(6) ? 0 : reader.GetDecimal(6))
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps each row of the caller's query to a PIS/COFINS summary: the CST text, a total, then
        /// base, rate and value for PIS and then for COFINS in positions 2 to 7. A NULL CST becomes
        /// "" and every NULL number becomes 0.
        /// </summary>
        public IEnumerable<ApuracaoPisCofinsSaida> ApuracaoPisCofinsSaida(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = (Sql);
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Positions 2–4 belong to PIS and 5–7 to COFINS. Reordering the SELECT
                        // without changing these indexes would swap the two taxes silently.
                        yield return new ApuracaoPisCofinsSaida()
                        {
                            cst = (reader.IsDBNull(0) ? "" : reader.GetString(0)),
                            total = (reader.IsDBNull(1) ? 0 : reader.GetDecimal(1)),
                            base_pis = (reader.IsDBNull(2) ? 0 : reader.GetDecimal(2)),
                            aliquota_pis = (reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)),
                            valor_pis = (reader.IsDBNull(4) ? 0 : reader.GetDecimal(4)),
                            base_cofins = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5)),
                            aliquota_cofins = (reader.IsDBNull(6) ? 0 : reader.GetDecimal(6)),
                            valor_cofins = (reader.IsDBNull(7) ? 0 : reader.GetDecimal(7))
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Reads terminal, number and access key for the nf_saida rows whose ids appear in Notas, a
        /// comma-separated list. Each id is bound as its own int parameter, so no caller text
        /// reaches the SQL itself.
        /// </summary>
        public IEnumerable<NfSaida> NotasReferenciadasModelo55(string Notas)
        {
            // The {0} placeholder is later replaced by the parameter names. It never receives the
            // raw ids.
            String SqlNotasRef =
                " SELECT terminal_id , numero_nota , chavenfe" +
                "  FROM nf_saida (NOLOCK)  " +
                "  WHERE nf_saida_id IN ({0}) "; 

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                var parametrosNotas = new List<string>();
                // A null Notas is treated as "". Splitting "12, 7,x" gives three tokens.
                foreach (string nota in (Notas ?? "").Split(','))
                {
                    int idNota;
                    // Tokens that are not integers are skipped and leave no gap in the numbering.
                    // In "12, 7,x", only 12 and 7 are bound, and "x" is dropped.
                    if (int.TryParse(nota.Trim(), out idNota))
                    {
                        // The name is taken from the current list size, so the names run @nota0,
                        // @nota1 and so on. Each name is unique within this command.
                        string nomeParametro = "@nota" + parametrosNotas.Count;
                        command.Parameters.Add(nomeParametro, System.Data.SqlDbType.Int).Value = idNota;
                        parametrosNotas.Add(nomeParametro);
                    }
                }
                // For "12, 7" this produces "... WHERE nf_saida_id IN (@nota0,@nota1)", with
                // @nota0 = 12 and @nota1 = 7.
                command.CommandText = string.Format(SqlNotasRef, string.Join(",", parametrosNotas));
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // All three columns are read without a NULL check. A row with a NULL
                        // terminal, number or key makes the read throw.
                        yield return new NfSaida()
                        {
                            terminal_id = reader.GetInt32(0),
                            numero_nota = reader.GetInt32(1),
                            chavenfe = reader.GetString(2)
                        };
                    }
                }
            }
        }


 
        /// <summary>
        /// Maps each row of the caller's commission-by-order query: note number, client name, exit
        /// date, invoice value, commission rate and commission value.
        /// </summary>
        public IEnumerable<VendasComissaPedido> RelVendasComissaoPedido(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = (Sql);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column 0 must be non-NULL because it is read directly. A NULL date
                        // becomes a null DateTime? instead of a default date, so callers can tell
                        // it apart from a real value.
                        yield return new VendasComissaPedido()
                        {
                            numero_nota = (reader.GetInt32(0)),
                            nome_cliente = (reader.IsDBNull(1) ? "" : reader.GetString(1)),
                            data_saida = (reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2)),
                            valor_nf = (reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)),
                            comissao = (reader.IsDBNull(4) ? 0 : reader.GetDecimal(4)),
                            valor_comissao = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5))
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps each product row of the detailed commission query, from product id and name through
        /// quantity, price, discount, expenses, sale total, commission rate and commission total,
        /// up to the operation nature and the seller.
        /// </summary>
        public IEnumerable<VendasComissaAnalitico> RelVendasComissaoAnalitico(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = (Sql);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only produto_id at position 0 is read without a NULL check. All other
                        // columns fall back to "" or 0, including a NULL seller id, which becomes
                        // 0.
                        yield return new VendasComissaAnalitico()
                        {
                            produto_id = (reader.GetInt32(0)),
                            nome_produto = (reader.IsDBNull(1) ? "" : reader.GetString(1)),
                            quantidade = (reader.IsDBNull(2) ? 0 : reader.GetDecimal(2)),
                            preco_venda = (reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)),
                            valor_desconto = (reader.IsDBNull(4) ? 0 : reader.GetDecimal(4)),
                            valor_despesas = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5)),
                            total_venda = (reader.IsDBNull(6) ? 0 : reader.GetDecimal(6)),
                            percentual_comissao = (reader.IsDBNull(7) ? 0 : reader.GetDecimal(7)),
                            total_comissao = (reader.IsDBNull(8) ? 0 : reader.GetDecimal(8)),
                            NaturezaOperacao = (reader.IsDBNull(9) ? "" : reader.GetString(9)),
                            Vendedor_id = (reader.IsDBNull(10) ? 0 : reader.GetInt32(10)),
                            NomeVendedor = (reader.IsDBNull(11) ? "" : reader.GetString(11))
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps each row of the commission summary grouped by group name: group, sale total,
        /// commission total, operation nature, seller id and seller name. Every column is
        /// NULL-checked.
        /// </summary>
        public IEnumerable<VendasComissaSinteticoGrupo> RelVendasComissaoSinteticoGrupo(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = (Sql);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL group or seller name becomes "" and a NULL seller id becomes 0,
                        // so such rows still appear in the result.
                        yield return new VendasComissaSinteticoGrupo()
                        {
                            nome_grupo = (reader.IsDBNull(0) ? "" : reader.GetString(0)),
                            total_venda = (reader.IsDBNull(1) ? 0 : reader.GetDecimal(1)),
                            total_comissao = (reader.IsDBNull(2) ? 0 : reader.GetDecimal(2)),
                            NaturezaOperacao = (reader.IsDBNull(3) ? "" : reader.GetString(3)),
                            VendedorId = (reader.IsDBNull(4) ? 0 : reader.GetInt32(4)),
                            NomeVendedor = (reader.IsDBNull(5) ? "" : reader.GetString(5))
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps each row of the commission summary per invoice. Number, series, model, person name
        /// and seller name are read without NULL checks and must be present in every row.
        /// </summary>
        public IEnumerable<VendasComissaSinteticoNota> RelVendasComissaoSinteticoNota(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = (Sql);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Position 8, the operation nature, is the only column this method reads
                        // that RelVendasComissaoSinteticoSobras does not.
                        yield return new VendasComissaSinteticoNota()
                        {
                            numero_nota = (reader.GetInt32(0)),
                            serie = (reader.GetString(1)),
                            modelo = (reader.GetString(2)),
                            data_saida = (reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3)),
                            nome_pessoa = (reader.GetString(4)),
                            total_venda = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5)),
                            total_comissao = (reader.IsDBNull(6) ? 0 : reader.GetDecimal(6)),
                            nome_vendedor = (reader.GetString(7)),
                            NaturezaOperacao =(reader.IsDBNull(8) ? "" : reader.GetString(8))
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same type as RelVendasComissaoSinteticoNota and reads the same first eight
        /// positions. NaturezaOperacao is never assigned here and keeps the type's default, so the
        /// query may have as few as eight columns.
        /// </summary>
        public IEnumerable<VendasComissaSinteticoNota> RelVendasComissaoSinteticoSobras(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = (Sql);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Series, model, person name and seller name (positions 1, 2, 4 and 7) are
                        // read without NULL checks.
                        yield return new VendasComissaSinteticoNota()
                        {
                            numero_nota = (reader.GetInt32(0)),
                            serie = (reader.GetString(1)),
                            modelo = (reader.GetString(2)),
                            data_saida = (reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3)),
                            nome_pessoa = (reader.GetString(4)),
                            total_venda = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5)),
                            total_comissao = (reader.IsDBNull(6) ? 0 : reader.GetDecimal(6)),
                            nome_vendedor = (reader.GetString(7))
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps each row of the per-sale summary query into one VendasResumoPDV. This covers ids,
        /// number, series, model, date, customer, the product, discount, expense and invoice
        /// values, seller, operation nature, payment form name and the amount for that form.
        /// </summary>
        public IEnumerable<VendasResumoPDV> RelVendasResumoPDV(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = (Sql);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Positions 0 to 4 (invoice id, pre-sale id, number, series and model)
                        // must be non-NULL. The remaining columns fall back to "", 0 or a null
                        // date.
                        yield return new VendasResumoPDV()
                        {
                            nf_saida_id = (reader.GetInt32(0)),
                            pre_venda_id = (reader.GetInt32(1)),
                            numero_nota = (reader.GetInt32(2)),
                            serie = (reader.GetString(3)),
                            modelo = (reader.GetString(4)),
                            data_saida = (reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5)),
                            nome_pessoa = (reader.IsDBNull(6) ? "" : reader.GetString(6)),
                            valor_produto = (reader.IsDBNull(7) ? 0 : reader.GetDecimal(7)),
                            valor_desconto = (reader.IsDBNull(8) ? 0 : reader.GetDecimal(8)),
                            valor_despesa = (reader.IsDBNull(9) ? 0 : reader.GetDecimal(9)),
                            valor_nf = (reader.IsDBNull(10) ? 0 : reader.GetDecimal(10)),
                            nome_vendedor = (reader.IsDBNull(11) ? "" : reader.GetString(11)),
                            NaturezaOperacao = (reader.IsDBNull(12) ? "" : reader.GetString(12)),
                            NomeFormaPagamento = (reader.IsDBNull(13) ? "" : reader.GetString(13)),
                            valor_forma = (reader.IsDBNull(14) ? 0: reader.GetDecimal(14))
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the nf_saida_xml rows of one invoice. Returns true when at least one row was
        /// removed and false when the invoice had none.
        /// </summary>
        public Boolean ExcluirNfSaidaXml(int IdNfSaida, SqlTransaction Tran)
        {
            bool response = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = ("DELETE FROM nf_saida_xml " +
                                      " WHERE nf_saida_id=@Id"); 
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdNfSaida;
                    // With a null Tran the delete runs on the connection alone. If the connection
                    // has a pending local transaction, SqlClient requires that transaction to be
                    // passed here.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    // ExecuteNonQuery returns the affected row count. Any count above zero counts
                    // as success, so duplicate XML rows for one invoice are all removed and still
                    // give true.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        response = true;
                    }
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            return response;
        }
        
        /// <summary>
        /// Deletes every invoice whose data_saida lies in the inclusive range, together with its
        /// XML, payments, item production and item rows. Returns true if any of the five statements
        /// removed at least one row.
        /// </summary>
        public Boolean ExcluirMovimento(DateTime dataInicial, DateTime dataFinal)
        {
            // Nothing is deleted unless ConexaoSql.SetarConexao holds "2". In every other case the
            // method returns false before building any command.
            if(ConexaoSql.SetarConexao != "2")
            {
                return false;
            }

            // This parent delete is only built here. It runs last, after all child tables, because
            // the child deletes locate their rows by joining to NF_SAIDA, and that join would find
            // nothing once the invoices were gone.
            string sqlNF = "DELETE NS FROM NF_SAIDA NS " +
                                  "  WHERE NS.data_saida between @dataInicial and @dataFinal ";
            bool response = false;
            try
            {

                // One command is reused for all five statements. Only CommandText changes between
                // executions.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // The two date parameters are added once and serve every statement. BETWEEN
                    // includes both ends, so with dataFinal at 00:00 of a day, exits later on that
                    // same day fall outside the range.
                    command.Parameters.Add("@dataInicial", System.Data.SqlDbType.DateTime).Value = dataInicial;
                    command.Parameters.Add("@dataFinal", System.Data.SqlDbType.DateTime).Value = dataFinal;

                    // This is step 1: the XML rows of the invoices in range, matched through
                    // nf_saida_id.
                    string sqlNFXML = "DELETE NX FROM NF_SAIDA_XML NX " +
                                  "  INNER JOIN NF_SAIDA NS " +
                                  " ON NX.nf_saida_id = NS.nf_saida_id " +
                                  "  WHERE NS.data_saida between @dataInicial and @dataFinal ";

                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = (sqlNFXML);

                    if (command.ExecuteNonQuery() > 0)
                    {
                        response = true;
                    }


                    // This is step 2: the payment rows of those invoices.
                    string sqlNFPG = "DELETE NX FROM NF_SAIDA_PAGAMENTOS NX " +
                                  "  INNER JOIN NF_SAIDA NS " +
                                  " ON NX.nf_saida_id = NS.nf_saida_id " +
                                  "  WHERE NS.data_saida between @dataInicial and @dataFinal ";

                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = (sqlNFPG);

                    if (command.ExecuteNonQuery() > 0)
                    {
                        response = true;
                    }


                    // This is step 3: production rows hang off items rather than invoices. They
                    // are reached through two joins and so must be deleted before step 4 removes
                    // the items.
                    string sqlNFIP = "DELETE NIP FROM nf_saida_itens_producao NIP " +
                                  "  INNER JOIN NF_SAIDA_ITENS NI " +
                                  "  ON NI.nf_saida_itens_id = NIP.nf_saida_itens_id " +
                                  "  INNER JOIN NF_SAIDA NS " +
                                  "  ON NI.nf_saida_id = NS.nf_saida_id " +
                                  "  WHERE NS.data_saida between @dataInicial and @dataFinal ";

                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = (sqlNFIP);

                    if (command.ExecuteNonQuery() > 0)
                    {
                        response = true;
                    }

                    // This is step 4: the item rows. Step 3 depends on them still existing.
                    string sqlNFI = "DELETE NX FROM NF_SAIDA_ITENS NX " +
                                    "  INNER JOIN NF_SAIDA NS " +
                                    " ON NX.nf_saida_id = NS.nf_saida_id " +
                                    "  WHERE NS.data_saida between @dataInicial and @dataFinal ";

                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = (sqlNFI);

                    if (command.ExecuteNonQuery() > 0)
                    {
                        response = true;
                    }

                    // This is step 5: the invoices themselves. Each step sets response to true
                    // only on a nonzero count and never back to false, so the result is true if
                    // any step deleted anything.
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = (sqlNF);

                    if (command.ExecuteNonQuery() > 0)
                    {
                        response = true;
                    }

                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            // None of the five statements is given a transaction. Each one is applied
            // independently as it executes.
            return response;
        }
       
        /// <summary>
        /// Inserts one nf_saida_xml row for model.nf_saida_id with its three XML texts. Returns the
        /// same model object, which the method does not change.
        /// </summary>
        public NfSaida InserirNfSaidaXml(NfSaida model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = ("INSERT INTO nf_saida_xml" +
                        "(nf_saida_id, xml_envio ,   xml_cancelamento , xml_retorno)" +
                        " VALUES(@nf_saida_id, @xml_envio ,   @xml_cancelamento , @xml_retorno )"); 

                    // A null property is stored as an empty text, as InserirRegistro does.
                    if (model.xml_envio == null)
                    {
                        command.Parameters.Add("@xml_envio", System.Data.SqlDbType.NVarChar).Value = ""; 
                    }
                    else
                    {
                        command.Parameters.Add("@xml_envio", System.Data.SqlDbType.NVarChar).Value = model.xml_envio; 
                    }

                    if (model.xml_cancelamento == null)
                    {
                        command.Parameters.Add("@xml_cancelamento", System.Data.SqlDbType.NVarChar).Value = ""; 
                    }
                    else
                    {
                        command.Parameters.Add("@xml_cancelamento", System.Data.SqlDbType.NVarChar).Value = model.xml_cancelamento; 
                    }

                    if (model.xml_retorno == null)
                    {
                        command.Parameters.Add("@xml_retorno", System.Data.SqlDbType.NVarChar).Value = ""; 
                    }
                    else
                    {
                        command.Parameters.Add("@xml_retorno", System.Data.SqlDbType.NVarChar).Value = model.xml_retorno; 
                    }

                    // Parameters are bound by name, so the order in which they are added does not
                    // need to match the VALUES list.
                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = model.nf_saida_id;
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }
                    command.ExecuteNonQuery();
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            // The row count from ExecuteNonQuery is not checked. A failed insert surfaces only as
            // the rethrown exception.
            return model;
        }
         
        /// <summary>
        /// Checks whether nf_saida_xml has a row for the invoice. It returns an NfSaida with only
        /// nf_saida_id set when a row exists, and null when none does.
        /// </summary>
        public NfSaida LocalizarRegistroNfSaidaXml(int IdNfSaida, SqlTransaction Tran)
        {
            NfSaida response = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = (" SELECT nf_saida_id FROM nf_saida_xml " +
                                      " WHERE nf_saida_id=@Id");
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdNfSaida;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows is checked before Read, so null is the signal for "no XML row".
                        // If several rows exist, only the first is read.
                        if (reader.HasRows)
                        {
                            response = new NfSaida();
                            // Read must come before GetInt32, because a new reader is positioned
                            // before its first row.
                            reader.Read();
                            response.nf_saida_id = reader.GetInt32(0);
                        }
                    }
                } 
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return response;
        }

        #region Utils

        /// <summary>
        /// Loads only the requested nf_saida columns for one invoice and copies each into the
        /// NfSaida property of the same name through reflection. Returns null when the invoice does
        /// not exist.
        /// </summary>
        public NfSaida LocalizarRegistroByIdNfSaida(int IdNfSaida, List<string> camposRetorno)

        {
            NfSaida response = null;
            try
            {
                // Each column name is wrapped in brackets with any "]" doubled, so a name cannot
                // end the quoted identifier early. For example, valor]x becomes [valor]]x].
                var campos = string.Join(",", camposRetorno.Select(c => "[" + c.Replace("]", "]]") + "]"));

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // Only the column list comes from camposRetorno. The invoice id itself is
                    // passed as a parameter.
                    command.CommandText = ("SELECT " + campos + " FROM nf_saida " +
                                       " WHERE nf_saida_id=@Id");
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdNfSaida;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // When the id matches no row, response stays null. Otherwise the first
                        // row's values are copied onto a fresh NfSaida.
                        if (reader.HasRows)
                        {
                            response = new NfSaida();
                            reader.Read();

                            // The loop uses the original, unquoted names. Each one must match a
                            // public NfSaida property exactly, because GetProperty looks it up by
                            // that same string.
                            foreach (string nomeCampo in camposRetorno)
                            {
                                // GetOrdinal resolves the name back to its position in the result,
                                // so the order in camposRetorno does not need to match any
                                // property order.
                                var index = reader.GetOrdinal(nomeCampo);

                                if (index != -1)
                                {
                                    // NULL columns are skipped, so their properties keep the
                                    // values a new NfSaida starts with.
                                    if (!reader.IsDBNull(index))
                                    {
                                        // The CLR type name of the column, such as "Int32" for an
                                        // int column or "String" for varchar, chooses which typed
                                        // getter is used below.
                                        var tipo = reader.GetFieldType(index).Name;

                                        // Only these five type names are copied. A column of any
                                        // other CLR type matches no case and leaves its property
                                        // unchanged.
                                        switch (tipo)
                                        {
                                            case "Int32":
                                                response.GetType()
                                                .GetProperty(nomeCampo)
                                                .SetValue(response, reader.GetInt32(index));
                                                break;
                                            case "String":
                                                response.GetType()
                                                .GetProperty(nomeCampo)
                                                .SetValue(response, reader.GetString(index));
                                                break;
                                            case "DateTime":
                                                response.GetType()
                                                .GetProperty(nomeCampo)
                                                .SetValue(response, reader.GetDateTime(index));
                                                break;
                                            case "Boolean":
                                                response.GetType()
                                                .GetProperty(nomeCampo)
                                                .SetValue(response, reader.GetBoolean(index));
                                                break;
                                            case "Double":
                                                response.GetType()
                                                .GetProperty(nomeCampo)
                                                .SetValue(response, reader.GetDouble(index));
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return response;
        }

        #endregion

        #region Campos
        /// <summary>
        /// Sets xml_retorno, xml_envio and xml_cancelamento to empty strings on the nf_saida row
        /// itself. The separate nf_saida_xml table is not touched.
        /// </summary>
        public void LimpaXml(int IdNotaFiscal, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // All three columns are cleared in one statement, so within a transaction they
                    // change together. An id with no matching row updates nothing and raises no
                    // error.
                    command.CommandText = (" UPDATE nf_saida " +
                                           "   SET   xml_retorno = '' , " +
                                           "   xml_envio = '' , " +
                                           "   xml_cancelamento = ''" +
                                           "   WHERE nf_saida_id = @nf_saida_id");

                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = IdNotaFiscal; 

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Clears only xml_retorno, and only in nf_saida_xml. The sent and cancellation XML of that
        /// invoice stay as they are.
        /// </summary>
        public void LimpaXmlRetorno(int IdNotaFiscal, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // If the invoice has several nf_saida_xml rows, all of them are cleared. If it
                    // has none, nothing happens and no error is raised.
                    command.CommandText = (" UPDATE nf_saida_xml " +
                                           "   SET   xml_retorno = ''  " +
                                           "   WHERE nf_saida_id = @nf_saida_id");

                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = IdNotaFiscal;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Records the discount-club transaction id on the invoice; a null IdTransacaoClube is
        /// stored as NULL.
        /// </summary>
        public void AtualizaIdTransacaoClubeDesconto(int IdNotaFiscal, 
            String IdTransacaoClube, bool ClinteId_MercaFacilPdv, 
            SqlTransaction Tran)
        {
            // The boolean is stored as the text "S" when true and "N" when false. "N" is the
            // starting value, so false needs no branch.
            String localclinteId_MercaFacilPdv = "N";
            try
            {
                if (ClinteId_MercaFacilPdv)
                {
                    localclinteId_MercaFacilPdv = "S";
                }
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = (" UPDATE nf_saida " +
                                           "   SET   clube_desconto_transacao_id = @IdTransacaoClube, " +
                                           "   clube_desconto_client_id = @ClinteId " +
                                           "   WHERE nf_saida_id = @nf_saida_id");

                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = IdNotaFiscal;
                    command.Parameters.Add("@IdTransacaoClube", System.Data.SqlDbType.NVarChar).Value = (object)IdTransacaoClube ?? DBNull.Value;
                    // clube_desconto_client_id always receives "S" or "N", never NULL, whatever
                    // IdTransacaoClube holds.
                    command.Parameters.Add("@ClinteId", System.Data.SqlDbType.NVarChar).Value = localclinteId_MercaFacilPdv;
                   

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

         /// <summary>
         /// Marks one invoice's discount-club data as synchronized by setting
         /// clube_desconto_sincronizado to 'S'.
         /// </summary>
         public void AtualizaSincronizacaoClubeDescontos(int IdNotaFiscal
        ,SqlTransaction Tran)
        {
           
            try
            {
                 
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // Only the 'S' value is written here; no method in this class writes any other
                    // value to this column.
                    command.CommandText = (" UPDATE nf_saida " +
                                           "   SET   clube_desconto_sincronizado = 'S' " +
                                           "   WHERE nf_saida_id = @nf_saida_id");

                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = IdNotaFiscal;
                     

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    // The affected row count is ignored, so an unknown invoice id passes silently.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Maps the caller's query by position into NfSaida rows. These carry the invoice totals
        /// and taxes, dates, pre-sale and seller ids, and customer name, id, district and phones,
        /// plus Empresa. No timeout is set, so the SqlCommand default applies.
        /// </summary>
        public IEnumerable<NfSaida> ListaCuponsClubeDesconto(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // Unlike the write methods, no transaction is attached. On a connection with a
                // pending local transaction, SqlClient rejects this command.
                command.CommandText = (Sql);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaida()
                        {
                            numero_nota = (reader.IsDBNull(0) ? 0 : reader.GetInt32(0)),
                            Pessoa = (reader.IsDBNull(1) ? "" : reader.GetString(1)),
                            base_icms = (reader.IsDBNull(2) ? 0 : reader.GetDecimal(2)),
                            valor_icms = (reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)),
                            base_icms_st = (reader.IsDBNull(4) ? 0 : reader.GetDecimal(4)),
                            valor_icms_st = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5)),
                            valor_frete = (reader.IsDBNull(6) ? 0 : reader.GetDecimal(6)),
                            valor_despesas = (reader.IsDBNull(7) ? 0 : reader.GetDecimal(7)),
                            valor_produtos = (reader.IsDBNull(8) ? 0 : reader.GetDecimal(8)),
                            valor_nf = (reader.IsDBNull(9) ? 0 : reader.GetDecimal(9)),
                            valor_desconto = (reader.IsDBNull(10) ? 0 : reader.GetDecimal(10)),
                            valor_ipi = (reader.IsDBNull(11) ? 0 : reader.GetDecimal(11)),
                            data_emissao = (reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12)),
                            data_saida = (reader.IsDBNull(13) ? (DateTime?)null : reader.GetDateTime(13)),
                            pre_venda_id = (reader.IsDBNull(14) ? 0 : reader.GetInt32(14)),
                            vendedor_id = (reader.IsDBNull(15) ? 0 : reader.GetInt32(15)),
                            nome_pessoa = (reader.IsDBNull(16) ? "" : reader.GetString(16)),
                            pessoa_id = (reader.IsDBNull(17) ? 0 : reader.GetInt32(17)),
                            bairro = (reader.IsDBNull(18) ? "" : reader.GetString(18)),
                            residencial = (reader.IsDBNull(19) ? "" : reader.GetString(19)),
                            celular = (reader.IsDBNull(20) ? "" : reader.GetString(20)),
                            Empresa = (reader.IsDBNull(21) ? "" : reader.GetString(21))
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Reads the same 22 positions as ListaCuponsClubeDesconto and adds observacao at position
        /// 22, so its query must return at least 23 columns.
        /// </summary>
        public IEnumerable<NfSaida> Cabecalho(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = (Sql);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Every column is NULL-checked here. Numbers fall back to 0, texts to ""
                        // and dates to null, so even a sparse header row maps without throwing.
                        yield return new NfSaida()
                        {
                           
                            numero_nota = (reader.IsDBNull(0) ? 0 : reader.GetInt32(0)),
                            Pessoa = (reader.IsDBNull(1) ? "" : reader.GetString(1)),
                            base_icms = (reader.IsDBNull(2) ? 0 : reader.GetDecimal(2)),
                            valor_icms = (reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)),
                            base_icms_st = (reader.IsDBNull(4) ? 0 : reader.GetDecimal(4)),
                            valor_icms_st = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5)),
                            valor_frete = (reader.IsDBNull(6) ? 0 : reader.GetDecimal(6)),
                            valor_despesas = (reader.IsDBNull(7) ? 0 : reader.GetDecimal(7)),
                            valor_produtos = (reader.IsDBNull(8) ? 0 : reader.GetDecimal(8)),
                            valor_nf = (reader.IsDBNull(9) ? 0 : reader.GetDecimal(9)),
                            valor_desconto = (reader.IsDBNull(10) ? 0 : reader.GetDecimal(10)),
                            valor_ipi = (reader.IsDBNull(11) ? 0 : reader.GetDecimal(11)),
                            data_emissao = (reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12)),
                            data_saida = (reader.IsDBNull(13) ? (DateTime?)null : reader.GetDateTime(13)),
                            pre_venda_id = (reader.IsDBNull(14) ? 0 : reader.GetInt32(14)),
                            vendedor_id = (reader.IsDBNull(15) ? 0 : reader.GetInt32(15)),
                            nome_pessoa = (reader.IsDBNull(16) ? "" : reader.GetString(16)),
                            pessoa_id = (reader.IsDBNull(17) ? 0 : reader.GetInt32(17)),
                            bairro = (reader.IsDBNull(18) ? "" : reader.GetString(18)),
                            residencial = (reader.IsDBNull(19) ? "" : reader.GetString(19)),
                            celular = (reader.IsDBNull(20) ? "" : reader.GetString(20)),
                            Empresa = (reader.IsDBNull(21) ? "" : reader.GetString(21)),
                            observacao = (reader.IsDBNull(22) ? "" : reader.GetString(22)) 

                        };
                    }
                }
            }
        }
        #endregion

        #region RelatoriosWhatsApp
        // Consultas montadas pelo CatalogoConsultasService (agente WhatsApp).
        public IEnumerable<NfSaida> RelVendasNotasFiscais(string Sql)
        {
            // No CommandTimeout is set in this region's methods, so the SqlCommand default applies
            // to them.
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                // The using and while have no braces. The reader's scope covers just the loop, and
                // each row yields one NfSaida until Read returns false.
                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfSaida
                        {
                            numero_nota = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            serie = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            data_emissao = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
                            nome_pessoa = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            cpfcnpj = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            valor_nf = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            base_icms = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            valor_icms = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            terminal_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0,
                            nome_natureza = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            modelo = !reader.IsDBNull(10) ? reader.GetString(10) : "",
                            valor_produtos = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            valor_desconto = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            valor_despesas = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,
                            natureza_operacao_id = !reader.IsDBNull(14) ? reader.GetInt32(14) : 0,
                            data_cadastro = reader.IsDBNull(16) ? (DateTime?)null : reader.GetDateTime(16)
                        };
            }
        }

        /// <summary>
        /// Maps each row of a product sales query. It reads positions 0 to 6, 11, 12 and 14 only,
        /// so the query must return at least 15 columns, and positions 7 to 10 and 13 are ignored.
        /// </summary>
        public IEnumerable<RelVendasProduto> RelVendasProduto(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                // The result is produced row by row as the caller enumerates. Stopping early
                // disposes the reader and command through the using blocks.
                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new RelVendasProduto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            quantidade = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            valor_media = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            aliquota_icms = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            aliquota_pis = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            aliquota_cofins = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            custo_fornecedor = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            valor_custo = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            total = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0
                        };
            }
        }

        /// <summary>
        /// Maps each row of an ABC-curve query by position into a CurvaABC. The nine positions are
        /// id, EAN, name, quantity, unit, sale total, current stock, percentage and cost total.
        /// </summary>
        public IEnumerable<CurvaABC> RelCurvaABC(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                // Every position is NULL-checked. A product with no stock or cost row reports 0
                // instead of failing the read.
                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new CurvaABC
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            ean = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            quantidade = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            unidade = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            total_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            estoque_atual = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            percentual = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            total_custo = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0
                        };
            }
        }
        #endregion
    }
}
