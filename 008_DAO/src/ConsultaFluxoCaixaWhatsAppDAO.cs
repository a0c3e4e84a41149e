/*
 * Builds one WhatsAppFluxoCaixa from separate scalar sums: the balance of the accounts flagged for
 * cash flow, the open amounts of four title kinds and the unsettled card installments due in the
 * period. Every figure goes through Escalar, which attaches the same five parameters to each query
 * so that each SQL text uses only the ones it names.
 */
using System;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Fluxo de caixa resumido para o agente WhatsApp: saldo das contas listadas no fluxo de caixa
    /// e os valores em aberto com vencimento no período (contas, cheques e cartões).
    /// </summary>
    public class ConsultaFluxoCaixaWhatsAppDAO
    {
        private SqlConnection _connection;

        public ConsultaFluxoCaixaWhatsAppDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public WhatsAppFluxoCaixa FluxoCaixa(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            WhatsAppFluxoCaixa fc = new WhatsAppFluxoCaixa();
            // The balance ignores the period: it adds credits minus debits of all movements dated
            // before today, so entries dated today are left out.
            fc.saldo_atual = Escalar(
                " SELECT ISNULL(SUM(M.valor_credito - M.valor_debito), 0) " +
                " FROM conta_movimentacao M (NOLOCK) " +
                "   INNER JOIN conta_bancaria B (NOLOCK) ON B.conta_bancaria_id = M.conta_bancaria_id " +
                " WHERE B.listar_fluxocaixa = 'S' AND B.empresa_id = @empresa_id AND M.data_lancamento < @hoje ",
                empresaId, dataInicial, dataFinal, null);
            // Four separate queries; tipo selects the kind of title, and only titles without a
            // payment date count, each with its whole valor.
            fc.a_receber = EmAberto("CR", empresaId, dataInicial, dataFinal);
            fc.a_pagar = EmAberto("CP", empresaId, dataInicial, dataFinal);
            fc.cheques_receber = EmAberto("CHR", empresaId, dataInicial, dataFinal);
            fc.cheques_pagar = EmAberto("CHE", empresaId, dataInicial, dataFinal);
            // Card installments count while data_baixa is null and their due date falls in the
            // period.
            fc.cartoes = Escalar(
                " SELECT ISNULL(SUM(V.valor_parcela), 0) FROM venda_cartao V (NOLOCK) " +
                " WHERE V.empresa_id = @empresa_id AND V.data_baixa IS NULL AND V.data_vencimento >= @di AND V.data_vencimento < @df ",
                empresaId, dataInicial, dataFinal, null);
            return fc;
        }

        // Soma dos títulos sem pagamento do tipo, com vencimento em [di, df+1d).
        private decimal EmAberto(string tipo, int empresaId, DateTime di, DateTime df)
        {
            return Escalar(
                " SELECT ISNULL(SUM(C.valor), 0) FROM conta_pagar_receber C (NOLOCK) " +
                " WHERE C.empresa_id = @empresa_id AND C.tipo = @tipo AND C.data_pagamento IS NULL " +
                "   AND C.data_vencimento >= @di AND C.data_vencimento < @df ",
                empresaId, di, df, tipo);
        }

        private decimal Escalar(string sql, int empresaId, DateTime di, DateTime df, string tipo)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                command.CommandText = sql;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@di", System.Data.SqlDbType.DateTime).Value = di.Date;
                command.Parameters.Add("@df", System.Data.SqlDbType.DateTime).Value = df.Date.AddDays(1);
                command.Parameters.Add("@hoje", System.Data.SqlDbType.DateTime).Value = DateTime.Today;
                // The balance and card queries pass no tipo and receive DBNull for it.
                command.Parameters.Add("@tipo", System.Data.SqlDbType.VarChar).Value = (object)tipo ?? DBNull.Value;
                object retorno = command.ExecuteScalar();
                // ExecuteScalar gives null when no row comes back; both null and DBNull become 0.
                return (retorno == null || retorno == DBNull.Value) ? 0m : Convert.ToDecimal(retorno);
            }
        }
    }
}
