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
    /// Implements IDao&lt;Cardapio&gt;. IDisposable is met by an empty Dispose, so disposing an
    /// instance leaves the connection untouched.
    /// </summary>
    public class CardapioDAO : IDao<Cardapio>, IDisposable
    {
        /// <summary>
        /// Borrowed connection, set once by the constructor and used by every command in the class;
        /// this class never opens or closes it.
        /// </summary>
        private SqlConnection _connection = null;
        private string sSqlPadrao= "SELECT cardapio_id ,  ean , nome_cardapio ,  grupo_id,  subgrupo_id , "+
                                    "categoria_id , unidade_medida_id , paga_comissao_guia ,   "+ 
                                    "permite_alteracao_preco_venda , preco_venda , tamanho "+
                                    "  data_cadastro,   "+
                                    "data_ultima_alteracao, usuario_cadastro_id, usuario_alteracao_id  , comissao_guia , comissao_garcon "+
                                    "     FROM cardapio (NOLOCK)";

        /// <summary>
        /// Stores the connection without checking it. A null only surfaces later, when a method
        /// calls CreateCommand.
        /// </summary>
        public CardapioDAO(SqlConnection connection)
        {
            this._connection = connection;
        }
        /// <summary>
        /// Inserts one row, writes the new identity into model.cardapio_id and returns the same
        /// instance. data_cadastro, data_ultima_alteracao and usuario_alteracao_id are not in the
        /// column list, so they get whatever the table supplies.
        /// </summary>
        public Cardapio InserirRegistro(Cardapio model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The INSERT and SET @id = SCOPE_IDENTITY() run as one batch, so the value
                    // read is the identity created in this batch's own scope, not one from a
                    // trigger or another session.
                    command.CommandText = "INSERT INTO cardapio ( ean , nome_cardapio ,  grupo_id,  subgrupo_id , "+
                                        "categoria_id , unidade_medida_id , paga_comissao_guia ,   "+
                                         "permite_alteracao_preco_venda , preco_venda , tamanho , usuario_cadastro_id  , comissao_guia , comissao_garcon ) "+ 
                                         "Values  ( @ean , @nome_cardapio ,  @grupo_id,  @subgrupo_id , "+
                                        "@categoria_id , @unidade_medida_id , @paga_comissao_guia ,   "+
                                         "@permite_alteracao_preco_venda ,@preco_venda , @tamanho , @usuario_cadastro_id " +
                                         " , @comissao_guia , @comissao_garcon " +
                                         ") "+
                                        "SET @id = SCOPE_IDENTITY();";
                    // Parameters bind by name, so the order of these Add calls need not follow the
                    // column list.
                    command.Parameters.Add("@comissao_guia", SqlDbType.Decimal).Value = model.comissao_guia;
                    command.Parameters.Add("@comissao_garcon", SqlDbType.Decimal).Value = model.comissao_garcon;
                    command.Parameters.Add("@ean", SqlDbType.NVarChar).Value = model.ean;
                    command.Parameters.Add("@nome_cardapio", SqlDbType.NVarChar).Value = model.nome_cardapio;
                    command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = model.grupo_id;
                    command.Parameters.Add("@subgrupo_id", SqlDbType.Int).Value = model.subgrupo_id;               
                    command.Parameters.Add("@categoria_id", SqlDbType.Int).Value = model.categoria_id;
                    command.Parameters.Add("@unidade_medida_id", SqlDbType.Int).Value = model.unidade_medida_id;
                    // Both flags are bound as NVarChar text rather than bits, so whatever string
                    // codes the model holds are stored as they are.
                    command.Parameters.Add("@paga_comissao_guia", SqlDbType.NVarChar).Value = model.paga_comissao_guia;
                    command.Parameters.Add("@permite_alteracao_preco_venda", SqlDbType.NVarChar).Value = model.permite_alteracao_preco_venda;
                    command.Parameters.Add("@tamanho", SqlDbType.NVarChar).Value = model.tamanho;
                    command.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // Output parameter for the new identity. AddWithValue with 0 infers an Int,
                    // and the value is filled in only after ExecuteNonQuery returns.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    // Convert.ToInt32 turns the parameter's object value into the int key. For
                    // example, if SCOPE_IDENTITY yields 42, model.cardapio_id becomes 42.
                    model.cardapio_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Reports the method name and error text through MsgErroException, then rethrows.
                // The caller still sees the failure, and model.cardapio_id stays unset.
                MsgErroException.GeraMsgException("Metodo : CardapioDAO.InserirRegistro" + "\n" +
                                                        " Erro :" + ex.Message);

                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Overwrites the editable columns of the row whose cardapio_id equals model.cardapio_id.
        /// usuario_cadastro_id is left alone, and since ean is not in the SET list, the stored code
        /// does not change. An id that matches nothing changes no rows and raises no error.
        /// </summary>
        public void AtualizarRegistro(Cardapio model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE cardapio "+
                                            "SET nome_cardapio = @nome_cardapio, "+
                                          "     grupo_id = @grupo_id , "+
                                          "     subgrupo_id = @subgrupo_id , "+
                                          "     categoria_id = @categoria_id , "+
                                          "     unidade_medida_id = @unidade_medida_id , "+
                                          "     paga_comissao_guia = @paga_comissao_guia , "+
                                          "     permite_alteracao_preco_venda = @permite_alteracao_preco_venda , "+
                                          "     tamanho = @tamanho , "+
                                          "     preco_venda = @preco_venda , "+
                                          "     data_ultima_alteracao=@data_ultima_alteracao, " +
                                          "     comissao_guia = @comissao_guia , " +
                                          "     comissao_garcon=@comissao_garcon,"+
                                          "     usuario_alteracao_id=@usuario_alteracao_id  "+
                                          " WHERE cardapio_id = @cardapio_id ";
                    command.Parameters.Add("@comissao_guia", SqlDbType.Decimal).Value = model.comissao_guia;
                    command.Parameters.Add("@comissao_garcon", SqlDbType.Decimal).Value = model.comissao_garcon;                   
                    command.Parameters.Add("@ean", SqlDbType.NVarChar).Value = model.ean;
                    command.Parameters.Add("@nome_cardapio", SqlDbType.NVarChar).Value = model.nome_cardapio;
                    command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = model.grupo_id;
                    command.Parameters.Add("@subgrupo_id", SqlDbType.Int).Value = model.subgrupo_id;
                    command.Parameters.Add("@categoria_id", SqlDbType.Int).Value = model.categoria_id;
                    command.Parameters.Add("@unidade_medida_id", SqlDbType.Int).Value = model.unidade_medida_id;
                    command.Parameters.Add("@paga_comissao_guia", SqlDbType.NVarChar).Value = model.paga_comissao_guia;
                    command.Parameters.Add("@permite_alteracao_preco_venda", SqlDbType.NVarChar).Value = model.permite_alteracao_preco_venda;
                    command.Parameters.Add("@tamanho", SqlDbType.NVarChar).Value = model.tamanho;
                    command.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    // The change timestamp comes from the model, not the server clock, so the
                    // caller must set data_ultima_alteracao before calling.
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    // The WHERE key. If it is left at a default value, the statement matches
                    // whatever row, if any, carries that id.
                    command.Parameters.Add("@cardapio_id", SqlDbType.Int).Value = model.cardapio_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CardapioDAO.AtualizarRegistro" + "\n" +
                                                        " Erro :" + ex.Message);

                throw ex;
            }
        }

        /// <summary>
        /// Nothing to release: each method disposes its own command in a using block, and the
        /// connection belongs to the caller.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by cardapio_id only. Returns true when at least one row was removed and false
        /// when the id matched nothing.
        /// </summary>
        public bool ExcluirRegistro(Cardapio model)
        {
            bool _Return = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM cardapio " +
                                          " WHERE cardapio_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.cardapio_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        _Return = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike insert and update, a failure here is rethrown without a MsgErroException
                // report.
                throw ex;
            }
            return _Return;
        }

        public List<Cardapio> ListaTodosRegistros(Cardapio model)
        {
            return new List<Cardapio>(TodosRegistros(""));
        }

        /// <summary>
        /// Finds a row by the cardapio_id in Keys[0]. At least one key must be passed, or the index
        /// throws. Returns null when no row matches.
        /// </summary>
        public Cardapio LocalizarRegistro(params object[] Keys)
        {
            Cardapio model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                        " WHERE cardapio_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows guards the single Read, so only the first matching row is mapped
                        // even if more exist.
                        if (reader.HasRows)
                        {
                            model = new Cardapio();
                            reader.Read();
                            // Reads by ordinal from sSqlPadrao. Ordinals 11 to 13 are skipped, so
                            // dates and user ids keep their defaults on the returned model.
                            // Columns other than the commissions have no IsDBNull check, so a NULL
                            // in them throws.
                            model.cardapio_id = reader.GetInt32(0);
                            model.ean = reader.GetString(1);
                            model.nome_cardapio = reader.GetString(2);
                            model.grupo_id = reader.GetInt32(3);
                            model.subgrupo_id = reader.GetInt32(4);
                            model.categoria_id = reader.GetInt32(5);
                            model.unidade_medida_id = reader.GetInt32(6);
                            model.paga_comissao_guia = reader.GetString(7);
                            model.permite_alteracao_preco_venda = reader.GetString(8);
                            model.preco_venda = reader.GetDecimal(9);
                            model.tamanho = reader.GetString(10);
                            // A NULL commission maps to 0. For example, a row with comissao_guia
                            // NULL and comissao_garcon 10 yields 0 and 10.
                            model.comissao_guia = (!reader.IsDBNull(14)) ? reader.GetDecimal(14) : 0;
                            model.comissao_garcon = (!reader.IsDBNull(15)) ? reader.GetDecimal(15) : 0;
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

        /// <summary>
        /// Same mapping as LocalizarRegistro, but keyed by the ean text in Keys[0]. When several
        /// rows share an ean, only the first one the server returns is used, and no match gives
        /// null.
        /// </summary>
        public Cardapio LocalizarRegistroEan(params object[] Keys)
        {
            Cardapio model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                        " WHERE ean=@ean";
                    command.Parameters.Add("@ean", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Cardapio();
                            reader.Read();
                            model.cardapio_id = reader.GetInt32(0);
                            model.ean = reader.GetString(1);
                            model.nome_cardapio = reader.GetString(2);
                            model.grupo_id = reader.GetInt32(3);
                            model.subgrupo_id = reader.GetInt32(4);
                            model.categoria_id = reader.GetInt32(5);
                            model.unidade_medida_id = reader.GetInt32(6);
                            model.paga_comissao_guia = reader.GetString(7);
                            model.permite_alteracao_preco_venda = reader.GetString(8);
                            model.preco_venda = reader.GetDecimal(9);
                            model.tamanho = reader.GetString(10);
                            model.comissao_guia = (!reader.IsDBNull(14)) ? reader.GetDecimal(14) : 0;
                            model.comissao_garcon = (!reader.IsDBNull(15)) ? reader.GetDecimal(15) : 0;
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
        
        /// <summary>
        /// SELECT
        /// cardapio_id ,  ean , nome_cardapio ,  grupo_id,  subgrupo_id , 
        /// categoria_id , unidade_medida_id , paga_comissao_guia ,
        /// permite_alteracao_preco_venda , preco_venda , tamanho 
        ///  data_cadastro,   
        /// data_ultima_alteracao, usuario_cadastro_id, usuario_alteracao_id,
        /// comissao_guia , comissao_garcon FROM cardapio (NOLOCK)
        /// </summary>
        public IEnumerable<Cardapio> TodosRegistros(string cWHERE)
        {
            // Iterator method: nothing runs until enumeration starts. The command and reader stay
            // open until the loop ends or the enumerator is disposed, so unless MARS is enabled,
            // the same connection cannot run another reader in the meantime.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty filter runs the bare base query.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // cWHERE is appended verbatim to the SQL text, so it must start with a space
                    // and carry its own WHERE keyword. For example, " WHERE grupo_id = 3" gives
                    // "...FROM cardapio (NOLOCK) WHERE grupo_id = 3".
                    command.CommandText = sSqlPadrao +
                                          cWHERE;
                }
                using (var reader = command.ExecuteReader())
                {
                    // Yields one Cardapio per row, using the same ordinals and the same NULL-to-0
                    // commission rule as LocalizarRegistro.
                    while (reader.Read())
                        yield return new Cardapio
                        {
                            cardapio_id = reader.GetInt32(0),      // cardapio_id
                            ean = reader.GetString(1),      //  ean
                            nome_cardapio = reader.GetString(2),      //  nome_cardapio
                            grupo_id = reader.GetInt32(3),      //  grupo_id
                            subgrupo_id = reader.GetInt32(4),      //  subgrupo_id
                            categoria_id = reader.GetInt32(5),      //  categoria_id
                            unidade_medida_id = reader.GetInt32(6),      //  unidade_medida_id
                            paga_comissao_guia = reader.GetString(7),      //  paga_comissao_guia
                            permite_alteracao_preco_venda = reader.GetString(8),      //  permite_alteracao_preco_venda
                            preco_venda = reader.GetDecimal(9),      //  preco_venda
                            tamanho = reader.GetString(10),      //  tamanho
                            comissao_guia =(!reader.IsDBNull(14) ) ? reader.GetDecimal(14) :0,
                            comissao_garcon = (!reader.IsDBNull(15)) ? reader.GetDecimal(15) : 0,
                        };
                }
            }
        }
         /// <summary>
         ///    SELECT  I.caminho_impressora
         ///    FROM produto P (NOLOCK)
         ///    INNER JOIN cardapio_impressora CI (NOLOCK) 
         ///              ON (CI.cardapio_id= P.produto_id)  
         ///   INNER JOIN impressora I(NOLOCK) ON (I.impressora_id=CI.impressora_id)  
         ///    where P.produto_id = IdCardapio
         /// </summary>
        public IEnumerable<ImprimeComanda> AdicionaImpressora(int IdCardapio, int IdSetor)
        {
            // Lists the caminho_impressora of each printer linked to the item. The link's
            // cardapio_id is joined to produto.produto_id, so IdCardapio must also exist as a
            // produto_id, or the join returns nothing.
            string sSQL = "SELECT  I.caminho_impressora "+
                          "  FROM produto P (NOLOCK) "+
                          "   INNER JOIN cardapio_impressora CI (NOLOCK) "+
                          "       ON (CI.cardapio_id= P.produto_id) "+
                          "   INNER JOIN impressora I(NOLOCK) ON (I.impressora_id=CI.impressora_id) "+
                          "   WHERE P.produto_id = @IdCardapio";
            // An IdSetor of 0 means any sector. For example, (7, 0) lists every printer linked to
            // item 7, while (7, 2) keeps only those whose setor_id is 2.
            if(IdSetor!=0)
            {
                sSQL = sSQL+" and I.setor_id=@IdSetor";
            }
          
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSQL;
                command.Parameters.Add("@IdCardapio", SqlDbType.Int).Value = IdCardapio;
                command.Parameters.Add("@IdSetor", SqlDbType.Int).Value = IdSetor;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return new ImprimeComanda()
                        {
                            nome_impressora = reader.GetString(0)
                        };
                }
            }
        }
    }    
}
