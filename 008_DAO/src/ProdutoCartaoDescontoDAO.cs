/*
 * Data access for produto_cartao_desconto rows, each giving a produto_id a quantidade_maxima and a
 * percentual_desconto, over a caller-supplied SqlConnection. Insert and update can run inside the
 * caller's SqlTransaction, and the insert returns the model with its new identity. Reads use
 * SqlPadrao, mapped by column position, and look rows up by discount id, by product id or with a
 * caller-supplied filter. Exceptions are caught only to be rethrown.
 */
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Collections.Generic;
using POJOS;
using System;

namespace DAO
{
    public class ProdutoCartaoDescontoDAO
    {
        /// <summary>
        /// Every command runs on this connection in whatever state the caller left it. The class
        /// never opens or closes it.
        /// </summary>
        SqlConnection _connection;

        /// <summary>
        /// This list fixes the ordinals: 0 discount id, 1 produto_id, 2 nome_produto, 3
        /// quantidade_maxima, 4 percentual_desconto. The inner join hides discounts whose product
        /// has no produto row.
        /// </summary>
        string SqlPadrao = "SELECT PP.produto_cartao_desconto_id "
                                 + ",          PP.produto_id "
                                 + ",          p.nome_produto "
                                 + ",         PP.quantidade_maxima "
                                 + ",         pp.percentual_desconto "
                                 + "     FROM produto_cartao_desconto PP (nolock)  "
                                 + "      INNER JOIN produto P (nolock) ON (P.produto_id = pp.produto_id)";

        public ProdutoCartaoDescontoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        public ProdutoCartaoDesconto InserirRegistro(ProdutoCartaoDesconto model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = " INSERT INTO produto_cartao_desconto " +
                                           "   (produto_id , " +
                                           "   quantidade_maxima, " +
                                           "  percentual_desconto) " +
                                           "   VALUES " +
                                           "   ( @produto_id , " +
                                           "   @quantidade_maxima,  " +
                                           "   @percentual_desconto) SET @id = SCOPE_IDENTITY()";



                    comando.Parameters.Add("@quantidade_maxima", System.Data.SqlDbType.Decimal).Value = model.quantidade_maxima;
                    comando.Parameters.Add("@percentual_desconto", System.Data.SqlDbType.Decimal).Value = model.percentual_desconto;
                    comando.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;


                    // The transaction only has to be set before ExecuteNonQuery, so its place
                    // among the parameter calls does not matter.
                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }

                    comando.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    comando.ExecuteNonQuery();

                    model.produto_cartao_desconto_id = Convert.ToInt32(comando.Parameters["@id"].Value);


                }


            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            return model;
        }

        /// <summary>
        /// Yields one model per row of SqlPadrao with cWHERE appended verbatim, so the filter must
        /// start with a space. Empty or null gives every joined row. Nothing runs until enumeration
        /// starts, and the reader holds the connection until it ends.
        /// </summary>
        public IEnumerable<ProdutoCartaoDesconto> TodosRegistros(string cWHERE)
        {

            using (SqlCommand comm = this._connection.CreateCommand())
            {
                comm.CommandType = System.Data.CommandType.Text;

                if (cWHERE == "")
                {
                    comm.CommandText = SqlPadrao;

                }
                else
                {
                    comm.CommandText = SqlPadrao + cWHERE;
                }

                using (SqlDataReader dr = comm.ExecuteReader())
                {

                    while (dr.Read())

                    {
                        var model = new ProdutoCartaoDesconto()
                        {
                            produto_cartao_desconto_id = dr.GetInt32(0),
                            produto_id = dr.GetInt32(1),
                            nome_produto = dr.GetString(2),
                            quantidade_maxima = dr.GetDecimal(3),
                            percentual_desconto = dr.GetDecimal(4)

                        };

                        yield return model;

                    }


                }
            }

        }

        /// <summary>
        /// Rewrites produto_id and both limits for the matching produto_cartao_desconto_id. An id
        /// that matches nothing changes zero rows and raises no error.
        /// </summary>
        public void AtualizarRegistro(ProdutoCartaoDesconto model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = "UPDATE produto_cartao_desconto " +
                                           " SET quantidade_maxima = @quantidade_maxima , percentual_desconto = @percentual_desconto, " +
                                           " produto_id = @produto_id  WHERE produto_cartao_desconto_id = @produto_cartao_desconto_id";

                    comando.Parameters.Add("@quantidade_maxima", System.Data.SqlDbType.Decimal).Value = model.quantidade_maxima;
                    comando.Parameters.Add("@percentual_desconto", System.Data.SqlDbType.Decimal).Value = model.percentual_desconto;
                    comando.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    comando.Parameters.Add("@produto_cartao_desconto_id", System.Data.SqlDbType.Int).Value = model.produto_cartao_desconto_id;

                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }

                    comando.ExecuteNonQuery();

                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Deletes by produto_cartao_desconto_id and returns true only when a row was removed. No
        /// transaction is attached to this command.
        /// </summary>
        public bool ExcluirRegistro(ProdutoCartaoDesconto model)
        {

            bool bRetorno = false;

            try
            {
                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = "DELETE FROM produto_cartao_desconto WHERE produto_cartao_desconto_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.produto_cartao_desconto_id;
                    if (comando.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }

            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Fetches by discount id, inside Tran when one is given. Returns null when no row matches.
        /// </summary>
        public ProdutoCartaoDesconto LocalizarRegistro(int _id, SqlTransaction Tran)
        {

            ProdutoCartaoDesconto model = null;

            try
            {
                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;

                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }

                    comando.CommandText = SqlPadrao + "  WHERE PP.produto_cartao_desconto_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = _id;


                    using (SqlDataReader dr = comando.ExecuteReader())
                    {
                        // Only the first row is read. A NULL nome_produto or decimal makes its
                        // typed getter throw.
                        if (dr.HasRows)
                        {
                            model = new ProdutoCartaoDesconto();
                            dr.Read();

                            model.produto_cartao_desconto_id = dr.GetInt32(0);
                            model.produto_id = dr.GetInt32(1);
                            model.nome_produto = dr.GetString(2);
                            model.quantidade_maxima = dr.GetDecimal(3);
                            model.percentual_desconto = dr.GetDecimal(4);

                        }
                    }
                }


            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            return model;

        }


        /// <summary>
        /// Same mapping as LocalizarRegistro, but _id is matched against PP.produto_id, so it is a
        /// product id here. If a product has several discount rows only the first returned is used,
        /// and with no ORDER BY which one that is is not fixed.
        /// </summary>
        public ProdutoCartaoDesconto LocalizarProduto(int _id, SqlTransaction Tran)
        {

            ProdutoCartaoDesconto model = null;

            try
            {
                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;

                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }

                    comando.CommandText = SqlPadrao + "  WHERE PP.produto_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = _id;


                    using (SqlDataReader dr = comando.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new ProdutoCartaoDesconto();
                            dr.Read();

                            model.produto_cartao_desconto_id = dr.GetInt32(0);
                            model.produto_id = dr.GetInt32(1);
                            model.nome_produto = dr.GetString(2);
                            model.quantidade_maxima = dr.GetDecimal(3);
                            model.percentual_desconto = dr.GetDecimal(4);

                        }
                    }
                }


            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            return model;

        }


    }


}
