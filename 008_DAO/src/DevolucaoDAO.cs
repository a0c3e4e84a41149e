/*
 * Stores and reads product returns in SQL Server: a main row in devolucao, its item rows in
 * devolucao_itens and its financial rows in devolucao_fatura, all linked by devolucao_id. The
 * insert methods write the generated key back into the model they were given, so a caller inserts
 * the main row first and then passes its devolucao_id on to the item and fatura inserts. Every
 * method shares the one connection handed to the constructor; the write methods can join an
 * optional SqlTransaction, while the read methods attach none. Most reads stream rows through
 * yield, so their query runs only while the caller enumerates. Deletes work per table, so removing
 * a whole return takes three separate calls.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace DAO
{
    public class DevolucaoDAO
    {
        /// <summary>
        /// Set once by the constructor and never opened or closed here; the caller owns it and must
        /// have it open before any method runs, including while a lazy result is being enumerated.
        /// </summary>
        SqlConnection _connection;
        /// <summary>
        /// Base query with no WHERE, ending in a space so " WHERE ..." can be appended; column
        /// order is 0 devolucao_id, 1 origin, 2 destination, 3 date, 4 destino_credito, 5 valor, 6
        /// nome_pessoa, 7 pessoa_id, and the Localizar methods read by these positions. The inner
        /// join drops any return whose origin nf_saida row does not exist.
        /// </summary>
        string sSqlPadrao = "SELECT a.devolucao_id         ,a.nf_saida_id_origem         ,a.nf_saida_id_destino         ,a.data_devolucao         ,a.destino_credito         ,a.valor" +
                          "        ,b.nome_pessoa        ,b.pessoa_id" +
                          "    FROM devolucao a (NOLOCK) " +
                          " INNER JOIN nf_saida b (NOLOCK) " +
                          " ON a.nf_saida_id_origem = b.nf_saida_id " +

                          " ";

        /// <summary>
        /// Stores the connection as given, without checking it; a null connection only fails at the
        /// first CreateCommand call.
        /// </summary>
        public DevolucaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the main return row and returns the same model instance with devolucao_id set to
        /// the new identity, e.g. a model with id 0 comes back with 57 if the table issues 57.
        /// data_devolucao is not in the column list, so the stored date comes from the table's own
        /// default or stays NULL, and model.data_devolucao is left unchanged.
        /// </summary>
        public Devolucao InserirRegistro(Devolucao model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText =
                        "INSERT INTO devolucao(" +
                            "nf_saida_id_origem," +
                            "nf_saida_id_destino , " +
                            "destino_credito, " +
                            "valor, " +
                            "usuario_cadastro_id, " +
                            "empresa_id " +
                            ")" +
                            " VALUES(" +
                                  "@nf_saida_id_origem," +
                                  "@nf_saida_id_destino , " +
                                  "@destino_credito, " +
                                  "@valor, " +
                                  "@usuario_cadastro_id, " +
                                  "@empresa_id " +
                                  "); SET @id = SCOPE_IDENTITY()";
                    // AddWithValue with 0 types the output parameter as Int; SCOPE_IDENTITY
                    // returns the identity created by this batch's INSERT, not one made by
                    // triggers on the table.
                    qry.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    qry.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    qry.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    qry.Parameters.Add("@nf_saida_id_origem", SqlDbType.Int).Value = model.nf_saida_id_origem;
                    qry.Parameters.Add("@nf_saida_id_destino", SqlDbType.Int).Value = model.nf_saida_id_destino;
                    qry.Parameters.Add("@destino_credito", SqlDbType.Int).Value = model.destino_credito;
                    qry.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;

                    // With a null Tran the command runs on its own, which works only while the
                    // connection has no pending local transaction; SqlCommand refuses to run
                    // otherwise.
                    if (Tran != null)
                    {
                        qry.Transaction = Tran;
                    }

                    qry.ExecuteNonQuery();
                    // The output value is filled only after ExecuteNonQuery returns, so it must be
                    // read after the call.
                    model.devolucao_id = Convert.ToInt32(qry.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                // The error is recorded through MsgErroException and then thrown again, so the
                // caller still has to handle it.
                MsgErroException.GeraMsgException("Metodo : NfSaidaNotaGeradaDAO.InsereRegistro" + "\n Erro :" + e.Message);
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Inserts one fatura row for an existing return and writes the new devolucao_fatura_id
        /// back into the model; model.devolucao_id has to be a key already stored, usually the one
        /// InserirRegistro just produced within the same Tran.
        /// </summary>
        public DevolucaoFatura InserirRegistro_fatura(DevolucaoFatura model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText =
                        "INSERT INTO devolucao_fatura(" +
                            "devolucao_id," +
                            "conta_pagar_receber_id, " +
                            "valor " +
                            ")" +
                            " VALUES(" +
                                  "@devolucao_id," +
                                  "@conta_pagar_receber_id, " +
                                  "@valor" +
                                  "); SET @id = SCOPE_IDENTITY()";
                    qry.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    qry.Parameters.Add("@devolucao_id", SqlDbType.Int).Value = model.devolucao_id;
                    qry.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    qry.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;
                    

                    if (Tran != null)
                    {
                        qry.Transaction = Tran;
                    }

                    qry.ExecuteNonQuery();
                    model.devolucao_fatura_id = Convert.ToInt32(qry.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : NfSaidaNotaGeradaDAO.InsereRegistro" + "\n Erro :" + e.Message);
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Inserts one returned item and writes the new devolucao_itens_id back into the model. The
        /// item's devolucao_id must come from an earlier InserirRegistro; quantities and money are
        /// sent as Decimal exactly as they stand, with nothing totalled here.
        /// </summary>
        public DevolucaoItens InserirRegistro_itens(DevolucaoItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText =
                        "INSERT INTO devolucao_itens(" +
                            "devolucao_id, " +
                            "nf_saida_itens_id_origem, " +
                            "produto_id , " +
                            "quantidade, " +
                            "preco_venda, " +
                            "valor_desconto, " +
                            "valor_despesa, " +
                            "valor_total, " +
                            "local_estoque_id " +
                            ")" +
                            " VALUES(" +
                                  "@devolucao_id, " +
                                  "@nf_saida_itens_id_origem, " +
                                  "@produto_id , " +
                                  "@quantidade, " +
                                  "@preco_venda, " +
                                  "@valor_desconto, " +
                                  "@valor_despesa, " +
                                  "@valor_total, " +
                                  "@local_estoque_id " +
                                  "); SET @id = SCOPE_IDENTITY()";
                    qry.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    qry.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    qry.Parameters.Add("@devolucao_id", SqlDbType.Int).Value = model.devolucao_id;
                    // The nf_saida_itens_id_origem column is filled from the model's
                    // nf_saida_id_origem property, and Listar_itens reads that column back into
                    // the same property, so the pair round-trips.
                    qry.Parameters.Add("@nf_saida_itens_id_origem", SqlDbType.Int).Value = model.nf_saida_id_origem;
                    qry.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    qry.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    qry.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    qry.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    qry.Parameters.Add("@valor_despesa", SqlDbType.Decimal).Value = model.valor_despesa;
                    qry.Parameters.Add("@valor_total", SqlDbType.Decimal).Value = model.valor_total;
                    if (Tran != null)
                    {
                        qry.Transaction = Tran;
                    }

                    qry.ExecuteNonQuery();
                    model.devolucao_itens_id = Convert.ToInt32(qry.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : NfSaidaNotaGeradaDAO.InsereRegistro" + "\n Erro :" + e.Message);
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Sets the destination nota on a return that already exists. The rows-affected count is
        /// ignored, so an unknown IdDevolucao changes nothing and raises no error.
        /// </summary>
        public void AtualizaIdNfSaidaDestino(Int32 IdDevolucao, Int32 IdNotaFiscal, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText =   " UPDATE devolucao " +
                                        "  SET " +
                                        "   nf_saida_id_destino = @nf_saida_id_destino " +
                                        "  WHERE devolucao_id = @devolucao_id";
                    qry.Parameters.Add("@nf_saida_id_destino", SqlDbType.Int).Value = IdNotaFiscal;
                    qry.Parameters.Add("@devolucao_id", SqlDbType.Int).Value = IdDevolucao;
                    if (Tran != null)
                    {
                        qry.Transaction = Tran;
                    }
                    qry.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Runs the caller's complete SQL text as given and maps each row by position. The query
        /// must return at least nine columns in this order, with columns 0, 1, 2 and 4 non-null
        /// ints and 5 a non-null decimal; a NULL in any of them makes the Get call throw. Nothing
        /// runs until enumeration starts, and the command and reader are disposed when enumeration
        /// ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<Devolucao> CabecalhoNotaDevolucao(string Sql)
        {
            using (SqlCommand qry = _connection.CreateCommand())
            {
                qry.CommandType = CommandType.Text;

                qry.CommandText = Sql;

                using (SqlDataReader reader = qry.ExecuteReader())
                {
                    while (reader.Read())
                    {        
                        yield return new Devolucao()
                        {
                            devolucao_id = reader.GetInt32(0),
                            nf_saida_id_origem = reader.GetInt32(1),
                            nf_saida_id_destino = reader.GetInt32(2),
                            data_devolucao = !reader.IsDBNull(3) ? reader.GetDateTime(3) : (DateTime?) null,
                            destino_credito = reader.GetInt32(4),
                            valor = reader.GetDecimal(5),
                            pessoa_id = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0,
                            nome_cliente = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            nome_vendedor = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Report query that adds the seller's name: a second inner join to pessoa on vendedor_id,
        /// so returns whose origin nota has no matching seller are left out. _where is appended
        /// directly after the trailing space, so it can begin with "WHERE" or be empty to list
        /// every return.
        /// </summary>
        public IEnumerable<Devolucao> RelNotaDevolucao(string _where)
        {
            // Column 6 here is pessoa_id and 7 and 8 are the client and seller names, a different
            // order from sSqlPadrao; the mapping below matches this order.
            string SqlNota = "SELECT a.devolucao_id         ,a.nf_saida_id_origem         ,a.nf_saida_id_destino         ,a.data_devolucao         ,a.destino_credito         ,a.valor" +
                          "        ,b.pessoa_id        ,b.nome_pessoa        ,p.nome_pessoa" +
                          "    FROM devolucao a (NOLOCK) " +
                          " INNER JOIN nf_saida b (NOLOCK) " +
                          " ON a.nf_saida_id_origem = b.nf_saida_id " +
                          " INNER JOIN pessoa p (NOLOCK) " +
                          " ON b.vendedor_id = p.pessoa_id " +

                          " ";

            using (SqlCommand qry = _connection.CreateCommand())
            {
                qry.CommandType = CommandType.Text;

                qry.CommandText = SqlNota + _where;

                using (SqlDataReader reader = qry.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Devolucao()
                        {
                            devolucao_id = reader.GetInt32(0),
                            nf_saida_id_origem = reader.GetInt32(1),
                            nf_saida_id_destino = reader.GetInt32(2),
                            data_devolucao = !reader.IsDBNull(3) ? reader.GetDateTime(3) : (DateTime?)null,
                            destino_credito = reader.GetInt32(4),
                            valor = reader.GetDecimal(5),
                            pessoa_id = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0,
                            nome_cliente = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            nome_vendedor = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Looks up one return by key and returns null when none exists. HasRows is checked before
        /// the single Read, so only the first row is mapped. pessoa_id is read without a NULL
        /// check, and nome_vendedor is not filled by this query.
        /// </summary>
        public Devolucao LocalizarRegistro(Int32 idDevolucao)
        {
            Devolucao model = null;
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText = sSqlPadrao + " WHERE devolucao_id=@devolucao_id";
                    qry.Parameters.Add("@devolucao_id", SqlDbType.Int).Value = idDevolucao;
                    using (SqlDataReader reader = qry.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Devolucao();
                            reader.Read();
                            model.devolucao_id = reader.GetInt32(0);
                            model.nf_saida_id_origem = reader.GetInt32(1);
                            model.nf_saida_id_destino = reader.GetInt32(2);
                            model.data_devolucao = !reader.IsDBNull(3) ? reader.GetDateTime(3) : (DateTime?) null;
                            model.destino_credito = reader.GetInt32(4);
                            model.valor = reader.GetDecimal(5);
                            // Positions 6 and 7 follow sSqlPadrao, where the name comes before
                            // pessoa_id, the reverse of the report queries.
                            model.nome_cliente = !reader.IsDBNull(6) ? reader.GetString(6) : "";
                            model.pessoa_id = reader.GetInt32(7);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Finds the return whose destination nota is idNota, or null. If several returns point to
        /// the same nota, only the first row the server sends is mapped, and with no ORDER BY that
        /// row is not fixed.
        /// </summary>
        public Devolucao LocalizarRegistroNfSaidaIdDestino(Int32 idNota)
        {
            Devolucao model = null;
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText = sSqlPadrao + " WHERE nf_saida_id_destino=@nf_saida_id_destino";
                    qry.Parameters.Add("@nf_saida_id_destino", SqlDbType.Int).Value = idNota;
                    using (SqlDataReader reader = qry.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Devolucao();
                            reader.Read();
                            model.devolucao_id = reader.GetInt32(0);
                            model.nf_saida_id_origem = reader.GetInt32(1);
                            model.nf_saida_id_destino = reader.GetInt32(2);
                            model.data_devolucao = !reader.IsDBNull(3) ? reader.GetDateTime(3) : (DateTime?)null;
                            model.destino_credito = reader.GetInt32(4);
                            model.valor = reader.GetDecimal(5);
                            model.nome_cliente = !reader.IsDBNull(6) ? reader.GetString(6) : "";
                            model.pessoa_id = reader.GetInt32(7);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Streams every item of one return with its product name from produto; the inner join
        /// drops items whose product row is missing. nome_produto is read without a NULL check,
        /// while a NULL local_estoque_id becomes 0.
        /// </summary>
        public IEnumerable<DevolucaoItens> Listar_itens(int idDevolucao)
        {
            string qrItens = "";

            qrItens = "SELECT a.devolucao_itens_id " +
                         "        , a.devolucao_id " +
                         "        ,a.nf_saida_itens_id_origem " +
                         "        ,a.produto_id " +
                         "        ,a.quantidade " +
                         "        ,a.preco_venda " +
                         "        ,a.valor_desconto " +
                         "        ,a.valor_despesa " +
                         "        ,a.valor_total " +
                         "        ,b.nome_produto " +
                         "        ,a.local_estoque_id " +
                         "    FROM devolucao_itens (NOLOCK) a INNER JOIN produto (NOLOCK) b ON a.produto_id = b.produto_id " +

                         " ";

            using (SqlCommand qry = _connection.CreateCommand())
            {
                qry.CommandType = CommandType.Text;
                qry.CommandType = CommandType.Text;

                // qrItens ends with a space, so the appended WHERE joins correctly; a return
                // without items yields an empty sequence.
                qry.CommandText = qrItens + " WHERE devolucao_id=@devolucao_id";

                qry.Parameters.Add("@devolucao_id", SqlDbType.Int).Value = idDevolucao;

                using (SqlDataReader reader = qry.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new DevolucaoItens()
                        {
                            devolucao_itens_id = reader.GetInt32(0),
                            devolucao_id = reader.GetInt32(1),
                            nf_saida_id_origem = reader.GetInt32(2),
                            produto_id = reader.GetInt32(3),
                            quantidade = reader.GetDecimal(4),
                            preco_venda = reader.GetDecimal(5),
                            valor_desconto = reader.GetDecimal(6),
                            valor_despesa = reader.GetDecimal(7),
                            valor_total = reader.GetDecimal(8),
                            nome_produto = reader.GetString(9),
                            local_estoque_id = !reader.IsDBNull(10) ? reader.GetInt32(10) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Streams the fatura rows of one return, mapping columns 0 to 3 by position; every column
        /// is read without a NULL check, and a return with no faturas yields nothing.
        /// </summary>
        public IEnumerable<DevolucaoFatura> Listar_faturas(int idDevolucao)
        {
            string qrItens = "";

            qrItens = "SELECT devolucao_fatura_id " +
                         " , devolucao_id " +
                         "        ,conta_pagar_receber_id" +
                         "        ,valor" +
                         "    FROM devolucao_fatura (NOLOCK) " +

                         " ";

            using (SqlCommand qry = _connection.CreateCommand())
            {
                qry.CommandType = CommandType.Text;
                qry.CommandType = CommandType.Text;

                qry.CommandText = qrItens + " WHERE devolucao_id=@devolucao_id";

                qry.Parameters.Add("@devolucao_id", SqlDbType.Int).Value = idDevolucao;

                using (SqlDataReader reader = qry.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new DevolucaoFatura()
                        {
                            devolucao_fatura_id = reader.GetInt32(0),
                            devolucao_id = reader.GetInt32(1),
                            conta_pagar_receber_id = reader.GetInt32(2),
                            valor = reader.GetDecimal(3),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Deletes only the devolucao row and returns true when at least one row went, false when
        /// the id was not found. Items and faturas are not touched here; ExcluirRegistroItens and
        /// ExcluirRegistroFaturas remove them, and passing the same Tran to all three keeps the
        /// removal together.
        /// </summary>
        public bool ExcluirRegistro(Int32 idDevolucao, SqlTransaction Tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText = "DELETE  FROM devolucao WHERE devolucao_id = @devolucao_id ";
                    qry.Parameters.Add("@devolucao_id", SqlDbType.Int).Value = idDevolucao;

                    if (Tran != null)
                    {
                        qry.Transaction = Tran;
                    }

                    if (qry.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Removes every item of the return; false only means no item rows existed, which is not an
        /// error.
        /// </summary>
        public bool ExcluirRegistroItens(Int32 idDevolucao, SqlTransaction Tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText = "DELETE  FROM devolucao_itens WHERE devolucao_id = @devolucao_id ";
                    qry.Parameters.Add("@devolucao_id", SqlDbType.Int).Value = idDevolucao;

                    if (Tran != null)
                    {
                        qry.Transaction = Tran;
                    }

                    if (qry.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Removes every fatura row of the return; as with the items, false means none existed.
        /// </summary>
        public bool ExcluirRegistroFaturas(Int32 idDevolucao, SqlTransaction Tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText = "DELETE  FROM devolucao_fatura WHERE devolucao_id = @devolucao_id ";
                    qry.Parameters.Add("@devolucao_id", SqlDbType.Int).Value = idDevolucao;

                    if (Tran != null)
                    {
                        qry.Transaction = Tran;
                    }

                    if (qry.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }






    }
}
