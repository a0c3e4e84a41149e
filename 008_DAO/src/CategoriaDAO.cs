using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class CategoriaDAO : IDao<Categoria>
    {
        /// <summary>
        /// Every command is created from this connection. The DAO only borrows it, so its lifetime
        /// and open state belong to the caller.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = " SELECT c.categoria_id, " +
        "        c.subgrupo_id , " +
        "        s.nome_subgrupo , " +
        "        c.nome_categoria , " +
        "        c.data_cadastro , " +
        "        c.usuario_cadastro_id , " +
        "        c.data_ultima_alteracao , " +
        "        c.usuario_alteracao_id, " +
        "        c.margem_minima, " +
        "        c.margem_maxima, " +
        "        c.margem_padrao,  c.margem_bruta   " +
        "    FROM categoria c (NOLOCK) " +
        "       INNER JOIN subgrupo s (NOLOCK) ON (s.subgrupo_id = c.subgrupo_id)";

        public CategoriaDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Inserts one category and returns the same model instance with IdCategoria set to the
        /// identity the database generated. The creation date and the change columns are not in the
        /// column list, so they receive whatever the table supplies.
        /// </summary>
        public POJOS.Categoria InserirRegistro(POJOS.Categoria model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // SCOPE_IDENTITY runs in the same batch and scope as the INSERT, so it returns
                    // this row's identity and not one produced by a trigger or by another session.
                    command.CommandText = "INSERT INTO categoria" +
                        "(subgrupo_id ," +
                        "nome_categoria , " +
                        "usuario_cadastro_id, " +
                        "margem_minima, " +
                        "margem_maxima, " +
                        "margem_padrao, " +
                        "margem_bruta " +
                        ") " +
                        " " +
                        "VALUES(" +
                        "@subgrupo_id, " +
                        " @nome_categoria, " +
                        "@usuario_cadastro_id, " +
                        "@margem_minima, " +
                        "@margem_maxima, " +
                        "@margem_padrao, " +
                        "@margem_bruta " +
                        ") " +
                        " " +
                        "SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@margem_minima", System.Data.SqlDbType.Decimal).Value = model.margem_minima;
                    command.Parameters.Add("@margem_maxima", System.Data.SqlDbType.Decimal).Value = model.margem_maxima;
                    command.Parameters.Add("@margem_padrao", System.Data.SqlDbType.Decimal).Value = model.margem_padrao;
                    command.Parameters.Add("@margem_bruta", System.Data.SqlDbType.Decimal).Value = model.margem_bruta;

                    command.Parameters.Add("@subgrupo_id", System.Data.SqlDbType.Int).Value = model.IdSubGrupo;
                    command.Parameters.Add("@nome_categoria", System.Data.SqlDbType.NVarChar).Value = model.NomeCategoria;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.IdUsuarioCadastro;
                    // AddWithValue with 0 types the output parameter as int. The batch overwrites
                    // it, so after ExecuteNonQuery its Value holds the new id; for example, an
                    // identity of 57 becomes IdCategoria = 57.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.IdCategoria = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites the name, the four margins and the last-change date and user of the row whose
        /// categoria_id equals IdCategoria. The subgroup and the creation fields are left
        /// untouched. An id that matches no row is not an error: nothing changes and no exception
        /// is raised.
        /// </summary>
        public void AtualizarRegistro(POJOS.Categoria model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE categoria " +
                                        "      SET nome_categoria = @nome_categoria," +
                                        "          data_ultima_alteracao=@DataUltimaAlteracao," +
                                        "          margem_minima=@margem_minima," +
                                        "          margem_maxima=@margem_maxima," +
                                        "          margem_bruta=@margem_bruta," +
                                        "          margem_padrao=@margem_padrao," +
                                        "          usuario_alteracao_id=@UsuarioAlteracaoId " +
                                        "   WHERE categoria_id = @categoria_id";

                    command.Parameters.Add("@margem_minima", System.Data.SqlDbType.Decimal).Value = model.margem_minima;
                    command.Parameters.Add("@margem_maxima", System.Data.SqlDbType.Decimal).Value = model.margem_maxima;
                    command.Parameters.Add("@margem_padrao", System.Data.SqlDbType.Decimal).Value = model.margem_padrao;
                    command.Parameters.Add("@margem_bruta", System.Data.SqlDbType.Decimal).Value = model.margem_bruta;

                    command.Parameters.Add("@nome_categoria", System.Data.SqlDbType.NVarChar).Value = model.NomeCategoria;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.IdUsuarioCadastro;
                    command.Parameters.Add("@DataUltimaAlteracao", System.Data.SqlDbType.DateTime).Value = model.DataUltimaAlteracao;
                    command.Parameters.Add("@UsuarioAlteracaoId", System.Data.SqlDbType.Int).Value = model.IdUsuarioAlteracao;
                    command.Parameters.Add("@categoria_id", System.Data.SqlDbType.Int).Value = model.IdCategoria;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by IdCategoria and reports whether anything was removed. It returns true when
        /// ExecuteNonQuery counts at least one row and false when the id did not exist. Database
        /// errors propagate to the caller unchanged.
        /// </summary>
        public bool ExcluirRegistro(POJOS.Categoria model)
        {
            bool bOk = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM categoria " +
                                             " WHERE categoria_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.IdCategoria;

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

        public List<Categoria> ListaTodosRegistros(Categoria model)
        {
            return new List<Categoria>();
        }

        /// <summary>
        /// Returns the category whose id is Keys[0], or null when no row matches. Any further keys
        /// are ignored, and an empty Keys array throws before the query runs. Only the first row is
        /// mapped. Columns 4–7 (dates and user ids) are selected but not copied, so those
        /// properties keep their defaults.
        /// </summary>
        public Categoria LocalizarRegistro(params object[] Keys)
        {
            Categoria entidade = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                               "  WHERE categoria_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows guards the single Read, so an unknown id yields null instead of
                        // a read against an empty result.
                        if (reader.HasRows)
                        {
                            entidade = new Categoria();
                            reader.Read();
                            entidade.IdCategoria = reader.GetInt32(0);
                            entidade.IdSubGrupo = reader.GetInt32(1);
                            // GetString throws if the subgroup or category name is NULL; only the
                            // margins tolerate NULL.
                            entidade.NomeSubGrupo = reader.GetString(2);
                            entidade.NomeCategoria = reader.GetString(3);

                            // A NULL margin is stored as 0, so a caller cannot tell an unset
                            // margin from a real zero.
                            entidade.margem_minima = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            entidade.margem_maxima = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                            entidade.margem_padrao = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0;
                            entidade.margem_bruta = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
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
        /// Streams every category that matches the optional filter. The body is an iterator, so
        /// nothing reaches the database until the caller starts enumerating. The command and reader
        /// then stay open until enumeration ends or the enumerator is disposed. The connection must
        /// still be open at that time, and without MARS it cannot run another command meanwhile.
        /// </summary>
        public IEnumerable<POJOS.Categoria> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // cWHERE is appended verbatim, so it must carry its own leading space and keyword,
                // for example " WHERE c.subgrupo_id = 3". A null cWHERE fails this test but
                // concatenates as an empty string, so it behaves like "".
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
                        // Each row becomes a new object mapped exactly as in LocalizarRegistro,
                        // including the NULL-to-0 margins and the skipped columns 4–7.
                        yield return new POJOS.Categoria
                        {
                            IdCategoria = reader.GetInt32(0),
                            IdSubGrupo = reader.GetInt32(1),
                            NomeSubGrupo = reader.GetString(2),
                            NomeCategoria = reader.GetString(3),
                            margem_minima = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            margem_maxima = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                            margem_padrao = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            margem_bruta = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                        };
                    }
                }
            }
        }

    }
}
