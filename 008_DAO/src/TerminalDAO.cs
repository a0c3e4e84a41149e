using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DB;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Data access for terminal rows. It never opens, closes or disposes its connection, so the
    /// caller owns the connection's lifetime and must have it open before any method that calls
    /// ExecuteReader or ExecuteNonQuery.
    /// </summary>
    public class TerminalDAO
    {

        /// <summary>
        /// Shared by all methods; each call creates its own SqlCommand on it and disposes that
        /// command when done.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Column order fixes the reader indexes: 0 terminal_id, 1 empresa_id, 2 nome_terminal, 3
        /// tipo_terminal, 4 caminho_db_local, 5 data_cadastro, 6 usuario_cadastro_id, 7
        /// data_ultima_alteracao, 8 usuario_alteracao_id, 9 nome_estacao, 10 sat_numero_serie. The
        /// trailing space lets a WHERE clause be appended directly, and NOLOCK lets reads see
        /// uncommitted rows.
        /// </summary>
        string sSqlPadrao = @"SELECT terminal_id, empresa_id, nome_terminal ,tipo_terminal,  caminho_db_local,   data_cadastro,  usuario_cadastro_id ,        data_ultima_alteracao,  usuario_alteracao_id , nome_estacao, sat_numero_serie       FROM terminal (NOLOCK) ";


        public TerminalDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the model and writes the resulting id back into model.terminal_id, returning the
        /// same instance it was given.
        /// </summary>
        public Terminal InserirRegistro(Terminal model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    string cSQLHeader = "SET IDENTITY_INSERT[dbo].[terminal] ON ";
                    string cSQLFooter = "SET IDENTITY_INSERT[dbo].[terminal] OFF ";
                    string cCOLUMNS = "";
                    string cVALUES = "";
                    // The explicit terminal_id column is added when ids are supplied by the caller
                    // or SetarConexao is "2". For example, SetarConexao "2" with the flag false
                    // inserts model.terminal_id as given, with no IDENTITY_INSERT wrapper.
                    if (ConexaoSql.DesativarAutoIncrementoPM || ConexaoSql.SetarConexao == "2")
                    {
                        cCOLUMNS = " terminal_id , ";
                        cVALUES = "@id , ";
                    }

                    // cSQL already ends by assigning SCOPE_IDENTITY() to @id, so @id receives the
                    // identity produced by this insert in this batch.
                    string cSQL = "INSERT INTO terminal( " + cCOLUMNS + " empresa_id, nome_terminal , tipo_terminal , caminho_db_local,  usuario_cadastro_id , nome_estacao, sat_numero_serie )  VALUES( " + cVALUES + " @empresa_id, @nome_terminal , @tipo_terminal , @caminho_db_local, @usuario_cadastro_id , @nome_estacao, @sat_numero_serie) SET @id = SCOPE_IDENTITY()";

                    command.CommandType = CommandType.Text;
                    // Four cases. SetarConexao "1" with the flag set wraps cSQL in IDENTITY_INSERT
                    // ON/OFF. "1" without the flag appends a second SET @id = SCOPE_IDENTITY(),
                    // which assigns the same value again. Any other value with the flag set also
                    // wraps cSQL. Any other value without the flag runs cSQL alone. SQL Server
                    // requires IDENTITY_INSERT ON to accept an explicit value in an identity
                    // column, and OFF restores normal numbering for the session.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = cSQLHeader + cSQL + cSQLFooter;
                        }
                        else
                        {
                            command.CommandText = cSQL + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else if (ConexaoSql.DesativarAutoIncrementoPM)
                    {
                        command.CommandText = cSQLHeader + cSQL + cSQLFooter;
                    }
                    else
                    {
                        command.CommandText = cSQL;
                    }
                    // Parameters bind by name, so the order of these Add calls need not follow the
                    // column list in cSQL.
                    command.Parameters.Add("@sat_numero_serie", SqlDbType.NVarChar).Value = model.sat_numero_serie;
                    command.Parameters.Add("@nome_estacao", SqlDbType.NVarChar).Value = model.nome_estacao;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@nome_terminal", SqlDbType.NVarChar).Value = model.nome_terminal;
                    command.Parameters.Add("@tipo_terminal", SqlDbType.Int).Value = model.tipo_terminal;
                    command.Parameters.Add("@caminho_db_local", SqlDbType.NVarChar).Value = model.caminho_db_local;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // Under "1", @id is InputOutput, so the value set by SET @id comes back. For
                    // example, model.terminal_id 0 goes in, the new identity 57 comes out, and 57
                    // is stored in the model. In the other branch @id is input-only, so the value
                    // read back afterwards is the one that was sent.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.AddWithValue("@id", model.terminal_id).Direction = ParameterDirection.InputOutput;
                    }
                    else
                    {
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.terminal_id;
                    }
                    // ADO.NET rejects a command on a connection with a pending local transaction
                    // unless that transaction is assigned, so the caller's transaction must be
                    // passed whenever one is open.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                    // Runs after ExecuteNonQuery so that the output value of an InputOutput
                    // parameter is available.
                    model.terminal_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Returns the highest numero_nota_nfec, cast to an integer, for the given terminal and
        /// series. It returns the maximum itself, not the next number. An aggregate without GROUP
        /// BY always yields one row, so when nothing matches MAX is NULL and the method returns 1.
        /// For example, stored values "10" and "12" give 12. A stored value that cannot be cast
        /// makes the query fail, and the exception is rethrown.
        /// </summary>
        public int retornaNumeroNota(int TerminalID, string serie, SqlTransaction Tran)
        {
            string cSql = @" SELECT MAX(CAST(numero_nota_nfec AS INTEGER)) AS numnota 
                             FROM terminal_configuracao (NOLOCK) WHERE serie_nfec = @serie 
                             AND terminal_id = @terminal_id ";
            int iNumeroNota = 0;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.CommandText = cSql;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = serie;
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = TerminalID;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            // Column 0 is numnota; the fallback of 1 covers the NULL that MAX
                            // returns over zero matching rows.
                            iNumeroNota = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 1;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return iNumeroNota;
        }

        /// <summary>
        /// Overwrites the editable columns of the row with model.terminal_id. data_cadastro and
        /// usuario_cadastro_id are left untouched. If no row has that id, nothing changes and no
        /// error is raised.
        /// </summary>
        public void AtualizarRegistro(Terminal model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE terminal
                                              SET empresa_id = @empresa_id,
                                                  nome_terminal = @nome_terminal , 
                                                 nome_estacao = @nome_estacao , 
                                                  tipo_terminal = @tipo_terminal , 
                                                  sat_numero_serie = @sat_numero_serie , 
                                                  caminho_db_local = @caminho_db_local , 
                                                  data_ultima_alteracao=@data_ultima_alteracao,
                                                  usuario_alteracao_id=@usuario_alteracao_id
                                            WHERE terminal_id = @terminal_id";

                    command.Parameters.Add("@sat_numero_serie", SqlDbType.NVarChar).Value = model.sat_numero_serie;
                    command.Parameters.Add("@nome_estacao", SqlDbType.NVarChar).Value = model.nome_estacao;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@nome_terminal", SqlDbType.NVarChar).Value = model.nome_terminal;
                    command.Parameters.Add("@tipo_terminal", SqlDbType.Int).Value = model.tipo_terminal;
                    command.Parameters.Add("@caminho_db_local", SqlDbType.NVarChar).Value = model.caminho_db_local;
                    
                    // Under SetarConexao "1" the change date comes from the model. Otherwise it is
                    // this machine's local clock at the moment of the call, and
                    // model.data_ultima_alteracao is ignored.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    }
                    else
                    {
                        DateTime dataAtual = DateTime.Now;
                        command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = dataAtual;
                    }
                        
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;                    
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Stamps data_hora_ultimo_login with the database server's clock through getdate(), not
        /// the application's. It takes no transaction, so its command is never enlisted in one.
        /// </summary>
        public void AtualizarUltimoLogin(int TerminalId)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE terminal
                                              SET data_hora_ultimo_login = getdate()
                                            WHERE terminal_id = @terminal_id";

                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = TerminalId;
                    

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Deletes by model.terminal_id alone; the other fields of the model are ignored. Returns
        /// true when at least one row was removed and false when no row had that id.
        /// </summary>
        public bool ExcluirRegistro(Terminal model)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM terminal"
                                    + "  WHERE terminal_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.terminal_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return bRetorno;
        }

        /// <summary>
        /// Finds a terminal by station name, type and company. Only nome_estacao, terminal_id and
        /// tipo_terminal are filled; every other field of the Terminal keeps its default. Returns
        /// null when no row matches.
        /// </summary>
        public Terminal LocalizaEstacao(string NomeEstacao, int tipo, int empresa_id)
        {
            Terminal terminal = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT nome_estacao , terminal_id , tipo_terminal FROM terminal WHERE nome_estacao = @nome_estacao AND tipo_terminal = @tipo_terminal AND empresa_id = @empresa_id";
                     
                    command.Parameters.Add("@nome_estacao", SqlDbType.NVarChar).Value = NomeEstacao;
                    command.Parameters.Add("@tipo_terminal", SqlDbType.Int).Value = tipo;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            // Only the first row is read, and the query has no ORDER BY, so if
                            // several rows match, which one is used is not fixed.
                            terminal = new Terminal();
                            reader.Read();
                            // A NULL station name becomes "" and a NULL type becomes 0.
                            // terminal_id is read without a null check, so the lookup relies on
                            // that column always having a value.
                            terminal.nome_estacao = (!reader.IsDBNull(0)) ? reader.GetString(0) : "";
                            terminal.terminal_id = reader.GetInt32(1);
                            terminal.tipo_terminal = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return terminal;
        }

        /// <summary>
        /// Same mapping as LocalizaEstacao but without the type filter, so terminals of different
        /// types sharing a station name in one company all match, and only the first returned row
        /// is used.
        /// </summary>
        public Terminal LocalizaEstacaoPorNome(string NomeEstacao, int empresa_id)
        {
            Terminal terminal = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT nome_estacao , terminal_id , tipo_terminal FROM terminal WHERE nome_estacao = @nome_estacao AND empresa_id = @empresa_id";

                    command.Parameters.Add("@nome_estacao", SqlDbType.NVarChar).Value = NomeEstacao;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;
                                        
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            terminal = new Terminal();
                            reader.Read();
                            terminal.nome_estacao = (!reader.IsDBNull(0)) ? reader.GetString(0) : "";
                            terminal.terminal_id = reader.GetInt32(1);
                            terminal.tipo_terminal = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return terminal;
        }

        /// <summary>
        /// Looks the terminal up by sat_numero_serie within a company, using the same three-column
        /// mapping and the same null-when-absent result as the other station lookups.
        /// </summary>
        public Terminal LocalizaEstacaoPorSerial(string serial, int empresa_id)
        {
            Terminal terminal = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT nome_estacao , terminal_id , tipo_terminal FROM terminal WHERE sat_numero_serie = @sat_numero_serie AND empresa_id = @empresa_id";

                    command.Parameters.Add("@sat_numero_serie", SqlDbType.NVarChar).Value = serial;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;
                    

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            terminal = new Terminal();
                            reader.Read();
                            terminal.nome_estacao = (!reader.IsDBNull(0)) ? reader.GetString(0) : "";
                            terminal.terminal_id = reader.GetInt32(1);
                            terminal.tipo_terminal = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return terminal;
        }

        /// <summary>
        /// Only Keys[0] is used, as terminal_id, and any further keys are ignored. An empty Keys
        /// array throws IndexOutOfRangeException before the query runs.
        /// </summary>
        public Terminal LocalizarRegistro(params object[] Keys)
        {
            Terminal terminal = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE terminal_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            terminal = new Terminal();
                            reader.Read();
                            terminal.terminal_id = reader.GetInt32(0);
                            terminal.empresa_id = reader.GetInt32(1);
                            // nome_terminal and caminho_db_local are read with GetString and no
                            // null check, so the row must have both set; a NULL there throws
                            // SqlNullValueException.
                            terminal.nome_terminal = reader.GetString(2);
                            terminal.tipo_terminal = reader.GetInt32(3);
                            terminal.caminho_db_local = reader.GetString(4);
                            // Nullable columns map to defaults: missing dates become null, missing
                            // user ids 0, and missing station name or serial "".
                            terminal.data_cadastro = (!reader.IsDBNull(5)) ? reader.GetDateTime(5) : (DateTime?)null;
                            terminal.usuario_cadastro_id = (!reader.IsDBNull(6)) ? reader.GetInt32(6) : 0;
                            terminal.data_ultima_alteracao = (!reader.IsDBNull(7)) ? reader.GetDateTime(7) : (DateTime?)null;
                            terminal.usuario_alteracao_id = (!reader.IsDBNull(8)) ? reader.GetInt32(8) : 0;                            
                            terminal.nome_estacao = (!reader.IsDBNull(9)) ? reader.GetString(9) : "";
                            terminal.sat_numero_serie = (!reader.IsDBNull(10)) ? reader.GetString(10) : "" ;
                                                        
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return terminal;
        }

        /// <summary>
        /// Runs the caller's SQL text verbatim and returns every result row in a new DataTable.
        /// SqlDataAdapter.Fill opens a closed connection and closes it again afterwards, so this
        /// method also works when the connection is closed.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                    DataTable dataTable = new DataTable();
                    dataAdapter.Fill(dataTable);
                    return dataTable;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// An iterator, so no SQL runs until enumeration starts. The reader stays open across each
        /// yield, which keeps the connection busy until the loop finishes or the enumerator is
        /// disposed; disposal closes the reader and the command.
        /// </summary>
        public IEnumerable<Terminal> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // cWHERE is appended right after sSqlPadrao, so it must include the WHERE keyword
                // itself. For example, "WHERE empresa_id = 3" produces "... FROM terminal (NOLOCK)
                // WHERE empresa_id = 3". A null cWHERE fails this test but concatenates as empty,
                // so it gives the same query as "".
                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Builds a new Terminal for each row with the same index mapping and null
                        // defaults as LocalizarRegistro.
                        yield return new Terminal()
                        {
                            terminal_id = reader.GetInt32(0),
                            empresa_id = reader.GetInt32(1),
                            nome_terminal = reader.GetString(2),
                            tipo_terminal = reader.GetInt32(3),
                            caminho_db_local = reader.GetString(4),
                            data_cadastro = (!reader.IsDBNull(5)) ? reader.GetDateTime(5) : (DateTime?)null,
                            usuario_cadastro_id = (!reader.IsDBNull(6)) ? reader.GetInt32(6) : 0,
                            data_ultima_alteracao = (!reader.IsDBNull(7)) ? reader.GetDateTime(7) : (DateTime?)null,
                            usuario_alteracao_id = (!reader.IsDBNull(8)) ? reader.GetInt32(8) : 0,
                            nome_estacao = (!reader.IsDBNull(9)) ? reader.GetString(9) : "",
                            sat_numero_serie = (!reader.IsDBNull(10)) ? reader.GetString(10) : ""
                        };
                    }
                }
            }
        }
    }
}
