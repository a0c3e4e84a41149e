/*
 * Reads and writes ramo_atividade rows through a caller-owned SqlConnection, with one command per
 * call and typed parameters. The insert returns the generated id in the model. When reading, only
 * the id and name are loaded, although the SELECT also returns the four audit columns. Exceptions
 * are rethrown to the caller without being logged.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class RamoAtividadeDAO : IDao<RamoAtividade>, IDisposable
    {
        private SqlConnection _connection;

        /// <summary>
        /// Column order gives the reader indexes: 0 is the id and 1 the name, the only two that are
        /// mapped. This query has no trailing space after (NOLOCK), so any clause appended to it
        /// must begin with a space.
        /// </summary>
        private string sSqlPadrao =
                        "SELECT ramo_atividade_id, nome_ramo_atividade " +
                        " ,   data_cadastro " +
                        "   , data_ultima_alteracao " +
                        "   , usuario_cadastro_id " +
                        "   , usuario_alteracao_id " +
                        "  FROM ramo_atividade (NOLOCK)";


        public RamoAtividadeDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public RamoAtividade InserirRegistro(RamoAtividade model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // Only the name and the creating user are written. SCOPE_IDENTITY() in the
                    // same batch fills @id with the key generated by this INSERT, which then
                    // replaces model.ramo_atividade_id.
                    command.CommandText = "INSERT INTO ramo_atividade" +
                                        "(nome_ramo_atividade, " +
                                        "  usuario_cadastro_id ) " +
                                        "VALUES( " +
                                        "@nome_ramo_atividade, " +
                                        "@usuario_cadastro_id ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@nome_ramo_atividade", SqlDbType.NVarChar).Value = model.nome_ramo_atividade;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;


                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    model.ramo_atividade_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                throw (ex);

            }
            return model;
        }

        /// <summary>
        /// Changes the name and the last-change date and user for the matching id, with those audit
        /// values taken from the model. An id with no row changes nothing and is not reported.
        /// </summary>
        public void AtualizarRegistro(RamoAtividade model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE ramo_atividade " +
                    "     SET nome_ramo_atividade = @nome_ramo_atividade, " +
                    "           data_ultima_alteracao=@data_ultima_alteracao, " +
                    "          usuario_alteracao_id=@usuario_alteracao_id " +
                    "    WHERE ramo_atividade_id = @ramo_atividade_id";

                    command.Parameters.Add("@nome_ramo_atividade", SqlDbType.NVarChar).Value = model.nome_ramo_atividade;

                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    command.Parameters.Add("@ramo_atividade_id", SqlDbType.Int).Value = model.ramo_atividade_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
        /// <summary>
        /// Empty because the connection belongs to the caller and each command is disposed as it is
        /// used.
        /// </summary>
        public void Dispose()
        {
        }
        public bool ExcluirRegistro(RamoAtividade model)
        {
            bool blResult = false;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM ramo_atividade " +
                                          " WHERE ramo_atividade_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.ramo_atividade_id;

                    // True when a row with that id was deleted, false when none existed.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        blResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return blResult;
        }
        public RamoAtividade LocalizarRegistro(params object[] Keys)
        {
            RamoAtividade model = null;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The leading space is needed here, since sSqlPadrao ends right after
                    // (NOLOCK).
                    command.CommandText = sSqlPadrao + " WHERE ramo_atividade_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        // Returns null when no row matches. Otherwise only the first row is read
                        // and only the id and name are set, so the audit properties keep their
                        // defaults.
                        if (reader.HasRows)
                        {
                            model = new RamoAtividade();

                            reader.Read();

                            model.ramo_atividade_id = reader.GetInt32(0);
                            model.nome_ramo_atividade = reader.GetString(1);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return model;
        }

        public IEnumerable<RamoAtividade> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty or null cWHERE gives the unfiltered query. Other text is concatenated
                // without a separator, so " WHERE ..." works but "WHERE ..." would run straight
                // into (NOLOCK). It runs lazily and keeps the reader open while the caller
                // enumerates.
                if (cWHERE == "")
                    command.CommandText = sSqlPadrao;
                else
                    command.CommandText = sSqlPadrao + cWHERE;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL name throws from GetString; the other selected columns are
                        // ignored.
                        RamoAtividade RamoAtividadeModel = new RamoAtividade
                        {
                            ramo_atividade_id = reader.GetInt32(0),
                            nome_ramo_atividade = reader.GetString(1)
                        };
                        yield return RamoAtividadeModel;

                    }
                }
            }
        }


    }
}
