/*
 * Reads, inserts, updates and deletes rows of the venda_cartao table, and runs report queries
 * joined to related tables, all through the SqlConnection handed to the constructor; none of its
 * methods calls Open or Close on it. Write methods that take a SqlTransaction attach their command
 * to it only when it is not null, so a caller can group an insert, a reversal and a settlement
 * into one unit of work. Single-row lookups return null when nothing matches. The list methods are
 * iterators that run their query only when enumerated and keep a reader open on the connection
 * until enumeration ends. Several methods run SQL text supplied by the caller and read the result
 * by column position, so that text must return columns in the order the method expects.
 */
using System;
using System.Collections.Generic;

using POJOS;
using System.Data;
using System.Data.SqlClient;


namespace DAO
{ 
       public class VendaCartaoDAO 
        {

        /// <summary>
        /// Every command this class creates uses this connection. It must already be open for
        /// ExecuteNonQuery and ExecuteReader to succeed; getDataTable differs because
        /// SqlDataAdapter.Fill opens a closed connection and closes it again.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT venda_cartao_id, bandeira_cartao_id, nsu, nf_saida_id, data_vencimento,   data_baixa, valor_parcela, valor_venda , valor_recebido , forma_pagamento_id , bandeira_tef , empresa_id     FROM venda_cartao  (NOLOCK)";

        public VendaCartaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and writes the new identity back into model.IdVendaCartao, returning the
        /// same instance it was given. data_baixa and valor_recebido are not in the insert column
        /// list.
        /// </summary>
        public VendaCartao InserirRegistro(VendaCartao model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY runs in the same batch, so the id comes from this insert and
                    // not from a trigger or another session; it is handed back through the @id
                    // output parameter.
                    command.CommandText = @"INSERT INTO venda_cartao(bandeira_cartao_id, nsu , nf_saida_id , data_vencimento,  valor_parcela , valor_venda , forma_pagamento_id , bandeira_tef, empresa_id, pagamento_id) " +
                                          " VALUES(  @bandeira_cartao_id, @nsu , @nf_saida_id , @data_vencimento,  @valor_parcela , @valor_venda , @forma_pagamento_id, @bandeira_tef , @empresa_id,  @pagamento_id) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@bandeira_cartao_id", SqlDbType.Int).Value = model.IdBandeiraCartao;
                    command.Parameters.Add("@nsu", SqlDbType.NVarChar).Value = model.Nsu;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.IdNfSaida;
                    command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = model.DataVencimento;
                    command.Parameters.Add("@valor_parcela", SqlDbType.Decimal).Value = model.ValorParcela;
                    command.Parameters.Add("@valor_venda", SqlDbType.Decimal).Value = model.ValorVenda;
                    command.Parameters.Add("@bandeira_tef", SqlDbType.NVarChar).Value = model.BandeiraTef;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    // AddWithValue with 0 types @id as Int; the batch assigns its real value.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;


                    // SqlClient rejects a command on a connection with a pending local transaction
                    // unless the command carries that transaction; with a null Tran the insert
                    // runs on its own.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                    // Output parameters are filled once ExecuteNonQuery returns; if
                    // SCOPE_IDENTITY() yields 42, model.IdVendaCartao becomes 42.
                    model.IdVendaCartao = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception err)
            {

                throw err;
            }
            return model;
        }

        /// <summary>
        /// Deletes every card row tied to the invoice id, which can be several rows. Returns true
        /// if at least one row was removed and false when the invoice had none.
        /// </summary>
        public bool EstornaLancamento(int IdNfSaida, SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM venda_cartao  WHERE nf_saida_id=@nf_saida_id";
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }

                }
            }
            catch (Exception err)
            {

                throw err;
            }
            return retorno;
        }

        /// <summary>
        /// Same pattern as EstornaLancamento but keyed on pagamento_id, the column InserirRegistro
        /// fills from model.pagamento_id; true only when something was deleted.
        /// </summary>
        public bool EstornaRecebimento(int IdPagamento, SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM venda_cartao  WHERE pagamento_id=@IdPagamento";
                    command.Parameters.Add("@IdPagamento", SqlDbType.Int).Value = IdPagamento;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }

                }
            }
            catch (Exception err)
            {

                throw err;
            }
            return retorno;
        }


        /// <summary>
        /// Deletes by the model's IdVendaCartao. Unlike the other delete methods it takes no
        /// transaction and sets none on its command. Returns false when no row had that id, for
        /// example a model whose id was never set and is still 0.
        /// </summary>
        public bool ExcluirRegistro(VendaCartao model)
        {

            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM venda_cartao  WHERE venda_cartao_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdVendaCartao;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }

                }
            }
            catch (Exception err)
            {

                throw err;
            }
            return retorno;
        }

        /// <summary>
        /// The parameter is compared with nf_saida_id, not venda_cartao_id, so every row of that
        /// invoice is flagged sincronizado = 'S'; limpa_localDb later deletes the flagged rows.
        /// </summary>
        public void AtualizaSincronizacao(int _id, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE venda_cartao  SET sincronizado = 'S'   WHERE nf_saida_id = @id";
                    command.Parameters.Add("@id", SqlDbType.Int).Value = _id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }



                    command.ExecuteNonQuery();

                }
            }
            catch (Exception err)
            {

                throw err;
            }
        }


        /// <summary>
        /// Records the settlement date on a single row matched by venda_cartao_id. EstornaDados
        /// reverses this by setting data_baixa back to null.
        /// </summary>
        public void AtualizaDataBaixa(int _id, DateTime dataBaixa, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE venda_cartao  SET data_baixa = @data_baixa   WHERE venda_cartao_id = @venda_cartao_id";
                    command.Parameters.Add("@venda_cartao_id", SqlDbType.Int).Value = _id;
                    command.Parameters.Add("@data_baixa", SqlDbType.DateTime).Value = dataBaixa;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception err)
            {

                throw err;
            }
        }

        /// <summary>
        /// Clears data_baixa on one row by venda_cartao_id, undoing AtualizaDataBaixa. An id that
        /// matches nothing raises no error, since the affected-row count is ignored.
        /// </summary>
        public void EstornaDados(int _id , SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE venda_cartao  SET data_baixa = null   WHERE venda_cartao_id = @venda_cartao_id";
                    command.Parameters.Add("@venda_cartao_id", SqlDbType.Int).Value = _id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }



                    command.ExecuteNonQuery();

                }
            }
            catch (Exception err)
            {

                throw err;
            }
        }

        /// <summary>
        /// Removes the rows already marked by AtualizaSincronizacao. It reports failure as false
        /// rather than throwing, and its command is never given a transaction.
        /// </summary>
        public bool limpa_localDb()
        {
            string sql = "DELETE FROM venda_cartao  WHERE SINCRONIZADO='S'";
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;


                    command.ExecuteNonQuery();

                }
            }
            catch (Exception)
            {

                // Every exception ends here as false, including the InvalidOperationException
                // SqlClient raises when the connection is closed.
                return false;
            }


            return true;
        }


        /// <summary>
        /// Only Keys[0] is used, and it is matched against nf_saida_id, not venda_cartao_id; an
        /// empty Keys array throws IndexOutOfRangeException, which is rethrown. When the invoice
        /// has several card rows, only the first one returned is loaded; null means no row matched.
        /// </summary>
        public VendaCartao LocalizarRegistro(params object[] Keys)
        {
            VendaCartao model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = this.sSqlPadrao + @" WHERE nf_saida_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new VendaCartao();

                            reader.Read();
                            model.IdVendaCartao = reader.GetInt32(0);
                            model.IdBandeiraCartao = reader.GetInt32(1);
                            // Nsu and BandeiraTef (index 10) are read with GetString, so these
                            // columns must hold a value or the read throws; only the two dates are
                            // checked for NULL.
                            model.Nsu = reader.GetString(2);
                            model.IdNfSaida = reader.GetInt32(3);
                            model.DataVencimento = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4);
                            model.DataBaixa = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            model.ValorParcela = reader.GetDecimal(6);
                            model.ValorVenda = reader.GetDecimal(7);
                            model.ValorRecebido = reader.GetDecimal(8);
                            model.IdFormaPagamento = reader.GetInt32(9);
                            model.BandeiraTef = reader.GetString(10);
                            model.empresa_id = reader.GetInt32(11);

                        }
                    }
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            return model;
        }


        /// <summary>
        /// Returns card-brand data for one payment method of an invoice. Only IdBandeiraCartao,
        /// Nsu, Cnpj and bandeira_nfe_id are set, and the result is null when nothing matches.
        /// </summary>
        public VendaCartao DadosCartao(int IdNfSaida , int IdFormaPagamento)
        {
            // GROUP BY collapses rows that repeat the same brand and NSU, so three rows for one
            // card with the same nsu come back as one. ISNULL turns a missing Cnpj into an empty
            // string so that GetString below can read it.
            string sql = @"
    SELECT  b.bandeira_cartao_id , V.nsu ,ISNULL(B.Cnpj,'') as Cnpj , b.bandeira_nfe_id from venda_cartao v (nolock)
     INNER JOIN bandeira_cartao B ON (B.bandeira_cartao_id = V.bandeira_cartao_id)
     WHERE v.nf_saida_id = @nf_saida_id and v.forma_pagamento_id = @forma_pagamento_id
     GROUP BY B.bandeira_cartao_id , v.nsu , B.Cnpj , b.bandeira_nfe_id
  ";



            VendaCartao model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sql ;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = IdFormaPagamento;
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new VendaCartao();

                            // Only the first grouped row is read, and the query has no ORDER BY,
                            // so when two different cards match, which one is loaded is not fixed.
                            reader.Read();
                            model.IdBandeiraCartao = reader.GetInt32(0);
                            model.Nsu = reader.GetString(1);
                            model.Cnpj = reader.GetString(2);
                            model.bandeira_nfe_id = reader.GetInt32(3);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            return model;
        }

        /// <summary>
        /// Runs the caller's SQL text unchanged and returns the whole result in a DataTable. Unlike
        /// the iterator methods, the result is fully buffered before returning, and Fill opens a
        /// closed connection and closes it afterwards.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter adaptador = new SqlDataAdapter(command);
                    DataTable tabela = new DataTable();
                    adaptador.Fill(tabela);

                    return tabela;
                }
                catch (Exception err)
                {

                    throw err;
                }

            }
        }

        /// <summary>
        /// Runs only when the caller enumerates. The reader stays open on the shared connection
        /// until enumeration ends or the enumerator is disposed, so another command on that
        /// connection fails meanwhile unless it allows multiple active result sets.
        /// </summary>
        public IEnumerable<VendaCartao> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended directly after the table hint, so it must carry its own
                // leading space and keyword, for example " WHERE empresa_id = 1". A null cWHERE is
                // not equal to "", but concatenating null adds nothing, so it also yields the bare
                // query and every row.
                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }


                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Uses the same index mapping as LocalizarRegistro, so Nsu and BandeiraTef
                        // must also be non-NULL here.
                        yield return new POJOS.VendaCartao()
                        {
                            IdVendaCartao = reader.GetInt32(0),
                            IdBandeiraCartao = reader.GetInt32(1),
                            Nsu = reader.GetString(2),
                            IdNfSaida = reader.GetInt32(3),
                            DataVencimento = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
                            DataBaixa = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),
                            ValorParcela = reader.GetDecimal(6),
                            ValorVenda = reader.GetDecimal(7),
                            ValorRecebido = reader.GetDecimal(8),
                            IdFormaPagamento = reader.GetInt32(9),
                            BandeiraTef = reader.GetString(10),
                            empresa_id = reader.GetInt32(11),
                        };
                    }
                }
            }
        }



        /// <summary>
        /// Yields each distinct non-empty bandeira_tef once, with only BandeiraTef set on each
        /// object. Rows where the column is NULL are also left out, because NULL &lt;&gt; '' does
        /// not evaluate to true in SQL.
        /// </summary>
        public IEnumerable<POJOS.VendaCartao> AcertaVendaCartao()
        {
            string sql = @" SELECT bandeira_tef  FROM venda_cartao 
     WHERE bandeira_tef <> ''  
  GROUP BY bandeira_tef";




            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.VendaCartao()
                        {
                            BandeiraTef = reader.GetString(0),
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Pairs each card row with the empresa_id of its invoice in nf_saida, not the empresa_id
        /// stored on venda_cartao. Only invoices issued within the range are included, and BETWEEN
        /// includes both ends.
        /// </summary>
        public IEnumerable<POJOS.VendaCartao> AcertaVendaCartaoEmpresa(string DataInicial, string DataFinal)
        {

            string sql = @" SELECT  V.venda_cartao_id , S.empresa_id 
  FROM venda_cartao V(NOLOCK)
 INNER JOIN nf_saida S (NOLOCK)ON(S.nf_saida_id = V.nf_saida_id)
 WHERE S.data_emissao BETWEEN @DataInicial AND @DataFinal";




            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;
                // The dates are sent as text, and SQL Server converts them for the comparison with
                // data_emissao; a null argument is sent as an empty string, not as NULL.
                command.Parameters.Add("@DataInicial", SqlDbType.VarChar).Value = DataInicial ?? "";
                command.Parameters.Add("@DataFinal", SqlDbType.VarChar).Value = DataFinal ?? "";

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.VendaCartao()
                        {
                            IdVendaCartao = reader.GetInt32(0),
                            empresa_id = reader.GetInt32(1),
                        };
                    }
                }
            }

        }


        /// <summary>
        /// Runs caller-supplied SQL that must return nine columns in this order, with matching SQL
        /// types: DataVenda, DataVencimento, NumeroNota, Serie, Nsu, ValorVenda, nome_bandeira,
        /// taxa_juros, ValorRecebido. A NULL in any column becomes null for dates, 0 for numbers
        /// and "" for text.
        /// </summary>
        public IEnumerable<POJOS.VendaCartao> VendaCartaoAnalitico(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.VendaCartao()
                        {
                            DataVenda = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),
                            DataVencimento = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1),
                            NumeroNota = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                            Serie = reader.IsDBNull(3) ? "" : reader.GetString(3),
                            Nsu = reader.IsDBNull(4) ? "" : reader.GetString(4),
                            ValorVenda = reader.IsDBNull(5) ? 0 : reader.GetDecimal(5),
                            nome_bandeira = reader.IsDBNull(6) ? "" : reader.GetString(6),
                            taxa_juros = reader.IsDBNull(7) ? 0 : reader.GetDecimal(7),
                            ValorRecebido = reader.IsDBNull(8) ? 0 : reader.GetDecimal(8),

                        };
                    }
                }
            }

        }


        /// <summary>
        /// Expects four columns: nome_bandeira as text, then ValorVenda, taxa_juros and
        /// ValorRecebido as decimals; a NULL becomes "" or 0.
        /// </summary>
        public IEnumerable<POJOS.VendaCartao> VendaCartaoSinteticoBandeira(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.VendaCartao()
                        {
                            nome_bandeira = reader.IsDBNull(0) ? "" : reader.GetString(0),
                            ValorVenda = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1),
                            taxa_juros = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                            ValorRecebido = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Same four-column shape as VendaCartaoSinteticoBandeira, except that the first column
        /// fills nome_forma_pagamento in place of nome_bandeira.
        /// </summary>
        public IEnumerable<POJOS.VendaCartao> VendaCartaoSinteticoFormaPagamento(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.VendaCartao()
                        {
                            nome_forma_pagamento = reader.IsDBNull(0) ? "" : reader.GetString(0),
                            ValorVenda = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1),
                            taxa_juros = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                            ValorRecebido = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3)
                        };
                    }
                }
            }

        }




    }
}
