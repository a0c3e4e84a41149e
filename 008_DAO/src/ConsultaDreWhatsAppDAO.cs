/*
 * Builds a simplified income statement for one company and period from three independent scalar
 * queries: gross sales, cost of goods sold and expenses. Sales and cost read the same
 * outgoing-invoice items under one shared sale filter. Expenses come from paid payables or from
 * debit account movements, depending on a config row, and leave out the accounts configured as
 * cost of goods. Every query gets the same half-open window, from the start date's midnight to the
 * midnight after the end date, bound in Escalar.
 */
using System;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class ConsultaDreWhatsAppDAO
    {
        private SqlConnection _connection;

        public ConsultaDreWhatsAppDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        // DRE simplificado: venda bruta, CMV e despesas do período.
        public WhatsAppDre DreSimplificado(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            // The queries run one after another on the shared connection, each disposing its
            // command before the next. Only the three raw figures are filled; no margin is derived
            // here.
            WhatsAppDre dre = new WhatsAppDre();
            dre.venda_bruta = VendaBruta(dataInicial, dataFinal, empresaId);
            dre.cmv = Cmv(dataInicial, dataFinal, empresaId);
            dre.despesas = Despesas(dataInicial, dataFinal, empresaId);
            return dre;
        }

        // Filtro de venda (aliases "S" nota / "NI" itens).
        private const string FILTRO_VENDA =
            " AND S.status_nf_saida = 'F' " +
            " AND S.status_sefaz NOT IN (101, 3) " +
            " AND S.natureza_operacao_id = 13 " +
            " AND NI.cfop NOT IN ('5929') ";

        private decimal VendaBruta(DateTime di, DateTime df, int empresaId)
        {
            // Each item counts quantity times sale price, less discount, plus expenses, rounded to
            // two places before summing: 3 units at 10.00 with a 2.00 discount and 0.50 expenses
            // count 28.50. FILTRO_VENDA depends on the aliases S and NI used here.
            string sql =
                " SELECT ISNULL(SUM(ROUND((((NI.quantidade * NI.preco_venda) - NI.valor_desconto) + NI.valor_despesas), 2)), 0) " +
                " FROM nf_saida_itens NI (NOLOCK) " +
                "   INNER JOIN nf_saida S (NOLOCK) ON S.nf_saida_id = NI.nf_saida_id " +
                " WHERE S.empresa_id = @empresa_id " +
                "   AND S.data_saida >= @di AND S.data_saida < @df " +
                FILTRO_VENDA;
            return Escalar(sql, empresaId, di, df);
        }

        private decimal Cmv(DateTime di, DateTime df, int empresaId)
        {
            // Uses the cost stored on each sold item under the same filter, so it covers exactly
            // the rows counted in VendaBruta.
            string sql =
                " SELECT ISNULL(SUM(ROUND(NI.valor_custo * NI.quantidade, 2)), 0) " +
                " FROM nf_saida_itens NI (NOLOCK) " +
                "   INNER JOIN nf_saida S (NOLOCK) ON S.nf_saida_id = NI.nf_saida_id " +
                " WHERE S.empresa_id = @empresa_id " +
                "   AND S.data_saida >= @di AND S.data_saida < @df " +
                FILTRO_VENDA;
            return Escalar(sql, empresaId, di, df);
        }

        // Com dre_despesas_origem_cp = "S" soma conta_pagar_receber.valor_pago;
        // senão soma conta_movimentacao.valor_debito. Exclui as contas
        // listadas em plano_conta_cmv.
        private decimal Despesas(DateTime di, DateTime df, int empresaId)
        {
            // A missing parameter reads as an empty string, so only a trimmed value of exactly "S"
            // selects payables; anything else uses account movements.
            string despesasOrigem = LerConfig("dre_despesas_origem_cp");
            // The cleaned list is spliced into NOT IN. An empty or missing setting becomes "0", so
            // the exclusion then removes only account id 0.
            string listaCmv = SanitizarLista(LerConfig("plano_conta_cmv"));

            string sql;
            if (despesasOrigem == "S")
            {
                sql =
                    " SELECT ISNULL(SUM(CP.valor_pago), 0) " +
                    " FROM conta_pagar_receber CP (NOLOCK) " +
                    "   INNER JOIN plano_conta pc (NOLOCK) ON pc.plano_conta_id = CP.plano_conta_id " +
                    " WHERE pc.exibir_dre = 'S' AND CP.receber_pagar = 'P' " +
                    "   AND CP.plano_conta_id NOT IN (" + listaCmv + ") " +
                    "   AND CP.empresa_id = @empresa_id " +
                    "   AND CP.data_pagamento IS NOT NULL " +
                    "   AND CP.data_pagamento >= @di AND CP.data_pagamento < @df ";
            }
            else
            {
                // Only accounts classified 'D' count here, and the date used is the posting date;
                // the payables branch instead takes paid rows of type 'P' by payment date.
                sql =
                    " SELECT ISNULL(SUM(CP.valor_debito), 0) " +
                    " FROM conta_movimentacao CP (NOLOCK) " +
                    "   INNER JOIN plano_conta pc (NOLOCK) ON pc.plano_conta_id = CP.plano_conta_id " +
                    " WHERE pc.exibir_dre = 'S' AND pc.classificao_conta = 'D' " +
                    "   AND CP.plano_conta_id NOT IN (" + listaCmv + ") " +
                    "   AND CP.empresa_id = @empresa_id " +
                    "   AND CP.data_lancamento >= @di AND CP.data_lancamento < @df ";
            }

            return Escalar(sql, empresaId, di, df);
        }

        // Executa a consulta escalar para a empresa no período [di, df+1d).
        private decimal Escalar(string sql, int empresaId, DateTime di, DateTime df)
        {
            // Both bounds drop to midnight and df moves one day forward, so the same day passed as
            // di and df covers that whole day.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                command.CommandText = sql;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@di", System.Data.SqlDbType.DateTime).Value = di.Date;
                command.Parameters.Add("@df", System.Data.SqlDbType.DateTime).Value = df.Date.AddDays(1);
                object retorno = command.ExecuteScalar();
                // No row or NULL gives 0; any other numeric result is converted to decimal.
                return (retorno == null || retorno == DBNull.Value) ? 0m : Convert.ToDecimal(retorno);
            }
        }

        // Lê o valorparametro do parâmetro na tabela config.
        private string LerConfig(string parametro)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText =
                    "SELECT TOP 1 valorparametro FROM config (NOLOCK) WHERE parametro = @p";
                command.Parameters.Add("@p", System.Data.SqlDbType.VarChar).Value = parametro;
                object retorno = command.ExecuteScalar();
                // No row or NULL gives an empty string, and spaces are trimmed so a stored " S "
                // still compares equal to "S".
                return (retorno == null || retorno == DBNull.Value) ? "" : retorno.ToString().Trim();
            }
        }

        // Mantém só dígitos e vírgulas da lista usada em "NOT IN (...)";
        // se não sobrar nada, usa "0".
        private static string SanitizarLista(string valor)
        {
            if (string.IsNullOrWhiteSpace(valor)) return "0";

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in valor)
            {
                if (char.IsDigit(c) || c == ',') sb.Append(c);
            }

            // Commas left at either end are removed: ",12, 15," filters to ",12,15," and trims to
            // "12,15", while "abc" leaves nothing and returns "0".
            string limpo = sb.ToString().Trim(',');
            return (limpo.Length > 0) ? limpo : "0";
        }
    }
}
