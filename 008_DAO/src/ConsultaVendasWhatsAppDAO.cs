/*
 * Runs read-only sales queries for the WhatsApp service against SQL Server through one
 * caller-supplied connection, and copies each result into small result objects. Each public method
 * builds a parameterized text command with a 30-second timeout. Each method also turns the date
 * range into the half-open interval [initial date at midnight, final date at midnight plus one
 * day), runs a reader and copies the columns, mostly replacing NULL with zero or an empty string.
 * Most invoice queries concatenate the shared FILTRO_VENDA predicate and the item value and cost
 * expressions, so editing those constants changes all of them at once.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    /// <summary>
    /// DAO das consultas de venda do atendimento via WhatsApp: faturamento,
    /// ticket médio, rankings, margem, formas de pagamento e terminal/turno.
    /// Tudo em SQL ADO.NET direto, com timeout de 30s.
    /// </summary>
    public class ConsultaVendasWhatsAppDAO
    {
        /// <summary>
        /// Caller-owned connection used by every method. This class only creates commands on it and
        /// never opens, closes or disposes it, so it must already be open before any query method
        /// runs, because ExecuteReader fails on a closed connection.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Sale predicate appended after an existing WHERE condition. It begins with AND and has
        /// spaces on both sides so the concatenated SQL stays valid. It keeps invoices with status
        /// 'F', a SEFAZ status outside the listed codes and operation nature 13. TicketMedio does
        /// not use it and filters on natureza_operacao.tipo instead, so the two can count different
        /// invoices.
        /// </summary>
        private const string FILTRO_VENDA = " AND S.status_nf_saida = 'F'  AND S.status_sefaz NOT IN (3, 101)  AND S.natureza_operacao_id = 13 ";
        /// <summary>
        /// Net item value, rounded to two places per item row before summing. Example: quantity 3,
        /// price 10.005, discount 1.00 and expenses 0.50 give 30.015 - 1.00 + 0.50 = 29.515, which
        /// rounds to 29.52. The query must alias the item table as I.
        /// </summary>
        private const string EXPR_VENDA_ITEM = "SUM(ROUND((((I.quantidade * I.preco_venda) - I.valor_desconto) + I.valor_despesas), 2))";
        /// <summary>
        /// Item cost as unit cost times quantity, rounded per row before summing. For example,
        /// 2.333 x 3 = 6.999 becomes 7.00. It also requires the alias I.
        /// </summary>
        private const string EXPR_CUSTO_ITEM = "SUM(ROUND(I.valor_custo * I.quantidade, 2))";

        public ConsultaVendasWhatsAppDAO(SqlConnection connection)
        {
            // Stored as given, with no check. A null connection fails only when a method calls
            // CreateCommand.
            _connection = connection;
        }

        // ---------------------------------------------------------------
        // Faturamento e Ticket Médio
        // ---------------------------------------------------------------

        /// <summary>
        /// Faturamento e quantidade de notas do período.
        /// </summary>
        public WhatsAppVendaResumo FaturamentoPeriodo(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            // Starts with zero values, which are returned unchanged if the reader yields no row.
            WhatsAppVendaResumo resumo = new WhatsAppVendaResumo();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = 30;
                // An aggregate without GROUP BY returns one row even when nothing matches. ISNULL
                // turns an empty SUM into 0 and COUNT(*) gives 0, so the reads below need no
                // IsDBNull checks. The total comes from the invoice header valor_nf, not from the
                // items.
                command.CommandText =
                    " SELECT ISNULL(SUM(S.valor_nf), 0) AS valor_total, " +
                    "        COUNT(*) AS qtde_notas" +
                    " FROM nf_saida S (NOLOCK)" +
                    " WHERE S.empresa_id = @empresa_id" +
                    "   AND S.data_saida >= @data_inicial" +
                    "   AND S.data_saida < @data_final_exclusiva" +
                    FILTRO_VENDA;
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = dataInicial.Date;
                // Exclusive end of the range: the final date is cut to midnight and one day is
                // added. A final date of 15:30 on some day therefore still covers that whole day
                // and nothing of the next.
                command.Parameters.Add("@data_final_exclusiva", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1D);

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        resumo.valor_total = dr.GetDecimal(0);
                        resumo.qtde_notas = dr.GetInt32(1);
                        // Average ticket is total over invoice count, rounded to two places. For
                        // example, 1000.00 over 3 invoices gives 333.33. A zero count yields 0
                        // instead of dividing by zero.
                        resumo.ticket_medio = resumo.qtde_notas > 0
                            ? Math.Round(resumo.valor_total / resumo.qtde_notas, 2)
                            : 0M;
                    }
                }
            }

            return resumo;
        }

        /// <summary>
        /// Ticket médio do período (Venda sobre Cupons): a Venda é a soma do
        /// valor líquido dos itens e os Cupons contam as notas de saída do
        /// período; o ticket é Venda / Cupons. O período usa o intervalo
        /// semiaberto {@code [data inicial, data final + 1 dia)}.
        /// </summary>
        public WhatsAppVendaResumo TicketMedio(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            WhatsAppVendaResumo resumo = new WhatsAppVendaResumo();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = 30;
                // Two scalar subqueries in a SELECT with no FROM, so exactly one row returns.
                // Venda sums rounded net item values with the same formula as EXPR_VENDA_ITEM,
                // using alias NI, while cupons counts invoices. Both filter on operation nature
                // type 'S' instead of FILTRO_VENDA's fixed nature id. The count subquery joins no
                // items, so invoices without items still count as cupons.
                command.CommandText =
                    " SELECT    ISNULL((" +
                        " SELECT SUM(ROUND(((NI.quantidade * NI.preco_venda) - NI.valor_desconto + NI.valor_despesas), 2))" +
                        " FROM nf_saida_itens NI (NOLOCK) " +
                        " INNER JOIN nf_saida S (NOLOCK) ON S.nf_saida_id = NI.nf_saida_id " +
                        " INNER JOIN natureza_operacao N (NOLOCK) ON N.natureza_operacao_id = S.natureza_operacao_id" +
                        " WHERE S.empresa_id = @empresa_id AND N.tipo = 'S' AND S.status_nf_saida = 'F' " +
                        "   AND S.status_sefaz NOT IN (3,101) " +
                        "   AND S.data_saida >= @di AND S.data_saida < @df), 0) AS venda, " +
                    "    ISNULL((" +
                        " SELECT COUNT(*)" +
                        " FROM nf_saida S2 (NOLOCK) " +
                        " INNER JOIN natureza_operacao N (NOLOCK) ON N.natureza_operacao_id = S2.natureza_operacao_id" +
                        " WHERE S2.empresa_id = @empresa_id AND N.tipo = 'S' AND S2.status_nf_saida = 'F' " +
                        "   AND S2.status_sefaz NOT IN (3,101) " +
                        "   AND S2.data_saida >= @di AND S2.data_saida < @df), 0) AS cupons ";
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@di", SqlDbType.DateTime).Value = dataInicial.Date;
                // @df is the exclusive end, midnight after the final date, as in the other
                // methods.
                command.Parameters.Add("@df", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1D);

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // Both columns are already wrapped in ISNULL. Here valor_total holds the
                        // item-based Venda, not the header total that FaturamentoPeriodo reads.
                        resumo.valor_total = dr.IsDBNull(0) ? 0M : dr.GetDecimal(0);
                        resumo.qtde_notas = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
                        // For example, Venda 2500.00 over 8 cupons gives 312.50; zero cupons gives
                        // 0.
                        resumo.ticket_medio = resumo.qtde_notas > 0
                            ? Math.Round(resumo.valor_total / resumo.qtde_notas, 2)
                            : 0M;
                    }
                }
            }

            return resumo;
        }

        // ---------------------------------------------------------------
        // Rankings e margem
        // ---------------------------------------------------------------

        /// <summary>
        /// Mais vendidos do período: join nf_saida ⋈ nf_saida_itens mais a
        /// dimensão pedida (produto, grupo, secao, cliente, vendedor, rota ou
        /// cidade; valor desconhecido cai em produto), filtro venda + itens com
        /// quantidade &gt; 0, ordenado por quantidade ou valor total e limitado
        /// a {@code topN}. {@code ordenarPor} aceita "quantidade" ou "valor";
        /// valor inválido cai em quantidade.
        /// </summary>
        public List<WhatsAppRankingItem> MaisVendidos(DateTime dataInicial, DateTime dataFinal, int empresaId, int topN, string ordenarPor, string dimensao)
        {
            // An empty list, not null, is returned when nothing matches.
            List<WhatsAppRankingItem> lista = new List<WhatsAppRankingItem>();
            // joins, campoNome and groupBy are set together in each case and spliced into the SQL
            // text. They come only from the fixed literals in the switch; the caller's dimensao
            // only selects which case runs.
            string joins;
            string campoNome;
            string groupBy;

            // The string switch is case-sensitive. null or any unlisted value, such as "Grupo",
            // goes to the product default.
            switch (dimensao)
            {
                case "grupo":
                    joins = " INNER JOIN produto P (NOLOCK) ON P.produto_id = I.produto_id " +
                            " INNER JOIN grupo G (NOLOCK) ON G.grupo_id = P.grupo_id ";
                    campoNome = "G.nome_grupo";
                    groupBy = "G.grupo_id, G.nome_grupo";
                    break;
                case "secao":
                    joins = " INNER JOIN produto P (NOLOCK) ON P.produto_id = I.produto_id " +
                            " INNER JOIN secao G (NOLOCK) ON G.secao_id = P.secao_id ";
                    campoNome = "G.nome_secao";
                    groupBy = "G.secao_id, G.nome_secao";
                    break;
                case "cliente":
                    joins = " INNER JOIN pessoa PC (NOLOCK) ON PC.pessoa_id = S.pessoa_id ";
                    campoNome = "PC.nome_pessoa";
                    // Grouping by the id as well as the name keeps two clients with the same name
                    // as separate ranking rows. The other dimensions do the same with their own
                    // ids.
                    groupBy = "S.pessoa_id, PC.nome_pessoa";
                    break;
                case "vendedor":
                    // The inner join drops items of invoices whose vendedor_id matches no pessoa
                    // row, including a null vendedor_id. The rota case behaves the same way for
                    // rota_id.
                    joins = " INNER JOIN pessoa PV (NOLOCK) ON PV.pessoa_id = S.vendedor_id ";
                    campoNome = "PV.nome_pessoa";
                    groupBy = "S.vendedor_id, PV.nome_pessoa";
                    break;
                case "rota":
                    joins = " INNER JOIN rota R (NOLOCK) ON R.rota_id = S.rota_id ";
                    campoNome = "R.nome_rota";
                    groupBy = "S.rota_id, R.nome_rota";
                    break;
                case "cidade":
                    // Each client maps to one city through a single address row chosen by TOP 1
                    // with no ORDER BY. CROSS APPLY acts like an inner join, so clients with no
                    // address row drop out, as do addresses whose codibge matches no
                    // cidade.cod_cidade.
                    joins = " INNER JOIN pessoa PC (NOLOCK) ON PC.pessoa_id = S.pessoa_id " +
                            " CROSS APPLY (SELECT TOP 1 PE1.codibge FROM pessoa_endereco PE1 (NOLOCK) WHERE PE1.pessoa_id = PC.pessoa_id) PE " +
                            " INNER JOIN cidade CI (NOLOCK) ON CI.cod_cidade = PE.codibge ";
                    campoNome = "CI.nome_cidade";
                    groupBy = "CI.cod_cidade, CI.nome_cidade";
                    break;
                default:
                    joins = " INNER JOIN produto P (NOLOCK) ON P.produto_id = I.produto_id ";
                    campoNome = "P.nome_produto";
                    groupBy = "P.produto_id, P.nome_produto";
                    break;
            }

            // Ordinal, case-sensitive comparison: only exactly "valor" sorts by net value. null,
            // "Valor" or anything else sorts by summed quantity.
            string orderBy = "valor".Equals(ordenarPor) ? EXPR_VENDA_ITEM : "SUM(I.quantidade)";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = 30;
                // TOP (@top_n) takes the limit as a parameter. A value of 0 returns no rows and
                // SQL Server rejects a negative value. Rows tied at the cutoff have no second sort
                // key.
                command.CommandText =
                    " SELECT TOP (@top_n) " +
                    "        " + campoNome + " AS nome, " +
                    "        SUM(I.quantidade) AS quantidade, " +
                    "        " + EXPR_VENDA_ITEM + " AS valor_total" +
                    " FROM nf_saida S (NOLOCK) " +
                    "   INNER JOIN nf_saida_itens I (NOLOCK) ON (S.nf_saida_id = I.nf_saida_id) " +
                    joins +
                    " WHERE S.empresa_id = @empresa_id " +
                    "   AND S.data_saida >= @data_inicial" +
                    "   AND S.data_saida < @data_final_exclusiva" +
                    "   AND I.quantidade > 0" +
                    FILTRO_VENDA +
                    " GROUP BY " + groupBy +
                    " ORDER BY " + orderBy + " DESC";
                command.Parameters.Add("@top_n", SqlDbType.Int).Value = topN;
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = dataInicial.Date;
                command.Parameters.Add("@data_final_exclusiva", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1D);

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        WhatsAppRankingItem item = new WhatsAppRankingItem();
                        // A null name becomes an empty string. GetDecimal needs SUM(I.quantidade)
                        // to come back as a decimal SQL type.
                        item.nome = dr.IsDBNull(0) ? "" : dr.GetString(0);
                        item.quantidade = dr.IsDBNull(1) ? 0M : dr.GetDecimal(1);
                        item.valor_total = dr.IsDBNull(2) ? 0M : dr.GetDecimal(2);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }

        /// <summary>
        /// Venda e custo do período: o custo vem de
        /// {@code nf_saida_itens.valor_custo} e a venda é o valor líquido dos
        /// itens (bruto menos desconto mais despesas).
        /// </summary>
        public WhatsAppMargemResumo MargemPeriodo(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            WhatsAppMargemResumo resumo = new WhatsAppMargemResumo();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = 30;
                // A single aggregate row with no GROUP BY; ISNULL makes venda and custo 0 when no
                // item matches. Item lines of any quantity count here, unlike MaisVendidos and
                // MargemPorProduto, which drop quantity <= 0.
                command.CommandText =
                    " SELECT ISNULL(" + EXPR_VENDA_ITEM + ", 0) AS venda," +
                    "        ISNULL(" + EXPR_CUSTO_ITEM + ", 0) AS custo" +
                    " FROM nf_saida S (NOLOCK) " +
                    "   INNER JOIN nf_saida_itens I (NOLOCK) ON (S.nf_saida_id = I.nf_saida_id)" +
                    " WHERE S.empresa_id = @empresa_id " +
                    "   AND S.data_saida >= @data_inicial" +
                    "   AND S.data_saida < @data_final_exclusiva" +
                    FILTRO_VENDA;
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = dataInicial.Date;
                command.Parameters.Add("@data_final_exclusiva", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1D);

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        resumo.venda = dr.IsDBNull(0) ? 0M : dr.GetDecimal(0);
                        // Only venda and custo are filled; this method computes no margin value.
                        resumo.custo = dr.IsDBNull(1) ? 0M : dr.GetDecimal(1);
                    }
                }
            }

            return resumo;
        }

        /// <summary>
        /// Margem por produto do período: produtos ordenados pela margem
        /// (venda menos custo), limitados a {@code topN}. Custo e venda vêm de
        /// {@code nf_saida_itens}.
        /// </summary>
        public List<WhatsAppMargemProduto> MargemPorProduto(DateTime dataInicial, DateTime dataFinal, int empresaId, int topN)
        {
            List<WhatsAppMargemProduto> lista = new List<WhatsAppMargemProduto>();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = 30;
                // ORDER BY repeats both aggregate expressions because SQL Server does not allow
                // select-list aliases inside an ORDER BY expression. Products rank by absolute
                // margin: venda 500.00 with custo 300.00 (200.00) ranks above venda 1000.00 with
                // custo 850.00 (150.00). A product whose cost exceeds its sales has a negative
                // margin and sorts last.
                command.CommandText =
                    " SELECT TOP (@top_n)" +
                    "        P.nome_produto AS nome," +
                    "        SUM(I.quantidade) AS quantidade," +
                    "        " + EXPR_VENDA_ITEM + " AS venda," +
                    "        " + EXPR_CUSTO_ITEM + " AS custo" +
                    " FROM nf_saida S (NOLOCK) " +
                    "   INNER JOIN nf_saida_itens I (NOLOCK) ON (S.nf_saida_id = I.nf_saida_id)" +
                    "   INNER JOIN produto P (NOLOCK) ON P.produto_id = I.produto_id" +
                    " WHERE S.empresa_id = @empresa_id " +
                    "   AND S.data_saida >= @data_inicial" +
                    "   AND S.data_saida < @data_final_exclusiva" +
                    "   AND I.quantidade > 0" +
                    FILTRO_VENDA +
                    " GROUP BY P.produto_id, P.nome_produto" +
                    " ORDER BY (" + EXPR_VENDA_ITEM + " - " + EXPR_CUSTO_ITEM + ") DESC";
                // The TOP limit behaves as in MaisVendidos: 0 yields an empty list.
                command.Parameters.Add("@top_n", SqlDbType.Int).Value = topN;
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = dataInicial.Date;
                command.Parameters.Add("@data_final_exclusiva", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1D);

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        WhatsAppMargemProduto item = new WhatsAppMargemProduto();
                        item.nome = dr.IsDBNull(0) ? "" : dr.GetString(0);
                        item.quantidade = dr.IsDBNull(1) ? 0M : dr.GetDecimal(1);
                        item.venda = dr.IsDBNull(2) ? 0M : dr.GetDecimal(2);
                        // Each row carries raw venda and custo; the margin used for sorting is not
                        // stored in the item.
                        item.custo = dr.IsDBNull(3) ? 0M : dr.GetDecimal(3);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }

        // ---------------------------------------------------------------
        // Pagamento e terminal/turno
        // ---------------------------------------------------------------

        /// <summary>
        /// Vendas por forma de pagamento: join nf_saida ⋈
        /// nf_saida_pagamentos ⋈ forma_pagamento, SUM(valor - troco) por forma.
        /// </summary>
        public List<WhatsAppVendaFormaPagamento> VendasPorFormaPagamento(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            // An empty list is returned when no payment matches.
            List<WhatsAppVendaFormaPagamento> lista = new List<WhatsAppVendaFormaPagamento>();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = 30;
                // Each payment line counts its amount minus change, with a null troco treated as
                // 0; for example, 50.00 paid with 7.50 change adds 42.50. An invoice with several
                // payment lines contributes to several forms, and an invoice with no payment line
                // is absent. Grouping is by name only, so forms sharing a name merge into one row.
                // The alias valor stands alone in ORDER BY, so it is allowed there.
                command.CommandText =
                    " SELECT F.nome_forma_pagamento," +
                    "        SUM(SP.valor - ISNULL(SP.troco, 0)) AS valor" +
                    " FROM nf_saida S (NOLOCK)" +
                    "   INNER JOIN nf_saida_pagamentos SP (NOLOCK) ON (SP.nf_saida_id = S.nf_saida_id)" +
                    "   INNER JOIN forma_pagamento F (NOLOCK) ON (F.forma_pagamento_id = SP.forma_pagamento_id)" +
                    " WHERE S.empresa_id = @empresa_id" +
                    "   AND S.data_saida >= @data_inicial" +
                    "   AND S.data_saida < @data_final_exclusiva" +
                    FILTRO_VENDA +
                    " GROUP BY F.nome_forma_pagamento" +
                    " ORDER BY valor DESC";
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = dataInicial.Date;
                command.Parameters.Add("@data_final_exclusiva", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1D);

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        WhatsAppVendaFormaPagamento item = new WhatsAppVendaFormaPagamento();
                        item.nome_forma_pagamento = dr.IsDBNull(0) ? "" : dr.GetString(0);
                        item.valor = dr.IsDBNull(1) ? 0M : dr.GetDecimal(1);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }

        /// <summary>
        /// Vendas por terminal e turno: usa {@code caixa_movimento} (tipos 0
        /// e 5, período sobre {@code caixa_abertura_fechamento.data_movimento}
        /// com inclusão da data final) e agrupa por data/terminal/operador/turno.
        /// </summary>
        public List<WhatsAppVendaTurno> VendasPorTerminalTurno(DateTime dataInicial, DateTime dataFinal, int empresaId)
        {
            List<WhatsAppVendaTurno> lista = new List<WhatsAppVendaTurno>();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = 30;
                // Reads cash-register movements instead of invoices, so FILTRO_VENDA does not
                // apply. Only movement types '0' and '5', compared as strings, are summed. The
                // date range applies to the register's data_movimento. Rows group per date,
                // terminal, operator login and shift and are ordered by date, terminal and shift.
                command.CommandText =
                    " SELECT CA.data_movimento," +
                    "        CA.terminal_id," +
                    "        TE.nome_terminal," +
                    "        LG.nome_login," +
                    "        CT.turno," +
                    "        SUM(CM.valor_movimento) AS valor" +
                    " FROM caixa_movimento CM (NOLOCK)" +
                    "   INNER JOIN caixa_turnos CT (NOLOCK) ON (CT.caixa_turnos_id = CM.caixa_turnos_id)" +
                    "   INNER JOIN caixa_abertura_fechamento CA (NOLOCK) ON (CT.caixa_abertura_fechamento_id = CA.caixa_abertura_fechamento_id)" +
                    "   INNER JOIN login LG (NOLOCK) ON (CT.operador_id = LG.pessoa_id)" +
                    "   INNER JOIN terminal TE (NOLOCK) ON (CA.terminal_id = TE.terminal_id)" +
                    " WHERE CA.empresa_id = @empresa_id" +
                    "   AND (CM.tipo_movimento = '0' OR CM.tipo_movimento = '5')" +
                    "   AND CA.data_movimento >= @data_inicial" +
                    "   AND CA.data_movimento < @data_final_exclusiva" +
                    " GROUP BY CA.data_movimento, CA.terminal_id, TE.nome_terminal, LG.nome_login, CT.turno" +
                    " ORDER BY CA.data_movimento, CA.terminal_id, CT.turno";
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = dataInicial.Date;
                // The same half-open range applies, so a data_movimento at any time of the final
                // day is included.
                command.Parameters.Add("@data_final_exclusiva", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1D);

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        WhatsAppVendaTurno item = new WhatsAppVendaTurno();
                        item.data_movimento = dr.GetDateTime(0);
                        item.terminal_id = dr.GetInt32(1);
                        item.nome_terminal = dr.IsDBNull(2) ? "" : dr.GetString(2);
                        item.nome_login = dr.IsDBNull(3) ? "" : dr.GetString(3);
                        // Convert.ToInt32 on the raw value accepts turno stored as any integer
                        // type or as a numeric string, where GetInt32 would require an int column.
                        item.turno = dr.IsDBNull(4) ? 0 : Convert.ToInt32(dr.GetValue(4));
                        item.valor = dr.IsDBNull(5) ? 0M : dr.GetDecimal(5);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }
    }
}
