/*
 * Reads purchase figures for one company from SQL Server through a connection supplied by the
 * caller. It returns period totals, rankings and last-purchase rows shaped into the POJOS WhatsApp
 * types. Each public method builds one text command on the shared connection, binds the company id
 * and any period or limit as typed parameters, runs it, and maps the rows to objects. Null columns
 * become empty strings, zero or DateTime.MinValue. All three queries share the same note-status
 * filter, and the two period queries turn the requested dates into a half-open range from the
 * first day's midnight to the midnight after the last day.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Holds no state besides the connection, so one instance can serve several calls in sequence;
    /// each call creates and disposes its own command and reader.
    /// </summary>
    public class ConsultaComprasWhatsAppDAO
    {
        /// <summary>
        /// Never opened or closed here, so it must already be open before any method runs, since
        /// the commands execute on it directly.
        /// </summary>
        private SqlConnection _connection;

        public ConsultaComprasWhatsAppDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        // Notas de entrada com status 'F' ou 'X'.
        private const string FILTRO_COMPRA =
            " AND S.status_nf_entrada IN ('F','X') ";

        // Custo dos itens da compra.
        private const string EXPR_CUSTO =
            "SUM(ROUND((((I.quantidade * I.preco_custo_fornecedor) + I.valor_icms_st - I.valor_desconto) + I.valor_ipi + I.valor_frete + I.valor_despesas + I.valor_seguro), 2))";

        /// <summary>
        /// Considera o período INTEIRO: [dataInicial 00:00, dataFinal+1d).
        /// </summary>
        public WhatsAppVendaResumo ComprasPeriodo(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            // Starts at zero, so if no row is read the caller gets zero for the total, the count
            // and the average.
            WhatsAppVendaResumo resumo = new WhatsAppVendaResumo();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                // An aggregate without GROUP BY yields exactly one row. ISNULL turns the sum of an
                // empty set into 0 and COUNT(*) already gives 0, so a period without matching
                // notes returns zeros instead of nulls.
                command.CommandText =
                    " SELECT ISNULL(SUM(S.valor_nf), 0) AS valor_total, " +
                    "        COUNT(*) AS qtde_notas " +
                    " FROM nf_entrada S (NOLOCK) " +
                    " WHERE S.empresaid = @empresa_id " +
                    "   AND S.data_entrada >= @data_inicial " +
                    "   AND S.data_entrada < @data_final_exclusiva " +
                    FILTRO_COMPRA;

                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = dataInicial.Date;
                // The time of day is dropped and the end moves to the next midnight, so passing
                // the same date for both bounds covers that whole day, including notes entered
                // late on it.
                command.Parameters.Add("@data_final_exclusiva", System.Data.SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1);

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        resumo.valor_total = reader.GetDecimal(0);
                        resumo.qtde_notas = reader.GetInt32(1);
                        // Average value per note, guarded against division by zero; a total of
                        // 1000.00 over 3 notes gives 333.33.
                        resumo.ticket_medio = resumo.qtde_notas > 0
                            ? Math.Round(resumo.valor_total / resumo.qtde_notas, 2)
                            : 0m;
                    }
                }
            }

            return resumo;
        }

        /// <summary>
        /// Quais grupos/seções/fornecedores (e produtos) mais se compra.
        /// dimensao: "produto", "grupo", "secao", "fornecedor".
        /// ordenarPor: "quantidade" ou "valor".
        /// </summary>
        public List<WhatsAppRankingItem> MaisComprados(DateTime dataInicial, DateTime dataFinal, int empresaId, int topN, string ordenarPor, string dimensao)
        {
            List<WhatsAppRankingItem> lista = new List<WhatsAppRankingItem>();

            // The caller's dimensao only chooses which fixed fragment goes into these three
            // variables; its own text is never placed in the SQL.
            string joinDimensao;
            string nomeDimensao;
            string chaveGrupo;

            // Group, section and product reach the item's product through produto. Fornecedor
            // joins pessoa on the note's supplier, so every item of a note is credited to that
            // supplier. Each grouping key carries the id along with the name, so two entries
            // sharing a name stay separate rows.
            switch (dimensao)
            {
                case "grupo":
                    joinDimensao = " INNER JOIN produto P (NOLOCK) ON P.produto_id = I.produto_id " +
                                   " INNER JOIN grupo G (NOLOCK) ON G.grupo_id = P.grupo_id ";
                    nomeDimensao = "G.nome_grupo";
                    chaveGrupo = "G.grupo_id, G.nome_grupo";
                    break;
                case "secao":
                    joinDimensao = " INNER JOIN produto P (NOLOCK) ON P.produto_id = I.produto_id " +
                                   " INNER JOIN secao G (NOLOCK) ON G.secao_id = P.secao_id ";
                    nomeDimensao = "G.nome_secao";
                    chaveGrupo = "G.secao_id, G.nome_secao";
                    break;
                case "fornecedor":
                    joinDimensao = " INNER JOIN pessoa F (NOLOCK) ON F.pessoa_id = S.fornecedor_id ";
                    nomeDimensao = "F.nome_pessoa";
                    chaveGrupo = "S.fornecedor_id, F.nome_pessoa";
                    break;
                // Any other value, including null or a different casing, ranks by product.
                default: // produto
                    joinDimensao = " INNER JOIN produto P (NOLOCK) ON P.produto_id = I.produto_id ";
                    nomeDimensao = "P.nome_produto";
                    chaveGrupo = "P.produto_id, P.nome_produto";
                    break;
            }

            // Only the exact string "valor" orders by cost; anything else orders by unit quantity.
            // EXPR_CUSTO rounds each item to two places before summing: 10 units at 2.50 with 1.00
            // ICMS-ST and a 0.50 discount count 25.50.
            string ordemExpr = (ordenarPor == "valor") ? EXPR_CUSTO : "SUM(I.quantidade_unitaria)";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                // Both quantity and cost are returned whatever the ordering, and TOP takes its
                // count from a parameter.
                command.CommandText =
                    " SELECT TOP (@top_n) " +
                    "        " + nomeDimensao + " AS nome, " +
                    "        SUM(I.quantidade_unitaria) AS quantidade, " +
                    "        " + EXPR_CUSTO + " AS valor_total " +
                    " FROM nf_entrada S (NOLOCK) " +
                    "   INNER JOIN nf_entrada_itens I (NOLOCK) ON (S.nf_entrada_id = I.nf_entrada_id) " +
                    joinDimensao +
                    " WHERE S.empresaid = @empresa_id " +
                    "   AND S.data_entrada >= @data_inicial " +
                    "   AND S.data_entrada < @data_final_exclusiva " +
                    FILTRO_COMPRA +
                    " GROUP BY " + chaveGrupo +
                    " ORDER BY " + ordemExpr + " DESC ";

                command.Parameters.Add("@top_n", System.Data.SqlDbType.Int).Value = topN;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = dataInicial.Date;
                command.Parameters.Add("@data_final_exclusiva", System.Data.SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1);

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WhatsAppRankingItem it = new WhatsAppRankingItem();
                        // Null names or totals become empty or zero, so callers never see DBNull.
                        it.nome = reader.IsDBNull(0) ? "" : reader.GetString(0);
                        it.quantidade = reader.IsDBNull(1) ? 0m : reader.GetDecimal(1);
                        it.valor_total = reader.IsDBNull(2) ? 0m : reader.GetDecimal(2);
                        lista.Add(it);
                    }
                }
            }

            return lista;
        }

        /// <summary>
        /// Última compra de cada produto de um fornecedor, buscado por nome
        /// ou razão social.
        /// </summary>
        public List<WhatsAppProdutoFornecedor> ProdutosPorFornecedor(string termoFornecedor, int empresaId, int limite)
        {
            List<WhatsAppProdutoFornecedor> lista = new List<WhatsAppProdutoFornecedor>();

            // A blank or null term returns an empty list without a query, so the LIKE pattern is
            // never just the two wildcards matching every supplier.
            if (string.IsNullOrWhiteSpace(termoFornecedor)) return lista;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // Longer timeout because this query has no date window and runs a stock subquery
                // for each returned row.
                command.CommandTimeout = 60;
                // The CTE sums each product's units per note, then numbers that product's notes
                // newest first, breaking same-date ties by the higher note id, so rn = 1 is the
                // latest purchase. Every supplier whose name or legal name contains the term takes
                // part, so the latest purchase may come from any of them.
                command.CommandText =
                    " WITH compras AS ( " +
                    "   SELECT I.produto_id, S.data_entrada, " +
                    "          SUM(I.quantidade_unitaria) AS qtd, " +
                    "          ROW_NUMBER() OVER (PARTITION BY I.produto_id " +
                    "              ORDER BY S.data_entrada DESC, S.nf_entrada_id DESC) AS rn " +
                    "   FROM nf_entrada S (NOLOCK) " +
                    "     INNER JOIN nf_entrada_itens I (NOLOCK) ON S.nf_entrada_id = I.nf_entrada_id " +
                    "     INNER JOIN pessoa F (NOLOCK) ON F.pessoa_id = S.fornecedor_id " +
                    "   WHERE S.empresaid = @empresa_id " +
                    "     AND (F.nome_pessoa LIKE @forn_like OR F.razao_social LIKE @forn_like) " +
                    FILTRO_COMPRA +
                    "   GROUP BY I.produto_id, S.data_entrada, S.nf_entrada_id " +
                    " ) " +
                    " SELECT TOP (@limite) " +
                    "        P.nome_produto, P.ean_principal, U.sigla_saida, PC.preco_venda, " +
                    // Custo unitário = custo_fornecedor2 ÷ qte_emb.
                    "        (PC.custo_fornecedor2 / NULLIF(PC.qte_emb, 0)) AS custo_unitario, " +
                    "        (SELECT ISNULL(SUM(E.quantidade - E.quantidade_reservada), 0) " +
                    "           FROM produto_estoque E (NOLOCK) " +
                    "             INNER JOIN local_estoque L (NOLOCK) ON L.local_estoque_id = E.local_estoqueid " +
                    "           WHERE E.produto_id = P.produto_id AND L.empresa_id = @empresa_id) AS saldo, " +
                    "        C.data_entrada AS data_ultima_compra, " +
                    "        C.qtd AS qtd_ultima_compra " +
                    " FROM compras C " +
                    "   INNER JOIN produto P (NOLOCK) ON P.produto_id = C.produto_id " +
                    "   INNER JOIN produto_custo PC (NOLOCK) ON PC.produto_id = P.produto_id AND PC.empresa_id = @empresa_id " +
                    "   INNER JOIN unidade_medida U (NOLOCK) ON U.unidade_medida_id = P.unidade_medida_id " +
                    " WHERE C.rn = 1 AND P.inativo = 'N' AND P.produto_uso = 'N' " +
                    " ORDER BY C.data_entrada DESC, P.nome_produto ";

                command.Parameters.Add("@limite", System.Data.SqlDbType.Int).Value = limite;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                // The trimmed term is wrapped in % so it matches anywhere in either name.
                command.Parameters.Add("@forn_like", System.Data.SqlDbType.VarChar).Value = "%" + termoFornecedor.Trim() + "%";

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WhatsAppProdutoFornecedor item = new WhatsAppProdutoFornecedor();
                        item.nome_produto = reader.IsDBNull(0) ? "" : reader.GetString(0);
                        item.ean = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        item.unidade = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        item.preco_venda = reader.IsDBNull(3) ? 0m : reader.GetDecimal(3);
                        // A zero qte_emb makes the SQL division yield NULL, which becomes a cost
                        // of 0m here.
                        item.custo = reader.IsDBNull(4) ? 0m : reader.GetDecimal(4);
                        // Free stock, quantity minus reserved, summed over all of this company's
                        // stock locations; ISNULL gives 0 when the product has no stock rows.
                        item.saldo = reader.IsDBNull(5) ? 0m : reader.GetDecimal(5);
                        item.data_ultima_compra = reader.IsDBNull(6) ? DateTime.MinValue : reader.GetDateTime(6);
                        item.qtd_ultima_compra = reader.IsDBNull(7) ? 0m : reader.GetDecimal(7);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }
    }
}
