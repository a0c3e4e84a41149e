/*
 * Reads and trims sincronizacao_pendente, the terminal sync queue, which has no company filter.
 * PendentesDesde collapses the entries after a terminal's checkpoint (from
 * CargaStatusTerminalDAO.LerUltimoSeq) into one item per table and key. MaxSeq reports the current
 * top of the queue. Purgar deletes entries every terminal has already passed, plus entries older
 * than the retention period.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO {
    // Consulta a fila de sincronizacao pendente e faz a purga dos registros antigos
    public class SincronizacaoPendenteDAO {

        private SqlConnection _connection;

        public SincronizacaoPendenteDAO( SqlConnection connection ) {
            _connection = connection;
        }

        // Registros pendentes de sincronizacao com seq maior que o informado
        public List<SincronizacaoPendente> PendentesDesde( long ultimoSeq ) {
            List<SincronizacaoPendente> retorno = new List<SincronizacaoPendente>();
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                // Entries for the same table and key collapse into one item. The result is 'D'
                // only if the latest delete is newer than the latest other operation: seq 3 'U'
                // and seq 6 'D' give 'D' with seq 6, while seq 6 'D' and seq 9 'I' give 'U' with
                // seq 9. The item carries the group's highest seq, and rows come out in ascending
                // seq order.
                command.CommandText = " SELECT nome_tabela, chave, " +
                                      "        CASE WHEN MAX(CASE WHEN operacao = 'D' THEN seq ELSE 0 END) > " +
                                      "                  MAX(CASE WHEN operacao <> 'D' THEN seq ELSE 0 END) " +
                                      "             THEN 'D' ELSE 'U' END AS operacao, " +
                                      "        MAX(seq) AS seq " +
                                      "   FROM sincronizacao_pendente (NOLOCK) " +
                                      "  WHERE seq > @ultimoSeq " +
                                      "  GROUP BY nome_tabela, chave " +
                                      "  ORDER BY MAX(seq) ";
                command.Parameters.Add( "@ultimoSeq", SqlDbType.BigInt ).Value = ultimoSeq;

                using ( SqlDataReader reader = command.ExecuteReader() ) {
                    while ( reader.Read() ) {
                        // The reader ordinals 0–3 match the SELECT column order.
                        SincronizacaoPendente obj = new SincronizacaoPendente() {
                            nome_tabela = reader.GetString( 0 ),
                            chave = reader.GetString( 1 ),
                            operacao = reader.GetString( 2 ),
                            seq = reader.GetInt64( 3 )
                        };
                        retorno.Add( obj );
                    }
                }
            }
            return retorno;
        }

        // Maior seq existente na fila de pendentes
        public long MaxSeq() {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                // ISNULL turns an empty queue into 0, because Convert.ToInt64 throws on DBNull.
                command.CommandText = " SELECT ISNULL(MAX(seq), 0) FROM sincronizacao_pendente (NOLOCK) ";
                return Convert.ToInt64( command.ExecuteScalar() );
            }
        }

        // Remove pendentes ja consumidos pelo terminal mais lento e os muito antigos
        public void Purgar( int diasRetencao ) {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                // ISNULL inside MIN counts a terminal row with a null seq as 0, for example a row
                // created only by GravarStatus or GravarUltimaSincronizacao. In that case only
                // entries with seq <= 0 are deleted by the seq rule. @minSeq is NULL only when
                // carga_status_terminal has no rows. The age-based delete runs in every case, with
                // @dias negated, so 7 means entries older than seven days.
                command.CommandText = " DECLARE @minSeq BIGINT = (SELECT MIN(ISNULL(ultimo_seq_sincronizado,0)) FROM carga_status_terminal (NOLOCK)); " +
                                      " IF @minSeq IS NOT NULL " +
                                      "    DELETE FROM sincronizacao_pendente WHERE seq <= @minSeq; " +
                                      " DELETE FROM sincronizacao_pendente WHERE data < DATEADD(DAY, -@dias, GETDATE()); ";
                command.Parameters.Add( "@dias", SqlDbType.Int ).Value = diasRetencao;
                command.ExecuteNonQuery();
            }
        }
    }
}
