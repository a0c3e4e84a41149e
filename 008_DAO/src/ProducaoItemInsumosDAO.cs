using System;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Collections.Generic;
using POJOS;
using System.Data;

namespace DAO
{
    public class ProducaoItemInsumosDAO
    {

        /// <summary>
        /// Every command created here runs on this connection. The class never opens, closes or
        /// disposes it, so its lifetime and state belong to the caller.
        /// </summary>
        SqlConnection _connection; 

        string sSqlPadrao = "SELECT I.producao_item_insumos_id "
                                    + ",        I.producao_item_id "
                                    + ",         I.produto_id"
                                    + ",    \t   p.nome_produto "
                                    + ",           I.quantidade"
                                    + "     FROM producao_item_insumos I(NOLOCK)"
                                    + "    INNER JOIN produto P(NOLOCK) ON(P.produto_id = i.produto_id)";

        public ProducaoItemInsumosDAO(SqlConnection connection)
        {
            this._connection = connection;
        }



        /// <summary>
        /// Inserts one input row and returns the same model with producao_item_insumos_id set.
        /// SCOPE_IDENTITY supplies that value: the identity generated by this INSERT in this scope,
        /// not one made by a trigger.
        /// </summary>
        public ProducaoItemInsumos InserirRegistro(ProducaoItemInsumos model, SqlTransaction Tran)
        {

            try
            {

                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = "INSERT INTO producao_item_insumos(producao_item_id,produto_id,quantidade) "
                                            + " VALUES(@producao_item_id,@produto_id, @quantidade); SET @id = SCOPE_IDENTITY()";

                    comando.Parameters.Add("@producao_item_id", System.Data.SqlDbType.Int).Value = model.producao_item_id;
                    comando.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    comando.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;
                    // Output parameter that carries the new key back. AddWithValue with 0 types it
                    // as Int, which the Convert.ToInt32 below reads.
                    comando.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // With the caller's transaction attached, the insert commits or rolls back
                    // together with the caller's other steps. With null it runs on its own.
                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }

                    comando.ExecuteNonQuery();

                    model.producao_item_insumos_id = Convert.ToInt32(comando.Parameters["@id"].Value);

                }



            }
            catch (Exception Ex)
            {
                // The message goes to MsgErroException.GeraMsgException, and the exception is then
                // rethrown, so the caller still receives the failure.
                MsgErroException.GeraMsgException("Metodo : " + "ProducaoItemDAO.InsereRegistro" + "\n" + " Erro :" + Ex.Message);
                throw Ex;
            }

            return model;
        }

        /// <summary>
        /// Overwrites all three data columns of the row whose producao_item_insumos_id matches the
        /// model. The affected-row count is ignored, so an id that matches nothing changes zero
        /// rows without an error.
        /// </summary>
        public void AtualizarRegistro(ProducaoItemInsumos model, SqlTransaction Tran)
        {


            try
            {

                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = " UPDATE producao_item_insumos "
                                           + "  SET producao_item_id = @producao_item_id, "
                                           + "      produto_id = @produto_id, "
                                           + "      quantidade = @quantidade "
                                           + "  WHERE producao_item_insumos_id = @producao_item_insumos_id";

                    comando.Parameters.Add("@producao_item_id", System.Data.SqlDbType.Int).Value = model.producao_item_id;
                    comando.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    comando.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;
                    comando.Parameters.Add("@producao_item_insumos_id", System.Data.SqlDbType.Int).Value = model.producao_item_insumos_id;

                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }

                    comando.ExecuteNonQuery();

                }



            }
            catch (Exception Ex)
            {
                MsgErroException.GeraMsgException("Metodo : " + "ProducaoItemDAO.AtualizarRegistro" + "\n" + " Erro :" + Ex.Message);
                throw Ex;
            }
        }

        /// <summary>
        /// Deletes one row by producao_item_insumos_id. Returns true when a row was removed and
        /// false for an unknown id. No transaction is attached to this command.
        /// </summary>
        public bool ExcluirRegistro(ProducaoItemInsumos model)
        {

            bool bRetorno = false;

            try
            {
                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = "DELETE FROM producao_item_insumos WHERE producao_item_insumos_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.producao_item_insumos_id;
                    if (comando.ExecuteNonQuery() > 0) {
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
        /// Removes every input belonging to one producao_item_id. Returns true when at least one
        /// row was deleted and false when the item had none, which is not treated as an error.
        /// </summary>
        public bool ExcluirInsumos(int IdProducaoItem,SqlTransaction Tran)
        {

            bool bRetorno = false;

            try
            {
                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = "DELETE FROM producao_item_insumos WHERE producao_item_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdProducaoItem;

                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }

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
        /// Only Keys[0] is used as the producao_item_insumos_id, and any further keys are ignored.
        /// An empty Keys array throws when indexed. Returns null when no row matches.
        /// </summary>
        public ProducaoItemInsumos LocalizarRegistro(params object[] Keys)
        {

            ProducaoItemInsumos model = null;

            try
            {
                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = sSqlPadrao + " WHERE I.producao_item_insumos_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];


                    using (SqlDataReader dr = comando.ExecuteReader())
                    {
                        // HasRows followed by a single Read takes only the first row. The typed
                        // getters expect non-NULL values, so a NULL nome_produto or quantidade
                        // throws instead of mapping to a default.
                        if (dr.HasRows)
                        {
                            model = new ProducaoItemInsumos();
                            dr.Read();

                            model.producao_item_insumos_id = dr.GetInt32(0);
                            model.producao_item_id = dr.GetInt32(1);
                            model.produto_id = dr.GetInt32(2);
                            model.nome_produto = dr.GetString(3);
                            model.quantidade = dr.GetDecimal(4);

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
        /// Yields one ProducaoItem per input consumed by company IdEmpresa's productions on the day
        /// of DataInicial. preco_custo comes from that company's custo_liquido for the input
        /// product.
        /// </summary>
        public IEnumerable<ProducaoItem> ListarProducaoItens_saida(int IdEmpresa, int idProduto, DateTime DataInicial)
        {

            using (SqlCommand comm = this._connection.CreateCommand())
            {
                comm.CommandType = System.Data.CommandType.Text;

                string Query = "";

                // idProduto 0 selects every product. Any other value adds the a.produto_id filter:
                // with 15 only inputs of product 15 come back, while 0 returns all inputs of that
                // day.
                if (idProduto == 0)
                {
                    // The cast makes any time of day on data_producao match. The cast date is then
                    // compared with the DateTime parameter, and datetime has the higher type
                    // precedence, so the date is widened to midnight and a DataInicial carrying a
                    // time of day matches nothing. produto_custo is inner joined on product and
                    // company: an input without a cost row for the company is dropped, and several
                    // cost rows repeat it.
                    Query = "SELECT a.produto_id, a.quantidade, pc.custo_liquido, b.data_producao, b.producao_id from producao_item_insumos (nolock)  a " +
                         " INNER JOIN producao_item (nolock) i on a.producao_item_id = i.producao_item_id" +
                         " INNER JOIN producao (nolock) b on i.producao_id = b.producao_id " +
                         " INNER JOIN produto_custo (nolock) pc on a.produto_id = pc.produto_id " +
                         " WHERE cast(b.data_producao as date) =  @DataInicial and " +
                         " b.empresa_id=@IdEmpresa and pc.empresa_id=@IdEmpresa";
                }
                else
                {
                    Query = "SELECT a.produto_id, a.quantidade, pc.custo_liquido, b.data_producao, b.producao_id from producao_item_insumos (nolock)  a " +
                        " INNER JOIN producao_item (nolock) i on a.producao_item_id = i.producao_item_id" +
                        " INNER JOIN producao (nolock) b on i.producao_id = b.producao_id " +
                        " INNER JOIN produto_custo (nolock) pc on a.produto_id = pc.produto_id " +
                        " WHERE cast(b.data_producao as date) =  @DataInicial and pc.empresa_id=@IdEmpresa and " +
                        " b.empresa_id=@IdEmpresa and a.produto_id=@IdProduto";

                }

                comm.CommandText = Query;
                // @idProduto is bound in both branches. The query without the product filter
                // simply does not reference it.
                comm.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = IdEmpresa;
                comm.Parameters.Add("@idProduto", SqlDbType.Int).Value = idProduto;
                comm.Parameters.Add("@DataInicial", System.Data.SqlDbType.DateTime).Value = DataInicial;


                comm.CommandText = Query;


                // The query executes on the caller's first MoveNext. The reader and command are
                // disposed when enumeration finishes or the enumerator is disposed.
                using (SqlDataReader dr = comm.ExecuteReader())
                {

                    while (dr.Read())
                    {
                        // A NULL quantidade, cost or producao_id becomes 0, and a NULL
                        // data_producao becomes null. produto_id is read without a NULL check.
                        var model = new ProducaoItem()
                        {
                            produto_id = dr.GetInt32(0),
                            quantidade = (!dr.IsDBNull(1)) ? dr.GetDecimal(1) : 0,
                            preco_custo = (!dr.IsDBNull(2)) ? dr.GetDecimal(2) : 0,
                            data_producao = (dr.IsDBNull(3)) ? (DateTime?)null : dr.GetDateTime(3),
                            producao_id = (!dr.IsDBNull(4)) ? dr.GetInt32(4) : 0
                        };

                        yield return model;

                    }


                }
            }
        }

        /// <summary>
        /// Appends cWHERE verbatim after the join, so it must begin with a space and a clause such
        /// as WHERE. An empty string returns every joined row. So does null, because it fails the
        /// == "" test but concatenates as nothing.
        /// </summary>
        public IEnumerable<ProducaoItemInsumos> TodosRegistros(string cWHERE)
        {

            using (SqlCommand comm = this._connection.CreateCommand())
            {
                comm.CommandType = System.Data.CommandType.Text;

                if (cWHERE == "")
                {
                    comm.CommandText = sSqlPadrao;

                }
                else
                {
                    comm.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader dr = comm.ExecuteReader())
                {

                    while (dr.Read())
                    {
                        var model = new ProducaoItemInsumos()
                        {
                            producao_item_insumos_id = dr.GetInt32(0),
                            producao_item_id = dr.GetInt32(1),
                            produto_id = dr.GetInt32(2),
                            nome_produto = dr.GetString(3),
                            quantidade = dr.GetDecimal(4)
                        };

                        yield return model;

                    }


                }
            }

        }
    }
}
