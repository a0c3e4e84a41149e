/*
 * Keeps one row per processing run, keyed by chave_nfe, in ia_log_processamento and reads those
 * rows back. InserirRegistro opens a run and returns its identity. AtualizarEstatisticas and
 * AtualizarStatus then change that same row by id, so they only take effect once the insert has
 * created it. ExisteProcessamento checks whether a key has any run not marked ERRO, and
 * ListarPorEmpresa returns a company's runs newest first through Mapear. Every command runs on the
 * one SqlConnection given to the constructor, which must already be open.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class IALogProcessamentoDAO
    {
        /// <summary>
        /// Shared by every command this class creates. The class neither opens nor disposes it, so
        /// the caller owns its lifetime and any transaction on it.
        /// </summary>
        private readonly SqlConnection _connection;

        public IALogProcessamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The INSERT and SELECT SCOPE_IDENTITY() go in one batch, so ExecuteScalar reads the
        /// identity made in this scope; it arrives as a decimal and Convert.ToInt32 narrows it.
        /// When tran is given, the command joins it, which ADO.NET requires while the connection
        /// has a pending local transaction.
        /// </summary>
        public int InserirRegistro(IALogProcessamento model, SqlTransaction tran)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                if (tran != null) { command.Transaction = tran; }
                command.CommandText = @"INSERT INTO ia_log_processamento
                    (empresa_id, chave_nfe, numero_nota, serie, fornecedor_id,
                     razao_social_emitente, cnpj_emitente, valor_nf, total_itens,
                     itens_associados_auto, itens_associados_ia, itens_sem_associacao,
                     confianca_media, nf_entrada_id, status, erro_mensagem, custo_ia_usd)
                    VALUES
                    (@empresa_id, @chave_nfe, @numero_nota, @serie, @fornecedor_id,
                     @razao_social, @cnpj, @valor_nf, @total_itens,
                     @auto, @ia, @sem, @confianca, @nf_entrada_id, @status, @erro, @custo);
                    SELECT SCOPE_IDENTITY();";
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                // A null chave_nfe is stored as an empty string, not NULL, so
                // ExisteProcessamento("") can match such rows.
                command.Parameters.Add("@chave_nfe", System.Data.SqlDbType.NVarChar).Value = model.chave_nfe ?? "";
                command.Parameters.Add("@numero_nota", System.Data.SqlDbType.Int).Value = model.numero_nota;
                // The (object) cast lets ?? fall back to DBNull.Value, which is how a SQL NULL is
                // sent; a plain null Value would leave the parameter unsupplied.
                command.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = (object)model.serie ?? DBNull.Value;
                command.Parameters.Add("@fornecedor_id", System.Data.SqlDbType.Int).Value = model.fornecedor_id;
                command.Parameters.Add("@razao_social", System.Data.SqlDbType.NVarChar).Value = (object)model.razao_social_emitente ?? DBNull.Value;
                command.Parameters.Add("@cnpj", System.Data.SqlDbType.NVarChar).Value = (object)model.cnpj_emitente ?? DBNull.Value;
                command.Parameters.Add("@valor_nf", System.Data.SqlDbType.Decimal).Value = model.valor_nf;
                command.Parameters.Add("@total_itens", System.Data.SqlDbType.Int).Value = model.total_itens;
                command.Parameters.Add("@auto", System.Data.SqlDbType.Int).Value = model.itens_associados_auto;
                command.Parameters.Add("@ia", System.Data.SqlDbType.Int).Value = model.itens_associados_ia;
                command.Parameters.Add("@sem", System.Data.SqlDbType.Int).Value = model.itens_sem_associacao;
                command.Parameters.Add("@confianca", System.Data.SqlDbType.Decimal).Value = model.confianca_media;
                command.Parameters.Add("@nf_entrada_id", System.Data.SqlDbType.Int).Value = model.nf_entrada_id;
                // A model with no status starts as PENDENTE.
                command.Parameters.Add("@status", System.Data.SqlDbType.NVarChar).Value = model.status ?? "PENDENTE";
                command.Parameters.Add("@erro", System.Data.SqlDbType.NVarChar).Value = (object)model.erro_mensagem ?? DBNull.Value;
                command.Parameters.Add("@custo", System.Data.SqlDbType.Decimal).Value = model.custo_ia_usd;
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Every call overwrites status, nf_entrada_id and erro_mensagem together. data_finalizacao
        /// is stamped with GETDATE() only for IMPORTADA or ERRO. For example, moving to PENDENTE
        /// keeps the existing finish time, while a second IMPORTADA call replaces it with the newer
        /// time.
        /// </summary>
        public void AtualizarStatus(int id, string status, int nfEntradaId, string erro, SqlTransaction tran)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                if (tran != null) { command.Transaction = tran; }
                command.CommandText = @"UPDATE ia_log_processamento
                    SET status = @status, nf_entrada_id = @nf_id, erro_mensagem = @erro,
                        data_finalizacao = CASE WHEN @status IN ('IMPORTADA','ERRO') THEN GETDATE() ELSE data_finalizacao END
                    WHERE id = @id";
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                command.Parameters.Add("@status", System.Data.SqlDbType.NVarChar).Value = status;
                command.Parameters.Add("@nf_id", System.Data.SqlDbType.Int).Value = nfEntradaId;
                // Casting DBNull.Value to object gives ?? a common type, so a null erro clears
                // erro_mensagem to NULL.
                command.Parameters.Add("@erro", System.Data.SqlDbType.NVarChar).Value = erro ?? (object)DBNull.Value;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Replaces the four values instead of adding to them, so each call must carry the full
        /// totals for the run. total_itens keeps its inserted value.
        /// </summary>
        public void AtualizarEstatisticas(int id, int autoCount, int iaCount, int semCount, decimal confiancaMedia, SqlTransaction tran)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                if (tran != null) { command.Transaction = tran; }
                command.CommandText = @"UPDATE ia_log_processamento
                    SET itens_associados_auto = @auto, itens_associados_ia = @ia,
                        itens_sem_associacao = @sem, confianca_media = @confianca
                    WHERE id = @id";
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                command.Parameters.Add("@auto", System.Data.SqlDbType.Int).Value = autoCount;
                command.Parameters.Add("@ia", System.Data.SqlDbType.Int).Value = iaCount;
                command.Parameters.Add("@sem", System.Data.SqlDbType.Int).Value = semCount;
                command.Parameters.Add("@confianca", System.Data.SqlDbType.Decimal).Value = confiancaMedia;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Counts rows for the key whose status is not ERRO. A NULL status is not counted either,
        /// because the comparison is unknown. For example, a key with only an ERRO row gives 0 and
        /// false, while ERRO plus IMPORTADA gives 1 and true. The command takes no transaction, so
        /// it needs a connection with no pending local transaction. NOLOCK also counts rows that
        /// other sessions have not committed.
        /// </summary>
        public bool ExisteProcessamento(string chaveNfe)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "SELECT COUNT(*) FROM ia_log_processamento (NOLOCK) WHERE chave_nfe = @chave AND status <> 'ERRO'";
                command.Parameters.Add("@chave", System.Data.SqlDbType.NVarChar).Value = chaveNfe;
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        public List<IALogProcessamento> ListarPorEmpresa(int empresaId, string filtroStatus, int top)
        {
            List<IALogProcessamento> list = new List<IALogProcessamento>();
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // top is an int, so concatenation yields a numeric literal. With top = 50 and
                // filtroStatus ERRO the text becomes SELECT TOP 50 * ... AND status = @status
                // ORDER BY data_processamento DESC; top = 0 returns an empty list.
                string sql = "SELECT TOP " + top.ToString() + " * FROM ia_log_processamento (NOLOCK) WHERE empresa_id = @empresa_id";
                // A null or empty filter leaves out both the condition and its parameter, so every
                // status is returned.
                if (!string.IsNullOrEmpty(filtroStatus))
                {
                    sql += " AND status = @status";
                    command.Parameters.Add("@status", System.Data.SqlDbType.NVarChar).Value = filtroStatus;
                }
                sql += " ORDER BY data_processamento DESC";
                command.CommandText = sql;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(Mapear(dr));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Nullable text columns become empty strings and nullable numbers become 0, so a stored
        /// NULL looks the same as an empty or zero value; only the two dates stay null. id,
        /// empresa_id, total_itens and the three item counters are converted without a DBNull check
        /// and must be non-null, since Convert.ToInt32 throws on DBNull.Value.
        /// </summary>
        private IALogProcessamento Mapear(SqlDataReader dr)
        {
            IALogProcessamento model = new IALogProcessamento
            {
                id = Convert.ToInt32(dr["id"]),
                empresa_id = Convert.ToInt32(dr["empresa_id"]),
                chave_nfe = dr["chave_nfe"].ToString(),
                numero_nota = dr["numero_nota"] == DBNull.Value ? 0 : Convert.ToInt32(dr["numero_nota"]),
                serie = dr["serie"] == DBNull.Value ? "" : dr["serie"].ToString(),
                fornecedor_id = dr["fornecedor_id"] == DBNull.Value ? 0 : Convert.ToInt32(dr["fornecedor_id"]),
                razao_social_emitente = dr["razao_social_emitente"] == DBNull.Value ? "" : dr["razao_social_emitente"].ToString(),
                cnpj_emitente = dr["cnpj_emitente"] == DBNull.Value ? "" : dr["cnpj_emitente"].ToString(),
                valor_nf = dr["valor_nf"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["valor_nf"]),
                total_itens = Convert.ToInt32(dr["total_itens"]),
                itens_associados_auto = Convert.ToInt32(dr["itens_associados_auto"]),
                itens_associados_ia = Convert.ToInt32(dr["itens_associados_ia"]),
                itens_sem_associacao = Convert.ToInt32(dr["itens_sem_associacao"]),
                confianca_media = dr["confianca_media"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["confianca_media"]),
                nf_entrada_id = dr["nf_entrada_id"] == DBNull.Value ? 0 : Convert.ToInt32(dr["nf_entrada_id"]),
                status = dr["status"].ToString(),
                erro_mensagem = dr["erro_mensagem"] == DBNull.Value ? "" : dr["erro_mensagem"].ToString(),
                custo_ia_usd = dr["custo_ia_usd"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["custo_ia_usd"]),
                data_processamento = dr["data_processamento"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(dr["data_processamento"]),
                data_finalizacao = dr["data_finalizacao"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(dr["data_finalizacao"])
            };
            return model;
        }
    }
}
