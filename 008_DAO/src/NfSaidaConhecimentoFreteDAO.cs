/*
 * Maps NfSaidaConhecimentoFrete models to and from the nf_saida_conhecimento_frete table and its
 * companion nf_saida_conhecimento_frete_xml table, using one SqlConnection supplied by the caller.
 * InserirRegistro writes the main row, reads back its identity and then creates the xml row under
 * that id. Later status and xml methods update either table by that same id. Full reads share the
 * column list in sSqlPadrao and read columns by ordinal position. No method opens or closes the
 * connection, so it must already be open for every call except getDataTable. Most write methods
 * accept an optional transaction and attach it only when it is not null.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using POJOS;
namespace DAO
{
    public class NfSaidaConhecimentoFreteDAO
    {
        string sSqlPadrao =  " SELECT nf_saida_conhecimento_frete_id,            cfop ,         natureza_operacao_id ,         modelo ,         serie ,         nCT ,         data_emissao ,         tpEmis ,         tpCTe ,         remetente_id ,         destinatario_id ,         pessoa_coleta_id ,         tpServ ,         retira ,         vTPrest ,         vRec ,         vCarga ,         proPred ,         chave_cte ,         status_sefaz ,         recibo_sefaz ,         protocolo_sefaz ,          cst ,         aliquota_icms ,         valor_icms ,         aliquota_pis ,         aliquota_cofins ,         valor_pis ,         valor_cofins,          observacao,          cif   FROM nf_saida_conhecimento_frete (NOLOCK) ";
        /// <summary>
        /// Every command in the class is created from this connection. The class never disposes it,
        /// so the caller controls its lifetime and open state.
        /// </summary>
        private SqlConnection _connection;
        public NfSaidaConhecimentoFreteDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Runs two inserts in order: first the main row, then the xml row keyed by the new id. The
        /// second insert needs the id captured from the first. Without a transaction the two
        /// statements commit independently, so a failure in the xml insert leaves the main row in
        /// place. The method returns the same model instance that was passed in, with
        /// nf_saida_conhecimento_frete_id filled in.
        /// </summary>
        public NfSaidaConhecimentoFrete InserirRegistro(NfSaidaConhecimentoFrete model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The column list includes empresa_id and usuario_cadastro_id, which
                    // sSqlPadrao never reads back. It leaves out chave_cte, status_sefaz,
                    // recibo_sefaz and protocolo_sefaz, so those columns take whatever the table
                    // supplies until AtualizaConhecimentoAutorizado sets them. SET @id =
                    // SCOPE_IDENTITY() runs in the same batch, so it returns the identity produced
                    // by this insert in this scope.
                    command.CommandText = " INSERT INTO nf_saida_conhecimento_frete (cfop ,  natureza_operacao_id ,  modelo ,  serie ,  nCT ,  data_emissao ,  tpEmis ,  tpCTe ,  remetente_id ,  destinatario_id ,  pessoa_coleta_id ,  tpServ ,  retira ,  vTPrest ,  vRec ,    vCarga ,  usuario_cadastro_id ,  empresa_id ,  cst ,  aliquota_icms ,  valor_icms ,  aliquota_pis ,  aliquota_cofins ,  valor_pis ,  valor_cofins ,  observacao ,  cif ,  proPred    ) VALUES (@cfop ,  @natureza_operacao_id ,  @modelo ,  @serie ,  @nCT ,  @data_emissao ,  @tpEmis ,  @tpCTe ,  @remetente_id ,  @destinatario_id ,  @pessoa_coleta_id ,  @tpServ ,  @retira ,  @vTPrest ,  @vRec ,    @vCarga ,  @usuario_cadastro_id ,  @empresa_id ,  @cst ,  @aliquota_icms ,  @valor_icms ,  @aliquota_pis ,  @aliquota_cofins ,  @valor_pis ,  @valor_cofins ,  @observacao ,  @cif ,  @proPred   ) SET @id = SCOPE_IDENTITY()";
                    // SqlClient binds parameters by name, so the order of these Add calls does not
                    // matter. These string values are passed as they are, with no DBNull
                    // substitution. SqlClient treats a parameter whose Value is null as not
                    // supplied, and the command then fails. Callers must therefore set cif,
                    // observacao, cst, cfop, modelo, serie and proPred.
                    command.Parameters.Add("@cif", SqlDbType.NVarChar).Value = model.cif;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@cst", SqlDbType.NVarChar).Value = model.cst;
                    command.Parameters.Add("@aliquota_icms", SqlDbType.Decimal).Value = model.aliquota_icms;
                    command.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    command.Parameters.Add("@aliquota_pis", SqlDbType.Decimal).Value = model.aliquota_pis;
                    command.Parameters.Add("@aliquota_cofins", SqlDbType.Decimal).Value = model.aliquota_cofins;
                    command.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    command.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = model.natureza_operacao_id;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    command.Parameters.Add("@nCT", SqlDbType.Int).Value = model.nCT;
                    // data_emissao can be null. A null value is sent as DBNull, so the column is
                    // stored as NULL, and LocalizarRegistro reads it back as an empty DateTime?.
                    if (model.data_emissao != null)
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    command.Parameters.Add("@tpEmis", SqlDbType.Int).Value = model.tpEmis;
                    command.Parameters.Add("@tpCTe", SqlDbType.Int).Value = model.tpCTe;
                    command.Parameters.Add("@remetente_id", SqlDbType.Int).Value = model.remetente_id;
                    command.Parameters.Add("@destinatario_id", SqlDbType.Int).Value = model.destinatario_id;
                    command.Parameters.Add("@pessoa_coleta_id", SqlDbType.Int).Value = model.pessoa_coleta_id;
                    command.Parameters.Add("@tpServ", SqlDbType.Int).Value = model.tpServ;
                    command.Parameters.Add("@retira", SqlDbType.Int).Value = model.retira;
                    command.Parameters.Add("@vTPrest", SqlDbType.Decimal).Value = model.vTPrest;
                    command.Parameters.Add("@vRec", SqlDbType.Decimal).Value = model.vRec;
                    command.Parameters.Add("@vCarga", SqlDbType.Decimal).Value = model.vCarga;
                    command.Parameters.Add("@proPred", SqlDbType.NVarChar).Value = model.proPred;
                    // AddWithValue with 0 gives the parameter an Int type. Its Output direction
                    // lets the identity set inside the batch be read back after ExecuteNonQuery.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // The transaction is attached only when one is given. SqlClient rejects a
                    // command that has no Transaction while the connection has a pending local
                    // transaction. So callers that have begun a transaction must pass it here.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }
                    command.ExecuteNonQuery();
                    // SCOPE_IDENTITY returns a numeric value, which Convert.ToInt32 turns into the
                    // int id. The xml insert below and every later update locate the row through
                    // this id.
                    model.nf_saida_conhecimento_frete_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
                // Creates the one xml row for this record. AtualizaConhecimentoXml and
                // AtualizaConhecimentoXmlCancelado later update this row rather than inserting
                // one, so it must exist before they run.
                using (SqlCommand command2 = _connection.CreateCommand())
                {
                    command2.CommandType = CommandType.Text;
                    command2.CommandText = "INSERT INTO nf_saida_conhecimento_frete_xml(nf_saida_conhecimento_frete_id, xml_envio ,   xml_cancelamento , xml_retorno)  VALUES(@nf_saida_conhecimento_frete_id, @xml_envio ,   @xml_cancelamento , @xml_retorno )";
                    // Each of the three xml fields is stored as NULL when the model holds null.
                    // This lets a record be created before any xml has been sent or received.
                    if (model.xml_envio == null)
                    {
                        command2.Parameters.Add("@xml_envio", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        command2.Parameters.Add("@xml_envio", SqlDbType.NVarChar).Value = model.xml_envio;
                    }
                    if (model.xml_cancelamento == null)
                    {
                        command2.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        command2.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = model.xml_cancelamento;
                    }
                    if (model.xml_retorno == null)
                    {
                        command2.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        command2.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = model.xml_retorno;
                    }
                    // Links the xml row to the main row using the id captured by the first
                    // command. It must run after that command's ExecuteNonQuery.
                    command2.Parameters.Add("@nf_saida_conhecimento_frete_id", SqlDbType.Int).Value = model.nf_saida_conhecimento_frete_id;
                    if (tran != null)
                    {
                        command2.Transaction = tran;
                    }
                    command2.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Overwrites every editable column of the row whose id matches the model, using the
        /// model's values. It does not touch empresa_id, usuario_cadastro_id, chave_cte,
        /// status_sefaz, recibo_sefaz, protocolo_sefaz or the xml table. The affected row count is
        /// ignored, so an id that matches nothing completes without any signal.
        /// </summary>
        public void AtualizarRegistro(NfSaidaConhecimentoFrete model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // data_ultima_alteracao and usuario_alteracao_id appear only in this UPDATE.
                    // The caller fills them on the model before calling, since this method does
                    // not generate them.
                    command.CommandText = " UPDATE nf_saida_conhecimento_frete      SET cfop = @cfop,           natureza_operacao_id = @natureza_operacao_id ,          modelo = @modelo ,          serie = @serie ,          nCT=@nCT,          data_emissao=@data_emissao,          tpEmis=@tpEmis ,         tpCTe = @tpCTe ,          remetente_id=@remetente_id,          destinatario_id=@destinatario_id,          pessoa_coleta_id=@pessoa_coleta_id ,           tpServ = @tpServ ,          retira=@retira,          vTPrest=@vTPrest,          vRec=@vRec   ,         vCarga=@vCarga,          data_ultima_alteracao=@data_ultima_alteracao,          usuario_alteracao_id=@usuario_alteracao_id,          cst = @cst ,          aliquota_icms=@aliquota_icms,          valor_icms=@valor_icms,          aliquota_pis=@aliquota_pis   ,         aliquota_cofins=@aliquota_cofins,          observacao=@observacao,          valor_pis=@valor_pis,          valor_cofins=@valor_cofins,          cif=@cif,          proPred=@proPred     WHERE nf_saida_conhecimento_frete_id = @nf_saida_conhecimento_frete_id";
                    command.Parameters.Add("@cif", SqlDbType.NVarChar).Value = model.cif;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@cst", SqlDbType.NVarChar).Value = model.cst;
                    command.Parameters.Add("@aliquota_icms", SqlDbType.Decimal).Value = model.aliquota_icms;
                    command.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    command.Parameters.Add("@aliquota_pis", SqlDbType.Decimal).Value = model.aliquota_pis;
                    command.Parameters.Add("@aliquota_cofins", SqlDbType.Decimal).Value = model.aliquota_cofins;
                    command.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    command.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    // Unlike data_emissao, this value is passed as it is, with no DBNull
                    // substitution.
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = model.natureza_operacao_id;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    command.Parameters.Add("@nCT", SqlDbType.Int).Value = model.nCT;
                    // The same null handling as in InserirRegistro applies, so an update can clear
                    // the issue date back to NULL.
                    if (model.data_emissao != null)
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    command.Parameters.Add("@tpEmis", SqlDbType.Int).Value = model.tpEmis;
                    command.Parameters.Add("@tpCTe", SqlDbType.Int).Value = model.tpCTe;
                    command.Parameters.Add("@remetente_id", SqlDbType.Int).Value = model.remetente_id;
                    command.Parameters.Add("@destinatario_id", SqlDbType.Int).Value = model.destinatario_id;
                    command.Parameters.Add("@pessoa_coleta_id", SqlDbType.Int).Value = model.pessoa_coleta_id;
                    command.Parameters.Add("@tpServ", SqlDbType.Int).Value = model.tpServ;
                    command.Parameters.Add("@retira", SqlDbType.Int).Value = model.retira;
                    command.Parameters.Add("@vTPrest", SqlDbType.Decimal).Value = model.vTPrest;
                    command.Parameters.Add("@vRec", SqlDbType.Decimal).Value = model.vRec;
                    command.Parameters.Add("@vCarga", SqlDbType.Decimal).Value = model.vCarga;
                    command.Parameters.Add("@proPred", SqlDbType.NVarChar).Value = model.proPred;
                    // Only this parameter selects the row. Every other value in the model replaces
                    // what is stored.
                    command.Parameters.Add("@nf_saida_conhecimento_frete_id", SqlDbType.Int).Value = model.nf_saida_conhecimento_frete_id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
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
        /// Deletes the main row by id and returns true when at least one row was removed, or false
        /// when the id matched nothing. This statement touches only the main table and not the xml
        /// row. The method takes no transaction, so it cannot run while the connection has a
        /// pending local transaction.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaConhecimentoFrete model)
        {
            bool flag = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM nf_saida_conhecimento_frete  WHERE nf_saida_conhecimento_frete_id=@nf_saida_conhecimento_frete_id";
                    command.Parameters.Add("@nf_saida_conhecimento_frete_id", SqlDbType.Int).Value = model.nf_saida_conhecimento_frete_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }
        /// <summary>
        /// Loads one full record by primary key. Keys[0] must hold the id, and an empty Keys array
        /// throws IndexOutOfRangeException. The method returns null when no row matches. No
        /// transaction is attached to the command.
        /// </summary>
        public NfSaidaConhecimentoFrete LocalizarRegistro(params object[] Keys)
        {
            NfSaidaConhecimentoFrete nfSaidaConhecimentoFrete = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE nf_saida_conhecimento_frete_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader sqlDataReader = command.ExecuteReader())
                    {
                        // HasRows followed by a single Read takes the first row. The filter is on
                        // the key column, so at most one row is expected.
                        if (sqlDataReader.HasRows)
                        {
                            nfSaidaConhecimentoFrete = new NfSaidaConhecimentoFrete();
                            sqlDataReader.Read();
                            nfSaidaConhecimentoFrete.nf_saida_conhecimento_frete_id = sqlDataReader.GetInt32(0);
                            // Columns read without an IsDBNull check (cfop, modelo, serie, nCT,
                            // tpEmis, tpCTe, the three person ids, tpServ, retira, the three
                            // values, proPred and status_sefaz) must be non-null in the database.
                            // Otherwise GetString, GetInt32 or GetDecimal throws
                            // SqlNullValueException.
                            nfSaidaConhecimentoFrete.cfop = sqlDataReader.GetString(1);
                            // A NULL natureza_operacao_id becomes 0, so callers cannot tell a
                            // missing nature from an id of 0.
                            nfSaidaConhecimentoFrete.natureza_operacao_id = (!sqlDataReader.IsDBNull(2)) ? sqlDataReader.GetInt32(2) : 0;
                            nfSaidaConhecimentoFrete.modelo = sqlDataReader.GetString(3);
                            nfSaidaConhecimentoFrete.serie = sqlDataReader.GetString(4);
                            nfSaidaConhecimentoFrete.nCT = sqlDataReader.GetInt32(5);
                            // The nullable date is preserved as an empty DateTime? rather than
                            // being replaced by a default date.
                            nfSaidaConhecimentoFrete.data_emissao = ((!sqlDataReader.IsDBNull(6)) ? new DateTime?(sqlDataReader.GetDateTime(6)) : new DateTime?());
                            nfSaidaConhecimentoFrete.tpEmis = sqlDataReader.GetInt32(7);
                            nfSaidaConhecimentoFrete.tpCTe = sqlDataReader.GetInt32(8);
                            nfSaidaConhecimentoFrete.remetente_id = sqlDataReader.GetInt32(9);
                            nfSaidaConhecimentoFrete.destinatario_id = sqlDataReader.GetInt32(10);
                            nfSaidaConhecimentoFrete.pessoa_coleta_id = sqlDataReader.GetInt32(11);
                            nfSaidaConhecimentoFrete.tpServ = sqlDataReader.GetInt32(12);
                            nfSaidaConhecimentoFrete.retira = sqlDataReader.GetInt32(13);
                            nfSaidaConhecimentoFrete.vTPrest = sqlDataReader.GetDecimal(14);
                            nfSaidaConhecimentoFrete.vRec = sqlDataReader.GetDecimal(15);
                            nfSaidaConhecimentoFrete.vCarga = sqlDataReader.GetDecimal(16);
                            nfSaidaConhecimentoFrete.proPred = sqlDataReader.GetString(17);
                            // NULL text columns become empty strings, so a loaded model never
                            // holds null here. If such a model is saved again, the columns are
                            // stored as empty strings rather than NULL.
                            nfSaidaConhecimentoFrete.chave_cte = ((!sqlDataReader.IsDBNull(18)) ? sqlDataReader.GetString(18) : "");
                            nfSaidaConhecimentoFrete.status_sefaz = sqlDataReader.GetInt32(19);
                            nfSaidaConhecimentoFrete.recibo_sefaz = ((!sqlDataReader.IsDBNull(20)) ? sqlDataReader.GetString(20) : "");
                            nfSaidaConhecimentoFrete.protocolo_sefaz = ((!sqlDataReader.IsDBNull(21)) ? sqlDataReader.GetString(21) : "");
                            nfSaidaConhecimentoFrete.cst = ((!sqlDataReader.IsDBNull(22)) ? sqlDataReader.GetString(22) : "");
                            // NULL tax rates and amounts become 0m. This lets arithmetic on them
                            // proceed without null checks.
                            nfSaidaConhecimentoFrete.aliquota_icms = ((!sqlDataReader.IsDBNull(23)) ? sqlDataReader.GetDecimal(23) : 0m);
                            nfSaidaConhecimentoFrete.valor_icms = ((!sqlDataReader.IsDBNull(24)) ? sqlDataReader.GetDecimal(24) : 0m);
                            nfSaidaConhecimentoFrete.aliquota_pis = ((!sqlDataReader.IsDBNull(25)) ? sqlDataReader.GetDecimal(25) : 0m);
                            nfSaidaConhecimentoFrete.aliquota_cofins = ((!sqlDataReader.IsDBNull(26)) ? sqlDataReader.GetDecimal(26) : 0m);
                            nfSaidaConhecimentoFrete.valor_pis = ((!sqlDataReader.IsDBNull(27)) ? sqlDataReader.GetDecimal(27) : 0m);
                            nfSaidaConhecimentoFrete.valor_cofins = ((!sqlDataReader.IsDBNull(28)) ? sqlDataReader.GetDecimal(28) : 0m);
                            nfSaidaConhecimentoFrete.observacao = ((!sqlDataReader.IsDBNull(29)) ? sqlDataReader.GetString(29) : "");
                            // A NULL cif is read as "N". It is the only column here that gets a
                            // default other than empty, 0 or null.
                            nfSaidaConhecimentoFrete.cif = ((!sqlDataReader.IsDBNull(30)) ? sqlDataReader.GetString(30) : "N");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nfSaidaConhecimentoFrete;
        }
        /// <summary>
        /// Looks up a record by number, series and company, passed in Keys as nCT, serie,
        /// empresa_id in that order. It returns a model holding only chave_cte and nome_remetente.
        /// The inner join on pessoa through remetente_id means a record whose sender has no pessoa
        /// row is not found, and null is returned. With several matches only the first row is read,
        /// and no ORDER BY decides which one that is.
        /// </summary>
        public NfSaidaConhecimentoFrete LocalizarChave (params object[] Keys) {
            string sSql = "SELECT n.chave_cte , p.nome_pessoa  FROM nf_saida_conhecimento_frete  N(NOLOCK)" +
                "  INNER JOIN pessoa P (NOLOCK)ON(P.pessoa_id = N.remetente_id)" +
                "   WHERE N.nCT = @nCT AND N.serie = @serie AND N.empresa_id = @empresa_id ";
            NfSaidaConhecimentoFrete nfSaidaConhecimentoFrete = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@nCT", SqlDbType.Int).Value = Keys[0];
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = Keys[1];
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = Keys[2];
                    using (SqlDataReader sqlDataReader = command.ExecuteReader())
                    {
                        if (sqlDataReader.HasRows)
                        {
                            nfSaidaConhecimentoFrete = new NfSaidaConhecimentoFrete();
                            sqlDataReader.Read();
                            nfSaidaConhecimentoFrete.chave_cte= ((!sqlDataReader.IsDBNull(0)) ? sqlDataReader.GetString(0) : "");
                            nfSaidaConhecimentoFrete.nome_remetente = ((!sqlDataReader.IsDBNull(1)) ? sqlDataReader.GetString(1) : "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nfSaidaConhecimentoFrete;
        }
        /// <summary>
        /// Runs whatever SQL text the caller passes and returns the full result as a DataTable.
        /// SqlDataAdapter.Fill opens the connection if it is closed and closes it again afterwards.
        /// No transaction is attached, so this also fails while a local transaction is pending on
        /// the connection.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand _cmd = _connection.CreateCommand())
            {
                _cmd.CommandType = CommandType.Text;
                _cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter _adapter = new SqlDataAdapter(_cmd);
                    DataTable _dtable = new DataTable();
                    _adapter.Fill(_dtable);
                    return _dtable;
                }
                catch (Exception _error)
                {
                    throw _error;
                }
            }
        }
        /// <summary>
        /// This is an iterator, so no SQL runs until the caller starts enumerating. The command and
        /// reader stay open until enumeration finishes or the enumerator is disposed, and the
        /// connection stays busy with them until then. cWHERE is appended right after the (NOLOCK)
        /// hint and must include its own keyword, for example " WHERE nCT &gt; 10". Both an empty
        /// string and null produce the bare query, because concatenating null adds nothing. With no
        /// ORDER BY, the row order is whatever the server returns.
        /// </summary>
        public IEnumerable<NfSaidaConhecimentoFrete> TodosRegistros(string cWHERE)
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
                        // This mapping repeats the one in LocalizarRegistro column for column,
                        // with the same null defaults. Both must change together whenever
                        // sSqlPadrao changes.
                        yield return new NfSaidaConhecimentoFrete {
                            nf_saida_conhecimento_frete_id = reader.GetInt32(0),
                            cfop = reader.GetString(1),
                            natureza_operacao_id = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0,
                            modelo = reader.GetString(3),
                            serie = reader.GetString(4),
                            nCT = reader.GetInt32(5),
                            data_emissao = (!reader.IsDBNull(6)) ? new DateTime?(reader.GetDateTime(6)) : new DateTime?(),
                            tpEmis = reader.GetInt32(7),
                            tpCTe = reader.GetInt32(8),
                            remetente_id = reader.GetInt32(9),
                            destinatario_id = reader.GetInt32(10),
                            pessoa_coleta_id = reader.GetInt32(11),
                            tpServ = reader.GetInt32(12),
                            retira = reader.GetInt32(13),
                            vTPrest = reader.GetDecimal(14),
                            vRec = reader.GetDecimal(15),
                            vCarga = reader.GetDecimal(16),
                            proPred = reader.GetString(17),
                            chave_cte = ((!reader.IsDBNull(18)) ? reader.GetString(18) : ""),
                            status_sefaz = reader.GetInt32(19),
                            recibo_sefaz = ((!reader.IsDBNull(20)) ? reader.GetString(20) : ""),
                            protocolo_sefaz = ((!reader.IsDBNull(21)) ? reader.GetString(21) : ""),
                            cst = ((!reader.IsDBNull(22)) ? reader.GetString(22) : ""),
                            aliquota_icms = ((!reader.IsDBNull(23)) ? reader.GetDecimal(23) : 0m),
                            valor_icms = ((!reader.IsDBNull(24)) ? reader.GetDecimal(24) : 0m),
                            aliquota_pis = ((!reader.IsDBNull(25)) ? reader.GetDecimal(25) : 0m),
                            aliquota_cofins = ((!reader.IsDBNull(26)) ? reader.GetDecimal(26) : 0m),
                            valor_pis = ((!reader.IsDBNull(27)) ? reader.GetDecimal(27) : 0m),
                            valor_cofins = ((!reader.IsDBNull(28)) ? reader.GetDecimal(28) : 0m),
                            observacao = ((!reader.IsDBNull(29)) ? reader.GetString(29) : ""),
                            cif = ((!reader.IsDBNull(30)) ? reader.GetString(30) : "N")
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Computes the next document number for a company, series and model as MAX(nCT) + 1. For
        /// example, existing numbers 1, 2 and 5 give 6, so gaps are never reused. The query can
        /// join the caller's transaction, so rows inserted earlier in the same transaction are
        /// counted.
        /// </summary>
        public int retornaNct(int empresaId,string Serie, string Modelo,SqlTransaction Tran) {
            string sSql = " SELECT MAX(nCT) + 1 AS nCT " +
                "  FROM nf_saida_conhecimento_frete (NOLOCK) " +
                "WHERE serie = @serie AND modelo = @modelo " +
                " AND empresa_id = @empresa_id ";
            int nCT = 0;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.CommandText = sSql;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = Serie;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = Modelo;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
                    using (SqlDataReader sqlDataReader = command.ExecuteReader())
                    {
                        // An aggregate without GROUP BY always returns exactly one row, so HasRows
                        // is true even when nothing matches. In that case MAX is NULL, NULL + 1
                        // stays NULL, and the IsDBNull branch returns 1 as the first number.
                        if (sqlDataReader.HasRows)
                        {
                            sqlDataReader.Read();
                            nCT = ((!sqlDataReader.IsDBNull(0)) ? sqlDataReader.GetInt32(0) : 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nCT;
        }
        /// <summary>
        /// Stores the cancellation protocol and sets status_sefaz to the literal 101, whatever
        /// model.status_sefaz holds. The in-memory model's status_sefaz is not changed. If the id
        /// matches nothing, the call completes silently.
        /// </summary>
        public void AtualizaConhecimentoCancelado(NfSaidaConhecimentoFrete model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_saida_conhecimento_frete "+
                        " SET protocolo_cancelamento = @protocolo_cancelamento , " +
                        "    status_sefaz = 101 "+
                        "  WHERE nf_saida_conhecimento_frete_id = @nf_saida_conhecimento_frete_id";
                    command.Parameters.Add("@protocolo_cancelamento", SqlDbType.NVarChar).Value = model.protocolo_cancelamento;
                    command.Parameters.Add("@nf_saida_conhecimento_frete_id", SqlDbType.Int).Value = model.nf_saida_conhecimento_frete_id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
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
        /// Writes the four fields that InserirRegistro leaves out: status_sefaz, chave_cte,
        /// recibo_sefaz and protocolo_sefaz, all taken from the model. Unlike
        /// AtualizaConhecimentoCancelado, the status comes from the model here. Null strings are
        /// not converted to DBNull, so all three text fields must be set.
        /// </summary>
        public void AtualizaConhecimentoAutorizado(NfSaidaConhecimentoFrete model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_saida_conhecimento_frete " +
                        " SET status_sefaz = @status_sefaz , " +
                        "    chave_cte = @chave_cte ,"+
                        "    recibo_sefaz = @recibo_sefaz ," +
                        "    protocolo_sefaz = @protocolo_sefaz " +
                        "   WHERE nf_saida_conhecimento_frete_id = @nf_saida_conhecimento_frete_id";
                    command.Parameters.Add("@recibo_sefaz", SqlDbType.NVarChar).Value = model.recibo_sefaz;
                    command.Parameters.Add("@chave_cte", SqlDbType.NVarChar).Value = model.chave_cte;
                    command.Parameters.Add("@protocolo_sefaz", SqlDbType.NVarChar).Value = model.protocolo_sefaz;
                    command.Parameters.Add("@status_sefaz", SqlDbType.Int).Value = model.status_sefaz;
                    command.Parameters.Add("@nf_saida_conhecimento_frete_id", SqlDbType.Int).Value = model.nf_saida_conhecimento_frete_id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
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
        /// Replaces only xml_retorno in the xml row created by InserirRegistro. If that row does
        /// not exist, the UPDATE affects zero rows and no error is raised. A null xml_retorno is
        /// not converted to DBNull here, as it is on insert, so the model must carry a value.
        /// </summary>
        public void AtualizaConhecimentoXml(NfSaidaConhecimentoFrete model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_saida_conhecimento_frete_xml " +
                        " SET xml_retorno = @xml_retorno" +
                        "      WHERE nf_saida_conhecimento_frete_id = @nf_saida_conhecimento_frete_id";
                    command.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = model.xml_retorno;
                    command.Parameters.Add("@nf_saida_conhecimento_frete_id", SqlDbType.Int).Value = model.nf_saida_conhecimento_frete_id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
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
        /// This is the cancellation counterpart of AtualizaConhecimentoXml. It replaces only
        /// xml_cancelamento in the existing xml row, and it has the same zero-row and null-value
        /// behaviour.
        /// </summary>
        public void AtualizaConhecimentoXmlCancelado(NfSaidaConhecimentoFrete model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_saida_conhecimento_frete_xml " +
                        " SET xml_cancelamento = @xml_cancelamento" +
                        "      WHERE nf_saida_conhecimento_frete_id = @nf_saida_conhecimento_frete_id";
                    command.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = model.xml_cancelamento;
                    command.Parameters.Add("@nf_saida_conhecimento_frete_id", SqlDbType.Int).Value = model.nf_saida_conhecimento_frete_id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public NfSaidaConhecimentoFrete LocalizarCTe(string Serie, int NumNota, int EmpresaID)
        {
            NfSaidaConhecimentoFrete nfSaidaConhecimentoFrete = null;
            string sSql = " SELECT nCT FROM nf_saida_conhecimento_frete (NOLOCK)      WHERE modelo = 57                      AND empresa_id =  @empresa_id                      AND serie =  @serie                        AND nCT =  @nCT   ";
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = Serie;
                    command.Parameters.Add("@nCT", SqlDbType.Int).Value = NumNota;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = EmpresaID;
                 
                    using (SqlDataReader sqlDataReader = command.ExecuteReader())
                    {
                        if (sqlDataReader.HasRows)
                        {
                            nfSaidaConhecimentoFrete = new NfSaidaConhecimentoFrete();
                            sqlDataReader.Read();
                            nfSaidaConhecimentoFrete.nCT = sqlDataReader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nfSaidaConhecimentoFrete;
        }
    }
}
