/*
 * Reads and writes card-brand rows in the bandeira_cartao table through a SqlConnection supplied
 * by the caller, building one SqlCommand per call and disposing it before returning. The insert
 * and update paths branch on the static ConexaoSql settings, which decide whether the key is
 * written explicitly or generated by the identity column, and which timestamp is stored. The
 * lookup methods share the column list in sSqlPadrao and read fields by position, replacing NULLs
 * with fixed defaults. Optional SqlTransaction arguments let callers group writes, and the
 * one-argument overloads pass null so the command runs outside any transaction.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace DAO
{
    public class BandeiraCartaoDAO : IDao<BandeiraCartao>, IDisposable
    {

        /// <summary>
        /// Set once in the constructor and never reassigned; opening and closing it is left to
        /// whoever created it, since Dispose does nothing.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = " SELECT bandeira_cartao_id  ,  percentual  ,  nome_bandeira  ,  data_cadastro  ,  data_ultima_alteracao  ,  usuario_cadastro_id  ,  usuario_alteracao_id ,   cnpj ,   codigo_tef ,  fornecedor_id ,   prazo_recebimento,  bandeira_nfe_id,  inativa  FROM bandeira_cartao (NOLOCK) ";
        public BandeiraCartaoDAO(SqlConnection connection)
        {
            // The connection is not opened here; ExecuteNonQuery and ExecuteReader throw unless
            // the caller has already opened it.
            _connection = connection;
        }


        #region IDao Members

        /// <summary>
        /// Metodo que insere o registro no banco de dados
        /// </summary>
        /// <returns>O registro com o ID inserido</returns>
        public BandeiraCartao InserirRegistro(BandeiraCartao model, SqlTransaction tran)
        {
            // Builds the INSERT text from the ConexaoSql flags, binds every column plus @id, and
            // after execution copies @id back into model.bandeira_cartao_id, so the same object is
            // returned carrying its key.
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    // These two statements surround the insert only when DesativarAutoIncrementoPM
                    // is true, which lets an explicit value be written into the identity column.
                    string cSql1 = "SET IDENTITY_INSERT[dbo].[bandeira_cartao] ON ";
                    string cSql2 = "SET IDENTITY_INSERT[dbo].[bandeira_cartao] OFF ";
                    string device_id = "";
                    string strValueSQL = "";
                    // Either condition puts bandeira_cartao_id into the column list and @id into
                    // VALUES, so the stored key comes from model.bandeira_cartao_id rather than
                    // being generated by the table.
                    if (ConexaoSql.DesativarAutoIncrementoPM || ConexaoSql.SetarConexao == "2")
                    {
                        device_id = " bandeira_cartao_id , ";
                        strValueSQL = "@id , ";
                    }

                     // The trailing SET @id = SCOPE_IDENTITY() assigns @id the identity generated
                     // in this scope, but that value only reaches the model when @id is an output
                     // parameter.
                     string strSQL = "INSERT INTO bandeira_cartao(" + device_id + " nome_bandeira,percentual,usuario_cadastro_id ,cnpj , codigo_tef , fornecedor_id , prazo_recebimento , bandeira_nfe_id , inativa)  VALUES(" + strValueSQL + "  @nome_bandeira,@percentual,@usuario_cadastro_id,@cnpj , @codigo_tef , @fornecedor_id , @prazo_recebimento, @bandeira_nfe_id, @inativa); SET @id = SCOPE_IDENTITY()";

                    // When DesativarAutoIncrementoPM is true, the statement gets the
                    // IDENTITY_INSERT wrapper whatever SetarConexao holds. When it is false, the
                    // plain statement is used, and on the "1" path another SCOPE_IDENTITY
                    // assignment is appended.
                    if(ConexaoSql.SetarConexao == "1")
                    {
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = cSql1 + strSQL + cSql2;
                        }
                        else
                        {
                            command.CommandText = strSQL + " SET @id = SCOPE_IDENTITY()";

                        }
                    }
                    else
                    {
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = cSql1 + strSQL + cSql2;
                        }
                        else
                        {
                            command.CommandText = strSQL;

                        }
                    }

                    // SqlClient binds parameters by name, so the order of these Add calls need not
                    // follow the column order in the INSERT.
                    command.Parameters.Add("@inativa", SqlDbType.NVarChar).Value = model.inativa;
                    command.Parameters.Add("@bandeira_nfe_id", SqlDbType.Int).Value = model.bandeira_nfe_id;
                    command.Parameters.Add("@prazo_recebimento", SqlDbType.Int).Value = model.prazo_recebimento;
                    command.Parameters.Add("@cnpj", SqlDbType.NVarChar).Value = model.cnpj;
                    command.Parameters.Add("@nome_bandeira", SqlDbType.NVarChar).Value = model.nome_bandeira;
                    command.Parameters.Add("@percentual", SqlDbType.Decimal).Value = model.percentual;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@codigo_tef", SqlDbType.NVarChar).Value = model.codigo_tef;
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;

                    // On the "1" path @id is InputOutput, so after ExecuteNonQuery its Value holds
                    // whatever SCOPE_IDENTITY set. Example: the model has id 0 and the table
                    // generates 37, so model.bandeira_cartao_id becomes 37. On other paths @id is
                    // input-only, and the value read back is the id the model already had.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.AddWithValue("@id", model.bandeira_cartao_id).Direction = ParameterDirection.InputOutput;
                    }
                    else
                    {
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.bandeira_cartao_id;
                    }

                    
                    // SqlClient rejects a command without Transaction when its connection has a
                    // pending local transaction, so callers inside one must pass it here, and tran
                    // must belong to _connection.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }


                    command.ExecuteNonQuery();
                    // Convert.ToInt32 throws if @id comes back as DBNull.
                    model.bandeira_cartao_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {

                // Hands the method label and the error text to MsgErroException.GeraMsgException,
                // then rethrows so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : BandeiraCartaoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Deletes every row of bandeira_cartao with no filter and no transaction. Any exception is
        /// swallowed and reported only as false; otherwise it returns true, including when the
        /// table was already empty.
        /// </summary>
        public bool limpa_localDb()
        {
            string SQL = "DELETE FROM bandeira_cartao";
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SQL;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Metodo que altera o registro
        /// </summary> 
        public void AtualizarRegistro(BandeiraCartao model, SqlTransaction tran)
        {
            // Overwrites every editable column of the row whose id is model.bandeira_cartao_id and
            // leaves data_cadastro and usuario_cadastro_id untouched. If no row has that id, the
            // UPDATE affects nothing and no error is raised.
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;


                    command.CommandText = " UPDATE bandeira_cartao" +
                                          "      SET nome_bandeira = @nome_bandeira," +
                                          "           percentual = @percentual," +
                                          "           cnpj = @cnpj," +
                                          "           codigo_tef = @codigo_tef ," +
                                          "          inativa = @inativa ," +
                                          "          fornecedor_id = @fornecedor_id ," +
                                          "          bandeira_nfe_id = @bandeira_nfe_id ," +
                                          "           data_ultima_alteracao=@DataUltimaAlteracao," +
                                          "           prazo_recebimento=@prazo_recebimento," +
                                          "          usuario_alteracao_id=@UsuarioAlteracaoId" +
                                          "   WHERE bandeira_cartao_id = @bandeira_cartao_id";

                    command.Parameters.Add("@inativa", SqlDbType.NVarChar).Value = model.inativa;
                    command.Parameters.Add("@prazo_recebimento", SqlDbType.Int).Value = model.prazo_recebimento;
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    command.Parameters.Add("@bandeira_nfe_id", SqlDbType.Int).Value = model.bandeira_nfe_id;
                    command.Parameters.Add("@cnpj", SqlDbType.NVarChar).Value = model.cnpj;
                    command.Parameters.Add("@nome_bandeira", SqlDbType.NVarChar).Value = model.nome_bandeira;
                    command.Parameters.Add("@percentual", SqlDbType.Decimal).Value = model.percentual;
                    command.Parameters.Add("@codigo_tef", SqlDbType.NVarChar).Value = model.codigo_tef;

                    // With SetarConexao "1" the timestamp comes from the model, so the caller must
                    // fill data_ultima_alteracao first. Any other setting stamps the row with this
                    // machine's current local time instead.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    }
                    else
                    {
                        DateTime dataAlteracaoReplicacao = DateTime.Now;
                        command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = dataAlteracaoReplicacao;
                    }
                    
                    command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@bandeira_cartao_id", SqlDbType.Int).Value = model.bandeira_cartao_id;



                    // Same rule as in InserirRegistro: under a pending local transaction on the
                    // connection, the command runs only when that transaction is passed in.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {

                MsgErroException.GeraMsgException("Metodo : BandeiraCartaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }
        /// <summary>
        /// Changes only codigo_tef for the given id. It takes no transaction argument, so it runs
        /// only while no local transaction is pending on the connection.
        /// </summary>
        public void AtualizarRegistroCodigoTef(BandeiraCartao model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;


                    command.CommandText = " UPDATE bandeira_cartao" +
                                          "      SET codigo_tef = @codigo_tef " +
                                          "   WHERE bandeira_cartao_id = @bandeira_cartao_id";

                    command.Parameters.Add("@codigo_tef", SqlDbType.NVarChar).Value = model.codigo_tef;
                    command.Parameters.Add("@bandeira_cartao_id", SqlDbType.Int).Value = model.bandeira_cartao_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {

                MsgErroException.GeraMsgException("Metodo : BandeiraCartaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Empty, so the connection stays open after a using block on this object ends; closing it
        /// belongs to whoever created it.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Metodo que exclui um registro
        /// </summary>
        public bool ExcluirRegistro(BandeiraCartao model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM bandeira_cartao WHERE bandeira_cartao_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.bandeira_cartao_id;
                    // Returns true only when at least one row was deleted. An id with no row gives
                    // false, while database errors propagate to the caller.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// The model argument is ignored. Passing "" lists every row, and the List constructor
        /// drains the iterator, so the reader is closed before this returns.
        /// </summary>
        public List<BandeiraCartao> ListaTodosRegistros(BandeiraCartao model)
        {
            return new List<BandeiraCartao>(TodosRegistros(""));
        }

        public int retornaCodigoCartao(string CodigoTef)
        {
            // 14 is returned when no row has this TEF code or when its bandeira_nfe_id is NULL; if
            // several rows match, only the first one read is used.
            int retorno = 14;

            string sSql = "SELECT bandeira_nfe_id  FROM bandeira_cartao (NOLOCK) ";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql + " WHERE codigo_tef=@codigo_tef";
                    command.Parameters.Add("@codigo_tef", SqlDbType.NVarChar).Value = CodigoTef;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            retorno = !dr.IsDBNull(0) ? dr.GetInt32(0) : retorno;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retorno;
        }

        /// <summary>
        /// Metodo que localiza o registro em banco de dados
        /// </summary>        
        public BandeiraCartao LocalizarRegistro(params object[] Keys)
        {
            // Only Keys[0] is used, bound as the integer id, so an empty Keys array throws
            // IndexOutOfRangeException. Returns null when no row matches.
            BandeiraCartao model = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE bandeira_cartao_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new BandeiraCartao();

                            dr.Read();
                            // Columns 3 to 6 (dates and user ids) are not copied. percentual and
                            // nome_bandeira are read without a NULL check, so a NULL there throws.
                            // The optional columns fall back to "", 0, 99 for bandeira_nfe_id and
                            // "N" for inativa.
                            model.bandeira_cartao_id = dr.GetInt32(0);
                            model.percentual = dr.GetDecimal(1);
                            model.nome_bandeira = dr.GetString(2);
                            model.cnpj = !dr.IsDBNull(7) ? dr.GetString(7) : "";
                            model.codigo_tef = !dr.IsDBNull(8) ? dr.GetString(8) : "";
                            model.fornecedor_id = !dr.IsDBNull(9) ? dr.GetInt32(9) : 0;
                            model.prazo_recebimento = !dr.IsDBNull(10) ? dr.GetInt32(10) : 0;
                            model.bandeira_nfe_id = !dr.IsDBNull(11) ? dr.GetInt32(11) : 99;
                            model.inativa = !dr.IsDBNull(12) ? dr.GetString(12) : "N";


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
        /// Reads the bandeira_nfe table rather than bandeira_cartao and uses BandeiraCartao only as
        /// a carrier. bandeira_nfe_id goes into bandeira_cartao_id and nome_bandeira_nfe into
        /// nome_bandeira, and every other field keeps its default. Returns null when no row
        /// matches.
        /// </summary>
        public BandeiraCartao LocalizarRegistroBandeiraNFe(params object[] Keys)
        {
            BandeiraCartao model = null;

            string sSql = "SELECT bandeira_nfe_id, nome_bandeira_nfe from bandeira_nfe  (NOLOCK) ";


            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql +
                                          " WHERE bandeira_nfe_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new BandeiraCartao();

                            dr.Read();
                            model.bandeira_cartao_id = dr.GetInt32(0);
                            model.nome_bandeira = dr.GetString(1);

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
        /// Uses the same mapping and defaults as LocalizarRegistro, keyed by codigo_tef. If several
        /// rows share the code, only the first row the reader returns is used, and null comes back
        /// when none match.
        /// </summary>
        public BandeiraCartao LocalizarCodTef(string CodTef)
        {
            BandeiraCartao model = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE codigo_tef=@codigo_tef";
                    command.Parameters.Add("@codigo_tef", SqlDbType.NVarChar).Value = CodTef;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new BandeiraCartao();

                            dr.Read();
                            model.bandeira_cartao_id = dr.GetInt32(0);
                            model.percentual = dr.GetDecimal(1);
                            model.nome_bandeira = dr.GetString(2);
                            model.cnpj = !dr.IsDBNull(7) ? dr.GetString(7) : "";
                            model.codigo_tef = !dr.IsDBNull(8) ? dr.GetString(8) : "";
                            model.fornecedor_id = !dr.IsDBNull(9) ? dr.GetInt32(9) : 0;
                            model.prazo_recebimento = !dr.IsDBNull(10) ? dr.GetInt32(10) : 0;
                            model.bandeira_nfe_id = !dr.IsDBNull(11) ? dr.GetInt32(11) : 99;
                            model.inativa = !dr.IsDBNull(12) ? dr.GetString(12) : "N";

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
        /// Exact-match lookup on nome_bandeira, so whether case or accents matter depends on the
        /// column collation. Follows the same first-row rule and null result as LocalizarCodTef.
        /// </summary>
        public BandeiraCartao LocalizarBandeiraPorNome(string nome_bandeira)
        {
            BandeiraCartao model = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE nome_bandeira = @nome_bandeira";
                    command.Parameters.Add("@nome_bandeira", SqlDbType.NVarChar).Value = nome_bandeira;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new BandeiraCartao();

                            dr.Read();
                            model.bandeira_cartao_id = dr.GetInt32(0);
                            model.percentual = dr.GetDecimal(1);
                            model.nome_bandeira = dr.GetString(2);
                            model.cnpj = !dr.IsDBNull(7) ? dr.GetString(7) : "";
                            model.codigo_tef = !dr.IsDBNull(8) ? dr.GetString(8) : "";
                            model.fornecedor_id = !dr.IsDBNull(9) ? dr.GetInt32(9) : 0;
                            model.prazo_recebimento = !dr.IsDBNull(10) ? dr.GetInt32(10) : 0;
                            model.bandeira_nfe_id = !dr.IsDBNull(11) ? dr.GetInt32(11) : 99;
                            model.inativa = !dr.IsDBNull(12) ? dr.GetString(12) : "N";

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
        /// Runs the caller's SQL text as given and loads every result row into a new DataTable.
        /// SqlDataAdapter.Fill opens a closed connection for the fill and closes it afterwards, so
        /// unlike the other methods this one also works before the caller opens _connection.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();

                    da.Fill(dt);
                    return (dt);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }



        /// <summary>
        /// Metodo que lista os registros, opcionalmente filtrados
        /// </summary>        
        public IEnumerable<BandeiraCartao> TodosRegistros(string cWHERE)
        {
            // As an iterator, nothing runs until the caller starts enumerating. The command and
            // reader then stay open until enumeration ends or the enumerator is disposed, so the
            // connection cannot run another reader meanwhile unless multiple active result sets
            // are enabled.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended verbatim and must begin with a space. Example: " WHERE
                // inativa = 'N'" gives "...FROM bandeira_cartao (NOLOCK)  WHERE inativa = 'N'". A
                // null cWHERE takes the else branch, but concatenating null adds nothing, so it
                // also lists all rows.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao
                        + cWHERE;
                }


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Unlike the Localizar methods, this mapping also fills
                        // usuario_cadastro_id (column 5), with 0 for NULL; the other defaults are
                        // the same.
                        yield return new BandeiraCartao()
                        {
                            bandeira_cartao_id = reader.GetInt32(0),
                            percentual = reader.GetDecimal(1),
                            nome_bandeira = reader.GetString(2),
                            usuario_cadastro_id = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0,
                            cnpj = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            codigo_tef = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            fornecedor_id = !reader.IsDBNull(9) ? reader.GetInt32(9) : 0,
                            prazo_recebimento = !reader.IsDBNull(10) ? reader.GetInt32(10) : 0,
                            bandeira_nfe_id = !reader.IsDBNull(11) ? reader.GetInt32(11) : 99,
                            inativa = !reader.IsDBNull(12) ? reader.GetString(12) : "N",

                        };
                    }
                }
            }
        }



        /// <summary>
        /// Runs without a transaction and otherwise follows the same key-assignment rules as the
        /// two-argument overload.
        /// </summary>
        public BandeiraCartao InserirRegistro(BandeiraCartao model)
        {
            return InserirRegistro(model, null);
        }

        /// <summary>
        /// Runs without a transaction, so it is rejected while the connection has a pending local
        /// transaction.
        /// </summary>
        public void AtualizarRegistro(BandeiraCartao model)
        {
            AtualizarRegistro(model, null);
        }
        #endregion
    }
}
