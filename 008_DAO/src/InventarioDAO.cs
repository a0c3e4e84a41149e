/*
 * Reads and writes inventory headers in the inventario table and their product lines in
 * inventario_produto through parameterized ADO.NET commands on one SqlConnection handed in by the
 * caller. No method here opens or closes that connection, so it must already be open and stays
 * owned by the caller. Insert methods write the new identity back into the model they receive and
 * return it. The readers map columns by position from the shared base query, and the totals
 * methods run aggregates over the product lines of one inventory.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    /// <summary>
    /// Dispose is empty, so disposing the DAO leaves the shared connection untouched and its
    /// lifetime stays with whoever created it.
    /// </summary>
    public class InventarioDAO : IDao<Inventario>, IDisposable
    {
        /// <summary>
        /// Injected once in the constructor; every command in the class is created from it, so all
        /// of them run on that one connection.
        /// </summary>
        private SqlConnection _connection;

        public InventarioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The readers map columns by ordinal (0 id, 1 date, 2 name), so reordering this column
        /// list changes what each field receives. The text ends with a space, which lets a WHERE
        /// clause be appended directly.
        /// </summary>
        private string sSqlPadrao = "SELECT inventario_id " +
        "        ,data_inventario " +
        "        ,nome_inventario " +
        "        ,data_cadastro " +
        "        ,data_ultima_alteracao " +
        "        ,usuario_cadastro_id " +
        "        ,usuario_alteracao_id " +
        "        , empresa_id " +
        "  FROM inventario (NOLOCK) ";

        public Inventario InserirRegistro(Inventario model)
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText =
                    "INSERT INTO inventario" +
                    "(data_inventario," +
                    "nome_inventario," +
                    "usuario_cadastro_id, " +
                    "empresa_id " +
                    " ) " +
                    " VALUES" +
                        "(@data_inventario," +
                        "@nome_inventario," +
                        "@usuario_cadastro_id, " +
                        "@empresa_id); SET @id = SCOPE_IDENTITY()";

                    Comando.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    // data_inventario is nullable, so a null date is sent as DBNull instead of
                    // failing parameter conversion.
                    Comando.Parameters.Add("@data_inventario", SqlDbType.DateTime).Value = (object)model.data_inventario ?? DBNull.Value;
                    Comando.Parameters.Add("@nome_inventario", SqlDbType.NVarChar).Value = model.nome_inventario;
                    Comando.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // AddWithValue with 0 gives the output parameter an Int type; SCOPE_IDENTITY
                    // is read back through it after execution.
                    Comando.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    Comando.ExecuteNonQuery();

                    // Convert.ToInt32 turns the output value into an int, e.g. an identity of 42
                    // sets inventario_id to 42.
                    model.inventario_id = Convert.ToInt32(Comando.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                // The error text is handed to MsgErroException.GeraMsgException first, and the
                // exception is then rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : InventarioDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;

        }

        /// <summary>
        /// Rewrites date, name, last-change timestamp and changing user for the row whose
        /// inventario_id matches; creation columns and empresa_id are left as they were. If no row
        /// matches, nothing is changed and no error is raised.
        /// </summary>
        public void AtualizarRegistro(Inventario model)
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText = ""+
                    " UPDATE inventario " +
                    "     SET data_inventario = @data_inventario," +
                    "          nome_inventario = @nome_inventario," +
                    "           data_ultima_alteracao=@data_ultima_alteracao," +
                    "         usuario_alteracao_id=@usuario_alteracao_id" +
                    "   WHERE inventario_id = @inventario_id";

                    Comando.Parameters.Add("@data_inventario", SqlDbType.DateTime).Value = (object)model.data_inventario ?? DBNull.Value;
                    Comando.Parameters.Add("@nome_inventario", SqlDbType.NVarChar).Value = model.nome_inventario;
                    // The change timestamp comes from the model, so the caller must set it before
                    // calling.
                    Comando.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    Comando.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    Comando.Parameters.Add("@inventario_id", SqlDbType.Int).Value = model.inventario_id;


                    Comando.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : InventarioDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Adds one product line to an inventory and, like InserirRegistro, returns the same model
        /// with inventario_produto_id filled from SCOPE_IDENTITY.
        /// </summary>
        public InventarioProduto InserirInventarioProduto(InventarioProduto model)
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText = "INSERT INTO inventario_produto" +
                        "(inventario_id," +
                        "produto_id," +
                        "preco_custo, "+
                        "quantidade, " +
                        "usuario_cadastro_id " +
                        " ) " +
                        " VALUES" +
                        "(@inventario_id," +
                        "@produto_id," +
                        "@preco_custo," +
                        "@quantidade,"+
                        "@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";

                    Comando.Parameters.Add("@inventario_id", SqlDbType.Int).Value = model.inventario_id;
                    Comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    Comando.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
                    Comando.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    Comando.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                     

                    Comando.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    Comando.ExecuteNonQuery();

                    // The identity comes back through the @id output parameter declared just
                    // above.
                    model.inventario_produto_id = Convert.ToInt32(Comando.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : BalancoProdutoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;

        }

        /// <summary>
        /// Locates the line by its own key inventario_produto_id and rewrites inventario_id, cost
        /// and quantity; produto_id is not part of the SET list, so the product of a line never
        /// changes here.
        /// </summary>
        public void AtualizarInventarioProduto(InventarioProduto model)
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText = "" +
                    " UPDATE inventario_produto" +
                    "     SET inventario_id = @inventario_id," +
                    "          preco_custo = @preco_custo," +
                    "           quantidade  = @quantidade" +
                    "   WHERE inventario_produto_id = @inventario_produto_id";

                    // Because inventario_id is in the SET list, passing a different id moves the
                    // line to that inventory.
                    Comando.Parameters.Add("@inventario_id", SqlDbType.Int).Value = model.inventario_id;
                    Comando.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
                    Comando.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;

                    Comando.Parameters.Add("@inventario_produto_id", SqlDbType.Int).Value = model.inventario_produto_id;

                  
                    Comando.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : InventarioDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes the header row by inventario_id and returns true only when the database reports
        /// at least one affected row, so an unknown id yields false.
        /// </summary>
        public bool ExcluirRegistro(Inventario model)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {

                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText = "DELETE FROM inventario WHERE inventario_id=@inventario_id";

                    Comando.Parameters.Add("@inventario_id", SqlDbType.Int).Value = model.inventario_id;

                    if (Comando.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bRetorno;

        }

        /// <summary>
        /// Matches on the pair of inventory and product rather than on the line key, so every line
        /// of that product in that inventory is removed at once. Returns true when at least one row
        /// was deleted.
        /// </summary>
        public bool ExcluirRegistroProduto( int idInventario, int idProduto)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {

                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText = "DELETE FROM inventario_produto WHERE inventario_id=@inventario_id AND produto_id=@produto_id";

                    Comando.Parameters.Add("@inventario_id", SqlDbType.Int).Value = idInventario;
                    Comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = idProduto;
                    

                    if (Comando.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bRetorno;

        }


        public List<Inventario> ListaTodosRegistros(Inventario model)
        {
            return new List<Inventario>(TodosRegistros(""));
        }

        /// <summary>
        /// Only Keys[0] is used, as the inventario_id; an empty array raises an
        /// IndexOutOfRangeException when the parameter is built.
        /// </summary>
        public Inventario LocalizarRegistro(params object[] Keys)
        {
            Inventario ListaRegistros = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE inventario_id=@inventario_id";

                    command.Parameters.Add("@inventario_id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // With no matching row the method returns null rather than an empty
                        // object.
                        if (reader.HasRows)
                        {
                            ListaRegistros = new Inventario();
                            reader.Read();
                            // Although the base query selects eight columns, only id, date and
                            // name are copied into the model.
                            ListaRegistros.inventario_id = reader.GetInt32(0);
                            ListaRegistros.data_inventario = (reader.IsDBNull(1) == true ? (DateTime?)null : reader.GetDateTime(1));
                            // GetString throws on a NULL name, so a row with an empty name column
                            // fails here.
                            ListaRegistros.nome_inventario = reader.GetString(2);

                        }

                    }


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ListaRegistros;
        }

        /// <summary>
        /// Runs whatever SQL text the caller passes and loads the full result into a new DataTable
        /// through SqlDataAdapter.Fill.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand BalancoProdutoComando = _connection.CreateCommand())
            {
                BalancoProdutoComando.CommandType = CommandType.Text;
                BalancoProdutoComando.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter daBalancoProduto = new SqlDataAdapter(BalancoProdutoComando);
                    DataTable dt = new DataTable();

                    daBalancoProduto.Fill(dt);

                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

        }


        /// <summary>
        /// This is an iterator: the command only executes once the result is enumerated, and the
        /// reader and command stay open until enumeration ends or is disposed.
        /// </summary>
        public IEnumerable<Inventario> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())

            {
                command.CommandType = CommandType.Text;

                // The filter text is appended verbatim after the base query, so a caller passes a
                // complete clause such as "WHERE empresa_id = 3"; an empty string means no filter.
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
                        // Each row yields a new Inventario with the same three mapped fields as
                        // LocalizarRegistro.
                        yield return new Inventario()
                        {
                            inventario_id = reader.GetInt32(0),
                            data_inventario = (reader.IsDBNull(1) == true ? (DateTime?)null : reader.GetDateTime(1)),
                            nome_inventario = reader.GetString(2)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns the total inventory value as the sum of quantity times cost over the lines of
        /// one inventory. For lines (2 × 5.50) and (3 × 1.00) the result is 11.00 + 3.00 = 14.00.
        /// </summary>
        public decimal TotalInventario(int IdInventario)
        {
            decimal Total = 0;
            try
            {
                using (SqlCommand BalancoProdutoComando = _connection.CreateCommand())
                {

                    BalancoProdutoComando.CommandType = CommandType.Text;
                    // SUM with no GROUP BY always returns a single row, even when the inventory
                    // has no lines.
                    BalancoProdutoComando.CommandText = " SELECT SUM(QUANTIDADE*PRECO_CUSTO) AS TOTAL from inventario_produto WHERE inventario_id=@Id";

                    BalancoProdutoComando.Parameters.Add("@Id", SqlDbType.Int).Value = IdInventario;


                    using (SqlDataReader Leitura = BalancoProdutoComando.ExecuteReader())
                    {
                        if (Leitura.HasRows)
                        {
                            Leitura.Read();
                            // With no lines that row holds NULL, which is turned into 0.
                            Total = Leitura.IsDBNull(0) == true ? 0 : Leitura.GetDecimal(0);
                        }

                    }


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Total;
        }

        /// <summary>
        /// Counts the distinct products in an inventory rather than its rows. Grouping by
        /// produto_id gives one result row per product and the loop counts those rows, so lines for
        /// products 7, 7 and 9 give 2.
        /// </summary>
        public int TotalItens(int IdInventario)
        {
            int Total = 0;
            try
            {
                using (SqlCommand BalancoProdutoComando = _connection.CreateCommand())
                {

                    BalancoProdutoComando.CommandType = CommandType.Text;
                    // The COUNT column is selected but never read; only the number of groups
                    // matters.
                    BalancoProdutoComando.CommandText = " SELECT COUNT(*) AS TOTAL, produto_id from inventario_produto WHERE inventario_id=@Id GROUP BY produto_id";

                    BalancoProdutoComando.Parameters.Add("@Id", SqlDbType.Int).Value = IdInventario;


                    using (SqlDataReader Leitura = BalancoProdutoComando.ExecuteReader())
                    {
                        if (Leitura.HasRows)
                        {
                            while(Leitura.Read())
                            {
                                // An inventory with no lines produces no groups, so the total
                                // stays 0.
                                Total++;
                            }
                           
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Total;
        }
    }
}
