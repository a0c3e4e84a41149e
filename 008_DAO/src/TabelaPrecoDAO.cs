/*
 * Looks up a price table by id, optionally requiring that a given product is linked to it, and
 * maps the row to TabelaPreco. Both public methods go through Localizar, which binds
 * @tabela_preco_id and @produto_id for whichever query it receives.
 */
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Price tables (tabela_preco): a percentage added to the sale price, for all products or for
    /// the products linked in produto_tabela_preco.
    /// </summary>
    public class TabelaPrecoDAO
    {
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT TP.tabela_preco_id, TP.nome, TP.percentual FROM tabela_preco TP (NOLOCK) ";

        public TabelaPrecoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public TabelaPreco LocalizarRegistro(int IdTabelaPreco)
        {
            // Passes 0 as the product id. This SQL does not reference @produto_id, so that binding
            // has no effect here.
            return Localizar(sSqlPadrao + " WHERE TP.tabela_preco_id = @tabela_preco_id", IdTabelaPreco, 0);
        }

        /// <summary>
        /// The table only when the product is linked to it.
        /// </summary>
        public TabelaPreco TabelaPreco(int IdProduto, int IdTabelaPreco)
        {
            // Returns null when the table exists but the product has no row linking it in
            // produto_tabela_preco.
            return Localizar(sSqlPadrao + " INNER JOIN produto_tabela_preco P (NOLOCK) ON (P.tabela_preco_id = TP.tabela_preco_id) " +
                             " WHERE TP.tabela_preco_id = @tabela_preco_id AND P.produto_id = @produto_id", IdTabelaPreco, IdProduto);
        }

        private TabelaPreco Localizar(string Sql, int IdTabelaPreco, int IdProduto)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                cmd.Parameters.Add("@tabela_preco_id", SqlDbType.Int).Value = IdTabelaPreco;
                cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;
                    // Only the first matching row is read. A NULL name becomes "" and a NULL
                    // percentual becomes 0.
                    return new TabelaPreco
                    {
                        tabela_preco_id = reader.GetInt32(0),
                        nome = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                        percentual = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0
                    };
                }
            }
        }
    }
}
