/*
 * Reads open titles of conta_pagar_receber for the WhatsApp agent: a ranking of customers by open
 * balance, a dated list of titles and a summary with total, count and average. The public
 * pay/receive methods only fix the tipo and delegate to Analitico or Sintetico, which share the
 * date filter built by AdicionarParametros. Every query runs on the connection given to the
 * constructor, which must already be open, and counts only the unpaid part of each title through
 * EXPR_ABERTO.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Contas a pagar/receber em aberto (conta_pagar_receber, situacao 'A') para o agente WhatsApp.
    /// tipo 'CP' = a pagar, 'CR' = a receber.
    /// </summary>
    public class ConsultaFinanceiroWhatsAppDAO
    {
        /// <summary>
        /// Connection supplied by the caller; it is never opened or closed here.
        /// </summary>
        private SqlConnection _connection;

        public ConsultaFinanceiroWhatsAppDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        // Saldo em aberto do título.
        private const string EXPR_ABERTO = "(C.valor - ISNULL(C.valor_pago, 0))";

        /// <summary>Clientes com mais valor em aberto a receber (quantidade = nº de títulos).</summary>
        public List<WhatsAppRankingItem> ClientesDevedores(int empresaId, int topN)
        {
            List<WhatsAppRankingItem> lista = new List<WhatsAppRankingItem>();
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                // Groups by pessoa_id as well as by name, so two customers sharing a name stay
                // apart, and applies no date filter, so every open receivable counts. Example:
                // titles of 100 with nothing paid and 80 with 30 paid give quantidade 2 and
                // valor_total 150.
                command.CommandText =
                    " SELECT TOP (@top_n) P.nome_pessoa AS nome, COUNT(*) AS quantidade, " +
                    "        SUM(" + EXPR_ABERTO + ") AS valor_total " +
                    " FROM conta_pagar_receber C (NOLOCK) " +
                    "   INNER JOIN pessoa P (NOLOCK) ON P.pessoa_id = C.pessoa_id " +
                    " WHERE C.empresa_id = @empresa_id AND C.situacao = 'A' AND C.tipo = 'CR' " +
                    " GROUP BY C.pessoa_id, P.nome_pessoa " +
                    " ORDER BY SUM(" + EXPR_ABERTO + ") DESC ";
                // TOP takes the parameter in parentheses; a topN of 0 returns an empty list.
                command.Parameters.Add("@top_n", System.Data.SqlDbType.Int).Value = topN;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // COUNT comes back as int, hence Convert.ToDecimal for quantidade.
                        lista.Add(new WhatsAppRankingItem
                        {
                            nome = reader.IsDBNull(0) ? "" : reader.GetString(0),
                            quantidade = Convert.ToDecimal(reader.GetValue(1)),
                            valor_total = reader.IsDBNull(2) ? 0m : reader.GetDecimal(2)
                        });
                    }
                }
            }
            return lista;
        }

        public List<WhatsAppContaPagar> ContasPagarAnalitico(DateTime dataInicial, DateTime dataFinal, int empresaId, int topN)
        {
            return Analitico("CP", dataInicial, dataFinal, empresaId, topN);
        }

        /// <summary>
        /// Receivables reuse WhatsAppContaPagar, so the customer's name lands in fornecedor.
        /// </summary>
        public List<WhatsAppContaPagar> ContasReceberAnalitico(DateTime dataInicial, DateTime dataFinal, int empresaId, int topN)
        {
            return Analitico("CR", dataInicial, dataFinal, empresaId, topN);
        }

        public WhatsAppVendaResumo ContasPagarSintetico(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            return Sintetico("CP", dataInicial, dataFinal, empresaId);
        }

        public WhatsAppVendaResumo ContasReceberSintetico(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            return Sintetico("CR", dataInicial, dataFinal, empresaId);
        }

        // Títulos em aberto com vencimento em [dataInicial, dataFinal+1d), por vencimento.
        private List<WhatsAppContaPagar> Analitico(string tipo, DateTime dataInicial, DateTime dataFinal, int empresaId, int topN)
        {
            List<WhatsAppContaPagar> lista = new List<WhatsAppContaPagar>();
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                // Ordered by due date and then name, so TOP keeps the earliest-due titles; a
                // partly paid title shows only its remainder.
                command.CommandText =
                    " SELECT TOP (@top_n) P.nome_pessoa, C.data_vencimento, C.numero_documento, " + EXPR_ABERTO + " AS valor " +
                    " FROM conta_pagar_receber C (NOLOCK) " +
                    "   INNER JOIN pessoa P (NOLOCK) ON P.pessoa_id = C.pessoa_id " +
                    " WHERE C.empresa_id = @empresa_id AND C.situacao = 'A' AND C.tipo = @tipo " +
                    "   AND C.data_vencimento >= @data_inicial AND C.data_vencimento < @data_final_exclusiva " +
                    " ORDER BY C.data_vencimento, P.nome_pessoa ";
                AdicionarParametros(command, tipo, dataInicial, dataFinal, empresaId);
                command.Parameters.Add("@top_n", System.Data.SqlDbType.Int).Value = topN;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        lista.Add(new WhatsAppContaPagar
                        {
                            fornecedor = reader.IsDBNull(0) ? "" : reader.GetString(0),
                            data_vencimento = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1),
                            documento = reader.IsDBNull(2) ? "" : Convert.ToString(reader.GetValue(2)),
                            valor = reader.IsDBNull(3) ? 0m : reader.GetDecimal(3)
                        });
                    }
                }
            }
            return lista;
        }

        private WhatsAppVendaResumo Sintetico(string tipo, DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            WhatsAppVendaResumo resumo = new WhatsAppVendaResumo();
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                // An aggregate without GROUP BY yields exactly one row, and ISNULL turns an empty
                // sum into 0, so a period with no titles gives total 0 and count 0.
                command.CommandText =
                    " SELECT ISNULL(SUM(" + EXPR_ABERTO + "), 0) AS valor_total, COUNT(*) AS qtde_notas " +
                    " FROM conta_pagar_receber C (NOLOCK) " +
                    " WHERE C.empresa_id = @empresa_id AND C.situacao = 'A' AND C.tipo = @tipo " +
                    "   AND C.data_vencimento >= @data_inicial AND C.data_vencimento < @data_final_exclusiva ";
                AdicionarParametros(command, tipo, dataInicial, dataFinal, empresaId);

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        resumo.valor_total = reader.GetDecimal(0);
                        resumo.qtde_notas = reader.GetInt32(1);
                        // Average per title rounded to two places, e.g. 1000 over 3 titles gives
                        // 333.33; zero titles give 0 instead of a division by zero.
                        resumo.ticket_medio = resumo.qtde_notas > 0 ? Math.Round(resumo.valor_total / resumo.qtde_notas, 2) : 0m;
                    }
                }
            }
            return resumo;
        }

        /// <summary>
        /// Shared by Analitico and Sintetico: the time part of both dates is dropped and the end
        /// moves to the next midnight, so a final date of day D at 17:30 becomes D+1 00:00 and
        /// titles due at any time on D are included.
        /// </summary>
        private static void AdicionarParametros(SqlCommand command, string tipo, DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
            command.Parameters.Add("@tipo", System.Data.SqlDbType.VarChar).Value = tipo;
            command.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = dataInicial.Date;
            command.Parameters.Add("@data_final_exclusiva", System.Data.SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1);
        }
    }
}
