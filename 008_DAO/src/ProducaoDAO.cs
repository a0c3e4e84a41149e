using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;


namespace DAO
{
    /// <summary>
    /// Data access for producao rows, implementing IDao&lt;Producao&gt;; each method creates and
    /// disposes its own SqlCommand on the shared connection.
    /// </summary>
    public class ProducaoDAO :IDao<Producao>, IDisposable
    {
        /// <summary>
        /// Connection shared by every command of this instance; it is owned by the caller, and
        /// Dispose leaves it untouched.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT whose column order fixes the ordinals the readers use: producao_id is 0,
        /// data_producao 1, observacao 2, status_producao 3, empresa_id 8 and local_estoque_id 9.
        /// Ordinals 4 to 7 are selected but never read here. The trailing space lets a WHERE clause
        /// be appended directly.
        /// </summary>
        private string sSqlPadrao = "SELECT " +
          "producao_id " +
         ",data_producao " +
         ",observacao " +
         ",status_producao " +
         ",data_cadastro " +
         ",data_ultima_alteracao " +
         ",usuario_cadastro_id " +
         ",usuario_alteracao_id " +
         ",empresa_id " +
        ",local_estoque_id " +
         "FROM producao (NOLOCK) "; 

        public ProducaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts only empresa_id, data_producao, observacao, usuario_cadastro_id and
        /// local_estoque_id, so the other columns take their database defaults. It then writes the
        /// generated key into the same model instance it returns.
        /// </summary>
        public Producao InserirRegistro(Producao model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO producao" +
                        "(empresa_id" +
                        ",data_producao" +
                        ",observacao" +
                        ",usuario_cadastro_id, local_estoque_id )" +
                        " VALUES" +
                        "(@empresa_id" +
                        ",@data_producao" +
                        ",@observacao" +
                        ",@usuario_cadastro_id," +
                        "@local_estoque_id); " +
                        "SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    // data_producao is nullable, so a missing date is sent as DBNull.
                    command.Parameters.Add("@data_producao", SqlDbType.DateTime).Value = (object)model.data_producao ?? DBNull.Value;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with the int 0 types the parameter as Int; after execution it
                    // holds the value set by SET @id = SCOPE_IDENTITY().
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    // SCOPE_IDENTITY yields a numeric, so Convert.ToInt32 turns it into the int
                    // key.
                    model.producao_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch(Exception erro)
            {
                // Records a message naming the method and the error text, then rethrows so the
                // caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : ProducaoDAO.InsereRegistro\n Erro :" + erro.Message);
                throw erro;
            }

            return model;
        }

        /// <summary>
        /// Overwrites data_producao, observacao, data_ultima_alteracao and usuario_alteracao_id for
        /// the row with model.producao_id. The change timestamp comes from the model, not the
        /// server clock, and a key that matches no row changes nothing without raising an error.
        /// </summary>
        public void AtualizarRegistro(Producao model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " " +
                        "UPDATE producao " +
                        "     SET data_producao = @data_producao," +
                        "          observacao = @observacao," +
                        "          data_ultima_alteracao=@DataUltimaAlteracao," +
                        "         usuario_alteracao_id=@UsuarioAlteracaoId" +                     
                        "  WHERE producao_id = @producao_id";

                    command.Parameters.Add("@data_producao", SqlDbType.DateTime).Value = (object)model.data_producao ?? DBNull.Value;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@producao_id", SqlDbType.Int).Value = model.producao_id;

                    command.ExecuteNonQuery();
                }
            }
            catch(Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : ProducaoDAO.AtualizarRegistro\n Erro :" + erro.Message);
                throw erro;
            }
        }

        /// <summary>
        /// Has an empty body, so disposing the DAO does not close or release _connection.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by model.producao_id alone. It returns true when at least one row was removed
        /// and false when the key matched nothing.
        /// </summary>
        public bool ExcluirRegistro(Producao model)
        {
            bool ret = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM producao WHERE producao_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.producao_id;

                    if (command.ExecuteNonQuery() > 0) { ret = true; }
                }
            }
            catch (Exception erro)
            {
                // Rethrows without logging, unlike the insert and update methods.
                throw erro;
            }

            return ret;
        }

        /// <summary>
        /// Ignores its argument and loads the whole table. Copying into a List runs the iterator to
        /// the end, so the reader is closed before the method returns.
        /// </summary>
        public List<Producao> ListaTodosRegistros(Producao model)
        {
            return new List<Producao>(TodosRegistros(""));
        }

        /// <summary>
        /// Only Keys[0] is used as the producao_id; any further keys are ignored. Returns null when
        /// no row matches.
        /// </summary>
        public Producao LocalizarRegistro(params object[] Keys)
        {
            Producao model = null;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao+ " WHERE producao_id=@Id";
                    // Keys[0] is boxed as object and sent as an Int parameter; for example,
                    // LocalizarRegistro(42) searches producao_id 42.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Producao();
                            // HasRows guarantees that this first Read succeeds; any later rows are
                            // not read.
                            reader.Read();
                            model.producao_id = reader.GetInt32(0);
                            model.data_producao = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1);
                            model.observacao = reader.GetString(2);
                            model.status_producao = reader.GetString(3);
                            // Ordinal 8 is empresa_id in sSqlPadrao; the audit columns at 4 to 7
                            // are skipped.
                            model.empresa_id = reader.GetInt32(8);
                            // A NULL stock location becomes 0.
                            model.local_estoque_id = !reader.IsDBNull(9) ? reader.GetInt32(9) : 0; 
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return model;
        }

        /// <summary>
        /// Appends cWHERE verbatim after the base SELECT, and an empty string returns every row.
        /// The query runs on the first MoveNext, not at the call. Unlike LocalizarRegistro, it does
        /// not fill local_estoque_id.
        /// </summary>
        public IEnumerable<Producao> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // A null cWHERE takes the else branch, and concatenating null adds nothing, so it
                // also returns every row.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (var reader = command.ExecuteReader())
                {
                    // The reader stays open between yields; stopping enumeration early disposes it
                    // through the using blocks.
                    while (reader.Read())
                    {
                        yield return new Producao()
                        {
                        producao_id = reader.GetInt32(0),
                        data_producao =  reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1) ,
                        observacao = reader.GetString(2),
                        status_producao = reader.GetString(3),
                        empresa_id = reader.GetInt32(8)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Sets only status_producao for one production. A non-null tran must belong to _connection
        /// and is attached before execution so the change commits or rolls back with it.
        /// </summary>
        public void AtualizarStatusProducao(int IdProducao, String Status, SqlTransaction tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " " +
                        "UPDATE producao " +
                        "  SET " +
                        "   status_producao = @status_producao " +
                        "  WHERE producao_id = @producao_id";

                    command.Parameters.Add("@status_producao", SqlDbType.NVarChar).Value = Status;
                    command.Parameters.Add("@producao_id", SqlDbType.Int).Value = IdProducao;

                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        /// <summary>
        /// Returns one row per input (insumo) of each item of the given production. Each row
        /// carries that input's net cost for company idEmpresa and a total computed in SQL as
        /// quantity times cost; for example, 2.5 at 4.00 gives 10.00. Because the joins are inner
        /// joins, items without inputs and inputs without a produto_custo row for that company are
        /// left out.
        /// </summary>
        public IEnumerable<RelProducao> RelProducao(int IdProducao, int idEmpresa )
        {
            // The two int ids are concatenated into the text via ToString instead of being passed
            // as parameters.
            string  Sql = "SELECT I.produto_id "+
                      ", IP.nome_produto "+
                      ", I.quantidade "+
                      ", II.produto_id "+
                      ", IIP.nome_produto "+
                      ", II.quantidade "+
                     "  , IIPC.custo_liquido "+
                     "  , II.quantidade * IIPC.custo_liquido AS total "+
                     "  , I.producao_item_id "+
                     " FROM producao_item I (NOLOCK) "+
                       "  INNER JOIN producao_item_insumos II(NOLOCK) ON(II.producao_item_id = I.producao_item_id) "+
                       "  INNER JOIN produto IP(NOLOCK) ON(IP.produto_id = I.produto_id) "+
                       "  INNER JOIN produto IIP(NOLOCK) ON(IIP.produto_id = II.produto_id) "+
                       "  INNER JOIN produto_custo IIPC(NOLOCK) ON(IIPC.produto_id = II.produto_id) "+
                      "  WHERE I.producao_id = " + IdProducao.ToString() + " and IIPC.empresa_id = "+ idEmpresa.ToString(); 

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each NULL column becomes 0 or an empty string, so no field of
                        // RelProducao is left null.
                        yield return new RelProducao()
                        {
                           produto_id_item = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                           nome_produto_item = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                           quantidade_item = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                           produto_id_item_insumos = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                           nome_produto_item_insumos = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                           quantidade_item_insumos = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                           custo_liquido = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                           total = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                           producao_item_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0


                        };
                    }
                }
            }
        }
    }
}
