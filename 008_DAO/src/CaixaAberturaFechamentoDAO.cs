/*
 * Reads and writes rows of the caixa_abertura_fechamento table through ADO.NET commands. Most
 * instance methods run on the SqlConnection given to the constructor, and several can join a
 * caller's SqlTransaction. The static lookups and the two Verificar methods open their own
 * connection through ConexaoSql instead. Queries that return whole rows share the column list in
 * sSqlPadrao and map columns by position. ConexaoSql.SetarConexao decides whether an insert lets
 * the database generate the id, and whether ExcluirMovimento runs at all. The sincronizado column
 * is set to 'N' by ReinviarFechamento, to 'S' by AtualizaSincronizacao, and to the model's value
 * by AtualizarRegistro.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace DAO
{
    /// <summary>
    /// Never opens, closes or disposes _connection, so the caller owns its lifetime. The connection
    /// must already be open before any instance method runs a command on it, except getDataTable,
    /// whose adapter can open it by itself.
    /// </summary>
    public class CaixaAberturaFechamentoDAO 
    {
        private SqlConnection _connection;
        /// <summary>
        /// The column order here fixes the ordinals 0 to 9 that every full-row reader below uses,
        /// so reordering or inserting a column shifts all those GetXxx calls. The trailing space
        /// lets a WHERE clause be appended directly.
        /// </summary>
        private string sSqlPadrao = "SELECT caixa_abertura_fechamento_id, empresa_id, terminal_id, data_movimento, hora_abertura,   data_fechamento, hora_fechamento,         operador_id, supervisor_id,observacao      FROM caixa_abertura_fechamento ";


        /// <summary>
        /// Only stores the reference; no command is created until a method is called.
        /// </summary>
        public CaixaAberturaFechamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }        

        /// <summary>
        /// Returns the same model instance it receives, with IdCaixaAberturaFechamento overwritten
        /// by the id the row was stored under. A null Tran runs the insert outside any transaction.
        /// </summary>
        public CaixaAberturaFechamento InserirRegistro(CaixaAberturaFechamento model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // When SetarConexao is "1", the id column is left out of the column list and
                    // the database assigns it. SCOPE_IDENTITY() then writes that value into the
                    // @id output parameter within the same batch.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.CommandText = "INSERT INTO caixa_abertura_fechamento(empresa_id, terminal_id , data_movimento , hora_abertura,  operador_id , supervisor_id,observacao,data_fechamento, hora_fechamento)  VALUES(@empresa_id, @terminal_id , @data_movimento , @hora_abertura, @operador_id , @supervisor_id,@observacao,@data_fechamento,@hora_fechamento) SET @id = SCOPE_IDENTITY()";
                    }
                    else
                    {
                        // In every other mode the caller must already have set
                        // IdCaixaAberturaFechamento, because it is inserted as the key value.
                        command.CommandText = "INSERT INTO caixa_abertura_fechamento(caixa_abertura_fechamento_id, empresa_id, terminal_id , data_movimento , hora_abertura,  operador_id , supervisor_id,observacao, data_fechamento, hora_fechamento)  VALUES(@id, @empresa_id, @terminal_id , @data_movimento , @hora_abertura, @operador_id , @supervisor_id,@observacao,@data_fechamento,@hora_fechamento)";
                    }

                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.IdEmpresa;
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.IdTerminal;
                    command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.DataMovimento;
                    command.Parameters.Add("@hora_abertura", SqlDbType.Time).Value = model.HoraAbertura;
                    command.Parameters.Add("@operador_id", SqlDbType.Int).Value = model.IdOperador;
                    command.Parameters.Add("@supervisor_id", SqlDbType.Int).Value = model.IdSupervisor;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.Observacao;
                   
                    // A register that is only being opened has no closing date or time yet. In
                    // that case the columns are stored as NULL through DBNull.Value, and
                    // AtualizarRegistro fills them in later.
                    if (model.DataFechamento != null)
                    {
                        command.Parameters.Add("@data_fechamento", SqlDbType.DateTime).Value = model.DataFechamento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_fechamento", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.HoraFechamento != null)
                    {
                        command.Parameters.Add("@hora_fechamento", SqlDbType.Time).Value = model.HoraFechamento;
                    }
                    else
                    {
                        command.Parameters.Add("@hora_fechamento", SqlDbType.Time).Value = DBNull.Value;
                    }

                    if (ConexaoSql.SetarConexao == "1")
                    {
                        // AddWithValue with 0 gives the parameter an int type. Direction Output
                        // lets the server write the generated key back into it after
                        // ExecuteNonQuery.
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.IdCaixaAberturaFechamento;
                    }

                    // ADO.NET rejects a command on a connection that has a pending local
                    // transaction unless that transaction is assigned. So when the caller is
                    // inside one, it must pass it here.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                    // In mode "1" this reads the SCOPE_IDENTITY value, which SQL Server returns as
                    // a decimal, so Convert.ToInt32 is used rather than a cast. In the other mode
                    // @id is an input parameter, so this reads back the caller's own id unchanged.
                    model.IdCaixaAberturaFechamento = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                //e has to be passing through....
                throw e;
            }
            return model;
        }


        /// <summary>
        /// Changes only the closing date, closing time and sincronizado of the row whose id is in
        /// the model; every other column keeps its stored value. If no row has that id, the update
        /// affects nothing and no error is raised.
        /// </summary>
        public void AtualizarRegistro(CaixaAberturaFechamento model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText =
                            " UPDATE caixa_abertura_fechamento" +
                            "      SET data_fechamento = @data_fechamento," +
                            "          hora_fechamento = @hora_fechamento," + 
                            "          sincronizado = @sincronizado" + 
                            "   WHERE caixa_abertura_fechamento_id = @caixa_abertura_fechamento_id";


                    command.Parameters.Add("@data_fechamento", SqlDbType.DateTime).Value = model.DataFechamento;
                    command.Parameters.Add("@hora_fechamento", SqlDbType.Time).Value = model.HoraFechamento;
                    command.Parameters.Add("@caixa_abertura_fechamento_id", SqlDbType.Int).Value = model.IdCaixaAberturaFechamento;
                    // Elsewhere in this class the sincronizado column holds 'S' or 'N'. Whatever
                    // string the model carries is written as is.
                    command.Parameters.Add("@sincronizado", SqlDbType.NVarChar).Value = model.sincronizado;
                    
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                //e has to be passing through....
                throw e;
            }
        }


        /// <summary>
        /// Returns false without touching the database unless SetarConexao is "2". Otherwise it
        /// returns true only when at least one row was deleted. The command gets no transaction, so
        /// it runs on its own.
        /// </summary>
        public bool ExcluirMovimento(DateTime dataInicial, DateTime dataFinal)
        {
            if (ConexaoSql.SetarConexao != "2")
            {
                return false;
            }

            // BETWEEN includes both ends and compares full date-times. For example, with
            // dataInicial on day 1 at 00:00 and dataFinal on day 3 at 00:00, a row on day 3 at
            // 10:00 is kept, because 10:00 is later than the upper bound.
            string sSQL  = "DELETE FROM caixa_abertura_fechamento" +
                           "   WHERE data_movimento between @dataInicial and @dataFinal ";

            bool retorno = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSQL;
                    command.Parameters.Add("@dataInicial", SqlDbType.DateTime).Value = dataInicial;
                    command.Parameters.Add("@dataFinal", SqlDbType.DateTime).Value = dataFinal;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                //e has to be passing through....
                throw e;
            }

            return retorno;
        }


        /// <summary>
        /// Sets sincronizado back to 'N' for one row. If that row also has a closing date,
        /// VerificarFechamentoPendente can return it again.
        /// </summary>
        public void ReinviarFechamento(int IdCaixaAberturaFechamento, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = 
                            " UPDATE caixa_abertura_fechamento" + 
                            "   SET " +
                            " sincronizado = 'N'" +
                            " WHERE caixa_abertura_fechamento_id = @caixa_abertura_fechamento_id";

                    command.Parameters.Add("@caixa_abertura_fechamento_id", SqlDbType.Int).Value = IdCaixaAberturaFechamento;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                //e has to be passing through....
                throw e;
            }
        }

        /// <summary>
        /// Deletes by the model's id alone and ignores the other fields. Returns true when a row
        /// was removed and false when none matched. No transaction is attached.
        /// </summary>
        public bool ExcluirRegistro(CaixaAberturaFechamento model)
        {
            bool retorno = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM caixa_abertura_fechamento" +
                                          "  WHERE caixa_abertura_fechamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdCaixaAberturaFechamento;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                //e has to be passing through....
                throw e;
            }

            return retorno;
        }


        /// <summary>
        /// Only Keys[0] is read, as the row id, so calling with no arguments throws
        /// IndexOutOfRangeException before any query runs. Returns null when no row matches.
        /// </summary>
        public CaixaAberturaFechamento LocalizarRegistro(params object[] Keys)
        {
            CaixaAberturaFechamento model = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = this.sSqlPadrao + " WHERE caixa_abertura_fechamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows is checked before creating the model so that a missing row
                        // yields null rather than an empty object. A single Read is enough because
                        // the id picks at most one row.
                        if (reader.HasRows)
                        {
                            model = new CaixaAberturaFechamento();
                            reader.Read();

                            model.IdCaixaAberturaFechamento = reader.GetInt32(0);
                            model.IdEmpresa = reader.GetInt32(1);
                            model.IdTerminal = reader.GetInt32(2);                            
                            // Only the date and time columns are checked for NULL. The integer
                            // columns and observacao (ordinal 9) must hold values, because
                            // GetInt32 and GetString throw on a database NULL.
                            model.DataMovimento = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                            model.HoraAbertura = reader.IsDBNull(4) ? (TimeSpan?)null : reader.GetTimeSpan(4);
                            model.DataFechamento = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            model.HoraFechamento = reader.IsDBNull(6) ? (TimeSpan?)null : reader.GetTimeSpan(6);
                            model.IdOperador = reader.GetInt32(7);
                            model.IdSupervisor = reader.GetInt32(8);
                            model.Observacao = reader.GetString(9);
                            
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
        /// Besides Keys[0] as the id, it needs Keys[1] as the terminal id. It only finds the row
        /// while it is still open (data_fechamento NULL) and belongs to that terminal. For a closed
        /// row or a different terminal it returns null.
        /// </summary>
        public CaixaAberturaFechamento LocalizarRegistro_localdb(params object[] Keys)
        {
            CaixaAberturaFechamento model = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = this.sSqlPadrao + " WHERE data_fechamento is null and caixa_abertura_fechamento_id=@Id and terminal_id=@IdTerminal";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    command.Parameters.Add("@IdTerminal", SqlDbType.Int).Value = Keys[1];
                                        
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new CaixaAberturaFechamento();
                            reader.Read();

                            model.IdCaixaAberturaFechamento = reader.GetInt32(0);
                            model.IdEmpresa = reader.GetInt32(1);
                            model.IdTerminal = reader.GetInt32(2);                            
                            model.DataMovimento = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                            model.HoraAbertura = reader.IsDBNull(4) ? (TimeSpan?)null : reader.GetTimeSpan(4);
                            model.DataFechamento = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            model.HoraFechamento = reader.IsDBNull(6) ? (TimeSpan?)null : reader.GetTimeSpan(6);
                            model.IdOperador = reader.GetInt32(7);
                            model.IdSupervisor = reader.GetInt32(8);
                            model.Observacao = reader.GetString(9);
                            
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
        /// Marks one row as synchronized with 'S', the counterpart of ReinviarFechamento. It can
        /// join the caller's transaction so that the mark is committed together with related
        /// writes.
        /// </summary>
        public void AtualizaSincronizacao(int id, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = 
                            " UPDATE caixa_abertura_fechamento" + 
                            "  SET sincronizado = 'S'" +
                            "   WHERE caixa_abertura_fechamento_id = @id";

                    command.Parameters.Add("@id", SqlDbType.Int).Value = id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                //e has to be passing through....
                throw e;
            }
        }


        /// <summary>
        /// Deletes every row in the table with no filter. Any exception is caught and turned into
        /// false, so the caller only learns success or failure, not the cause.
        /// </summary>
        public bool limpaNFSaida_localDb()
        {
            string sSQL = "DELETE FROM caixa_abertura_fechamento";

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSQL;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Looks up a register through one of its shifts. IdTurno is a caixa_turnos id, not a
        /// register id. Both joins are inner, so a missing shift, register or operator person
        /// returns null.
        /// </summary>
        public CaixaAberturaFechamento DadosCaixa(int IdTurno)
        {
            // The opening and closing times come from the shift row T, while the movement and
            // closing dates come from the register row C. The operator name is therefore the
            // shift's operator.
            string sSQL =   " SELECT C.terminal_id" + 
                            "       ,C.data_movimento" +
                            "       ,T.hora_abertura" +
                            "       ,T.turno" +
                            "       ,P.nome_pessoa" +
                            "       ,C.data_fechamento" +
                            "       ,T.hora_fechamento" +
                            " FROM caixa_abertura_fechamento C" +
                            " INNER JOIN caixa_turnos T ON(T.caixa_abertura_fechamento_id = C.caixa_abertura_fechamento_id)" +
                            " INNER JOIN pessoa P ON (P.pessoa_id = T.operador_id)" +
                            " WHERE T.caixa_turnos_id = @caixa_turnos_id";

            CaixaAberturaFechamento caixa = null;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSQL;
                    command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = IdTurno;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            // Only the display fields read below are set. The ids, company,
                            // supervisor and observation keep their default values on the returned
                            // object.
                            caixa = new CaixaAberturaFechamento();
                            reader.Read();

                            caixa.IdTerminal = reader.GetInt32(0);
                            caixa.DataMovimento = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1);
                            caixa.HoraAbertura = reader.IsDBNull(2) ? (TimeSpan?)null : reader.GetTimeSpan(2);
                            // The turno column must be a non-NULL int, and nome_pessoa a non-NULL
                            // string, or the Get calls throw.
                            caixa.Turno = reader.GetInt32(3);
                            caixa.Operador = reader.GetString(4);
                            caixa.DataFechamento = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            caixa.HoraFechamento = reader.IsDBNull(6) ? (TimeSpan?)null : reader.GetTimeSpan(6);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                //e has to be passing through....
                throw e;
            }

            return caixa;
        }

        /// <summary>
        /// Runs whatever SQL text the caller passes and returns every column of its first result
        /// set in a new DataTable. SqlDataAdapter.Fill opens the connection if it is closed and
        /// closes it again afterwards, but leaves an already open connection open.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter daReader = new SqlDataAdapter(command);
                    System.Data.DataTable dt = new System.Data.DataTable();
                    daReader.Fill(dt);

                    return dt;
                }
                catch (System.Exception e)
                {
                    //e has to be passing through....
                    throw e;
                }
            }
        }

        /// <summary>
        /// This is an iterator, so nothing runs until enumeration starts. The command and reader
        /// stay open until the loop finishes or the enumerator is disposed, and the connection must
        /// stay open and free for other readers during that whole time.
        /// </summary>
        public IEnumerable<CaixaAberturaFechamento> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // cWHERE is appended to the column list as raw text, so it must carry its own
                // keyword, for example "WHERE terminal_id = 3". A null value concatenates as
                // nothing, which gives the same unfiltered query as "".
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        CaixaAberturaFechamento model = new CaixaAberturaFechamento
                        {
                            IdCaixaAberturaFechamento = reader.GetInt32(0),
                            IdEmpresa = reader.GetInt32(1),
                            IdTerminal = reader.GetInt32(2),
                            DataMovimento = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            HoraAbertura = reader.IsDBNull(4) ? (TimeSpan?)null : reader.GetTimeSpan(4),
                            DataFechamento = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),
                            HoraFechamento = reader.IsDBNull(6) ? (TimeSpan?)null : reader.GetTimeSpan(6),
                            IdOperador = reader.GetInt32(7),
                            IdSupervisor = reader.GetInt32(8),
                            Observacao = reader.GetString(9)
                        };
                        // Each row is handed out as soon as it is read. Stopping the enumeration
                        // early disposes the reader and command through the using blocks.
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the open register (data_fechamento NULL) of a terminal with the latest
        /// data_movimento, or null if that terminal has none open. Only the id, terminal, movement
        /// date and opening time are filled in.
        /// </summary>
        public CaixaAberturaFechamento getCaixaAbertura(SqlTransaction Tran, int idTerminal)
        {
            CaixaAberturaFechamento model = null;

            // The NOLOCK hint reads without taking shared locks, so the result can include rows
            // written by other uncommitted transactions.
            string sSQL = " SELECT TOP 1 C.caixa_abertura_fechamento_id" +
                          "             ,C.terminal_id" +
                          "             ,C.data_movimento" +
                          "             ,C.hora_abertura" +
                          "   FROM caixa_abertura_fechamento C (NOLOCK)";


            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // The transaction is attached before the reader runs, so the lookup can happen
                    // inside the caller's transaction, for example between an insert and its
                    // commit.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.CommandText = sSQL + " WHERE C.data_fechamento IS NULL and  terminal_id=@Id ORDER BY C.data_movimento DESC ";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = idTerminal;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            model = new CaixaAberturaFechamento();
                            // A NULL id maps to 0, while the other integer column, terminal_id, is
                            // read without a NULL check.
                            model.IdCaixaAberturaFechamento = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0;
                            model.IdTerminal = reader.GetInt32(1);
                            model.DataMovimento = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
                            model.HoraAbertura = reader.IsDBNull(3) ? (TimeSpan?)null : reader.GetTimeSpan(3);                            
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
        /// Static, so it opens and disposes its own connection through ConexaoSql and never uses a
        /// caller's transaction. It matches data_movimento exactly, time included. For example, a
        /// row stored at 10:15 is not found by a Data at 00:00 of the same day, and the method
        /// returns 0.
        /// </summary>
        public static int IdCaixaAberturaFechamento(DateTime Data)
        {
            int id = 0;
            string sSQL = " SELECT caixa_abertura_fechamento_id FROM caixa_abertura_fechamento " +
                          " WHERE data_movimento = @data_movimento";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = sSQL;
                        command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = Data;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                // Without an ORDER BY, when several rows match, the id of
                                // whichever row the server returns first is used.
                                reader.Read();
                                id = reader.GetInt32(0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return id;
        }


        /// <summary>
        /// Returns the id of one row that has been closed but still has sincronizado 'N', or 0 when
        /// there is none. It ignores _connection and opens its own connection. No ORDER BY is
        /// given, so with several pending rows, which one comes back is not fixed.
        /// </summary>
        public int VerificarFechamentoPendente()
        {
            int id = 0;
            string sSQL = " SELECT caixa_abertura_fechamento_id FROM caixa_abertura_fechamento " +
                          " WHERE data_fechamento is not null and sincronizado = 'N' ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = sSQL;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                reader.Read();
                                id = reader.GetInt32(0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return id;
        }

        /// <summary>
        /// Returns the number of registers that are still open (data_fechamento NULL), despite the
        /// variable name id. COUNT(*) always yields exactly one row, so the HasRows branch always
        /// runs, and 0 means nothing is open.
        /// </summary>
        public int VerificarFechamentoSemEncerramento()
        {
            int id = 0;
            string sSQL = " SELECT count(*) FROM caixa_abertura_fechamento " +
                          " WHERE data_fechamento is null";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = sSQL;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                reader.Read();
                                id = reader.GetInt32(0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return id;
        }

        /// <summary>
        /// Static like IdCaixaAberturaFechamento and opens its own connection. It also filters by
        /// terminal and compares only the date part of data_movimento.
        /// </summary>
        public static int IdCaixaAberturaFechamento_terminal(DateTime Data, int IdTerminal)
        {
            int id = 0;
            // The cast date is compared with a datetime parameter, and SQL Server converts the
            // date to midnight for that comparison. A Data of day 5 at 00:00 matches rows stored
            // on day 5 at any time, but a Data of day 5 at 14:00 matches nothing and the method
            // returns 0.
            string sSQL = " SELECT caixa_abertura_fechamento_id FROM caixa_abertura_fechamento " +
                          " WHERE cast(data_movimento as date) = @data_movimento and terminal_id = @terminal_id ";

            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = sSQL;
                        command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = Data;
                        command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                reader.Read();
                                id = reader.GetInt32(0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return id;
        }

    }
}
