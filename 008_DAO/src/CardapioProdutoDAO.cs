using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;
using DB;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlTypes;

namespace DAO
{
    /// <summary>
    /// Dispose is empty, so disposing an instance leaves the shared connection open.
    /// </summary>
    public class CardapioProdutoDAO : IDao<CardapioProduto>, IDisposable
    {
        /// <summary>
        /// Borrowed connection, set once by the constructor and shared by all commands.
        /// </summary>
        private SqlConnection _connection = null;

        /// <summary>
        /// Ordinals are 0 row id, 1 cardapio_id, 2 produto_id, 3 nome_produto, 4 preco_venda, 5
        /// quantidade, 6 pizza and 7 preco_venda_produto. The INNER JOIN hides rows whose
        /// produto_id has no product, and appended filters must use the aliases C and P.
        /// </summary>
        private string sSqlPadrao = "SELECT C.cardapio_produto_id ,  C.cardapio_id , "+
                                    "C.produto_id ,  P.nome_produto,  C.preco_venda , C.quantidade , "+       
                                    "       C.pizza , C.preco_venda_produto "+
                                    "     FROM cardapio_produto C (NOLOCK) "+
                                    "     INNER JOIN produto P (NOLOCK) ON (P.produto_id=C.produto_id) ";
                                    
                                
        public CardapioProdutoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }
        /// <summary>
        /// Inserts one row and writes the identity, taken in the same batch through SCOPE_IDENTITY,
        /// into model.cardapio_produto_id before returning the same instance.
        /// </summary>
        public CardapioProduto InserirRegistro(CardapioProduto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO cardapio_produto ( cardapio_id , produto_id , "+
                                          "preco_venda, quantidade , pizza , preco_venda_produto ) "+
                                          "Values  ( @cardapio_id , @produto_id ,@preco_venda, @quantidade , @pizza , @preco_venda_produto ) "+
                                          "SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@cardapio_id", SqlDbType.Int).Value = model.cardapio_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@pizza", SqlDbType.NVarChar).Value = model.pizza;
                    // preco_venda_produto is bound as NVarChar, not Decimal, and is read back with
                    // GetString, so it carries whatever string the model holds rather than a
                    // number.
                    command.Parameters.Add("@preco_venda_produto", SqlDbType.NVarChar).Value = model.preco_venda_produto;
                    command.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;

                    // Output parameter, inferred as Int from the 0. It is read only after
                    // ExecuteNonQuery.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.cardapio_produto_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Logs the method name and error text, then rethrows. On failure the model's id
                // stays unset.
                MsgErroException.GeraMsgException("Metodo : CardapioProdutoDAO.InserirRegistro" + "\n" +
                                                        " Erro :" + ex.Message);

                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Rewrites every field, including cardapio_id and produto_id, so an update can move the
        /// row to another menu item or product. A row id that matches nothing changes no rows and
        /// raises no error.
        /// </summary>
        public void AtualizarRegistro(CardapioProduto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE cardapio_produto "+
                                            "SET cardapio_id = @cardapio_id,"+
                                          "     produto_id = @produto_id , "+
                                          "     quantidade = @quantidade , "+
                                          "     pizza = @pizza , "+
                                          "     preco_venda = @preco_venda , "+
                                          "     preco_venda_produto = @preco_venda_produto " +
                                          "   WHERE cardapio_produto_id = @cardapio_produto_id ";
                    command.Parameters.Add("@cardapio_id", SqlDbType.Int).Value = model.cardapio_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@pizza", SqlDbType.NVarChar).Value = model.pizza;
                    command.Parameters.Add("@preco_venda_produto", SqlDbType.NVarChar).Value = model.preco_venda_produto;
                    command.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    command.Parameters.Add("@cardapio_produto_id", SqlDbType.Int).Value = model.cardapio_produto_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CardapioProdutoDAO.AtualizarRegistro" + "\n" +
                                                        " Erro :" + ex.Message);

                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes one row by cardapio_produto_id and returns true only if a row was removed.
        /// </summary>
        public bool ExcluirRegistro(CardapioProduto model)
        {
            bool _Return = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM cardapio_produto " +
                                          " WHERE cardapio_produto_id=@cardapio_produto_id";
                    command.Parameters.Add("@cardapio_produto_id", SqlDbType.Int).Value = model.cardapio_produto_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        _Return = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _Return;
        }
        /// <summary>
        /// Clears all products of one menu item. Returns false when the item had none.
        /// </summary>
        public bool ExcluirCardapioProduto(int IdCardapio)
        {
            bool _Return = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM cardapio_produto " +
                                          " WHERE cardapio_id=@cardapio_id";
                    command.Parameters.Add("@cardapio_id", SqlDbType.Int).Value = IdCardapio;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        _Return = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _Return;
        }
        /// <summary>
        /// The model argument is ignored. Building the list runs the lazy query to completion.
        /// </summary>
        public List<CardapioProduto> ListaTodosRegistros(CardapioProduto model)
        {
            return new List<CardapioProduto>(TodosRegistros(""));
        }

        public CardapioProduto LocalizarRegistro(params object[] Keys)
        {
            CardapioProduto model=null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                        " WHERE C.cardapio_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new CardapioProduto();
                            reader.Read();
                            // No IsDBNull checks here: a NULL in any column, for example pizza or
                            // nome_produto, throws instead of mapping to a default.
                            model.cardapio_produto_id = reader.GetInt32(0);
                            model.cardapio_id = reader.GetInt32(1);
                            model.produto_id = reader.GetInt32(2);
                            model.nome_produto = reader.GetString(3);
                            model.preco_venda = reader.GetDecimal(4);
                            model.quantidade = reader.GetDecimal(5);
                            model.pizza = reader.GetString(6);
                            model.preco_venda_produto = reader.GetString(7);
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }
        public IEnumerable<CardapioProduto> TodosRegistros(string cWHERE)
        {
            // Iterator method: nothing runs until enumeration starts, and the command and reader
            // stay open on the shared connection until the loop ends or the enumerator is
            // disposed.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // cWHERE is appended verbatim and must begin with a space and its own WHERE.
                    // For example, " WHERE C.cardapio_id = 5" returns every product of item 5.
                    command.CommandText = sSqlPadrao +
                                          cWHERE;
                }
                using (var reader = command.ExecuteReader())
                {
                    // Yields one CardapioProduto per row with the same ordinals as
                    // LocalizarRegistro, and a NULL in any column throws here as well.
                    while (reader.Read())
                        yield return new CardapioProduto
                        {
                            cardapio_produto_id = reader.GetInt32(0),      // cardapio_produto_id
                            cardapio_id = reader.GetInt32(1),      //  cardapio_id
                            produto_id = reader.GetInt32(2),      //  produto_id
                            nome_produto = reader.GetString(3),      //  nome_produto
                            preco_venda = reader.GetDecimal(4),      //  preco_venda
                            quantidade = reader.GetDecimal(5),      //quantidade
                            pizza= reader.GetString(6),      //pizza  
                            preco_venda_produto = reader.GetString(7)      //  preco_venda_produto
                        };
                }
            }
        }
    }    
}
