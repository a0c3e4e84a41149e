/*
 * Links a price family to a product over one SQL Server connection that the caller supplies. Reads
 * use the shared sSqlPadrao SELECT, which joins familia_preco_produto to produto so that each
 * result also carries the product name and main EAN. The readers map result columns by position
 * into POJOS.FamiliaPrecoProduto. Writes are parameterised UPDATE and DELETE statements.
 * InserirRegistro adds no link row: it calls AtualizarRegistroProduto, which writes the family id
 * onto the produto row. The connection must already be open, and nothing here opens or closes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class FamiliaPrecoProdutoDAO : IDao<POJOS.FamiliaPrecoProduto>
    {
        /// <summary>
        /// Every command is created from this connection. It must be open before any call, and
        /// Dispose leaves it alone, so whoever created it closes it.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// The column order is what every reader below relies on: ordinals 0 to 4 are the link id,
        /// family id, product id, product name and main EAN. NOLOCK lets these reads go ahead
        /// without waiting on locks, so they may see uncommitted rows. The text ends with a space
        /// so that a filter can be appended directly.
        /// </summary>
        private String sSqlPadrao = " SELECT fp.familia_preco_produto_id " +
                                    " ,   fp.familia_preco_id " +
                                    " ,   fp.produto_id " +
                                    " ,   p.nome_produto " +
                                    " ,   p.ean_principal " +
                                    "  FROM familia_preco_produto fp (NOLOCK) " +
                                    "  INNER JOIN produto p (NOLOCK) ON (p.produto_id = fp.produto_id) ";

        public FamiliaPrecoProdutoDAO(SqlConnection connection)
        {

            this._connection = connection;
        }


        /// <summary>
        /// Returns the same model instance and leaves familia_preco_produto_id unset. Its only
        /// database effect is the UPDATE on produto. A failure goes through
        /// MsgErroException.GeraMsgException both in the inner method and here before it is
        /// rethrown.
        /// </summary>
        public POJOS.FamiliaPrecoProduto InserirRegistro(POJOS.FamiliaPrecoProduto model)
        {
            try
            {
                AtualizarRegistroProduto(model);
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : FamiliaPrecoProdutoDAO.InsereRegistro" + "\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Assigns the family to a product by writing familia_preco_id into produto where
        /// produto_id matches. If no product has that id, zero rows change and nothing reports it.
        /// </summary>
        public void AtualizarRegistroProduto(POJOS.FamiliaPrecoProduto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE produto " +
                                          "  SET familia_preco_id = @familia_preco_id  " +
                                          "  WHERE  produto_id  = @produto_id ";

                    command.Parameters.Add("@familia_preco_id", SqlDbType.Int).Value = model.familia_preco_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : FamiliaPrecoProdutoDAO.InsereRegistro" + "\n Erro :" + ex.Message);
                throw ex;
            }
            
        }

        /// <summary>
        /// Rewrites both foreign keys of the one link row matched by familia_preco_produto_id. The
        /// affected-row count is discarded, so an unknown id returns without any error.
        /// </summary>
        public void AtualizarRegistro(POJOS.FamiliaPrecoProduto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE familia_preco_produto " +
                                          "  SET familia_preco_id = @familia_preco_id , " +
                                          "   produto_id = @produto_id " +
                                          "   WHERE familia_preco_produto_id = @familia_preco_produto_id";

                    command.Parameters.Add("@familia_preco_id", SqlDbType.Int).Value = model.familia_preco_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@familia_preco_produto_id", SqlDbType.Int).Value = model.familia_preco_produto_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : FamiliaPrecoProdutoDAO.InsereRegistro" + "\n Erro :" + ex.Message);
                throw ex;
            }
           
        }

        /// <summary>
        /// Returns true only when at least one row was deleted, so false means no row had that id.
        /// A database error propagates as an exception rather than returning false.
        /// </summary>
        public bool ExcluirRegistro(POJOS.FamiliaPrecoProduto model)
        {
            bool blRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM familia_preco_produto  WHERE familia_preco_produto_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.familia_preco_produto_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        blRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return blRetorno;
        }

        /// <summary>
        /// Only Keys[0] is used, as the link id, and an empty Keys array throws
        /// IndexOutOfRangeException. Returns null when no row matches; otherwise it maps just the
        /// first row. GetString throws if the name or EAN is NULL.
        /// </summary>
        public POJOS.FamiliaPrecoProduto LocalizarRegistro(params object[] Keys)
        {
            POJOS.FamiliaPrecoProduto vDados = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE familia_preco_produto_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            vDados = new POJOS.FamiliaPrecoProduto();

                            reader.Read();
                            
                            vDados.familia_preco_produto_id = reader.GetInt32(0);
                            vDados.familia_preco_id = reader.GetInt32(1);
                            vDados.produto_id = reader.GetInt32(2);
                            vDados.NomeProduto = reader.GetString(3);
                            vDados.EanPrincipal = reader.GetString(4);                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vDados;
        }

        /// <summary>
        /// Runs the given SQL text exactly as passed and buffers the whole result into a new
        /// DataTable through SqlDataAdapter.Fill.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter sda = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    sda.Fill(dt);

                    return dt;

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// This is an iterator, so no SQL runs until the caller starts enumerating. The command and
        /// reader stay open until enumeration finishes or the enumerator is disposed. For that
        /// whole time the connection must stay open and have no other active reader.
        /// </summary>
        public IEnumerable<POJOS.FamiliaPrecoProduto> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // cWHERE is appended exactly as written; for example, " WHERE fp.familia_preco_id
                // = 3" gives the base SELECT followed by that filter. A null cWHERE takes the else
                // branch, where concatenating null leaves only the base SELECT.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }


                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {


                        yield return new POJOS.FamiliaPrecoProduto()
                        {
                            familia_preco_produto_id = reader.GetInt32(0),
                            familia_preco_id = reader.GetInt32(1),
                            produto_id = reader.GetInt32(2),
                            NomeProduto = reader.GetString(3),
                            EanPrincipal = reader.GetString(4),
                            

                        };
                    }
                }
            }
        }

    
        /// <summary>
        /// There is nothing to release here: each command is disposed within its own call, and the
        /// shared connection is not closed.
        /// </summary>
        public void Dispose()
        {
        }
}
}
