/*
 * Manages produto_estoque rows, which hold a product's stock quantities in a local_estoque
 * location, over a caller-supplied SqlConnection. Reads go through SqlPadrao, which joins the
 * location, computes saldo as quantidade minus quantidade_reservada, and is mapped by column
 * position. Writes create, relocate, delete or zero rows, and only the methods that accept a
 * transaction attach one. The last three methods work together: BuscaEstoqueProdutos in mode 2
 * returns only products whose quantity differs from the ProdutoEstoqueSnapshotMercadapp table.
 * That table is rebuilt by deleting it and then inserting the current quantities.
 */
using DB;
using POSControle;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class ProdutoEstoqueDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// Column order is 0 produto_estoque_id, 1 produto_id, 2 local_estoqueid, 3 location nome,
        /// 4 quantidade, 5 quantidade_reservada, 6 quantidade_pedido, 7 saldo. With quantidade 10
        /// and quantidade_reservada 3, saldo is 7; a NULL in either makes saldo NULL. The INNER
        /// JOIN drops stock rows whose location has no local_estoque match.
        /// </summary>
        private string SqlPadrao = "SELECT pe.produto_estoque_id, " +
                                   "       pe.produto_id, " +
                                   "       pe.local_estoqueid, " +
                                   "       pl.nome, " +
                                   "       pe.quantidade , " +
                                   "       pe.quantidade_reservada , " +
                                   "       pe.quantidade_pedido , " +
                                   "       pe.quantidade - pe.quantidade_reservada as saldo " +
                                   "  FROM produto_estoque pe (NOLOCK) " +

                                   "  INNER JOIN local_estoque pl (NOLOCK) ON " +
                                   " (pl.local_estoque_id = pe.local_estoqueid) ";

        public ProdutoEstoqueDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts only the product and location. The quantity columns are not in the INSERT, so
        /// they take whatever the table assigns by default.
        /// </summary>
        public ProdutoEstoque InserirRegistro(ProdutoEstoque model, SqlTransaction tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    // When SetarConexao is "1", produto_estoque_id is omitted and the table must
                    // supply it. Otherwise the model's IdProdutoEstoque is written.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.CommandText = " INSERT INTO produto_estoque " +
                               "    (produto_id ,  local_estoqueid ) " +
                               "VALUES " +
                               "    ( @produto_id ,        @local_estoqueid ) ";
                    }
                    else
                    {
                        command.CommandText = " INSERT INTO produto_estoque " +
                               "    (produto_estoque_id ,  produto_id,  local_estoqueid ) " +
                               "VALUES " +
                               "    ( @id ,    @produto_id  ,  @local_estoqueid ) ";
                    }

                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.IdProduto;
                    command.Parameters.Add("@local_estoqueid", System.Data.SqlDbType.Int).Value = model.IdLocalEstoque;

                    // SqlClient binds parameters by name, so adding @id after the others is fine.
                    // It is added only when the command text uses it.
                    if (ConexaoSql.SetarConexao != "1")
                        command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = model.IdProdutoEstoque;


                    if (tran != null) command.Transaction = tran;

                    command.ExecuteNonQuery();
                }

                return model;
            }
            catch (Exception ex)
            {
                // Passes a message naming the method and the error text to
                // MsgErroException.GeraMsgException before rethrowing.
                MsgErroException.GeraMsgException("Metodo : ProdutoEstoqueDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Only moves the row to another location and leaves the quantities untouched. No
        /// transaction is attached to this command.
        /// </summary>
        public void AtualizarRegistro(ProdutoEstoque model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "UPDATE produto_estoque " +
                                          " SET " +

                                          "local_estoqueid = @local_estoqueid " +

                                          "  WHERE produto_estoque_id = @produto_estoque_id";

                    command.Parameters.Add("@local_estoqueid", System.Data.SqlDbType.Int).Value = model.IdLocalEstoque;
                    command.Parameters.Add("@produto_estoque_id", System.Data.SqlDbType.Int).Value = model.IdProdutoEstoque;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoEstoqueDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by produto_estoque_id with no transaction attached. Returns true when a row was
        /// removed.
        /// </summary>
        public bool ExcluirRegistro(ProdutoEstoque model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM produto_estoque" +
                                          "  WHERE produto_estoque_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.IdProdutoEstoque;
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
        /// Sets quantidade to 0 for one product in a location, or for every product there when
        /// idProduto is 0. For example, ZerarEstoque(3, 0, tran) clears every row of location 3.
        /// Any exception is swallowed and reported as false, so callers must check the result, for
        /// example to decide on rolling back tran.
        /// </summary>
        public bool ZerarEstoque(int local_estoqueid, int idProduto, SqlTransaction tran)
        {
            try
            {
                //limpar o estoque
                using (SqlCommand sqlColuna = _connection.CreateCommand())
                {
                    sqlColuna.CommandType = System.Data.CommandType.Text;

                    if (idProduto == 0)
                    {
                        sqlColuna.CommandText = "update produto_estoque set quantidade = 0 " +
                                     "  WHERE local_estoqueid=@local_estoqueid";
                    }
                    else
                    {
                        sqlColuna.CommandText = "update produto_estoque set quantidade = 0 " +
                                     "  WHERE local_estoqueid=@local_estoqueid and produto_id=@produto_id";
                    }

                    sqlColuna.Parameters.Add("@local_estoqueid", System.Data.SqlDbType.Int).Value = local_estoqueid;
                    // @produto_id is added in both branches; the location-wide text simply does
                    // not reference it.
                    sqlColuna.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = idProduto;

                    //adiciona a transação
                    if (tran != null) sqlColuna.Transaction = tran;
                    sqlColuna.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern as ZerarEstoque but clears quantidade_pedido. quantidade and the reserved
        /// amount are left as they are.
        /// </summary>
        public bool ZerarEstoquePedidos(int local_estoqueid, int idProduto, SqlTransaction tran)
        {
            try
            {
                //limpar o estoque
                using (SqlCommand sqlColuna = _connection.CreateCommand())
                {
                    sqlColuna.CommandType = System.Data.CommandType.Text;

                    if (idProduto == 0)
                    {
                        sqlColuna.CommandText = "update produto_estoque set quantidade_pedido = 0 " +
                                     "  WHERE local_estoqueid=@local_estoqueid";
                    }
                    else
                    {
                        sqlColuna.CommandText = "update produto_estoque set quantidade_pedido = 0 " +
                                     "  WHERE local_estoqueid=@local_estoqueid and produto_id=@produto_id";
                    }

                    sqlColuna.Parameters.Add("@local_estoqueid", System.Data.SqlDbType.Int).Value = local_estoqueid;
                    sqlColuna.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = idProduto;

                    //adiciona a transação
                    if (tran != null) sqlColuna.Transaction = tran;
                    sqlColuna.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// cWHERE is appended after SqlPadrao and must include its own WHERE keyword; an empty
        /// string gives the unfiltered join. As an iterator, the query runs only when enumeration
        /// starts, and the reader holds the connection until enumeration ends or the enumerator is
        /// disposed.
        /// </summary>
        public IEnumerable<ProdutoEstoque> TodosRegistros(string cWHERE)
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
                        // Column 3, the location name, is selected but not mapped. NULL quantities
                        // and saldo become 0.
                        yield return new ProdutoEstoque
                        {
                            IdProdutoEstoque = reader.GetInt32(0),
                            IdProduto = reader.GetInt32(1),
                            IdLocalEstoque = reader.GetInt32(2),
                            Quantidade = reader.IsDBNull(4) ? 0 : reader.GetDecimal(4),
                            QuantidadeReservarda = reader.IsDBNull(5) ? 0 : reader.GetDecimal(5),
                            QuantidadePedido = reader.IsDBNull(6) ? 0 : reader.GetDecimal(6),
                            SALDO = reader.IsDBNull(7) ? 0 : reader.GetDecimal(7)
                        };
                    }
                }

            }
        }

        /// <summary>
        /// Keys[0] is produto_id and Keys[1] is local_estoqueid; passing fewer than two keys throws
        /// IndexOutOfRangeException before the query runs. Returns null when the pair has no row,
        /// and maps only the first row otherwise.
        /// </summary>
        public ProdutoEstoque LocalizarEstoque(params object[] Keys)
        {
            ProdutoEstoque retorno = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = SqlPadrao + "  WHERE pe.produto_id = @produto_id and pe.local_estoqueid=@local_estoqueid";

                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = Keys[0];
                    command.Parameters.Add("@local_estoqueid", System.Data.SqlDbType.Int).Value = Keys[1];

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {

                            retorno = new ProdutoEstoque();

                            dr.Read();

                            retorno.IdProdutoEstoque = dr.GetInt32(0);
                            retorno.IdProduto = dr.GetInt32(1);
                            retorno.IdLocalEstoque = dr.GetInt32(2);
                            retorno.Quantidade = dr.IsDBNull(4) ? 0 : dr.GetDecimal(4);
                            retorno.QuantidadeReservarda = dr.IsDBNull(5) ? 0 : dr.GetDecimal(5);
                            retorno.QuantidadePedido = dr.IsDBNull(6) ? 0 : dr.GetDecimal(6);
                            retorno.SALDO = dr.IsDBNull(7) ? 0 : dr.GetDecimal(7);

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
        /// Looks up by the produto_estoque_id given in Keys[0] and returns null when there is no
        /// row.
        /// </summary>
        public ProdutoEstoque LocalizarRegistro(params object[] Keys)
        {
            ProdutoEstoque retorno = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = SqlPadrao + "  WHERE pe.produto_estoque_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {

                            retorno = new ProdutoEstoque();

                            dr.Read();

                            retorno.IdProdutoEstoque = dr.GetInt32(0);
                            retorno.IdProduto = dr.GetInt32(1);
                            retorno.IdLocalEstoque = dr.GetInt32(2);
                            // There is no IsDBNull check here, unlike in LocalizarEstoque. A NULL
                            // quantity, or a NULL saldo derived from one, makes GetDecimal throw.
                            retorno.Quantidade = dr.GetDecimal(4);
                            retorno.QuantidadeReservarda = dr.GetDecimal(5);
                            retorno.QuantidadePedido = dr.GetDecimal(6);
                            retorno.SALDO = dr.GetDecimal(7);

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
        /// Lists the product's stock per location for one company and adds the company
        /// razao_social. A row appears only when both the location and the company join. The
        /// returned DataTable takes its column names from the select list, such as saldo and
        /// empresa_id.
        /// </summary>
        public DataTable getDataTable(int IdProduto, int idEmpresa)
        {
            string cSQL = "SELECT " +
                          "  e.razao_social " +
                          "  , pe.local_estoqueid, " +
                          "  pl.nome, " +
                          "  pe.quantidade , " +
                          "  pe.quantidade_reservada , " +
                          "  pe.quantidade_pedido , " +
                          "  pe.quantidade - pe.quantidade_reservada as saldo, " +
                          "  pl.empresa_id " +
                          "   " +
                          "FROM produto_estoque pe (NOLOCK) " +
                          "  INNER JOIN local_estoque pl (NOLOCK) ON " +
                          " (pl.local_estoque_id = pe.local_estoqueid) " +
                          "  INNER JOIN empresa E (NOLOCK) ON " +
                          " (pl.empresa_id = e.empresa_id)";


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSQL + " WHERE pe.produto_id=@Id " +
                                      " AND pl.empresa_id=@idEmpresa";


                command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdProduto;
                command.Parameters.Add("@idEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;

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
        /// Same select as getDataTable but without the company filter, so it gives one row per
        /// location of every company holding the product.
        /// </summary>
        public DataTable getDataTable_TodosEstoques(int IdProduto)
        {
            string cSQL = "SELECT " +
                          "  e.razao_social " +
                          "  , pe.local_estoqueid, " +
                          "  pl.nome, " +
                          "  pe.quantidade , " +
                          "  pe.quantidade_reservada , " +
                          "  pe.quantidade_pedido , " +
                          "  pe.quantidade - pe.quantidade_reservada as saldo, " +
                          "  pl.empresa_id " +
                          "   " +
                          "FROM produto_estoque pe (NOLOCK) " +
                          "  INNER JOIN local_estoque pl (NOLOCK) ON " +
                          " (pl.local_estoque_id = pe.local_estoqueid) " +
                          "  INNER JOIN empresa E (NOLOCK) ON " +
                          " (pl.empresa_id = e.empresa_id)";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSQL + " WHERE pe.produto_id=@Id";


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
        /// tipo 1 returns ean_principal and quantity for every product with the given inativo value
        /// that has a stock row in the location. tipo 2 returns only rows whose current quantity
        /// differs from the snapshot or that have no snapshot row. Any other tipo leaves sql empty,
        /// and ExecuteReader then throws because the command text is not initialized.
        /// </summary>
        public List<Mercadapp_csv_stock> BuscaEstoqueProdutos(int tipo,string inativo, int localEstoqueId)
        {
            List<Mercadapp_csv_stock> lstRetorno = null;

            string sql = "";

            if (tipo == 1) //manualmente
            {
                sql = @"
                        SELECT 
	                        p.ean_principal, 
	                        CAST(pe.quantidade AS DECIMAL(15, 4)) AS Quantidade
                        FROM produto AS p
	                        inner join produto_estoque AS pe 
	                        ON 
		                        (p.produto_id = pe.produto_id)
                        WHERE 
	                        p.inativo = @inativo and 
                            pe.local_estoqueid = @localEstoqueId";
            }
            else if(tipo == 2) //automatico
            {
                // ISNULL(s.Estoque, -1) turns a NULL snapshot Estoque into -1 for the comparison.
                // Example: a quantity of 5 with snapshot 5 is skipped; with snapshot 4 it is
                // returned; with no snapshot row it is returned through the IS NULL test.
                sql = @"
                            SELECT 
                                p.produto_id, 
	                            p.ean_principal as ean_principal,
                                CAST(pe.quantidade AS DECIMAL(15, 4)) AS Quantidade
                            FROM produto AS p
                            INNER JOIN produto_estoque AS pe 
                                ON p.produto_id = pe.produto_id
                            LEFT JOIN ProdutoEstoqueSnapshotMercadapp AS s
                                ON p.produto_id = s.ProdutoId
                            WHERE 
                                p.inativo = @inativo
                                AND pe.local_estoqueid = @localEstoqueId
                                AND (
                                    CAST(pe.quantidade AS DECIMAL(18, 5)) <> ISNULL(s.Estoque, -1)
                                    OR s.ProdutoId IS NULL);";
            }
            

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sql;
                    command.Parameters.Add("@localEstoqueId", System.Data.SqlDbType.Int).Value = localEstoqueId;
                    // inativo is bound as text and compared with p.inativo, so the caller must
                    // pass the same representation the column stores.
                    command.Parameters.Add("@inativo", System.Data.SqlDbType.NVarChar).Value = inativo;

                    // Only these two column names are handed to Uteis.BuscarResultados; the extra
                    // produto_id column selected by tipo 2 is not listed.
                    List<string> Colunas = new List<string> { "ean_principal", "Quantidade" };
                    using (var r = command.ExecuteReader())
                    {
                        lstRetorno = Uteis.BuscarResultados<Mercadapp_csv_stock>(r, Colunas);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lstRetorno;
        }

        /// <summary>
        /// Empties the snapshot table with no filter and no transaction. Call it before
        /// InserirProdutoEstoqueSnapshotMercadapp, because that insert only appends, and repeated
        /// ProdutoId rows would each match in the tipo 2 LEFT JOIN.
        /// </summary>
        public void DeletarProdutoEstoqueSnapshotMercadapp()
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM ProdutoEstoqueSnapshotMercadapp";
                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies the current quantity of each matching product in the location into the snapshot,
        /// cast to DECIMAL(15,4) like the BuscaEstoqueProdutos output. A later tipo 2 search then
        /// reports only products whose quantity differs from this copy. The delete and this insert
        /// run as separate statements with no transaction linking them.
        /// </summary>
        public void InserirProdutoEstoqueSnapshotMercadapp(string inativo, int localEstoqueId)
        {
            try
            {
                string sql = @"
                        INSERT INTO ProdutoEstoqueSnapshotMercadapp (ProdutoId, Estoque)
                        SELECT 
	                        p.produto_id AS ProdutoId, 
	                        CAST(pe.quantidade AS DECIMAL(15, 4)) AS Estoque
                        FROM produto AS p
	                        inner join produto_estoque AS pe 
	                        ON 
		                        (p.produto_id = pe.produto_id)
                        WHERE 
	                        p.inativo = @inativo and 
                            pe.local_estoqueid = @localEstoqueId";
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sql;
                    command.Parameters.Add("@localEstoqueId", System.Data.SqlDbType.Int).Value = localEstoqueId;
                    command.Parameters.Add("@inativo", System.Data.SqlDbType.NVarChar).Value = inativo;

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
