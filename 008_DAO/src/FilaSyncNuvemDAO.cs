/*
 * Reads and trims the cloud sync queue FilaSyncNuvem, filtered by company. PendentesDesde
 * collapses the entries after a consumer's checkpoint, which FilaSyncNuvemStatusDAO stores, into
 * one item per table and key. Purgar deletes entries at or below the lowest checkpoint in
 * FilaSyncNuvemStatus, as well as entries older than the retention period.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO {
    // Consulta a fila de sincronizacao da nuvem e faz a purga dos registros antigos
    public class FilaSyncNuvemDAO {

        private SqlConnection _connection;

        public FilaSyncNuvemDAO( SqlConnection connection ) {
            _connection = connection;
        }

        // Registros pendentes da empresa informada com seq maior que o informado
        public List<FilaSyncNuvem> PendentesDesde( long ultimoSeq, int empresaId ) {
            List<FilaSyncNuvem> retorno = new List<FilaSyncNuvem>();
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                // All entries for one table, key and company collapse into a single item. The
                // operation is 'D' only when the newest delete is later than the newest other
                // operation. For example, seq 5 'I' and seq 8 'D' give 'D' with seq 8, while seq 8
                // 'D' and seq 12 'U' give 'U' with seq 12. Any operation other than 'D' is
                // reported as 'U'. Ordering by MAX(seq) ascending leaves the highest seq on the
                // last item.
                command.CommandText = " SELECT nome_tabela, chave, empresa_id, " +
                                      "        CASE WHEN MAX(CASE WHEN operacao = 'D' THEN seq ELSE 0 END) > " +
                                      "                  MAX(CASE WHEN operacao <> 'D' THEN seq ELSE 0 END) " +
                                      "             THEN 'D' ELSE 'U' END AS operacao, " +
                                      "        MAX(seq) AS seq " +
                                      "   FROM FilaSyncNuvem (NOLOCK) " +
                                      "  WHERE seq > @ultimoSeq AND empresa_id = @empresa_id " +
                                      "  GROUP BY nome_tabela, chave, empresa_id " +
                                      "  ORDER BY MAX(seq) ";
                command.Parameters.Add( "@ultimoSeq", SqlDbType.BigInt ).Value = ultimoSeq;
                command.Parameters.Add( "@empresa_id", SqlDbType.Int ).Value = empresaId;

                using ( SqlDataReader reader = command.ExecuteReader() ) {
                    while ( reader.Read() ) {
                        // The reader ordinals 0–4 match the SELECT column order.
                        FilaSyncNuvem obj = new FilaSyncNuvem() {
                            nome_tabela = reader.GetString( 0 ),
                            chave = reader.GetString( 1 ),
                            empresa_id = reader.GetInt32( 2 ),
                            operacao = reader.GetString( 3 ),
                            seq = reader.GetInt64( 4 )
                        };
                        retorno.Add( obj );
                    }
                }
            }
            return retorno;
        }

        // Remove pendentes ja consumidos pelo consumidor mais atrasado e os muito antigos
        public void Purgar( int diasRetencao ) {
            using ( SqlCommand command = _connection.CreateCommand() ) {
                command.CommandType = CommandType.Text;
                // @minSeq is the minimum over every row of FilaSyncNuvemStatus, across all
                // consumers and all companies, so an entry goes only after the slowest checkpoint
                // has passed it. @minSeq is NULL only when that table is empty, and then the
                // seq-based delete is skipped. The age-based delete always runs, whether or not
                // the entries were consumed.
                command.CommandText = " DECLARE @minSeq BIGINT = (SELECT MIN(ultimo_seq_sincronizado) FROM FilaSyncNuvemStatus (NOLOCK)); " +
                                      " IF @minSeq IS NOT NULL " +
                                      "    DELETE FROM FilaSyncNuvem WHERE seq <= @minSeq; " +
                                      " DELETE FROM FilaSyncNuvem WHERE data < DATEADD(DAY, -@dias, GETDATE()); ";
                // @dias is negated inside DATEADD. A value of 30 removes entries whose data is
                // more than 30 days before the current server time.
                command.Parameters.Add( "@dias", SqlDbType.Int ).Value = diasRetencao;
                command.ExecuteNonQuery();
            }
        }
    }
}
