/*
 * Reads and writes rows of the produto_ean table, which link a produto_id to EAN codes with a
 * description, over a SqlConnection the caller supplies. Each instance method builds a fresh
 * SqlCommand on that shared connection and never opens it, so it must already be open. Write
 * methods attach the SqlTransaction only when one is passed. Lookups reuse the SqlPadrao column
 * list and read its columns by position. The static LocalizaEan opens its own connection and tries
 * a 14-digit zero-padded code before a '#'-prefixed one.
 */
using DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class ProdutoEanDao
    {

        private SqlConnection _connection;
        /// <summary>
        /// Shared SELECT prefix. Callers append a WHERE clause directly, which works because the
        /// text ends with a space. NOLOCK reads without taking shared locks, so rows from
        /// uncommitted transactions can be seen. Readers that use it index positions 0
        /// produto_ean_id, 1 produto_id, 2 ean and 3 descricao.
        /// </summary>
        private static string SqlPadrao = "SELECT produto_ean_id, " +
                                                "        produto_id,             ean,                    descricao " +
                                                "          FROM produto_ean (NOLOCK) ";

        /// <summary>
        /// Stores the connection as given; nothing here opens or disposes it.
        /// </summary>
        public ProdutoEanDao(SqlConnection connection)
        {
            _connection = connection;
        }

        public ProdutoEan InserirRegistro(ProdutoEan model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    // When SetarConexao is "1", produto_ean_id is left out of the column list, so
                    // the table must supply that value itself. The returned model keeps whatever
                    // id it already had.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.CommandText = " INSERT INTO produto_ean " +
                                              "    (produto_id,      ean,     descricao) " +
                                              "VALUES " +
                                              "    (@produto_id,   @ean,   @descricao) ";

                    }
                    else
                    {
                        command.CommandText = " INSERT INTO produto_ean " +
                                              "    (produto_ean_id,      produto_id,     ean,     descricao) " +
                                              "VALUES " +
                                              "    (@produto_ean_id,   @produto_id,   @ean,   @descricao) ";
                    }


                    // Mirrors the branch above, so @produto_ean_id exists only when the command
                    // text references it.
                    if (ConexaoSql.SetarConexao != "1")
                        command.Parameters.Add("@produto_ean_id", System.Data.SqlDbType.Int).Value = model.produto_ean_id;

                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@ean", System.Data.SqlDbType.NVarChar).Value = model.ean;
                    command.Parameters.Add("@descricao", System.Data.SqlDbType.NVarChar).Value = model.descricao;

                    // With a null Tran the command runs on the connection alone.
                    if (Tran != null) command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }

                return model;
            }
            catch (Exception ex)
            {
                // Passes a message naming the method and the error text to
                // MsgErroException.GeraMsgException before rethrowing.
                MsgErroException.GeraMsgException("Metodo : ProdutoEanDao.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Deletes every produto_ean row, with no filter and no transaction. Returns true only if
        /// at least one row was removed, so an already empty table gives false.
        /// </summary>
        public Boolean LimparLocalDB()
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = "DELETE FROM produto_ean ";

                    if (command.ExecuteNonQuery() > 0) retorno = true;
                }

                return retorno;

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Overwrites produto_id, ean and descricao on the row whose produto_ean_id matches the
        /// model. An id with no row updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(ProdutoEan model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "UPDATE produto_ean " +
                                          " SET " +
                                          "            produto_id = @produto_id, " +
                                          " ean = @ean   " +
                                          ",               descricao = @descricao " +
                                          "  WHERE produto_ean_id = @produto_ean_id ";

                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@ean", System.Data.SqlDbType.NVarChar).Value = model.ean;
                    command.Parameters.Add("@descricao", System.Data.SqlDbType.NVarChar).Value = model.descricao;
                    command.Parameters.Add("@produto_ean_id", System.Data.SqlDbType.Int).Value = model.produto_ean_id;

                    if (Tran != null) command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }


        /// <summary>
        /// Renames a code in place: every row whose ean equals EanAtual gets EanNovo, whatever
        /// product it belongs to. When nothing matches, the table is left unchanged without an
        /// error.
        /// </summary>
        public void AtualizarNovoEan(string EanAtual, string EanNovo, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "UPDATE produto_ean " +
                                          " SET " +
                                          " ean = @ean_novo   " +
                                          "  WHERE ean = @ean ";




                    command.Parameters.Add("@ean_novo", System.Data.SqlDbType.NVarChar).Value = EanNovo;
                    command.Parameters.Add("@ean", System.Data.SqlDbType.NVarChar).Value = EanAtual;

                    if (Tran != null) command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }


        /// <summary>
        /// count(*) always yields one row, so the HasRows check passes even on an empty table and
        /// the result is then 0.
        /// </summary>
        public int retornaTotalRegistros()
        {
            string cSQL = " SELECT " +
                               "  count(*) AS tREG " +
                               "FROM produto_ean (NOLOCK)";

            int Registros = 0;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = cSQL;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();

                            Registros = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                        }
                    }


                }

                return Registros;

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Deletes by produto_ean_id only, with no transaction attached. Returns true when a row
        /// was removed.
        /// </summary>
        public bool ExcluirRegistro(ProdutoEan model)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = "DELETE FROM produto_ean WHERE produto_ean_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.produto_ean_id;
                    if (command.ExecuteNonQuery() > 0) retorno = true;
                }

                return retorno;

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// The id arrives as a string but is bound to an Int parameter, so it has to be integer
        /// text for the command to run. Returns null when nothing matches; otherwise only the first
        /// row is mapped.
        /// </summary>
        public ProdutoEan LocalizarRegistroID(string id, SqlTransaction Tran)
        {
            ProdutoEan retorno = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    if (Tran != null) command.Transaction = Tran;

                    command.CommandText = SqlPadrao + "  WHERE produto_ean_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = id;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            retorno = new ProdutoEan();

                            dr.Read();

                            retorno.produto_ean_id = dr.GetInt32(0);
                            retorno.produto_id = dr.GetInt32(1);
                            // GetString throws if ean or descricao is NULL in the row.
                            retorno.ean = dr.GetString(2);
                            retorno.descricao = dr.GetString(3);

                        }
                    }
                }

                return retorno;

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Same lookup keyed by the ean text. If several rows share that code, only the first row
        /// the reader returns is mapped.
        /// </summary>
        public ProdutoEan LocalizarRegistro(string EAN, SqlTransaction Tran)
        {
            ProdutoEan retorno = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    if (Tran != null) command.Transaction = Tran;

                    command.CommandText = SqlPadrao + "  WHERE EAN=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = EAN;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            retorno = new ProdutoEan();

                            dr.Read();

                            retorno.produto_ean_id = dr.GetInt32(0);
                            retorno.produto_id = dr.GetInt32(1);
                            retorno.ean = dr.GetString(2);
                            retorno.descricao = dr.GetString(3);

                        }
                    }
                }

                return retorno;

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Returns the product's codes as a DataTable. Any ean whose first character is '#' is
        /// excluded, which is the prefix LocalizaEan searches with in its second attempt.
        /// </summary>
        public DataTable getDataTable(int IdProduto)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = SqlPadrao + " WHERE produto_id=@Id AND SUBSTRING(ean , 1 ,1 ) NOT IN('#')";
                command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdProduto;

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


        /// <summary>
        /// cWHERE is appended verbatim after SqlPadrao, so it must carry its own WHERE keyword. An
        /// empty string and null both leave the query unfiltered, because concatenating null adds
        /// nothing. As an iterator, nothing runs until enumeration starts. The command and reader
        /// stay open until enumeration ends or the enumerator is disposed, so the connection cannot
        /// open another reader meanwhile unless multiple active result sets are enabled.
        /// </summary>
        public IEnumerable<ProdutoEan> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                if (cWHERE == "")
                {
                    command.CommandText = SqlPadrao;
                }
                else
                    command.CommandText = SqlPadrao + cWHERE;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ProdutoEan
                        {
                            produto_ean_id = reader.GetInt32(0),
                            produto_id = reader.GetInt32(1),
                            ean = reader.GetString(2),
                            descricao = reader.GetString(3)
                        };
                    }
                }

            }
        }

        /// <summary>
        /// Runs the caller's whole SQL text as given. It must return the four columns in SqlPadrao
        /// order with no NULLs, since they are read by index with typed getters.
        /// </summary>
        public IEnumerable<ProdutoEan> TodosRegistros_LocalDB(string sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ProdutoEan
                        {
                            produto_ean_id = reader.GetInt32(0),
                            produto_id = reader.GetInt32(1),
                            ean = reader.GetString(2),
                            descricao = reader.GetString(3)
                        };
                    }
                }

            }
        }

        /// <summary>
        /// Zero-pads a number with the standard "D" format: getCodigo(7891234, 14) gives
        /// "00000007891234". Numbers already longer than iQtde digits are not cut, and a negative
        /// value keeps its minus sign ahead of the padding.
        /// </summary>
        public static string getCodigo(long iCodigo, int iQtde)
        {
            string cZeros = "D" + iQtde.ToString();

            return iCodigo.ToString(cZeros);
        }

        /// <summary>
        /// Resolves a code to a produto_id and returns 0 when neither form is found. It opens and
        /// disposes its own connection rather than using an instance one, which lets it be static.
        /// </summary>
        public static int LocalizaEan(string Ean)
        {
            int IdProduto = 0;
            string Codigo = "";

            try
            {
                using (SqlConnection _connection = new ConexaoSql().Open())
                {

                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        // A second command is prepared up front for the '#' fallback query.
                        using (SqlCommand command1 = _connection.CreateCommand())
                        {
                            command.CommandType = System.Data.CommandType.Text;
                            command.CommandText = SqlPadrao + "  WHERE ean = @Id";
                            // long.Parse throws on non-digit text, and the exception propagates to
                            // the caller. For example, "7891234" is searched as "00000007891234".
                            Codigo = ProdutoEanDao.getCodigo((long.Parse(Ean)), 14);
                            command.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = Codigo;
                            using (SqlDataReader dr = command.ExecuteReader())
                            {
                                if (dr.HasRows)
                                {
                                    dr.Read();
                                    // Column 1 of SqlPadrao is produto_id.
                                    IdProduto = dr.GetInt32(1);
                                }
                                else
                                {
                                    // The first reader must be closed before the second command
                                    // executes on the same connection. Without multiple active
                                    // result sets, a connection allows only one open reader.
                                    dr.Close();
                                    command1.CommandType = System.Data.CommandType.Text;
                                    command1.CommandText = SqlPadrao + "  WHERE ean = @Id";
                                    // The fallback uses the raw input with a '#' prefix, not the
                                    // padded form, so "7891234" becomes "#7891234".
                                    Codigo = "#" + Ean;
                                    command1.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = Codigo;
                                    using (SqlDataReader dr1 = command1.ExecuteReader())
                                    {
                                        if (dr1.HasRows)
                                        {
                                            dr1.Read();
                                            IdProduto = dr1.GetInt32(1);
                                        }
                                    }

                                }
                            }

                        }
                    }




                }

                return IdProduto;
            }
            catch (Exception ex)
            {
                IdProduto = 0;
                throw ex;
            }
        }
    }
}
