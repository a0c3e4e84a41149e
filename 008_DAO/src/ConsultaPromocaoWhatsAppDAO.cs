/*
 * Lists the products on promotion today for the company, with the normal sale price and the
 * promotional price, ordered by name. A promotion counts when today lies between its start and end
 * dates and its flag for today's weekday is 'S'.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Promoções vigentes hoje para o agente WhatsApp.
    /// </summary>
    public class ConsultaPromocaoWhatsAppDAO
    {
        private SqlConnection _connection;

        public ConsultaPromocaoWhatsAppDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        // Coluna do dia da semana na tabela promocao (domingo ... sabado).
        private static readonly string[] COLUNA_DIA = { "domingo", "segunda", "terca", "quarta", "quinta", "sexta", "sabado" };

        public List<WhatsAppProdutoPromocao> PromocoesDoDia(int empresaId)
        {
            List<WhatsAppProdutoPromocao> lista = new List<WhatsAppProdutoPromocao>();
            // Read once, so the weekday column and the @hoje parameter always refer to the same
            // day.
            DateTime hoje = DateTime.Today;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 30;
                // The weekday column is taken from COLUNA_DIA by DayOfWeek, which starts at Sunday
                // = 0: a Wednesday gives index 3, "quarta". Only fixed names from the array enter
                // the SQL text. The cost row is joined for the same company and supplies
                // preco_venda.
                command.CommandText =
                    " SELECT PR.nome_produto, PC.preco_venda, PP.preco_promocao " +
                    " FROM produtos_promocao PP (NOLOCK) " +
                    "   INNER JOIN promocao P (NOLOCK) ON P.promocao_id = PP.promocao_id " +
                    "   INNER JOIN produto PR (NOLOCK) ON PR.produto_id = PP.produto_id " +
                    "   INNER JOIN produto_custo PC (NOLOCK) ON PC.produto_id = PP.produto_id " +
                    " WHERE P.empresa_id = @empresa_id AND PC.empresa_id = @empresa_id " +
                    "   AND @hoje BETWEEN P.data_inicial AND P.data_final " +
                    "   AND P." + COLUNA_DIA[(int)hoje.DayOfWeek] + " = 'S' " +
                    " ORDER BY PR.nome_produto ";
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                command.Parameters.Add("@hoje", System.Data.SqlDbType.DateTime).Value = hoje;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        lista.Add(new WhatsAppProdutoPromocao
                        {
                            nome_produto = reader.IsDBNull(0) ? "" : reader.GetString(0),
                            preco_venda = reader.IsDBNull(1) ? 0m : reader.GetDecimal(1),
                            preco_promocao = reader.IsDBNull(2) ? 0m : reader.GetDecimal(2)
                        });
                    }
                }
            }
            return lista;
        }
    }
}
