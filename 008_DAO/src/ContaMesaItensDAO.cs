/*
 * Reads and writes rows of the conta_mesa_itens table through a single SqlConnection that the
 * caller supplies and must already have opened. Writes run as parameterized text commands, and
 * most of them can join a caller's SqlTransaction. Single-row and list reads all reuse one SELECT
 * joined to produto and map its eighteen columns by ordinal into ContaMesaItens. Items can point
 * at a parent item through conta_mesa_itens_id_pai, and children are moved or deleted only by the
 * separate "Filhos" methods, so callers pair those calls with the ones for the parent. Aggregate
 * methods return the subtotal and item counts for one bill.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace DAO
{
    public class ContaMesaItensDAO
    {
        /// <summary>
        /// Shared by every command this class creates; the class never opens, closes or disposes
        /// it, so its lifetime belongs to the caller.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Only stores the reference; the connection must be open before any method here executes a
        /// command.
        /// </summary>
        public ContaMesaItensDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        string sSqlPadrao = " SELECT "+
        " C.conta_mesa_itens_id, "+
        " C.conta_mesa_id, "+
        " C.cardapio_id, "+
        " P.nome_produto, "+
        " C.quantidade, "+
        " C.preco_venda, "+
        " C.valor_taxa_servico, "+
        " C.valor_couvert, "+
        " C.valor_desconto, "+
        " C.valor_gorjeta, "+
        " C.observacoes, "+
        " C.data_cadastro, "+
        " C.vendedor_id, "+
        " C.comissao_guia, "+
        " C.comissao_garcon, "+
        " C.pizza_mista, "+
        " C.lugar, "+
        " C.composicao_pizza " +
        " FROM "+
        " conta_mesa_itens "+
        " C (NOLOCk) "+
        " INNER JOIN produto P (NOLOCk) "+
        " ON (P.produto_id = C.cardapio_id) ";

        /// <summary>
        /// Inserts one item and returns the same model instance with conta_mesa_itens_id filled
        /// from the new identity value. Columns not listed (service fee, cover, discount, tip,
        /// data_cadastro, status_pedido) are left to whatever the table defines for them.
        /// </summary>
        public ContaMesaItens InserirRegistro(ContaMesaItens model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // The insert and SET @id run in one batch, so SCOPE_IDENTITY returns the
                    // identity generated by this INSERT and not one produced by a trigger in
                    // another scope.
                    command.CommandText = " INSERT INTO conta_mesa_itens " +
                    " ( conta_mesa_id, " +
                    " cardapio_id, " +
                    " quantidade, " +
                    " vendedor_id, " +
                    " preco_venda, " +
                    " observacoes, " +
                    " comissao_guia, " +
                    " pizza_mista, " +
                    " lugar, " +
                    " conta_mesa_itens_id_pai," + 
                    " comissao_garcon," +
                    " composicao_pizza " +
                    " ) " +
                    " VALUES " +
                    " ( @conta_mesa_id, " +
                    " @cardapio_id, " +
                    " @quantidade, " +
                    " @vendedor_id, " +
                    " @preco_venda, " +
                    " @observacoes, " +
                    " @comissao_guia, " +
                    " @pizza_mista, " +
                    " @lugar, " +
                    " @conta_mesa_itens_id_pai, " +
                    " @comissao_garcon, " +
                    " @composicao_pizza " +
                    " ) " +
                    " SET @id = SCOPE_IDENTITY()";

                    // The parent id is sent unchanged; ExcluirRegistroFilhos treats a value of 0
                    // as "no parent".
                    command.Parameters.Add("@conta_mesa_itens_id_pai", SqlDbType.Int).Value = model.conta_mesa_itens_id_pai;

                    command.Parameters.Add("@comissao_guia", SqlDbType.Decimal).Value = model.comissao_guia;
                    command.Parameters.Add("@comissao_garcon", SqlDbType.Decimal).Value = model.comissao_garcon;
                    command.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;

                    command.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;
                    command.Parameters.Add("@cardapio_id", SqlDbType.Int).Value = model.cardapio_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    command.Parameters.Add("@observacoes", SqlDbType.NVarChar).Value = model.observacoes;
                    command.Parameters.Add("@pizza_mista", SqlDbType.NVarChar).Value = model.pizza_mista;
                    command.Parameters.Add("@composicao_pizza", SqlDbType.NVarChar).Value = model.composicao_pizza;
                    command.Parameters.Add("@lugar", SqlDbType.NVarChar).Value = model.lugar;
                    // AddWithValue with the int 0 types @id as Int32; because it is an output
                    // parameter, it holds the new identity after ExecuteNonQuery.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // When null, the command runs outside any transaction. ADO.NET refuses to
                    // execute a command without its Transaction set while the connection has a
                    // pending local transaction, so callers inside one must pass it.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();

                    // Copies the identity back into the model. Example: if the table's last
                    // identity was 41, the model comes back with conta_mesa_itens_id = 41 +
                    // increment.
                    model.conta_mesa_itens_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Overwrites every editable column of the row identified by model.conta_mesa_itens_id. It
        /// takes no transaction, so it cannot run while the connection has a pending local
        /// transaction. It leaves the parent link, status_pedido and the monetary extras untouched,
        /// and an unknown id updates nothing without any signal.
        /// </summary>
        public void AtualizarRegistro(ContaMesaItens model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_mesa_itens " +
                    " SET " +
                    " conta_mesa_id = @conta_mesa_id, "+
                    " cardapio_id = @cardapio_id, " +
                    " quantidade = @quantidade, " +
                    " preco_venda = @preco_venda, " +
                    " comissao_garcon = @comissao_garcon, " +
                    " comissao_guia = @comissao_guia, " +
                    " vendedor_id = @vendedor_id, " +
                    " pizza_mista = @pizza_mista, " +
                    " lugar = @lugar, " +
                    " observacoes = @observacoes," +
                    " composicao_pizza = @composicao_pizza " +

                    " WHERE conta_mesa_itens_id = @conta_mesa_itens_id";

                    command.Parameters.Add("@lugar", SqlDbType.NVarChar).Value = model.lugar;
                    command.Parameters.Add("@pizza_mista", SqlDbType.NVarChar).Value = model.pizza_mista;
                    command.Parameters.Add("@comissao_guia", SqlDbType.Decimal).Value = model.comissao_guia;
                    command.Parameters.Add("@comissao_garcon", SqlDbType.Decimal).Value = model.comissao_garcon;
                    command.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;

                    command.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;
                    command.Parameters.Add("@cardapio_id", SqlDbType.Int).Value = model.cardapio_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    command.Parameters.Add("@observacoes", SqlDbType.NVarChar).Value = model.observacoes;
                    command.Parameters.Add("@composicao_pizza", SqlDbType.NVarChar).Value = model.composicao_pizza;
                    command.Parameters.Add("@conta_mesa_itens_id", SqlDbType.Int).Value = model.conta_mesa_itens_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Moves one item to another bill by rewriting only conta_mesa_id and vendedor_id. Example:
        /// a model with id 40 and conta_mesa_id 7 makes item 40 belong to bill 7. Its children stay
        /// behind unless TransferirRegistrosFilhos is called with the same model.
        /// </summary>
        public void TransferirRegistro(ContaMesaItens model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_mesa_itens " +
                    " SET " +
                    " vendedor_id = @vendedor_id, " +
                    " conta_mesa_id = @conta_mesa_id " +

                    " WHERE conta_mesa_itens_id = @conta_mesa_itens_id";

                    command.Parameters.Add("@conta_mesa_itens_id", SqlDbType.Int).Value = model.conta_mesa_itens_id;
                    command.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;
                    command.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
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
        /// Uses model.conta_mesa_itens_id as the parent key, so the caller passes the parent item.
        /// Example: the rows with conta_mesa_itens_id_pai = 40 move to model.conta_mesa_id. The
        /// children's vendedor_id is not changed, and running this in the same transaction as
        /// TransferirRegistro keeps parent and children together.
        /// </summary>
        public void TransferirRegistrosFilhos(ContaMesaItens model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_mesa_itens " +
                    " SET " +
                    " conta_mesa_id = @conta_mesa_id " +

                    " WHERE conta_mesa_itens_id_pai = @conta_mesa_itens_id";

                    command.Parameters.Add("@conta_mesa_itens_id", SqlDbType.Int).Value = model.conta_mesa_itens_id;
                    command.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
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
        /// Returns true when at least one row was deleted and false when the id matched nothing.
        /// Child rows pointing at this item are not removed.
        /// </summary>
        public bool ExcluirRegistro(ContaMesaItens model, SqlTransaction Tran)
        {
            bool Resultado = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM conta_mesa_itens "
                    + " WHERE conta_mesa_itens_id=@conta_mesa_itens_id";

                    command.Parameters.Add("@conta_mesa_itens_id", SqlDbType.Int).Value = model.conta_mesa_itens_id;

                    if (Tran != null) { command.Transaction = Tran; }

                    if (command.ExecuteNonQuery() > 0)
                        Resultado = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Resultado;
        }

        /// <summary>
        /// Deletes every row whose parent id equals the model's own conta_mesa_itens_id_pai, which
        /// is all rows sharing that parent, the model itself included when it is a child. Returns
        /// true only if something was deleted.
        /// </summary>
        public bool ExcluirRegistroFilhos(ContaMesaItens model, SqlTransaction Tran)
        {
            bool Resultado = false;

            try
            {

                // A parent id of 0 means there is nothing to match, so the method returns false
                // without touching the database; the return inside try skips the command entirely.
                if (model.conta_mesa_itens_id_pai == 0)
                {
                    return false;
                }

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM conta_mesa_itens "
                    + " WHERE conta_mesa_itens_id_pai=@conta_mesa_itens_id_pai";

                    command.Parameters.Add("@conta_mesa_itens_id_pai", SqlDbType.Int).Value = model.conta_mesa_itens_id_pai;

                    if (Tran != null) { command.Transaction = Tran; }

                    if (command.ExecuteNonQuery() > 0)
                        Resultado = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Resultado;
        }

        public bool ExcluirProdutosTrasferidos(string Resultado, SqlTransaction Tran)
        {
            bool Sucesso = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    string[] ids = (Resultado ?? "").Split(',');
                    List<string> nomes = new List<string>();
                    for (int i = 0; i < ids.Length; i++)
                    {
                        nomes.Add("@id" + i);
                        // Each entry is trimmed of spaces and then of single quotes, so both
                        // quoted and unquoted ids are accepted. The NVarChar values are converted
                        // to the column's numeric type by SQL Server, and an entry that is not a
                        // number makes the statement fail with a conversion error.
                        command.Parameters.Add("@id" + i, SqlDbType.NVarChar).Value = ids[i].Trim().Trim('\'');
                    }

                    command.CommandText = "DELETE FROM conta_mesa_itens "
                    + " WHERE conta_mesa_itens_id in ( " + string.Join(", ", nomes) + " ) ";

                    // Assigned unconditionally; a null value simply runs the delete outside a
                    // transaction.
                    command.Transaction = Tran;

                    if (command.ExecuteNonQuery() > 0)
                        Sucesso = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Sucesso;
        }

        /// <summary>
        /// Same list handling as ExcluirProdutosTrasferidos, but it matches
        /// conta_mesa_itens_id_pai, so it removes the children of the listed items rather than the
        /// items themselves.
        /// </summary>
        public bool ExcluirProdutosFilhosTrasferidos(string Resultado, SqlTransaction Tran)
        {
            bool Sucesso = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    string[] ids = (Resultado ?? "").Split(',');
                    List<string> nomes = new List<string>();
                    for (int i = 0; i < ids.Length; i++)
                    {
                        nomes.Add("@id" + i);
                        command.Parameters.Add("@id" + i, SqlDbType.NVarChar).Value = ids[i].Trim().Trim('\'');
                    }

                    command.CommandText = "DELETE FROM conta_mesa_itens "
                    + " WHERE conta_mesa_itens_id_pai in ( " + string.Join(", ", nomes) + " ) ";

                    command.Transaction = Tran;

                    if (command.ExecuteNonQuery() > 0)
                        Sucesso = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Sucesso;
        }

        /// <summary>
        /// Looks up one item by Keys[0], the only element used; an empty array throws
        /// IndexOutOfRangeException. Returns null when no row matches. Columns 3, 7, 10 and 12 are
        /// read without a NULL check, so a NULL in nome_produto, valor_couvert, observacoes or
        /// vendedor_id makes the read throw.
        /// </summary>
        public ContaMesaItens LocalizarRegistro(params object[] Keys)
        {
            ContaMesaItens model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                    " WHERE C.conta_mesa_itens_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows guarantees the single Read call lands on a row; only that first
                        // row is mapped.
                        if (reader.HasRows)
                        {
                            model = new ContaMesaItens();

                            reader.Read();

                            model.conta_mesa_itens_id = reader.GetInt32(0);
                            model.conta_mesa_id = reader.GetInt32(1);
                            model.cardapio_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0;
                            model.nome_cardapio = reader.GetString(3);
                            model.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                            model.preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                            model.valor_taxa_servico = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                            model.valor_couvert = reader.GetDecimal(7);
                            model.valor_desconto = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            model.valor_gorjeta = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                            model.observacoes = reader.GetString(10);
                            // data_cadastro stays nullable in the model, unlike the numeric
                            // columns, where NULL becomes 0.
                            model.data_cadastro = reader.IsDBNull(11) ? (DateTime?)null : reader.GetDateTime(11);
                            model.vendedor_id = reader.GetInt32(12);
                            model.comissao_guia = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                            model.comissao_garcon = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                            // Missing text in the pizza and seat columns becomes an empty string,
                            // so callers can compare without null checks.
                            model.pizza_mista = !reader.IsDBNull(15) ? reader.GetString(15) : "";
                            model.lugar = !reader.IsDBNull(16) ? reader.GetString(16) : "";
                            model.composicao_pizza = !reader.IsDBNull(17) ? reader.GetString(17) : "";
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
        /// Filters by bill id instead of item id but maps only the first returned row. With no
        /// ORDER BY, which item of a multi-item bill comes back is not defined, and null means the
        /// bill has no items.
        /// </summary>
        public ContaMesaItens LocalizarRegistroConta(params object[] Keys)
        {
            ContaMesaItens model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                    " WHERE C.conta_mesa_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new ContaMesaItens();

                            reader.Read();

                            model.conta_mesa_itens_id = reader.GetInt32(0);
                            model.conta_mesa_id = reader.GetInt32(1);
                            model.cardapio_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0;
                            model.nome_cardapio = reader.GetString(3);
                            model.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                            model.preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                            model.valor_taxa_servico = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                            model.valor_couvert = reader.GetDecimal(7);
                            model.valor_desconto = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            model.valor_gorjeta = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                            model.observacoes = reader.GetString(10);
                            model.data_cadastro = reader.IsDBNull(11) ? (DateTime?)null : reader.GetDateTime(11);
                            model.vendedor_id = reader.GetInt32(12);
                            model.comissao_guia = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                            model.comissao_garcon = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                            model.pizza_mista = !reader.IsDBNull(15) ? reader.GetString(15) : "";
                            model.lugar = !reader.IsDBNull(16) ? reader.GetString(16) : "";
                            model.composicao_pizza = !reader.IsDBNull(17) ? reader.GetString(17) : "";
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
        /// Iterator method: nothing executes until the caller starts enumerating, and the command
        /// and reader stay open on the shared connection until enumeration ends or is disposed.
        /// cWHERE is appended verbatim, so it must carry its own WHERE keyword and may add ORDER
        /// BY. A null cWHERE concatenates as nothing and behaves like an empty one.
        /// </summary>
        public IEnumerable<ContaMesaItens> TodosRegistros(string cWHERE)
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
                        ContaMesaItens model = new ContaMesaItens();

                        model.conta_mesa_itens_id = reader.GetInt32(0);
                        model.conta_mesa_id = reader.GetInt32(1);
                        model.cardapio_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0;
                        model.nome_cardapio = reader.GetString(3);
                        model.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        // Unlike the single-row lookups, preco_venda is read here without a NULL
                        // check, so a NULL price throws during enumeration.
                        model.preco_venda = reader.GetDecimal(5);
                        model.valor_taxa_servico = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                        model.valor_couvert = reader.GetDecimal(7);
                        model.valor_desconto = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                        model.valor_gorjeta = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                        model.observacoes = reader.GetString(10);
                        model.data_cadastro = reader.IsDBNull(11) ? (DateTime?)null : reader.GetDateTime(11);
                        model.vendedor_id = reader.GetInt32(12);

                        model.comissao_guia = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                        model.comissao_garcon = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                        model.pizza_mista = !reader.IsDBNull(15) ? reader.GetString(15) : "";
                        model.lugar = !reader.IsDBNull(16) ? reader.GetString(16) : "";
                        model.composicao_pizza = !reader.IsDBNull(17) ? reader.GetString(17) : "";

                        yield return model;
                    }
                }
            }
        }

        public IEnumerable<FechamentoContaItens> FechamentoContaItens(string cSQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = cSQL;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        FechamentoContaItens model = new FechamentoContaItens();

                        model.produto_id = reader.GetInt32(0);
                        model.quantidade = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0;
                        model.preco_venda = reader.GetDecimal(2);
                        model.valor_desconto = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0;
                        model.valor_despesa = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        model.total_item = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                        model.baixar_materia_prima_venda = !reader.IsDBNull(6) ? reader.GetString(6) : "";

                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Sums quantidade × preco_venda for the bill's rows whose pizza_mista is 'N'; rows with
        /// any other value, or NULL, are excluded. Example: rows (2, 10.50) and (1, 4.00) give
        /// 25.00.
        /// </summary>
        public decimal SubTotal(int IdContaMesa)
        {
            decimal subtotal = 0;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " SELECT SUM(quantidade * preco_venda) AS subtotal " +
                    " FROM conta_mesa_itens (NOLOCK)"
                    + " WHERE pizza_mista='N' AND conta_mesa_id =@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdContaMesa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            // SUM over no matching rows still yields one row holding NULL, which
                            // becomes 0 here.
                            subtotal = !reader.IsDBNull(0) ? reader.GetDecimal(0) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return subtotal;
        }

        /// <summary>
        /// Counts the bill's rows with pizza_mista = 'N', the same filter SubTotal uses, so the
        /// count and the subtotal describe the same set of items.
        /// </summary>
        public int TotalRegistros(int IdContaMesa) {

            int qtd = 0;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " SELECT COUNT(*) AS subtotal " +
                    " FROM conta_mesa_itens (NOLOCK)" +
                    " WHERE pizza_mista = 'N' AND conta_mesa_id =@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdContaMesa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            // COUNT(*) always returns one non-NULL row, so the NULL branch never
                            // changes the result.
                            qtd = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return qtd;
        }

        /// <summary>
        /// Counts the bill's rows whose cardapio_id is none of the three configured pizza menu ids,
        /// with no pizza_mista filter. Rows with a NULL cardapio_id are not counted, because NULL
        /// NOT IN (...) is never true. The three settings must not be null, or Trim throws.
        /// </summary>
        public int TotalRegistrosComPizzasFilhasSemPizzaMae(int IdContaMesa)
        {

            int qtd = 0;

            // Empty settings are rewritten in the shared static configuration itself, so the "0"
            // stays visible to every later reader of these settings, not just this query.
            if (ConfiguracaoSistema.CardapioIdPizzaGrande == "")
            {
                ConfiguracaoSistema.CardapioIdPizzaGrande = "0";
            }
            if (ConfiguracaoSistema.CardapioIdPizzaMedia == "")
            {
                ConfiguracaoSistema.CardapioIdPizzaMedia = "0";
            }
            if (ConfiguracaoSistema.CardapioIdPizzaPequena == "")
            {
                ConfiguracaoSistema.CardapioIdPizzaPequena = "0";
            }

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " SELECT COUNT(*) AS subtotal " +
                    " FROM conta_mesa_itens (NOLOCK)" +
                    " WHERE cardapio_id not in ( @pizza_grande, @pizza_media, @pizza_pequena )" +
                    " AND conta_mesa_id =@Id";

                    // The settings travel as NVarChar and are converted to the column's numeric
                    // type when compared; a non-numeric setting makes the query fail.
                    command.Parameters.Add("@pizza_grande", SqlDbType.NVarChar).Value = ConfiguracaoSistema.CardapioIdPizzaGrande.Trim();
                    command.Parameters.Add("@pizza_media", SqlDbType.NVarChar).Value = ConfiguracaoSistema.CardapioIdPizzaMedia.Trim();
                    command.Parameters.Add("@pizza_pequena", SqlDbType.NVarChar).Value = ConfiguracaoSistema.CardapioIdPizzaPequena.Trim();
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdContaMesa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            qtd = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return qtd;
        }


        /// <summary>
        /// Updates only status_pedido for one item and takes no transaction. sSqlPadrao does not
        /// select status_pedido, so none of the read methods here return the value written.
        /// </summary>
        public void AtualizarStatusPedido(ContaMesaItens model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_mesa_itens " +
                    " SET " +
                    " status_pedido = @status_pedido " +

                    " WHERE conta_mesa_itens_id = @conta_mesa_itens_id";

                    command.Parameters.Add("@status_pedido", SqlDbType.NVarChar).Value = model.status_pedido;
                    command.Parameters.Add("@conta_mesa_itens_id", SqlDbType.Int).Value = model.conta_mesa_itens_id;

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
