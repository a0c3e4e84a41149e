using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO {
    public class CargaStatusTerminalDAO {

        /// <summary>
        /// Caller-owned connection shared by every command this instance creates; it is never
        /// opened, closed or disposed here.
        /// </summary>
        private SqlConnection _connection;

        public CargaStatusTerminalDAO( SqlConnection connection ) {
            _connection = connection;
        }

        // Grava (upsert) o status da carga de um terminal
        public void GravarStatus( CargaStatusTerminal model ) {
            try {
                using ( SqlCommand command = _connection.CreateCommand() ) {
                    command.CommandType = CommandType.Text;
                    // The UPDATE runs first, and @@ROWCOUNT = 0 means the terminal has no row yet,
                    // so the INSERT creates it. data_processamento is stamped with the server
                    // clock (getdate()), not the caller's. empresa_id is overwritten on every
                    // call, so the row follows the company that wrote last. The sync date and seq
                    // columns are left untouched on update.
                    command.CommandText = " UPDATE carga_status_terminal " +
                                          "    SET empresa_id = @empresa_id, arquivo = @arquivo, tipo = @tipo, " +
                                          "        data_processamento = getdate(), qtd_registros = @qtd_registros, " +
                                          "        status = @status, mensagem = @mensagem " +
                                          "  WHERE terminal_id = @terminal_id " +
                                          " IF @@ROWCOUNT = 0 " +
                                          "    INSERT INTO carga_status_terminal( terminal_id, empresa_id, arquivo, tipo, data_processamento, qtd_registros, status, mensagem ) " +
                                          "    VALUES( @terminal_id, @empresa_id, @arquivo, @tipo, getdate(), @qtd_registros, @status, @mensagem )";

                    // Nullable string fields are sent as DBNull, because ADO.NET treats a
                    // parameter whose Value is null as not supplied and the statement fails.
                    command.Parameters.Add( "@terminal_id", SqlDbType.Int ).Value = model.terminal_id;
                    command.Parameters.Add( "@empresa_id", SqlDbType.Int ).Value = model.empresa_id;
                    command.Parameters.Add( "@arquivo", SqlDbType.VarChar ).Value = (object) model.arquivo ?? DBNull.Value;
                    command.Parameters.Add( "@tipo", SqlDbType.VarChar ).Value = (object) model.tipo ?? DBNull.Value;
                    command.Parameters.Add( "@qtd_registros", SqlDbType.Int ).Value = model.qtd_registros;
                    command.Parameters.Add( "@status", SqlDbType.VarChar ).Value = (object) model.status ?? DBNull.Value;
                    command.Parameters.Add( "@mensagem", SqlDbType.VarChar ).Value = (object) model.mensagem ?? DBNull.Value;

                    // The affected-row count is ignored. Either branch of the upsert leaves
                    // exactly the one row for this terminal.
                    command.ExecuteNonQuery();
                }
            }
            catch ( Exception ex ) {
                throw ex;
            }
        }

        // Horario atual do SQL Server
        public DateTime DataHoraServidor() {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                // Returns the database server's clock, which is the same clock as the getdate()
                // timestamps written by the upserts, rather than local machine time.
                command.CommandText = "SELECT getdate()";
                return Convert.ToDateTime( command.ExecuteScalar() );
            }
        }

        // Le a data da ultima sincronizacao de um terminal
        public DateTime? LerUltimaSincronizacao( int terminal_id ) {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                command.CommandText = " SELECT data_ultima_sincronizacao FROM carga_status_terminal (NOLOCK) WHERE terminal_id = @terminal_id ";
                command.Parameters.Add( "@terminal_id", SqlDbType.Int ).Value = terminal_id;

                // ExecuteScalar gives null when the terminal has no row and DBNull when the row
                // exists but the date was never written. Both cases come back as null.
                object result = command.ExecuteScalar();
                if ( result == null || result == DBNull.Value ) return null;
                return Convert.ToDateTime( result );
            }
        }

        // Grava (upsert) a data da ultima sincronizacao de um terminal
        public void GravarUltimaSincronizacao( int terminal_id, int empresa_id, DateTime data ) {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                // The update touches only the sync date and empresa_id. A new row gets only
                // terminal_id, empresa_id and the date, and its load-status columns are left to
                // the table's defaults.
                command.CommandText = " UPDATE carga_status_terminal SET data_ultima_sincronizacao = @data, empresa_id = @empresa_id " +
                                      "  WHERE terminal_id = @terminal_id " +
                                      " IF @@ROWCOUNT = 0 " +
                                      "    INSERT INTO carga_status_terminal( terminal_id, empresa_id, data_ultima_sincronizacao ) " +
                                      "    VALUES( @terminal_id, @empresa_id, @data )";

                command.Parameters.Add( "@terminal_id", SqlDbType.Int ).Value = terminal_id;
                command.Parameters.Add( "@empresa_id", SqlDbType.Int ).Value = empresa_id;
                command.Parameters.Add( "@data", SqlDbType.DateTime ).Value = data;

                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns 0 when the terminal has no row (null from ExecuteScalar) or when the column is
        /// null (ISNULL in the query). Passing that 0 to SincronizacaoPendenteDAO.PendentesDesde
        /// then returns every queued entry with seq &gt; 0.
        /// </summary>
        public long LerUltimoSeq( int terminal_id ) {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                command.CommandText = " SELECT ISNULL(ultimo_seq_sincronizado, 0) FROM carga_status_terminal (NOLOCK) WHERE terminal_id = @terminal_id ";
                command.Parameters.Add( "@terminal_id", SqlDbType.Int ).Value = terminal_id;

                object result = command.ExecuteScalar();
                if ( result == null || result == DBNull.Value ) return 0;
                return Convert.ToInt64( result );
            }
        }

        public void GravarUltimoSeq( int terminal_id, int empresa_id, long seq ) {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                // Same upsert keyed by terminal_id, with the seq sent as BigInt to match the long.
                // SincronizacaoPendenteDAO.Purgar takes the minimum of this column across all
                // terminals to decide which queue entries to delete.
                command.CommandText = " UPDATE carga_status_terminal SET ultimo_seq_sincronizado = @seq, empresa_id = @empresa_id " +
                                      "  WHERE terminal_id = @terminal_id " +
                                      " IF @@ROWCOUNT = 0 " +
                                      "    INSERT INTO carga_status_terminal( terminal_id, empresa_id, ultimo_seq_sincronizado ) " +
                                      "    VALUES( @terminal_id, @empresa_id, @seq )";

                command.Parameters.Add( "@terminal_id", SqlDbType.Int ).Value = terminal_id;
                command.Parameters.Add( "@empresa_id", SqlDbType.Int ).Value = empresa_id;
                command.Parameters.Add( "@seq", SqlDbType.BigInt ).Value = seq;

                command.ExecuteNonQuery();
            }
        }

        // Lista o status de todos os terminais da empresa
        public List<CargaStatusTerminal> TodosRegistros( int empresa_id ) {
            // The list is created before the query runs, so a company with no rows gets an empty
            // list, not null.
            List<CargaStatusTerminal> retorno = new List<CargaStatusTerminal>();
            try {
                using ( SqlCommand command = _connection.CreateCommand() ) {
                    command.CommandType = CommandType.Text;
                    // The LEFT JOIN keeps status rows whose terminal has no match in the terminal
                    // table, in which case nome_terminal comes back null and is mapped to "". Rows
                    // are ordered newest processing first, and rows with a null data_processamento
                    // sort last.
                    command.CommandText = " SELECT s.terminal_id, s.empresa_id, s.arquivo, s.tipo, s.data_processamento, " +
                                          "        s.qtd_registros, s.status, s.mensagem, t.nome_terminal " +
                                          "   FROM carga_status_terminal s (NOLOCK) " +
                                          "   LEFT JOIN terminal t (NOLOCK) ON (t.terminal_id = s.terminal_id) " +
                                          "  WHERE s.empresa_id = @empresa_id " +
                                          "  ORDER BY s.data_processamento DESC";
                    command.Parameters.Add( "@empresa_id", SqlDbType.Int ).Value = empresa_id;

                    using ( SqlDataReader reader = command.ExecuteReader() ) {
                        while ( reader.Read() ) {
                            // The reader ordinals 0–8 follow the SELECT column order, so
                            // reordering the SELECT requires changing these indexes too. Null
                            // strings become "", a null count becomes 0, and a null date stays
                            // null.
                            CargaStatusTerminal obj = new CargaStatusTerminal() {
                                terminal_id = reader.GetInt32( 0 ),
                                empresa_id = reader.GetInt32( 1 ),
                                arquivo = !reader.IsDBNull( 2 ) ? reader.GetString( 2 ) : "",
                                tipo = !reader.IsDBNull( 3 ) ? reader.GetString( 3 ) : "",
                                data_processamento = !reader.IsDBNull( 4 ) ? (DateTime?) reader.GetDateTime( 4 ) : null,
                                qtd_registros = !reader.IsDBNull( 5 ) ? reader.GetInt32( 5 ) : 0,
                                status = !reader.IsDBNull( 6 ) ? reader.GetString( 6 ) : "",
                                mensagem = !reader.IsDBNull( 7 ) ? reader.GetString( 7 ) : ""
                            };
                            obj.nome_terminal = !reader.IsDBNull( 8 ) ? reader.GetString( 8 ) : "";
                            retorno.Add( obj );
                        }
                    }
                }
            }
            catch ( Exception ex ) {
                throw ex;
            }
            return retorno;
        }
    }
}
