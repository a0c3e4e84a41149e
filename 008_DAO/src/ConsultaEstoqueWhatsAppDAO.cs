/*
 * Answers stock questions for one company: free balance by search term, products at or below their
 * minimum, stocked products without recent sales, products costing more than their price, and
 * products near expiry. Each method runs one text command on the caller's connection, binds the
 * company id and a row limit, and maps the rows into POJOS types. Nulls become empty strings,
 * zero, or for dates DateTime.MinValue or null. Most balances are quantity minus reserved quantity
 * summed over the company's stock locations, found through local_estoque. Date cutoffs are
 * measured from DateTime.Today on the application machine.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class ConsultaEstoqueWhatsAppDAO
    {
        /// <summary>
        /// Must be open before any call; each method creates and disposes its own command and
        /// reader on it.
        /// </summary>
        private SqlConnection _connection;

        public ConsultaEstoqueWhatsAppDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>Saldo de estoque de produtos que casam com o termo.</summary>
        public List<WhatsAppEstoqueProduto> EstoqueProduto(string termo, int empresaId, int limite)
        {
            List<WhatsAppEstoqueProduto> lista = new List<WhatsAppEstoqueProduto>();

            // A blank term returns an empty list at once, so a bare wildcard pattern never lists
            // every product.
            if (string.IsNullOrWhiteSpace(termo)) return lista;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                // A product matches when its name contains the term or its EAN or reference equals
                // the term exactly. The inner join to produto_estoque leaves out products with no
                // stock row at this company, and grouping by product id keeps two products with
                // the same name apart.
                command.CommandText =
                    " SELECT TOP (@limite) " +
                    "        P.nome_produto, P.ean_principal, U.sigla_saida, PC.preco_venda, " +
                    "        SUM(E.quantidade - E.quantidade_reservada) AS quantidade " +
                    " FROM produto P (NOLOCK) " +
                    "   INNER JOIN produto_custo PC (NOLOCK) ON PC.produto_id = P.produto_id " +
                    "   INNER JOIN unidade_medida U (NOLOCK) ON U.unidade_medida_id = P.unidade_medida_id " +
                    "   INNER JOIN produto_estoque E (NOLOCK) ON E.produto_id = P.produto_id " +
                    "   INNER JOIN local_estoque L (NOLOCK) ON L.local_estoque_id = E.local_estoqueid " +
                    " WHERE PC.empresa_id = @empresa_id AND L.empresa_id = @empresa_id " +
                    "   AND P.produto_uso = 'N' AND P.inativo = 'N' " +
                    "   AND (P.nome_produto LIKE @termo_like OR P.ean_principal = @termo OR P.referencia = @termo) " +
                    " GROUP BY P.produto_id, P.nome_produto, P.ean_principal, U.sigla_saida, PC.preco_venda " +
                    " ORDER BY P.nome_produto ";

                command.Parameters.Add("@limite", System.Data.SqlDbType.Int).Value = limite;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@termo_like", System.Data.SqlDbType.VarChar).Value = "%" + termo.Trim() + "%";
                // One term feeds two parameters: the wrapped form for the name search and the bare
                // trimmed form for exact EAN and reference matches.
                command.Parameters.Add("@termo", System.Data.SqlDbType.VarChar).Value = termo.Trim();

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WhatsAppEstoqueProduto item = new WhatsAppEstoqueProduto();
                        item.nome_produto = reader.IsDBNull(0) ? "" : reader.GetString(0);
                        item.ean = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        item.unidade = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        item.preco_venda = reader.IsDBNull(3) ? 0m : reader.GetDecimal(3);
                        item.quantidade = reader.IsDBNull(4) ? 0m : reader.GetDecimal(4);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }

        /// <summary>Produtos no/abaixo do mínimo, com sugestão de compra.</summary>
        public List<WhatsAppRuptura> Ruptura(int empresaId, int limite)
        {
            List<WhatsAppRuptura> lista = new List<WhatsAppRuptura>();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                // Only products with a positive minimum are considered, and HAVING keeps those
                // whose free balance is at or below it. Sugestao is ideal stock minus balance:
                // ideal 50 and balance 4 give 46, and a balance of -2 gives 52. Largest
                // suggestions come first.
                command.CommandText =
                    " SELECT TOP (@limite) " +
                    "        P.nome_produto, U.sigla_saida, P.estoque_minimo, " +
                    "        SUM(E.quantidade - E.quantidade_reservada) AS saldo, " +
                    "        P.estoque_ideal - SUM(E.quantidade - E.quantidade_reservada) AS sugestao " +
                    " FROM produto_estoque E (NOLOCK) " +
                    "   INNER JOIN produto P (NOLOCK) ON P.produto_id = E.produto_id " +
                    "   INNER JOIN unidade_medida U (NOLOCK) ON U.unidade_medida_id = P.unidade_medida_id " +
                    "   INNER JOIN local_estoque L (NOLOCK) ON L.local_estoque_id = E.local_estoqueid " +
                    " WHERE P.inativo = 'N' AND P.produto_uso = 'N' AND P.estoque_minimo > 0 " +
                    "   AND L.empresa_id = @empresa_id " +
                    " GROUP BY P.produto_id, P.nome_produto, U.sigla_saida, P.estoque_minimo, P.estoque_ideal " +
                    " HAVING SUM(E.quantidade - E.quantidade_reservada) <= P.estoque_minimo " +
                    " ORDER BY sugestao DESC ";

                command.Parameters.Add("@limite", System.Data.SqlDbType.Int).Value = limite;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WhatsAppRuptura item = new WhatsAppRuptura();
                        item.nome_produto = reader.IsDBNull(0) ? "" : reader.GetString(0);
                        item.unidade = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        item.estoque_minimo = reader.IsDBNull(2) ? 0m : reader.GetDecimal(2);
                        item.saldo = reader.IsDBNull(3) ? 0m : reader.GetDecimal(3);
                        item.sugestao = reader.IsDBNull(4) ? 0m : reader.GetDecimal(4);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }

        public List<WhatsAppProdutoSemMovimento> ProdutosSemMovimentacao(int empresaId, int dias, int limite)
        {
            List<WhatsAppProdutoSemMovimento> lista = new List<WhatsAppProdutoSemMovimento>();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // Longer timeout because the last-sale lookup runs for each product.
                command.CommandTimeout = 60;
                // OUTER APPLY finds each product's latest finished sale at this company and yields
                // NULL when it was never sold, so unsold products still appear. Kept rows have
                // positive free balance and a last sale before the cutoff, or none. Cost goes
                // through MAX because it is not in the grouping. SQL Server sorts NULLs first in
                // ascending order, so never-sold products lead, followed by the oldest sales.
                command.CommandText =
                    " SELECT TOP (@limite) " +
                    "        P.nome_produto, U.sigla_saida, uv.data_ultima_venda, " +
                    "        SUM(E.quantidade - E.quantidade_reservada) AS saldo, " +
                    "        MAX(PC.custo_fornecedor1) AS custo " +
                    " FROM produto P (NOLOCK) " +
                    "   INNER JOIN produto_custo PC (NOLOCK) ON PC.produto_id = P.produto_id AND PC.empresa_id = @empresa_id " +
                    "   INNER JOIN unidade_medida U (NOLOCK) ON U.unidade_medida_id = P.unidade_medida_id " +
                    "   INNER JOIN produto_estoque E (NOLOCK) ON E.produto_id = P.produto_id " +
                    "   INNER JOIN local_estoque L (NOLOCK) ON L.local_estoque_id = E.local_estoqueid " +
                    "   OUTER APPLY ( " +
                    "        SELECT MAX(S.data_saida) AS data_ultima_venda " +
                    "        FROM nf_saida S (NOLOCK) " +
                    "          INNER JOIN nf_saida_itens I (NOLOCK) ON S.nf_saida_id = I.nf_saida_id " +
                    "        WHERE S.empresa_id = @empresa_id AND I.produto_id = P.produto_id " +
                    "          AND S.status_nf_saida = 'F' " +
                    "    ) uv " +
                    " WHERE L.empresa_id = @empresa_id AND P.produto_uso = 'N' AND P.inativo = 'N' " +
                    "   AND (uv.data_ultima_venda IS NULL OR uv.data_ultima_venda < @data_corte) " +
                    " GROUP BY P.produto_id, P.nome_produto, U.sigla_saida, uv.data_ultima_venda " +
                    " HAVING SUM(E.quantidade - E.quantidade_reservada) > 0 " +
                    " ORDER BY uv.data_ultima_venda ASC ";

                command.Parameters.Add("@limite", System.Data.SqlDbType.Int).Value = limite;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                // Cutoff is today's midnight minus dias: with dias 90, a product last sold 91 days
                // ago is listed, and one sold 90 days ago at any hour is not.
                command.Parameters.Add("@data_corte", System.Data.SqlDbType.DateTime).Value = DateTime.Today.AddDays(-dias);

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WhatsAppProdutoSemMovimento item = new WhatsAppProdutoSemMovimento();
                        item.nome_produto = reader.IsDBNull(0) ? "" : reader.GetString(0);
                        item.unidade = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        // Nullable here, so a never-sold product keeps null instead of
                        // DateTime.MinValue.
                        item.data_ultima_venda = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
                        item.saldo = reader.IsDBNull(3) ? 0m : reader.GetDecimal(3);
                        item.custo = reader.IsDBNull(4) ? 0m : reader.GetDecimal(4);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }

        public List<WhatsAppMargemNegativa> ProdutosMargemNegativa(int empresaId, int limite)
        {
            List<WhatsAppMargemNegativa> lista = new List<WhatsAppMargemNegativa>();

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                // The preco_venda > 0 condition also keeps the margin division in ORDER BY away
                // from zero. Margin is price minus cost over price, most negative first: price 10
                // with cost 15 gives -0.5 and comes before price 10 with cost 12 at -0.2.
                command.CommandText =
                    " SELECT TOP (@limite) " +
                    "        P.nome_produto, P.ean_principal, PC.preco_venda, PC.custo_final " +
                    " FROM produto P (NOLOCK) " +
                    "   INNER JOIN produto_custo PC (NOLOCK) ON PC.produto_id = P.produto_id " +
                    " WHERE PC.empresa_id = @empresa_id " +
                    "   AND PC.preco_venda > 0 AND PC.custo_final > PC.preco_venda " +
                    "   AND P.produto_uso = 'N' AND P.inativo = 'N' " +
                    " ORDER BY ((PC.preco_venda - PC.custo_final) / PC.preco_venda) ASC ";

                command.Parameters.Add("@limite", System.Data.SqlDbType.Int).Value = limite;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WhatsAppMargemNegativa item = new WhatsAppMargemNegativa();
                        item.nome_produto = reader.IsDBNull(0) ? "" : reader.GetString(0);
                        item.ean = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        item.preco_venda = reader.IsDBNull(2) ? 0m : reader.GetDecimal(2);
                        item.custo_final = reader.IsDBNull(3) ? 0m : reader.GetDecimal(3);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }

        public List<WhatsAppProdutoValidade> ProdutosValidade(int empresaId, int dias, bool controlePorLote, int limite)
        {
            List<WhatsAppProdutoValidade> lista = new List<WhatsAppProdutoValidade>();

            // Com controle por lote, usa o saldo de produto_validade; sem lote,
            // usa produto.data_validade e o saldo em estoque da empresa.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 60;

                // Both branches return the same four columns in the same order, so one mapping
                // loop below serves either.
                if (controlePorLote)
                {
                    // Groups by product and expiry date, so a product with several lots appears
                    // once per date with its net entered-minus-exited quantity, and dates with
                    // nothing left are dropped by HAVING. There is no lower date bound, so lots
                    // already past expiry are listed first.
                    command.CommandText =
                        " SELECT TOP (@limite) " +
                        "        P.nome_produto, P.ean_principal, V.data_validade, " +
                        "        SUM(V.quantidade_entrada) - SUM(V.quantidade_saida) AS saldo " +
                        " FROM produto P (NOLOCK) " +
                        "   INNER JOIN produto_validade V (NOLOCK) ON V.produto_id = P.produto_id " +
                        " WHERE V.empresa_id = @empresa_id AND V.data_validade <= @data_limite " +
                        " GROUP BY P.produto_id, P.nome_produto, P.ean_principal, V.data_validade " +
                        " HAVING SUM(V.quantidade_entrada) - SUM(V.quantidade_saida) > 0 " +
                        " ORDER BY V.data_validade ASC ";
                }
                else
                {
                    // Each product has a single expiry date here, products with none are skipped,
                    // and the balance is the company's free stock.
                    command.CommandText =
                        " SELECT TOP (@limite) " +
                        "        P.nome_produto, P.ean_principal, P.data_validade, " +
                        "        SUM(E.quantidade - E.quantidade_reservada) AS saldo " +
                        " FROM produto P (NOLOCK) " +
                        "   INNER JOIN produto_estoque E (NOLOCK) ON E.produto_id = P.produto_id " +
                        "   INNER JOIN local_estoque L (NOLOCK) ON L.local_estoque_id = E.local_estoqueid " +
                        " WHERE L.empresa_id = @empresa_id AND P.inativo = 'N' AND P.produto_uso = 'N' " +
                        "   AND P.data_validade IS NOT NULL AND P.data_validade <= @data_limite " +
                        " GROUP BY P.produto_id, P.nome_produto, P.ean_principal, P.data_validade " +
                        " HAVING SUM(E.quantidade - E.quantidade_reservada) > 0 " +
                        " ORDER BY P.data_validade ASC ";
                }

                command.Parameters.Add("@limite", System.Data.SqlDbType.Int).Value = limite;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                // The limit is today's midnight plus dias: with dias 30, expiry dates up to
                // midnight thirty days ahead are included, and with 0 only dates up to today's
                // midnight are included.
                command.Parameters.Add("@data_limite", System.Data.SqlDbType.DateTime).Value = DateTime.Today.AddDays(dias);

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WhatsAppProdutoValidade item = new WhatsAppProdutoValidade();
                        item.nome_produto = reader.IsDBNull(0) ? "" : reader.GetString(0);
                        item.ean = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        // A null expiry becomes DateTime.MinValue; in the branch without lots the
                        // WHERE clause already excludes nulls.
                        item.data_validade = reader.IsDBNull(2) ? DateTime.MinValue : reader.GetDateTime(2);
                        item.saldo = reader.IsDBNull(3) ? 0m : reader.GetDecimal(3);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }
    }
}
