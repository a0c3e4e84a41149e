using System;
using System.Collections.Generic;
using System.Text;
using POJOS;
using System.Data.SqlClient;
using System.Data;
using DB;

namespace DAO
{
   public class CfopDevolucaoDAO
    {
        /// <summary>
        /// Shared by every command this class creates; the class never opens, closes or disposes
        /// it.
        /// </summary>
        SqlConnection _connection;
        /// <summary>
        /// Base SELECT whose column order fixes the reader indexes used below: 0 id, 1
        /// cfop_entrada, 2 cfop_saida, 3 data_cadastro, 4 data_ultima_alteracao, 5
        /// usuario_cadastro_id, 6 usuario_alteracao_id. It ends in a space so a clause can be
        /// appended directly.
        /// </summary>
        string sSqlPadrao = " SELECT cfop_devolucao_id, cfop_entrada, cfop_saida, "+
         " data_cadastro,          data_ultima_alteracao, usuario_cadastro_id, usuario_alteracao_id "+
         " FROM cfop_devolucao ";
        public CfopDevolucaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        #region métodos gerados
        /// <summary>
        /// Inserts only cfop_entrada, cfop_saida and usuario_cadastro_id; other columns get
        /// whatever the table supplies. The new identity is written back into
        /// model.cfop_devolucao_id, and the same instance is returned.
        /// </summary>
        public CfopDevolucao InserirRegistro(CfopDevolucao model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY in the same batch returns the identity generated by this
                    // INSERT, not one from another scope, and hands it out through @id.
                    command.CommandText = "INSERT INTO cfop_devolucao(cfop_entrada, cfop_saida "+
                    ",   usuario_cadastro_id ) "+
                     " VALUES(  @cfop_entrada, @cfop_saida , @usuario_cadastro_id) "+
                     " SET @id = SCOPE_IDENTITY()";

                   
                    command.Parameters.Add("@cfop_entrada", SqlDbType.NVarChar).Value = model.cfop_entrada;
                    command.Parameters.Add("@cfop_saida", SqlDbType.NVarChar).Value = model.cfop_saida;
                  
                  
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 makes @id an integer parameter. Its Direction must be
                    // Output for the value set by the batch to be readable after execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();


                    // Read only after ExecuteNonQuery, when the output value has been filled.
                    model.cfop_devolucao_id = Convert.ToInt32(command.Parameters["@id"].Value);


                }
            }
            catch (Exception ex)
            {
                // Logs the message through MsgErroException before rethrowing, so the caller still
                // receives the exception.
                MsgErroException.GeraMsgException("Metodo : CfopDevolucaoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }


        /// <summary>
        /// Overwrites both codes and the alteration fields of the row whose id is
        /// model.cfop_devolucao_id. The caller sets data_ultima_alteracao and usuario_alteracao_id,
        /// as nothing here fills them. An id with no row changes nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(CfopDevolucao model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE cfop_devolucao "+
                                       "  SET cfop_entrada = @cfop_entrada, "+
                              "     cfop_saida = @cfop_saida, "+
                              "     data_ultima_alteracao=@DataUltimaAlteracao, "+
                              "     usuario_alteracao_id=@UsuarioAlteracaoId "+
                              "   WHERE cfop_devolucao_id = @cfop_devolucao_id";
                   
                    command.Parameters.Add("@cfop_entrada", SqlDbType.NVarChar).Value = model.cfop_entrada;
                    command.Parameters.Add("@cfop_saida", SqlDbType.NVarChar).Value = model.cfop_saida;


                    command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@cfop_devolucao_id", SqlDbType.Int).Value = model.cfop_devolucao_id;
                    
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : AtualizarRegistro.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns true when the DELETE removed at least one row and false when no row had the
        /// given id.
        /// </summary>
        public bool ExcluirRegistro(CfopDevolucao model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM cfop_devolucao"+
                           " WHERE cfop_devolucao_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.cfop_devolucao_id;
                    if (command.ExecuteNonQuery() > 0)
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

        /// <summary>
        /// Maps a CFOP from one side of a return pair to the other. With Tipo "E" it searches
        /// cfop_entrada and returns column 2 (cfop_saida). With Tipo "S" it searches cfop_saida and
        /// returns column 1 (cfop_entrada). For example, if a row holds entrada A and saida B,
        /// retornaCfop(A, "E") gives B. Returns an empty string when no row matches.
        /// </summary>
        public string retornaCfop(string CFOP, string Tipo)
        {
            string retorno = "";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    if (Tipo == "E")
                    {
                        command.CommandText = sSqlPadrao + " WHERE cfop_entrada = @CFOP ";
                    }
                    if (Tipo == "S")
                    {
                        command.CommandText = sSqlPadrao + " WHERE cfop_saida = @CFOP ";
                    }
                    command.Parameters.Add("@CFOP", SqlDbType.NVarChar).Value = CFOP;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        // Each row overwrites retorno, so with several matches the last row read
                        // wins, and the query does not fix the row order.
                        while (dr.Read())
                        {
                            if (Tipo == "S")
                            {
                                retorno = dr.GetString(1);
                            }
                            if (Tipo == "E")
                            {
                                retorno = dr.GetString(2);
                            }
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
        /// Looks up by Keys[0] as the integer id; further keys are ignored. Returns null when no
        /// row exists, otherwise a model built from the first row.
        /// </summary>
        public CfopDevolucao LocalizarRegistro(params object[] Keys)
        {
            CfopDevolucao model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +  
                                         " WHERE cfop_devolucao_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new CfopDevolucao();
                            // HasRows only reports that rows exist; Read must still be called to
                            // move onto the first row before the Get calls.
                            dr.Read();
                            model.cfop_devolucao_id = dr.GetInt32(0);
                            model.cfop_entrada = dr.GetString(1);
                            model.cfop_saida = dr.GetString(2);
                            // Dates stay null when the column is NULL, while NULL user ids become
                            // 0.
                            model.data_cadastro = !dr.IsDBNull(3) ? dr.GetDateTime(3) : (DateTime?)null;
                            model.data_ultima_alteracao= !dr.IsDBNull(4) ? dr.GetDateTime(4) : (DateTime?)null;
                            model.usuario_cadastro_id = !dr.IsDBNull(5) ? dr.GetInt32(5) : 0;
                            model.usuario_alteracao_id = !dr.IsDBNull(6) ? dr.GetInt32(6) : 0;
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
        /// Runs the given SQL text as is and returns all its rows in a new DataTable. Fill opens
        /// the connection itself if it is closed and restores that state afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter adap = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    adap.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }


        /// <summary>
        /// Lazy iterator: the command does not run until the caller starts enumerating, and the
        /// reader stays open on the shared connection until enumeration ends or is disposed. cWHERE
        /// is appended verbatim after the base SELECT, so it must carry its own WHERE keyword. An
        /// empty string returns every row, and null also yields the bare query, since concatenating
        /// null adds nothing.
        /// </summary>
        public IEnumerable<CfopDevolucao> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else {
                    command.CommandText = sSqlPadrao + cWHERE ;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CfopDevolucao
                        {
                           cfop_devolucao_id = reader.GetInt32(0),
                           cfop_entrada = reader.GetString(1),
                           cfop_saida = reader.GetString(2),
                           data_cadastro = !reader.IsDBNull(3) ? reader.GetDateTime(3) : (DateTime?)null,
                           data_ultima_alteracao = !reader.IsDBNull(4) ? reader.GetDateTime(4) : (DateTime?)null,
                           usuario_cadastro_id = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0,
                           usuario_alteracao_id= !reader.IsDBNull(6) ? reader.GetInt32(6) : 0,
                    
                       };
                    }
                }
            }
        }

        #endregion
    }
}
