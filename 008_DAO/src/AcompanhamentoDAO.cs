using Microsoft.SqlServer.Server;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class AcompanhamentoDAO : IDao<Acompanhamento>, IDisposable
    {
        /// <summary>
        /// Every method creates its commands from this connection, and nothing here opens or closes
        /// it, so it must be open before any call that runs SQL.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Lookup and listing both reuse this SELECT, and their readers use ordinals 0 to 2 (id,
        /// group, name), so reordering the first columns breaks the mapping. It ends at (NOLOCK)
        /// with no trailing space, so an appended filter must begin with a space.
        /// </summary>
        private string sSqlPadrao = "SELECT acompanhamento_id " +
                                    "    ,grupo_id, nome_acompanhamento " +
                                    "    ,data_cadastro " +
                                    "    ,data_ultima_alteracao " +
                                    "   ,usuario_cadastro_id " +
                                    "    ,usuario_alteracao_id " +
                                    "      FROM acompanhamento (NOLOCK)" +
                                    "";

        public AcompanhamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public Acompanhamento InserirRegistro(Acompanhamento model)
        {
            try
            {
                using(SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The identity comes back in the same batch through SCOPE_IDENTITY(), which
                    // returns the value generated in this scope, not one inserted by a trigger.
                    command.CommandText = "INSERT INTO acompanhamento" +
                                          "(grupo_id, nome_acompanhamento, " +
                                          " usuario_cadastro_id) " +
                                          "VALUES" +
                                          "(@grupo_id, @nome_acompanhamento , " +
                                          "@usuario_cadastro_id ) SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nome_acompanhamento", SqlDbType.NVarChar).Value = model.nome_acompanhamento;
                    command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = model.grupo_id;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 gives the output parameter an Int type. After
                    // ExecuteNonQuery it holds the new key, which is copied into the model, so the
                    // returned object carries its database id.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.acompanhamento_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // The method name and error text go to MsgErroException.GeraMsgException, and then
                // the exception is rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : AcompanhamentoDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex; ;
            }

            return model;
        }

        /// <summary>
        /// Overwrites name, group, last-change date and changing user of the row with
        /// model.acompanhamento_id. The date is taken from the model, not set here. The
        /// affected-row count is ignored, so a missing row goes unreported.
        /// </summary>
        public void AtualizarRegistro(Acompanhamento model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE acompanhamento" +
                                          "      SET nome_acompanhamento = @nome_acompanhamento," +
                                          "           grupo_id = @grupo_id ," +
                                          "          data_ultima_alteracao=@data_ultima_alteracao," +
                                          "          usuario_alteracao_id=@usuario_alteracao_id " +
                                          "  WHERE acompanhamento_id = @acompanhamento_id";
                    command.Parameters.Add("@nome_acompanhamento", SqlDbType.NVarChar).Value = model.nome_acompanhamento;
                    command.Parameters.Add("@grupo_id",SqlDbType.Int).Value = model.grupo_id;
                    command.Parameters.Add("@acompanhamento_id", SqlDbType.Int).Value = model.acompanhamento_id;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : AcompanhamentoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Empty, so the connection given to the constructor is left open and stays the caller's to
        /// close.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when at least one row was deleted and false when no row had that id.
        /// </summary>
        public bool ExcluirRegistro(Acompanhamento model)
        {
            bool teste = false;
            try
            {
                using(SqlCommand command= _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM acompanhamento " +
                                          " WHERE acompanhamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.acompanhamento_id;
                    if(command.ExecuteNonQuery() > 0)
                    {
                        teste = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return teste;
        }

        /// <summary>
        /// Only Keys[0] is used, as the integer id, and an empty array throws when indexed. Returns
        /// null when no row matches.
        /// </summary>
        public Acompanhamento LocalizarRegistro(params object[] Keys)
        {
            Acompanhamento model = null;
            try
            {
                using(SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE acompanhamento_id=@Id";
                    command.Parameters.Add("@Id" , SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        // HasRows guards the single Read, so only the first match is mapped. A
                        // NULL in grupo_id or nome_acompanhamento makes GetInt32 or GetString
                        // throw.
                        if (dr.HasRows)
                        {
                            model = new Acompanhamento();
                            dr.Read();
                            model.acompanhamento_id = dr.GetInt32(0);
                            model.grupo_id = dr.GetInt32(1);
                            model.nome_acompanhamento = dr.GetString(2);
                        }
                    }

                }
            }
            catch(Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Nothing runs until enumeration starts, and the reader stays open until it ends, so the
        /// connection must stay open meanwhile. cWHERE is appended verbatim; for example, " WHERE
        /// grupo_id = 3" gives "...(NOLOCK) WHERE grupo_id = 3". A null cWHERE is not equal to "",
        /// but it concatenates as empty, so it returns the whole table.
        /// </summary>
        public IEnumerable<Acompanhamento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao ;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE ;
                }

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        yield return (new Acompanhamento()
                        {
                            acompanhamento_id = dr.GetInt32(0),
                            grupo_id = dr.GetInt32(1),
                            nome_acompanhamento = dr.GetString(2),
                        });
                    }
                }
            }
        }
    }
}
