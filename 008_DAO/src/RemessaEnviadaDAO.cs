/*
 * Implements IDao<RemessaEnviada> with one operation that reaches the database: InserirRegistro
 * adds a remessa_enviada row and returns the model with remessa_enviada_id filled from
 * SCOPE_IDENTITY. The other members touch no table and return fixed values (false, null or an
 * empty sequence). Dispose does nothing, so the caller keeps ownership of the connection.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DAO
{
    public class RemessaEnviadaDAO : IDao<RemessaEnviada>, IDisposable
    {
        private SqlConnection _connection;

        public RemessaEnviadaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Can join a caller's transaction. A null Tran runs the insert on the bare connection,
        /// which SqlClient rejects if that connection has a pending transaction.
        /// </summary>
        public RemessaEnviada InserirRegistro(RemessaEnviada model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    // The semicolon puts the INSERT and the SET in one batch, so SCOPE_IDENTITY
                    // sees the identity from this insert.
                    comando.CommandText = "INSERT INTO remessa_enviada(numero_remessa,usuario_cadastro_id, empresa_id )  VALUES(@numero_remessa,@usuario_cadastro_id, @empresa_id); SET @id = SCOPE_IDENTITY()";
                    comando.Parameters.Add("@numero_remessa", System.Data.SqlDbType.Int).Value = model.numero_remessa;
                    comando.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    comando.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    comando.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }
                    comando.ExecuteNonQuery();
                    model.remessa_enviada_id = Convert.ToInt32(comando.Parameters["@id"].Value);
                }

            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : BancoDAO.InsereRegistro\n Erro :" + erro.Message);
                throw erro;
            }
            return model;
        }
        public void AtualizarRegistro(RemessaEnviada model)
        {

        }

        public void Dispose()
        {
        }

        public bool ExcluirRegistro(RemessaEnviada model)
        {
            return false;
        }

        public RemessaEnviada LocalizarRegistro(params object[] Keys)
        {
            return null;
        }

        /// <summary>
        /// Callers that use the interface cannot pass a transaction, so they reach the same insert
        /// with Tran set to null.
        /// </summary>
        RemessaEnviada IDao<RemessaEnviada>.InserirRegistro(RemessaEnviada model)
        {
            return InserirRegistro(model, null);
        }

        /// <summary>
        /// Through the interface, cWHERE is ignored and the result is always an empty sequence.
        /// </summary>
        IEnumerable<RemessaEnviada> IDao<RemessaEnviada>.TodosRegistros(string cWHERE)
        {
            return Enumerable.Empty<RemessaEnviada>();
        }
    }
}
