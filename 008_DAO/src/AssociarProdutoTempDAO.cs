/*
 * Stores and reads rows of the associar_produto_temp table, each linking an NF-e key and a
 * reference string to a product id, through a SqlConnection handed in by the caller. The class
 * never opens or closes that connection, so it must already be open before any method runs.
 * Inserting writes the new identity back into the model, updating matches rows by that identity,
 * and deleting and lookup match by chave_nfe and produto_id_referencia. Both read paths share
 * sSqlPadrao and map its columns by position.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace DAO
{
    public class AssociarProdutoTempDAO : IDao<AssociarProdutoTemp>, IDisposable
    {
        /// <summary>
        /// Owned by the caller: Dispose leaves it untouched, so closing it stays the caller's job.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Column order here fixes the reader indexes 0 to 3 used below. The inner join means a row
        /// whose produto_id has no matching produto row is never returned by either read method.
        /// </summary>
        private string sSqlPadrao =
            "SELECT associar_produto_temp_id, chave_nfe, produto_id_referencia, associar_produto_temp.produto_id " +
           "  FROM associar_produto_temp  (NOLOCK) " +
           " INNER JOIN produto (NOLOCK) on(associar_produto_temp.produto_id = produto.produto_id) ";

        public AssociarProdutoTempDAO(SqlConnection connection)
        {

            _connection = connection;
        }

        public AssociarProdutoTemp InserirRegistro(AssociarProdutoTemp model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText =
                        "INSERT INTO associar_produto_temp(chave_nfe, produto_id_referencia , produto_id) " +
                        " VALUES( @chave_nfe, @produto_id_referencia , @produto_id) SET @id = SCOPE_IDENTITY()";

                    comm.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = model.chave_nfe;
                    comm.Parameters.Add("@produto_id_referencia", SqlDbType.NVarChar).Value = model.produto_id_referencia;
                    comm.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    // Output parameter receiving SCOPE_IDENTITY(), the identity generated by this
                    // INSERT in the same scope, so identities from inserts done by triggers do not
                    // leak in.
                    comm.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    comm.ExecuteNonQuery();

                    // Example: if the new row gets identity 57, the same model instance comes back
                    // with associar_produto_temp_id set to 57.
                    model.associar_produto_temp_id = Convert.ToInt32(comm.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                // Reports the method name and message through GeraMsgException before rethrowing,
                // so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : AssociarProdutoTempDAO.InserirRegistro\n Erro :" + e.Message);
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Matches only by associar_produto_temp_id, so the model must carry the id from
        /// InserirRegistro or a lookup; if no row matches, nothing is reported.
        /// </summary>
        public void AtualizarRegistro(AssociarProdutoTemp model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText =
                        " UPDATE associar_produto_temp  " +
                        "    SET chave_nfe = @chave_nfe, " +
                        "          produto_id_referencia = @produto_id_referencia , " +
                        "          produto_id=@produto_id " +
                        "WHERE associar_produto_temp_id = @associar_produto_temp_id";

                    comm.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = model.chave_nfe;
                    comm.Parameters.Add("@produto_id_referencia", SqlDbType.NVarChar).Value = model.produto_id_referencia;
                    comm.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    comm.Parameters.Add("@associar_produto_temp_id", SqlDbType.Int).Value = model.associar_produto_temp_id;

                    comm.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : AssociarProdutoTempDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Removes every row matching all three values and returns true when at least one was
        /// removed, false when none matched; unlike insert and update, errors are rethrown without
        /// calling GeraMsgException.
        /// </summary>
        public bool ExcluirRegistro(AssociarProdutoTemp model)
        {
            bool lRetorno = false;
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = "DELETE FROM associar_produto_temp " +
                                       " WHERE chave_nfe=@chave_nfe " +
                                       " AND produto_id_referencia = @produto_id_referencia" +
                                       " AND produto_id = @produto_id ";
                    comm.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = model.chave_nfe;
                    comm.Parameters.Add("@produto_id_referencia", SqlDbType.NVarChar).Value = model.produto_id_referencia;
                    comm.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;

                    if (comm.ExecuteNonQuery() > 0)
                    {
                        lRetorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return lRetorno;
        }

        /// <summary>
        /// Keys[0] is the NF-e key and Keys[1] the reference; passing fewer than two keys throws
        /// before the query runs.
        /// </summary>
        public AssociarProdutoTemp LocalizarRegistro(params object[] Keys)
        {
            AssociarProdutoTemp associarProdutoTemp = null;
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = sSqlPadrao + " WHERE chave_nfe=@chave_nfe " +
                                                    "  AND produto_id_referencia = @produto_id_referencia";
                    comm.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = Keys[0];
                    comm.Parameters.Add("@produto_id_referencia", SqlDbType.NVarChar).Value = Keys[1];

                    using (var reader = comm.ExecuteReader())
                    {
                        // Null is returned when nothing matches; when several rows match, only the
                        // first one read is mapped, and without ORDER BY which one that is is not
                        // fixed.
                        if (reader.HasRows)
                        {
                            associarProdutoTemp = new AssociarProdutoTemp();

                            reader.Read();

                            associarProdutoTemp.associar_produto_temp_id = reader.GetInt32(0);
                            // GetString and GetInt32 throw if the column holds a database NULL.
                            associarProdutoTemp.chave_nfe = reader.GetString(1);
                            associarProdutoTemp.produto_id_referencia = reader.GetString(2);
                            associarProdutoTemp.produto_id = reader.GetInt32(3);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return associarProdutoTemp;
        }

        /// <summary>
        /// Being an iterator, the query runs only when enumeration starts and the connection must
        /// stay open until it ends; stopping early disposes the reader and command through the
        /// using blocks.
        /// </summary>
        public IEnumerable<AssociarProdutoTemp> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended as raw SQL, so it needs its own leading space and WHERE
                // keyword. A null value takes the else branch, where concatenating null leaves
                // sSqlPadrao unchanged, so it also returns every row.
                if (cWHERE == "")
                {
                    command.CommandText =
                        sSqlPadrao;
                }
                else
                {
                    command.CommandText =
                        sSqlPadrao + cWHERE;
                }
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row becomes a new object only when the consumer asks for the next
                        // item.
                        yield return new AssociarProdutoTemp
                        {
                            associar_produto_temp_id = reader.GetInt32(0),
                            chave_nfe = reader.GetString(1),
                            produto_id_referencia = reader.GetString(2),
                            produto_id = reader.GetInt32(3)
                        };
                    }
                }
            }
        }
    }
}
