using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;

namespace DAO
{
    public class RESTAURANTE_CardapioDAO : IDao<Cardapio>, IDisposable
    {
        /// <summary>
        /// Connection used by every command this DAO creates; it is stored exactly as given and its
        /// open state is the caller's responsibility.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = "SELECT cardapio_id , ean, nome_cardapio,  grupo_id,  subgrupo_id, " +
                                    "                               categoria_id, unidade_medida_id, paga_comissao_guia, " +
                                    "                               permite_alteracao_preco_venda , preco_venda , tamanho " +
                                    "                               data_cadastro, data_ultima_alteracao, usuario_cadastro_id, " +
                                    "                               usuario_alteracao_id, comissao_guia, comissao_garcon " +
                                    "FROM cardapio (NOLOCK)";

        /// <summary>
        /// The connection is not checked here; a null one only fails later, with a
        /// NullReferenceException on the first CreateCommand.
        /// </summary>
        public RESTAURANTE_CardapioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts model as a new cardapio row, sets model.cardapio_id to the generated key and
        /// returns the same instance. data_cadastro, data_ultima_alteracao and usuario_alteracao_id
        /// are not in the column list, so the table supplies whatever it holds for them.
        /// </summary>
        public Cardapio InserirRegistro(Cardapio model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    // SCOPE_IDENTITY() returns the identity created in this batch's own scope, so
                    // identities produced by triggers on other tables do not end up in @id.
                    cmd.CommandText = "INSERT INTO cardapio ( ean , nome_cardapio ,  grupo_id,  subgrupo_id " +
                                      ", categoria_id , unidade_medida_id , paga_comissao_guia ," +
                                      "   permite_alteracao_preco_venda , preco_venda , tamanho " +
                                      ", usuario_cadastro_id  , comissao_guia , comissao_garcon " +
                                      ") "
                                      + "Values " +
                                      " ( @ean , @nome_cardapio ,  @grupo_id,  @subgrupo_id " +
                                      ", @categoria_id , @unidade_medida_id , @paga_comissao_guia ," +
                                      "   @permite_alteracao_preco_venda ,@preco_venda , @tamanho " +
                                      ", @usuario_cadastro_id  , @comissao_guia , @comissao_garcon " +
                                      ")  " +
                                      " SET @id = SCOPE_IDENTITY()";

                    // SqlClient binds text-command parameters by name, so the order in which they
                    // are added does not matter, but each name must match one used in CommandText.
                    cmd.Parameters.Add("@comissao_guia", System.Data.SqlDbType.Decimal).Value = model.comissao_guia;
                    cmd.Parameters.Add("@comissao_garcon", System.Data.SqlDbType.Decimal).Value = model.comissao_garcon;

                    cmd.Parameters.Add("@ean", System.Data.SqlDbType.NVarChar).Value = model.ean;
                    cmd.Parameters.Add("@nome_cardapio", System.Data.SqlDbType.NVarChar).Value = model.nome_cardapio;
                    cmd.Parameters.Add("@grupo_id", System.Data.SqlDbType.Int).Value = model.grupo_id;
                    cmd.Parameters.Add("@subgrupo_id", System.Data.SqlDbType.Int).Value = model.subgrupo_id;
                    cmd.Parameters.Add("@categoria_id", System.Data.SqlDbType.Int).Value = model.categoria_id;
                    cmd.Parameters.Add("@unidade_medida_id", System.Data.SqlDbType.Int).Value = model.unidade_medida_id;
                    cmd.Parameters.Add("@paga_comissao_guia", System.Data.SqlDbType.NVarChar).Value = model.paga_comissao_guia;
                    cmd.Parameters.Add("@permite_alteracao_preco_venda", System.Data.SqlDbType.NVarChar).Value = model.permite_alteracao_preco_venda;
                    cmd.Parameters.Add("@tamanho", System.Data.SqlDbType.NVarChar).Value = model.tamanho;
                    cmd.Parameters.Add("@preco_venda", System.Data.SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // AddWithValue with 0 gives @id the Int type; the 0 itself is only used to
                    // infer that type and is replaced by the SET after the insert.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    // Example: if the server assigns identity 57, @id comes back as 57 and
                    // model.cardapio_id becomes 57 before the method returns model.
                    model.cardapio_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // The message built from the method name and the error text goes to
                // MsgErroException.GeraMsgException, and then the same exception object is thrown
                // again so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : CardapioDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Overwrites the editable columns of the row whose cardapio_id equals model.cardapio_id;
        /// ean, data_cadastro and usuario_cadastro_id are not in the SET list and keep their stored
        /// values. The affected row count is not checked, so an id that matches nothing completes
        /// without any signal.
        /// </summary>
        public void AtualizarRegistro(Cardapio model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.CommandText = @" UPDATE cardapio  SET nome_cardapio = @nome_cardapio,
          grupo_id = @grupo_id ,
          subgrupo_id = @subgrupo_id ,
          categoria_id = @categoria_id ,
          unidade_medida_id = @unidade_medida_id ,
          paga_comissao_guia = @paga_comissao_guia ,
          permite_alteracao_preco_venda = @permite_alteracao_preco_venda ,
          tamanho = @tamanho ,
          preco_venda = @preco_venda ,
          data_ultima_alteracao=@data_ultima_alteracao,
          comissao_guia = @comissao_guia ,
          comissao_garcon=@comissao_garcon,
          usuario_alteracao_id=@usuario_alteracao_id 

   WHERE cardapio_id = @cardapio_id";

                    cmd.Parameters.Add("@comissao_guia", System.Data.SqlDbType.Decimal).Value = model.comissao_guia; 
                    cmd.Parameters.Add("@comissao_garcon", System.Data.SqlDbType.Decimal).Value = model.comissao_garcon;

                    cmd.Parameters.Add("@ean", System.Data.SqlDbType.NVarChar).Value = model.ean;
                    cmd.Parameters.Add("@nome_cardapio", System.Data.SqlDbType.NVarChar).Value = model.nome_cardapio;
                    cmd.Parameters.Add("@grupo_id", System.Data.SqlDbType.Int).Value = model.grupo_id;
                    cmd.Parameters.Add("@subgrupo_id", System.Data.SqlDbType.Int).Value = model.subgrupo_id;
                    cmd.Parameters.Add("@categoria_id", System.Data.SqlDbType.Int).Value = model.categoria_id;
                    cmd.Parameters.Add("@unidade_medida_id", System.Data.SqlDbType.Int).Value = model.unidade_medida_id;
                    cmd.Parameters.Add("@paga_comissao_guia", System.Data.SqlDbType.NVarChar).Value = model.paga_comissao_guia;
                    cmd.Parameters.Add("@permite_alteracao_preco_venda", System.Data.SqlDbType.NVarChar).Value = model.permite_alteracao_preco_venda;
                    cmd.Parameters.Add("@tamanho", System.Data.SqlDbType.NVarChar).Value = model.tamanho;
                    cmd.Parameters.Add("@preco_venda", System.Data.SqlDbType.Decimal).Value = model.preco_venda;
                    // The modification time comes from the model rather than the server clock, so
                    // the caller must set data_ultima_alteracao before calling.
                    cmd.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@cardapio_id", System.Data.SqlDbType.Int).Value = model.cardapio_id;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CardapioDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Does nothing, so disposing this DAO in a using block leaves the shared connection open
        /// for the caller to manage.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by model.cardapio_id alone and reports whether anything went: true when at least
        /// one row was deleted, false when nothing matched, as with an unsaved model whose id is
        /// still 0. Errors are rethrown without the GeraMsgException step used by insert and
        /// update.
        /// </summary>
        public bool ExcluirRegistro(Cardapio model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM cardapio  WHERE cardapio_id=@Id";
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.cardapio_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        public List<Cardapio> ListaTodosRegistros(Cardapio model)
        {
            return new List<Cardapio>();
        }

        /// <summary>
        /// Looks up one cardapio by the int id in Keys[0] and returns null when no row matches.
        /// Keys needs at least one element, otherwise indexing throws before any query runs.
        /// </summary>
        public Cardapio LocalizarRegistro(params object[] Keys)
        {
            Cardapio local = null;

            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;

                    comando.CommandText = sSqlPadrao + " WHERE cardapio_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = comando.ExecuteReader())
                    {
                        // HasRows followed by a single Read means only the first returned row is
                        // mapped, even if several match.
                        if (reader.HasRows)
                        {
                            local = new POJOS.Cardapio();

                            reader.Read();

                            // Ordinals follow sSqlPadrao. GetString, GetInt32 and GetDecimal throw
                            // on a NULL column, so ordinals 0 to 10 must hold values; only the two
                            // commission columns fall back to 0 when NULL. Ordinals 11 to 13 are
                            // not read, so the dates and user ids keep the defaults of a new
                            // Cardapio.
                            local.cardapio_id = reader.GetInt32(0);
                            local.ean = reader.GetString(1);
                            local.nome_cardapio = reader.GetString(2);
                            local.grupo_id = reader.GetInt32(3);
                            local.subgrupo_id = reader.GetInt32(4);
                            local.categoria_id = reader.GetInt32(5);
                            local.unidade_medida_id = reader.GetInt32(6);
                            local.paga_comissao_guia = reader.GetString(7);
                            local.permite_alteracao_preco_venda = reader.GetString(8);
                            local.preco_venda = reader.GetDecimal(9);
                            local.tamanho = reader.GetString(10);
                            local.comissao_guia = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                            local.comissao_garcon = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0; 
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return local;
        }

        /// <summary>
        /// Same mapping as LocalizarRegistro, but matched on ean as NVarChar text. When several
        /// rows share an ean, only the first one the server returns is mapped, and with no ORDER BY
        /// which one that is is not fixed.
        /// </summary>
        public Cardapio LocalizarRegistroEan(params object[] Keys)
        {
            Cardapio local = null;

            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;

                    comando.CommandText = sSqlPadrao + " WHERE ean=@ean";
                    comando.Parameters.Add("@ean", System.Data.SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader reader = comando.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            local = new POJOS.Cardapio();

                            reader.Read();

                            local.cardapio_id = reader.GetInt32(0);
                            local.ean = reader.GetString(1);
                            local.nome_cardapio = reader.GetString(2);
                            local.grupo_id = reader.GetInt32(3);
                            local.subgrupo_id = reader.GetInt32(4);
                            local.categoria_id = reader.GetInt32(5);
                            local.unidade_medida_id = reader.GetInt32(6);
                            local.paga_comissao_guia = reader.GetString(7);
                            local.permite_alteracao_preco_venda = reader.GetString(8);
                            local.preco_venda = reader.GetDecimal(9);
                            local.tamanho = reader.GetString(10);
                            local.comissao_guia = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                            local.comissao_garcon = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return local;
        }

        /// <summary>
        /// Retorna lista de Cardapios de acordo com a condição passada pelo parâmetro, usar yeld return porque os dados do banco de dados podem ser bastantes
        /// </summary>
        /// <param name="cWHERE">Ex1  : ''(sem filtro nenhum)
        ///                    Ex2  : ' WHERE CLIENTE_ID = ' + IdCliente                            
        ///                    Ex..n :....</param>
        public IEnumerable<Cardapio> TodosRegistros(string cWHERE)
        {
            // Being an iterator, this runs nothing until the caller enumerates. The command
            // executes on the first MoveNext, the reader stays open between yields, and both are
            // disposed when enumeration ends or the enumerator is disposed. While the reader is
            // open, other commands on the same connection fail unless the connection string
            // enables multiple active result sets.
            using (SqlCommand comando = _connection.CreateCommand())
            {
                comando.CommandType = System.Data.CommandType.Text;
                // Only the exact empty string selects the unfiltered query. Any other cWHERE is
                // appended verbatim, so it must start with a space and the keyword: " WHERE
                // grupo_id = 3" gives "...FROM cardapio (NOLOCK) WHERE grupo_id = 3". A null
                // cWHERE takes the else branch, and concatenating null adds nothing, so it also
                // lists every row.
                if (cWHERE == "")
                {
                    comando.CommandText = sSqlPadrao;
                }
                else
                {
                    comando.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = comando.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A fresh Cardapio is built for each row, so objects already yielded are
                        // not changed by later rows; the same NULL rules as LocalizarRegistro
                        // apply to each column.
                        Cardapio local = new Cardapio();
                        local.cardapio_id = reader.GetInt32(0);
                        local.ean = reader.GetString(1);
                        local.nome_cardapio = reader.GetString(2);
                        local.grupo_id = reader.GetInt32(3);
                        local.subgrupo_id = reader.GetInt32(4);
                        local.categoria_id = reader.GetInt32(5);
                        local.unidade_medida_id = reader.GetInt32(6);
                        local.paga_comissao_guia = reader.GetString(7);
                        local.permite_alteracao_preco_venda = reader.GetString(8);
                        local.preco_venda = reader.GetDecimal(9);
                        local.tamanho = reader.GetString(10);
                        local.comissao_guia = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                        local.comissao_garcon = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;

                        yield return local;
                    }
                }
            }
        }
        public IEnumerable<ImprimeComanda> AdicionaImpressora(int IdCardapio)
        {
            string instruSQL = "SELECT I.caminho_impressora " +
                               "  FROM cardapio C (NOLOCK)" +
                               " INNER JOIN cardapio_impressora CI (NOLOCK)ON(CI.cardapio_id = C.cardapio_id)" +
                               " INNER JOIN impressora I(NOLOCK) ON(I.impressora_id = CI.impressora_id)" +
                               " WHERE C.cardapio_id = @Id";


            using (SqlCommand comando = _connection.CreateCommand())
            {
                comando.CommandType = System.Data.CommandType.Text;
                comando.CommandText = instruSQL;
                comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdCardapio;

                using (SqlDataReader reader = comando.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ImprimeComanda local = new ImprimeComanda();
                        // GetString throws if a linked printer's caminho_impressora is NULL, which
                        // ends the enumeration at that row.
                        local.nome_impressora = reader.GetString(0);
                        yield return local;
                    }
                }
            }
        }

    }
}
