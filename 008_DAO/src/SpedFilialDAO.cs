/*
 * Maps the sped_filial table (registro, linha, cnpj) to SpedFilial objects over a SqlConnection
 * that the caller owns and has opened. InserirRegistro and ExcluirTodosRegistros take an optional
 * SqlTransaction, so a caller can delete all rows for a cnpj and insert new ones as one unit. The
 * other methods set no transaction on their commands. Readers take columns by position from
 * sSqlPadrao and use GetString without NULL checks, so a NULL text column raises an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class SpedFilialDAO
    {
        SqlConnection _connection;
        /// <summary>
        /// The column order (id, registro, linha, cnpj) matches reader positions 0 to 3, and the
        /// trailing space lets a WHERE clause follow directly.
        /// </summary>
        private string sSqlPadrao = "SELECT sped_filial_id ,         registro  ,        linha ,         cnpj     FROM sped_filial (NOLOCK) ";
        public SpedFilialDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Returns the model with sped_filial_id set to the new identity. When Tran is given, it
        /// must belong to _connection.
        /// </summary>
        public SpedFilial InserirRegistro(SpedFilial model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = "INSERT INTO sped_filial(registro,linha,cnpj )  VALUES(@registro,@linha,@cnpj); SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@registro", System.Data.SqlDbType.NVarChar).Value = model.registro;
                    command.Parameters.Add("@linha", System.Data.SqlDbType.NVarChar).Value = model.linha;
                    command.Parameters.Add("@cnpj", System.Data.SqlDbType.NVarChar).Value = model.cnpj;

                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    // The transaction has to be attached before ExecuteNonQuery so the insert
                    // joins it; when Tran is null, the command runs on its own.
                    if (Tran != null) command.Transaction = Tran;
                    command.ExecuteNonQuery();
                    model.sped_filial_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : SpedFilialDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Overwrites all three columns of the row identified by sped_filial_id. The affected-row
        /// count is ignored, so an id that matches nothing completes without error.
        /// </summary>
        public void AtualizarRegistro(SpedFilial model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    
                    command.CommandText = " UPDATE sped_filial " +
                        "      SET registro = @registro, " +
                        "           linha = @linha,  " +
                        "          cnpj=@cnpj " +
                        "   WHERE sped_filial_id = @sped_filial_id";
                    command.Parameters.Add("@registro", System.Data.SqlDbType.NVarChar).Value = model.registro;
                    command.Parameters.Add("@linha", System.Data.SqlDbType.NVarChar).Value = model.linha;
                    command.Parameters.Add("@cnpj", System.Data.SqlDbType.NVarChar).Value = model.cnpj;
                    command.Parameters.Add("@sped_filial_id", System.Data.SqlDbType.Int).Value = model.sped_filial_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : SpedFilialDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Returns true only when a row with that sped_filial_id was deleted.
        /// </summary>
        public bool ExcluirRegistro(SpedFilial model)
        {
            bool ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = "DELETE FROM sped_filial WHERE sped_filial_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.sped_filial_id;
                    
                    if (command.ExecuteNonQuery() > 0) ret = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }


        /// <summary>
        /// Deletes every row for the given cnpj and returns true if at least one was removed. A
        /// null Cnpj is sent as "", so it matches only rows whose cnpj is empty, never NULL ones.
        /// </summary>
        public bool ExcluirTodosRegistros(string Cnpj, SqlTransaction Tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    string Sql = "DELETE FROM sped_filial WHERE cnpj =  @cnpj";
                    command.CommandText = Sql;
                    command.Parameters.Add("@cnpj", SqlDbType.NVarChar).Value = Cnpj ?? "";
                    if (Tran != null) command.Transaction = Tran;
                    if (command.ExecuteNonQuery() > 0) ret = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Keys[0] is the integer id. Returns null when no row matches, and throws if registro,
        /// linha or cnpj is NULL, because GetString does not accept DBNull.
        /// </summary>
        public SpedFilial LocalizarRegistro(params object[] Keys)
        {

            SpedFilial model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = sSqlPadrao + " WHERE sped_filial_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //verifica se existe dados
                        if (reader.HasRows)
                        {
                            model = new SpedFilial();

                            reader.Read();
                            model.sped_filial_id = reader.GetInt32(0);
                            model.registro = reader.GetString(1);
                            model.linha = reader.GetString(2);
                            model.cnpj = reader.GetString(3);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return model;
        }
        /// <summary>
        /// Runs lazily and yields rows in ascending sped_filial_id order. cWHERE is placed between
        /// the base query and ORDER BY, so it may hold only a WHERE clause, including its keyword.
        /// A null cWHERE goes to the else branch and concatenates as empty.
        /// </summary>
        public IEnumerable<SpedFilial> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao + "  order by sped_filial_id ";
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE + "  order by sped_filial_id ";
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SpedFilial model = new SpedFilial();

                        model.sped_filial_id = reader.GetInt32(0);
                        model.registro = reader.GetString(1);
                        model.linha = reader.GetString(2);
                        model.cnpj = reader.GetString(3);

                        yield return model;
                    }
                }
            }
        }
    }
}
