/*
 * Maintains the produto_validade ledger, where a row records an entering and a leaving quantity of
 * a product for an expiry date, company and stock location. Each row is tied to an entry note,
 * exit note or loss record through nf_entrada_id, nf_saida_id or controle_perda_id. Every write
 * method takes an optional SqlTransaction and attaches it when not null, so the same calls work
 * inside or outside a caller's transaction. Deletes and consolidation pick the link column from
 * the one-letter Tipo code. Three read methods derive balances as SUM(quantidade_entrada) minus
 * SUM(quantidade_saida), per product, per expiry date or per location and date.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
   public class ProdutoValidadeDAO
    {
        /// <summary>
        /// Supplied by the caller; nothing here opens, closes or disposes it.
        /// </summary>
        private SqlConnection _connection;

        public ProdutoValidadeDAO(SqlConnection connection)
        {
            _connection = connection;

        }

        /// <summary>
        /// No key is read back, so the returned model is the same instance passed in, unchanged.
        /// </summary>
        public ProdutoValidade InserirRegistro(ProdutoValidade model, SqlTransaction Tran)
        {

            try
            {

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.CommandText = @" INSERT INTO produto_validade 
   (produto_id, 
    data_validade,
    quantidade_entrada , 
    quantidade_saida,
    item_id,
    nf_entrada_id ,
    nf_saida_id ,
    consolidado ,
    local_estoque_id,
    empresa_id,
    controle_perda_id
 ) 
 VALUES 
   (@produto_id,
    @data_validade,
    @quantidade_entrada ,
    @quantidade_saida,
    @item_id,
    @nf_entrada_id , 
    @nf_saida_id ,
    @consolidado ,
    @local_estoque_id,
    @empresa_id ,
    @controle_perda_id)
";
                    cmd.Parameters.Add("@consolidado", SqlDbType.NVarChar).Value = model.consolidado;
                    cmd.Parameters.Add("@item_id", SqlDbType.Int).Value = model.item_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@controle_perda_id", SqlDbType.Int).Value = model.controle_perda_id;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;
                    cmd.Parameters.Add("@quantidade_entrada", SqlDbType.Decimal).Value = model.quantidade_entrada;
                    cmd.Parameters.Add("@quantidade_saida", SqlDbType.Decimal).Value = model.quantidade_saida;
                
                    // Tran must belong to _connection; SqlClient rejects a command whose
                    // transaction is on another connection, and, while a local transaction is
                    // pending on the connection, also one with none set.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        public bool ExcluirRegistro(int idNota, string Tipo, SqlTransaction Tran)
        {
            bool flag = false;

            // A zero id returns false before any SQL is built, so zero is never sent as a filter
            // value.
            if (idNota == 0)
                return false;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;

                    string fROM= "";
                    // Tipo picks the link column by exact, case-sensitive match: "E" for
                    // nf_entrada_id, "S" for nf_saida_id, "P" for controle_perda_id.
                    if (Tipo == "E")
                    {
                        fROM = "DELETE FROM produto_validade WHERE nf_entrada_id = @Id";
                    }
                    else if (Tipo == "S")
                    {
                        fROM = "DELETE FROM produto_validade WHERE nf_saida_id = @Id";
                    }
                    else if (Tipo == "P")
                    {
                        fROM = "DELETE FROM produto_validade WHERE controle_perda_id = @Id";
                    }
                    cmd.CommandText = fROM;

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = idNota;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    // True when at least one row was removed; a note with no validade rows gives
                    // false.
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }

        public bool ExcluirMovimentoProduto(int idProduto, int idEmpresa, int idLocalEstoque, SqlTransaction Tran)
        {
            bool flag = false;

            string fROM = "";
            // idProduto 0 widens the delete to every product of that company and location; e.g.
            // (0, 2, 5) clears all rows with empresa_id 2 and local_estoque_id 5, while (9, 2, 5)
            // removes only product 9's rows there.
            if (idProduto == 0)
            {
                 fROM = "DELETE FROM produto_validade WHERE empresa_id = @IdEmpresa  and local_estoque_id = @idLocalEstoque  ";
            }
            else
            {
                 fROM = "DELETE FROM produto_validade WHERE produto_id=@idProduto and empresa_id = @IdEmpresa  and local_estoque_id = @idLocalEstoque  ";
            }


            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.CommandText = fROM;
                    // Added in both cases although the widened statement never references it; SQL
                    // Server accepts a declared parameter that goes unused.
                    cmd.Parameters.Add("@idProduto", System.Data.SqlDbType.Int).Value = idProduto;
                    cmd.Parameters.Add("@IdEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;
                    cmd.Parameters.Add("@idLocalEstoque", System.Data.SqlDbType.Int).Value = idLocalEstoque;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }


        /// <summary>
        /// Flags one note's rows as consolidated by setting consolidado to 'S', with "E" filtering
        /// nf_entrada_id and "S" nf_saida_id; quantities are untouched and true means at least one
        /// row was updated.
        /// </summary>
        public bool AtualizarConsolidaEstoque(int idNota, string Tipo, SqlTransaction Tran)
        {
            bool flag = false;

            if (idNota == 0)
                return false;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;

                    string fROM = "";
                    if (Tipo == "E")
                    {
                        fROM = "UPDATE produto_validade SET consolidado='S' WHERE nf_entrada_id = @Id ";
                    }
                    else if (Tipo == "S")
                    {
                        fROM = "UPDATE produto_validade SET consolidado='S' WHERE nf_saida_id = @Id ";
                    }
                    cmd.CommandText = fROM;

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = idNota;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// Deletes the rows of one item within a note; both ids must be non-zero or false returns
        /// before any SQL, and Tipo "E" or "S" picks the note column as in ExcluirRegistro.
        /// </summary>
        public bool ExcluirItem(int idNota, int idItem, string Tipo, SqlTransaction Tran)
        {
            bool flag = false;

            if (idNota == 0)
                return false;

            if (idItem == 0)
                return false;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;

                    string fROM = "";
                    if (Tipo == "E")
                    {
                        fROM = "DELETE FROM produto_validade WHERE nf_entrada_id = @Id and item_id = @IdItem";
                    }
                    else if (Tipo == "S")
                    {
                        fROM = "DELETE FROM produto_validade WHERE nf_saida_id = @Id and item_id = @IdItem";
                    }
                    cmd.CommandText = fROM;

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = idNota;
                    cmd.Parameters.Add("@IdItem", System.Data.SqlDbType.Int).Value = idItem;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// Runs the caller's SQL text verbatim and lazily, holding the connection until enumeration
        /// ends; the query must return ean, product name, expiry date and balance as columns 0 to 3
        /// in that order.
        /// </summary>
        public IEnumerable<ProdutoValidade> RelatorioValidade(string SQL)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                command.CommandText = SQL;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        // NULL text becomes an empty string, a NULL date stays null and a NULL
                        // balance becomes 0; a non-NULL balance must be a decimal-typed column,
                        // since GetDecimal does no conversion.
                        yield return new ProdutoValidade
                        {
                            ean = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            data_validade = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null,
                            saldo = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                        };

                    }
                }
            }

        }


        /// <summary>
        /// Balance of one product over all companies, locations and dates, since only produto_id
        /// filters; it takes no transaction, so it cannot run while a local transaction is pending
        /// on the connection.
        /// </summary>
        public Decimal retornaQuantidade(int IdProduto)
        {
            Decimal Quantidade = 0;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;

                    // An aggregate without GROUP BY yields one row even with no matches; then both
                    // SUMs are NULL and ISNULL gives 0. Example: entries of 10 and 5 against an
                    // exit of 3 give 12.
                    cmd.CommandText = " SELECT " +
                                      "  isnull(SUM(quantidade_entrada) - SUM(quantidade_saida),0) AS saldo " +
                                      "  FROM produto_validade (NOLOCK) WHERE produto_id=@Id ";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Quantidade = reader.GetDecimal(0);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Quantidade;
        }

  /// <summary>
  /// Returns the earliest expiry date still holding stock for the product in one location, or null
  /// when none does.
  /// </summary>
  public ProdutoValidade retornaProdutoValidadeMaisAntigo(int IdProduto, int idLocalEstoque)
        {
            ProdutoValidade model = null;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;

                    // Groups per data_validade, HAVING drops dates with zero or negative balance,
                    // and ascending order with TOP 1 keeps the earliest. E.g. lot A with entry 5
                    // and exit 5 is skipped, and a later lot B with entry 6 and exit 2 is returned
                    // with 4. SQL Server sorts NULL dates first, so a positive NULL-date group
                    // comes out ahead of dated ones.
                    cmd.CommandText = " SELECT " +
                                      "  top 1 isnull(SUM(quantidade_entrada) - SUM(quantidade_saida),0) AS saldo , data_validade" +
                                      "  FROM produto_validade (NOLOCK) WHERE produto_id=@Id and local_estoque_id = @idLocalEstoque group by  data_validade " +
                                      " having SUM(quantidade_entrada) - SUM(quantidade_saida)  > 0  order by data_validade  ";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;
                    cmd.Parameters.Add("@idLocalEstoque", SqlDbType.Int).Value = idLocalEstoque;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            model = new ProdutoValidade();
                            // The group's balance, not an exit quantity, goes into
                            // quantidade_saida; data_validade is the only other field set.
                            model.quantidade_saida = reader.GetDecimal(0);
                            model.data_validade = !reader.IsDBNull(1) ? reader.GetDateTime(1) : (DateTime?)null;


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
        /// Unlike the iterators, this loads every row into a DataTable before returning;
        /// SqlDataAdapter.Fill opens the connection if closed and restores that state afterwards.
        /// </summary>
        public DataTable getDataTable(int IdProduto, int IdEmpresa)
        {
            string sSql = "SELECT b.nome, data_validade , SUM(quantidade_entrada) - SUM(quantidade_saida) as saldo " +
                    "    FROM produto_validade (NOLOCK) A INNER JOIN local_estoque (NOLOCK) b ON a.local_estoque_id = b.local_estoque_id";
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;

                // Groups by location name and date, keeping positive balances, so locations
                // sharing a name are summed into one row; columns come out as nome, data_validade
                // and saldo.
                cmd.CommandText = sSql +
                                  " WHERE a.produto_id=@Id and a.empresa_id = @IdEmpresa " +
                                  " GROUP BY  b.nome, a.data_validade having SUM(quantidade_entrada) - SUM(quantidade_saida)  > 0 ";

                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;
                cmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = IdEmpresa;

                try
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(cmd);
                    System.Data.DataTable resultTable = new System.Data.DataTable();
                    dataAdapter.Fill(resultTable);
                    return resultTable;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
