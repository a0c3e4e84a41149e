/*
 * Stores and reads delivery records in the entrega table through a caller-owned SqlConnection.
 * Insert, quantity update and delete by invoice can join a caller's SqlTransaction, while the
 * other writes run outside any transaction. Single-record lookups, the existence check, the
 * DataTable load and the filtered listing all reuse one select that inner-joins produto and
 * empresa and maps columns by position. The report and item methods instead run SQL text supplied
 * by the caller and expect fixed column positions in its result. The enumerable methods are lazy
 * iterators, so their queries run only while the result is being enumerated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using POJOS;


namespace DAO
{
    public class EntregaDAO
    {
        /// <summary>
        /// Connection supplied by the caller. Commands are created per call, and the class never
        /// closes the connection itself.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT E.entrega_id , " +
                                                    " E.empresa_id , " +
                                                    " EMP.nome_empresa , " +
                                                    " E.nf_saida_id , " +
                                                    " E.cupom_fiscal_id , " +
                                                    " E.data_previsao_entrega , " +
                                                    " E.produto_id , " +
                                                    " P.nome_produto , " +
                                                    " E.quantidade , " +
                                                    " E.status_entrega , " +
                                                    " E.data_cadastro , " +
                                                    " E.usuario_cadastro_id , " +
                                                    " E.data_ultima_alteracao , " +
                                                    " E.usuario_alteracao_id , " +
                                                    "   E.pessoa_id " +
                                     " FROM entrega E " +
                                     " INNER JOIN produto P (NOLOCK) ON (P.produto_id = E.produto_id) " +
                                     " INNER JOIN empresa EMP (NOLOCK) ON (EMP.empresa_id = E.empresa_id) ";


        public EntregaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one delivery and writes the new identity into model.entrega_id before returning
        /// the same instance. Tran may be null, in which case the statement runs outside a
        /// transaction.
        /// </summary>
        public Entrega InserirRegistro(Entrega model,SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand cmd = this._connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY() returns the identity generated in this scope. It is stored
                    // in the output parameter @id, so the key is read back without a second query.
                    cmd.CommandText = " INSERT INTO entrega " +

                    " (nf_saida_id , " +
                    " cupom_fiscal_id , " +
                    " data_previsao_entrega , " +
                    " produto_id , " +
                    " quantidade , " +
                    " usuario_cadastro_id , " +
                    " pessoa_id , " +
                    " quantidade_entregue , " +  
                    " tipo_entrega , "+
                    "  empresa_id  " +
                    " ) VALUES " +

                    " (@nf_saida_id, " +
                    "  @cupom_fiscal_id, "+
                    "  @data_previsao_entrega, " +
                    "  @produto_id, " +
                    "  @quantidade, " +
                    "  @usuario_cadastro_id, " +
                    "  @pessoa_id , " +
                    "  @quantidade_entregue , " +
                    "  @tipo_entrega , " +
                    "  @empresa_id )"+
                    "  SET @id = SCOPE_IDENTITY()";


                    cmd.Parameters.Add("@tipo_entrega", SqlDbType.Int).Value = model.tipo_entrega;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.NVarChar).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@cupom_fiscal_id", SqlDbType.NVarChar).Value = model.cupom_fiscal_id;
                    // The cast to object lets the null-coalescing operator turn a null DateTime?
                    // into DBNull.Value. For example, a missing forecast date is stored as SQL
                    // NULL instead of failing.
                    cmd.Parameters.Add("@data_previsao_entrega", SqlDbType.DateTime).Value = (object)model.data_previsao_entrega ?? DBNull.Value;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    cmd.Parameters.Add("@quantidade_entregue", SqlDbType.Decimal).Value = model.quantidade_entregue;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 gives @id an integer type. Setting it as an output
                    // parameter lets the value assigned in the batch come back after execution.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // In ADO.NET, a command run on a connection that has a pending local
                    // transaction must be enlisted in it, or execution throws. That is why a
                    // non-null Tran is attached here.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();

                    // Reads the identity returned through @id into the model, so the caller gets
                    // back the instance with its key filled in.
                    model.entrega_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Adds model.quantidade_entregue to the stored value instead of replacing it, so the model
        /// carries the amount just delivered. For example, a stored 3 plus a model value of 2
        /// leaves 5. It also stamps the change date and user, and it can join the caller's
        /// transaction.
        /// </summary>
        public void AtualizarQuantidade(Entrega model,SqlTransaction Tran)
        {
            string sSql = "";

            sSql = " UPDATE entrega " +
                    "     SET" +
                     " quantidade_entregue = quantidade_entregue + @quantidade_entregue, " +
                     "      data_ultima_alteracao=@DataUltimaAlteracao, " +
                     "     usuario_alteracao_id=@UsuarioAlteracaoId " +

                    "  WHERE entrega_id = @entrega_id";

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSql;

                    cmd.Parameters.Add("@quantidade_entregue", SqlDbType.Decimal).Value = model.quantidade_entregue;
                    cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    cmd.Parameters.Add("@entrega_id", SqlDbType.Int).Value = model.entrega_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }

            catch (Exception et)
            {                
                // Passes the method name and error text to MsgErroException.GeraMsgException
                // before rethrowing the same exception.
                MsgErroException.GeraMsgException("Metodo : EntregaDAO.AtualizarQuantidade\n Erro :" + et.Message);
                throw et;
           }


        }

        /// <summary>
        /// Overwrites the editable columns of the row matched by entrega_id, without a transaction.
        /// quantidade_entregue, tipo_entrega and data_cadastro are left untouched, so delivered
        /// quantities change only through AtualizarQuantidade.
        /// </summary>
        public void AtualizarRegistro(Entrega model
            )
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE entrega " +
                                       "     SET" +
                                           " nf_saida_id = @nf_saida_id, " +
                                            " cupom_fiscal_id = @cupom_fiscal_id , " +
                                           " data_previsao_entrega = @data_previsao_entrega , " +
                                            " produto_id = @produto_id , " +
                                            " quantidade = @quantidade , " +
                                            " empresa_id = @empresa_id , " +
                                            " pessoa_id = @pessoa_id , " +
                                                     " status_entrega = @status_entrega, " +
                                                "      data_ultima_alteracao=@DataUltimaAlteracao, " +
                                                 "     usuario_alteracao_id=@UsuarioAlteracaoId " +
                                      "    WHERE entrega_id = @entrega_id";

                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.NVarChar).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@cupom_fiscal_id", SqlDbType.NVarChar).Value = model.cupom_fiscal_id;
                    cmd.Parameters.Add("@data_previsao_entrega", SqlDbType.DateTime).Value = (object)model.data_previsao_entrega ?? DBNull.Value;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    // A null status_entrega is stored as SQL NULL through the same object cast and
                    // ?? DBNull.Value pattern used for the forecast date.
                    cmd.Parameters.Add("@status_entrega", SqlDbType.NVarChar).Value = (object)model.status_entrega ?? DBNull.Value;
                    cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@entrega_id", SqlDbType.Int).Value = model.entrega_id;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Deletes a single delivery by entrega_id. Returns true only when a row was actually
        /// removed.
        /// </summary>
        public bool ExcluirRegistro(Entrega model)
        {
            bool lretorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM entrega " +
                                        " WHERE entrega_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.entrega_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        lretorno = true;
                    }

                }
            }
            catch (Exception e)
            {

                throw e;
            }
            return lretorno;


        }
        /// <summary>
        /// Deletes every delivery row tied to one invoice id, optionally inside the caller's
        /// transaction. Returns true if at least one row went.
        /// </summary>
        public bool ExcluirRegistroEntrega(int idNfSaida,SqlTransaction Tran)
        {
            bool lretorno = false;
            // An id of 0 returns false at once, without touching the database.
            if (idNfSaida == 0)
            {
                return false;
            }
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM entrega " +
                                        " WHERE nf_saida_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value =idNfSaida;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        lretorno = true;
                    }

                }
            }
            catch (Exception e)
            {

                throw e;
            }
            return lretorno;


        }

        /// <summary>
        /// Keys[0] must hold the entrega_id as an integer value. Returns null when nothing matches,
        /// and otherwise the first row mapped by the ordinals of sSqlPadrao.
        /// </summary>
        public Entrega LocalizarRegistro(params object[] Keys)
        {
            Entrega entrega = null;
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = this.sSqlPadrao + " WHERE E.entrega_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            entrega = new Entrega();
                            dr.Read();
                            entrega.entrega_id = dr.GetInt32(0);
                            entrega.empresa_id = dr.GetInt32(1);
                            entrega.NomeEmpresa = dr.GetString(2);
                            entrega.nf_saida_id = dr.GetInt32(3);
                            entrega.cupom_fiscal_id = dr.GetInt32(4);
                            // Nullable date columns are checked with IsDBNull first. The other
                            // columns are read directly, and GetInt32 and GetString throw if they
                            // hold NULL.
                            entrega.data_previsao_entrega = dr.IsDBNull(5) ? (Nullable<DateTime>)null : (Nullable<DateTime>)dr.GetDateTime(5);
                            entrega.produto_id = dr.GetInt32(6);
                            entrega.NomeProduto = dr.GetString(7);
                            entrega.quantidade = dr.GetDecimal(8);
                            entrega.status_entrega = dr.GetString(9);
                            entrega.data_cadastro = dr.IsDBNull(10) ? (Nullable<DateTime>)null : (Nullable<DateTime>)dr.GetDateTime(10);
                            entrega.usuario_cadastro_id = dr.GetInt32(11);
                            entrega.data_ultima_alteracao = dr.IsDBNull(12) ? (Nullable<DateTime>)null : (Nullable<DateTime>)dr.GetDateTime(12);
                            entrega.usuario_alteracao_id = dr.GetInt32(13);
                            entrega.pessoa_id = dr.GetInt32(14);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return entrega;
        }
        /// <summary>
        /// Returns true as soon as the shared select finds any delivery for the invoice id, and
        /// false otherwise. Because of the inner joins, only deliveries whose produto and empresa
        /// rows exist are counted.
        /// </summary>
        public bool VerificaEntrega(int idNota)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = this.sSqlPadrao + " WHERE E.nf_saida_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = idNota;
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                          
                            return true;
                        }
                       


                    }
                }
            }

            catch (Exception e)
            {
                  throw e;
            }

            return false;
        }


        /// <summary>
        /// Loads one delivery into a DataTable whose column names come from the select list. The
        /// table is empty when no row matches. SqlDataAdapter.Fill opens the connection if it is
        /// closed and closes it again afterwards.
        /// </summary>
        public DataTable carragaEntrega(int IdEntrega)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = this.sSqlPadrao + " WHERE E.entrega_id =@Id";
                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdEntrega;
                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable dataTable = new DataTable();
                    adapter.Fill(dataTable);

                    return dataTable;
                }
                catch (Exception e)
                {
                    throw e;
                }

            }
        }

        /// <summary>
        /// Runs caller-written SQL whose result must have, in order: forecast date (nullable),
        /// invoice id, receipt id, person name, product id, product name, quantity, delivered
        /// quantity and balance. Columns are read only by position, so the SQL's column names do
        /// not matter. Rows are produced lazily while the caller enumerates.
        /// </summary>
        public IEnumerable<Entrega> RelEntregaEmAberto(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Entrega entrega = new Entrega();
                        entrega.data_previsao_entrega = reader.IsDBNull(0) ? (Nullable<DateTime>)null : (Nullable<DateTime>)reader.GetDateTime(0);
                        entrega.nf_saida_id = reader.GetInt32(1);
                        entrega.cupom_fiscal_id = reader.GetInt32(2);
                        entrega.NomePessoa = reader.GetString(3);
                        entrega.produto_id = reader.GetInt32(4);
                        entrega.NomeProduto = reader.GetString(5);
                        entrega.quantidade = reader.GetDecimal(6);
                        entrega.quantidade_entregue = reader.GetDecimal(7);
                        entrega.Saldo = reader.GetDecimal(8);

                        yield return entrega;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as RelEntregaEmAberto, with seven columns. Column 6 holds the delivered
        /// quantity, and quantity and balance are left at their defaults.
        /// </summary>
        public IEnumerable<Entrega> RelEntregaRealizadas(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Entrega entrega = new Entrega();
                        entrega.data_previsao_entrega = reader.IsDBNull(0) ? (Nullable<DateTime>)null : (Nullable<DateTime>)reader.GetDateTime(0);
                        entrega.nf_saida_id = reader.GetInt32(1);
                        entrega.cupom_fiscal_id = reader.GetInt32(2);
                        entrega.NomePessoa = reader.GetString(3);
                        entrega.produto_id = reader.GetInt32(4);
                        entrega.NomeProduto = reader.GetString(5);
                        entrega.quantidade_entregue = reader.GetDecimal(6);

                        yield return entrega;
                    }
                }
            }
        }

        /// <summary>
        /// Caller-written SQL must return an integer in column 0, because it is read with GetInt32
        /// and then converted to decimal. For example, 4 becomes 4m in quantidade_entregue. Columns
        /// 1 to 3 are the unit, product id and product name.
        /// </summary>
        public IEnumerable<Entrega> ListarItens(string cSQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSQL;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Entrega()
                        {
                            quantidade_entregue = (decimal)reader.GetInt32(0),
                            UnidadeMedida = reader.GetString(1),
                            produto_id = reader.GetInt32(2),
                            NomeProduto = reader.GetString(3)

                        };
                    }
                }
            }
        }


        /// <summary>
        /// Lazy listing over the shared select. An empty cWHERE uses the base query. Any other text
        /// is appended verbatim, for example "WHERE E.status_entrega = 'A'", and a null cWHERE
        /// concatenates to nothing, giving the base query too. The connection must be open when
        /// enumeration begins, and the reader closes when enumeration ends or the enumerator is
        /// disposed.
        /// </summary>
        public IEnumerable<Entrega> TodosRegistros(String cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {


                    while (reader.Read())
                    {
                        yield return new Entrega()
                        {
                            entrega_id = reader.GetInt32(0),
                            empresa_id = reader.GetInt32(1),
                            NomeEmpresa = reader.GetString(2),
                            nf_saida_id = reader.GetInt32(3),
                            cupom_fiscal_id = reader.GetInt32(4),
                            data_previsao_entrega = reader.IsDBNull(5) ? (Nullable<DateTime>)null : (Nullable<DateTime>)reader.GetDateTime(5),
                            produto_id = reader.GetInt32(6),
                            NomeProduto = reader.GetString(7),
                            quantidade = reader.GetDecimal(8),
                            status_entrega = reader.GetString(9),
                            data_cadastro = reader.IsDBNull(10) ? (Nullable<DateTime>)null : (Nullable<DateTime>)reader.GetDateTime(10),
                            usuario_cadastro_id = reader.GetInt32(11),
                            data_ultima_alteracao = reader.IsDBNull(12) ? (Nullable<DateTime>)null : (Nullable<DateTime>)reader.GetDateTime(12),
                            usuario_alteracao_id = reader.GetInt32(13),
                            pessoa_id = reader.GetInt32(14)
                        };
                    }
                }
            }
        }
    }
}
