/*
 * Reads and writes rows of the SQL Server table transacao_tef, mapping them to and from
 * TransacaoTef objects over one SqlConnection supplied by the caller. Writes go through
 * parameterized INSERT, UPDATE and DELETE commands, and several of them let the caller pass a
 * SqlTransaction. Reads share the sSqlPadrao column list, and each reader maps those columns to
 * properties by position. Rows move between the literal status values 'N', 'T' and 'A' and the
 * sync flag values 'N' and 'S'. Each query method filters on one of these values.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    /// <summary>
    /// Data-access class for transacao_tef. It keeps no state besides the connection, and each
    /// method builds, runs and disposes its own SqlCommand.
    /// </summary>
    public class TransacaoTefDAO
    {
        /// <summary>
        /// Every command is created from this connection. It is never opened, closed or disposed
        /// here, so the caller owns its lifetime and must open it before calling any method except
        /// getDataTable.
        /// </summary>
        private SqlConnection _connection;
        
        /// <summary>
        /// Shared SELECT prefix used by every reader in the class. Its 22 columns come back at
        /// ordinals 0 to 21 in the order written, and the readers read them by those fixed indexes.
        /// Reordering, inserting or removing a column here shifts every GetXxx(n) call below. The
        /// NOLOCK table hint makes SQL Server read without taking shared locks, so results can
        /// include rows from transactions that have not committed yet. Callers append a WHERE
        /// clause, so this string has to end with the FROM part.
        /// </summary>
        string sSqlPadrao = " SELECT transacao_tef_id " +
                            " , data_transacao " +
                            " , hora_transacao " +
                            " , numcupom " +
                            " , valor " +
                            " , status_transacao " +
                            " , cod_modalidade " +
                            " , tipo_modalidade " +
                            " , cod_rede " +
                            " , cod_bandeira " +
                            " , nsu_host " +
                            " , nsu " +
                            " , cod_autorizacao " +
                            " , nome_rede " +
                            " , desconto_cartao " +
                            " , valor_transacao " +
                            " , forma_pagamento_id " +
                            "   , comprovante_cliente " +
                            " , comprovante_estabelecimento " +
                            " , terminal_id " +
                            ", nf_saida_id"  +
                            ", empresa_id "  +

                            " FROM transacao_tef (NOLOCK) ";

        /// <summary>
        /// Stores the connection without checking it. A null connection only fails later, when a
        /// method calls CreateCommand.
        /// </summary>
        public TransacaoTefDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Deletes every row of one terminal whose status_transacao is 'T'. Returns true when at
        /// least one row was removed and false when none matched, so false does not mean an error.
        /// Database errors propagate to the caller.
        /// </summary>
        public bool ExcluirRegistro(int IdTerminal)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Both conditions must hold, so rows of the same terminal with any other
                    // status are kept, and so are 'T' rows of other terminals.
                    command.CommandText = "DELETE FROM transacao_tef  WHERE status_transacao= 'T' and  terminal_id=@terminal_id";
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;

                    // ExecuteNonQuery returns the number of rows affected. For example, two
                    // matching rows gives 2, which is greater than 0, so the method returns true.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bRetorno;
        }

        /// <summary>
        /// Deletes every row already flagged sincronizado = 'S', for all terminals at once. Unlike
        /// the other methods, it catches any exception and reports it only as false. It returns
        /// true even when no row matched.
        /// </summary>
        public bool limpa_localDb()
        {
            string sSql = "DELETE FROM transacao_tef  WHERE SINCRONIZADO='S'";
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSql;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // The exception itself is dropped here, so callers learn only that the delete
                // failed, not why.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts a full transaction row and writes the generated key back into
        /// model.IdTransacaoTef. It returns the same instance it was given. Pass Tran when the
        /// connection has a pending local transaction: SqlClient rejects a command that is not
        /// enlisted in it.
        /// </summary>
        public TransacaoTef InserirRegistro(TransacaoTef model , SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // The INSERT supplies no value for transacao_tef_id, data_transacao,
                    // hora_transacao or sincronizado. Those columns get whatever the table itself
                    // provides, and the key is read back through SCOPE_IDENTITY. Every other
                    // column listed here must have a matching parameter below.
                    command.CommandText =
                        "INSERT INTO transacao_tef" +
                        "(numcupom, valor " +
                        ", cod_modalidade " +
                        ", tipo_modalidade " +
                        ", cod_rede " +
                        ", cod_bandeira " +
                        ", nsu_host" +
                        ", nsu " +
                        ", cod_autorizacao" +
                        ", nome_rede " +
                        ", desconto_cartao " +
                        ", valor_transacao " +
                        ", forma_pagamento_id " +
                        ", comprovante_cliente " +
                        ", comprovante_estabelecimento " +
                        " , terminal_id, status_transacao" +
                        " , nf_saida_id " +
                        " , empresa_id " +

                        ")" +

                        " VALUES " +
                        "(@numcupom, @valor " +
                        ", @cod_modalidade " +
                        ", @tipo_modalidade " +
                        ", @cod_rede " +
                        ", @cod_bandeira " +
                        ", @nsu_host" +
                        ", @nsu " +
                        ", @cod_autorizacao" +
                        ", @nome_rede " +
                        ", @desconto_cartao " +
                        ", @valor_transacao " +
                        ", @forma_pagamento_id " +
                        ", @comprovante_cliente " +
                        ", @comprovante_estabelecimento " +
                        ", @terminal_id , @status_transacao" +
                        " , @nf_saida_id " +
                        ", @empresa_id " +
                        ")" +

                        " SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@numcupom", SqlDbType.Int).Value = model.NumCupom;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.Valor;
                    command.Parameters.Add("@cod_modalidade", SqlDbType.NVarChar).Value = model.CodModalidade;
                    command.Parameters.Add("@tipo_modalidade", SqlDbType.NVarChar).Value = model.TipoModalidade;
                    command.Parameters.Add("@cod_rede", SqlDbType.NVarChar).Value = model.CodRede;
                    command.Parameters.Add("@cod_bandeira", SqlDbType.NVarChar).Value = model.CodBandeira;
                    command.Parameters.Add("@nsu_host", SqlDbType.NVarChar).Value = model.NsuHost;
                    command.Parameters.Add("@nsu", SqlDbType.NVarChar).Value = model.Nsu;
                    command.Parameters.Add("@cod_autorizacao", SqlDbType.NVarChar).Value = model.CodAutorizacao;
                    command.Parameters.Add("@nome_rede", SqlDbType.NVarChar).Value = model.NomeRede;
                    command.Parameters.Add("@desconto_cartao", SqlDbType.Decimal).Value = model.DescontoCartao;
                    command.Parameters.Add("@valor_transacao", SqlDbType.Decimal).Value = model.ValorTransacao;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@comprovante_cliente", SqlDbType.NVarChar).Value = model.ComprovanteCliente;
                    command.Parameters.Add("@comprovante_estabelecimento", SqlDbType.NVarChar).Value = model.ComprovanteEstabelecimento;
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.IdTerminal;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@status_transacao", SqlDbType.NVarChar).Value = model.StatusTransacao;
                    // Output parameter that receives SCOPE_IDENTITY(). The 0 passed to
                    // AddWithValue makes SqlClient infer an int type for it. SCOPE_IDENTITY
                    // returns the identity created by the INSERT in this same batch, so identities
                    // generated by triggers do not change it.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                
                    // With a null Tran, the command runs outside any transaction. That only works
                    // while no local transaction is pending on _connection.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                    // The output value is available once ExecuteNonQuery has returned. For
                    // example, if the table assigns id 57, model.IdTransacaoTef becomes 57 on the
                    // instance that is then returned.
                    model.IdTransacaoTef = Convert.ToInt32(command.Parameters["@id"].Value);
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Inserts a minimal row holding only status, terminal and company, and writes the new key
        /// into model.IdTransacaoTef. Every other column is left to the table's own handling. This
        /// command is never given a transaction, so it can only run while none is pending on
        /// _connection.
        /// </summary>
        public TransacaoTef InserirStatus(TransacaoTef model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // Same SCOPE_IDENTITY pattern as InserirRegistro. The @id output is set by the
                    // batch's second statement.
                    command.CommandText =
                        "INSERT INTO transacao_tef" +
                        "(status_transacao " +
                        " , terminal_id , empresa_id " +


                        ")" +

                        " VALUES " +
                        "(@status_transacao " +

                        ", @terminal_id " +
                        ", @empresa_id " +


                        ")" +
                        " SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@status_transacao", SqlDbType.NVarChar).Value = model.StatusTransacao;

                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.IdTerminal;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();

                    model.IdTransacaoTef = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Overwrites one row, found by model.IdTransacaoTef, with the model's values. It returns
        /// nothing and gives no signal when the id matches no row. empresa_id, the date and hour
        /// columns and sincronizado are not in the SET list, so they keep their stored values.
        /// </summary>
        public void AtualizarRegistro(TransacaoTef model)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Every column listed in SET is replaced, so a caller that loaded the row with
                    // LocalizarRegistro must carry every field through unchanged. Otherwise the
                    // old value is lost.
                    command.CommandText =
                        
                        " UPDATE transacao_tef"+
                        "    SET numcupom = @numcupom," +
                        "         valor = @valor ,"+
                        "         cod_modalidade = @cod_modalidade ," +
                        "         tipo_modalidade = @tipo_modalidade ," +
                        "         cod_rede=@cod_rede,"+
                        "         cod_bandeira=@cod_bandeira,"+
                        "         nsu_host=@nsu_host ," +
                        "         nsu=@nsu ," +
                        "         cod_autorizacao=@cod_autorizacao ,"+
                        "         nome_rede = @nome_rede ," +
                        "         desconto_cartao=@desconto_cartao,"+
                        "         valor_transacao=@valor_transacao,"+
                        "         forma_pagamento_id=@forma_pagamento_id ," +
                        "         comprovante_cliente = @comprovante_cliente ,"+
                        "         comprovante_estabelecimento = @comprovante_estabelecimento ,"+
                        "         nf_saida_id = @nf_saida_id ," +
                        "         status_transacao = @status_transacao ,"+
                        "         terminal_id = @terminal_id" +

                        " WHERE transacao_tef_id = @transacao_tef_id";

                    command.Parameters.Add("@status_transacao", SqlDbType.NVarChar).Value = model.StatusTransacao;
                    command.Parameters.Add("@comprovante_cliente", SqlDbType.NVarChar).Value = model.ComprovanteCliente;
                    command.Parameters.Add("@comprovante_estabelecimento", SqlDbType.NVarChar).Value = model.ComprovanteEstabelecimento;

                    command.Parameters.Add("@numcupom", SqlDbType.Int).Value = model.NumCupom;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.Valor;
                    command.Parameters.Add("@cod_modalidade", SqlDbType.NVarChar).Value = model.CodModalidade;
                    command.Parameters.Add("@tipo_modalidade", SqlDbType.NVarChar).Value = model.TipoModalidade;
                    command.Parameters.Add("@cod_rede", SqlDbType.NVarChar).Value = model.CodRede;
                    command.Parameters.Add("@cod_bandeira", SqlDbType.NVarChar).Value = model.CodBandeira;
                    command.Parameters.Add("@nsu_host", SqlDbType.NVarChar).Value = model.NsuHost;
                    command.Parameters.Add("@nsu", SqlDbType.NVarChar).Value = model.Nsu;
                    command.Parameters.Add("@cod_autorizacao", SqlDbType.NVarChar).Value = model.CodAutorizacao;
                    command.Parameters.Add("@nome_rede", SqlDbType.NVarChar).Value = model.NomeRede;
                    command.Parameters.Add("@desconto_cartao", SqlDbType.Decimal).Value = model.DescontoCartao;
                    command.Parameters.Add("@valor_transacao", SqlDbType.Decimal).Value = model.ValorTransacao;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.NVarChar).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.IdTerminal;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;

                    // This is the row key, taken from IdTransacaoTef. A model that was never
                    // inserted or loaded leaves it at whatever the property holds, and the UPDATE
                    // then matches nothing.
                    command.Parameters.Add("@transacao_tef_id", SqlDbType.Int).Value = model.IdTransacaoTef;

                    command.ExecuteNonQuery();
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Changes only status_transacao. The row must match both the id and the terminal, so a
        /// model whose IdTerminal differs from the stored terminal_id updates nothing, with no
        /// error and no return value.
        /// </summary>
        public void AtualizarStatus(TransacaoTef model)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText =

                        " UPDATE transacao_tef" +
                        "    SET " +
                        "            status_transacao = @status_transacao " +

                        " WHERE transacao_tef_id = @transacao_tef_id and terminal_id = @terminal_id ";

                    command.Parameters.Add("@status_transacao", SqlDbType.NVarChar).Value = model.StatusTransacao;
                    command.Parameters.Add("@transacao_tef_id", SqlDbType.Int).Value = model.IdTransacaoTef;
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.IdTerminal;

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Moves one row from status 'T' to 'A' and stores the receipt texts, authorization code
        /// and host NSU in the same statement. Returns true only if a row actually changed.
        /// </summary>
        public bool MarcarAprovadaCheckpoint(TransacaoTef model)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // The "AND status_transacao = 'T'" condition makes this a one-way
                    // compare-and-set. The first call on a 'T' row updates it and returns true. A
                    // second call finds the row already at 'A', matches nothing and returns false,
                    // and so does any id that does not exist.
                    command.CommandText =
                        " UPDATE transacao_tef " +
                        "    SET status_transacao = 'A', " +
                        "        comprovante_estabelecimento = @comprovante_estabelecimento, " +
                        "        comprovante_cliente = @comprovante_cliente, " +
                        "        cod_autorizacao = @cod_autorizacao, " +
                        "        nsu_host = @nsu_host " +
                        "  WHERE transacao_tef_id = @transacao_tef_id " +
                        "    AND status_transacao = 'T' ";

                    // Null texts are stored as empty strings rather than NULL. This matters
                    // because several readers below call GetString on these columns without a
                    // DBNull check.
                    command.Parameters.Add("@comprovante_estabelecimento", SqlDbType.NVarChar).Value = model.ComprovanteEstabelecimento ?? "";
                    command.Parameters.Add("@comprovante_cliente", SqlDbType.NVarChar).Value = model.ComprovanteCliente ?? "";
                    command.Parameters.Add("@cod_autorizacao", SqlDbType.NVarChar).Value = model.CodAutorizacao ?? "";
                    command.Parameters.Add("@nsu_host", SqlDbType.NVarChar).Value = model.NsuHost ?? "";
                    command.Parameters.Add("@transacao_tef_id", SqlDbType.Int).Value = model.IdTransacaoTef;

                    // One matched row gives 1 and returns true. A result of 0 covers both "row not
                    // found" and "row no longer in 'T'", and the two cases are not told apart.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bRetorno;
        }

        /// <summary>
        /// Sets nf_saida_id on one row by its key and returns true when a row was changed. Tran is
        /// optional, as in InserirRegistro, so the link can be written inside the same transaction
        /// that creates the related record.
        /// </summary>
        public bool AtualizarNF_SaidaID(int nf_saida_id , int transacao_tef_id , SqlTransaction Tran)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = "update transacao_tef set nf_saida_id =  @nf_saida_id WHERE transacao_tef_id=@Id";

                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = nf_saida_id;
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = transacao_tef_id;

                    // With a pending transaction on the connection, a null Tran makes SqlClient
                    // reject the command.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    // Zero rows affected means no row has that transacao_tef_id. That case returns
                    // false rather than throwing.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bRetorno;
        }

        /// <summary>
        /// Loads one row by key, taken from Keys[0] and compared as an int. Extra keys are ignored.
        /// An empty Keys array throws IndexOutOfRangeException. Returns null when no row matches.
        /// </summary>
        public TransacaoTef LocalizarRegistro(params object[] Keys)
        {
            TransacaoTef model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE transacao_tef_id=@Id";

                    // Keys[0] is boxed, and SqlClient converts it to int when the command runs. A
                    // value that cannot be converted fails at ExecuteReader.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows is checked before Read, so the model stays null and null is
                        // returned when the key matches nothing.
                        if (reader.HasRows)
                        {
                            model = new TransacaoTef();

                            // The key is unique, so only the first row is read.
                            reader.Read();
                            model.IdTransacaoTef = reader.GetInt32(0);
                            model.DataTransacao = reader.IsDBNull(1) ? default(DateTime?) : reader.GetDateTime(1);
                            model.HoraTransacao = reader.IsDBNull(2) ? default(TimeSpan?) : reader.GetTimeSpan(2);
                            // Here NULL numeric columns map to 0 and NULL dates to null. The
                            // string columns and the two decimals at ordinals 14 and 15 are read
                            // without a check, so a NULL there throws instead of mapping.
                            model.NumCupom = reader.IsDBNull(3) ? default(int) : reader.GetInt32(3);
                            model.Valor = reader.IsDBNull(4) ? default(decimal) : reader.GetDecimal(4);
                            model.StatusTransacao = reader.GetString(5);
                            model.CodModalidade = reader.GetString(6);
                            model.TipoModalidade = reader.GetString(7);
                            model.CodRede = reader.GetString(8);
                            model.CodBandeira = reader.GetString(9);
                            model.NsuHost = reader.GetString(10);
                            model.Nsu = reader.GetString(11);
                            model.CodAutorizacao = reader.GetString(12);
                            model.NomeRede = reader.GetString(13);
                            model.DescontoCartao = reader.GetDecimal(14);
                            model.ValorTransacao = reader.GetDecimal(15);
                            model.IdFormaPagamento = reader.IsDBNull(16) ? default(int) : reader.GetInt32(16);
                            model.ComprovanteCliente = reader.GetString(17);
                            model.ComprovanteEstabelecimento = reader.GetString(18);
                            model.IdTerminal = reader.IsDBNull(19) ? default(int) : reader.GetInt32(19);

                            model.nf_saida_id = reader.IsDBNull(20) ? default(int) : reader.GetInt32(20);

                            model.empresa_id = reader.IsDBNull(21) ? default(int) : reader.GetInt32(21);

                        }
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }

            return model; 
        }

        /// <summary>
        /// Runs any SQL text and returns all of its first result set in a new DataTable. A query
        /// with no rows gives an empty table that still has its columns.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    // Fill opens the connection if it is closed and closes it again afterwards. An
                    // already open connection is left open.
                    adapter.Fill(dt);
                    return dt;
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Lazily yields every row of one terminal whose status is 'N', highest transacao_tef_id
        /// first. Because of yield return, the query only runs on the first MoveNext. The reader
        /// stays open until enumeration ends or the enumerator is disposed, so other commands on
        /// _connection can fail meanwhile unless the connection allows multiple active result sets.
        /// </summary>
        public IEnumerable<TransacaoTef> TransacaoPendente(int IdTerminal)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // ORDER BY transacao_tef_id DESC puts the row with the largest identity first. For
                // example, pending ids 12, 15 and 14 are yielded as 15, 14, 12.
                command.CommandText = sSqlPadrao + "  WHERE  status_transacao = 'N' and terminal_id = @terminal_id ORDER BY transacao_tef_id DESC ";
                command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TransacaoTef tef = new TransacaoTef
                        {
                            IdTransacaoTef = reader.GetInt32(0)
                        };

                        tef.DataTransacao = reader.IsDBNull(1) ? default(DateTime?) : reader.GetDateTime(1);
                        tef.HoraTransacao = reader.IsDBNull(2) ? default(TimeSpan?) : reader.GetTimeSpan(2);
                        // Unlike LocalizarRegistro, this reader expects non-null values in
                        // ordinals 3 to 19, including numcupom, valor, forma_pagamento_id and
                        // terminal_id. Only ordinals 1, 2, 20 and 21 are checked for NULL.
                        tef.NumCupom = reader.GetInt32(3);
                        tef.Valor = reader.GetDecimal(4);
                        tef.StatusTransacao = reader.GetString(5);

                        tef.CodModalidade = reader.GetString(6);
                        tef.TipoModalidade = reader.GetString(7);
                        tef.CodRede = reader.GetString(8);
                        tef.CodBandeira = reader.GetString(9);
                        tef.NsuHost = reader.GetString(10);
                        tef.Nsu = reader.GetString(11);
                        tef.CodAutorizacao = reader.GetString(12);
                        tef.NomeRede = reader.GetString(13);
                        tef.DescontoCartao = reader.GetDecimal(14);
                        tef.ValorTransacao = reader.GetDecimal(15);
                        tef.IdFormaPagamento = reader.GetInt32(16);
                        tef.ComprovanteCliente = reader.GetString(17);
                        tef.ComprovanteEstabelecimento = reader.GetString(18);
                        tef.IdTerminal = reader.GetInt32(19);

                        tef.nf_saida_id = reader.IsDBNull(20) ? default(int) : reader.GetInt32(20);

                        tef.empresa_id = reader.IsDBNull(21) ? default(int) : reader.GetInt32(21);
                        

                        yield return tef;
                    }
                }
            }
        }




        /// <summary>
        /// Lazily yields the rows of one terminal whose status is 'A', newest id first. This is the
        /// only reader here that tolerates NULL in every column. It has the same open-reader
        /// behavior as TransacaoPendente.
        /// </summary>
        public IEnumerable<TransacaoTef> TransacaoAprovadaOrfa(int IdTerminal)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Same ordering as TransacaoPendente, only filtering on 'A' instead of 'N'.
                command.CommandText = sSqlPadrao + "  WHERE  status_transacao = 'A' and terminal_id = @terminal_id ORDER BY transacao_tef_id DESC ";
                command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TransacaoTef tef = new TransacaoTef
                        {
                            IdTransacaoTef = reader.GetInt32(0)
                        };

                        tef.DataTransacao = reader.IsDBNull(1) ? default(DateTime?) : reader.GetDateTime(1);
                        tef.HoraTransacao = reader.IsDBNull(2) ? default(TimeSpan?) : reader.GetTimeSpan(2);
                        tef.NumCupom = reader.IsDBNull(3) ? default(int) : reader.GetInt32(3);
                        tef.Valor = reader.IsDBNull(4) ? default(decimal) : reader.GetDecimal(4);
                        // NULL strings become "" and NULL numbers become 0. For example, a row
                        // created by InserirStatus, which sets only status, terminal and company,
                        // still maps here without throwing.
                        tef.StatusTransacao = reader.IsDBNull(5) ? "" : reader.GetString(5);

                        tef.CodModalidade = reader.IsDBNull(6) ? "" : reader.GetString(6);
                        tef.TipoModalidade = reader.IsDBNull(7) ? "": reader.GetString(7);
                        tef.CodRede = reader.IsDBNull(8) ? "" : reader.GetString(8);
                        tef.CodBandeira = reader.IsDBNull(9) ? "" : reader.GetString(9);
                        tef.NsuHost = reader.IsDBNull(10) ? "" : reader.GetString(10);

                        tef.Nsu = reader.IsDBNull(11) ? "" : reader.GetString(11);
                        tef.CodAutorizacao = reader.IsDBNull(12) ? "" : reader.GetString(12);
                        tef.NomeRede = reader.IsDBNull(13) ? "" : reader.GetString(13);
                        // The literal 0 converts implicitly to decimal, so both branches of the
                        // conditional are decimal.
                        tef.DescontoCartao = reader.IsDBNull(14) ? 0 : reader.GetDecimal(14);
                        tef.ValorTransacao = reader.IsDBNull(15) ? 0 : reader.GetDecimal(15);

                        tef.IdFormaPagamento = reader.IsDBNull(16) ? default(int) : reader.GetInt32(16);
                        tef.ComprovanteCliente = reader.IsDBNull(17) ? "" : reader.GetString(17);
                        tef.ComprovanteEstabelecimento = reader.IsDBNull(18) ? "": reader.GetString(18);
                        tef.IdTerminal = reader.IsDBNull(19) ? default(int) : reader.GetInt32(19);
                        

                        tef.nf_saida_id = reader.IsDBNull(20) ? default(int) : reader.GetInt32(20);
                        
                        tef.empresa_id = reader.IsDBNull(21) ? default(int) : reader.GetInt32(21);

                       
                        yield return tef;
                    }
                }
            }
        }


        /// <summary>
        /// Marks the row with this transacao_tef_id as 'S'.
        /// </summary>
        public void AtualizaSincronizacao(int _id , SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // Nothing checks the result, so an id that matches no row passes silently. The
                    // sincronizado value written here is the one that limpa_localDb later deletes
                    // on.
                    command.CommandText =

                        " UPDATE transacao_tef" +
                        "  SET sincronizado = 'S'" +
                        "   WHERE transacao_tef_id = @id";

                    command.Parameters.Add("@id", SqlDbType.Int).Value = _id;

                    // Optional enlistment, as in InserirRegistro. This lets the flag be set in the
                    // same transaction as other writes made through that transaction.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Lazily yields one terminal's rows whose sincronizado flag is 'N', with no ORDER BY, so
        /// the order is unspecified. A row leaves this set once AtualizaSincronizacao sets its flag
        /// to 'S', after which limpa_localDb can delete it.
        /// </summary>
        public IEnumerable<TransacaoTef> TodosRegistrosLOCALDB(int IdTerminal)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Both filters must hold, and rows whose sincronizado is NULL match neither 'N'
                // nor 'S'.
                command.CommandText = sSqlPadrao + "  WHERE sincronizado = 'N' AND terminal_id = @terminal_id";
                command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TransacaoTef tef = new TransacaoTef
                        {
                            IdTransacaoTef = reader.GetInt32(0)
                        };

                        tef.DataTransacao = reader.IsDBNull(1) ? default(DateTime?) : reader.GetDateTime(1);
                        tef.HoraTransacao = reader.IsDBNull(2) ? default(TimeSpan?) : reader.GetTimeSpan(2);
                        tef.NumCupom = reader.GetInt32(3);
                        tef.Valor = reader.GetDecimal(4);
                        tef.StatusTransacao = reader.GetString(5);

                        tef.CodModalidade = reader.GetString(6);
                        tef.TipoModalidade = reader.GetString(7);
                        tef.CodRede = reader.GetString(8);
                        tef.CodBandeira = reader.GetString(9);
                        tef.NsuHost = reader.GetString(10);
                        tef.Nsu = reader.GetString(11);
                        tef.CodAutorizacao = reader.GetString(12);
                        tef.NomeRede = reader.GetString(13);
                        tef.DescontoCartao = reader.GetDecimal(14);
                        tef.ValorTransacao = reader.GetDecimal(15);
                        tef.IdFormaPagamento = reader.GetInt32(16);
                        tef.ComprovanteCliente = reader.GetString(17);
                        tef.ComprovanteEstabelecimento = reader.GetString(18);
                        tef.IdTerminal = reader.GetInt32(19);

                        tef.nf_saida_id = reader.IsDBNull(20) ? default(int) : reader.GetInt32(20);

                        tef.empresa_id = reader.IsDBNull(21) ? default(int) : reader.GetInt32(21);

                        yield return tef;
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields every row of one terminal, whatever its status or sync flag, in
        /// unspecified order. The reader stays open while the caller enumerates.
        /// </summary>
        public IEnumerable<TransacaoTef> TodosRegistros(int IdTerminal)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // With no status filter, rows created by InserirStatus are also returned. Their
                // NULL string columns would reach the GetString calls below.
                command.CommandText = sSqlPadrao + "  WHERE terminal_id = @terminal_id";
                command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TransacaoTef tef = new TransacaoTef
                        {
                            IdTransacaoTef = reader.GetInt32(0)
                        };

                        tef.DataTransacao = reader.IsDBNull(1) ? default(DateTime?) : reader.GetDateTime(1);
                        tef.HoraTransacao = reader.IsDBNull(2) ? default(TimeSpan?) : reader.GetTimeSpan(2);
                        tef.NumCupom = reader.GetInt32(3);
                        tef.Valor = reader.GetDecimal(4);
                        tef.StatusTransacao = reader.GetString(5);

                        tef.CodModalidade = reader.GetString(6);
                        tef.TipoModalidade = reader.GetString(7);
                        tef.CodRede = reader.GetString(8);
                        tef.CodBandeira = reader.GetString(9);
                        tef.NsuHost = reader.GetString(10);
                        tef.Nsu = reader.GetString(11);
                        tef.CodAutorizacao = reader.GetString(12);
                        tef.NomeRede = reader.GetString(13);
                        tef.DescontoCartao = reader.GetDecimal(14);
                        tef.ValorTransacao = reader.GetDecimal(15);
                        tef.IdFormaPagamento = reader.GetInt32(16);
                        tef.ComprovanteCliente = reader.GetString(17);
                        tef.ComprovanteEstabelecimento = reader.GetString(18);
                        tef.IdTerminal = reader.GetInt32(19);

                        // Only nf_saida_id and empresa_id, besides the two date columns, are read
                        // with a NULL check, and they default to 0.
                        tef.nf_saida_id = reader.IsDBNull(20) ? default(int) : reader.GetInt32(20);

                        tef.empresa_id = reader.IsDBNull(21) ? default(int) : reader.GetInt32(21);

                        yield return tef;
                    }
                }
            }
        }

    }
}
