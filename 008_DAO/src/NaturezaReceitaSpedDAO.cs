using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Because no command gets a Transaction, SqlClient rejects these calls while the connection
    /// has an open local transaction. They must run before one begins or after it ends.
    /// </summary>
    public class NaturezaReceitaSpedDAO : IDao<NaturezaReceitaSped>, IDisposable
    {

        /// <summary>
        /// Set once by the constructor. The caller keeps responsibility for opening and closing it.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = @" SELECT natureza_receita_sped_id ,   tipo_pis_cofins_id ,  codigo_natureza_receita ,  nome_natureza_receita ,  data_inicial ,  data_final ,  ncm ,  ncm_excecao ,  unidade ,  aliquota_pis_quantidade ,  aliquota_pis_percentual ,  aliquota_cofins_quantidade ,  aliquota_cofins_percentual ,    importada     FROM natureza_receita_sped (NOLOCK) ";
        public NaturezaReceitaSpedDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The id is always generated by the database here. SCOPE_IDENTITY returns the id produced
        /// by this INSERT in the current scope, even if triggers insert elsewhere. Returns the same
        /// model instance with natureza_receita_sped_id set from the output parameter.
        /// </summary>
        public NaturezaReceitaSped InserirRegistro(NaturezaReceitaSped model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @"INSERT INTO natureza_receita_sped( tipo_pis_cofins_id ,  codigo_natureza_receita ,               nome_natureza_receita ,   data_inicial ,  data_final ,  ncm ,  ncm_excecao ,  unidade , aliquota_pis_quantidade ,  aliquota_pis_percentual , aliquota_cofins_quantidade ,   aliquota_cofins_percentual , importada )  VALUES           ( @tipo_pis_cofins_id ,  @codigo_natureza_receita ,               @nome_natureza_receita ,   @data_inicial ,  @data_final , @ncm ,  @ncm_excecao ,  @unidade ,  @aliquota_pis_quantidade ,  @aliquota_pis_percentual , @aliquota_cofins_quantidade ,   @aliquota_cofins_percentual , @importada )  SET @id = SCOPE_IDENTITY()";
                
                    command.Parameters.Add("@tipo_pis_cofins_id", SqlDbType.Int).Value =  model.tipo_pis_cofins_id;
                    command.Parameters.Add("@codigo_natureza_receita", SqlDbType.NVarChar).Value =  model.codigo_natureza_receita;
                    command.Parameters.Add("@nome_natureza_receita", SqlDbType.NVarChar).Value =  model.nome_natureza_receita;

                    // A parameter whose Value is a C# null is not sent as SQL NULL, so a missing
                    // date must be replaced by DBNull.Value. A null data_inicial therefore stores
                    // NULL in the column.
                    if(model.data_inicial != null)
                    {
                        command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = model.data_inicial;
                    }
                    else
                    {
                        command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    // Same substitution for the end date. A NULL data_final is treated as "no end"
                    // by the code-and-type lookup below.
                    if (model.data_final != null)
                    {
                        command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = model.data_final;
                    }
                    else
                    {
                        command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    // Unlike the dates, these string and decimal values are passed as they come
                    // from the model, with no DBNull substitution.
                    command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value =  model.ncm;
                    command.Parameters.Add("@ncm_excecao", SqlDbType.NVarChar).Value =  model.ncm_excecao;
                    command.Parameters.Add("@unidade", SqlDbType.NVarChar).Value =  model.unidade;
                    command.Parameters.Add("@aliquota_pis_quantidade", SqlDbType.Decimal).Value =  model.aliquota_pis_quantidade;
                    command.Parameters.Add("@aliquota_pis_percentual", SqlDbType.Decimal).Value =  model.aliquota_pis_percentual;
                    command.Parameters.Add("@aliquota_cofins_quantidade", SqlDbType.Decimal).Value =  model.aliquota_cofins_quantidade;
                    command.Parameters.Add("@aliquota_cofins_percentual", SqlDbType.Decimal).Value =  model.aliquota_cofins_percentual;
                    command.Parameters.Add("@importada", SqlDbType.NVarChar).Value =  model.importada;
                    // AddWithValue with 0 types @id as Int. After ExecuteNonQuery it carries the
                    // identity value read on the next line.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                
                    command.ExecuteNonQuery();
                    model.natureza_receita_sped_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                // The message is reported first and the exception is then rethrown, so the caller
                // still sees the failure and the model id stays unset.
                MsgErroException.GeraMsgException("Metodo : NaturezaReceitaSpedDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Overwrites every column except the key, including tipo_pis_cofins_id and importada, with
        /// the model's current values. An id that matches no row changes nothing and raises no
        /// error.
        /// </summary>
        public void AtualizarRegistro(NaturezaReceitaSped model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @" UPDATE natureza_receita_sped      SET    tipo_pis_cofins_id = @tipo_pis_cofins_id,  codigo_natureza_receita = @codigo_natureza_receita ,  nome_natureza_receita = @nome_natureza_receita ,  data_inicial = @data_inicial,  data_final = @data_final,  ncm  = @ncm,  ncm_excecao = @ncm_excecao,  unidade = @unidade ,  aliquota_pis_quantidade = @aliquota_pis_quantidade ,  aliquota_pis_percentual = @aliquota_pis_percentual ,  aliquota_cofins_quantidade = @aliquota_cofins_quantidade ,  aliquota_cofins_percentual = @aliquota_cofins_percentual ,  importada = @importada   WHERE natureza_receita_sped_id = @natureza_receita_sped_id";
                
                    command.Parameters.Add("@tipo_pis_cofins_id", SqlDbType.Int).Value = model.tipo_pis_cofins_id;
                    command.Parameters.Add("@codigo_natureza_receita", SqlDbType.NVarChar).Value = model.codigo_natureza_receita;
                    command.Parameters.Add("@nome_natureza_receita", SqlDbType.NVarChar).Value = model.nome_natureza_receita;

                    // The same DBNull substitution as on insert applies, so clearing a date on the
                    // model clears it in the table.
                    if (model.data_inicial != null)
                    {
                        command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = model.data_inicial;
                    }
                    else
                    {
                        command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.data_final != null)
                    {
                        command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = model.data_final;
                    }
                    else
                    {
                        command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = model.ncm;
                    command.Parameters.Add("@ncm_excecao", SqlDbType.NVarChar).Value = model.ncm_excecao;
                    command.Parameters.Add("@unidade", SqlDbType.NVarChar).Value = model.unidade;
                    command.Parameters.Add("@aliquota_pis_quantidade", SqlDbType.Decimal).Value = model.aliquota_pis_quantidade;
                    command.Parameters.Add("@aliquota_pis_percentual", SqlDbType.Decimal).Value = model.aliquota_pis_percentual;
                    command.Parameters.Add("@aliquota_cofins_quantidade", SqlDbType.Decimal).Value = model.aliquota_cofins_quantidade;
                    command.Parameters.Add("@aliquota_cofins_percentual", SqlDbType.Decimal).Value = model.aliquota_cofins_percentual;
                    command.Parameters.Add("@importada", SqlDbType.NVarChar).Value = model.importada;
                    // The row is matched only by natureza_receita_sped_id. Every other value comes
                    // from the model as it stands, with no comparison against the stored row.
                    command.Parameters.Add("@natureza_receita_sped_id", SqlDbType.Int).Value = model.natureza_receita_sped_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : NaturezaReceitaSpedDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Deletes by primary id. It returns true only when at least one row was removed, so an
        /// unknown id gives false without an exception.
        /// </summary>
        public bool ExcluirRegistro(NaturezaReceitaSped model)
        {
            bool Result = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"DELETE FROM natureza_receita_sped  WHERE natureza_receita_sped_id=@Id";


                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.natureza_receita_sped_id;


                    if (command.ExecuteNonQuery() > 0)
                    {
                        Result = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return Result;
        }

        /// <summary>
        /// Removes every row linked to the given tipo_pis_cofins_id in one statement. False means
        /// no such rows existed, not that the delete failed.
        /// </summary>
        public bool ExcluirRegistroDados(int IdTipoPisCofins)
        {
            bool Result = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"DELETE FROM natureza_receita_sped  WHERE tipo_pis_cofins_id=@tipo_pis_cofins_id";


                    command.Parameters.Add("@tipo_pis_cofins_id", SqlDbType.Int).Value = IdTipoPisCofins;


                    if (command.ExecuteNonQuery() > 0)
                    {
                        Result = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return Result;

        }

        public List<NaturezaReceitaSped> ListaTodosRegistros(NaturezaReceitaSped model)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only Keys[0] is used, as the id, and later entries are ignored. Returns null when no row
        /// matches; otherwise all fourteen columns are mapped from the first row.
        /// </summary>
        public NaturezaReceitaSped LocalizarRegistro(params object[] Keys)
        {
            NaturezaReceitaSped model = null;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    
                    command.CommandText = sSqlPadrao + " WHERE natureza_receita_sped_id=@Id";
                    
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new NaturezaReceitaSped();
                            reader.Read();
                            model.natureza_receita_sped_id = reader.GetInt32(0);
                            model.tipo_pis_cofins_id = reader.GetInt32(1);
                            model.codigo_natureza_receita = reader.GetString(2);
                            model.nome_natureza_receita = reader.GetString(3);
                            // Dates use IsDBNull because they may be NULL, mirroring the DBNull
                            // substitution on insert and update.
                            model.data_inicial = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4);
                            model.data_final = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            model.ncm = reader.GetString(6);
                            model.ncm_excecao = reader.GetString(7);
                            model.unidade = reader.GetString(8);
                            model.aliquota_pis_quantidade = reader.GetInt32(9);
                            model.aliquota_pis_percentual = reader.GetDecimal(10);
                            model.aliquota_cofins_quantidade = reader.GetInt32(11);
                            model.aliquota_cofins_percentual = reader.GetDecimal(12);
                            model.importada = reader.GetString(13);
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
        /// Type 3 or 4 searches both 3 and 4, and any other type searches only itself: 4 gives "in
        /// (3,4)" and 1 gives "in (1)". Only rows whose data_final is NULL or later than the
        /// server's current time qualify. The model returned holds just the name and the two dates,
        /// while its other properties keep their defaults. Returns null when nothing qualifies.
        /// </summary>
        public NaturezaReceitaSped LocalizarRegistro(string CodNaturezaReceita, int TipoPisCofins)
        {

            // The IN list is built from an int, so only digits and possibly a minus sign enter the
            // SQL text. The code itself travels as a parameter.
            string sSqlWhere = @" SELECT  nome_natureza_receita, data_inicial, data_final   FROM natureza_receita_sped(NOLOCK) WHERE codigo_natureza_receita = @codigo_natureza_receita AND tipo_pis_cofins_id in (" + (TipoPisCofins == 3 || TipoPisCofins == 4 ? "3,4" : TipoPisCofins.ToString()) + ") and (data_final > getdate() or data_final is null)";
            NaturezaReceitaSped model = null;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlWhere;
                    // A null code is sent as an empty string so the parameter always has a value.
                    // That empty string then matches only rows whose code is empty.
                    command.Parameters.Add("@codigo_natureza_receita", SqlDbType.NVarChar).Value = CodNaturezaReceita ?? "";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // With no ORDER BY, the server's order decides which row is mapped when
                        // several are in force.
                        if (reader.HasRows)
                        {
                            model = new NaturezaReceitaSped();
                            reader.Read();
                            model.nome_natureza_receita = reader.GetString(0);
                            model.data_inicial = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1);
                            model.data_final = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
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
        /// Runs whatever SQL text it receives and buffers the full result in a DataTable.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter oAdapter = new SqlDataAdapter(command);
                    DataTable oTable = new DataTable();
                    oAdapter.Fill(oTable);

                    return oTable;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// As an iterator, the query runs only when enumeration starts. The reader keeps the
        /// connection busy until enumeration finishes or the enumerator is disposed. cWHERE is
        /// appended directly after the FROM clause, so it needs a leading space and its own WHERE.
        /// Only columns 0 to 6 are mapped, so the remaining properties of each yielded model keep
        /// their default values.
        /// </summary>
        public IEnumerable<NaturezaReceitaSped> TodosRegistros(string cWHERE)
        {

            using (var command = _connection.CreateCommand())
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
                        var nOp = new NaturezaReceitaSped
                        {
                            natureza_receita_sped_id = reader.GetInt32(0),
                            tipo_pis_cofins_id = reader.GetInt32(1),
                            codigo_natureza_receita = reader.GetString(2),
                            nome_natureza_receita = reader.GetString(3),
                            data_inicial = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
                            data_final = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),
                            ncm = reader.GetString(6)

                        };


                        yield return nOp;

                    }
                }
            }
        }


    }
}
