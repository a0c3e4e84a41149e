/*
 * Inserts a grupo row with a grupo_id chosen by the caller, turning IDENTITY_INSERT on and off
 * around a single INSERT in one batch. Only empresa_id, grupo_id, nome_grupo and
 * usuario_cadastro_id are written; the other columns take the table's defaults.
 */
using DB;
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO {
    public class GrupoMigracaoDAO {
        private SqlConnection _connection;

        public GrupoMigracaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public Grupo InserirRegistro(Grupo model, System.Data.SqlClient.SqlTransaction tran)
        {
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = " SET IDENTITY_INSERT [dbo].[grupo] on   INSERT INTO grupo(empresa_id ,  grupo_id , nome_grupo , usuario_cadastro_id )  VALUES(@empresa_id, @grupo_id ,  @nome_grupo, @usuario_cadastro_id) SET IDENTITY_INSERT [dbo].[grupo] off";

                    Command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = model.empresa_id;
                    Command.Parameters.Add("@grupo_id", SqlDbType.NVarChar).Value = model.grupo_id;
                    Command.Parameters.Add("@nome_grupo", SqlDbType.NVarChar).Value = model.nome_grupo;
                    Command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // Tran may be null only when no local transaction is pending on the
                    // connection. The model is returned unchanged.
                    Command.Transaction = tran;

                    Command.ExecuteNonQuery();
                }
            }
            catch (Exception er)
            {
                throw er;
            }

            return model;
        }
    }
}
