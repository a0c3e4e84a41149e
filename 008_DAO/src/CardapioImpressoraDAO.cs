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
    public class CardapioImpressoraDAO : IDao<CardapioImpressora>, IDisposable
    {
        /// <summary>
        /// Connection set by the constructor and reused by every command; this class never opens or
        /// closes it.
        /// </summary>
        private SqlConnection _connection = null;

        /// <summary>
        /// Ordinals are 0 link id, 1 cardapio_id, 2 impressora_id and 3 nome_impressora. The INNER
        /// JOIN drops links whose impressora_id has no printer row, so such links are never
        /// returned. Filters appended to this query must use the aliases C and I.
        /// </summary>
        private string sSqlPadrao = "SELECT C.cardapio_impressora_id ,  C.cardapio_id , "+
                                    "C.impressora_id ,  I.nome_impressora "+
                                    "     FROM cardapio_impressora C (NOLOCK) "+
                                    "     INNER JOIN impressora I (NOLOCK) ON (I.impressora_id=C.impressora_id) ";
                                    
                                
        public CardapioImpressoraDAO(SqlConnection connection)
        {
            this._connection = connection;
        }
        /// <summary>
        /// Inserts one link and stores its identity, read in the same batch through SCOPE_IDENTITY,
        /// in model.cardapio_impressora_id before returning the same instance.
        /// </summary>
        public CardapioImpressora InserirRegistro(CardapioImpressora model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO cardapio_impressora ( cardapio_id , impressora_id ) "+
                                          "Values  ( @cardapio_id , @impressora_id ) "+
                                          "SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@cardapio_id", SqlDbType.Int).Value = model.cardapio_id;
                    command.Parameters.Add("@impressora_id", SqlDbType.Int).Value = model.impressora_id;
                    // Output parameter, inferred as Int from the 0, that holds the identity once
                    // ExecuteNonQuery returns.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.cardapio_impressora_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Logs the method name and error text, then rethrows, so the model's id is not set
                // on failure.
                MsgErroException.GeraMsgException("Metodo : CardapioImpressoraDAO.InserirRegistro" + "\n" +
                                                        " Erro :" + ex.Message);

                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Only impressora_id is changed. The link keeps its cardapio_id, and a link id that
        /// matches nothing changes no rows without an error.
        /// </summary>
        public void AtualizarRegistro(CardapioImpressora model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE cardapio_impressora "+
                                             "     SET impressora_id = @impressora_id "+
                                          "   WHERE cardapio_impressora_id = @cardapio_impressora_id ";
                    command.Parameters.Add("@impressora_id", SqlDbType.Int).Value = model.impressora_id;                    
                    command.Parameters.Add("@cardapio_impressora_id", SqlDbType.Int).Value = model.cardapio_impressora_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CardapioImpressoraDAO.AtualizarRegistro" + "\n" +
                                                        " Erro :" + ex.Message);

                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes one link by its own id and returns true only if a row was removed.
        /// </summary>
        public bool ExcluirRegistro(CardapioImpressora model)
        {
            bool _Return = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM cardapio_impressora " +
                                          " WHERE cardapio_impressora_id=@cardapio_impressora_id";
                    command.Parameters.Add("@cardapio_impressora_id", SqlDbType.Int).Value = model.cardapio_impressora_id;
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
        ///  delete c
		///from cardapio_impressora c 
		///inner join produto p on(c.cardapio_id=p.produto_id)
		///where p.grupo_id=IdGrupo
        /// </summary>
        public bool ExcluirGrupoImpressora(int IdGrupo)
        {
            // SQL Server multi-table DELETE: the alias c names the table rows are removed from,
            // and produto serves only the join. A link goes when its cardapio_id equals the
            // produto_id of a product whose grupo_id is the given group.
            string sSQL = "delete c " +
                          "from cardapio_impressora c " +
                          " inner join produto p on(c.cardapio_id=p.produto_id) " +
                          "where p.grupo_id=@grupo_id";

            bool _Return = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSQL;
                    command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = IdGrupo;
                    
                    // A group with no linked items returns false, not an error.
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
        /// Removes all printer links of one menu item. Returns false when the item had none.
        /// </summary>
        public bool ExcluirCardapioImpressora(int IdCardapio)
        {
            bool _Return = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM cardapio_impressora " +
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
        public List<CardapioImpressora> ListaTodosRegistros(CardapioImpressora model)
        {
            return new List<CardapioImpressora>(TodosRegistros(""));
        }

        /// <summary>
        /// Looks up by cardapio_id, not by the link's own id, and returns the first link found for
        /// that item, or null when it has none. Keys must hold at least one element.
        /// </summary>
        public CardapioImpressora LocalizarRegistro(params object[] Keys)
        {
            CardapioImpressora model=null;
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
                        // Reads only the first row. nome_impressora has no IsDBNull check, so a
                        // NULL printer name throws.
                        if (reader.HasRows)
                        {
                            model = new CardapioImpressora();
                            reader.Read();
                            model.cardapio_impressora_id = reader.GetInt32(0);
                            model.cardapio_id = reader.GetInt32(1);
                            model.impressora_id = reader.GetInt32(2);
                            model.nome_impressora = reader.GetString(3);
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
        public IEnumerable<CardapioImpressora> TodosRegistros(string cWHERE)
        {
            // Iterator method: the query runs on first enumeration, and the reader holds the
            // connection until the loop finishes or the enumerator is disposed.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // cWHERE is appended verbatim and must start with a space and use the aliases.
                    // For example, " WHERE C.cardapio_id = 5" lists the printers of item 5.
                    command.CommandText = sSqlPadrao +
                                          cWHERE;
                }
                using (var reader = command.ExecuteReader())
                {
                    // Yields one CardapioImpressora per row, with the same ordinals as
                    // LocalizarRegistro.
                    while (reader.Read())
                        yield return new CardapioImpressora
                        {
                            cardapio_impressora_id = reader.GetInt32(0),      // cardapio_impressora_id
                            cardapio_id = reader.GetInt32(1),      //  cardapio_id
                            impressora_id = reader.GetInt32(2),      //  impressora_id
                            nome_impressora = reader.GetString(3)      // nome_impressora
                        };
                }
            }
        }
    }    
}
