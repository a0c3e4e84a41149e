/*
 * Reads and writes rows of the ordem_servico_item table over a SQL Server connection supplied by
 * the caller, mapping each row to or from an OrdemServicoItem. The insert, full update, delete and
 * discount-only update bind every value as a typed parameter and accept an optional transaction.
 * The read methods all start from the same SELECT text (sSqlPadrao), so column positions 0–22 are
 * fixed and every mapper reads by index. The list methods are iterators that yield one item per
 * row and keep the command and reader open until the caller finishes enumerating. Most methods
 * pass failures to MsgErroException.GeraMsgException and then rethrow them.
 */
using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DAO
{
    /// <summary>
    /// Every method runs on the one connection given to the constructor, and none of them opens or
    /// closes it. The caller must open it before any call and keep it open for as long as a
    /// returned sequence is being enumerated.
    /// </summary>
    public class OrdemServicoItemDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// This is the base SELECT that every read method extends with its own WHERE clause.
        /// Columns 0–14 are the item's own fields, 15–17 are product name, EAN and unit
        /// abbreviation, 18 is the technician's name, 19–20 are plate and model from the order, 21
        /// is the technician's sales commission and 22 is the order's emission date. Because every
        /// join is INNER, an item whose technician has no PESSOA_VENDA row, or whose product has no
        /// unit, is left out of every result. The NOLOCK hints let reads see uncommitted rows.
        /// </summary>
        private string sSqlPadrao = " SELECT a.ordem_servico_item_id, a.ordem_servico_id, a.produto_id, " +
            " a.tecnico_id, a.preco_custo, a.preco_venda, a.preco_vendido, a.valor_desconto, a.quantidade, " +
            " a.total_item, a.observacao, a.percentual_desconto, a.peca_servico, a.reservar_estoque, " +
            " a.local_estoque_id, b.nome_produto, b.ean_principal, u.sigla_saida, p.nome_pessoa, " +
            "OS.placa, OS.modelo, pv.comissao_venda, OS.data_emissao  " +
            " FROM ordem_servico_item (NOLOCK) a " +
            " INNER JOIN PRODUTO (NOLOCK) b ON (a.produto_id=b.produto_id) " +
            " INNER JOIN ordem_servico (NOLOCK) OS ON (OS.ordem_servico_id=a.ordem_servico_id) " +
            " INNER JOIN PESSOA (NOLOCK) p ON (a.tecnico_id=p.pessoa_id) " +
            " INNER JOIN PESSOA_VENDA (NOLOCK) pv ON (a.tecnico_id=pv.pessoa_id) " +
            " INNER JOIN unidade_medida (NOLOCK) U ON (b.unidade_medida_id=U.unidade_medida_id) ";

        /// <summary>
        /// The connection is kept as given, and its lifetime stays with the caller.
        /// </summary>
        public OrdemServicoItemDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Inserts the item, ignoring any incoming ordem_servico_item_id, and then writes the
        /// generated key back into model. The same instance is returned, so the caller's object and
        /// the return value are one object.
        /// </summary>
        public OrdemServicoItem InserirRegistro(OrdemServicoItem model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The trailing SET @id = SCOPE_IDENTITY() runs in the same batch as the
                    // insert. It therefore returns the identity created by this statement, not one
                    // produced by a trigger on another table.
                    cmd.CommandText = "INSERT INTO ordem_servico_item (ordem_servico_id, produto_id, tecnico_id, preco_custo, " +
                        "preco_venda, preco_vendido, valor_desconto, quantidade, total_item, observacao, " +
                        "percentual_desconto, peca_servico, reservar_estoque, local_estoque_id) " +
                        "VALUES(@ordem_servico_id, @produto_id, @tecnico_id, @preco_custo, @preco_venda, " +
                        "@preco_vendido, @valor_desconto, @quantidade, @total_item, @observacao, " +
                        "@percentual_desconto, @peca_servico, @reservar_estoque, @local_estoque_id) SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@ordem_servico_id", SqlDbType.Int).Value = model.ordem_servico_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@tecnico_id", SqlDbType.Int).Value = model.tecnico_id;
                    cmd.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
                    cmd.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@preco_vendido", SqlDbType.Decimal).Value = model.preco_vendido;
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@total_item", SqlDbType.Decimal).Value = model.total_item;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@peca_servico", SqlDbType.NVarChar).Value = model.peca_servico;
                    cmd.Parameters.Add("@reservar_estoque", SqlDbType.NVarChar).Value = model.reservar_estoque;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;

                    // AddWithValue(…, 0) infers Int for the output parameter. The numeric
                    // SCOPE_IDENTITY result comes back as an int that Convert.ToInt32 can read.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // With a null Tran the insert runs and commits on its own. Passing the
                    // caller's transaction makes it commit or roll back together with the caller's
                    // other statements.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();

                    // Output parameters are filled only once the command completes, so this read
                    // must come after ExecuteNonQuery.
                    model.ordem_servico_item_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                // The message is handed to the helper first, and the rethrow then lets the caller
                // still see the failure and roll back its transaction.
                MsgErroException.GeraMsgException("Metodo: InserirRegistro -  Erro:" + ex.Message);
                throw ex;
            }
            return model;

        }
        /// <summary>
        /// Overwrites all fourteen editable columns of the row matching
        /// model.ordem_servico_item_id; the key itself is never changed. If no row matches, nothing
        /// is updated and no error is raised.
        /// </summary>
        public void AtualizarRegistro(OrdemServicoItem model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "UPDATE ordem_servico_item SET ordem_servico_id = @ordem_servico_id, produto_id = @produto_id, tecnico_id = @tecnico_id, preco_custo = @preco_custo, preco_venda = @preco_venda, preco_vendido = @preco_vendido, valor_desconto = @valor_desconto, quantidade = @quantidade, total_item = @total_item, observacao = @observacao, percentual_desconto = @percentual_desconto, peca_servico = @peca_servico, reservar_estoque = @reservar_estoque, local_estoque_id = @local_estoque_id WHERE ordem_servico_item_id = @ordem_servico_item_id";

                    cmd.Parameters.Add("@ordem_servico_item_id", SqlDbType.Int).Value = model.ordem_servico_item_id;
                    cmd.Parameters.Add("@ordem_servico_id", SqlDbType.Int).Value = model.ordem_servico_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@tecnico_id", SqlDbType.Int).Value = model.tecnico_id;
                    cmd.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
                    cmd.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@preco_vendido", SqlDbType.Decimal).Value = model.preco_vendido;
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@total_item", SqlDbType.Decimal).Value = model.total_item;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@peca_servico", SqlDbType.NVarChar).Value = model.peca_servico;
                    cmd.Parameters.Add("@reservar_estoque", SqlDbType.NVarChar).Value = model.reservar_estoque;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {

                MsgErroException.GeraMsgException("Metodo: AtualizarRegistro -  Erro:" + ex.Message);
                throw ex;
            }

        }
        /// <summary>
        /// Deletes by key only; no other field of model is read. It returns true only when at least
        /// one row was removed. For an unsaved item with id 0, or a row that is already gone, the
        /// result is false rather than an exception.
        /// </summary>
        public bool ExcluirRegistro(OrdemServicoItem model, SqlTransaction Tran)
        {
            bool status = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM ordem_servico_item " +
                                      " WHERE ordem_servico_item_id = @id";

                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.ordem_servico_item_id;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        status = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo: ExcluirRegistro -  Erro:" + ex.Message);
                throw ex;
            }
            return status;
        }
        /// <summary>
        /// Changes only valor_desconto and percentual_desconto. total_item and preco_vendido stay
        /// as stored, so a recomputed total needs a separate AtualizarRegistro call.
        /// </summary>
        public void AtualizarDesconto(OrdemServicoItem model, SqlTransaction Tran)
        {

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE ordem_servico_item " +
                                      " SET " +
                                      " valor_desconto =  @valor_desconto , " +
                                      "    percentual_desconto =  @percentual_desconto " +
                                      "    WHERE ordem_servico_item_id = @ordem_servico_item_id";

                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@ordem_servico_item_id", SqlDbType.Int).Value = model.ordem_servico_item_id;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Unlike the other write methods, this one passes nothing to GeraMsgException, and
                // the exception goes straight to the caller.
                throw ex;
            }


        }
        /// <summary>
        /// Looks up a single item by Keys[0], bound as Int; any further keys are ignored. It
        /// returns null when no row matches. Only columns 0–17 are mapped here, so nome_tecnico,
        /// placa, modelo, percentual_comissao and data_emissao keep their defaults. No transaction
        /// is assigned to the command.
        /// </summary>
        public OrdemServicoItem LocalizarRegistro(params object[] Keys)
        {
            OrdemServicoItem model = null;
            try
            {

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE a.ordem_servico_item_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var dados = cmd.ExecuteReader())
                    {
                        // The key comes from an identity column, so at most one row is expected,
                        // and only the first row read is mapped.
                        if (dados.HasRows)
                        {
                            model = new OrdemServicoItem();
                            dados.Read();

                            // Each NULL maps to 0 or "" instead of throwing. For example, a NULL
                            // observacao becomes "" and a NULL local_estoque_id becomes 0.
                            model.ordem_servico_item_id = dados.IsDBNull(0) ? 0 : dados.GetInt32(0);
                            model.ordem_servico_id = dados.IsDBNull(1) ? 0 : dados.GetInt32(1);
                            model.produto_id = dados.IsDBNull(2) ? 0 : dados.GetInt32(2);
                            model.tecnico_id = dados.IsDBNull(3) ? 0 : dados.GetInt32(3);
                            model.preco_custo = dados.IsDBNull(4) ? 0 : dados.GetDecimal(4);
                            model.preco_venda = dados.IsDBNull(5) ? 0 : dados.GetDecimal(5);
                            model.preco_vendido = dados.IsDBNull(6) ? 0 : dados.GetDecimal(6);
                            model.valor_desconto = dados.IsDBNull(7) ? 0 : dados.GetDecimal(7);
                            model.quantidade = dados.IsDBNull(8) ? 0 : dados.GetDecimal(8);
                            model.total_item = dados.IsDBNull(9) ? 0 : dados.GetDecimal(9);
                            model.observacao = dados.IsDBNull(10) ? "" : dados.GetString(10);
                            model.percentual_desconto = dados.IsDBNull(11) ? 0 : dados.GetDecimal(11);
                            model.peca_servico = dados.IsDBNull(12) ? "" : dados.GetString(12);
                            model.reservar_estoque = dados.IsDBNull(13) ? "" : dados.GetString(13);
                            model.local_estoque_id = dados.IsDBNull(14) ? 0 : dados.GetInt32(14);
                            model.nome_produto = dados.IsDBNull(15) ? "" : dados.GetString(15);
                            model.ean = dados.IsDBNull(16) ? "" : dados.GetString(16);
                            model.unidade_medida = dados.IsDBNull(17) ? "" : dados.GetString(17);

                        }
                    }
                }
            }
            catch (Exception ex)
            {

                MsgErroException.GeraMsgException("Metodo: LocalizarRegistro -  Erro:" + ex.Message);
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// idItem is compared with ordem_servico_id, so the method returns every item of one
        /// service order. As an iterator it runs no SQL until enumeration starts, and Tran must
        /// still be active at that point. The reader stays open until enumeration ends or the
        /// enumerator is disposed. While it is open, other commands on the same connection can fail
        /// unless the connection allows multiple active result sets.
        /// </summary>
        public IEnumerable<OrdemServicoItem> TodosRegistros(int idItem, SqlTransaction Tran)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao + " WHERE a.ordem_servico_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = idItem;

                if (Tran != null)
                {
                    command.Transaction = Tran;
                }

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {

                        // All 23 columns are mapped here. Column 21, PESSOA_VENDA.comissao_venda,
                        // lands in percentual_comissao, and a NULL data_emissao stays null instead
                        // of becoming a default date.
                        var model = new OrdemServicoItem
                        {
                            ordem_servico_item_id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                            ordem_servico_id = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                            produto_id = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                            tecnico_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3),
                            preco_custo = reader.IsDBNull(4) ? 0 : reader.GetDecimal(4),
                            preco_venda = reader.IsDBNull(5) ? 0 : reader.GetDecimal(5),
                            preco_vendido = reader.IsDBNull(6) ? 0 : reader.GetDecimal(6),
                            valor_desconto = reader.IsDBNull(7) ? 0 : reader.GetDecimal(7),
                            quantidade = reader.IsDBNull(8) ? 0 : reader.GetDecimal(8),
                            total_item = reader.IsDBNull(9) ? 0 : reader.GetDecimal(9),
                            observacao = reader.IsDBNull(10) ? "" : reader.GetString(10),
                            percentual_desconto = reader.IsDBNull(11) ? 0 : reader.GetDecimal(11),
                            peca_servico = reader.IsDBNull(12) ? "" : reader.GetString(12),
                            reservar_estoque = reader.IsDBNull(13) ? "" : reader.GetString(13),
                            local_estoque_id = reader.IsDBNull(14) ? 0 : reader.GetInt32(14),
                            nome_produto = reader.IsDBNull(15) ? "" : reader.GetString(15),
                            ean = reader.IsDBNull(16) ? "" : reader.GetString(16),
                            unidade_medida = reader.IsDBNull(17) ? "" : reader.GetString(17),
                            nome_tecnico = reader.IsDBNull(18) ? "" : reader.GetString(18),
                            placa = reader.IsDBNull(19) ? "" : reader.GetString(19),
                            modelo = reader.IsDBNull(20) ? "" : reader.GetString(20),
                            percentual_comissao = reader.IsDBNull(21) ? 0 : reader.GetDecimal(21),
                            data_emissao = reader.IsDBNull(22) ? null : (DateTime?)reader.GetDateTime(22)
                        };

                        yield return model;


                    }

                }
            }
        }

        public IEnumerable<OrdemServicoItem> TodosRegistrosSepararPecaServico(int idItem, string PecaServico, SqlTransaction Tran)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The filter is chosen by comparing with "" only, so any other value, including
                // whitespace, takes the filtered branch.
                if (PecaServico != "") { 
                    command.CommandText = sSqlPadrao + " WHERE a.ordem_servico_id=@Id and a.peca_servico=@PecaServico";
                } else { 
                    command.CommandText = sSqlPadrao + " WHERE a.ordem_servico_id=@Id"; 
                }
                    
                command.Parameters.Add("@Id", SqlDbType.Int).Value = idItem;
                command.Parameters.Add("@PecaServico", SqlDbType.NVarChar).Value = PecaServico;

                if (Tran != null)
                {
                    command.Transaction = Tran;
                }

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {

                        var model = new OrdemServicoItem
                        {
                            ordem_servico_item_id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                            ordem_servico_id = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                            produto_id = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                            tecnico_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3),
                            preco_custo = reader.IsDBNull(4) ? 0 : reader.GetDecimal(4),
                            preco_venda = reader.IsDBNull(5) ? 0 : reader.GetDecimal(5),
                            preco_vendido = reader.IsDBNull(6) ? 0 : reader.GetDecimal(6),
                            valor_desconto = reader.IsDBNull(7) ? 0 : reader.GetDecimal(7),
                            quantidade = reader.IsDBNull(8) ? 0 : reader.GetDecimal(8),
                            total_item = reader.IsDBNull(9) ? 0 : reader.GetDecimal(9),
                            observacao = reader.IsDBNull(10) ? "" : reader.GetString(10),
                            percentual_desconto = reader.IsDBNull(11) ? 0 : reader.GetDecimal(11),
                            peca_servico = reader.IsDBNull(12) ? "" : reader.GetString(12),
                            reservar_estoque = reader.IsDBNull(13) ? "" : reader.GetString(13),
                            local_estoque_id = reader.IsDBNull(14) ? 0 : reader.GetInt32(14),
                            nome_produto = reader.IsDBNull(15) ? "" : reader.GetString(15),
                            ean = reader.IsDBNull(16) ? "" : reader.GetString(16),
                            unidade_medida = reader.IsDBNull(17) ? "" : reader.GetString(17),
                            nome_tecnico = reader.IsDBNull(18) ? "" : reader.GetString(18),
                            placa = reader.IsDBNull(19) ? "" : reader.GetString(19),
                            modelo = reader.IsDBNull(20) ? "" : reader.GetString(20),
                            percentual_comissao = reader.IsDBNull(21) ? 0 : reader.GetDecimal(21),
                            data_emissao = reader.IsDBNull(22) ? null : (DateTime?)reader.GetDateTime(22)
                        };

                        yield return model;


                    }

                }
            }
        }

        /// <summary>
        /// cWHERE is appended verbatim after the base SELECT with one space between them. It must
        /// therefore be a complete clause that includes its keyword, such as "WHERE a.tecnico_id =
        /// 5 ORDER BY a.ordem_servico_id". An empty string returns every item in the table. No
        /// transaction is set on this command.
        /// </summary>
        public IEnumerable<OrdemServicoItem> ListaOrdemServicosItem(string cWHERE)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // A null cWHERE also passes this test and concatenates as empty, which produces
                // the base SELECT followed by a space and again returns all rows.
                if (cWHERE != "")
                {
                    command.CommandText = sSqlPadrao + " " + cWHERE;
                }
                else
                {
                    command.CommandText = sSqlPadrao;
                }

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {

                        var model = new OrdemServicoItem
                        {
                            ordem_servico_item_id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                            ordem_servico_id = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                            produto_id = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                            tecnico_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3),
                            preco_custo = reader.IsDBNull(4) ? 0 : reader.GetDecimal(4),
                            preco_venda = reader.IsDBNull(5) ? 0 : reader.GetDecimal(5),
                            preco_vendido = reader.IsDBNull(6) ? 0 : reader.GetDecimal(6),
                            valor_desconto = reader.IsDBNull(7) ? 0 : reader.GetDecimal(7),
                            quantidade = reader.IsDBNull(8) ? 0 : reader.GetDecimal(8),
                            total_item = reader.IsDBNull(9) ? 0 : reader.GetDecimal(9),
                            observacao = reader.IsDBNull(10) ? "" : reader.GetString(10),
                            percentual_desconto = reader.IsDBNull(11) ? 0 : reader.GetDecimal(11),
                            peca_servico = reader.IsDBNull(12) ? "" : reader.GetString(12),
                            reservar_estoque = reader.IsDBNull(13) ? "" : reader.GetString(13),
                            local_estoque_id = reader.IsDBNull(14) ? 0 : reader.GetInt32(14),
                            nome_produto = reader.IsDBNull(15) ? "" : reader.GetString(15),
                            ean = reader.IsDBNull(16) ? "" : reader.GetString(16),
                            unidade_medida = reader.IsDBNull(17) ? "" : reader.GetString(17),
                            nome_tecnico = reader.IsDBNull(18) ? "" : reader.GetString(18),
                            placa = reader.IsDBNull(19) ? "" : reader.GetString(19),
                            modelo = reader.IsDBNull(20) ? "" : reader.GetString(20),
                            percentual_comissao = reader.IsDBNull(21) ? 0 : reader.GetDecimal(21),
                            data_emissao = reader.IsDBNull(22) ? null : (DateTime?)reader.GetDateTime(22)
                        };

                        yield return model;

                        
                    }

                }
            }
        }
    }
}
