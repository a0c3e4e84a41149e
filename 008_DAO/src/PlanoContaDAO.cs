/*
 * Reads and writes rows of the plano_conta table through one SqlConnection handed in by the
 * caller, mapping each row to and from a PlanoConta object. Inserts decide at run time, from the
 * DB.ConexaoSql settings, whether the id is supplied by the caller under IDENTITY_INSERT or
 * generated by the database and read back through SCOPE_IDENTITY. Updates also read the connection
 * kind, to decide whether the last-change date is sent. The single-row lookup and the list query
 * share one SELECT text, and their readers depend on its column order by index. Insert and update
 * can join a caller's transaction, while the other commands run without one.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DAO
{
    public class PlanoContaDAO : IDao<PlanoConta>, IDisposable
    {
        /// <summary>
        /// Shared by every method and never opened or closed here, so the caller must open it
        /// before any call that uses ExecuteReader or ExecuteNonQuery.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT plano_conta_id, cod_conta, descricao_conta, tipo_conta, classificao_conta, " +
                                      "       codpai_conta, saldo_inicial_conta, " +
                                      "       fluxocaixa_conta, tipodespesa_conta, " +
                                      "       data_cadastro,                   data_ultima_alteracao,  usuario_cadastro_id, usuario_alteracao_id, inativo, exibir_dre " +
                                      "  FROM plano_conta ";

        /// <summary>
        /// Keeps the connection reference as given, so the instance works on whatever state (open,
        /// closed, in a transaction) the caller's connection is in.
        /// </summary>
        public PlanoContaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Builds one INSERT whose shape depends on DB.ConexaoSql, binds the model's fields by
        /// name, runs it on the optional transaction and writes the resulting id back into
        /// model.plano_conta_id. The same model instance is returned.
        /// </summary>
        public PlanoConta InserirRegistro(PlanoConta model, SqlTransaction tran)
        {
            //  Teste para identificar se é para informar id ou não
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    // Wrapping the INSERT in these two statements lets SQL Server accept an
                    // explicit value in the identity column plano_conta_id for this one statement.
                    string sqlAntes = "SET IDENTITY_INSERT[dbo].[plano_conta] ON ";
                    string sqlDepois = "SET IDENTITY_INSERT[dbo].[plano_conta] OFF ";
                    string sqlInsert = "";
                    string sqlParam = "";
                    // Adds plano_conta_id to the column and value lists when the id comes from the
                    // model: auto-increment disabled, or connection kind "2". With SQL Server and
                    // auto-increment on, the column is left out so the database assigns it.
                    if(DB.ConexaoSql.DesativarAutoIncrementoPM == true || DB.ConexaoSql.SetarConexao == "2")  //  2 = MySQL não tem auto inc
                    {
                        sqlInsert = " plano_conta_id , ";
                        sqlParam = "@id , ";
                    }


                    // Parameters are bound by name, so the order of the Add calls below does not
                    // need to match the column list here.
                    command.CommandText = "INSERT INTO plano_conta(  " +
                                       sqlInsert +
                                       "cod_conta, descricao_conta, " +
                                       "tipo_conta, classificao_conta, codpai_conta, saldo_inicial_conta , usuario_cadastro_id , fluxocaixa_conta, tipodespesa_conta, inativo,exibir_dre)" +
                                       "VALUES(  " +
                                         sqlParam +
                                         "@CodConta, @DescricaoConta, @TipoConta,@classificaoConta, " +
                                         "        @CodpaiConta,@SaldoInicialConta,@UsuarioCadastroId, @fluxocaixa_conta, @tipodespesa_conta, @inativo, @exibir_dre )";



                    command.CommandType = CommandType.Text;
                    //Teste para identificar se é para informar id ou não
                    if (DB.ConexaoSql.SetarConexao == "1")//1 = Conexao = "SqlServer";
                    {

                        // With SQL Server and auto-increment disabled, the text becomes
                        // IDENTITY_INSERT ON, the INSERT, then IDENTITY_INSERT OFF, all in one
                        // batch.
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM == true) // auto incremento desativado: o id é informado no insert ('identity' in SQL Server )
                        {
                            command.CommandText = sqlAntes + command.CommandText + sqlDepois;
                        }
                        else  //  esta ativo o auto_incremento
                        {
                            // SCOPE_IDENTITY returns the identity generated in this batch's scope,
                            // so the output parameter @id receives the new row's id rather than
                            // one from another session.
                            command.CommandText = command.CommandText + " SET @id = SCOPE_IDENTITY()";   //   recupera id gerado
                        }
                    }
                    else //  MySQL
                    {
                        // Any connection kind other than "1" also gets the IDENTITY_INSERT
                        // wrapping around the INSERT.
                        command.CommandText = sqlAntes + command.CommandText + sqlDepois;
                    }

                    //Fim Teste para identificar se é para informar id ou não

                    command.Parameters.Add("@exibir_dre", SqlDbType.NVarChar).Value = model.exibir_dre;
                    command.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                    command.Parameters.Add("@CodConta", SqlDbType.NVarChar).Value = model.cod_conta;
                    command.Parameters.Add("@DescricaoConta", SqlDbType.NVarChar).Value = model.descricao_conta;
                    command.Parameters.Add("@TipoConta", SqlDbType.NVarChar).Value = model.tipo_conta;
                    command.Parameters.Add("@classificaoConta", SqlDbType.NVarChar).Value = model.classificao_conta;
                    command.Parameters.Add("@CodpaiConta", SqlDbType.NVarChar).Value = model.codpai_conta;
                    command.Parameters.Add("@SaldoInicialConta", SqlDbType.Decimal).Value = model.saldo_inicial_conta;
                    command.Parameters.Add("@UsuarioCadastroId", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@fluxocaixa_conta", SqlDbType.NVarChar).Value = model.fluxocaixa_conta;
                    command.Parameters.Add("@tipodespesa_conta", SqlDbType.NVarChar).Value = model.tipodespesa_conta;

                    //  Teste para identificar se é para informar id ou não
                    if (DB.ConexaoSql.SetarConexao == "1" && DB.ConexaoSql.DesativarAutoIncrementoPM != true)//1 = Conexao = "SqlServer";
                    {
                        //  Se usar numeração automática do DBMS, precisa recuperar o NÚMERO GERADO e colocar no objeto (code first)
                       command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else //  id informado (mySQL ou auto incremento desativado)
                    {
                        // Reached when the id is written explicitly: @id carries
                        // model.plano_conta_id as an input value instead of being an output.
                        command.Parameters.AddWithValue("@id", SqlDbType.Int).Value = model.plano_conta_id;

                    }
                    //Fim Teste para identificar se é para informar id ou não
                    //  Caso seja passada transação, adicionar no comand
                    if (tran != null)
                    {
                        // Joining the caller's transaction lets the insert be committed or rolled
                        // back together with the caller's other commands. With null, the command
                        // runs on its own.
                        command.Transaction = tran;
                    }

                    // After execution, @id is read back in both branches: the generated identity
                    // when it was an output, or the same id that was sent when it was an input.
                    // For example, sending 57 leaves plano_conta_id at 57.
                    command.ExecuteNonQuery();
                    //  Se usar numeração automática do DBMS, precisa recuperar o NÚMERO GERADO
                    model.plano_conta_id = Convert.ToInt32(command.Parameters["@id"].Value); //recuperar
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites the editable columns of the row whose plano_conta_id matches the model.
        /// data_cadastro and usuario_cadastro_id are not in the SET list, so the original creation
        /// data stays as it was.
        /// </summary>
        public void AtualizarRegistro(PlanoConta model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE plano_conta " +
                                      "      SET cod_conta = @CodConta, descricao_conta = @DescricaoConta, " +
                                      "          tipo_conta=@TipoConta, classificao_conta=@ClassificaoConta, " +
                                      "          codpai_conta=@CodpaiConta, saldo_inicial_conta=@SaldoInicialConta, " +
                                      "          data_ultima_alteracao=@data_ultima_alteracao, " +
                                      "          usuario_alteracao_id=@usuario_alteracao_id , " +
                                      "          fluxocaixa_conta=@fluxocaixa_conta, " +
                                      "          exibir_dre=@exibir_dre, " +
                                      "          inativo=@inativo, " +
                                      "          tipodespesa_conta=@tipodespesa_conta " +
                                      "  WHERE plano_conta_id = @PlanoContaId";

                    cmd.Parameters.Add("@exibir_dre", SqlDbType.NVarChar).Value = model.exibir_dre;
                    cmd.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                    cmd.Parameters.Add("@CodConta", SqlDbType.NVarChar).Value = model.cod_conta;
                    cmd.Parameters.Add("@DescricaoConta", SqlDbType.NVarChar).Value = model.descricao_conta;
                    cmd.Parameters.Add("@TipoConta", SqlDbType.NVarChar).Value = model.tipo_conta;
                    cmd.Parameters.Add("@ClassificaoConta", SqlDbType.NVarChar).Value = model.classificao_conta;
                    cmd.Parameters.Add("@CodpaiConta", SqlDbType.NVarChar).Value = model.codpai_conta;
                    cmd.Parameters.Add("@SaldoInicialConta", SqlDbType.Decimal).Value = model.saldo_inicial_conta;

                    // Only for SQL Server is the model's last-change date sent, and a null date
                    // there becomes DBNull. For every other connection kind the column is set to
                    // NULL.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (model.data_ultima_alteracao != null)
                        {
                            cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                        }
                        else
                        {
                            cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = DBNull.Value;
                        }
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@fluxocaixa_conta", SqlDbType.NVarChar).Value = model.fluxocaixa_conta;
                    cmd.Parameters.Add("@tipodespesa_conta", SqlDbType.NVarChar).Value = model.tipodespesa_conta;
                    // The model's id picks the row. An id with no matching row updates nothing and
                    // raises no error.
                    cmd.Parameters.Add("@PlanoContaId", SqlDbType.Int).Value = model.plano_conta_id;
                    //  Caso seja passada transação, adicionar no comand
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    // The affected-row count is discarded, so the caller cannot tell from this
                    // method whether a row was changed.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }       
        }

        /// <summary>
        /// Releases nothing. The connection belongs to the caller and stays open after disposal.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by plano_conta_id and returns true when at least one row was removed, or false
        /// when the id matched nothing. It runs without a transaction.
        /// </summary>
        public bool ExcluirRegistro(PlanoConta model)
        {
            bool ret = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM plano_conta WHERE plano_conta_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.plano_conta_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// Runs the same DELETE by plano_conta_id as ExcluirRegistro, not a delete by cod_conta,
        /// with the same true/false result.
        /// </summary>
        public bool ExcluirCod(PlanoConta model)
        {
            bool ret = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM plano_conta WHERE plano_conta_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.plano_conta_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }


        /// <summary>
        /// Materializes the full table with ToList, so the reader is closed and the connection is
        /// free again before the list is returned.
        /// </summary>
        public List<PlanoConta> ListaTodosRegistros(PlanoConta model)
        {
            return TodosRegistros("").ToList();
        }

        /// <summary>
        /// Looks up one account by Keys[0], sent as an Int parameter. An empty Keys array throws
        /// IndexOutOfRangeException before any query runs. Returns null when no row has that id.
        /// </summary>
        public PlanoConta LocalizarRegistro(params object[] Keys)
        {
            PlanoConta ret = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + "   WHERE plano_conta_id = @Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // HasRows guards the single Read, so a missing id leaves ret null instead
                        // of building an empty object.
                        if (reader.HasRows)
                        {
                            ret = new PlanoConta();
                            reader.Read();
                            ret.plano_conta_id = reader.GetInt32(0);
                            ret.cod_conta = reader.GetString(1);
                            ret.descricao_conta = reader.GetString(2);
                            ret.tipo_conta = reader.GetString(3);
                            ret.classificao_conta = reader.GetString(4);
                            ret.codpai_conta = reader.GetString(5);
                            ret.saldo_inicial_conta = reader.GetDecimal(6);
                            ret.fluxocaixa_conta = reader.GetString(7);
                            ret.tipodespesa_conta = reader.GetString(8);
                            // Nullable columns are mapped to defaults: both dates become null,
                            // usuario_alteracao_id becomes 0, and inativo and exibir_dre become
                            // "N". Columns 1 to 8 and 11 have no null check, so a NULL in any of
                            // them throws during mapping.
                            ret.data_cadastro = (reader.IsDBNull(9)) ? null : (DateTime?)reader.GetDateTime(9);
                            ret.data_ultima_alteracao = (reader.IsDBNull(10)) ? null : (DateTime?)reader.GetDateTime(10);
                            ret.usuario_cadastro_id = reader.GetInt32(11);
                            ret.usuario_alteracao_id = (!reader.IsDBNull(12)) ? reader.GetInt32(12) : 0;
                            ret.inativo = (!reader.IsDBNull(13)) ? reader.GetString(13) : "N";
                            ret.exibir_dre = (!reader.IsDBNull(14)) ? reader.GetString(14) : "N";                           
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }


        /// <summary>
        /// Runs the caller's SQL text as given and returns all result rows in a new DataTable.
        /// SqlDataAdapter.Fill opens the connection itself if it is closed and closes it again
        /// afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter adaptador = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    adaptador.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

    


        /// <summary>
        /// Iterator with yield return: nothing runs until enumeration starts, and the command and
        /// reader stay open until the loop ends or the enumerator is disposed. While a caller is
        /// still iterating, the connection is busy with this reader.
        /// </summary>
        public IEnumerable<PlanoConta> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty filter uses the base SELECT alone and returns every row. Any other
                // text, such as "WHERE tipo_conta = 'A'", is appended unchanged after the trailing
                // space of sSqlPadrao.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;

                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                // Each row is mapped with the same ordinal rules as LocalizarRegistro, including
                // the defaults for NULL columns.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        PlanoConta b = new PlanoConta()
                        {
                            plano_conta_id = reader.GetInt32(0),
                            cod_conta = reader.GetString(1),
                            descricao_conta = reader.GetString(2),
                            tipo_conta = reader.GetString(3),
                            classificao_conta = reader.GetString(4),
                            codpai_conta = reader.GetString(5),
                            saldo_inicial_conta = reader.GetDecimal(6),
                            fluxocaixa_conta = reader.GetString(7),
                            tipodespesa_conta = reader.GetString(8),
                            data_cadastro = (reader.IsDBNull(9)) ? null : (DateTime?)reader.GetDateTime(9),
                            data_ultima_alteracao = (reader.IsDBNull(10)) ? null : (DateTime?)reader.GetDateTime(10),
                            usuario_cadastro_id = reader.GetInt32(11),
                            usuario_alteracao_id = (!reader.IsDBNull(12)) ? reader.GetInt32(12) : 0,
                            inativo = (!reader.IsDBNull(13)) ? reader.GetString(13) : "N",
                            exibir_dre = (!reader.IsDBNull(14)) ? reader.GetString(14) : "N"
                        };

                        yield return b;
                    }
                }
            }

        }

        /// <summary>
        /// Returns true when at most one account code starts with sCodConta, meaning the account
        /// has no other codes under its prefix. It returns false when more than one code shares
        /// that prefix.
        /// </summary>
        public bool ExcluirNo(string sCodConta)
        {
 
            string sSql = "SELECT  count(plano_conta_id) as qtde " + 
                                   " FROM plano_conta " +
                                   "  where  cod_conta like @CodConta";

            bool ret = true;
            try
            {             
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSql;
                    // The appended "%" makes LIKE a prefix match. For example, "1.01" matches both
                    // "1.01" and "1.01.001", giving a count of 2 and a result of false. Any code
                    // merely beginning with the same characters, such as "1.010", is counted too.
                    cmd.Parameters.Add("@CodConta", SqlDbType.NVarChar).Value = sCodConta + "%";

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {                       
                            // COUNT returns a single row, so this loop checks one value. A count
                            // of 0 or 1 leaves ret true.
                            if (reader.GetInt32(0) > 1 )
                            {
                                ret =  false;
                            }
                        }
                    }
                }
               
                return ret;
            }
            catch (Exception ex)
            {
                ret = false;
                throw ex;
            }
        }


        /// <summary>
        /// Runs the caller's SQL and returns column 0 of the last row read as an Int32, or 0 when
        /// the query returns no rows. GetInt32 throws if that value is NULL or not an int, for
        /// example a MAX over no rows.
        /// </summary>
        public int geraCodigoPlanoConta(string sSql)
        {
         
            int iretorno = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSql;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row overwrites the previous value, so only the last row's first
                            // column is kept.
                            iretorno = reader.GetInt32(0);                            
                        }
                    }
                }

                return iretorno;
            }
            catch (Exception ex)
            {
                iretorno = 0;
                throw ex;
            }
        }

        /// <summary>
        /// Overload without a transaction: passes null, so the insert runs outside any explicit
        /// transaction.
        /// </summary>
        public PlanoConta InserirRegistro(PlanoConta model)
        {
            return InserirRegistro(model, null);
        }

        /// <summary>
        /// Overload without a transaction: passes null, so the update runs outside any explicit
        /// transaction.
        /// </summary>
        public void AtualizarRegistro(PlanoConta model)
        {
            AtualizarRegistro(model, null);
        }
    }
}
