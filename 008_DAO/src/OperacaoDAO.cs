using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class OperacaoDAO : IDao<Operacao>, IDisposable
    {
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT operacao_id " +
      "         ,nome_operacao " +
      "          ,operacao" +
      "        ,data_cadastro " +
      "         ,data_ultima_alteracao " +
      "         ,usuario_cadastro_id " +
      "         ,usuario_alteracao_id " +
      "     FROM operacao (NOLOCK) ";

        public OperacaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public Operacao InserirRegistro(Operacao model)
        {
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = "INSERT INTO operacao(nome_operacao,operacao,usuario_cadastro_id " +
                                           " )" +
                                           " VALUES(@nome_operacao,@operacao,@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";
                    myCommand.Parameters.Add("@nome_operacao", SqlDbType.NVarChar).Value = model.nome_operacao;
                    myCommand.Parameters.Add("@operacao", SqlDbType.NVarChar).Value = model.operacao;
                    myCommand.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue infers Int from the literal 0, so SQL Server converts the
                    // numeric SCOPE_IDENTITY() to int on assignment. The value is only available
                    // after ExecuteNonQuery returns.
                    myCommand.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    myCommand.ExecuteNonQuery();

                    // The output value comes back boxed as object, which is why Convert.ToInt32 is
                    // used to get the key.
                    model.operacao_id = Convert.ToInt32(myCommand.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : OperacaoDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Rewrites the name, the operacao text and the alteration audit pair of the row with
        /// operacao_id. data_cadastro and usuario_cadastro_id stay as stored, and an id with no row
        /// updates nothing without error.
        /// </summary>
        public void AtualizarRegistro(Operacao model)
        {
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = " UPDATE operacao  " +
         "     SET nome_operacao = @nome_operacao " +
         "          ,operacao = @operacao " +
         "          ,data_ultima_alteracao=@DataUltimaAlteracao" +
         "         ,usuario_alteracao_id=@UsuarioAlteracaoId" +
         "   WHERE operacao_id = @operacao_id";

                    myCommand.Parameters.Add("@nome_operacao", SqlDbType.NVarChar).Value = model.nome_operacao;
                    myCommand.Parameters.Add("@operacao", SqlDbType.NVarChar).Value = model.operacao;
                    myCommand.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    myCommand.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    myCommand.Parameters.Add("@operacao_id", SqlDbType.Int).Value = model.operacao_id;

                    myCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : OperacaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes by operacao_id only. Returns true when at least one row was removed and false
        /// when no row had that id.
        /// </summary>
        public bool ExcluirRegistro(Operacao model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = "DELETE FROM operacao " +
                                            " WHERE operacao_id=@Id";

                    myCommand.Parameters.Add("@Id", SqlDbType.Int).Value = model.operacao_id;

                    if (myCommand.ExecuteNonQuery() > 0)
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

        public List<Operacao> ListaTodosRegistros(Operacao model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Looks up by Keys[0] as operacao_id, so an empty array throws IndexOutOfRangeException.
        /// Returns null when nothing matches; otherwise returns a model with only id, nome_operacao
        /// and operacao filled, leaving the dates and user ids at their defaults.
        /// </summary>
        public Operacao LocalizarRegistro(params object[] Keys)
        {
            Operacao retorno = null;
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = sSqlPadrao + " WHERE operacao_id=@Id";

                    myCommand.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dr = myCommand.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            retorno = new Operacao();
                            dr.Read();
                            retorno.operacao_id = dr.GetInt32(0);
                            retorno.nome_operacao = dr.GetString(1);
                            retorno.operacao = dr.GetString(2);
                        }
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
        /// Deferred like any iterator: the query runs on the first MoveNext, and the reader holds
        /// the connection until enumeration ends. cWHERE is appended as given; "WHERE operacao_id =
        /// 3" works because the base query ends with a space. No CommandTimeout is set, so the
        /// SqlCommand default of 30 seconds applies.
        /// </summary>
        public IEnumerable<Operacao> TodosRegistros(string cWHERE)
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

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // The nullable audit columns map NULL dates to null and NULL user ids to
                        // 0, so 0 stands for no user. nome_operacao and operacao are read with
                        // GetString, which throws on NULL.
                        yield return new Operacao
                        {
                            operacao_id = dr.GetInt32(0),
                            nome_operacao = dr.GetString(1),
                            operacao = dr.GetString(2),
                            data_cadastro = dr.IsDBNull(3) ? (DateTime?)null : dr.GetDateTime(3),
                            data_ultima_alteracao = dr.IsDBNull(4) ? (DateTime?)null : dr.GetDateTime(4),
                            usuario_cadastro_id = dr.IsDBNull(5) ? 0 : dr.GetInt32(5),
                            usuario_alteracao_id = dr.IsDBNull(6) ? 0 : dr.GetInt32(6)
                            
                        };
                    }
                }
            }
        }
    }
}
