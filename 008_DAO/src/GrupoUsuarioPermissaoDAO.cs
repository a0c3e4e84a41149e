/*
 * Writes and looks up rows of grupo_usuario_permissao over a connection supplied by the caller.
 * InserirRegistro inserts one permission row for a user group and form, then reads the new
 * identity back into the model. LocalizarRegistro2 runs SQL built by the caller and maps only the
 * first column of the first row. On failure, both methods pass a message with the method name and
 * error text to MsgErroException.GeraMsgException and then rethrow, so callers still receive the
 * exception.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class GrupoUsuarioPermissaoDAO
    {
        #region Atributos
        /// <summary>
        /// The caller owns this connection. Every command is created from it, so it must be open
        /// before any method runs.
        /// </summary>
        private SqlConnection _connection;
        #endregion

        public GrupoUsuarioPermissaoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        public GrupoUsuarioPermissao InserirRegistro(GrupoUsuarioPermissao model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The batch runs the INSERT and then SET @id = SCOPE_IDENTITY(), so @id gets
                    // the identity generated by this insert in the same scope, not one from a
                    // trigger.
                    cmd.CommandText = "INSERT INTO grupo_usuario_permissao(grupo_usuario_id, nome_form, nome, menu, insere, atualiza, deleta, auditoria, consulta, relatorio, permitir) " +
                                      " VALUES(@grupo_usuario_id, @nome_form, @nome, @menu, @insere, @atualiza, @deleta, @auditoria, @consulta, @relatorio, @permitir); SET @id = SCOPE_IDENTITY()";
                    cmd.Parameters.Add("@grupo_usuario_id", SqlDbType.Int).Value = model.grupo_usuario_id;
                    cmd.Parameters.Add("@nome_form", SqlDbType.NVarChar).Value = model.nome_form;
                    // nome and menu may be null and are sent as SQL NULL. The other text columns
                    // are passed as they are.
                    cmd.Parameters.Add("@nome", SqlDbType.NVarChar).Value = (object)model.nome ?? DBNull.Value;
                    cmd.Parameters.Add("@menu", SqlDbType.NVarChar).Value = (object)model.menu ?? DBNull.Value;
                    cmd.Parameters.Add("@insere", SqlDbType.NVarChar).Value = model.insere;
                    cmd.Parameters.Add("@atualiza", SqlDbType.NVarChar).Value = model.atualiza;
                    cmd.Parameters.Add("@deleta", SqlDbType.NVarChar).Value = model.deleta;
                    cmd.Parameters.Add("@auditoria", SqlDbType.NVarChar).Value = model.auditoria;
                    cmd.Parameters.Add("@consulta", SqlDbType.NVarChar).Value = model.consulta;
                    cmd.Parameters.Add("@relatorio", SqlDbType.NVarChar).Value = model.relatorio;
                    cmd.Parameters.Add("@permitir", SqlDbType.NVarChar).Value = model.permitir;
                    // The output parameter is seeded with 0 through AddWithValue, which infers an
                    // int type from that value. After ExecuteNonQuery it holds the new id.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // With a null Tran the command runs outside any transaction. A transaction
                    // that is given must belong to _connection.
                    if (Tran != null) cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                    // The generated id is written into the same model instance that is returned,
                    // so the caller's object is updated as well.
                    model.grupo_usuario_permissao_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : GrupoUsuarioPermissaoDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>Executa a consulta (primeira coluna = grupo_usuario_permissao_id); null quando não há linha.</summary>
        public GrupoUsuarioPermissao LocalizarRegistro2(string cSQL)
        {
            GrupoUsuarioPermissao model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cSQL;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row is read, and column 0 must be a non-null int. Any
                        // other selected columns are ignored. Example: a query that returns 12 in
                        // its first column gives a model with only grupo_usuario_permissao_id = 12
                        // set.
                        if (reader.Read())
                            model = new GrupoUsuarioPermissao { grupo_usuario_permissao_id = reader.GetInt32(0) };
                    }
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : GrupoUsuarioPermissaoDAO.LocalizarRegistro2\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }
    }
}
