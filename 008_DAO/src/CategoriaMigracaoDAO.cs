/*
 * Inserts categories under ids chosen by the caller instead of generated ones, inside a
 * transaction the caller owns. The single method switches IDENTITY_INSERT on, inserts the explicit
 * id with the subgroup, name and creating user, and switches it off again in the same batch. It
 * then returns the model unchanged.
 */
using System;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class CategoriaMigracaoDAO
    {
        private SqlConnection _connection;
        public CategoriaMigracaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Tran must be the pending transaction on _connection, if there is one, because SqlClient
        /// rejects a command on such a connection unless the command is enlisted in it.
        /// IDENTITY_INSERT is set per session, and only one table per session can have it on at a
        /// time. The closing "off" leaves the session free to do the same for other tables. A
        /// categoria_id that already exists makes the INSERT fail.
        /// </summary>
        public POJOS.Categoria InserirRegistro(POJOS.Categoria model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " SET IDENTITY_INSERT [dbo].[categoria] on " +
                            "INSERT INTO categoria" +
                        "(categoria_id , " +
                        "subgrupo_id ," +
                        "nome_categoria , " +
                        "usuario_cadastro_id " +
                        ") " +
                        " " +
                        "VALUES(" +
                        "@categoria_id , " +
                        "@subgrupo_id, " +
                        " @nome_categoria, " +
                        "@usuario_cadastro_id" +
                        ") SET IDENTITY_INSERT [dbo].[categoria] off";

                    command.Parameters.Add("@categoria_id", System.Data.SqlDbType.Int).Value = model.IdCategoria;
                    command.Parameters.Add("@subgrupo_id", System.Data.SqlDbType.Int).Value = model.IdSubGrupo;
                    command.Parameters.Add("@nome_categoria", System.Data.SqlDbType.NVarChar).Value = model.NomeCategoria;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.IdUsuarioCadastro;
                    command.Transaction = Tran;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }
    }
}
