/*
 * Maintains rows of the centro_custo table, in which cod_conta and codpai_conta hold text codes,
 * through a SqlConnection supplied by the caller. Insert, update, delete, single lookup and
 * filtered listing work on one base SELECT, with the identity returned into the model on insert.
 * getDataTable and geraCodigoPlanoConta run whatever SQL text they are given: the first loads the
 * whole result into a DataTable, and the second returns an int from it. ExcluirNo counts rows
 * whose cod_conta starts with a given code and reports whether at most one does.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class CentroCustoDAO : IDao<POJOS.CentroCusto>
    {
        private SqlConnection _connection;
        /// <summary>
        /// Unlike the queries in the other DAOs, this one has no NOLOCK hint and ends in a space. A
        /// filter such as "WHERE centro_custo_id &gt; 10" therefore works even without a leading
        /// space. The readers use positions 0–5 only; the dates and user ids are selected but never
        /// read.
        /// </summary>
        private string sSqlPadrao = "SELECT centro_custo_id, " +
                " cod_conta, " +
                " nome_centro_custo, " +
                " tipo_despesa, " +
                " anual,        " +
                " codpai_conta, " +
                " data_cadastro, " +
                " data_ultima_alteracao, " +
                " usuario_cadastro_id, " +
                " usuario_alteracao_id " +
                "  FROM centro_custo ";

        public CentroCustoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public POJOS.CentroCusto InserirRegistro(POJOS.CentroCusto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO centro_custo" +
                        "(  " +
                        "cod_conta, " +
                        "nome_centro_custo, " +
                        "tipo_despesa, " +
                        "codpai_conta, " +
                        "anual " +
                        ", usuario_cadastro_id" +
                        ")" +
                        "VALUES(" +
                        "@CodConta, " +
                        "@nome_centro_custo, " +
                        "@tipo_despesa, " +
                        "@CodpaiConta," +
                        "@anual," +
                        "@UsuarioCadastroId" +
                        ") SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@CodConta", System.Data.SqlDbType.NVarChar).Value = model.cod_conta;
                    command.Parameters.Add("@nome_centro_custo", System.Data.SqlDbType.NVarChar).Value = model.nome_centro_custo;
                    command.Parameters.Add("@tipo_despesa", System.Data.SqlDbType.NVarChar).Value = model.tipo_despesa;
                    command.Parameters.Add("@CodpaiConta", System.Data.SqlDbType.NVarChar).Value = model.codpai_conta;
                    command.Parameters.Add("@anual", System.Data.SqlDbType.NVarChar).Value = model.anual;
                    command.Parameters.Add("@UsuarioCadastroId", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.centro_custo_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CentroCustoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Updates every editable column plus the last-change date and user for the row with the
        /// model's centro_custo_id. Zero matching rows is not an error.
        /// </summary>
        public void AtualizarRegistro(POJOS.CentroCusto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE centro_custo " +
                        "      SET cod_conta = @CodConta, nome_centro_custo = @nome_centro_custo," +
                        "          tipo_despesa=@tipo_despesa, " +
                        "          codpai_conta=@CodpaiConta, anual=@anual," +
                        "          data_ultima_alteracao=@data_ultima_alteracao," +
                        "          usuario_alteracao_id=@usuario_alteracao_id " +
                        "   WHERE centro_custo_id = @centro_custo_id";

                    command.Parameters.Add("@CodConta", System.Data.SqlDbType.NVarChar).Value = model.cod_conta;
                    command.Parameters.Add("@nome_centro_custo", System.Data.SqlDbType.NVarChar).Value = model.nome_centro_custo;
                    command.Parameters.Add("@tipo_despesa", System.Data.SqlDbType.NVarChar).Value = model.tipo_despesa;
                    command.Parameters.Add("@CodpaiConta", System.Data.SqlDbType.NVarChar).Value = model.codpai_conta;
                    command.Parameters.Add("@anual", System.Data.SqlDbType.NVarChar).Value = model.anual;
                    command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@centro_custo_id", System.Data.SqlDbType.Int).Value = model.centro_custo_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CentroCustoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when at least one row was deleted and false for an unknown id. Only the row
        /// with that id is deleted; other rows whose cod_conta begins with its code are left as
        /// they are, and ExcluirNo is the separate count of those.
        /// </summary>
        public bool ExcluirRegistro(POJOS.CentroCusto model)
        {
            bool bOk = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM centro_custo WHERE centro_custo_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.centro_custo_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bOk = true;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return bOk;
        }

        public List<POJOS.CentroCusto> ListaTodosRegistros(POJOS.CentroCusto model)
        {
            return new List<POJOS.CentroCusto>();
        }

        /// <summary>
        /// Returns the entry with centro_custo_id = Keys[0], or null when none exists, reading only
        /// the first row. Every mapped text column uses GetString, so a NULL in any of columns 1–5
        /// throws instead of yielding null.
        /// </summary>
        public POJOS.CentroCusto LocalizarRegistro(params object[] Keys)
        {
            POJOS.CentroCusto entidade = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao +
                        "   WHERE centro_custo_id = @Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            entidade = new POJOS.CentroCusto();
                            reader.Read();
                            entidade.centro_custo_id = reader.GetInt32(0);
                            entidade.cod_conta = reader.GetString(1);
                            entidade.nome_centro_custo = reader.GetString(2);
                            entidade.tipo_despesa = reader.GetString(3);
                            entidade.anual = reader.GetString(4);
                            entidade.codpai_conta = reader.GetString(5);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return entidade;
        }

        /// <summary>
        /// Runs any SQL text and returns all its rows in a new DataTable. SqlDataAdapter.Fill opens
        /// the connection itself if it is closed and closes it again afterwards, so this method
        /// also works when the connection is closed.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter sda = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    sda.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }


            }

        }

        /// <summary>
        /// A deferred iterator over the base query plus cWHERE, which is appended unchanged; null
        /// and "" both mean no filter. The reader keeps the connection busy until enumeration
        /// completes or is disposed.
        /// </summary>
        public IEnumerable<POJOS.CentroCusto> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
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
                        yield return new POJOS.CentroCusto
                        {
                            centro_custo_id = reader.GetInt32(0),
                            cod_conta = reader.GetString(1),
                            nome_centro_custo = reader.GetString(2),
                            tipo_despesa = reader.GetString(3),
                            anual = reader.GetString(4),
                            codpai_conta = reader.GetString(5),
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Counts rows whose cod_conta begins with sCodConta and returns false when more than one
        /// does, true otherwise. The row with exactly that code counts itself. For example, "1.2"
        /// with rows "1.2" and "1.2.01" gives a count of 2 and returns false, while "1.2" alone
        /// gives 1 and returns true. A null code becomes "", the pattern then matches every
        /// non-null cod_conta, and any table with two or more such rows returns false.
        /// </summary>
        public bool ExcluirNo(string sCodConta)
        {
            // The pattern is built in SQL from the parameter, so the code is passed as a value,
            // not spliced into the query text. A % or _ inside the code still acts as a LIKE
            // wildcard.
            string strSqlSelect = "SELECT  count(centro_custo_id) as qtde  FROM centro_custo   where  cod_conta like @CodConta + '%'";
            bool bRetorno = true;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = strSqlSelect;
                    command.Parameters.Add("@CodConta", System.Data.SqlDbType.NVarChar).Value = sCodConta ?? "";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // GetInt32 matches COUNT's int result. The aggregate returns exactly
                            // one row, so this body runs once.
                            if (reader.GetInt32(0) > 1)
                            {
                                bRetorno = false;
                            }
                        }
                    }
                }
                return bRetorno;
            }
            catch (Exception erro)
            {
                bRetorno = false;
                throw erro;
            }
        }

        /// <summary>
        /// Executes the caller's SQL and returns column 0 of the last row read as an int, or 0 when
        /// the query returns no rows. For example, a query yielding 42 returns 42. That column must
        /// be a non-NULL int, because GetInt32 neither converts other types nor accepts NULL.
        /// </summary>
        public int geraCodigoPlanoConta(string sSql)
        {
            int nCod = 0;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSql;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            nCod = reader.GetInt32(0);
                        }
                    }
                }
                return nCod;
            }
            catch (Exception erro)
            {
                nCod = 0;
                throw erro;
            }
        }


    }
}
