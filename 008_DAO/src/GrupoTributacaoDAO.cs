using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using POJOS;
using DB;

namespace DAO {


    public class GrupoTributacaoDAO : IDao<GrupoTributacao>, IDisposable {

        /// <summary>
        /// Used by every command here and never opened or closed by the DAO itself, except by the
        /// data adapter in getDataTable.
        /// </summary>
        private SqlConnection _connection;

      
        #region SQL

        /// <summary>
        /// Readers map by ordinal: 0 grupo_tributacao_id, 1 nome_grupo, 2 aliquota_ecf_id, 3
        /// data_cadastro, 4 usuario_cadastro_id, 5 data_ultima_alteracao, 6 usuario_alteracao_id.
        /// Reordering this list breaks them, and the trailing space lets a WHERE clause be
        /// appended.
        /// </summary>
        private string sSqlPadrao="SELECT grupo_tributacao_id " +
        "        ,nome_grupo " +
        "        ,aliquota_ecf_id " +

        "         ,data_cadastro " +
        "         ,usuario_cadastro_id " +
        "         ,data_ultima_alteracao " +
        "         ,usuario_alteracao_id " +
        "     FROM grupo_tributacao (NOLOCK) ";
        #endregion

        public GrupoTributacaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        #region InserirRegistro
        public GrupoTributacao InserirRegistro(GrupoTributacao model)
        {
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "INSERT INTO grupo_tributacao(nome_grupo,aliquota_ecf_id,usuario_cadastro_id )  VALUES(@nome_grupo,@aliquota_ecf_id,@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";

                    Command.Parameters.Add("@nome_grupo", SqlDbType.NVarChar).Value = model.nome_grupo;
                    Command.Parameters.Add("@aliquota_ecf_id", SqlDbType.NVarChar).Value = model.aliquota_ecf_id;
                    Command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    Command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    Command.ExecuteNonQuery();

                    model.grupo_tributacao_id = Convert.ToInt32(Command.Parameters["@id"].Value);
                }
            }
            catch (Exception er)
            {
                MsgErroException.GeraMsgException("Metodo : GrupoTributacaoDAO.InsereRegistro\n Erro :" + er.Message);
                throw er;
            }

            return model;
        }
        #endregion

        #region AtualizarRegistro
        /// <summary>
        /// The timestamp and user come from the model, so the caller must fill
        /// data_ultima_alteracao and usuario_alteracao_id. If no row matches, nothing is reported.
        /// </summary>
        public void AtualizarRegistro(GrupoTributacao model)
        {
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = " UPDATE grupo_tributacao " +
                      "     SET nome_grupo = @nome_grupo,  " +
                      "         aliquota_ecf_id = @aliquota_ecf_id,  " +
                      "         data_ultima_alteracao=@DataUltimaAlteracao, " +
                      "         usuario_alteracao_id=@UsuarioAlteracaoId   WHERE grupo_tributacao_id = @grupo_tributacao_id";

                    Command.Parameters.Add("@nome_grupo", SqlDbType.NVarChar).Value = model.nome_grupo;
                    Command.Parameters.Add("@aliquota_ecf_id", SqlDbType.NVarChar).Value = model.aliquota_ecf_id;
                    Command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    Command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    Command.Parameters.Add("@grupo_tributacao_id", SqlDbType.Int).Value = model.grupo_tributacao_id;

                    Command.ExecuteNonQuery();
                }
            }
            catch (Exception er)
            {
                MsgErroException.GeraMsgException("Metodo : GrupoTributacaoDAO.AtualizarRegistro\n Erro :" + er.Message);
                throw er;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Does nothing; the connection stays open and stays the caller's to close.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region ExcluirRegistro
        /// <summary>
        /// Returns true when a row was deleted and false when the id matched nothing.
        /// </summary>
        public bool ExcluirRegistro(GrupoTributacao model)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "DELETE FROM grupo_tributacao WHERE grupo_tributacao_id=@Id";

                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = model.grupo_tributacao_id;

                    if (Command.ExecuteNonQuery() > 0)
                        retorno = true;
                }
            }
            catch (Exception er)
            {
                throw er;
            }

            return retorno;
        }
        #endregion

        #region ListaTodosRegistros
        public List<GrupoTributacao> ListaTodosRegistros(GrupoTributacao model)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region LocalizarRegistro
        /// <summary>
        /// Keys[0] is the id and must be convertible to int. Returns null when no row matches. Only
        /// the id, nome_grupo and aliquota_ecf_id are mapped, and a NULL in any of them throws.
        /// </summary>
        public GrupoTributacao LocalizarRegistro(params object[] Keys)
        {
            GrupoTributacao retorno = null;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = sSqlPadrao + " WHERE grupo_tributacao_id=@Id";
                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = Command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new GrupoTributacao();
                            reader.Read();
                            retorno.grupo_tributacao_id = reader.GetInt32(0);
                            retorno.nome_grupo = reader.GetString(1);
                            retorno.aliquota_ecf_id = reader.GetInt32(2);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                throw er;
            }

            return retorno;
        }
        #endregion

        #region getDataTable
        /// <summary>
        /// Runs any SQL text and buffers every row in memory. SqlDataAdapter.Fill opens the
        /// connection if it is closed and closes it again afterwards, so this method also works on
        /// a closed connection.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand Command = _connection.CreateCommand())
            {
                Command.CommandType = CommandType.Text;
                Command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(Command);
                    DataTable tabela = new DataTable();
                    adapter.Fill(tabela);
                    return tabela;
                }
                catch (Exception er)
                {
                    throw er;
                }
            }
        }
        #endregion

        #region TodosRegistros
        /// <summary>
        /// Deferred iterator: the query runs when enumeration starts, and the reader holds the
        /// connection until enumeration ends. cWHERE is appended verbatim, and "" lists every row.
        /// NULL dates become null and NULL user ids become 0.
        /// </summary>
        public IEnumerable<GrupoTributacao> TodosRegistros(string cWHERE)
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
                        yield return new GrupoTributacao
                        {
                            grupo_tributacao_id = reader.GetInt32(0),
                            nome_grupo = reader.GetString(1),
                            aliquota_ecf_id = reader.GetInt32(2),
                            data_cadastro = !reader.IsDBNull(3) ? reader.GetDateTime(3) : (DateTime?)null,
                            usuario_cadastro_id = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0,
                            data_ultima_alteracao = !reader.IsDBNull(5) ? reader.GetDateTime(5) : (DateTime?)null,
                            usuario_alteracao_id = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0
                        };
                    }
                }
            }
        }
        #endregion
    }
}
