using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DB;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Implements IDao for the accounting account rows; the two-argument insert and update are the
    /// transactional versions, and the one-argument overloads at the end delegate to them.
    /// </summary>
    public class PlanoContaContabilDAO : IDao<PlanoContaContabil>
    {
        /// <summary>
        /// Every command this class creates comes from this connection; its lifetime stays with the
        /// caller, since Dispose is empty.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT plano_conta_contabil_id, cod_nat_cc, ind_cta, nivel, cod_cta, nome_cta " +
            ",  data_cadastro, " +
            "        data_ultima_alteracao, " +
            "       usuario_cadastro_id, " +
            "       usuario_alteracao_id " +
            "       FROM plano_conta_contabil (NOLOCK)";

        public PlanoContaContabilDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Returns the same model instance it received; its plano_conta_contabil_id is overwritten
        /// only when the database generated the id.
        /// </summary>
        public PlanoContaContabil InserirRegistro(PlanoContaContabil model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    // These two statements wrap the INSERT whenever an explicit id is written: the
                    // first allows a value in the identity column, the second restores normal
                    // generation afterwards.
                    string SSQldesativarIDCAutoIncrementoONOFF = "SET IDENTITY_INSERT[dbo].[plano_conta_contabil] ON ";
                    string ssqldesativarIDCAutoIncrementoOFFON = "SET IDENTITY_INSERT[dbo].[plano_conta_contabil] OFF ";

                    string ID1, ID2;
                    ID1 = ""; ID2 = "";

                    // The id column and its @id placeholder join the INSERT whenever ids come from
                    // the caller; for example, with SetarConexao "2" the statement starts INSERT
                    // INTO plano_conta_contabil( plano_conta_contabil_id ,  cod_nat_cc, ... and
                    // takes VALUES(@id , @cod_nat_cc, ...
                    if (ConexaoSql.DesativarAutoIncrementoPM || ConexaoSql.SetarConexao == "2")
                    {
                        ID1 = " plano_conta_contabil_id , ";
                        ID2 = "@id , ";
                    }

                  string vSsql=   "INSERT INTO plano_conta_contabil("+ID1+" cod_nat_cc, ind_cta , nivel , cod_cta, nome_cta,  usuario_cadastro_id ) " +
                    " VALUES("+ID2+"@cod_nat_cc, @ind_cta , @nivel , @cod_cta, @nome_cta,  @usuario_cadastro_id )";


                    cmd.CommandType = CommandType.Text;

                    // Three cases: connection "1" with the flag set writes the caller's id under
                    // IDENTITY_INSERT; connection "1" without it lets the table generate the id
                    // and copies SCOPE_IDENTITY() into @id in the same batch; any other connection
                    // value always goes through the IDENTITY_INSERT wrapper.
                    if (ConexaoSql.SetarConexao == "1") {

                         if (ConexaoSql.DesativarAutoIncrementoPM)
                            {
                           
                            cmd.CommandText = SSQldesativarIDCAutoIncrementoONOFF + vSsql + ssqldesativarIDCAutoIncrementoOFFON;
                        }
                         else
                            {
                                cmd.CommandText = vSsql + " SET @id = SCOPE_IDENTITY()";
                        }
                    } else { 
                         cmd.CommandText = SSQldesativarIDCAutoIncrementoONOFF +  vSsql + ssqldesativarIDCAutoIncrementoOFFON; 
                    }

                    cmd.Parameters.Add("@cod_nat_cc", SqlDbType.NVarChar).Value = model.cod_nat_cc;
                    cmd.Parameters.Add("@ind_cta", SqlDbType.NVarChar).Value = model.ind_cta;
                    cmd.Parameters.Add("@nivel", SqlDbType.NVarChar).Value = model.nivel;
                    cmd.Parameters.Add("@cod_cta", SqlDbType.NVarChar).Value = model.cod_cta;
                    cmd.Parameters.Add("@nome_cta", SqlDbType.NVarChar).Value = model.nome_cta;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // When the caller has begun a transaction on this connection it must be passed
                    // here, because SqlClient refuses to run a command on that connection without
                    // it.
                    if (tran != null) { cmd.Transaction = tran; }

                    // The @id parameter mirrors the branch above: an input carrying
                    // model.plano_conta_contabil_id when the id is explicit, or an output when
                    // SCOPE_IDENTITY supplies it.
                    if (ConexaoSql.SetarConexao == "1") {       
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                                cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.plano_conta_contabil_id;
                         else
                            {
                                // AddWithValue with 0 types the parameter as int; marking it
                                // Output lets the value set by SET @id = SCOPE_IDENTITY() come
                                // back after execution.
                                cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                        }
                    }
                    else
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.plano_conta_contabil_id;

                    cmd.ExecuteNonQuery();

                    // Only the generated-id case reads @id back, so a new row given identity 57
                    // leaves model.plano_conta_contabil_id at 57; in the explicit cases the model
                    // already holds the id that was written.
                    if (ConexaoSql.SetarConexao == "1" && !ConexaoSql.DesativarAutoIncrementoPM)
                        model.plano_conta_contabil_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

                    
            }
            catch (Exception ex)
            {
                // The method name and error text go to MsgErroException.GeraMsgException and the
                // exception is then rethrown, so the caller still sees the failure and any
                // transaction it owns is left for it to roll back.
                MsgErroException.GeraMsgException("Metodo : PlanoContaContabilDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;

            }
            return model;
        }

        /// <summary>
        /// Rewrites every editable column of the row whose id matches
        /// model.plano_conta_contabil_id, leaving usuario_cadastro_id and data_cadastro untouched.
        /// A missing row is not reported, since the affected-row count is ignored.
        /// </summary>
        public void AtualizarRegistro(PlanoContaContabil model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE plano_conta_contabil " +
                        "     SET cod_nat_cc = @cod_nat_cc, " +
                        "          ind_cta = @ind_cta , " +
                        "         nivel = @nivel , " +
                        "          cod_cta = @cod_cta , " +
                        "          data_ultima_alteracao=@data_ultima_alteracao, " +
                        "          usuario_alteracao_id=@usuario_alteracao_id , " +
                        "         nome_cta=@nome_cta " +
                        "  WHERE plano_conta_contabil_id = @plano_conta_contabil_id";

                    cmd.Parameters.Add("@cod_nat_cc", SqlDbType.NVarChar).Value = model.cod_nat_cc;
                    cmd.Parameters.Add("@ind_cta", SqlDbType.NVarChar).Value = model.ind_cta;
                    cmd.Parameters.Add("@nivel", SqlDbType.NVarChar).Value = model.nivel;
                    cmd.Parameters.Add("@cod_cta", SqlDbType.NVarChar).Value = model.cod_cta;
                    cmd.Parameters.Add("@nome_cta", SqlDbType.NVarChar).Value = model.nome_cta;

                 
                    // Only connection "1" stores the model's data_ultima_alteracao; every other
                    // connection value writes NULL to that column regardless of the model.
                    if (ConexaoSql.SetarConexao == "1")
                    {                      
                         // A null date is sent as DBNull so the column is explicitly set to NULL
                         // rather than the parameter being left without a value.
                         if (model.data_ultima_alteracao != null){ 
                        cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao; }
                        else  {  cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = DBNull.Value; }
                    }
                    else {
                        cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = DBNull.Value; }

                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@plano_conta_contabil_id", SqlDbType.Int).Value = model.plano_conta_contabil_id;


                    if (tran != null) { cmd.Transaction = tran; }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : PlanoContaContabilDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        #region Guardar salvar registro

        /// <summary>
        /// Deletes by id alone and returns true when at least one row was removed, false when none
        /// matched. It takes no transaction argument, so the command runs without one.
        /// </summary>
        public bool ExcluirRegistro(PlanoContaContabil model)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM plano_conta_contabil " +
                "  WHERE plano_conta_contabil_id=@plano_conta_contabil_id";
                    cmd.Parameters.Add("@plano_conta_contabil_id", SqlDbType.Int).Value = model.plano_conta_contabil_id;
                    if (cmd.ExecuteNonQuery() > 0)
                        retorno = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retorno;
        }

        /// <summary>
        /// Keys[0] is the search value and Keys[1] the mode: "1" searches by
        /// plano_conta_contabil_id, "2" by cod_cta. For example LocalizarRegistro(12, "1") loads
        /// the row with id 12, and LocalizarRegistro("1.01", "2") the row with that code. At least
        /// two keys are required, since Keys[1] is read unconditionally.
        /// </summary>
        public PlanoContaContabil LocalizarRegistro(params object[] Keys)
        {
            PlanoContaContabil modelIndIE = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    if (Keys[1].ToString() == "1")
                    {
                        cmd.CommandText = sSqlPadrao + " WHERE plano_conta_contabil_id=@plano_conta_contabil_id";
                        cmd.Parameters.Add("@plano_conta_contabil_id", SqlDbType.Int).Value = Keys[0];
                    }

                    if (Keys[1].ToString() == "2")
                    {
                        cmd.CommandText = sSqlPadrao + " WHERE cod_cta=@cod_cta";
                        cmd.Parameters.Add("@cod_cta", SqlDbType.NVarChar).Value = Keys[0];
                    }


                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row is read, so a cod_cta shared by several rows yields
                        // whichever one the server returns first; no rows leaves the result null.
                        if (reader.HasRows)
                        {
                            modelIndIE = new PlanoContaContabil();
                            reader.Read();
                            // Columns 0 to 4 are read without null checks; columns 5 to 9 fall
                            // back to an empty name, null dates and user id 0.
                            modelIndIE.plano_conta_contabil_id = reader.GetInt32(0);
                            modelIndIE.cod_nat_cc = reader.GetString(1);
                            modelIndIE.ind_cta = reader.GetString(2);
                            modelIndIE.nivel = reader.GetString(3);
                            modelIndIE.cod_cta = reader.GetString(4);
                            modelIndIE.nome_cta = reader.IsDBNull(5) == false ? reader.GetString(5) : "";
                            modelIndIE.data_cadastro = reader.IsDBNull(6) == false ? reader.GetDateTime(6) : (DateTime?)null;
                            modelIndIE.data_ultima_alteracao = reader.IsDBNull(7) == false ? reader.GetDateTime(7) : (DateTime?)null;
                            modelIndIE.usuario_cadastro_id = reader.IsDBNull(8) == false ? reader.GetInt32(8) : 0;
                            modelIndIE.usuario_alteracao_id = reader.IsDBNull(9) == false ? reader.GetInt32(9) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return modelIndIE;
        }

        /// <summary>
        /// cWHERE is concatenated verbatim after the FROM clause, so it must bring its own leading
        /// space and WHERE keyword, e.g. " WHERE nivel = '1'". A null cWHERE fails the empty-string
        /// test but concatenates as nothing, giving the same unfiltered query.
        /// </summary>
        public IEnumerable<PlanoContaContabil> TodosRegistros(string cWHERE)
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

                // Because this is an iterator, the query runs only when enumeration starts and
                // this reader stays open on the shared connection until enumeration finishes or is
                // disposed; without MARS no other command can run on the connection until then.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        PlanoContaContabil modelIndIE = new PlanoContaContabil();
                        modelIndIE.plano_conta_contabil_id = reader.GetInt32(0);
                        modelIndIE.cod_nat_cc = reader.GetString(1);
                        modelIndIE.ind_cta = reader.GetString(2);
                        modelIndIE.nivel = reader.GetString(3);
                        modelIndIE.cod_cta = reader.GetString(4);
                        modelIndIE.nome_cta = reader.IsDBNull(5) == false ? reader.GetString(5) : "";
                        modelIndIE.data_cadastro = reader.IsDBNull(6) == false ? reader.GetDateTime(6) : (DateTime?)null;
                        modelIndIE.data_ultima_alteracao = reader.IsDBNull(7) == false ? reader.GetDateTime(7) : (DateTime?)null;
                        modelIndIE.usuario_cadastro_id = reader.IsDBNull(8) == false ? reader.GetInt32(8) : 0;
                        modelIndIE.usuario_alteracao_id = reader.IsDBNull(9) == false ? reader.GetInt32(9) : 0;
                        yield return modelIndIE;
                    }
                }
            }
        }

        #endregion
    
        /// <summary>
        /// Non-transactional overload; it passes null, so the insert is not enlisted in any
        /// transaction.
        /// </summary>
        public PlanoContaContabil InserirRegistro(PlanoContaContabil model)
        {
            return InserirRegistro(model, null);
        }

        /// <summary>
        /// Like the insert overload, the update runs with no transaction attached.
        /// </summary>
        public void AtualizarRegistro(PlanoContaContabil model)
        {
            AtualizarRegistro(model, null);
        }

        /// <summary>
        /// Releases nothing: the connection belongs to the caller, and each command is already
        /// disposed by its using block.
        /// </summary>
        public void Dispose()
        {
        }
}
}
