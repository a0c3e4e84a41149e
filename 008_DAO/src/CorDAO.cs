/*
 * Reads and writes rows of the cor table through a caller-supplied SqlConnection that the class
 * never opens or closes. The insert fills typed parameters, can join a SqlTransaction and copies
 * the generated key back into the model. Update and delete take no transaction argument. Lookups
 * and listings share one base SELECT, so column ordinals 0 to 6 must stay in step with it. The
 * single-record lookup maps only the id, name and reference, while the listing also maps the audit
 * columns.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class CorDAO 
    {
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT cor_id, " +
            "nome_cor, " +
            "ref_cor, " +
            "data_cadastro,      " +
            "data_ultima_alteracao,  " +
            "usuario_cadastro_id, " +
            "usuario_alteracao_id " +
            " FROM cor";
        public CorDAO(SqlConnection connection)
        {
            _connection = connection;
            
        }

        public Cor InserirRegistro(Cor model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO cor(nome_cor, ref_cor , usuario_cadastro_id" +
                        " )" +
                        " VALUES(" +
                        " @nome_cor, @ref_cor ," +
                        "  @usuario_cadastro_id) SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nome_cor", SqlDbType.NVarChar).Value = model.nome_cor;
                    command.Parameters.Add("@ref_cor", SqlDbType.NVarChar).Value = model.ref_cor;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // Needed when a local transaction is pending on the connection, since
                    // SqlClient will not execute an unenlisted command then.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                    // The output value exists only after ExecuteNonQuery completes.
                    model.cor_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CorDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Updates the name, the reference and the last-change audit of the row with the model's
        /// cor_id, leaving data_cadastro and usuario_cadastro_id untouched. It has no transaction
        /// parameter, so it must run when no local transaction is pending on the connection. An
        /// unknown id updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(Cor model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE cor  " +
                        "    SET nome_cor = @nome_cor, "+
                        "          ref_cor = @ref_cor ,"+
                        "          data_ultima_alteracao=@data_ultima_alteracao,"+
                        "          usuario_alteracao_id=@usuario_alteracao_id "+
                        "   WHERE cor_id = @cor_id";
                    command.Parameters.Add("@nome_cor", SqlDbType.NVarChar).Value = model.nome_cor;
                    command.Parameters.Add("@ref_cor", SqlDbType.NVarChar).Value = model.ref_cor;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@cor_id", SqlDbType.Int).Value = model.cor_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CorDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Deletes the single row with the model's cor_id. Returns true if a row was removed and
        /// false otherwise; any database error propagates to the caller.
        /// </summary>
        public bool ExcluirRegistro(Cor model)
        {
            bool Retorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cor " +
                        " WHERE cor_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.cor_id;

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

     

      

        public List<Cor> ListaTodosRegistros(Cor model)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Uses only Keys[0] as cor_id and returns null when nothing matches. Only the first three
        /// columns are mapped, so data_cadastro and the user ids keep the model's defaults.
        /// nome_cor and ref_cor are read without a NULL check, so a NULL in either throws.
        /// </summary>
        public Cor LocalizarRegistro(params object[] Keys)
        {
            Cor model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE cor_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Cor();
                            // Read moves onto the first row; HasRows alone does not.
                            reader.Read();
                            model.cor_id = reader.GetInt32(0);
                            model.nome_cor = reader.GetString(1);
                            model.ref_cor = reader.GetString(2);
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

        /// <summary>
        /// Executes the given text unchanged, with no parameters, and loads all result rows into a
        /// new DataTable. Fill opens and closes the connection itself only when it was closed.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand _cmd = _connection.CreateCommand())
            {
                _cmd.CommandType = CommandType.Text;
                _cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(_cmd);

                    DataTable Dt = new DataTable();
                    adapter.Fill(Dt);
                    return Dt;

                }
                catch (Exception ex)
                {
                    throw ex;
                }


            }

        }

        /// <summary>
        /// As an iterator, the query runs when enumeration starts, and the reader holds the
        /// connection until enumeration ends or the enumerator is disposed. cWHERE is appended as
        /// is; for example, " WHERE nome_cor = 'Azul'" yields "... FROM cor WHERE nome_cor =
        /// 'Azul'". A null cWHERE gives the unfiltered query.
        /// </summary>
        public IEnumerable<Cor> TodosRegistros(String cWHERE)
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
                        var model = new Cor
                        {
                            cor_id = reader.GetInt32(0),
                            nome_cor = reader.GetString(1),
                            ref_cor = reader.GetString(2),
                            data_cadastro = (reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3)),
                            data_ultima_alteracao = (reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4)),
                            usuario_cadastro_id = (!reader.IsDBNull(5) ? reader.GetInt32(5) : 0),
                            usuario_alteracao_id = (!reader.IsDBNull(6) ? reader.GetInt32(6) : 0),                            
                               
                        };
                        yield return model;
                    };

                   
                }
            }
        }
    }
}
