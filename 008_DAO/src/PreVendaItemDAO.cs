/*
 * Reads and writes pre-sale item rows (pre_venda_item) in SQL Server over one caller-supplied
 * SqlConnection, and also touches the related sngpc_movimento, pre_venda and nf_saida tables. Each
 * write method builds a parameterized SqlCommand, attaches the optional SqlTransaction when one is
 * given, executes it and rethrows any exception. Grouping several writes atomically is therefore
 * up to the caller, who must pass the same transaction to each. The single-row, list and DataTable
 * reads share the column list in sSqlPadrao and map result columns by position. Methods taking a
 * comma-separated id string build their IN lists through MontarParametrosIn, and the IEnumerable
 * readers are lazy iterators that keep a data reader open while enumerated.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Data access for pre-sale items; it holds no state besides the connection, so one instance
    /// can serve any number of calls on that connection.
    /// </summary>
    public class PreVendaItemDAO
    {
        /// <summary>
        /// Shared by every method; no method opens or closes it, so the caller must open it before
        /// calls that use ExecuteNonQuery or ExecuteReader, which fail on a closed connection.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = @" SELECT OI.pre_venda_item_id ,  OI.pre_venda_id,  OI.produto_id,  P.nome_produto,
    OI.preco_custo,  OI.preco_venda,  OI.percentual_acrescimo ,  OI.acrescimos ,  
OI.percentual_desconto,  OI.descontos,  OI.quantidade,  OI.preco_vendido,  OI.total_item,  OI.observacao ,  OI.data_validade ,
  OI.entrega ,  P.ean_principal,  U.sigla_saida ,  OI.reservar_estoque,  OI.sngpc_movimento_id,  OI.local_estoque_id,  OI.produto_id_kit  FROM pre_venda_item OI (NOLOCK) 
  INNER JOIN produto P (NOLOCK) ON (p.produto_id = OI.produto_id) INNER JOIN unidade_medida U (NOLOCK) ON (U.unidade_medida_id = P.unidade_medida_id) ";

        /// <summary>
        /// Only stores the connection; it is neither opened nor validated here.
        /// </summary>
        public PreVendaItemDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        private static string MontarParametrosIn(SqlCommand command, string Notas)
        {
            List<string> nomes = new List<string>();
            if (!string.IsNullOrEmpty(Notas))
            {
                foreach (string parte in Notas.Split(','))
                {
                    int id;
                    if (int.TryParse(parte.Trim().Trim('\''), out id))
                    {
                        // The suffix is the count of names already accepted, so names stay
                        // consecutive even when pieces are skipped, and they cannot clash because
                        // each call works on a fresh command.
                        string nome = "@nota" + nomes.Count;
                        command.Parameters.Add(nome, SqlDbType.Int).Value = id;
                        nomes.Add(nome);
                    }
                }
            }
            // With no usable id the list becomes IN (NULL); a comparison with NULL is never true,
            // so the query returns no rows instead of failing on an empty IN ().
            return nomes.Count > 0 ? string.Join(",", nomes) : "NULL";
        }

        /// <summary>
        /// Inserts one item and writes the new identity back into model.pre_venda_item_id,
        /// returning the same instance it received. If anything fails the message goes to
        /// MsgErroException.GeraMsgException and the exception is rethrown, so no partial model is
        /// returned.
        /// </summary>
        public PreVendaItem InserirRegistro(PreVendaItem model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY is read in the same batch so it returns the identity created
                    // by this INSERT, not one created by triggers or other sessions, and it comes
                    // back through the @id output parameter.
                    cmd.CommandText = @" INSERT INTO pre_venda_item
(pre_venda_id ,  produto_id ,  preco_custo ,  preco_venda ,  preco_vendido ,  percentual_acrescimo ,
 acrescimos ,  percentual_desconto ,
 descontos ,  quantidade ,  total_item ,  data_validade ,  reservar_estoque ,
 entrega ,   sngpc_movimento_id , 
 local_estoque_id , produto_id_kit ,quantidade_kit ,  observacao )

 VALUES (@pre_venda_id ,  @produto_id ,  @preco_custo ,  @preco_venda ,  @preco_vendido ,  @percentual_acrescimo ,
 @acrescimos ,  @percentual_desconto ,
 @descontos ,  @quantidade ,  @total_item ,  @data_validade ,  @reservar_estoque ,
 @entrega ,   @sngpc_movimento_id , @local_estoque_id , @produto_id_kit , @quantidade_kit , @observacao ) 
 SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@quantidade_kit", SqlDbType.Decimal).Value = model.quantidade_kit;
                    cmd.Parameters.Add("@produto_id_kit", SqlDbType.Int).Value = model.produto_id_kit;
					cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
					cmd.Parameters.Add("@sngpc_movimento_id", SqlDbType.Int).Value = model.sngpc_movimento_id;
                    // Strings are given no size, so SqlClient infers it from the value. A null
                    // string in Value means the parameter is treated as not supplied, so
                    // reservar_estoque and observacao need non-null values; only data_validade
                    // below is mapped to DBNull.
                    cmd.Parameters.Add("@reservar_estoque", SqlDbType.NVarChar).Value = model.reservar_estoque;
                    cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id; 
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
                    cmd.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@preco_vendido", SqlDbType.Decimal).Value = model.preco_vendido;
                    cmd.Parameters.Add("@percentual_acrescimo", SqlDbType.Decimal).Value = model.percentual_acrescimo;
                    cmd.Parameters.Add("@acrescimos", SqlDbType.Decimal).Value = model.acrescimos;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto; 
                    cmd.Parameters.Add("@descontos", SqlDbType.Decimal).Value = model.descontos;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@total_item", SqlDbType.Decimal).Value = model.total_item;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    // A nullable date without a value must be sent as DBNull.Value to store SQL
                    // NULL.
                    if (model.data_validade.HasValue)
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add("@entrega", SqlDbType.Int).Value = model.entrega;
                    // AddWithValue with 0 makes @id an Int parameter; its direction is Output so
                    // the value set by SET @id is available after execution.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // When the connection has a pending transaction, SqlClient requires the
                    // command to carry it, so callers inside a transaction must pass it here.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();
                    // Read only after ExecuteNonQuery, since output parameters are filled when the
                    // command completes.
                    model.pre_venda_item_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception Ex)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaItemDAO.InsereRegistro\n Erro :" + Ex.Message);
                throw Ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites every listed column of the row identified by model.pre_venda_item_id with the
        /// model's values. produto_id_kit and quantidade_kit are not in the SET list, so an update
        /// leaves them as they were inserted. If no row has that id, nothing changes and no error
        /// is raised.
        /// </summary>
        public void AtualizarRegistro(PreVendaItem model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE pre_venda_item 
 SET 
       pre_venda_id = @pre_venda_id , 
 produto_id =  @produto_id  , 
 preco_custo =  @preco_custo  , 
 preco_venda =  @preco_venda  , 
 preco_vendido =  @preco_vendido  , 
 percentual_acrescimo =  @percentual_acrescimo  , 
 acrescimos =  @acrescimos  , 
 percentual_desconto =  @percentual_desconto  , 
 descontos =  @descontos  , 
 quantidade =  @quantidade  , 
 total_item =  @total_item  , 
 data_validade =  @data_validade  , 
 reservar_estoque = @reservar_estoque ,
entrega = @entrega ,
sngpc_movimento_id= @sngpc_movimento_id,
local_estoque_id= @local_estoque_id,
 observacao =  @observacao      
    WHERE pre_venda_item_id = @pre_venda_item_id";

                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
					cmd.Parameters.Add("@sngpc_movimento_id", SqlDbType.Int).Value = model.sngpc_movimento_id;
                    cmd.Parameters.Add("@reservar_estoque", SqlDbType.NVarChar).Value = model.reservar_estoque;
                    cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
                    cmd.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@preco_vendido", SqlDbType.Decimal).Value = model.preco_vendido;
                    cmd.Parameters.Add("@percentual_acrescimo", SqlDbType.Decimal).Value = model.percentual_acrescimo;
                    cmd.Parameters.Add("@acrescimos", SqlDbType.Decimal).Value = model.acrescimos;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@descontos", SqlDbType.Decimal).Value = model.descontos;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@total_item", SqlDbType.Decimal).Value = model.total_item;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    if (model.data_validade.HasValue)
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add("@entrega", SqlDbType.Int).Value = model.entrega;
                    cmd.Parameters.Add("@pre_venda_item_id", SqlDbType.Int).Value = model.pre_venda_item_id;

                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception Ex)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaItemDAO.AtualizarRegistro\n Erro :" + Ex.Message);
                throw Ex;
            }
        }

        /// <summary>
        /// Clears the stock-reservation flag of every item of one pre-sale, switching 'S' to 'N'.
        /// Rows already holding another value are not touched, so calling it twice has the same
        /// effect as calling it once.
        /// </summary>
        public void AtualizarPreVendaFlagReservaEstoque(int IdPreVenda, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"UPDATE 
                                                  pre_venda_item
                                              SET
                                                  reservar_estoque = 'N' 
                                              WHERE 
                                                    pre_venda_id = @pre_venda_id AND
                                                    reservar_estoque = 'S'";

                    cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = IdPreVenda;

                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();

                }

            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Deletes one item by its id and then, if the model carries a non-zero sngpc_movimento_id,
        /// deletes that movement row as well. Returns true when either delete removed a row; for
        /// example, an item already deleted but with an existing movement still yields true. The
        /// two deletes are only atomic when a transaction is passed.
        /// </summary>
        public bool ExcluirRegistro(PreVendaItem model, SqlTransaction tran)
        {
            bool retorno = false;
             
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                   
                    // Todos os itens da pré venda e o movimento do sngpc

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM pre_venda_item " +
                                      " WHERE pre_venda_item_id=@Id";
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.pre_venda_item_id;

                    if (tran != null) cmd.Transaction = tran;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }

                    if (model.sngpc_movimento_id != 0)
                    {
                        if (tran != null) cmd.Transaction = tran;

                        // The same command is reused: @Id from the first statement stays in the
                        // collection unused, and the second id goes in under a new name, @Id2, so
                        // the two parameters do not collide.
                        cmd.CommandText = "DELETE FROM sngpc_movimento " +
                                      " WHERE sngpc_movimento_id=@Id2";
                        cmd.Parameters.Add("@Id2", System.Data.SqlDbType.Int).Value = model.sngpc_movimento_id;
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            retorno = true;
                        }
                    }
                    


                }
            }
            catch (Exception Ex)
            {
                // Propaga o Erro
                throw Ex;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes every item of a pre-sale in one statement and returns false only when the
        /// pre-sale had no items. Unlike ExcluirRegistro, it does not delete any sngpc_movimento
        /// rows.
        /// </summary>
        public bool ExcluirRegistroTodos(int idPrevenda, SqlTransaction tran)
        {
            bool retorno = false;

            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM pre_venda_item " +
                                      " WHERE pre_venda_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = idPrevenda;

                    if (tran != null) cmd.Transaction = tran;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                    


                }
            }
            catch (Exception Ex)
            {
                // Propaga o Erro
                throw Ex;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes items matching both the pre-sale and the product id, so if the same product
        /// appears on several lines of the pre-sale, all of them are removed at once; the model's
        /// item id is not used.
        /// </summary>
        public bool ExcluirRegistroProdutoSemEstoque(PreVendaItem model, SqlTransaction tran)
        {
            bool retorno = false;

            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM pre_venda_item " +
                                      " WHERE pre_venda_id=@pre_venda_id AND produto_id = @produto_id";
                    cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id; ;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;

                    if (tran != null) cmd.Transaction = tran;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }



                }
            }
            catch (Exception Ex)
            {
                // Propaga o Erro
                throw Ex;
            }

            return retorno;
        }

        /// <summary>
        /// Loads one item by id, taking only Keys[0] as the pre_venda_item_id; an empty Keys array
        /// raises IndexOutOfRangeException. Returns null when no row matches. The command gets no
        /// transaction, so it cannot run on a connection with a pending transaction.
        /// </summary>
        public PreVendaItem LocalizarRegistro(params object[] Keys)
        {
            PreVendaItem model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE OI.pre_venda_item_id=@Id";
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        // The id is the table key, so at most one row is expected and only the
                        // first is read.
                        if (r.HasRows)
                        {
                            model = new PreVendaItem();

                            r.Read();

                            model.pre_venda_item_id = r.GetInt32(0);
                            model.pre_venda_id = r.GetInt32(1);
                            model.produto_id = r.GetInt32(2);
                            // Ordinals follow sSqlPadrao. Strings at 3, 13, 16, 17 and 18 and the
                            // non-nullable numbers are read without a NULL check, so a NULL there
                            // throws; only the date and the ids at 19 to 21 are null-checked.
                            model.NomeProduto = r.GetString(3);
                            model.preco_custo = r.GetDecimal(4);
                            model.preco_venda = r.GetDecimal(5);
                            model.percentual_acrescimo = r.GetDecimal(6);
                            model.acrescimos = r.GetDecimal(7);
                            model.percentual_desconto = r.GetDecimal(8);
                            model.descontos = r.GetDecimal(9);
                            model.quantidade = r.GetDecimal(10);
                            model.preco_vendido = r.GetDecimal(11);
                            model.total_item = r.GetDecimal(12);
                            model.observacao = r.GetString(13);
                            model.data_validade = r.IsDBNull(14) ? (DateTime?)null : r.GetDateTime(14);
                            model.entrega = r.GetInt32(15);
                            model.Ean = r.GetString(16);
                            model.UnidadeSaida = r.GetString(17);
                            model.reservar_estoque = r.GetString(18);
                            // NULL foreign ids are stored as 0, which ExcluirRegistro later treats
                            // as having no movement.
                            model.sngpc_movimento_id = (!r.IsDBNull(19)) ? r.GetInt32(19) : 0;
                            model.local_estoque_id = (!r.IsDBNull(20)) ? r.GetInt32(20) : 0;
							model.produto_id_kit = (!r.IsDBNull(21)) ? r.GetInt32(21) : 0;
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
        /// Returns all items of one pre-sale as a DataTable whose column names and order come from
        /// sSqlPadrao. SqlDataAdapter.Fill opens the connection itself if it is closed and closes
        /// it afterwards; if it is already open, Fill leaves it open.
        /// </summary>
        public DataTable carragaItens(int IdOrcamento)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSqlPadrao + " WHERE OI.pre_venda_id=@Id";
                cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdOrcamento;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataTable Dt = new System.Data.DataTable();
                    da.Fill(Dt);
                    return Dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

        }

        /// <summary>
        /// Lazily yields every item of a pre-sale, newest id first. The query runs when enumeration
        /// starts, not when the method is called. The reader and command stay open until
        /// enumeration ends or the enumerator is disposed, so the connection cannot run another
        /// command meanwhile unless it allows multiple active result sets.
        /// </summary>
        public IEnumerable<PreVendaItem> TodosRegistros(int IdPreVenda)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao + " WHERE OI.pre_venda_id=@Id  ORDER BY OI.pre_venda_item_id DESC";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdPreVenda;

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        // Same ordinal mapping as LocalizarRegistro, but produto_id_kit at column
                        // 21 is not read, so it keeps its default in these objects.
                        yield return new PreVendaItem
                        {
                            pre_venda_item_id = reader.GetInt32(0),
                            pre_venda_id = reader.GetInt32(1),
                            produto_id = reader.GetInt32(2),
                            NomeProduto = reader.GetString(3),
                            preco_custo = reader.GetDecimal(4),
                            preco_venda = reader.GetDecimal(5),
                            percentual_acrescimo = reader.GetDecimal(6),
                            acrescimos = reader.GetDecimal(7),
                            percentual_desconto = reader.GetDecimal(8),
                            descontos = reader.GetDecimal(9),
                            quantidade = reader.GetDecimal(10),
                            preco_vendido = reader.GetDecimal(11),
                            total_item = reader.GetDecimal(12),
                            observacao = reader.GetString(13),
                            data_validade = reader.IsDBNull(14) ? (DateTime?)null : reader.GetDateTime(14),
                            entrega = reader.GetInt32(15),
                            Ean = reader.GetString(16),
                            UnidadeSaida = reader.GetString(17),
                            reservar_estoque = reader.GetString(18),
                            sngpc_movimento_id = (!reader.IsDBNull(19)) ? reader.GetInt32(19) : 0,
                            local_estoque_id = (!reader.IsDBNull(20)) ? reader.GetInt32(20) : 0
							}
						;
                    }
                }
            }
        }

        /// <summary>
        /// Counts the items of a pre-sale. COUNT(*) without GROUP BY always returns exactly one
        /// row, even for an unknown id, so the loop reads once and the result is 0 when there are
        /// no items.
        /// </summary>
        public int TotalRegistros(int IdPreVenda)
        {
            int registro = 0;

            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "SELECT COUNT(*) from pre_venda_item (nolock) WHERE pre_venda_id=@Id ";
                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdPreVenda;
                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        registro = r.GetInt32(0);
                        break;
                    }
                }
            }

            return registro;
        }

        /// <summary>
        /// Lazily yields invoice lines built by merging the items of several pre-sales; the ids in
        /// Notas are matched against pre_venda_id. Rows are grouped by product, unit, sold price,
        /// CFOP and CST, and quantity, additions, discounts, total and cost are summed. Example:
        /// product 7 sold at 10.00 with quantities 2 and 3 in two pre-sales gives one line with
        /// quantity 5; at 10.00 and 11.00 it gives two lines.
        /// </summary>
        public IEnumerable<POJOS.NfSaidaItens> GerarNotaItens(string Notas)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                // MontarParametrosIn runs while the string is built, adding its parameters to this
                // same command before CommandText is set, which is all that matters because
                // parameters are bound at execution.
                string sSql = @"SELECT
                 NS.produto_id ,
                 P.unidade_medida_id , 
                 SUM(NS.quantidade) , 
                 NS.preco_vendido , 
                 SUM(NS.acrescimos) , 
                 SUM(NS.descontos) , 
                 SUM(NS.total_item),
                 SUM(NS.preco_custo),
                 P.CFOP_SAIDA_NFE,
                 P.CST_SAIDA
             FROM pre_venda_item  NS(NOLOCK) 
            INNER JOIN produto P(NOLOCK) 
            ON P.produto_id = NS.produto_id
            WHERE NS.pre_venda_id IN (" + MontarParametrosIn(command, Notas) + @") 
		  GROUP BY 
            NS.produto_id ,
                 P.unidade_medida_id , 
				     NS.preco_vendido ,
				   P.CFOP_SAIDA_NFE ,
                 P.CST_SAIDA
  ";

                command.CommandType = CommandType.Text;
                command.CommandText = sSql;

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new NfSaidaItens
                        {
                            produto_id = reader.GetInt32(0),
                            unidademedida_id = reader.GetInt32(1),
                            quantidade = reader.GetDecimal(2),
                            preco_venda = reader.GetDecimal(3),
                            valor_despesas = reader.GetDecimal(4),
                            valor_desconto = reader.GetDecimal(5),
                            valor_total = reader.GetDecimal(6),
                            valor_custo = reader.GetDecimal(7),
                            cfop = reader.GetString(8),
                            cst = reader.GetString(9)

						};

                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields one PreVenda per matching pre-sale id, with only nf_saida_id filled. Two
        /// pre-sales pointing to the same invoice yield that invoice id twice. A NULL nf_saida_id
        /// makes GetInt32 throw during enumeration.
        /// </summary>
        public IEnumerable<POJOS.PreVenda> RetonarNfSaidaId_Pre_venda(string Notas)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                string sSql = @"SELECT
                  nf_saida_id
              FROM pre_venda (NOLOCK) 
             WHERE pre_venda_id IN (" + MontarParametrosIn(command, Notas) + @") ";

                command.CommandType = CommandType.Text;
                command.CommandText = sSql;

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new PreVenda { nf_saida_id = reader.GetInt32(0) };

                    }
                }
            }
        }

        /// <summary>
        /// Like RetonarNfSaidaId, but it only returns invoices whose status_sefaz is 3 or 101; ids
        /// in Notas that are not in those states are left out.
        /// </summary>
        public IEnumerable<PreVenda> RetonarNfSaidaIdCanceladas(string Notas)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                string sSql = @"SELECT
                  nf_saida_id,
                  modelo
             FROM nf_saida (NOLOCK) 
            WHERE status_sefaz in (3,101) and nf_saida_id IN (" + MontarParametrosIn(command, Notas) + @") ";

                command.CommandType = CommandType.Text;
                command.CommandText = sSql;

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        // A NULL modelo becomes an empty string, so callers never see null there.
                        yield return new PreVenda { nf_saida_id = reader.GetInt32(0), modelo_nota = !reader.IsDBNull(1) ? reader.GetString(1) : "" };

                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields the id and model of each invoice in nf_saida whose id appears in Notas,
        /// with no status filter. Ids that are not found simply produce nothing.
        /// </summary>
        public IEnumerable<PreVenda> RetonarNfSaidaId(string Notas)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                string sSql = @"SELECT
                  nf_saida_id,
                  modelo
             FROM nf_saida (NOLOCK) 
            WHERE nf_saida_id IN (" + MontarParametrosIn(command, Notas) + @") ";

                command.CommandType = CommandType.Text;
                command.CommandText = sSql;

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new PreVenda { nf_saida_id = reader.GetInt32(0), modelo_nota = !reader.IsDBNull(1) ? reader.GetString(1) : "" };

                    }
                }
            }
        }
        /// <summary>
        /// Runs the caller's complete SQL text as given, with no parameters, and lazily maps each
        /// row by position. The query must return, in order: quantity, unit, EAN, product name,
        /// sold price, subtotal, discounts, total, cubic metres, reference and additions, with the
        /// matching decimal or string types. Every NULL becomes 0 or an empty string, so the
        /// objects never contain null strings.
        /// </summary>
        public IEnumerable<PreVendaItem> PreVendaItens(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new PreVendaItem
                        {
                            quantidade = !reader.IsDBNull(0) ? reader.GetDecimal(0) : Decimal.Zero,
                            UnidadeSaida = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Ean = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            NomeProduto = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            preco_vendido = !reader.IsDBNull(4) ? reader.GetDecimal(4) : Decimal.Zero,
                            sub_total = !reader.IsDBNull(5) ? reader.GetDecimal(5) : Decimal.Zero,
                            descontos = !reader.IsDBNull(6) ? reader.GetDecimal(6) : Decimal.Zero,
                            total_item = !reader.IsDBNull(7) ? reader.GetDecimal(7) : Decimal.Zero,
                            metro_cubico = !reader.IsDBNull(8) ? reader.GetDecimal(8) : Decimal.Zero,
                            Referencia = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            acrescimos = !reader.IsDBNull(10) ? reader.GetDecimal(10) : Decimal.Zero

							};
                    }
                }
            }
        }

        /// <summary>
        /// Same column contract as PreVendaItens, except that position 9 must be a binary column,
        /// which is cast to byte[] as foto; a NULL there gives a null foto rather than an empty
        /// array, and Referencia is not filled.
        /// </summary>
        public IEnumerable<PreVendaItem> PreVendaItensFoto(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new PreVendaItem
                        {
                            quantidade = !reader.IsDBNull(0) ? reader.GetDecimal(0) : Decimal.Zero,
                            UnidadeSaida = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Ean = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            NomeProduto = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            preco_vendido = !reader.IsDBNull(4) ? reader.GetDecimal(4) : Decimal.Zero,
                            sub_total = !reader.IsDBNull(5) ? reader.GetDecimal(5) : Decimal.Zero,
                            descontos = !reader.IsDBNull(6) ? reader.GetDecimal(6) : Decimal.Zero,
                            total_item = !reader.IsDBNull(7) ? reader.GetDecimal(7) : Decimal.Zero,
                            metro_cubico = !reader.IsDBNull(8) ? reader.GetDecimal(8) : Decimal.Zero,
                            foto = !reader.IsDBNull(9) ? (byte[])reader[9] : null,
                            acrescimos = !reader.IsDBNull(10) ? reader.GetDecimal(10) : Decimal.Zero
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Writes only the discount value and percentage of one item. total_item is left as stored,
        /// and AtualizarTotalItem does not use the discount, so any total that should reflect it
        /// has to be written through AtualizaValores or AtualizarRegistro.
        /// </summary>
        public void AtualizarDesconto(PreVendaItem model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE pre_venda_item 
 SET 
       
 descontos =  @valor_desconto , 
 
    percentual_desconto =  @percentual_desconto 
    
    WHERE pre_venda_item_id = @pre_venda_item_id";

                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.descontos;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@pre_venda_item_id", SqlDbType.Int).Value = model.pre_venda_item_id;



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
        }

        /// <summary>
        /// Recomputes total_item on the server from the stored quantidade and preco_vendido, so any
        /// new price or quantity must be saved before this call; only model.pre_venda_item_id is
        /// used. Example: 3 × 2.335 = 7.005, which SQL ROUND to two places turns into 7.01.
        /// </summary>
        public void AtualizarTotalItem(PreVendaItem model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE pre_venda_item 
 SET 
       
 total_item =  round(quantidade * preco_vendido,2) 
    WHERE pre_venda_item_id = @pre_venda_item_id";

                    cmd.Parameters.Add("@pre_venda_item_id", SqlDbType.Int).Value = model.pre_venda_item_id;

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
        }

        /// <summary>
        /// Mirror of AtualizarDesconto for additions: writes acrescimos and percentual_acrescimo
        /// for one item and recomputes nothing else.
        /// </summary>
        public void AtualizarAcrescimo(PreVendaItem model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE pre_venda_item 
 SET 
       
 acrescimos =  @acrescimos , 
 
    percentual_acrescimo =  @percentual_acrescimo 
    
    WHERE pre_venda_item_id = @pre_venda_item_id";

                    cmd.Parameters.Add("@acrescimos", SqlDbType.Decimal).Value = model.acrescimos;
                    cmd.Parameters.Add("@percentual_acrescimo", SqlDbType.Decimal).Value = model.percentual_acrescimo;
                    cmd.Parameters.Add("@pre_venda_item_id", SqlDbType.Int).Value = model.pre_venda_item_id;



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
        }

        /// <summary>
        /// Stores the list price, sold price and total exactly as they are in the model; there is
        /// no consistency check between them, so the caller must have derived total_item already.
        /// </summary>
        public void AtualizaValores(PreVendaItem model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE pre_venda_item 
 SET 
       
 preco_venda  =  @preco_venda , 
 
       preco_vendido  =  @preco_vendido , 
 
       total_item  =  @total_item 
    
    WHERE 
		 pre_venda_item_id = @pre_venda_item_id";

                    cmd.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@preco_vendido", SqlDbType.Decimal).Value = model.preco_vendido;
                    cmd.Parameters.Add("@total_item", SqlDbType.Decimal).Value = model.total_item;
                    cmd.Parameters.Add("@pre_venda_item_id", SqlDbType.Int).Value = model.pre_venda_item_id;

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
        }

        /// <summary>
        /// Makes two updates in order: first it sets the stock location on every item of the
        /// pre-sale, then it stores idModeloDoc in the pre-sale's tipo_documento_fiscal_id. Without
        /// a transaction the first update stays committed even if the second one fails.
        /// </summary>
        public void AtualizaModeloNF(int idPrevenda, int idModeloDoc, int IdLocalEstoque, SqlTransaction Tran)
        {
            try
            {

                // Atrualiza o item 
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE pre_venda_item 
                                        SET 
       
                                        local_estoque_id =  @local_estoque_id 
    
                                        WHERE pre_venda_id = @idPrevenda";

                    cmd.Parameters.Add("@idPrevenda", SqlDbType.Int).Value = idPrevenda;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = IdLocalEstoque;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();
                }

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE pre_venda 
                                            SET 
                                           tipo_documento_fiscal_id =  @tipo_documento_fiscal_id
          
                                            WHERE pre_venda_id = @idPrevenda";

                    cmd.Parameters.Add("@idPrevenda", SqlDbType.Int).Value = idPrevenda;
                    cmd.Parameters.Add("@tipo_documento_fiscal_id", SqlDbType.Int).Value = idModeloDoc;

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
        }

        /// <summary>
        /// Returns the total quantity of one product over items of all pre-sales with status 'A'.
        /// No pre-sale is excluded, so the caller's own pre-sale is counted too if it has that
        /// status. Example: open pre-sales holding 2 and 1.5 units give 3.5.
        /// </summary>
        public decimal RetornaQuantidadeLancadaOutrasPreVendas(int ProdutoId)
        {
            string sSql = " select sum(a.quantidade) from pre_venda_item (nolock) a inner join pre_venda (nolock) b on(a.pre_venda_id = b.pre_venda_id) where b.status_pre_venda = 'A'";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql + " AND a.produto_id = @Id ";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = ProdutoId;

                    using (var r = command.ExecuteReader())
                    {
                        if (r.HasRows)
                        {
                            r.Read();
                            // SUM over no matching rows returns one row holding NULL, which is
                            // mapped to zero here; the return after the try is reached only if no
                            // row comes back at all.
                            return ((!r.IsDBNull(0)) ? r.GetDecimal(0) : Decimal.Zero);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return Decimal.Zero;
        }
    }
}
