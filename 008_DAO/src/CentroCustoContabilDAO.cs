/*
 * Maps rows of centro_custo_contabil to POJOS.CentroCustoContabil and back over a SqlConnection
 * supplied by the caller, which is never opened or closed here. Both reads share one base SELECT
 * whose column order drives their reads by position. The insert stores the generated identity in
 * the model, and the update and delete key on centro_custo_contabil_id. Insert and update pass a
 * message naming the method and the error text to MsgErroException.GeraMsgException before
 * rethrowing; the other methods rethrow without it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class CentroCustoContabilDAO : IDao<POJOS.CentroCustoContabil>
    {
        private SqlConnection _connection;
        /// <summary>
        /// Both readers use positions 0–6, which follow this list. The string ends at "(NOLOCK)"
        /// with no trailing space, so appended filters need a leading space.
        /// </summary>
        private string sSqlPadrao = "SELECT " +
                "centro_custo_contabil_id, " +
                "cod_ccus, " +
                "nome_centro_custo_contabil , " +
                " data_cadastro, " +
                "        data_ultima_alteracao, " +
                "usuario_cadastro_id, " +
                "usuario_alteracao_id " +
                "      FROM centro_custo_contabil (NOLOCK)";

        public CentroCustoContabilDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public POJOS.CentroCustoContabil InserirRegistro(POJOS.CentroCustoContabil model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO centro_custo_contabil" +
                        "(cod_ccus, nome_centro_custo_contabil " + " , " +
                        " usuario_cadastro_id " + ")" +
                        " " +
                        "VALUES(@cod_ccus, @nome_centro_custo_contabil " + " , " +
                        " @usuario_cadastro_id " + ") SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@cod_ccus", System.Data.SqlDbType.NVarChar).Value = model.cod_ccus;
                    command.Parameters.Add("@nome_centro_custo_contabil", System.Data.SqlDbType.NVarChar).Value = model.nome_centro_custo_contabil;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.centro_custo_contabil_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // The message is built before the rethrow, and the caller still receives the
                // caught exception object.
                MsgErroException.GeraMsgException("Metodo : CentroCustoContabilDAO.InserirRegistro" + "\n" + " Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Rewrites the code, name, last-change date and change user of the row with the model's
        /// id. An id that matches nothing updates zero rows without error.
        /// </summary>
        public void AtualizarRegistro(POJOS.CentroCustoContabil model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE centro_custo_contabil" +
                        "      SET cod_ccus = @cod_ccus, nome_centro_custo_contabil " + " = @nome_centro_custo_contabil " + " ," +
                        "          data_ultima_alteracao=@data_ultima_alteracao," +
                        "          usuario_alteracao_id=@usuario_alteracao_id " +
                        "    WHERE centro_custo_contabil_id = @centro_custo_contabil_id";

                    command.Parameters.Add("@cod_ccus", System.Data.SqlDbType.NVarChar).Value = model.cod_ccus;
                    command.Parameters.Add("@nome_centro_custo_contabil", System.Data.SqlDbType.NVarChar).Value = model.nome_centro_custo_contabil;
                    command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@centro_custo_contabil_id", System.Data.SqlDbType.Int).Value = model.centro_custo_contabil_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CentroCustoContabilDAO.AtualizarRegistro" + "\n" + " Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true only when ExecuteNonQuery reports at least one deleted row, so an unknown
        /// id gives false instead of an exception.
        /// </summary>
        public bool ExcluirRegistro(POJOS.CentroCustoContabil model)
        {
            bool bOk = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM centro_custo_contabil " +
                                             " WHERE centro_custo_contabil_id=@centro_custo_contabil_id";
                    command.Parameters.Add("@centro_custo_contabil_id", System.Data.SqlDbType.Int).Value = model.centro_custo_contabil_id;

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

        public List<POJOS.CentroCustoContabil> ListaTodosRegistros(POJOS.CentroCustoContabil model)
        {
            return new List<POJOS.CentroCustoContabil>();
        }

        /// <summary>
        /// Looks up by Keys[0] only, returns null when nothing matches, and reads only the first
        /// row. Code and name use GetString and throw on NULL. The two dates map NULL to null, and
        /// the two user ids map NULL to 0.
        /// </summary>
        public POJOS.CentroCustoContabil LocalizarRegistro(params object[] Keys)
        {
            POJOS.CentroCustoContabil entidade = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                               "   WHERE centro_custo_contabil_id=@centro_custo_contabil_id";
                    command.Parameters.Add("@centro_custo_contabil_id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            entidade = new POJOS.CentroCustoContabil();
                            reader.Read();
                            entidade.centro_custo_contabil_id = reader.GetInt32(0);
                            entidade.cod_ccus = reader.GetString(1);
                            entidade.nome_centro_custo_contabil = reader.GetString(2);
                            // The cast to DateTime? gives both branches of the conditional a
                            // common type, which a bare null and a DateTime would not have.
                            entidade.data_cadastro = (reader.IsDBNull(3)) ? null : (DateTime?)reader.GetDateTime(3);
                            entidade.data_ultima_alteracao = (reader.IsDBNull(4)) ? null : (DateTime?)reader.GetDateTime(4);
                            entidade.usuario_cadastro_id = (!reader.IsDBNull(5)) ? reader.GetInt32(5) : 0;
                            entidade.usuario_alteracao_id = (!reader.IsDBNull(6)) ? reader.GetInt32(6) : 0;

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
        /// This is a lazy iterator: the query runs on the first MoveNext, and the reader holds the
        /// connection until enumeration finishes or is disposed. cWHERE is concatenated as given,
        /// for example " WHERE cod_ccus = '10'". Null and "" both leave the base query unfiltered.
        /// </summary>
        public IEnumerable<POJOS.CentroCustoContabil> TodosRegistros(string cWHERE)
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
                        // Mapping matches LocalizarRegistro field for field, including how each
                        // NULL is handled.
                        yield return new POJOS.CentroCustoContabil
                        {
                            centro_custo_contabil_id = reader.GetInt32(0),
                            cod_ccus = reader.GetString(1),
                            nome_centro_custo_contabil = reader.GetString(2),
                            data_cadastro = (reader.IsDBNull(3)) ? null : (DateTime?)reader.GetDateTime(3),
                            data_ultima_alteracao = (reader.IsDBNull(4)) ? null : (DateTime?)reader.GetDateTime(4),
                            usuario_cadastro_id = (!reader.IsDBNull(5)) ? reader.GetInt32(5) : 0,
                            usuario_alteracao_id = (!reader.IsDBNull(6)) ? reader.GetInt32(6) : 0

                        };
                    }
                }
            }
        }

    }
}
