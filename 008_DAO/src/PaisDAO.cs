/*
 * Inserts, updates, deletes and reads rows of the pais table over a SqlConnection owned by the
 * caller. The caller supplies pais_id on insert instead of having it generated. Both reads fill
 * only pais_id and nome_pais even though sSqlPadrao also selects the audit columns. Dispose
 * releases nothing, so the connection outlives this object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class PaisDAO : IDao<Pais>, IDisposable
    {
        private SqlConnection _connection;
        /// <summary>
        /// Ordinals 0 pais_id and 1 nome_pais are the only ones read; the four audit columns that
        /// follow are fetched but never mapped.
        /// </summary>
        private string sSqlPadrao = "SELECT pais_id, nome_pais, data_cadastro,  usuario_cadastro_id, data_ultima_alteracao, usuario_alteracao_id     FROM pais";

        public PaisDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Writes only id, name and usuario_cadastro_id; data_cadastro and the alteration columns
        /// are left to whatever the table supplies.
        /// </summary>
        public Pais InserirRegistro(Pais model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = "INSERT INTO pais" +
                        "(pais_id, nome_pais " +
                        ",usuario_cadastro_id )" +
                        "VALUES" +
                        "(" +
                        "  @pais_id" +
                        ", @nome_pais" +
                        ", @usuario_cadastro_id" +
                        ")";

                    command.Parameters.Add("@pais_id", System.Data.SqlDbType.Int).Value = model.pais_id;
                    command.Parameters.Add("@nome_pais", System.Data.SqlDbType.NVarChar).Value = model.nome_pais;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                 throw ex;
            }

            return model;
        }

        /// <summary>
        /// Updates the name and the alteration audit fields of the row matching model.pais_id;
        /// data_cadastro and usuario_cadastro_id are not touched. An unmatched id changes nothing
        /// and raises nothing.
        /// </summary>
        public void AtualizarRegistro(Pais model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = " UPDATE pais " +
                                      "      SET nome_pais = @nome_pais, " +
                                      "          data_ultima_alteracao=@data_ultima_alteracao, " +
                                      "          usuario_alteracao_id=@usuario_alteracao_id " +
                                      "   WHERE pais_id = @pais_id";

                    command.Parameters.Add("@nome_pais", System.Data.SqlDbType.NVarChar).Value = model.nome_pais;
                    command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@pais_id", System.Data.SqlDbType.Int).Value = model.pais_id;

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Empty: disposing a PaisDAO, for example at the end of a using block, leaves _connection
        /// open.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when a row with model.pais_id was removed, false when none matched.
        /// </summary>
        public bool ExcluirRegistro(Pais model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM pais " +
                        " WHERE pais_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.pais_id;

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
        /// Deletes every row in pais with no filter; returns false only when the table was already
        /// empty.
        /// </summary>
        public bool ExcluirRegistroTudo()
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM pais";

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
        /// Only Keys[0] is used, as pais_id; an empty array throws IndexOutOfRangeException, and no
        /// match returns null. Only the id and name are filled in.
        /// </summary>
        public Pais LocalizarRegistro(params object[] Keys)
        {
            Pais model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE pais_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Pais();
                            reader.Read();
                            model.pais_id = reader.GetInt32(0);
                            model.nome_pais = reader.GetString(1);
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
        /// Deferred until enumeration, with the reader held open meanwhile. cWHERE is appended
        /// right after "FROM pais", so " WHERE nome_pais LIKE 'B%'" yields "... FROM pais WHERE
        /// nome_pais LIKE 'B%'"; an empty or null cWHERE returns every row. A null nome_pais makes
        /// GetString throw.
        /// </summary>
        public IEnumerable<Pais> TodosRegistros(string cWHERE)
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
                        yield return new Pais()
                        {
                            pais_id = reader.GetInt32(0),
                            nome_pais = reader.GetString(1)
                        };
                    }
                }
            }
        }
    }
}
