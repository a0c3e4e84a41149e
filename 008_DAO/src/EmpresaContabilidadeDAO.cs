using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class EmpresaContabilidadeDAO 
    {
        /// <summary>
        /// Shared by every method: each command is created from this connection and runs in
        /// whatever state the connection is in, and this class never disposes it.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Base SELECT with no WHERE; the trailing space lets callers append a clause directly. The
        /// INNER JOIN drops any row whose codibge_empresa_contabilidade has no matching cod_cidade,
        /// so reads and counts only see rows with a known city. The column order here is the
        /// ordinal order read below: 0 is the row id, 1 is empresa_id, 15 is estado and 16 is
        /// nome_cidade. NOLOCK lets the read proceed without waiting for locks, which means it can
        /// see uncommitted rows.
        /// </summary>
        private string sSqlPadrao = " SELECT EC.empresa_contabilidade_id " +
                                    " , EC.empresa_id " +
                                    " , EC.nome_contador " +
                                    " , EC.cnpj_empresa_contabilidade " +
                                    " , EC.cpf_empresa_contabilidade " +
                                    " , EC.crc_empresa_contabilidade " +
                                    " , EC.logradouro_empresa_contabilidade " +
                                    " , EC.numero_empresa_contabilidade " +
                                    " , EC.complemento_empresa_contabilidade " +
                                    " , EC.referencia_empresa_contabilidade " +
                                    " , EC.bairro_empresa_contabilidade " +
                                    " , EC.cep_empresa_contabilidade " +
                                    " , EC.codibge_empresa_contabilidade " +
                                    " , EC.email_empresa_contabilidade " +
                                    " , EC.telefone_empresa_contabilidade " +
                                    ",	c.estado" +
                                    ",  c.nome_cidade" +
                                    " FROM empresa_contabilidade EC(NOLOCK)  " +                                                                 
                                    "  INNER JOIN cidade C ON (C.cod_cidade = EC.codibge_empresa_contabilidade)" +
                                    " ";
        /// <summary>
        /// Stores the connection as given, with no check for null or open state, so a bad
        /// connection only shows up when the first command runs.
        /// </summary>
        public EmpresaContabilidadeDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public EmpresaContabilidade InserirRegistro(EmpresaContabilidade model, SqlTransaction tran)
        {
           
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Wrapped around the INSERT whenever the id is sent explicitly, so that SQL
                    // Server accepts a value for the identity column; the OFF at the end of the
                    // same batch restores normal numbering for the session.
                    string identityInsertOn = "SET IDENTITY_INSERT[dbo].[empresa_contabilidade] ON ";
                    string identityInsertOff = "SET IDENTITY_INSERT[dbo].[empresa_contabilidade] OFF ";


                    string aColunaValor1 = "";
                    string aColunaValor2 = "";

                    // The id column and @id value go into the INSERT when auto-increment is
                    // disabled or when SetarConexao is "2". For example, SetarConexao "2" with the
                    // flag false still sends the caller's id, but without IDENTITY_INSERT around
                    // it.
                    if (DB.ConexaoSql.DesativarAutoIncrementoPM || DB.ConexaoSql.SetarConexao == "2")
                    {
                        aColunaValor1 = " empresa_contabilidade_id , ";
                        aColunaValor2 = "@id , ";
                    }
                  
                    string insertQuery = " INSERT INTO empresa_contabilidade " +
                                          " ( " + aColunaValor1 + " empresa_id " +
                                                            ", nome_contador " +
                                                            ", cnpj_empresa_contabilidade " +
                                                            ", cpf_empresa_contabilidade "+
                                                           ", crc_empresa_contabilidade " +
                                                       ", logradouro_empresa_contabilidade " +
                                                                        ", numero_empresa_contabilidade " +
                                                                ", complemento_empresa_contabilidade " +
                                                               ", referencia_empresa_contabilidade " +
                                                                     ", bairro_empresa_contabilidade " +
                                                                            ", cep_empresa_contabilidade " +
                                                                     ", codibge_empresa_contabilidade " +
                                                                          ", email_empresa_contabilidade " +
                                                                      ", telefone_empresa_contabilidade " + 
                                          " ) " +
                                           "  VALUES " +
                                          " ( " + aColunaValor2 + " @empresa_id " +
                                                             ",  @nome_contador " +
                                                             ",  @cnpj_empresa_contabilidade " +
                                                             ",  @cpf_empresa_contabilidade " +
                                                              ",  @crc_empresa_contabilidade " +
                                                           ",  @logradouro_empresa_contabilidade " +
                                                                 ",  @numero_empresa_contabilidade " +
                                                         ",  @complemento_empresa_contabilidade " +
                                                        ",  @referencia_empresa_contabilidade " +
                                                             ",  @bairro_empresa_contabilidade " +
                                                                     ",  @cep_empresa_contabilidade " +
                                                              ",  @codibge_empresa_contabilidade " +
                                                                  ",  @email_empresa_contabilidade " +
                                                              ",  @telefone_empresa_contabilidade ) ";
                                                       
                    // There are four cases. "1" with the flag set sends the explicit id under
                    // IDENTITY_INSERT. "1" without the flag lets the database generate the id and
                    // copies SCOPE_IDENTITY() into @id. Any other value with the flag set behaves
                    // like the first case. Any other value without the flag sends the INSERT as
                    // built, which contains the id only when SetarConexao is "2".
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = identityInsertOn + insertQuery + identityInsertOff;
                        }
                        else
                        {
                            // SCOPE_IDENTITY() returns the identity created in this batch's own
                            // scope, so an identity produced by a trigger on another table does
                            // not change the value written to @id.
                            command.CommandText = insertQuery + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = identityInsertOn + insertQuery + identityInsertOff;
                        }
                        else
                        {
                            command.CommandText = insertQuery;
                        }
                    }

                    // SqlClient binds parameters by name, so this order need not match the column
                    // list. Values are passed as they are; nothing here turns a null property into
                    // DBNull.
                    command.Parameters.Add("@nome_contador", SqlDbType.NVarChar).Value = model.nome_contador;
                    command.Parameters.Add("@crc_empresa_contabilidade", SqlDbType.NVarChar).Value = model.crc_empresa_contabilidade;
                    command.Parameters.Add("@logradouro_empresa_contabilidade", SqlDbType.NVarChar).Value = model.logradouro_empresa_contabilidade;
                    command.Parameters.Add("@numero_empresa_contabilidade", SqlDbType.NVarChar).Value = model.numero_empresa_contabilidade;
                    command.Parameters.Add("@complemento_empresa_contabilidade", SqlDbType.NVarChar).Value = model.complemento_empresa_contabilidade;
                    command.Parameters.Add("@referencia_empresa_contabilidade", SqlDbType.NVarChar).Value = model.referencia_empresa_contabilidade;
                    command.Parameters.Add("@bairro_empresa_contabilidade", SqlDbType.NVarChar).Value = model.bairro_empresa_contabilidade;
                    command.Parameters.Add("@cep_empresa_contabilidade", SqlDbType.NVarChar).Value = model.cep_empresa_contabilidade;
                    command.Parameters.Add("@codibge_empresa_contabilidade", SqlDbType.NVarChar).Value = model.codibge_empresa_contabilidade;
                    command.Parameters.Add("@email_empresa_contabilidade", SqlDbType.NVarChar).Value = model.email_empresa_contabilidade;
                    command.Parameters.Add("@telefone_empresa_contabilidade", SqlDbType.NVarChar).Value = model.telefone_empresa_contabilidade;
                    command.Parameters.Add("@cnpj_empresa_contabilidade", SqlDbType.NVarChar).Value = model.cnpj_empresa_contabilidade;
                    command.Parameters.Add("@cpf_empresa_contabilidade", SqlDbType.NVarChar).Value = model.cpf_empresa_contabilidade;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;

                    // Only under "1" is @id two-way, because only that case can overwrite it with
                    // SCOPE_IDENTITY(); AddWithValue infers its type from the int id. In every
                    // other case @id is input-only, so the model's id comes back exactly as it
                    // went in. When the INSERT text has no @id at all, the extra parameter is
                    // simply unused.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {                      
                        command.Parameters.AddWithValue("@id", model.empresa_contabilidade_id).Direction = ParameterDirection.InputOutput;
                    }
                    else
                    {
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.empresa_contabilidade_id;
                    }
                    // With a null tran the command runs outside any transaction; a transaction
                    // passed here has to belong to _connection.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }
                    command.ExecuteNonQuery();
                    // Read back after execution: when SetarConexao is "1" and the flag is off,
                    // this is the newly generated key; in every other case it equals the id that
                    // was passed in.
                    model.empresa_contabilidade_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Reached only when the insert finished without throwing; any exception has already
            // gone to the caller.
            return model;
        }

        /// <summary>
        /// Overwrites every contact and address field on all rows that have the model's empresa_id;
        /// empresa_contabilidade_id is neither used in the filter nor changed. If a company has
        /// several rows, they all receive the same values.
        /// </summary>
        public void AtualizarRegistro(EmpresaContabilidade model, SqlTransaction tran)
        {
           
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE empresa_contabilidade " +
                                          "    SET nome_contador = @nome_contador," +
                                          "         crc_empresa_contabilidade=@crc_empresa_contabilidade," +
                                          "        logradouro_empresa_contabilidade=@logradouro_empresa_contabilidade," +
                                          "        numero_empresa_contabilidade=@numero_empresa_contabilidade," +
                                          "        complemento_empresa_contabilidade=@complemento_empresa_contabilidade," +
                                          "        referencia_empresa_contabilidade=@referencia_empresa_contabilidade," +
                                          "        bairro_empresa_contabilidade=@bairro_empresa_contabilidade," +
                                          "        cep_empresa_contabilidade=@cep_empresa_contabilidade," +
                                          "        codibge_empresa_contabilidade=@codibge_empresa_contabilidade ," +
                                          "         email_empresa_contabilidade=@email_empresa_contabilidade," +
                                          "        telefone_empresa_contabilidade=@telefone_empresa_contabilidade," +
                                          "        cpf_empresa_contabilidade=@cpf_empresa_contabilidade," +
                                          "        cnpj_empresa_contabilidade=@cnpj_empresa_contabilidade " +
                                          " WHERE empresa_id = @empresa_id";
                   

                    command.Parameters.Add("@nome_contador", SqlDbType.NVarChar).Value = model.nome_contador;
                    command.Parameters.Add("@crc_empresa_contabilidade", SqlDbType.NVarChar).Value = model.crc_empresa_contabilidade;
                    command.Parameters.Add("@logradouro_empresa_contabilidade", SqlDbType.NVarChar).Value = model.logradouro_empresa_contabilidade;
                    command.Parameters.Add("@numero_empresa_contabilidade", SqlDbType.NVarChar).Value = model.numero_empresa_contabilidade;
                    command.Parameters.Add("@complemento_empresa_contabilidade", SqlDbType.NVarChar).Value = model.complemento_empresa_contabilidade;
                    command.Parameters.Add("@referencia_empresa_contabilidade", SqlDbType.NVarChar).Value = model.referencia_empresa_contabilidade;
                    command.Parameters.Add("@bairro_empresa_contabilidade", SqlDbType.NVarChar).Value = model.bairro_empresa_contabilidade;
                    command.Parameters.Add("@cep_empresa_contabilidade", SqlDbType.NVarChar).Value = model.cep_empresa_contabilidade;
                    command.Parameters.Add("@codibge_empresa_contabilidade", SqlDbType.NVarChar).Value = model.codibge_empresa_contabilidade;
                    command.Parameters.Add("@email_empresa_contabilidade", SqlDbType.NVarChar).Value = model.email_empresa_contabilidade;
                    command.Parameters.Add("@telefone_empresa_contabilidade", SqlDbType.NVarChar).Value = model.telefone_empresa_contabilidade;
                    command.Parameters.Add("@cnpj_empresa_contabilidade", SqlDbType.NVarChar).Value = model.cnpj_empresa_contabilidade;
                    command.Parameters.Add("@cpf_empresa_contabilidade", SqlDbType.NVarChar).Value = model.cpf_empresa_contabilidade;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }
                    // The affected-row count is discarded, so an update that matches no row
                    // finishes silently, with no error and no result.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes every row for model.empresa_id and returns true when at least one row was
        /// removed, or false when none matched. Unlike the insert and update methods it takes no
        /// transaction, so the command is not enlisted in one.
        /// </summary>
        public bool ExcluirRegistro(EmpresaContabilidade model)
        {
            bool resultado = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM empresa_contabilidade " +
                                          " WHERE empresa_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.empresa_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        resultado = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// Looks up the row whose empresa_id is Keys[0]; any further keys are ignored, and an empty
        /// array throws IndexOutOfRangeException. Returns null when no row for that company joins
        /// to a city.
        /// </summary>
        public EmpresaContabilidade LocalizarRegistro(params object[] Keys)
        {
            EmpresaContabilidade model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE EC.empresa_id = @Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dataRead = command.ExecuteReader())
                    {
                        // Only the first row is read. If one empresa_id has several rows, which
                        // one comes first is not fixed, because the query has no ORDER BY.
                        if (dataRead.HasRows)
                        {
                            model = new EmpresaContabilidade();
                            dataRead.Read();

                            model.empresa_contabilidade_id = dataRead.GetInt32(0);
                            model.empresa_id = dataRead.GetInt32(1);
                            model.nome_contador = dataRead.GetString(2);
                            model.cnpj_empresa_contabilidade = dataRead.GetString(3);
                            model.cpf_empresa_contabilidade = dataRead.GetString(4);
                            model.crc_empresa_contabilidade = !dataRead.IsDBNull(5) ? dataRead.GetString(5) : "";
                            model.logradouro_empresa_contabilidade = dataRead.GetString(6);
                            model.numero_empresa_contabilidade = dataRead.GetString(7);
                            model.complemento_empresa_contabilidade = !dataRead.IsDBNull(8) ? dataRead.GetString(8) : "";
                            model.referencia_empresa_contabilidade = !dataRead.IsDBNull(9) ? dataRead.GetString(9) : "";
                            model.bairro_empresa_contabilidade = dataRead.GetString(10);
                            model.cep_empresa_contabilidade = dataRead.GetString(11);
                            model.codibge_empresa_contabilidade = dataRead.GetString(12);
                            model.email_empresa_contabilidade = !dataRead.IsDBNull(13) ? dataRead.GetString(13) : "";
                            model.telefone_empresa_contabilidade = !dataRead.IsDBNull(14) ? dataRead.GetString(14) : "";
                            model.estado = dataRead.GetString(15);
                            model.cidade = dataRead.GetString(16);
                            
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
        /// Runs any SQL text it is given and returns the whole result set as a DataTable. Fill
        /// opens the connection itself if it is closed and closes it again afterwards, so unlike
        /// the other methods this one also works on a closed connection.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Deletes every row of the table, with no filter and no transaction. Any exception is
        /// caught and reported only as false. True means the statement ran, even if the table was
        /// already empty.
        /// </summary>
        public bool limpa_localDb()
        {
            string sql = " DELETE FROM empresa_contabilidade ";

            try
            {  // executa a conexao
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// An iterator: no SQL runs until the result is enumerated, and the command and reader stay
        /// open until enumeration ends or the enumerator is disposed. While it is open, the
        /// connection cannot run another command unless MARS is enabled, so a caller that writes
        /// inside the loop must first copy the results into a list.
        /// </summary>
        public IEnumerable<EmpresaContabilidade> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // executa a conexao
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // cWHERE is appended as raw SQL right after the base query's trailing space,
                    // for example "WHERE EC.empresa_id = 5". A null cWHERE fails the == "" test
                    // but concatenates as nothing, so it produces the same query as an empty one.
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Same mapping as LocalizarRegistro, except that estado and cidade also
                        // fall back to an empty string when NULL.
                        EmpresaContabilidade model = new EmpresaContabilidade();
                        model.empresa_contabilidade_id = reader.GetInt32(0);
                        model.empresa_id = reader.GetInt32(1);
                        model.nome_contador = reader.GetString(2);
                        model.cnpj_empresa_contabilidade = reader.GetString(3);
                        model.cpf_empresa_contabilidade = reader.GetString(4);
                        model.crc_empresa_contabilidade = !reader.IsDBNull(5) ? reader.GetString(5) : "";
                        model.logradouro_empresa_contabilidade = reader.GetString(6);
                        model.numero_empresa_contabilidade = reader.GetString(7);
                        model.complemento_empresa_contabilidade = !reader.IsDBNull(8) ? reader.GetString(8) : "";
                        model.referencia_empresa_contabilidade = !reader.IsDBNull(9) ? reader.GetString(9) : "";
                        model.bairro_empresa_contabilidade = reader.GetString(10);
                        model.cep_empresa_contabilidade = reader.GetString(11);
                        model.codibge_empresa_contabilidade = reader.GetString(12);
                        model.email_empresa_contabilidade = !reader.IsDBNull(13) ? reader.GetString(13) : "";
                        model.telefone_empresa_contabilidade = !reader.IsDBNull(14) ? reader.GetString(14) : "";
                        model.estado = !reader.IsDBNull(15) ? reader.GetString(15) : "";
                        model.cidade = !reader.IsDBNull(16) ? reader.GetString(16) : "";

                        //return Registro
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Counts the rows the base query would return, so the city join applies here too. cWHERE
        /// is appended after a space and ends up inside a derived table, so it has to be valid
        /// there; SQL Server rejects an ORDER BY in a derived table that has no TOP.
        /// </summary>
        public int QuantidadeRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                string sSql = sSqlPadrao;
                if (!string.IsNullOrEmpty(cWHERE))
                {
                    sSql = sSql + " " +cWHERE;
                }
                command.CommandText = "SELECT COUNT(*) FROM (" + sSql + ") AS SubQuery";
                // COUNT(*) yields an int in SQL Server, so the direct cast of the scalar matches;
                // an empty result still counts as 0, not NULL.
                int count = (int)command.ExecuteScalar();
                return count;
            }
        }
      
    }
}
