using POJOS;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;

namespace DAO
{
    public class CstPisCofinsDAO : IDao<CstPisCofins>, IDisposable
    {
        SqlConnection _connection;
        /// <summary>
        /// Columns are read by position: 0 cst_piscofins_id, 1 cod_cst, 2 descricao_cst and 7
        /// plano_conta_contabil_id. Columns 3 to 6 are selected but never copied into the model.
        /// Adding or reordering columns here shifts those indexes in every reader below. The text
        /// ends with a space, so filters can be appended directly.
        /// </summary>
        private String sSqlPadrao = "SELECT cst_piscofins_id" +
            "         ,cod_cst" +
            "        ,descricao_cst" +
            "         ,data_cadastro" +
            "         ,usuario_cadastro_id" +
            "         ,data_ultima_alteracao" +
            "         ,usuario_alteracao_id" +
            "   , plano_conta_contabil_id" +
            "    FROM cst_piscofins (NOLOCK) ";

        public CstPisCofinsDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        #region Metodos Padroes

        public CstPisCofins InserirRegistro(CstPisCofins model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY returns the identity created by this INSERT in the current
                    // scope, so triggers that insert into other tables do not change it.
                    if (DB.ConexaoSql.SetarConexao == "1")

                    {
                        cmd.CommandText = "INSERT INTO cst_piscofins(cod_cst," +
                        "descricao_cst," +
                        "usuario_cadastro_id" +
                        ", plano_conta_contabil_id ) " +
                        " VALUES(@cod_cst,@descricao_cst,@usuario_cadastro_id , @plano_conta_contabil_id); SET @id = SCOPE_IDENTITY()";
                    }
                    else
                    {
                        cmd.CommandText = "INSERT INTO cst_piscofins(cst_piscofins_id,cod_cst," +
                       "descricao_cst," +
                       "usuario_cadastro_id" +
                       " , plano_conta_contabil_id) " +
                       " VALUES(@id, @cod_cst,@descricao_cst,@usuario_cadastro_id , @plano_conta_contabil_id);";
                    }
                    cmd.Parameters.Add("@plano_conta_contabil_id", SqlDbType.Int).Value = model.plano_conta_contabil_id;
                    cmd.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = model.cod_cst;
                    cmd.Parameters.Add("@descricao_cst", SqlDbType.NVarChar).Value = model.descricao_cst;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 types @id as int. As an output parameter, its value
                    // after ExecuteNonQuery is the new identity, which the Convert below reads.
                    if (DB.ConexaoSql.SetarConexao == "1")
                        cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    else
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.cst_piscofins_id;

                    // When a local transaction is pending on the connection, SqlCommand requires
                    // it to be set on the command. Callers inside a transaction must therefore use
                    // this two-argument form, not the overload that passes null.
                    if (tran != null) { cmd.Transaction = tran; }
                    cmd.ExecuteNonQuery();
                    model.cst_piscofins_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException($"Metodo : CstPisCofinsDAO.InsereRegistro\n Erro :{ex.Message}");
                throw ex;
            }
            return model;

        }

        /// <summary>
        /// Rewrites code, description, account link, change date and change user for the row with
        /// the model's cst_piscofins_id. data_cadastro and usuario_cadastro_id keep the values they
        /// had when inserted.
        /// </summary>
        public void AtualizarRegistro(CstPisCofins model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.CommandText = " UPDATE cst_piscofins" +
                        "      SET cod_cst = @cod_cst," +
                        "           descricao_cst=@descricao_cst," +
                        "          data_ultima_alteracao=@DataUltimaAlteracao," +
                        "          plano_conta_contabil_id=@plano_conta_contabil_id," +
                        "          usuario_alteracao_id=@UsuarioAlteracaoId" +
                        "   WHERE cst_piscofins_id = @cst_piscofins_id";
                    cmd.Parameters.Add("@plano_conta_contabil_id", SqlDbType.Int).Value = model.plano_conta_contabil_id;
                    cmd.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = model.cod_cst;
                    cmd.Parameters.Add("@descricao_cst", SqlDbType.NVarChar).Value = model.descricao_cst;
                    // With SetarConexao "1" the change date is whatever the caller set on the
                    // model. Any other setting stamps DateTime.Now from the application machine's
                    // clock.
                    if (DB.ConexaoSql.SetarConexao == "1")
                        cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    else
                    {
                        var data = DateTime.Now;
                        cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = data;
                    }
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@cst_piscofins_id", SqlDbType.Int).Value = model.cst_piscofins_id;
                    if (tran != null) { cmd.Transaction = tran; }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException($"Metodo : CstPisCofinsDAO.AtualizarRegistro\n Erro :{ex.Message}");
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true only when a row with that id existed and was deleted. It never sets a
        /// transaction on its command.
        /// </summary>
        public bool ExcluirRegistro(CstPisCofins model)
        {
            var bStatus = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cst_piscofins WHERE cst_piscofins_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.cst_piscofins_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bStatus = true;
                    };
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bStatus;
        }



        /// <summary>
        /// Streams the codes of rows that have the given tipo and a NULL plano_conta_contabil_id,
        /// so only cod_cst is filled in each returned object. Nothing runs until enumeration
        /// starts.
        /// </summary>
        public IEnumerable<CstPisCofins> ValidaContaContabil_CstPisCofins(string Tipo)
        {
            var cSQl = " SELECT cod_cst FROM cst_piscofins (nolock) where  plano_conta_contabil_id is null and tipo = @Tipo";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = Tipo;
                command.CommandText = cSQl;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CstPisCofins
                        {
                            cod_cst = reader.GetString(0),

                        };
                    }
                }

            }
        }

        /// <summary>
        /// Finds a row by the numeric id in Keys[0] and returns null when it is absent. A NULL
        /// account link maps to 0, so 0 means no account. Only the first row is read.
        /// </summary>
        public CstPisCofins LocalizarRegistro(params Object[] Keys)
        {
            CstPisCofins model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE cst_piscofins_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new CstPisCofins();
                            dr.Read();
                            model.cst_piscofins_id = dr.GetInt32(0);
                            model.cod_cst = dr.GetString(1);
                            model.descricao_cst = dr.GetString(2);
                            model.plano_conta_contabil_id = dr.IsDBNull(7) ? 0 : dr.GetInt32(7);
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
        /// Same mapping as LocalizarRegistro, but the filter is the text code cod_cst. If several
        /// rows share a code, only the first one the reader returns is used.
        /// </summary>
        public CstPisCofins LocalizarRegistroCST(params Object[] Keys)
        {
            CstPisCofins model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE cod_cst=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new CstPisCofins();
                            dr.Read();
                            model.cst_piscofins_id = dr.GetInt32(0);
                            model.cod_cst = dr.GetString(1);
                            model.descricao_cst = dr.GetString(2);
                            model.plano_conta_contabil_id = dr.IsDBNull(7) ? 0 : dr.GetInt32(7);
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
        /// tipo 1 joins tipo_piscofins on its cst_saida column; any other value joins on
        /// cst_entrada. In both cases only tipo_piscofins_id values below 10 qualify. Example:
        /// codcst "01" with tipo 1 returns the code-01 row referenced by the cst_saida of some
        /// tipo_piscofins row with id under 10, and copies that tipo_piscofins_id into the model.
        /// </summary>
        public CstPisCofins LocalizarRegistroCST(string codcst, int tipo)
        {
            string sSql = "SELECT C.cst_piscofins_id\r\n" +
                "                                           , C.cod_cst\r\n" +
                "                                          , C.descricao_cst\r\n" +
                "                                     , C.plano_conta_contabil_id\r\n" +
                "                                     , tp.tipo_piscofins_id\r\n" +
                "                                       FROM cst_piscofins(NOLOCK) C ";

            if (tipo == 1)
            {
                sSql += " inner join tipo_piscofins(nolock) tp on(tp.cst_saida = C.cst_piscofins_id) " +
                " WHERE tp.tipo_piscofins_id < 10 AND C.cod_cst=@Id";
            }
            else
            {
                sSql += " inner join tipo_piscofins(nolock) tp on(tp.cst_entrada = C.cst_piscofins_id) " +
                " WHERE tp.tipo_piscofins_id < 10 AND C.cod_cst=@Id";
            }

            CstPisCofins model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSql + "  AND cod_cst=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.NVarChar).Value = codcst;
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new CstPisCofins();
                            dr.Read();
                            // This query has its own column order, so the indexes here run from 0
                            // to 4, not up to the 7 used with sSqlPadrao. NULLs in the account
                            // link or the type id become 0.
                            model.cst_piscofins_id = dr.GetInt32(0);
                            model.cod_cst = dr.GetString(1);
                            model.descricao_cst = dr.GetString(2);
                            model.plano_conta_contabil_id = dr.IsDBNull(3) ? 0 : dr.GetInt32(3);
                            model.tipo_piscofins_id = dr.IsDBNull(4) ? 0 : dr.GetInt32(4);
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
        /// Runs the given SQL text as is and loads every result row. SqlDataAdapter.Fill opens the
        /// connection if it is closed and leaves it in the state it found it in.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (System.Data.SqlClient.SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// cWHERE is appended right after the trailing space of sSqlPadrao, so it should start with
        /// a clause such as WHERE or ORDER BY. Null acts like the empty string. Execution waits
        /// until enumeration, and the open reader occupies the connection until enumeration
        /// finishes.
        /// </summary>
        public IEnumerable<CstPisCofins> TodosRegistros(string cWHERE)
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
                        yield return new CstPisCofins
                        {
                            cst_piscofins_id = reader.GetInt32(0),
                            cod_cst = reader.GetString(1),
                            descricao_cst = reader.GetString(2),
                            plano_conta_contabil_id = reader.IsDBNull(7) ? 0 : reader.GetInt32(7)
                        };
                    }
                }

            }
        }

        /// <summary>
        /// Returns cst_piscofins_id (column 0) of the first row with this code, or 0 when none
        /// exists. For example, a code stored under id 12 yields 12, and an unknown code yields 0.
        /// </summary>
        public int RetornaCst(string Cst)
        {

            int iCST = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE cod_cst=@cod_cst";
                    cmd.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = Cst;
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {

                            dr.Read();
                            iCST = dr.GetInt32(0);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iCST;
        }
        #endregion
    
        /// <summary>
        /// The one-argument forms pass a null transaction, so their commands are not enlisted in
        /// any transaction.
        /// </summary>
        public CstPisCofins InserirRegistro(CstPisCofins model)
        {
            return InserirRegistro(model, null);
        }

        public void AtualizarRegistro(CstPisCofins model)
        {
            AtualizarRegistro(model, null);
        }
}

}
