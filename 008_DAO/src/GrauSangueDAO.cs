using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class GrauSangueDAO : IDao<GrauSangue>, IDisposable
    {
        /// <summary>
        /// Set by the constructor and used by every method; the caller opens it beforehand and
        /// closes it afterwards.
        /// </summary>
        private SqlConnection _connection;
        string sSqlPadrao = "SELECT grau_sangue_id " +
            "         ,nome_grau_sangue  " +
            "         ,data_cadastro " +
            "         ,data_ultima_alteracao " +
            "         ,usuario_cadastro_id " +
            "         ,usuario_alteracao_id " +
            "     FROM grau_sangue (NOLOCK) ";

        //Construtor da classe
        public GrauSangueDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts a record with only the name and the creating user. data_cadastro,
        /// data_ultima_alteracao and usuario_alteracao_id are not supplied, so their stored values
        /// come from the table definition. The id from SCOPE_IDENTITY is written into
        /// model.grau_sangue_id.
        /// </summary>
        public GrauSangue InserirRegistro(GrauSangue model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO grau_sangue" +
                        "(nome_grau_sangue,usuario_cadastro_id ) " +
                        " VALUES" +
                        "(@nome_grau_sangue,@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@nome_grau_sangue", SqlDbType.NVarChar).Value = model.nome_grau_sangue;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    model.grau_sangue_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // The error text is passed to MsgErroException.GeraMsgException, and the original
                // exception is then rethrown.
                MsgErroException.GeraMsgException("Metodo : GrauSangueDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Overwrites the name, last-change date and changing user of the row whose id is
        /// model.grau_sangue_id. The date is taken from the model rather than generated here, and
        /// data_cadastro and usuario_cadastro_id are left untouched. An id that matches no row
        /// raises no error.
        /// </summary>
        public void AtualizarRegistro(GrauSangue model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE grau_sangue" +
                        "      SET nome_grau_sangue = @nome_grau_sangue" +
                        "     ,data_ultima_alteracao=@data_ultima_alteracao" +
                        "     ,usuario_alteracao_id=@usuario_alteracao_id" +
                        "   WHERE grau_sangue_id = @grau_sangue_id";

                    cmd.Parameters.Add("@nome_grau_sangue", SqlDbType.NVarChar).Value = model.nome_grau_sangue;
                    cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@grau_sangue_id", SqlDbType.Int).Value = model.grau_sangue_id;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : GrauSangueDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Releases nothing, because the connection belongs to the caller.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by model.grau_sangue_id alone, so other fields of the model are ignored. Returns
        /// false when no row has that id.
        /// </summary>
        public bool ExcluirRegistro(GrauSangue model)
        {
            bool bRetorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM grau_sangue WHERE grau_sangue_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.grau_sangue_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRetorno;
        }

        public List<GrauSangue> ListaTodosRegistros(GrauSangue model)
        {
            return new List<GrauSangue>(TodosRegistros(""));
        }

        /// <summary>
        /// Looks up a record using Keys[0] as the id and returns null when no row matches. Keys
        /// must hold at least one element, otherwise indexing throws.
        /// </summary>
        public GrauSangue LocalizarRegistro(params object[] Keys)
        {
            GrauSangue model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE grau_sangue_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows is checked first so an unmatched id leaves model null; only the
                        // first returned row is mapped.
                        if (reader.HasRows)
                        {
                            model = new GrauSangue();
                            reader.Read();
                            model.grau_sangue_id = reader.GetInt32(0);
                            model.nome_grau_sangue = reader.GetString(1);
                            // Nullable columns: dates become null and user ids become 0 when the
                            // stored value is NULL.
                            model.data_cadastro = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
                            model.data_ultima_alteracao = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                            model.usuario_cadastro_id = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0;
                            model.usuario_alteracao_id = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0;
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
        /// Lazy iterator over sSqlPadrao with cWHERE appended after the FROM clause; an empty
        /// cWHERE returns every row. It uses the same NULL handling as LocalizarRegistro, and the
        /// reader stays open until enumeration ends.
        /// </summary>
        public IEnumerable<GrauSangue> TodosRegistros(string cWHERE)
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
                        yield return new GrauSangue()
                        {
                            grau_sangue_id = reader.GetInt32(0),
                            nome_grau_sangue = reader.GetString(1),
                            data_cadastro = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
                            data_ultima_alteracao = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            usuario_cadastro_id = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0,
                            usuario_alteracao_id = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0
                        };
                    }

                }
            }
        }


    }
}
