/*
 * Maps rows of the ibpt table to Ibpt objects and back over one SqlConnection supplied by the
 * caller. The insert, update and delete methods take the model and, except ExcluirRegistro, an
 * optional transaction. Lookups by ibpt_id or codigo, the code-exists check and the lazy filtered
 * listing all extend the shared column list sSqlPadrao and read columns by ordinal, so that list
 * and every GetXxx index must stay in step. The ConexaoSql.SetarConexao setting chooses, on
 * insert, between a database-generated id and a caller-supplied one, and on update between a model
 * timestamp and the clock. Each method creates and disposes its own command, and no method calls
 * Open or Close on the connection.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Text;

namespace DAO
{
    public class IbptDAO 
    {
        /// <summary>
        /// Connection behind every command this DAO creates; the DAO never opens, closes or
        /// disposes it, so the caller owns its lifetime and must have it open before any
        /// ExecuteNonQuery or ExecuteReader call.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT reused by the lookups. Its column order fixes the ordinals read later
        /// (ibpt_id is 0, codigo 1, up to fonte at 13), so adding or reordering a column shifts
        /// every reader index. It ends right after (NOLOCK) with no trailing space, so any appended
        /// clause must start with a space. The NOLOCK hint reads without taking shared locks, so
        /// rows not yet committed by other sessions can be seen.
        /// </summary>
        private string sSqlPadrao = " SELECT " +
            " ibpt_id " +
            ", codigo " +
            ", ex " +
            ", tipo " +
            ", descricao " +
            ", nacionalfederal " +
            ", importadosfederal " +
            ", estadual " +
            ", municipal " +
            ", vigenciainicio " +
            ", vigenciafim " +
            ", chave " +
            ", versao " +
            ", fonte " +
            ", data_cadastro " +
            ", usuario_cadastro_id " +
            " FROM ibpt (NOLOCK)";


        public IbptDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        /// <summary>
        /// Inserts the model and returns the same instance with ibpt_id filled in. When
        /// SetarConexao is "1" the database generates the key and the batch reads it back;
        /// otherwise the caller's model.ibpt_id is written into the ibpt_id column. Tran may be
        /// null, and then the command runs with no transaction set.
        /// </summary>
        public Ibpt InserirRegistro(Ibpt model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // The setting is compared as a string, so only exactly "1" selects the
                    // generated-key insert; any other value, null included, takes the explicit-id
                    // branch.
                    if(ConexaoSql.SetarConexao == "1")
                    {
                        // SET @id = SCOPE_IDENTITY() runs in the same batch right after the
                        // INSERT. It therefore returns the identity produced by this statement in
                        // this scope, not one produced by a trigger.
                        command.CommandText = "INSERT INTO ibpt " +
                                    "  (codigo " +
                                    "  , ex " +
                                    "  , tipo " +
                                    "  , descricao " +
                                    "  , nacionalfederal " +
                                    "  , importadosfederal " +
                                    "  , estadual " +
                                    "  , municipal " +
                                    "  , vigenciainicio " +
                                    "  , vigenciafim " +
                                    "  , chave " +
                                    "  , versao " +
                                    "  , fonte " +
                                    "  , usuario_cadastro_id) " +
                                    "  VALUES " +
                                    "  (@codigo " +
                                    "  , @ex " +
                                    "  , @tipo " +
                                    "  , @descricao " +
                                    "  , @nacionalfederal " +
                                    "  , @importadosfederal " +
                                    "  , @estadual " +
                                    "  , @municipal " +
                                    "  , @vigenciainicio " +
                                    "  , @vigenciafim " +
                                    "  , @chave " +
                                    "  , @versao " +
                                    "  , @fonte " +
                                    "  , @usuario_cadastro_id) " +
                                    " SET @id = SCOPE_IDENTITY()";
                    }
                    else
                    {
                        // Here ibpt_id is in the column list and bound from @id, so the caller has
                        // to supply a key the table will accept. In both branches data_cadastro is
                        // not written by the statement.
                        command.CommandText = "INSERT INTO ibpt " +
                                                    "  (ibpt_id " +
                                                    "  ,codigo" +
                                                    "  , ex " +
                                                    "  , tipo " +
                                                    "  , descricao " +
                                                    "  , nacionalfederal " +
                                                    "  , importadosfederal " +
                                                    "  , estadual " +
                                                    "  , municipal " +
                                                    "  , vigenciainicio " +
                                                    "  , vigenciafim " +
                                                    "  , chave " +
                                                    "  , versao " +
                                                    "  , fonte " +
                                                    "  , usuario_cadastro_id) " +
                                                    "  VALUES " +
                                                    "  (@id " +
                                                    "  , @codigo " +
                                                    "  , @ex " +
                                                    "  , @tipo " +
                                                    "  , @descricao " +
                                                    "  , @nacionalfederal " +
                                                    "  , @importadosfederal " +
                                                    "  , @estadual " +
                                                    "  , @municipal " +
                                                    "  , @vigenciainicio " +
                                                    "  , @vigenciafim " +
                                                    "  , @chave " +
                                                    "  , @versao " +
                                                    "  , @fonte " +
                                                    "  , @usuario_cadastro_id) ";
                    }

                    // The string and decimal values are bound as they are; only the two dates
                    // below get an explicit mapping to DBNull.Value.
                    command.Parameters.Add("@codigo" , SqlDbType.NVarChar).Value = model.codigo;
                    command.Parameters.Add("@ex", SqlDbType.NVarChar).Value = model.ex;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    command.Parameters.Add("@nacionalfederal", SqlDbType.Decimal).Value = model.nacionalfederal;
                    command.Parameters.Add("@importadosfederal", SqlDbType.Decimal).Value = model.importadosfederal;
                    command.Parameters.Add("@estadual", SqlDbType.Decimal).Value = model.estadual;
                    command.Parameters.Add("@municipal", SqlDbType.Decimal).Value = model.municipal;


                    // An empty nullable date is sent as DBNull.Value so the column stores SQL
                    // NULL. For example, a model with vigenciafim == null writes NULL to
                    // vigenciafim, and the readers below turn that back into an empty DateTime?.
                    if (model.vigenciainicio.HasValue)
                    {
                        command.Parameters.Add("@vigenciainicio", SqlDbType.DateTime).Value = model.vigenciainicio;
                    }
                    else
                    {
                        command.Parameters.Add("@vigenciainicio", SqlDbType.DateTime).Value = DBNull.Value;
                    }


                    if (model.vigenciafim.HasValue)
                    {
                        command.Parameters.Add("@vigenciafim", SqlDbType.DateTime).Value = model.vigenciafim;
                    }
                    else
                    {
                        command.Parameters.Add("@vigenciafim", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    command.Parameters.Add("@chave", SqlDbType.NVarChar).Value = model.chave;
                    command.Parameters.Add("@versao", SqlDbType.NVarChar).Value = model.versao;
                    command.Parameters.Add("@fonte", SqlDbType.NVarChar).Value = model.fonte;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // In the generated-key branch @id is an output parameter, filled by the SET at
                    // the end of the batch; AddWithValue with 0 gives it an Int type. In the other
                    // branch it is an input that carries the caller's id into the VALUES list.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    }
                    else
                    {
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.ibpt_id;
                    }

                    // When a transaction is passed, the insert commits or rolls back together with
                    // the caller's other work in it.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                    // @id is read back in both branches. After the generated-key insert it holds
                    // the new key (for example 57 if the next identity is 57). After the explicit
                    // insert it still holds model.ibpt_id, so the assignment leaves that value
                    // unchanged.
                    model.ibpt_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                // Sends the method name and the database message to
                // MsgErroException.GeraMsgException, then rethrows. The caller still sees the
                // failure, and rolling back any transaction it passed is left to the caller.
                MsgErroException.GeraMsgException("Metodo : IbptDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Overwrites every editable column of the row whose ibpt_id equals model.ibpt_id, along
        /// with the change timestamp and usuario_alteracao_id; usuario_cadastro_id is not touched.
        /// The affected-row count is not read, so an id with no matching row updates nothing and
        /// raises no error.
        /// </summary>
        public void AtualizarRegistro(Ibpt model, SqlTransaction tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE ibpt " +
                                          "   SET codigo = @codigo" +
                                          "      ,ex=@ex " +
                                          "      ,tipo=@tipo" +
                                          "      ,descricao=@descricao" +
                                          "      ,nacionalfederal=@nacionalfederal " +
                                          "      ,importadosfederal=@importadosfederal " +
                                          "      ,estadual=@estadual" +
                                          "      ,municipal=@municipal" +
                                          "      ,vigenciainicio=@vigenciainicio " +
                                          "      ,vigenciafim=@vigenciafim " +
                                          "      ,chave=@chave" +
                                          "      ,versao=@versao" +
                                          "      ,fonte=@fonte " +
                                          "      ,data_ultima_alteracao=@data_ultima_alteracao" +
                                          "      ,usuario_alteracao_id=@usuario_alteracao_id " +
                                          "WHERE ibpt_id = @ibpt_id";

                    command.Parameters.Add("@codigo", SqlDbType.NVarChar).Value = model.codigo;
                    command.Parameters.Add("@ex", SqlDbType.NVarChar).Value = model.ex;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    command.Parameters.Add("@nacionalfederal", SqlDbType.Decimal).Value = model.nacionalfederal;
                    command.Parameters.Add("@importadosfederal", SqlDbType.Decimal).Value = model.importadosfederal;
                    command.Parameters.Add("@estadual", SqlDbType.Decimal).Value = model.estadual;
                    command.Parameters.Add("@municipal", SqlDbType.Decimal).Value = model.municipal;


                    if (model.vigenciainicio.HasValue)
                    {
                        command.Parameters.Add("@vigenciainicio", SqlDbType.DateTime).Value = model.vigenciainicio;
                    }
                    else
                    {
                        command.Parameters.Add("@vigenciainicio", SqlDbType.DateTime).Value = DBNull.Value;
                    }


                    if (model.vigenciafim.HasValue)
                    {
                        command.Parameters.Add("@vigenciafim", SqlDbType.DateTime).Value = model.vigenciafim;
                    }
                    else
                    {
                        command.Parameters.Add("@vigenciafim", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    
                    command.Parameters.Add("@chave", SqlDbType.NVarChar).Value = model.chave;
                    command.Parameters.Add("@versao", SqlDbType.NVarChar).Value = model.versao;
                    command.Parameters.Add("@fonte", SqlDbType.NVarChar).Value = model.fonte;

                    // When SetarConexao is "1" the timestamp comes from
                    // model.data_ultima_alteracao, so the caller must set it. Otherwise the local
                    // time at this call, from DateTime.Now, is stored.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    }
                    else
                    {
                        DateTime DataAux = DateTime.Now;
                        command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = DataAux;
                    }

                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@ibpt_id", SqlDbType.Int).Value = model.ibpt_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : IbptDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Deletes the row with model.ibpt_id. Returns true when at least one row was removed and
        /// false when none matched. This method takes no transaction, so the command runs with none
        /// set.
        /// </summary>
        public bool ExcluirRegistro(Ibpt model)
        {
            bool excluido = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM ibpt " +
                                          " WHERE ibpt_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.ibpt_id;

                    int resultados = command.ExecuteNonQuery();

                    if (resultados > 0)
                    {
                        excluido = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return excluido;
        }

        /// <summary>
        /// Deletes every row of ibpt, inside Tran when one is given. The result only says whether
        /// any row was removed: on a table that is already empty the DELETE succeeds but the method
        /// returns false.
        /// </summary>
        public bool ExcluirTodosRegistros(SqlTransaction Tran)
        {
            bool excluido = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM ibpt ";

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    int resultados = command.ExecuteNonQuery();

                    if (resultados > 0)
                    {
                        excluido = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return excluido;
        }

        /// <summary>
        /// Looks up one row by the ibpt_id in Keys[0]. Any further keys are ignored, and an empty
        /// Keys array throws IndexOutOfRangeException. Returns null when no row matches.
        /// </summary>
        public Ibpt LocalizarRegistro(params object[] Keys)
        {
            Ibpt entidadeAtual = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE ibpt_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        // HasRows is checked first so that a missing id gives null rather than an
                        // empty Ibpt. Read is still needed to move onto the first row before the
                        // getters run.
                        if (reader.HasRows)
                        {
                            entidadeAtual = new Ibpt();
                            reader.Read();
                            // Ordinals follow sSqlPadrao. Only vigenciainicio and vigenciafim are
                            // checked with IsDBNull, so the other mapped columns must hold values,
                            // because GetString or GetDecimal on a NULL column throws.
                            entidadeAtual.ibpt_id = reader.GetInt32(0);
                            entidadeAtual.codigo = reader.GetString(1);
                            entidadeAtual.ex = reader.GetString(2);
                            entidadeAtual.tipo = reader.GetString(3);
                            entidadeAtual.descricao = reader.GetString(4);
                            entidadeAtual.nacionalfederal = reader.GetDecimal(5);
                            entidadeAtual.importadosfederal = reader.GetDecimal(6);
                            entidadeAtual.estadual = reader.GetDecimal(7);
                            entidadeAtual.municipal = reader.GetDecimal(8);
                            entidadeAtual.vigenciainicio = reader.IsDBNull(9) ? new DateTime?() : reader.GetDateTime(9);
                            entidadeAtual.vigenciafim = reader.IsDBNull(10) ? new DateTime?() : reader.GetDateTime(10);
                            entidadeAtual.chave = reader.GetString(11);
                            entidadeAtual.versao = reader.GetString(12);
                            entidadeAtual.fonte = reader.GetString(13);


                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return entidadeAtual;
        }

        /// <summary>
        /// Uses the same mapping as LocalizarRegistro but matches on codigo, bound as NChar. Only
        /// the first row read is returned, and with no ORDER BY the server decides which row comes
        /// first when several rows share a codigo. Returns null when nothing matches.
        /// </summary>
        public Ibpt RetornaIMPOSTO(params object[] Keys)
        {
            Ibpt entidadeAtual = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE codigo=@Id";
                    command.Parameters.Add("@Id", SqlDbType.NChar).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            entidadeAtual = new Ibpt();
                            reader.Read();
                            entidadeAtual.ibpt_id = reader.GetInt32(0);
                            entidadeAtual.codigo = reader.GetString(1);
                            entidadeAtual.ex = reader.GetString(2);
                            entidadeAtual.tipo = reader.GetString(3);
                            entidadeAtual.descricao = reader.GetString(4);
                            entidadeAtual.nacionalfederal = reader.GetDecimal(5);
                            entidadeAtual.importadosfederal = reader.GetDecimal(6);
                            entidadeAtual.estadual = reader.GetDecimal(7);
                            entidadeAtual.municipal = reader.GetDecimal(8);
                            entidadeAtual.vigenciainicio = reader.IsDBNull(9) ? new DateTime?() : reader.GetDateTime(9);
                            entidadeAtual.vigenciafim = reader.IsDBNull(10) ? new DateTime?() : reader.GetDateTime(10);
                            entidadeAtual.chave = reader.GetString(11);
                            entidadeAtual.versao = reader.GetString(12);
                            entidadeAtual.fonte = reader.GetString(13);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return entidadeAtual;
        }

        /// <summary>
        /// Returns nacionalfederal plus estadual for the first row whose codigo equals Ncm,
        /// counting a NULL column as 0. A row with 13.45 and 18.00 gives 31.45; a row with 13.45
        /// and NULL gives 13.45. importadosfederal and municipal are not part of the sum, and when
        /// no row matches the result stays 0.
        /// </summary>
        public decimal RetornaTributos(string Ncm)
        {
            decimal TotalTributos;

            TotalTributos = 0;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " SELECT TOP 1 ISNULL(nacionalfederal, 0) + ISNULL(estadual, 0) AS total_tributos " +
                                          " FROM ibpt " +
                                          " where codigo = @ncm";
                    // A null Ncm is sent as DBNull. Under the default ANSI_NULLS setting, codigo =
                    // NULL is never true, so this case finds no row and returns 0.
                    command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = (object)Ncm ?? DBNull.Value;

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            // GetDecimal cannot hit a NULL here, because ISNULL turns each missing
                            // column into 0 before the addition.
                            TotalTributos = reader.GetDecimal(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return TotalTributos;
        }

        /// <summary>
        /// Runs sqlConsulta exactly as given, with no parameters or transaction, and returns all
        /// result rows in a new DataTable. SqlDataAdapter.Fill opens a closed connection itself and
        /// closes it again afterwards, and it leaves an already open connection open.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    var adapter = new SqlDataAdapter(command);
                    var tabela = new DataTable();
                    adapter.Fill(tabela);
                    return tabela;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Returns true when at least one ibpt row has codigo equal to Ncm; the row contents are
        /// never read. Errors are rethrown, so a false result only means that no row matched.
        /// </summary>
        public bool ncmValido(string Ncm)
        {
            bool ncmvalido = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = this.sSqlPadrao +
                                          " WHERE codigo=@ncm";
                    command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = Ncm;

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            ncmvalido = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ncmvalido = false;
                throw e;
            }

            return ncmvalido;
        }

        /// <summary>
        /// Lazy iterator: no SQL runs until the result is enumerated, and the command and reader
        /// stay open until enumeration ends or the enumerator is disposed. While the reader is
        /// open, the same connection cannot run another command unless MARS is enabled, so callers
        /// should finish or copy the sequence first.
        /// </summary>
        public IEnumerable<Ibpt> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // cWHERE is appended verbatim after (NOLOCK), so it must bring its own leading
                // space and keyword, for example " ORDER BY codigo". A null cWHERE fails this
                // test, but string concatenation treats it as empty, so it also gives the
                // unfiltered query.
                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row yields a new Ibpt with the same ordinal mapping and NULL
                        // handling as LocalizarRegistro.
                        yield return new Ibpt
                        {
                            ibpt_id = reader.GetInt32(0),
                            codigo = reader.GetString(1),
                            ex = reader.GetString(2),
                            tipo = reader.GetString(3),
                            descricao = reader.GetString(4),
                            nacionalfederal = reader.GetDecimal(5),
                            importadosfederal = reader.GetDecimal(6),
                            estadual = reader.GetDecimal(7),
                            municipal = reader.GetDecimal(8),
                            vigenciainicio = reader.IsDBNull(9) ? new DateTime?() : reader.GetDateTime(9),
                            vigenciafim = reader.IsDBNull(10) ? new DateTime?() : reader.GetDateTime(10),
                            chave = reader.GetString(11),
                            versao = reader.GetString(12),
                            fonte = reader.GetString(13),
                        };
                    }
                }
            }
        }
    }
}
