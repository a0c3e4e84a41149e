/*
 * Reads and writes rows of the produtos_promocao table, which links products to promotions, over
 * one SqlConnection handed in by the caller. Every method builds its own SqlCommand from that
 * connection. Inserts and updates can join a caller's transaction. Reads either map rows onto
 * POJOS.ProdutoPromocao by column position in the shared SqlPadrao query, or fill DataTables for
 * display. The insert's SQL text and id handling depend on the static DB.ConexaoSql settings, so
 * those must be set before inserting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;


namespace DAO
{
   public class ProdutoPromocaoDAO
    {
        /// <summary>
        /// Shared by every method. The connection must already be open for the ExecuteNonQuery and
        /// ExecuteReader calls, and any transaction passed in must belong to this same connection.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// The readers below use column ordinals 0–11 in exactly this order, so adding or moving a
        /// column shifts every GetXxx index. Column 2 (nome_promocao) is selected but never read.
        /// The produto_custo join matches both the product and the promotion's company, so a
        /// product with no cost row for that company drops out of the result. The NOLOCK hints let
        /// these reads run without taking shared locks.
        /// </summary>
        private string SqlPadrao = "SELECT PP.produtos_promocao_id, " +
                "         PP.promocao_id, " +
                "                  p.nome_promocao, " +
                "                 PP.preco_promocao , " +
                "              pp.produto_id , " +
                "                   pr.nome_produto, " +
                "                    pr.ean_principal, " +
                "                    pc.preco_venda, " +
                "                    pp.quantidade_maxima, " +
                "        PP.produto_id_cruzado , " +
                "    PP.tipo_desconto_por_quantidade, " +
                "        PP.quantidade_desconto " +
                "   FROM produtos_promocao PP (NOLOCK) " +
                "      INNER JOIN promocao (NOLOCK)  P ON (p.promocao_id = pp.promocao_id) " +
                "  INNER JOIN produto (NOLOCK)  PR ON (PR.produto_id = pp.produto_id) " +
                " INNER JOIN produto_custo (NOLOCK)  PC ON (PC.produto_id = pp.produto_id AND PC.empresa_id = P.empresa_id)";

        public ProdutoPromocaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Inserts one row and returns the same model instance. It picks one of four SQL shapes
        /// from DesativarAutoIncrementoPM and SetarConexao. The caller supplies IdProdutoPromocao
        /// whenever an explicit id is sent. Database errors are rethrown to the caller.
        /// </summary>
        public POJOS.ProdutoPromocao InserirRegistro(POJOS.ProdutoPromocao model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    String SetarIDENTITYON = "SET IDENTITY_INSERT[dbo].[produtos_promocao] ON ";
                    String SetarIDENTITYOFF = "SET IDENTITY_INSERT[dbo].[produtos_promocao] OFF ";
                    String Campoid = "";
                    String Valorid = "";
                    // An explicit produtos_promocao_id column goes into the statement when
                    // auto-increment is disabled, or whenever SetarConexao is "2". For example,
                    // SetarConexao "2" with the flag false still inserts the model's id, but
                    // without the IDENTITY_INSERT wrapping.
                    if (DB.ConexaoSql.DesativarAutoIncrementoPM || DB.ConexaoSql.SetarConexao == "2")
                    {
                        Campoid = " produtos_promocao_id , ";
                        Valorid = "@id , ";
                    }

                    String Insert = " INSERT INTO produtos_promocao (" + Campoid +
                                    "   promocao_id , " +
                                    " preco_promocao , " +
                                    "quantidade_maxima , " +
                                    "produto_id_cruzado, " +
                                    " produto_id, " +
                                    "envio_mercadapp," +
                                    "tipo_desconto_por_quantidade, " +
                                    " quantidade_desconto )" +
                                    " VALUES " +
                                    "   ( " + Valorid + " @promocao_id ," +
                                    "    @preco_promocao," +
                                    "   @quantidade_maxima," +
                                    "    @produto_id_cruzado," +
                                    "     @produto_id," +
                                    "    @envio_mercadapp," +
                                    "    @tipo_desconto_por_quantidade," +
                                    "    @quantidade_desconto ) ";




                    command.CommandType = CommandType.Text;
                    // For SetarConexao "1" with the flag on, IDENTITY_INSERT is switched on around
                    // the insert so the explicit id is accepted, then switched off again in the
                    // same batch. With the flag off, the id column is left out and
                    // SCOPE_IDENTITY() is copied into @id.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = SetarIDENTITYON + Insert + SetarIDENTITYOFF;
                        }
                        else
                        {
                            command.CommandText = Insert + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = SetarIDENTITYON + Insert + SetarIDENTITYOFF;
                        }
                        else
                        {
                            command.CommandText = Insert;
                        }
                    }
                    // @id is added in every case, even when the command text doesn't reference it.
                    // Only under SetarConexao "1" is it InputOutput, so that SCOPE_IDENTITY() can
                    // write the new key into the parameter after execution.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.AddWithValue("@id", model.IdProdutoPromocao).Direction = ParameterDirection.InputOutput;
                    }
                    else
                    {
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.IdProdutoPromocao;
                    }

                    command.Parameters.Add("@promocao_id", SqlDbType.Int).Value = model.IdPromocao;
                    command.Parameters.Add("@preco_promocao", SqlDbType.Decimal).Value = model.Preco;
                    command.Parameters.Add("@quantidade_maxima", SqlDbType.Decimal).Value = model.quantidade_maxima;
                    // Every insert marks the row for sending with the fixed value "S", whatever
                    // the model holds.
                    command.Parameters.Add("@envio_mercadapp", SqlDbType.NVarChar).Value = "S";
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.IdProduto;
                    command.Parameters.Add("@produto_id_cruzado", SqlDbType.Int).Value = model.IdProdutoCruzado;
                    command.Parameters.Add("@tipo_desconto_por_quantidade", SqlDbType.NVarChar).Value = model.tipo_desconto_por_quantidade;
                    command.Parameters.Add("@quantidade_desconto", SqlDbType.Decimal).Value = model.quantidade_desconto;

                    // A null transaction leaves the command in autocommit mode.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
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
        /// An iterator, so the query only runs when the result is first enumerated. The command and
        /// reader stay alive until enumeration finishes or the enumerator is disposed, which keeps
        /// the connection busy in the meantime. cWHERE is appended verbatim after the joins, so it
        /// must be a complete clause such as " WHERE PP.promocao_id = 5". An empty string returns
        /// every row.
        /// </summary>
        public IEnumerable<POJOS.ProdutoPromocao> TodosRegistros(String cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = SqlPadrao;
                }
                else
                {
                    command.CommandText = SqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Ordinals 0, 1 and 3–7 are read without null checks, so those columns are
                        // expected to be non-null. Columns 8–11 fall back to 0, 0, "" and 0 when
                        // NULL.
                        yield return new POJOS.ProdutoPromocao
                        {
                            IdProdutoPromocao = reader.GetInt32(0),
                            IdPromocao = reader.GetInt32(1),
                            Preco = reader.GetDecimal(3),
                            IdProduto = reader.GetInt32(4),
                            NomeProduto = reader.GetString(5),
                            EAN = reader.GetString(6),
                            Preco_Normal = reader.GetDecimal(7),
                            quantidade_maxima = (!reader.IsDBNull(8) ? reader.GetDecimal(8) : 0),
                            IdProdutoCruzado = !reader.IsDBNull(9) ? reader.GetInt32(9) : 0,
                            tipo_desconto_por_quantidade = (!reader.IsDBNull(10) ? reader.GetString(10) : ""),
                            quantidade_desconto = (!reader.IsDBNull(11) ? reader.GetDecimal(11) : 0),
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Overwrites every editable column of the row whose id is model.IdProdutoPromocao. An id
        /// that matches nothing updates zero rows without raising an error. The row is marked for
        /// sending again with "S", the same as on insert.
        /// </summary>
        public void AtualizarRegistro(POJOS.ProdutoPromocao model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE produtos_promocao " +
                                              " SET promocao_id = @promocao_id ," +
                                              " preco_promocao = @preco_promocao, " +
                                              " quantidade_maxima = @quantidade_maxima, " +
                                              " produto_id = @produto_id," +
                                              "produto_id_cruzado = @produto_id_cruzado," +
                                              "tipo_desconto_por_quantidade = @tipo_desconto_por_quantidade," +
                                              "quantidade_desconto = @quantidade_desconto," +
                                              "envio_mercadapp = @envio_mercadapp" +
                                              " WHERE produtos_promocao_id = @produtos_promocao_id";


                    command.Parameters.Add("@promocao_id", SqlDbType.Int).Value = model.IdPromocao;
                    command.Parameters.Add("@tipo_desconto_por_quantidade", SqlDbType.NVarChar).Value = model.tipo_desconto_por_quantidade;
                    command.Parameters.Add("@quantidade_desconto", SqlDbType.Decimal).Value = model.quantidade_desconto;
                    command.Parameters.Add("@preco_promocao", SqlDbType.Decimal).Value = model.Preco;
                    command.Parameters.Add("@quantidade_maxima", SqlDbType.Decimal).Value = model.quantidade_maxima;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.IdProduto;
                    command.Parameters.Add("@produto_id_cruzado", SqlDbType.Int).Value = model.IdProdutoCruzado;
                    command.Parameters.Add("@produtos_promocao_id", SqlDbType.Int).Value = model.IdProdutoPromocao;
                    command.Parameters.Add("@envio_mercadapp", SqlDbType.NVarChar).Value = "S";

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Deletes by IdProdutoPromocao and returns true only when at least one row was removed, so
        /// an id that doesn't exist yields false. This method takes no transaction, so it runs
        /// outside any transaction the caller has open on the connection.
        /// </summary>
        public Boolean ExcluirRegistro(POJOS.ProdutoPromocao model)
        {
            var vRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM produtos_promocao WHERE produtos_promocao_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdProdutoPromocao;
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
        public POJOS.ProdutoPromocao LocalizarRegistro(Int32 _id, SqlTransaction Tran)
        {
            POJOS.ProdutoPromocao model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The transaction has to be attached before execution when the caller has one
                    // open on this connection, since a command on that connection without its
                    // transaction cannot run.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.CommandText = SqlPadrao + "  WHERE PP.produtos_promocao_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = _id;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.ProdutoPromocao();
                            // HasRows was checked first, so this Read positions on the only row
                            // the primary-key filter can return.
                            reader.Read();
                            model.IdProdutoPromocao = reader.GetInt32(0);
                            model.IdPromocao = reader.GetInt32(1);

                            model.Preco = reader.GetDecimal(3);
                            model.IdProduto = reader.GetInt32(4);
                            model.NomeProduto = reader.GetString(5);
                            model.EAN = reader.GetString(6);
                            model.Preco_Normal = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                            model.quantidade_maxima = (!reader.IsDBNull(8) ? reader.GetDecimal(8) : 0);
                            model.IdProdutoCruzado = (!reader.IsDBNull(9) ? reader.GetInt32(9) : 0);
                            model.tipo_desconto_por_quantidade = (!reader.IsDBNull(10) ? reader.GetString(10) : "");
                            model.quantidade_desconto = (!reader.IsDBNull(11) ? reader.GetDecimal(11) : 0);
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
        /// Lists every promotion that contains the given product, with the promotion's date range,
        /// its weekday columns, and the product's promotional price and maximum quantity. A product
        /// in no promotion yields an empty table.
        /// </summary>
        public DataTable getDataTable2(Int32 ProdutoId)
        {

            using (SqlCommand command = _connection.CreateCommand())

            {
                String sSQL = " SELECT p.promocao_id, " +
                              " p.nome_promocao, " +
                              " P.data_inicial , " +
                              " P.data_final , " +
                              " pp.preco_promocao  , " +
                              " P.domingo , " +
                              " P.segunda , " +
                              "     P.terca , " +
                              "P.quarta , " +
                              "P.quinta , " +
                              "P.sexta , " +
                              "P.sabado , " +
                              "pp.quantidade_maxima " +
                    "   FROM promocao P(NOLOCK) " +
                    "  INNER JOIN produtos_promocao PP(NOLOCK)ON(PP.promocao_id = P.promocao_id) " +
                    " WHERE PP.produto_id = @produto_id";
                command.CommandType = CommandType.Text;
                command.CommandText = sSQL;
                command.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoId;
                try
                {
                    // SqlDataAdapter.Fill opens the connection if it is closed and closes it again
                    // afterwards, so this method doesn't depend on the connection's state the way
                    // the ExecuteNonQuery methods do.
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
        /// Builds the product grid for one promotion: item id, product id, EAN, name, promotional
        /// price and regular sale price. The cost row is chosen by the IdEmpresa argument rather
        /// than by the promotion's own company, which is how SqlPadrao joins it. A product without
        /// a cost row for that company is left out.
        /// </summary>
        public DataTable getDataTable(Int32 IdPromocao, Int32 IdEmpresa)
        {

            using (SqlCommand command = _connection.CreateCommand())

            {
                String sSQL = "SELECT PP.produtos_promocao_id, " +
                        "         pp.produto_id , " +
                        "                   pr.EAN_PRINCIPAL , " +
                        "                 pr.nome_produto, " +
                        "                    PP.preco_promocao, " +
                        "               PC.preco_venda " +
                        "   FROM produtos_promocao PP " +
                        "       INNER JOIN promocao P ON (p.promocao_id = pp.promocao_id)"+
                        " INNER JOIN produto PR ON (PR.produto_id = pp.produto_id)" +
                        "  INNER JOIN produto_custo PC ON (PR.produto_id = PC.produto_id) ";
                command.CommandType = CommandType.Text;
                // The company filter sits on produto_custo in the WHERE clause. Because that join
                // matches on product only, this filter is what limits each product to one price
                // per company.
                command.CommandText = sSQL + " WHERE PP.promocao_id=@Id and pc.empresa_id = @IdEmpresa"; ;
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdPromocao;
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = IdEmpresa;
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
        /// Sets envio_mercadapp on every row of produtos_promocao, since there is no WHERE clause.
        /// A null flag is stored as an empty string. No transaction is attached, so the change
        /// commits on its own as soon as it runs.
        /// </summary>
        public void AtualizaFlagOfertaMercadapp(String flag)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"
                                            UPDATE 
                                                produtos_promocao
                                            SET
                                                envio_mercadapp = @flag";
                    command.Parameters.Add("@flag", SqlDbType.NVarChar).Value = flag ?? "";



                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



    }
}
