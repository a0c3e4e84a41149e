/*
 * Builds and runs the SQL behind a financial TXT export. Four validation queries list data that
 * would be exported without an account mapping, and FaturamentoDespesas returns the export rows
 * themselves, one per company, day, entry type and account. All queries are built from shared
 * FROM/WHERE fragments for sales payments, sales returns, losses and paid payables, so the
 * validations and the extraction select the same rows. Every query takes the same three
 * parameters: @empresa_id, @data_inicial and @data_final_exclusiva, built from a company id and an
 * inclusive day range. Returns and losses take their account from a per-company config parameter
 * through an OUTER APPLY rather than a join.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    /// <summary>
    /// Validação e extração dos dados da Exportação Financeira TXT, com APPLY de parâmetros
    /// opcionais (plano_conta_devolucao_venda e plano_conta_perdas).
    /// </summary>
    public class ExportacaoFinanceiraDAO
    {
        /// <summary>
        /// The connection comes from the caller and is not disposed here; SqlDataAdapter.Fill opens
        /// a closed connection for each query and closes it again afterwards.
        /// </summary>
        private SqlConnection _connection;

        public ExportacaoFinanceiraDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        #region Validações

        /// <summary>Verifica se os parâmetros Devolução e Perdas estão configurados.</summary>
        public DataTable ParametrosSemPlanoConta(int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            // Each UNION ALL branch aggregates without GROUP BY, so it yields exactly one row, and
            // its SUM is NULL when no item matches. The outer filter drops NULL and zero totals,
            // so a missing parameter is reported only when the period actually has returns or
            // losses to post. PCD.cod_conta is NULL when the config parameter is absent or matches
            // no plano_conta, because the OUTER APPLY then produces nulls, and also when the
            // matched account has no cod_conta.
            string sql = @"
SELECT X.lancamento, X.parametro, X.valor
FROM (
    SELECT CAST('Devoluções de venda' AS VARCHAR(60)) AS lancamento,
           CAST('Plano de Contas (Devoluções de Venda)' AS VARCHAR(60)) AS parametro,
           CAST(SUM(ROUND(((NI.quantidade * NI.preco_custo_fornecedor) + NI.valor_icms_st - NI.valor_desconto)
                + NI.valor_ipi + NI.valor_frete + NI.valor_despesas + NI.valor_seguro, 2)) AS NUMERIC(14,2)) AS valor
" + FROM_WHERE_DEVOLUCOES + @"
       AND PCD.cod_conta IS NULL
    UNION ALL
    SELECT 'Perdas', 'Plano de Contas (Perdas)',
           CAST(SUM(ROUND(((NI.quantidade * NI.preco_venda) - NI.valor_desconto) + NI.valor_despesas, 2)) AS NUMERIC(14,2))
" + FROM_WHERE_PERDAS + @"
       AND PCD.cod_conta IS NULL
) X
WHERE ISNULL(X.valor, 0) <> 0";

            return Consultar(sql, "ParametrosSemPlanoConta", empresaId, dataInicial, dataFinal);
        }

        /// <summary>Formas de Pagamento usadas na exportação sem plano de contas vinculado.</summary>
        public DataTable FormasPagamentoSemPlanoConta(int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            // COUNT(DISTINCT) is used because one note can carry several payment rows for the same
            // method. The amount nets out change, so a 100.00 payment with 20.00 troco counts as
            // 80.00. PC.plano_conta_id is NULL when the method has no plano_conta_venda_id, or it
            // points to a missing plano_conta, because the fragment uses a LEFT JOIN.
            string sql = @"
    SELECT F.forma_pagamento_id, F.nome_forma_pagamento,
           COUNT(DISTINCT S.nf_saida_id) AS qtde_notas,
           CAST(SUM(SP.valor - ISNULL(SP.troco, 0)) AS NUMERIC(14,2)) AS valor
" + FROM_WHERE_FATURAMENTO + @"
       AND PC.plano_conta_id IS NULL
     GROUP BY F.forma_pagamento_id, F.nome_forma_pagamento
     ORDER BY valor DESC";

            return Consultar(sql, "FormasSemPlanoConta", empresaId, dataInicial, dataFinal);
        }

        /// <summary>Contas a pagar quitadas sem plano de contas.</summary>
        public DataTable ContasPagarSemPlanoConta(int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            // Payables with a zero or NULL valor_pago are skipped because they add nothing to the
            // export. The supplier name and document number come back as empty strings instead of
            // NULL.
            string sql = @"
    SELECT CP.conta_pagar_receber_id, CAST(CP.data_pagamento AS DATE) AS data_pagamento,
           ISNULL(P.nome_pessoa, '') AS fornecedor, ISNULL(CP.numero_documento, '') AS numero_documento,
           CAST(CP.valor_pago AS NUMERIC(14,2)) AS valor_pago
" + FROM_WHERE_DESPESAS + @"
       AND PC.plano_conta_id IS NULL
       AND ISNULL(CP.valor_pago, 0) <> 0
     ORDER BY CP.data_pagamento, CP.conta_pagar_receber_id";

            return Consultar(sql, "ContasPagarSemPlanoConta", empresaId, dataInicial, dataFinal);
        }

        /// <summary>Plano de contas com lançamento mas sem vínculo ao plano contábil
        /// (linha sai com cod_conta vazio no TXT).</summary>
        public DataTable PlanosSemVinculoContabil(int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            // Collects accounts that exist but lack an accounting mapping, using the same amount
            // expressions as the extraction. Sales payments and payables test the joined PCC row.
            // Returns and losses test PCD.cod_cta from the OUTER APPLY, which is NULL when the
            // parameter account has no plano_conta_contabil. Rows with a NULL plano_conta_id are
            // excluded because the other validations report them. The outer GROUP BY sums per
            // account and origin, and HAVING removes totals that cancel to zero.
            string sql = @"
SELECT X.plano_conta_id, X.cod_conta, X.descricao_conta,
       CAST(X.origem AS VARCHAR(30)) AS origem,
       CAST(SUM(X.valor) AS NUMERIC(14,2)) AS valor
FROM (
    SELECT PC.plano_conta_id, PC.cod_conta, PC.descricao_conta, 'Faturamento' AS origem,
           (SP.valor - ISNULL(SP.troco, 0)) AS valor
" + FROM_WHERE_FATURAMENTO + @"
       AND PC.plano_conta_id IS NOT NULL AND PCC.plano_conta_contabil_id IS NULL
    UNION ALL
    SELECT PCD.plano_conta_id, PCD.cod_conta, PCD.descricao_conta, 'Devoluções de venda', " + VALOR_DEVOLUCOES + @"
" + FROM_WHERE_DEVOLUCOES + @"
       AND PCD.plano_conta_id IS NOT NULL AND PCD.cod_cta IS NULL
    UNION ALL
    SELECT PCD.plano_conta_id, PCD.cod_conta, PCD.descricao_conta, 'Perdas', " + VALOR_PERDAS + @"
" + FROM_WHERE_PERDAS + @"
       AND PCD.plano_conta_id IS NOT NULL AND PCD.cod_cta IS NULL
    UNION ALL
    SELECT PC.plano_conta_id, PC.cod_conta, PC.descricao_conta, 'Despesas', CP.valor_pago
" + FROM_WHERE_DESPESAS + @"
       AND PC.plano_conta_id IS NOT NULL AND PCC.plano_conta_contabil_id IS NULL
) X
GROUP BY X.plano_conta_id, X.cod_conta, X.descricao_conta, X.origem
HAVING ISNULL(SUM(X.valor), 0) <> 0
ORDER BY X.cod_conta, X.origem";

            return Consultar(sql, "PlanosSemVinculoContabil", empresaId, dataInicial, dataFinal);
        }

        /// <summary>
        /// Runs a validation query with the three standard parameters and returns the rows in a
        /// DataTable named nomeTabela. The time of dataInicial is dropped, so its whole first day
        /// is included. The end becomes midnight after dataFinal's day, so with dataFinal at 15:30
        /// on day D, every row up to the end of D passes the strict &lt; comparisons in the
        /// fragments.
        /// </summary>
        private DataTable Consultar(string sql, string nomeTabela, int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            DataTable dt = new DataTable(nomeTabela);
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // Allows up to 300 seconds instead of the 30-second default.
                cmd.CommandTimeout = 300;
                cmd.CommandText = sql;
                cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                cmd.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = dataInicial.Date;
                cmd.Parameters.Add("@data_final_exclusiva", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1);

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(dt);
                }
            }
            return dt;
        }

        #endregion

        #region Extração

        /// <summary>
        /// Faturamento por forma de pagamento, devoluções, perdas e despesas, consolidados por
        /// empresa, data e conta.
        /// cod_conta/nome_conta = plano CONTÁBIL vinculado (plano_conta.plano_conta_contabil_id
        /// -> plano_conta_contabil); sem vínculo: cod_conta vazio e nome da conta do sistema
        /// (problema de cadastro coberto pela validação PlanosSemVinculoContabil acima).
        /// </summary>
        public DataTable FaturamentoDespesas(int empresaId, DateTime dataInicial, DateTime dataFinal)
        {
            // Each branch groups by company, calendar day (the CAST to DATE drops the time) and
            // account, so one row comes out per day, type and account. The ordem column only
            // drives the sort, so that within a day faturamento comes before devolucoes, perdas
            // and despesas; it is not returned. Unmapped accounts get an empty cod_conta and fall
            // back to the system account name, or to a fixed label when that is missing too. Zero
            // or NULL totals are dropped by the outer WHERE.
            string sql = @"
SELECT X.empresa_id, X.data, X.tipo, X.cod_conta, X.nome_conta, X.valor
FROM (
    -- cod_conta/nome_conta = plano CONTÁBIL vinculado (plano_conta.plano_conta_contabil_id -> plano_conta_contabil).
    -- Sem vínculo: cod_conta vazio e nome da conta do sistema (a validação avisa antes de gerar).

    -- 1) FATURAMENTO POR FORMA DE PAGAMENTO
    SELECT S.empresa_id, CAST(S.data_saida AS DATE) AS data, 1 AS ordem, CAST('faturamento' AS VARCHAR(20)) AS tipo,
           ISNULL(PCC.cod_cta, '') AS cod_conta,
           CAST(ISNULL(PCC.nome_cta, PC.descricao_conta) AS VARCHAR(200)) AS nome_conta,
           CAST(SUM(SP.valor - ISNULL(SP.troco, 0)) AS NUMERIC(14,2)) AS valor
" + FROM_WHERE_FATURAMENTO + @"

     GROUP BY S.empresa_id, CAST(S.data_saida AS DATE), ISNULL(PCC.cod_cta, ''), ISNULL(PCC.nome_cta, PC.descricao_conta)

    UNION ALL

    -- 2) DEVOLUÇÕES DE VENDAS (mesmo cálculo do FrmDRE); conta = parâmetro plano_conta_devolucao_venda
    SELECT S.empresaid, CAST(S.data_entrada AS DATE), 2, 'devolucoes',
           ISNULL(PCD.cod_cta, ''),
           CAST(ISNULL(PCD.nome_cta, ISNULL(PCD.descricao_conta, 'DEVOLUÇÕES DE VENDAS')) AS VARCHAR(200)),
           CAST(SUM(" + VALOR_DEVOLUCOES + @") AS NUMERIC(14,2))
" + FROM_WHERE_DEVOLUCOES + @"
     GROUP BY S.empresaid, CAST(S.data_entrada AS DATE), ISNULL(PCD.cod_cta, ''), ISNULL(PCD.nome_cta, ISNULL(PCD.descricao_conta, 'DEVOLUÇÕES DE VENDAS'))

    UNION ALL

    -- 3) PERDAS (mesmo cálculo do FrmDRE); conta = parâmetro plano_conta_perdas
    SELECT S.empresa_id, CAST(S.data_saida AS DATE), 3, 'perdas',
           ISNULL(PCD.cod_cta, ''),
           CAST(ISNULL(PCD.nome_cta, ISNULL(PCD.descricao_conta, 'PERDAS')) AS VARCHAR(200)),
           CAST(SUM(" + VALOR_PERDAS + @") AS NUMERIC(14,2))
" + FROM_WHERE_PERDAS + @"
     GROUP BY S.empresa_id, CAST(S.data_saida AS DATE), ISNULL(PCD.cod_cta, ''), ISNULL(PCD.nome_cta, ISNULL(PCD.descricao_conta, 'PERDAS'))

    UNION ALL

    -- 4) DESPESAS: CONTAS A PAGAR QUITADAS
    SELECT CP.empresa_id, CAST(CP.data_pagamento AS DATE), 4, 'despesas',
           ISNULL(PCC.cod_cta, ''),
           CAST(ISNULL(PCC.nome_cta, ISNULL(PC.descricao_conta, 'SEM PLANO DE CONTAS')) AS VARCHAR(200)),
           CAST(SUM(CP.valor_pago) AS NUMERIC(14,2))
" + FROM_WHERE_DESPESAS + @"

     GROUP BY CP.empresa_id, CAST(CP.data_pagamento AS DATE), ISNULL(PCC.cod_cta, ''), ISNULL(PCC.nome_cta, ISNULL(PC.descricao_conta, 'SEM PLANO DE CONTAS'))
) X
WHERE ISNULL(X.valor, 0) <> 0
ORDER BY X.data, X.ordem, X.cod_conta, X.nome_conta";

            // The command is set up the same way as in Consultar, with the same three parameters
            // and the exclusive end at midnight after dataFinal.
            DataTable dt = new DataTable("FaturamentoDespesas");
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 300;
                cmd.CommandText = sql;
                cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                cmd.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = dataInicial.Date;
                cmd.Parameters.Add("@data_final_exclusiva", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1);

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(dt);
                }
            }

            return dt;
        }

        #endregion

        #region Fragmentos compartilhados

        /// <summary>
        /// Shared FROM/WHERE for sales payments, giving one row per payment of a note in the
        /// period, with fixed filters on sefaz status, operation nature, note status and payment
        /// destination. The account joins are LEFT, so payments whose method has no sales account
        /// still appear; callers then test PC.plano_conta_id or PCC for NULL. Each fragment starts
        /// with a line break so it can be appended directly after a SELECT list.
        /// </summary>
        private const string FROM_WHERE_FATURAMENTO =
            "\r\n      FROM nf_saida S (NOLOCK)" +
            "\r\n     INNER JOIN nf_saida_pagamentos SP (NOLOCK) ON (SP.nf_saida_id = S.nf_saida_id)" +
            "\r\n     INNER JOIN forma_pagamento F (NOLOCK) ON (F.forma_pagamento_id = SP.forma_pagamento_id)" +
            "\r\n     INNER JOIN natureza_operacao N (NOLOCK) ON (N.natureza_operacao_id = S.natureza_operacao_id)" +
            "\r\n      LEFT JOIN plano_conta PC (NOLOCK) ON (PC.plano_conta_id = F.plano_conta_venda_id)" +
            "\r\n      LEFT JOIN plano_conta_contabil PCC (NOLOCK) ON (PCC.plano_conta_contabil_id = PC.plano_conta_contabil_id)" +
            "\r\n     WHERE S.empresa_id = @empresa_id" +
            "\r\n       AND S.data_saida >= @data_inicial AND S.data_saida < @data_final_exclusiva" +
            "\r\n       AND S.status_sefaz NOT IN (101, 3)" +
            "\r\n       AND S.natureza_operacao_id = 13" +
            "\r\n       AND N.tipo = 'S'" +
            "\r\n       AND S.status_nf_saida = 'F'" +
            "\r\n       AND F.destino NOT IN (2, 3, 4, 7)";

        /// <summary>
        /// Covers only paid payables: receber_pagar 'P' with a data_pagamento inside the range. All
        /// joins are LEFT, so payables without an account or a person are kept; pessoa supplies the
        /// supplier name used by ContasPagarSemPlanoConta.
        /// </summary>
        private const string FROM_WHERE_DESPESAS =
            "\r\n      FROM conta_pagar_receber CP (NOLOCK)" +
            "\r\n      LEFT JOIN plano_conta PC (NOLOCK) ON (PC.plano_conta_id = CP.plano_conta_id)" +
            "\r\n      LEFT JOIN plano_conta_contabil PCC (NOLOCK) ON (PCC.plano_conta_contabil_id = PC.plano_conta_contabil_id)" +
            "\r\n      LEFT JOIN pessoa P (NOLOCK) ON (P.pessoa_id = CP.pessoa_id)" +
            "\r\n     WHERE CP.empresa_id = @empresa_id" +
            "\r\n       AND CP.receber_pagar = 'P'" +
            "\r\n       AND CP.data_pagamento IS NOT NULL" +
            "\r\n       AND CP.data_pagamento >= @data_inicial AND CP.data_pagamento < @data_final_exclusiva";

        #endregion

        #region APPLY de parâmetros opcionais (plano_conta_devolucao_venda e plano_conta_perdas)

        /// <summary>
        /// Template whose {0} placeholder is filled with the config parameter name by
        /// string.Format. For each outer row it finds the plano_conta whose id, as text, equals the
        /// trimmed config value for the company, so a valorparametro of ' 42 ' matches
        /// plano_conta_id 42. OUTER APPLY keeps the item rows when nothing matches, leaving every
        /// PCD column NULL, which is how the validations detect a missing parameter. The template
        /// must contain no other braces, or string.Format would reject or misread it.
        /// </summary>
        private const string APPLY_PLANO_PARAMETRO =
            "\r\n     OUTER APPLY (SELECT TOP 1 PCX.plano_conta_id, PCX.cod_conta, PCX.descricao_conta, PCCX.cod_cta, PCCX.nome_cta" +
            "\r\n                    FROM config CF (NOLOCK)" +
            "\r\n                   INNER JOIN plano_conta PCX (NOLOCK) ON (CAST(PCX.plano_conta_id AS VARCHAR(20)) = LTRIM(RTRIM(CF.valorparametro)))" +
            "\r\n                    LEFT JOIN plano_conta_contabil PCCX (NOLOCK) ON (PCCX.plano_conta_contabil_id = PCX.plano_conta_contabil_id)" +
            "\r\n                   WHERE CF.parametro = '{0}' AND CF.empresa_id = @empresa_id) PCD";

        /// <summary>
        /// Config parameter name substituted into the APPLY template to find the returns account.
        /// </summary>
        public const string PARAM_PLANO_CONTA_DEVOLUCAO = "plano_conta_devolucao_venda";

        /// <summary>
        /// Config parameter name substituted into the APPLY template to find the losses account.
        /// </summary>
        public const string PARAM_PLANO_CONTA_PERDAS = "plano_conta_perdas";

        /// <summary>
        /// Amount of one returned item, rounded to 2 places per item before summing: quantity times
        /// supplier cost, plus ICMS ST, minus discount, plus IPI, freight, expenses and insurance.
        /// For example, 2 × 10.00 + 1.00 − 0.50 + 0.30 = 20.80. ParametrosSemPlanoConta repeats
        /// this expression inline, so the two must change together.
        /// </summary>
        private const string VALOR_DEVOLUCOES =
            "ROUND(((NI.quantidade * NI.preco_custo_fornecedor) + NI.valor_icms_st - NI.valor_desconto)" +
            "\r\n                + NI.valor_ipi + NI.valor_frete + NI.valor_despesas + NI.valor_seguro, 2)";

        /// <summary>
        /// Declared static readonly rather than const because string.Format runs at run time. It
        /// reads only const fields, so the order of field initialization does not matter. It
        /// selects return items by CFOP and entry-note status within the period; the entry-note
        /// table names its company column empresaid, and the alias S lets the branches share column
        /// prefixes.
        /// </summary>
        private static readonly string FROM_WHERE_DEVOLUCOES =
            "\r\n      FROM nf_entrada_itens NI (NOLOCK)" +
            "\r\n     INNER JOIN nf_entrada S (NOLOCK) ON (S.nf_entrada_id = NI.nf_entrada_id)" +
            string.Format(APPLY_PLANO_PARAMETRO, PARAM_PLANO_CONTA_DEVOLUCAO) +
            "\r\n     WHERE S.empresaid = @empresa_id" +
            "\r\n       AND NI.CFOP IN ('1202', '1411', '2202', '2411')" +
            "\r\n       AND S.status_nf_entrada IN ('F', 'X')" +
            "\r\n       AND S.data_entrada >= @data_inicial AND S.data_entrada < @data_final_exclusiva";

        /// <summary>
        /// Loss amount per item: quantity times sale price, minus discount, plus expenses, rounded
        /// per item. For example, 3 × 5.00 − 1.00 + 0.25 = 14.25.
        /// </summary>
        private const string VALOR_PERDAS =
            "ROUND(((NI.quantidade * NI.preco_venda) - NI.valor_desconto) + NI.valor_despesas, 2)";

        /// <summary>
        /// Loss items come from exit notes with a single CFOP, use the same note-status and sefaz
        /// filters as sales, and are dated by data_saida.
        /// </summary>
        private static readonly string FROM_WHERE_PERDAS =
            "\r\n      FROM nf_saida_itens NI (NOLOCK)" +
            "\r\n     INNER JOIN nf_saida S (NOLOCK) ON (S.nf_saida_id = NI.nf_saida_id)" +
            string.Format(APPLY_PLANO_PARAMETRO, PARAM_PLANO_CONTA_PERDAS) +
            "\r\n     WHERE S.empresa_id = @empresa_id" +
            "\r\n       AND NI.CFOP IN ('5927')" +
            "\r\n       AND S.status_nf_saida = 'F'" +
            "\r\n       AND S.status_sefaz NOT IN (101, 3)" +
            "\r\n       AND S.data_saida >= @data_inicial AND S.data_saida < @data_final_exclusiva";

        #endregion
    }
}
