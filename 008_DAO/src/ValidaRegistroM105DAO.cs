/*
 * Maintains the valida_registro_M105 table, whose rows tie a tipo_credito_pis_cofins and a
 * natureza_base_calculo_pis_cofins to a cfop, over a SqlConnection supplied by the caller. Each
 * method creates its own SqlCommand on that connection, which must be open and which this class
 * never closes; Dispose does nothing. Before saving, callers can ask ValidarDuplicidade whether
 * another row already holds the same three values, then call InserirRegistro or one of the two
 * updates. Reads go through sSqlPadrao and map columns by ordinal, and LocalizarRegistroCfop can
 * run inside a caller's transaction.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    /// <summary>
    /// Has the same method shapes as the IDao classes but is not declared against that interface or
    /// IDisposable, so it cannot be passed where either is expected.
    /// </summary>
    public class ValidaRegistroM105DAO
    {
        private SqlConnection _connection;
        public ValidaRegistroM105DAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Verbatim SELECT with id, tipo_credito_pis_cofins, natureza_base_calculo_pis_cofins and
        /// cfop at ordinals 0 to 3; NOLOCK reads without shared locks. It ends right after (NOLOCK)
        /// with no trailing space, so anything appended must begin with a space.
        /// </summary>
        private string sSqlPadrao = @"SELECT valida_registro_M105_id,
                     tipo_credito_pis_cofins,
                     natureza_base_calculo_pis_cofins,
                     cfop
                     FROM valida_registro_M105 (NOLOCK)";


        public ValidaRegistroM105 InserirRegistro(ValidaRegistroM105 model)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Records usuario_cadastro_id along with the three business columns; the SET
                    // after the semicolon copies SCOPE_IDENTITY, the identity from this insert's
                    // scope, into @id.
                    command.CommandText = "INSERT INTO valida_registro_M105(tipo_credito_pis_cofins, natureza_base_calculo_pis_cofins , cfop , usuario_cadastro_id) " +
                        @"VALUES(  
                                   @tipo_credito_pis_cofins,
                                   @natureza_base_calculo_pis_cofins,   
                                   @cfop,
                                   @usuario_cadastro_id);
                        SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@tipo_credito_pis_cofins", SqlDbType.NVarChar).Value = model.tipo_credito_pis_cofins;
                    command.Parameters.Add("@natureza_base_calculo_pis_cofins", SqlDbType.NVarChar).Value = model.natureza_base_calculo_pis_cofins;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // Output parameter typed Int by the 0 given to AddWithValue; its value is read
                    // back once ExecuteNonQuery returns.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    // The new key is stored on the passed model, which is also the return value.
                    model.valida_registro_M105_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Hands the method name and error text to MsgErroException.GeraMsgException before
                // rethrowing.
                MsgErroException.GeraMsgException("Metodo : ValidaRegistroM105DAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;

        }

        /// <summary>
        /// Updates one row by valida_registro_M105_id, rewriting all three business columns plus
        /// data_ultima_alteracao and usuario_alteracao_id, all taken from the model as given.
        /// </summary>
        public void AtualizarRegistro(ValidaRegistroM105 model)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE valida_registro_M105
                                      SET tipo_credito_pis_cofins = @tipo_credito_pis_cofins,
                                          natureza_base_calculo_pis_cofins = @natureza_base_calculo_pis_cofins ,
                                          cfop = @cfop ,
                                          data_ultima_alteracao=@data_ultima_alteracao,
                                          usuario_alteracao_id=@usuario_alteracao_id
                                    WHERE valida_registro_M105_id = @valida_registro_M105_id";
                    command.Parameters.Add("@tipo_credito_pis_cofins", SqlDbType.NVarChar).Value = model.tipo_credito_pis_cofins;
                    command.Parameters.Add("@natureza_base_calculo_pis_cofins", SqlDbType.NVarChar).Value = model.natureza_base_calculo_pis_cofins;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    command.Parameters.Add("@valida_registro_M105_id", SqlDbType.Int).Value = model.valida_registro_M105_id;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ValidaRegistroM105DAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Updates by cfop instead of by id: every row whose cfop equals model.cfop receives the
        /// same tipo_credito_pis_cofins, natureza_base_calculo_pis_cofins and audit values, and
        /// cfop is set to the value it already has. No matching row changes nothing and raises no
        /// error.
        /// </summary>
        public void AtualizarRegistroM105(ValidaRegistroM105 model)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE valida_registro_M105
                                      SET tipo_credito_pis_cofins = @tipo_credito_pis_cofins,
                                          natureza_base_calculo_pis_cofins = @natureza_base_calculo_pis_cofins ,
                                          cfop = @cfop ,
                                          data_ultima_alteracao=@data_ultima_alteracao,
                                          usuario_alteracao_id=@usuario_alteracao_id
                                    WHERE cfop = @cfop";
                    command.Parameters.Add("@tipo_credito_pis_cofins", SqlDbType.NVarChar).Value = model.tipo_credito_pis_cofins;
                    command.Parameters.Add("@natureza_base_calculo_pis_cofins", SqlDbType.NVarChar).Value = model.natureza_base_calculo_pis_cofins;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ValidaRegistroM105DAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns true when a different row already holds the same three values, meaning saving
        /// the model would duplicate it. Example: the query finds a row with id 9 while the model's
        /// id is 7, so it returns true; if the row found has id 7 it is the model itself and the
        /// result is false; no matching row also gives false.
        /// </summary>
        public bool ValidarDuplicidade(ValidaRegistroM105 model)
        {
            string cSql = @" SELECT valida_registro_M105_id FROM valida_registro_M105 " +
                         @" WHERE tipo_credito_pis_cofins = @tipo_credito_pis_cofins " +
                         @" AND natureza_base_calculo_pis_cofins = @natureza_base_calculo_pis_cofins " +
                         @" AND cfop = @cfop ";
            

            bool retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;
                    command.Parameters.Add("@tipo_credito_pis_cofins", SqlDbType.NVarChar).Value = model.tipo_credito_pis_cofins;
                    command.Parameters.Add("@natureza_base_calculo_pis_cofins", SqlDbType.NVarChar).Value = model.natureza_base_calculo_pis_cofins;
                    command.Parameters.Add("@CFOP", SqlDbType.NVarChar).Value = model.cfop;
                   
                    using (SqlDataReader READER = command.ExecuteReader())
                    {
                        if (READER.HasRows)
                        {
                            // Only the first row read is compared, because both branches return
                            // inside the loop; with several matches the outcome depends on which
                            // row the server returns first, as the query has no ORDER BY.
                            while (READER.Read())
                            {
                                // Ids are compared as strings, e.g. "7" against "7", so the column
                                // value and the model's id must format the same way to count as
                                // the same record.
                                if (READER["valida_registro_M105_id"].ToString() == model.valida_registro_M105_id.ToString())
                                {
                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            return false;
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
        /// Does nothing; the connection stays with the caller.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes the single row with the model's id; true when a row was removed, false when that
        /// id did not exist.
        /// </summary>
        public bool ExcluirRegistro(ValidaRegistroM105 model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM valida_registro_M105 " +
                                          " WHERE valida_registro_M105_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.valida_registro_M105_id;

                    int cod = command.ExecuteNonQuery();
                    if (cod > 0)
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
        /// Keys[0] is bound as an Int parameter, so it must be convertible to int, and an empty
        /// Keys throws. Returns null when nothing matches, else the first row.
        /// </summary>
        public ValidaRegistroM105 LocalizarRegistro(params object[] Keys)
        {
            ValidaRegistroM105 obj = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE valida_registro_M105_id=@valida_registro_M105_id";
                    command.Parameters.Add("@valida_registro_M105_id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader READER = command.ExecuteReader())
                    {
                        if (READER.HasRows)
                        {
                            obj = new ValidaRegistroM105();
                            READER.Read();
                            // GetInt32 and GetString need the column types to match and the values
                            // to be non-NULL, otherwise the read throws.
                            obj.valida_registro_M105_id = READER.GetInt32(0);
                            obj.tipo_credito_pis_cofins = READER.GetString(1);
                            obj.natureza_base_calculo_pis_cofins = READER.GetString(2);
                            obj.cfop = READER.GetString(3);
                        }
                    }

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return obj;
        }

        /// <summary>
        /// Finds a row for a CFOP, returning null when there is none; with several rows for that
        /// cfop, it returns whichever one the server yields first.
        /// </summary>
        public ValidaRegistroM105 LocalizarRegistroCfop(string CFOP, SqlTransaction Tran)
        {
            ValidaRegistroM105 obj = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE cfop=@cfop";
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = CFOP;
                    // Setting Transaction lets the lookup run on a connection with a pending local
                    // transaction, where SqlCommand would otherwise throw; pass null outside one.
                    if (Tran != null) command.Transaction = Tran;
                    using (SqlDataReader READER = command.ExecuteReader())
                    {
                        if (READER.HasRows)
                        {
                            obj = new ValidaRegistroM105();
                            READER.Read();
                            obj.valida_registro_M105_id = READER.GetInt32(0);
                            obj.tipo_credito_pis_cofins = READER.GetString(1);
                            obj.natureza_base_calculo_pis_cofins = READER.GetString(2);
                            obj.cfop = READER.GetString(3);
                        }
                    }

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return obj;
        }


        /// <summary>
        /// Lazily yields one ValidaRegistroM105 per row. The command executes on the first
        /// MoveNext, and the reader keeps the shared connection busy until enumeration ends or is
        /// disposed.
        /// </summary>
        public IEnumerable<ValidaRegistroM105> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // cWHERE is appended as-is and no parameters are added, so it must carry its own
                // leading space and any values as literals; an empty string, or null, which
                // concatenates to nothing, returns every row.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ValidaRegistroM105()
                        {
                            valida_registro_M105_id = reader.GetInt32(0),
                            tipo_credito_pis_cofins = reader.GetString(1),
                            natureza_base_calculo_pis_cofins = reader.GetString(2),
                            cfop = reader.GetString(3)

                        };
                    }
                }
            }
        }
    }
}
