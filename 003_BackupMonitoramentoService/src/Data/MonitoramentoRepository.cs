/*
 * Writes service history to the central database: one backup_execucao row per backup run and one
 * backup_fila_upload row per upload record. Each call opens its own connection, inserts a single
 * row with parameterized values and closes it; nothing is updated or read back.
 */
using BackupMonitoramentoService.Models;
using System;
using System.Data.SqlClient;

namespace BackupMonitoramentoService.Data
{
    public class MonitoramentoRepository
    {
        /// <summary>
        /// Null DataFim, Mensagem, CaminhoArquivo and BlobName are stored as SQL NULL, while a null
        /// StatusExecucao is stored as an empty string.
        /// </summary>
        public void InserirExecucao(BackupExecucaoRegistro registro)
        {
            using (SqlConnection conn = ConnectionFactory.Create())
            using (SqlCommand cmd = new SqlCommand(@"
INSERT INTO backup_execucao
(
    empresa_id,
    nome_banco,
    data_inicio,
    data_fim,
    status_execucao,
    mensagem,
    caminho_arquivo,
    tamanho_bytes,
    tempo_total_segundos,
    blob_name
)
VALUES
(
    @empresa_id,
    @nome_banco,
    @data_inicio,
    @data_fim,
    @status_execucao,
    @mensagem,
    @caminho_arquivo,
    @tamanho_bytes,
    @tempo_total_segundos,
    @blob_name
)", conn))
            {
                cmd.Parameters.AddWithValue("@empresa_id", registro.EmpresaId);
                cmd.Parameters.AddWithValue("@nome_banco", registro.NomeBanco);
                cmd.Parameters.AddWithValue("@data_inicio", registro.DataInicio);
                cmd.Parameters.AddWithValue("@data_fim", (object)registro.DataFim ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@status_execucao", registro.StatusExecucao ?? string.Empty);
                cmd.Parameters.AddWithValue("@mensagem", (object)registro.Mensagem ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@caminho_arquivo", (object)registro.CaminhoArquivo ?? DBNull.Value);
                // TamanhoBytes and TempoTotalSegundos are value types, so they are always sent, as
                // 0 when never set.
                cmd.Parameters.AddWithValue("@tamanho_bytes", registro.TamanhoBytes);
                cmd.Parameters.AddWithValue("@tempo_total_segundos", registro.TempoTotalSegundos);
                cmd.Parameters.AddWithValue("@blob_name", (object)registro.BlobName ?? DBNull.Value);

                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Every call adds a new row, so several attempts for the same file give several rows. Both
        /// date columns take the database server's GETDATE() at insert, so they are equal on a new
        /// row.
        /// </summary>
        public void RegistrarFilaUpload(int empresaId, string nomeBanco, string caminhoArquivo, string statusUpload, int tentativas, string mensagemErro, string blobName)
        {
            using (SqlConnection conn = ConnectionFactory.Create())
            using (SqlCommand cmd = new SqlCommand(@"
INSERT INTO backup_fila_upload
(
    empresa_id,
    nome_banco,
    caminho_arquivo,
    tentativas,
    status_upload,
    data_cadastro,
    data_ultima_tentativa,
    mensagem_erro,
    blob_name
)
VALUES
(
    @empresa_id,
    @nome_banco,
    @caminho_arquivo,
    @tentativas,
    @status_upload,
    GETDATE(),
    GETDATE(),
    @mensagem_erro,
    @blob_name
)", conn))
            {
                cmd.Parameters.AddWithValue("@empresa_id", empresaId);
                cmd.Parameters.AddWithValue("@nome_banco", nomeBanco);
                // A null path or status becomes an empty string, while a null error or blob name
                // becomes SQL NULL.
                cmd.Parameters.AddWithValue("@caminho_arquivo", caminhoArquivo ?? string.Empty);
                cmd.Parameters.AddWithValue("@tentativas", tentativas);
                cmd.Parameters.AddWithValue("@status_upload", statusUpload ?? string.Empty);
                cmd.Parameters.AddWithValue("@mensagem_erro", (object)mensagemErro ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@blob_name", (object)blobName ?? DBNull.Value);

                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
