using System;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    // Data Access Object (DAO) e um padrao estrutural quem permite separar as camadas de persistencia de uma determinada informacao contida na aplicacao, ou seja, abstrai
    //! fonte de informacao que pode ser banco de dados, arquivos XML, arquivos texto ou webservices.

    public class SecaoMigracaoDAO
    {
        SqlConnection _connection;

        public SecaoMigracaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Always inserts the model's own secao_id, with IDENTITY_INSERT on only for this batch.
        /// SQL Server allows it on for just one table per session, so this fails if another table
        /// still has it on. The model is returned unchanged.
        /// </summary>
        public Secao InserirRegistro(Secao model, SqlTransaction Tran)
        {
            #region
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;

                    command.CommandText = " SET IDENTITY_INSERT [dbo].[secao] on "  +
                                          "INSERT INTO secao(secao_id , nome_secao , usuario_cadastro_id) " +
                                          " VALUES(@secao_id , @nome_secao, @usuario_cadastro_id) " +
                                          " SET IDENTITY_INSERT [dbo].[secao] off";

                    command.Parameters.Add("@secao_id", SqlDbType.Int).Value = model.secao_id;
                    command.Parameters.Add("@nome_secao", SqlDbType.NVarChar).Value = model.nome_secao;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // Assigned even when Tran is null, which means no transaction. It must match
                    // any transaction pending on the connection.
                    command.Transaction = Tran;
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
            #endregion
        }
    }
}
