using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using POJOS;
using System.Collections.Generic;

namespace DAO
{
    public class PessoaGrupoComissaoDAO
    {
        /// <summary>
        /// Connection from the constructor; every command below is created from it, so its open
        /// state and lifetime belong to the caller.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT a.pessoa_grupo_comissao_id, a.pessoa_id, a.grupo_id, b.nome_grupo " +
            "     FROM pessoa_grupo_comissao a (NOLOCK) INNER JOIN grupo b (NOLOCK) on a.grupo_id = b.grupo_id ";


        public PessoaGrupoComissaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }



        /// <summary>
        /// Inserts one link and writes the identity generated for it into
        /// model.pessoa_grupo_comissao_id, returning the same object. No transaction is attached,
        /// so this works only while no transaction is open on the connection.
        /// </summary>
        public PessoaGrupoComissao InserirRegistro(PessoaGrupoComissao model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY in the same batch returns the id made by this INSERT, not one
                    // made by a trigger, and hands it back through @id.
                    command.CommandText = "INSERT INTO pessoa_grupo_comissao(pessoa_id, grupo_id) " +
                        " VALUES( " +
                        " @pessoa_id, @grupo_id " +
                        ") SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = model.grupo_id;

                    // The starting 0 only sets the parameter type; after ExecuteNonQuery it holds
                    // the new identity.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();

                    model.pessoa_grupo_comissao_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }

            }
            catch (Exception ex)
            {
                // The message is passed to MsgErroException before the exception is rethrown, so
                // the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : PessoaGrupoComissaoDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;

        }

        /// <summary>
        /// Counts links holding both ids, so 0 means the pair is absent and anything above 0 means
        /// it already exists.
        /// </summary>
        public int LocalizarRegistro(int PessoaId, int GrupoId)
        {
            int nRetorno = 0;

            try
            {

                string SqlPadrao = "SELECT COUNT(*) FROM pessoa_grupo_comissao ";

                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;

                    Command.CommandText = SqlPadrao + " WHERE pessoa_id=@pessoa_id and grupo_id=@grupo_id ";

                    Command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = PessoaId;
                    Command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = GrupoId;


                    using (SqlDataReader SqlReader = Command.ExecuteReader())
                    {
                        // COUNT(*) returns one row even when nothing matches, so nRetorno takes
                        // the count, for example 0 for an unknown pair.
                        if (SqlReader.HasRows)
                        {
                            SqlReader.Read();

                            nRetorno = SqlReader.GetInt32(0);

                        }
                    }
                }

            }
            catch (Exception E)
            {
                throw E;
            }

            return nRetorno;
        }


        /// <summary>
        /// Loads every group linked to one person, sorted by group name, into a new DataTable. Fill
        /// opens and closes the connection itself only if it was closed.
        /// </summary>
        public DataTable getDataTable(int IdPessoa)
        {
            using (SqlCommand Command = _connection.CreateCommand())
            {
                Command.CommandType = CommandType.Text;

                Command.CommandText = sSqlPadrao + " WHERE a.pessoa_id=@Id order by b.nome_grupo";

                Command.Parameters.Add("@Id", SqlDbType.Int).Value = IdPessoa;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(Command);

                    DataTable Dt = new DataTable();

                    da.Fill(Dt);

                    return Dt;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }


        /// <summary>
        /// Rewrites both ids of the link found by pessoa_grupo_comissao_id; if no row has that id
        /// nothing changes and no error is raised.
        /// </summary>
        public void AtualizarRegistro(PessoaGrupoComissao model)
        {
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = " UPDATE pessoa_grupo_comissao " +
                     "     SET pessoa_id = @pessoa_id, " +
                     "          grupo_id = @grupo_id " +
                     "    WHERE pessoa_grupo_comissao_id = @pessoa_grupo_comissao_id";

                    Command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    Command.Parameters.Add("@grupo_id", SqlDbType.NVarChar).Value = model.grupo_id;

                    Command.Parameters.Add("@pessoa_grupo_comissao_id", SqlDbType.Int).Value = model.pessoa_grupo_comissao_id;

                    Command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : PessoaGrupoComissaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Deletes one link by its own id and returns true only when a row was removed.
        /// </summary>
        public bool ExcluirRegistro(PessoaGrupoComissao model)
        {
            bool bRetorno = false;

            try
            {


                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;

                    Command.CommandText = "DELETE FROM pessoa_grupo_comissao " +
                               " WHERE pessoa_grupo_comissao_id=@Id";

                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = model.pessoa_grupo_comissao_id;

                    if (Command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }

                }
            }
            catch (Exception E)
            {
                throw E;
            }

            return bRetorno;
        }

        /// <summary>
        /// Deletes every link of model.pessoa_id; a person with no groups gives false rather than
        /// an error.
        /// </summary>
        public bool ExcluirRegistroPessoa(PessoaGrupoComissao model)
        {
            bool bRetorno = false;

            try
            {

                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;

                    Command.CommandText = "DELETE FROM pessoa_grupo_comissao " +
                               " WHERE pessoa_id=@Id";

                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = model.pessoa_id;

                    if (Command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }

                }
            }
            catch (Exception E)
            {
                throw E;
            }

            return bRetorno;
        }

        /// <summary>
        /// The query runs on the first MoveNext, and the reader stays open until enumeration ends
        /// or the enumerator is disposed. cWHERE is appended as raw text after the base SELECT and
        /// must carry its own keyword, e.g. " WHERE a.pessoa_id = 5". An empty string, or null,
        /// which concatenates as nothing, returns every link.
        /// </summary>
        public IEnumerable<PessoaGrupoComissao> TodosRegistros(string cWHERE)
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
                        // GetString throws if nome_grupo is NULL; the inner join guarantees a
                        // group row but not a non-null name.
                        yield return new PessoaGrupoComissao
                        {
                            pessoa_grupo_comissao_id = reader.GetInt32(0),
                            pessoa_id = reader.GetInt32(1),
                            grupo_id = reader.GetInt32(2),
                            nome_grupo = reader.GetString(3)

                        };
                    }
                }
            }
        }
        public IEnumerable<CargaGrupoComissaoMobile> CargaMobilible(string sQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = sQL;
                

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CargaGrupoComissaoMobile
                        {
                            codvendedor = reader.GetInt32(0),
                            codgrupo = reader.GetInt32(1)
                        };
                    }
                }
            }
        }
    }
}
