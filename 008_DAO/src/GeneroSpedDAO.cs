using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;
namespace DAO
{

    public class GeneroSpedDAO : IDao<GeneroSped>, IDisposable
    {
        private SqlConnection _connection;
        /// <summary>
        /// Every reader depends on these column positions: 0 code, 1 name, 2 data_cadastro, 3
        /// usuario_cadastro_id, 4 data_ultima_alteracao, 5 usuario_alteracao_id. The text ends at
        /// the table name with no trailing space, so anything appended must start with a space.
        /// </summary>
        private string sSqlPadrao = "   SELECT  cod_genero_sped," +
                                                                                                "    nome_genero_sped," +
                                                                                                "  data_cadastro," +
                                                                                                "      usuario_cadastro_id," +
                                                                                                "    data_ultima_alteracao," +
                                                                                                "    usuario_alteracao_id" +
                                                                                                "    FROM genero_sped";

        public GeneroSpedDAO(SqlConnection connection)
        {
            this._connection = connection;
        }
        public GeneroSped InserirRegistro(GeneroSped model)
        {
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = CommandType.Text;

                    //comando
                    Comm.CommandText = "INSERT INTO genero_sped" +
                                                                "(cod_genero_sped," +
                                                                "nome_genero_sped," +
                                                                "usuario_cadastro_id" +
                                                                ")" +
                                                                " VALUES" +
                                                                "( " +
                                                                " @cod_genero_sped," +
                                                                " @nome_genero_sped," +
                                                                " @usuario_cadastro_id) SET @id = SCOPE_IDENTITY()";
                    Comm.Parameters.Add("@cod_genero_sped", SqlDbType.NVarChar).Value = model.cod_genero_sped;
                    Comm.Parameters.Add("@nome_genero_sped", SqlDbType.NVarChar).Value = model.nome_genero_sped;
                    Comm.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    Comm.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    Comm.ExecuteNonQuery();
                    model.genero_sped_id = Convert.ToInt32(Comm.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : GeneroSpedDAO.InsereRegistro\n" +
                            " Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// The code is both the key and a SET target with the same value, so this method can rename
        /// a row and record the change, but never changes the code itself. data_cadastro and
        /// usuario_cadastro_id keep their stored values.
        /// </summary>
        public void AtualizarRegistro(GeneroSped model)
        {
            try
            {

                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = CommandType.Text;
                    //comando
                    Comm.CommandText = " UPDATE genero_sped " +
                                                        "    SET cod_genero_sped = @cod_genero_sped," +
                                                        "           nome_genero_sped=@nome_genero_sped," +
                                                        "    data_ultima_alteracao=@DataUltimaAlteracao," +
                                                        "    usuario_alteracao_id=@UsuarioAlteracaoId" +
                                                        " WHERE cod_genero_sped = @cod_genero_sped";
                    Comm.Parameters.Add("@cod_genero_sped", SqlDbType.NVarChar).Value = model.cod_genero_sped;
                    Comm.Parameters.Add("@nome_genero_sped", SqlDbType.NVarChar).Value = model.nome_genero_sped;
                    // The change date and user are taken from the model, not from the database
                    // clock, so the caller must fill them before calling.
                    Comm.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    Comm.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    Comm.ExecuteNonQuery();


                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : GeneroSpedDAO.AtualizarRegistro\n" +
                           " Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes the row with the model's code. Returns true only when ExecuteNonQuery reports at
        /// least one removed row.
        /// </summary>
        public bool ExcluirRegistro(GeneroSped model)
        {
            bool bRetorno = false;
            try
            {

                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = "DELETE FROM genero_sped" +
                                                        "  WHERE cod_genero_sped=@Id";
                    Comm.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.cod_genero_sped;
                    if (Comm.ExecuteNonQuery() > 0)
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

        /// <summary>
        /// Looks up by Keys[0] sent as an NVarChar code, and returns null when nothing matches.
        /// Otherwise it reads only the code and name of the first row, leaving the date and user
        /// fields at their defaults. GetString throws if either of those columns is NULL.
        /// </summary>
        public GeneroSped LocalizarRegistro(params object[] Keys)
        {
            GeneroSped oRetorno = null;
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = sSqlPadrao + " WHERE cod_genero_sped=@cod_genero_sped";
                    Comm.Parameters.Add("@cod_genero_sped", System.Data.SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader dr = Comm.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            oRetorno = new GeneroSped();
                            dr.Read();
                            oRetorno.cod_genero_sped = dr.GetString(0);
                            oRetorno.nome_genero_sped = dr.GetString(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oRetorno;
        }
        /// <summary>
        /// Unlike LocalizarRegistro, this reads every row the query returns and builds a new model
        /// each time, so with duplicate codes the last row wins. With no match it returns null.
        /// </summary>
        public GeneroSped LocalizarRegistro1(string iCodigo)
        {
            GeneroSped model = null;


            try
            {
                using (SqlCommand comando = _connection.CreateCommand())

                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = sSqlPadrao +
                                                        " WHERE cod_genero_sped = @cod_genero_sped " +
                                                        "";

                    comando.Parameters.Add("@cod_genero_sped", System.Data.SqlDbType.NVarChar).Value = iCodigo;

                    using (SqlDataReader reader = comando.ExecuteReader())
                    {
                        while (reader.Read())

                        {

                            model = new GeneroSped();
                            model.cod_genero_sped = reader.GetString(0);
                            model.nome_genero_sped = reader.GetString(1);

                            // Ordinals are read in the order 2, 4, 3, 5, but each matches its
                            // position in sSqlPadrao. NULL dates become null and NULL user ids
                            // become 0.
                            model.data_cadastro = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
                            model.data_ultima_alteracao = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4);
                            model.usuario_cadastro_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                            model.usuario_alteracao_id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5);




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
        public DataTable getDataTable(string sqlConsulta)
        {

            using (SqlCommand comm = _connection.CreateCommand())
            {
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlConsulta;
                try
                {

                    SqlDataAdapter mySqlDataAdapter = new SqlDataAdapter(comm);

                    DataTable dt = new DataTable();

                    mySqlDataAdapter.Fill(dt);

                    return dt;
                }

                catch (Exception ex)
                {

                    throw ex;

                }

            }

        }

        /// <summary>
        /// Deferred iterator: the reader holds the connection until enumeration ends or the
        /// enumerator is disposed. Because sSqlPadrao ends in "genero_sped" with no space, cWHERE
        /// must begin with one, for example " WHERE cod_genero_sped = '01'"; without it the table
        /// name and the keyword run together. A null cWHERE yields the whole table.
        /// </summary>
        public IEnumerable<GeneroSped> TodosRegistros(string cWHERE)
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
                        yield return new GeneroSped
                        {
                            cod_genero_sped = reader.GetString(0),
                            nome_genero_sped = reader.GetString(1),
                            data_cadastro = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
                            data_ultima_alteracao = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
                            usuario_cadastro_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3),
                            usuario_alteracao_id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5)

                        };
                    }
                }
            }
        }
    }
}
