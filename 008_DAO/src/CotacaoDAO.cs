/*
 * Stores and fetches cotacao header rows through a caller-supplied SqlConnection, implementing
 * IDao<Cotacao>. The transactional insert writes the creating user and company, then copies the
 * identity generated by SCOPE_IDENTITY back into the model it returns. Lookup by key reads the id,
 * creating user and creation date from a NOLOCK select. Delete removes one row by cotacao_id.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class CotacaoDAO : IDao<Cotacao>, IDisposable
    {
        private SqlConnection _connection;
        /// <summary>
        /// NOLOCK lets these reads see uncommitted rows without waiting on locks. Ordinals 0 to 2
        /// in LocalizarRegistro follow this column order.
        /// </summary>
        private string sSqlPadrao = "SELECT cotacao_id, usuario_cadastro_id, data_cadastro      FROM cotacao (NOLOCK)";
        public CotacaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Sends only usuario_cadastro_id and empresa_id. The returned object is the same model,
        /// with cotacao_id set.
        /// </summary>
        public Cotacao InserirRegistro(Cotacao model, SqlTransaction tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO cotacao" +
                        "(usuario_cadastro_id, empresa_id)" +
                        " VALUES(" +
                        "  @usuario_cadastro_id, @empresa_id  ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // Enlisting is required when the connection has a pending local transaction;
                    // when tran is null, the command runs on its own.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }
                    command.ExecuteNonQuery();
                    // @id holds the SCOPE_IDENTITY value once ExecuteNonQuery returns.
                    model.cotacao_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ANPDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        public void AtualizarRegistro(Cotacao model)
        {
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Returns true when a row with the model's cotacao_id was deleted and false when none
        /// matched. It runs without a transaction.
        /// </summary>
        public bool ExcluirRegistro(Cotacao model)
        {
            bool Retorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cotacao" +
                        " WHERE cotacao_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.cotacao_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

      

        /// <summary>
        /// Uses only Keys[0], as cotacao_id; an empty array throws IndexOutOfRangeException, and no
        /// match returns null. empresa_id is not selected, so it stays at its default on the
        /// returned model.
        /// </summary>
        public Cotacao LocalizarRegistro(params object[] Keys)
        {
            Cotacao model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE cotacao_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows == true)
                        {
                            model = new Cotacao();
                            dr.Read();
                            model.cotacao_id = dr.GetInt32(0);
                            model.usuario_cadastro_id = (!dr.IsDBNull(1) ? dr.GetInt32(1) : 0);
                            model.data_cadastro = (dr.IsDBNull(2) ? (DateTime?)null : dr.GetDateTime(2));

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

        public List<Cotacao> ListaTodosRegistros(Cotacao model)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Cotacao> TodosRegistros(string cWHERE)
        {
            throw new NotImplementedException();
        }

        public Cotacao InserirRegistro(Cotacao model)
        {
            throw new NotImplementedException();
        }
    }
}
