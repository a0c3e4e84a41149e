/*
 * Keeps one checkpoint row per consumer and company in FilaSyncNuvemStatus, holding the highest
 * queue seq already handled plus a status, a message and a server timestamp. LerUltimoSeq supplies
 * the value to pass to FilaSyncNuvemDAO.PendentesDesde, and GravarUltimoSeq stores the new
 * checkpoint afterwards. FilaSyncNuvemDAO.Purgar reads the lowest of these checkpoints to delete
 * consumed entries.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO {
    // Controle de progresso do consumidor da fila de sincronizacao da nuvem
    public class FilaSyncNuvemStatusDAO {

        private SqlConnection _connection;

        public FilaSyncNuvemStatusDAO( SqlConnection connection ) {
            _connection = connection;
        }

        // Le o seq ja sincronizado pelo consumidor
        public long LerUltimoSeq( string consumidorId, int empresaId ) {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                command.CommandText = " SELECT ultimo_seq_sincronizado FROM FilaSyncNuvemStatus (NOLOCK) " +
                                      " WHERE consumidor_id = @consumidor_id AND empresa_id = @empresa_id ";
                command.Parameters.Add( "@consumidor_id", SqlDbType.VarChar ).Value = consumidorId;
                command.Parameters.Add( "@empresa_id", SqlDbType.Int ).Value = empresaId;

                // Having no row, or a row with a null seq, returns 0, so a new consumer starts
                // from every queued entry with seq > 0.
                object result = command.ExecuteScalar();
                if ( result == null || result == DBNull.Value ) return 0;
                return Convert.ToInt64( result );
            }
        }

        // Grava o seq sincronizado e o status (upsert)
        public void GravarUltimoSeq( string consumidorId, int empresaId, long seq, string status, string mensagem ) {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                // This is an upsert keyed by the consumer and company pair, with the same
                // UPDATE-then-INSERT-on-@@ROWCOUNT-0 pattern. The seq is stored as given, and
                // nothing checks that it only moves forward. The timestamp comes from the server
                // clock.
                command.CommandText = " UPDATE FilaSyncNuvemStatus " +
                                      "    SET ultimo_seq_sincronizado = @seq, data_ultima_sincronizacao = GETDATE(), " +
                                      "        status = @status, mensagem = @mensagem " +
                                      "  WHERE consumidor_id = @consumidor_id AND empresa_id = @empresa_id " +
                                      " IF @@ROWCOUNT = 0 " +
                                      "    INSERT INTO FilaSyncNuvemStatus(consumidor_id, empresa_id, ultimo_seq_sincronizado, data_ultima_sincronizacao, status, mensagem) " +
                                      "    VALUES(@consumidor_id, @empresa_id, @seq, GETDATE(), @status, @mensagem)";
                command.Parameters.Add( "@consumidor_id", SqlDbType.VarChar ).Value = consumidorId;
                command.Parameters.Add( "@empresa_id", SqlDbType.Int ).Value = empresaId;
                command.Parameters.Add( "@seq", SqlDbType.BigInt ).Value = seq;
                // A null status or message is sent as DBNull, because a null parameter Value would
                // count as not supplied.
                command.Parameters.Add( "@status", SqlDbType.VarChar ).Value = (object) status ?? DBNull.Value;
                command.Parameters.Add( "@mensagem", SqlDbType.VarChar ).Value = (object) mensagem ?? DBNull.Value;

                command.ExecuteNonQuery();
            }
        }
    }
}
