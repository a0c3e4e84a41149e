/*
 * Reads and writes registro_0205 rows as POJOS.Registro0205 over a SqlConnection opened and owned
 * by the caller. It inserts a row and captures its generated id, deletes a row by that id, and
 * lazily streams rows filtered by caller-supplied SQL. The start and end dates are nullable in
 * both directions: a null is written as SQL NULL, and a NULL column is read back as null.
 */
using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class Registro0205DAO  
    {

        private SqlConnection _connection;

        private string sSqlPadrao = @"SELECT registro_0205_id
         ,produto_id
         ,cod_ant_item 
         ,desc_ant_item
         ,data_ini
        ,data_fim
    FROM registro_0205 (NOLOCK) ";
        public Registro0205DAO(SqlConnection connection)  
        {
            _connection = connection;
        }

        /// <summary>
        /// The INSERT and SCOPE_IDENTITY run in one batch, so the id written into registro0205_id
        /// is the one this insert produced. The same model instance is returned.
        /// </summary>
        public POJOS.Registro0205 InserirRegistro(POJOS.Registro0205 model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO registro_0205(produto_id,cod_ant_item,desc_ant_item, data_ini, data_fim)";
                    command.CommandText += " VALUES(@produto_id,@cod_ant_item,@desc_ant_item, @data_ini, @data_fim); ";
                    command.CommandText += " SET @id = SCOPE_IDENTITY()";
                    
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@cod_ant_item", SqlDbType.NVarChar).Value = model.cod_ant_item;
                    command.Parameters.Add("@desc_ant_item", SqlDbType.NVarChar).Value = model.desc_ant_item;
                    // Casting to object lets ?? choose between the nullable DateTime and
                    // DBNull.Value, so a missing date is stored as SQL NULL.
                    command.Parameters.Add("@data_ini", SqlDbType.DateTime).Value = (object)model.data_ini ?? DBNull.Value;
                    command.Parameters.Add("@data_fim", SqlDbType.DateTime).Value = (object)model.data_fim ?? DBNull.Value;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // This is optional. If the caller has begun a transaction on this connection,
                    // it must be passed here.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;                        
                    }
                    command.ExecuteNonQuery();
                    model.registro0205_id = Convert.ToInt32(command.Parameters["@id"].Value);

                    
                }
            }
            catch (Exception ex)
            {
                // The message is logged, and then the same exception is rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : BancoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Returns true only when a row with registro0205_id was removed. An unknown id returns
        /// false. No transaction is attached.
        /// </summary>
        public bool ExcluirRegistro(POJOS.Registro0205 model)
        {
            bool lExec = false;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM registro_0205 WHERE registro_0205_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.registro0205_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        lExec = true;
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return lExec;
        }

        /// <summary>
        /// Runs lazily and keeps its reader open while the caller iterates. cWHERE is appended
        /// verbatim and must include its own WHERE, and null behaves like "".
        /// </summary>
        public IEnumerable<POJOS.Registro0205> TodosRegistros(string cWHERE)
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
                        // A NULL text column becomes "", but a NULL date stays null, so callers
                        // can tell a missing date apart from a real one.
                        yield return new POJOS.Registro0205
                        {
                            registro0205_id = reader.GetInt32(0),
                            produto_id = reader.GetInt32(1),
                            cod_ant_item = (reader.IsDBNull(2)) ? "" : reader.GetString(2),
                            desc_ant_item = (reader.IsDBNull(3)) ? "" : reader.GetString(3),
                            data_ini = (reader.IsDBNull(4)) ? null : (DateTime?)reader.GetDateTime(4),
                            data_fim = (reader.IsDBNull(5)) ? null : (DateTime?)reader.GetDateTime(5)                            
                        };
                    }

                }
            }
        }

      
    }
}
