/*
 * Reads one guide row (id, name, commission) from the guia table by its id, over a connection
 * supplied by the caller.
 */
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class GuiaDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT with the NOLOCK hint, so reads do not wait on locks held by other
        /// transactions. Each method appends its own WHERE clause.
        /// </summary>
        private string sSqlPadrao = "SELECT guia_id, nome, comissao FROM guia (NOLOCK) ";

        public GuiaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public Guia LocalizarRegistro(int IdGuia)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSqlPadrao + " WHERE guia_id = @guia_id";
                cmd.Parameters.Add("@guia_id", SqlDbType.Int).Value = IdGuia;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;
                    // A NULL name becomes an empty string and a NULL comissao becomes 0, so
                    // callers never receive DBNull. A missing row has already returned null.
                    return new Guia
                    {
                        guia_id = reader.GetInt32(0),
                        nome = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                        comissao = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0
                    };
                }
            }
        }
    }
}
