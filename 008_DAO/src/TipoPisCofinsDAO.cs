/*
 * Reads and writes rows of the tipo_piscofins table through a SqlConnection handed in by the
 * caller, which the class stores but never opens or closes. Full-row lookups share one SELECT that
 * joins each row to its entry and exit CST rows in cst_piscofins, and they map its 19 columns by
 * position onto TipoPisCofins. Writes bind each model field to a typed parameter, and most of them
 * accept an optional SqlTransaction. Insert and full update change their SQL and parameters
 * according to DB.ConexaoSql.SetarConexao, so that setting must hold its intended value before
 * either is called.
 */
namespace DAO
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using POJOS;
    using System.Data.SqlClient;

    /// <summary>
    /// Data access object for TipoPisCofins. Every command is created from the one stored
    /// connection, so all calls share that connection's state and any transaction open on it.
    /// </summary>
    public class TipoPisCofinsDAO : IDao<TipoPisCofins>, IDisposable
    {
        /// <summary>
        /// Supplied by the caller and never opened, closed or disposed here. It must already be
        /// open when a command runs, because ExecuteNonQuery and ExecuteReader throw on a closed
        /// connection.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Shared SELECT with no WHERE clause, so callers append their own filter. Readers depend
        /// on its column order: 0 id, 1 name, 2-3 PIS/COFINS rates, 4-5 entry/exit CST ids, 6-14
        /// audit and file fields, 15 entry cod_cst, 16 exit cod_cst, 17-18 credit rates. Both CST
        /// codes come out under the name cod_cst, so they can only be told apart by position.
        /// Because the joins are INNER, a type whose cst_entrada or cst_saida has no matching
        /// cst_piscofins row is left out of every result.
        /// </summary>
        private string sSqlPadrao = "" +
                                    "SELECT T.tipo_piscofins_id "+
                                    "     , T.nome_tipo " +
                                    "     , T.aliq_pis " +
                                    "     , T.aliq_cofins "  +
                                    "     , T.cst_entrada "  +
                                    "     , T.cst_saida " +
                                    "     , T.data_cadastro" +
                                    "     , T.hora_cadastro" +
                                    "     , T.usuario_cadastro_id " +
                                    "     , T.data_ultima_alteracao " +
                                    "     , T.hora_ultima_alteracao " +
                                    "     , T.usuario_alteracao_id" +
                                    "     , T.data_tabela_sped" +
                                    "     , T.hora_tabela_sped" +
                                    "     , T.datahorarquivo " +
                                    "     , E.cod_cst " +
                                    "     , S.cod_cst "  +
                                    "     , T.aliq_pis_credito" +
                                    "     , T.aliq_cofins_credito " +
                                    "    FROM tipo_piscofins T (NOLOCK) " +
                                    " INNER JOIN cst_piscofins E(NOLOCK)ON(E.cst_piscofins_id = T.cst_entrada)" +
                                    " INNER JOIN cst_piscofins S(NOLOCK)ON(S.cst_piscofins_id = T.cst_saida) ";

        /// <summary>
        /// Keeps only the reference and does not check it for null. A null connection fails later,
        /// at the first CreateCommand.
        /// </summary>
        public TipoPisCofinsDAO(SqlConnection connection)
        {
            _connection = connection;
        }



        #region "Metodos Intergrados"

            /// <summary>
            /// Inserts the model and returns the same instance with tipo_piscofins_id filled in.
            /// Which columns are written depends on SetarConexao.
            /// </summary>
            public TipoPisCofins InserirRegistro(TipoPisCofins model, SqlTransaction tran)
            {
                try
                {
                    using (SqlCommand cmd = _connection.CreateCommand())
                    {
                        cmd.CommandType = CommandType.Text;

                        // When the setting is "1", the database generates the key and
                        // SCOPE_IDENTITY() sends it back through @id. In this branch
                        // plano_conta_contabil_id is not part of the column list.
                        if (DB.ConexaoSql.SetarConexao == "1")
                        {
                            cmd.CommandText = "INSERT INTO tipo_piscofins( nome_tipo,aliq_pis,aliq_cofins,cst_entrada,cst_saida,usuario_cadastro_id , aliq_pis_credito , aliq_cofins_credito) " +
                                              " VALUES(@nome_tipo,@aliq_pis,@aliq_cofins,@cst_entrada,@cst_saida,@usuario_cadastro_id , @aliq_pis_credito , @aliq_cofins_credito ) ; " +
                                              "SET @id = SCOPE_IDENTITY()";
                        }
                        else
                        {
                            // For any other setting, the caller must supply tipo_piscofins_id, and
                            // plano_conta_contabil_id is always written as 0.
                            cmd.CommandText = "INSERT INTO tipo_piscofins(tipo_piscofins_id, nome_tipo,aliq_pis,aliq_cofins,cst_entrada,cst_saida,usuario_cadastro_id , aliq_pis_credito , aliq_cofins_credito , plano_conta_contabil_id) " +
                                              " VALUES(@id,@nome_tipo,@aliq_pis,@aliq_cofins,@cst_entrada,@cst_saida,@usuario_cadastro_id , @aliq_pis_credito , @aliq_cofins_credito, @plano_conta_contabil_id);";
                        }

                        // Parameters are matched by name, not by position, so the order in which
                        // they are added does not have to follow the SQL text. In the "1" branch,
                        // @plano_conta_contabil_id is never added because that SQL has no such
                        // placeholder.
                        cmd.Parameters.Add("@aliq_pis_credito", SqlDbType.Decimal).Value = model.aliq_pis_credito;
                        cmd.Parameters.Add("@aliq_cofins_credito", SqlDbType.Decimal).Value = model.aliq_cofins_credito;
                        cmd.Parameters.Add("@nome_tipo", SqlDbType.NVarChar).Value = model.nome_tipo;
                        cmd.Parameters.Add("@aliq_pis", SqlDbType.Decimal).Value = model.aliq_pis;
                        cmd.Parameters.Add("@aliq_cofins", SqlDbType.Decimal).Value = model.aliq_cofins;
                        cmd.Parameters.Add("@cst_entrada", SqlDbType.Int).Value = model.cst_entrada;
                        cmd.Parameters.Add("@cst_saida", SqlDbType.Int).Value = model.cst_saida;
                        cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                        if (DB.ConexaoSql.SetarConexao == "1")
                        {
                            // AddWithValue with 0 makes @id an Int output parameter. After
                            // execution, the value from SCOPE_IDENTITY() replaces the 0.
                            cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                        }
                        else
                        {
                            cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.tipo_piscofins_id;
                            cmd.Parameters.Add("@plano_conta_contabil_id", SqlDbType.Int).Value = 0;
                        }
                        // With a null tran the insert runs outside any transaction. A non-null
                        // tran must belong to _connection.
                        if (tran != null)
                        {
                            cmd.Transaction = tran;
                        }

                        cmd.ExecuteNonQuery();

                        // Reads @id in both branches. For example, in branch "1" with a new
                        // identity of 57, the model ends up with id 57. In the other branch @id is
                        // an input, so this reads back the id the caller already set.
                        model.tipo_piscofins_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                    }
                }
                catch (Exception Ex)
                {
                    // The failure is reported through MsgErroException and then rethrown, so
                    // callers still receive the exception.
                    MsgErroException.GeraMsgException("Metodo : TipoPisCofinsDAO.InsereRegistro\n Erro :" + Ex.Message);
                    throw Ex;
                }
                // Returns the instance that was passed in, now changed, not a copy.
                return model;
            }

            /// <summary>
            /// Overwrites the name, rates, CSTs, alteration stamps, SPED stamps and alteration user
            /// of the row whose id matches the model. If no row matches, nothing changes and no
            /// error is raised. The registration fields and datahorarquivo are left untouched.
            /// </summary>
            public void AtualizarRegistro(TipoPisCofins model, SqlTransaction tran)
            {
                try
                {
                    using (SqlCommand cmd = _connection.CreateCommand())
                    {
                        cmd.CommandType = CommandType.Text;

                        cmd.CommandText = " UPDATE tipo_piscofins " +
                                          "     SET nome_tipo = @nome_tipo, " +
                                          "          aliq_pis=@aliq_pis, " +
                                          "         aliq_cofins=@aliq_cofins, " +
                                          "         aliq_pis_credito=@aliq_pis_credito, " +
                                          "         aliq_cofins_credito=@aliq_cofins_credito, " +
                                          "         cst_entrada = @cst_entrada, " +
                                          "          cst_saida=@cst_saida, " +
                                          "         data_ultima_alteracao=@data_ultima_alteracao, " +
                                          "         hora_ultima_alteracao=@hora_ultima_alteracao, " +
                                          "         data_tabela_sped=@data_tabela_sped, " +
                                          "         hora_tabela_sped=@hora_tabela_sped, " +
                                          "         usuario_alteracao_id=@usuario_alteracao_id " +
                                          "  WHERE tipo_piscofins_id = @tipo_piscofins_id";

                        cmd.Parameters.Add("@nome_tipo", SqlDbType.NVarChar).Value = model.nome_tipo;
                        cmd.Parameters.Add("@aliq_pis", SqlDbType.Decimal).Value = model.aliq_pis;
                        cmd.Parameters.Add("@aliq_cofins", SqlDbType.Decimal).Value = model.aliq_cofins;
                        cmd.Parameters.Add("@cst_entrada", SqlDbType.Int).Value = model.cst_entrada;
                        cmd.Parameters.Add("@cst_saida", SqlDbType.Int).Value = model.cst_saida;
                        cmd.Parameters.Add("@aliq_pis_credito", SqlDbType.Decimal).Value = model.aliq_pis_credito;
                        cmd.Parameters.Add("@aliq_cofins_credito", SqlDbType.Decimal).Value = model.aliq_cofins_credito;

                        // When the setting is "1", all four date and time stamps come from the
                        // model as given. With any other setting, the model's stamp values are
                        // ignored.
                        if (DB.ConexaoSql.SetarConexao == "1")
                        {
                            cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                            cmd.Parameters.Add("@data_tabela_sped", SqlDbType.DateTime).Value = model.data_tabela_sped;
                            cmd.Parameters.Add("@hora_tabela_sped", SqlDbType.Time).Value = model.hora_tabela_sped;
                            cmd.Parameters.Add("@hora_ultima_alteracao", SqlDbType.Time).Value = model.hora_ultima_alteracao;
                        }
                        else
                        {
                            // Captured once so that the alteration stamps and the SPED stamps all
                            // share the same instant.
                            DateTime Data_Hora = DateTime.Now;
                            cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = Data_Hora;
                            cmd.Parameters.Add("@data_tabela_sped", SqlDbType.DateTime).Value = Data_Hora;

                            // Seconds are dropped through the current culture's short time format.
                            // For example, 14:37:52 becomes "14:37" under an HH:mm pattern, which
                            // parses to 14:37:00. TimeSpan.Parse then has to accept whatever text
                            // that culture produces.
                            cmd.Parameters.Add("@hora_tabela_sped", SqlDbType.Time).Value = TimeSpan.Parse(Data_Hora.ToShortTimeString());
                            cmd.Parameters.Add("@hora_ultima_alteracao", SqlDbType.Time).Value = TimeSpan.Parse(Data_Hora.ToShortTimeString());
                        }
                        // Unlike the date and time stamps, the alteration user always comes from
                        // the model in both branches.
                        cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                        cmd.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = model.tipo_piscofins_id;

                        // Same transaction rule as the insert: null leaves the command outside any
                        // transaction.
                        if (tran != null)
                        {
                            cmd.Transaction = tran;
                        }

                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception Ex)
                {
                    MsgErroException.GeraMsgException("Metodo : TipoPisCofinsDAO.AtualizarRegistro\n Erro :" + Ex.Message);
                    throw Ex;
                }

            }


            /// <summary>
            /// Writes only datahorarquivo for the row with the model's id. No transaction is
            /// assigned, so ADO.NET rejects this command if a local transaction is still pending on
            /// the connection.
            /// </summary>
            public void AtualizarDataHora(TipoPisCofins model)
            {
                try
                {
                    using (SqlCommand cmd = _connection.CreateCommand())
                    {
                        cmd.CommandType = CommandType.Text;

                        cmd.CommandText = " UPDATE tipo_piscofins " +
                                          "     SET " +
                                          "          datahorarquivo=@datahorarquivo " +
                                          "  WHERE tipo_piscofins_id = @tipo_piscofins_id";


                        // The value is sent as NChar, and no length is set on the parameter.
                        cmd.Parameters.Add("@datahorarquivo", SqlDbType.NChar).Value = model.datahorarquivo;
                        cmd.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = model.tipo_piscofins_id;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception)
                {
                    throw;
                }

            }


            public void Dispose()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Deletes by the model's id and reports whether anything was removed. An id that
            /// matches no row returns false instead of throwing.
            /// </summary>
            public bool ExcluirRegistro(TipoPisCofins model)
            {
                bool ret = false;

                try
                {
                    using (SqlCommand cmd = _connection.CreateCommand())
                    {

                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = "DELETE FROM tipo_piscofins WHERE tipo_piscofins_id=@Id";
                        cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.tipo_piscofins_id;

                        // ExecuteNonQuery returns the number of affected rows, so a return of 1 or
                        // more sets the result to true.
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            ret = true;
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                return ret;
            }

            public List<TipoPisCofins> ListaTodosRegistros(TipoPisCofins model)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Loads one complete TipoPisCofins by id. It returns null when no row matches,
            /// including when the CST joins drop the row.
            /// </summary>
            public TipoPisCofins LocalizarRegistro(params object[] Keys)
            {
                TipoPisCofins Model = null;
                try
                {
                    using (SqlCommand command = this._connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = this.sSqlPadrao + " WHERE T.tipo_piscofins_id=@Id";
                        // Only Keys[0] is used and any further keys are ignored. An empty array
                        // throws IndexOutOfRangeException before any query runs.
                        command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            // With no rows the model stays null, so callers must check for null.
                            if (reader.HasRows)
                            {
                                Model = new TipoPisCofins();

                                // Only the first row returned is read.
                                reader.Read();

                                // Columns 0-5 and 17-18 are read without an IsDBNull check, so a
                                // NULL in any of them makes the typed Get call throw.
                                Model.tipo_piscofins_id = reader.GetInt32(0);
                                Model.nome_tipo = reader.GetString(1);
                                Model.aliq_pis = reader.GetDecimal(2);
                                Model.aliq_cofins = reader.GetDecimal(3);
                                Model.cst_entrada = reader.GetInt32(4);
                                Model.cst_saida = reader.GetInt32(5);
                                // Nullable audit columns become null on the model, and the user
                                // ids become 0.
                                Model.data_cadastro = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6);
                                Model.hora_cadastro = reader.IsDBNull(7) ? (TimeSpan?)null : reader.GetTimeSpan(7);
                                Model.usuario_cadastro_id = reader.IsDBNull(8) ? 0 : reader.GetInt32(8);
                                Model.data_ultima_alteracao = reader.IsDBNull(9) ? (DateTime?)null : reader.GetDateTime(9);
                                Model.hora_ultima_alteracao = reader.IsDBNull(10) ? (TimeSpan?)null : reader.GetTimeSpan(10);
                                Model.usuario_alteracao_id = reader.IsDBNull(11) ? 0 : reader.GetInt32(11);
                                Model.data_tabela_sped = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12);
                                Model.hora_tabela_sped = reader.IsDBNull(13) ? (TimeSpan?)null : reader.GetTimeSpan(13);
                                // A NULL file stamp or CST code becomes an empty string rather
                                // than null.
                                Model.datahorarquivo = reader.IsDBNull(14) ? "" : reader.GetString(14);
                                Model.cod_cst_entrada = reader.IsDBNull(15) ? "" : reader.GetString(15);
                                Model.cod_cst_saida = reader.IsDBNull(16) ? "" : reader.GetString(16);
                                Model.aliq_pis_credito = reader.GetDecimal(17);
                                Model.aliq_cofins_credito = reader.GetDecimal(18);

                            }
                        }
                    }
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }
                return Model;
            }

    

        /// <summary>
        /// Returns the id of the first row whose nome_tipo equals the given name. With no ORDER BY,
        /// duplicate names return whichever row the server delivers first.
        /// </summary>
        public int LocalizarIdTipoPisCofins(string NomeTipo)
        {
            int ret = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = this.sSqlPadrao + " WHERE T.nome_tipo=@nome_tipo";
                    cmd.Parameters.Add("@nome_tipo", SqlDbType.NVarChar).Value = NomeTipo;
                    
                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        if (rd.HasRows)
                        {
                            rd.Read();
                            // Only column 0, the id, is read, even though the shared SELECT brings
                            // back all 19 columns.
                            ret = rd.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            // Returns 0 when no type has that name, or when the row was dropped by the CST joins.
            return ret;

        }

        /// <summary>
        /// Returns 3 or 4 for the given natureza receita code, preferring 3 when both are present,
        /// and returns 0 when neither is present.
        /// </summary>
        public int LocalizarIdTipoPisCofinsMonofasicaPorNaturezaReceita(string codigo_natureza_receita)
        {
            int ret = 0;

            try
            {
                // Rows are limited to ids 3 and 4 and sorted ascending, so a 3 is always read
                // before a 4.
                string sql = "select tipo_pis_cofins_id from natureza_receita_sped (nolock) where tipo_pis_cofins_id in (3, 4) and codigo_natureza_receita=@codigo_natureza_receita order by tipo_pis_cofins_id ";

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("@codigo_natureza_receita", SqlDbType.NVarChar).Value = codigo_natureza_receita;

                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        if (rd.HasRows)
                        {
                            // Trace: rows {3,4} return 3 at the first read; rows {4} return 4 once
                            // the loop ends; no rows leave the 0 that was set at the start.
                            while (rd.Read())
                            {
                                ret = rd.GetInt32(0);
                                if (ret == 3)
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return ret;

        }


        /// <summary>
        /// Reads the entry and exit CST ids, their codes, the two credit rates and the name for one
        /// type id, taken from Keys[0].
        /// </summary>
        public TipoPisCofins LocalizarCst(params object[] Keys)
        {
            // Column positions are 0 entry CST id, 1 exit CST id, 2 exit code, 3 entry code, 4-5
            // credit rates and 6 name, and the reads below follow this order.
            string sql = "  SELECT " +
                                       " cpE.cst_piscofins_id ,  cpS.cst_piscofins_id , CPS.cod_cst , cpE.cod_cst , TP.aliq_pis_credito , tp.aliq_cofins_credito , TP.nome_tipo " +
                                       "  FROM tipo_piscofins TP (NOLOCK) " +
                                       "   INNER JOIN  cst_piscofins cpE (NOLOCK) ON (cpE.cst_piscofins_id = tp.cst_entrada) " +
                                       "    INNER JOIN  cst_piscofins cpS (NOLOCK) ON (cpS.cst_piscofins_id = tp.cst_saida) " +
                                       "  WHERE tp.tipo_piscofins_id = @tipo_piscofins_id ";

            TipoPisCofins Model = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sql;
                    // An empty Keys array throws IndexOutOfRangeException.
                    cmd.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        if (rd.HasRows)
                        {
                            // The model is only partly filled: tipo_piscofins_id, the main rates
                            // and the audit fields keep their default values.
                            Model = new TipoPisCofins();
                            rd.Read();
                            Model.cst_entrada = rd.GetInt32(0);
                            Model.cst_saida = rd.GetInt32(1);
                            Model.NomeCstSaida = rd.GetString(2);
                            Model.NomeCstEntrada = rd.GetString(3);
                            Model.aliq_pis_credito = rd.GetDecimal(4);
                            Model.aliq_cofins_credito = rd.GetDecimal(5);
                            Model.nome_tipo = rd.GetString(6);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            // Returns null when the id is not found or the CST joins drop the row.
            return Model;
        }

        /// <summary>
        /// Same lookup and mapping as the params overload, but it runs inside the given transaction
        /// so it can see that transaction's uncommitted work.
        /// </summary>
        public TipoPisCofins LocalizarCst(int idPisCofins, SqlTransaction Tran)
        {
            string sql = "  SELECT " +
                                       " cpE.cst_piscofins_id ,  cpS.cst_piscofins_id , CPS.cod_cst , cpE.cod_cst , TP.aliq_pis_credito , tp.aliq_cofins_credito , TP.nome_tipo " +
                                       "  FROM tipo_piscofins TP (NOLOCK) " +
                                       "   INNER JOIN  cst_piscofins cpE (NOLOCK) ON (cpE.cst_piscofins_id = tp.cst_entrada) " +
                                       "    INNER JOIN  cst_piscofins cpS (NOLOCK) ON (cpS.cst_piscofins_id = tp.cst_saida) " +
                                       "  WHERE tp.tipo_piscofins_id = @tipo_piscofins_id ";

            TipoPisCofins Model = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = idPisCofins;
                    // Assigned directly, so a null Tran simply runs the command without a
                    // transaction.
                    cmd.Transaction = Tran;

                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        if (rd.HasRows)
                        {
                            Model = new TipoPisCofins();
                            rd.Read();
                            Model.cst_entrada = rd.GetInt32(0);
                            Model.cst_saida = rd.GetInt32(1);
                            Model.NomeCstSaida = rd.GetString(2);
                            Model.NomeCstEntrada = rd.GetString(3);
                            Model.aliq_pis_credito = rd.GetDecimal(4);
                            Model.aliq_cofins_credito = rd.GetDecimal(5);
                            Model.nome_tipo = rd.GetString(6);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return Model;
        }


        /// <summary>
        /// Runs the given SQL text unchanged and returns every result row in a new DataTable. Only
        /// the first result set is loaded into it.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;

                System.Data.SqlClient.SqlDataAdapter adp;
                System.Data.DataTable dtTb;
                try
                {

                    adp = new System.Data.SqlClient.SqlDataAdapter(cmd);
                    dtTb = new System.Data.DataTable();
                    // If the connection is closed, Fill opens it and closes it again. If it is
                    // already open, Fill leaves it open.
                    adp.Fill(dtTb);
                    return dtTb;
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }

            }
        }


            /// <summary>
            /// Lazily yields one TipoPisCofins per row of the shared SELECT plus an optional
            /// suffix. The query only runs on the first MoveNext, not when this method is called.
            /// </summary>
            public IEnumerable<TipoPisCofins> TodosRegistros(string cWHERE)
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // An empty filter runs the base query. A null filter also gives the base
                    // query, because concatenating null adds nothing.
                    if (cWHERE == "")
                    {
                        command.CommandText = this.sSqlPadrao;
                    }
                    else
                    {
                        // The suffix is added right after the joins with nothing in between, so it
                        // must start with a space and its own keyword, e.g. " WHERE T.aliq_pis >
                        // 0".
                        command.CommandText = this.sSqlPadrao + cWHERE;
                    }

                    // The reader and command stay open until enumeration ends or the enumerator is
                    // disposed, and during that time the connection is busy.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Uses the same ordinal mapping and NULL handling as
                            // LocalizarRegistro.
                            TipoPisCofins TipoPisCofinsF = new TipoPisCofins
                            {
                                tipo_piscofins_id = reader.GetInt32(0),
                                nome_tipo = reader.GetString(1),
                                aliq_pis = reader.GetDecimal(2),
                                aliq_cofins = reader.GetDecimal(3),
                                cst_entrada = reader.GetInt32(4),
                                cst_saida = reader.GetInt32(5),
                                data_cadastro = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6),
                                hora_cadastro = reader.IsDBNull(7) ? (TimeSpan?)null : reader.GetTimeSpan(7),
                                usuario_cadastro_id = reader.IsDBNull(8) ? 0 : reader.GetInt32(8),
                                data_ultima_alteracao = reader.IsDBNull(9) ? (DateTime?)null : reader.GetDateTime(9),
                                hora_ultima_alteracao = reader.IsDBNull(10) ? (TimeSpan?)null : reader.GetTimeSpan(10),
                                usuario_alteracao_id = reader.IsDBNull(11) ? 0 : reader.GetInt32(11),
                                data_tabela_sped = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12),
                                hora_tabela_sped = reader.IsDBNull(13) ? (TimeSpan?)null : reader.GetTimeSpan(13),
                                datahorarquivo = reader.IsDBNull(14) ? "" : reader.GetString(14),
                                cod_cst_entrada = reader.IsDBNull(15) ? "" : reader.GetString(15),
                                cod_cst_saida = reader.IsDBNull(16) ? "" : reader.GetString(16),
                                aliq_pis_credito = reader.GetDecimal(17),
                                aliq_cofins_credito = reader.GetDecimal(18)

                            };


                            //DEVOLVE O REGISTRO PARA A FUNÇÃO
                            yield return TipoPisCofinsF;

                        }
                    }
                }
            }

            #endregion


        /// <summary>
        /// Sets only the rates and CSTs for one id. The Saida rates go to aliq_pis and aliq_cofins,
        /// and the Entrada rates go to the credit columns. The name and audit stamps are not
        /// touched, and a missing id changes nothing.
        /// </summary>
        public void AtualizarDadosTipoPisCofins(decimal AliquotaPisSaida, decimal AliquotaCofinsSaida, decimal AliquotaPisEntrada, 
                                                decimal AliquotaCofinsEntrada, int IdTipoPisCofins, int CstEntrada, int CstSaida , SqlTransaction Tran )
        {

            string sql = "   UPDATE tipo_piscofins SET aliq_pis = @aliq_pis , aliq_cofins = @aliq_cofins, " +
                         " aliq_pis_credito = @aliq_pis_credito , aliq_cofins_credito = @aliq_cofins_credito , " +
                         " cst_entrada = @cst_entrada , cst_saida = @cst_saida " +
                         "  WHERE tipo_piscofins_id = @tipo_piscofins_id ";

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sql;


                    cmd.Parameters.Add("@aliq_pis", SqlDbType.Decimal).Value = AliquotaPisSaida;
                    cmd.Parameters.Add("@aliq_cofins", SqlDbType.Decimal).Value = AliquotaCofinsSaida;
                    cmd.Parameters.Add("@aliq_pis_credito", SqlDbType.Decimal).Value = AliquotaPisEntrada;
                    cmd.Parameters.Add("@aliq_cofins_credito", SqlDbType.Decimal).Value = AliquotaCofinsEntrada;
                    cmd.Parameters.Add("@cst_entrada", SqlDbType.Int).Value = CstEntrada;
                    cmd.Parameters.Add("@cst_saida", SqlDbType.Int).Value = CstSaida;
                    cmd.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = IdTipoPisCofins;

                    // With a null Tran the update runs outside any transaction, as in the other
                    // write methods.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();


                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        public TipoPisCofins InserirRegistro(TipoPisCofins model)
        {
            throw new NotSupportedException();
        }

        public void AtualizarRegistro(TipoPisCofins model)
        {
            throw new NotSupportedException();
        }
    }
}
