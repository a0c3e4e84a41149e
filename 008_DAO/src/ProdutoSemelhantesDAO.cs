/*
 * Maintains links between a product and a similar product in produto_semelhantes through a
 * SqlConnection supplied by the caller. Insert, update and delete each work on one row, and the
 * update and delete find that row by produto_semelhantes_id. The read methods share SqlPadrao,
 * which joins produto on produto2_id to bring in the similar product's name. LocalizarRegistro and
 * LocalizarRegistro2 return one model, by link key or by similar product, and getDataTable returns
 * all links of a product as a DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class ProdutoSemelhantesDAO
    {
        private SqlConnection _connection;

        /// <summary>
        /// The INNER JOIN on produto2_id drops any link whose similar product has no produto row.
        /// The readers index these four columns by ordinal, so their order must stay fixed.
        /// </summary>
        private string SqlPadrao =
            "SELECT ps.produto_semelhantes_id, " +
                       "ps.produto_id, " +
                       "ps.produto2_id , " +
                        "p.nome_produto " +
              "  FROM produto_semelhantes ps (NOLOCK)" +
              " INNER JOIN produto p ON (p.produto_id = ps.produto2_id)";



        public ProdutoSemelhantesDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Inserts one link and returns the model without changes, because the generated
        /// produto_semelhantes_id is not read back. That key must be fetched separately before
        /// AtualizarRegistro or ExcluirRegistro can target the new row.
        /// </summary>
        public POJOS.ProdutoSemelhantes InserirRegistro(POJOS.ProdutoSemelhantes model)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " INSERT INTO produto_semelhantes " +
                                                "   (produto_id , " +
                                                " produto2_id ) " +
                                                " VALUES " +
                                                "   ( @produto_id ," +
                                                "        @produto2_id ) ";

                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@produto2_id", SqlDbType.Int).Value = model.produto2_id;

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Points an existing link at a different similar product and leaves produto_id as it was.
        /// When no row has the given produto_semelhantes_id, nothing changes and no error is
        /// raised.
        /// </summary>
        public void AtualizarRegistro(POJOS.ProdutoSemelhantes model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE produto_semelhantes " +
                                              " SET produto2_id = @produto2_id WHERE produto_semelhantes_id = @produto_semelhantes_id";


                    command.Parameters.Add("@produto2_id", SqlDbType.Int).Value = model.produto2_id;
                    command.Parameters.Add("@produto_semelhantes_id", SqlDbType.Int).Value = model.produto_semelhantes_id;


                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Deletes one link by produto_semelhantes_id. Returns true when a row was removed and
        /// false when the key matched nothing.
        /// </summary>
        public Boolean ExcluirRegistro(POJOS.ProdutoSemelhantes model)
        {
            var vRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM produto_semelhantes WHERE produto_semelhantes_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.produto_semelhantes_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        vRetorno = true;
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return vRetorno;
        }
        /// <summary>
        /// Fetches a link by the key in Keys[0] and returns null when none matches. Only the first
        /// three columns are read, so nome_produto from the join is not copied into the model.
        /// </summary>
        public POJOS.ProdutoSemelhantes LocalizarRegistro(params object[] Keys)
        {
            POJOS.ProdutoSemelhantes model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE ps.produto_semelhantes_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];


                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.ProdutoSemelhantes();
                            reader.Read();
                            model.produto_semelhantes_id = reader.GetInt32(0);
                            model.produto_id = reader.GetInt32(1);
                            model.produto2_id = reader.GetInt32(2);
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Runs the same lookup filtered on produto2_id, so it finds a link in which Keys[0] is the
        /// similar product. When several links point at that product, the first row the server
        /// returns is used, and no ORDER BY decides which one that is.
        /// </summary>
        public POJOS.ProdutoSemelhantes LocalizarRegistro2(params object[] Keys)
        {
            POJOS.ProdutoSemelhantes model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE ps.produto2_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];


                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.ProdutoSemelhantes();
                            reader.Read();
                            model.produto_semelhantes_id = reader.GetInt32(0);
                            model.produto_id = reader.GetInt32(1);
                            model.produto2_id = reader.GetInt32(2);
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Returns all links of IdProduto, including nome_produto, as a filled DataTable.
        /// SqlDataAdapter.Fill opens the connection if it is closed and closes it again afterwards,
        /// so unlike the reader-based methods this one also works on a closed connection.
        /// </summary>
        public DataTable getDataTable(Int32 IdProduto)
        {

            using (SqlCommand command = _connection.CreateCommand())

            {
                command.CommandType = CommandType.Text;
                command.CommandText = SqlPadrao + " WHERE ps.produto_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }
        }

    }
}
