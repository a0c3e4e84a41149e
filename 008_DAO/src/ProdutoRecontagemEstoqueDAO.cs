using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace DAO
{
    public class ProdutoRecontagemEstoqueDAO
    {
        /// <summary>
        /// Set by the constructor and used as is, so it must already be open whenever a method here
        /// executes a command.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao =

                "SELECT produto_recontagem_estoque_id , " +
                "   produto_id, local_estoque_id , " +
                " quantidade_anterior , quantidade_atual," +
                "preco_custo, data_cadastro, " +
                "  usuario_cadastro_id " +
                "     FROM produto_recontagem_estoque (NOLOCK)";

        public ProdutoRecontagemEstoqueDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Inserts one recount and returns the same model instance with
        /// produto_recontagem_estoque_id set from the new row. The key and data_cadastro are not in
        /// the column list, so the table supplies them. Pass Tran when the connection has a pending
        /// transaction, because ADO.NET refuses to run a command on such a connection unless that
        /// transaction is assigned to it.
        /// </summary>
        public POJOS.ProdutoRecontagemEstoque InserirRegistro(POJOS.ProdutoRecontagemEstoque model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY in the same batch returns the identity of the row this INSERT
                    // created, not one made by a trigger in another scope, and hands it back
                    // through the @id output parameter.
                    command.CommandText = "INSERT INTO produto_recontagem_estoque" +
                                        "(produto_id, local_estoque_id , " +
                                        " quantidade_anterior , quantidade_atual," +
                                        "preco_custo, " +
                                        " usuario_cadastro_id)" +
                                        " VALUES" +
                                        "(@produto_id, @local_estoque_id , " +
                                        " @quantidade_anterior , @quantidade_atual," +
                                        " @preco_custo, " +
                                        " @usuario_cadastro_id" +
                                        " ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@quantidade_anterior", SqlDbType.Decimal).Value = model.quantidade_anterior;
                    command.Parameters.Add("@quantidade_atual", SqlDbType.Decimal).Value = model.quantidade_atual;
                    command.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 makes @id an Int32 parameter, and the server's output
                    // value replaces that 0 once the command has run.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                    // Output parameters are filled only after ExecuteNonQuery completes, so this
                    // read must stay after that call.
                    model.produto_recontagem_estoque_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }

            }
            catch (Exception ex)
            {
                // The failure text goes to MsgErroException.GeraMsgException and the exception is
                // then rethrown, so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : AcompanhamentoDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Deletes by produto_recontagem_estoque_id alone and ignores the other model fields.
        /// Returns true when at least one row was removed and false when the key matched nothing.
        /// It takes no transaction, so it cannot run while the connection has a pending one.
        /// </summary>
        public Boolean ExcluirRegistro(POJOS.ProdutoRecontagemEstoque model)
        {
            var vRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM produto_recontagem_estoque " +
                        " WHERE produto_recontagem_estoque_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.produto_recontagem_estoque_id;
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
        /// Lists the recounts of one product at one stock location made on the calendar day of
        /// DataInicial. Both sides are cast to date, so a recount at any hour of that day matches.
        /// Only produto_id, quantidade_atual, preco_custo and data_cadastro are filled, and other
        /// fields keep their defaults. The reader keeps the connection busy until enumeration ends
        /// or the enumerator is disposed.
        /// </summary>
        public IEnumerable<POJOS.ProdutoRecontagemEstoque> ListarRecontagem(int local_estoqueid, int idProduto, DateTime DataInicial)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT a.produto_id, quantidade_atual , a.preco_custo, a.data_cadastro " +
                                      "from produto_recontagem_estoque (nolock)  a" +
                                       " WHERE CAST(a.data_cadastro AS date) = cast(@DataInicial  as date) " +
                                       "and  a.local_estoque_id=@IdLocalEstoque and a.produto_id=@IdProduto";

                command.Parameters.Add("@IdLocalEstoque", SqlDbType.Int).Value = local_estoqueid;
                command.Parameters.Add("@idProduto", SqlDbType.Int).Value = idProduto;
                command.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = DataInicial;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL quantity or cost becomes 0 and a NULL date becomes null, so a
                        // zero here can come from either a stored zero or a missing value.
                        yield return new POJOS.ProdutoRecontagemEstoque
                        {
                            produto_id = reader.GetInt32(0),
                            quantidade_atual = (!reader.IsDBNull(1) ? reader.GetDecimal(1) : 0),
                            preco_custo = (!reader.IsDBNull(2) ? reader.GetDecimal(2) : 0),
                            data_cadastro = (!reader.IsDBNull(3) ? (DateTime?)reader.GetDateTime(3) : null)
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Summarises every recount made on the calendar day of DataMovimento at any stock location
        /// that belongs to empresa_id, which is reached through the join to local_estoque. The
        /// grouping includes the full data_cadastro timestamp, so only rows with identical
        /// timestamps merge. Two rows at the same instant with quantities 3 and 5 and costs 10 and
        /// 12 give one row of 8 and 11, while the same rows one second apart stay as two rows.
        /// </summary>
        public IEnumerable<POJOS.ProdutoRecontagemEstoque> ListarRecontagemPeriodo(int empresa_id, DateTime DataMovimento)
        {
            var Sql = "SELECT a.produto_id, sum(a.quantidade_atual), avg(a.preco_custo), a.data_cadastro, b.local_estoque_id" +
                                      " from produto_recontagem_estoque (nolock)  a"+
                                      "  INNER JOIN local_estoque b ON a.local_estoque_id = b.local_estoque_id  "  +
                                       " WHERE b.empresa_id=@empresa_id and cast(a.data_cadastro as date)=cast(@DataMovimento as date)" +
                                       " group by a.produto_id, a.data_cadastro, b.local_estoque_id  " ;
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;
                command.Parameters.Add("@DataMovimento", SqlDbType.DateTime).Value = DataMovimento;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Positions follow the SELECT: 1 is the summed quantity and 2 is the
                        // averaged cost, and either becomes 0 when NULL.
                        yield return new POJOS.ProdutoRecontagemEstoque
                        {
                            produto_id = reader.GetInt32(0),
                            quantidade_atual = (!reader.IsDBNull(1) ? reader.GetDecimal(1) : 0),
                            preco_custo = (!reader.IsDBNull(2) ? reader.GetDecimal(2) : 0),
                            data_cadastro = (!reader.IsDBNull(3) ? (DateTime?)reader.GetDateTime(3) : null),
                            local_estoque_id = (!reader.IsDBNull(4) ? reader.GetInt32(4) : 0),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Looks up one recount by the key in Keys[0]. Further keys are ignored, and an empty array
        /// throws IndexOutOfRangeException. Returns null when no row matches. Otherwise the first
        /// row fills the key, the product, the location and both quantities, and leaves preco_custo
        /// and data_cadastro at their defaults.
        /// </summary>
        public POJOS.ProdutoRecontagemEstoque LocalizarRegistro(params object[] Keys)
        {
            POJOS.ProdutoRecontagemEstoque model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE produto_recontagem_estoque_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];


                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.ProdutoRecontagemEstoque();
                            // HasRows only reports that a row exists, so Read must move onto that
                            // row before any Get call.
                            reader.Read();
                            model.produto_recontagem_estoque_id = reader.GetInt32(0);
                            model.produto_id = reader.GetInt32(1);
                            model.local_estoque_id = reader.GetInt32(2);
                            model.quantidade_anterior = reader.GetDecimal(3);
                            model.quantidade_atual = reader.GetDecimal(4);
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
        /// Returns every row of sSqlPadrao, or only the rows matching cWHERE when it is given.
        /// cWHERE is appended verbatim, so it must begin with a space and include the WHERE
        /// keyword, as in " WHERE produto_id=5". A null cWHERE fails the empty test but adds
        /// nothing when concatenated, so it gives the same unfiltered query.
        /// </summary>
        public IEnumerable<POJOS.ProdutoRecontagemEstoque> TodosRegistros(String cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only preco_custo is checked for NULL, so a NULL in ordinals 0 to 4 makes
                        // its Get call throw when that row is read.
                        yield return new POJOS.ProdutoRecontagemEstoque
                        {
                            produto_recontagem_estoque_id = reader.GetInt32(0),
                            produto_id = reader.GetInt32(1),
                            local_estoque_id = reader.GetInt32(2),
                            quantidade_anterior = reader.GetDecimal(3),
                            quantidade_atual = reader.GetDecimal(4),
                            preco_custo = (!reader.IsDBNull(5) ? reader.GetDecimal(5) : 0)
                        };
                    }
                }
            }
        }
    }
}
