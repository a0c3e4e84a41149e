/*
 * Reads and writes freight-bill rows of nf_entrada_conhecimento_frete and maps them to and from
 * ConhecimentoFrete. It works over a SqlConnection that the caller supplies and keeps open.
 * Inserts return the model with its new identity filled from SCOPE_IDENTITY. Updates key on
 * nf_entrada_conhecimento_frete_id, while deletion and one of the two lookups key on
 * nf_entrada_id. Every read builds on the shared sSqlPadrao column list, and the readers depend on
 * its ordinal positions, so its columns must stay in order. Two methods run SQL text passed by the
 * caller, one into a DataTable and one as a lazily streamed report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    /// <summary>
    /// The only state is the connection passed to the constructor, and Dispose does nothing, so
    /// closing that connection stays with whoever created it.
    /// </summary>
    public class ConhecimentoFreteDAO : IDao<ConhecimentoFrete> 
    {

        private SqlConnection _connection;

        private string sSqlPadrao = " SELECT nf_entrada_conhecimento_frete_id,            nf_entrada_id ,         data_emissao ,         data_entrada ,         numero_nota ,         serie ,         subserie ,         transportador_id ,         cfop ,         valor_nf ,         base_icms ,         aliquota_icms ,         valor_icms ,         valor_outras ,         valor_isentas ,         modelo ,         chavenfe   FROM nf_entrada_conhecimento_frete (NOLOCK) ";
        
        public ConhecimentoFreteDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        /// <summary>
        /// Runs the INSERT and the identity capture as one batch. The connection must already be
        /// open, because CreateCommand does not open it.
        /// </summary>
        public ConhecimentoFrete InserirRegistro(ConhecimentoFrete model)
        {
            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SET @id = SCOPE_IDENTITY() returns the identity generated by this INSERT
                    // within the same batch through the output parameter, and is not affected by
                    // identities that triggers create.
                    command.CommandText = " INSERT INTO nf_entrada_conhecimento_frete (nf_entrada_id ,  data_emissao ,  data_entrada ,  numero_nota ,  serie ,  subserie ,  transportador_id ,  cfop ,  valor_icms ,  valor_nf ,  base_icms ,  aliquota_icms ,  valor_outras ,  valor_isentas ,  modelo ,  chavenfe ) VALUES (@nf_entrada_id ,  @data_emissao ,  @data_entrada ,  @numero_nota ,  @serie ,  @subserie ,  @transportador_id ,  @cfop ,  @valor_icms ,  @valor_nf ,  @base_icms ,  @aliquota_icms ,  @valor_outras ,  @valor_isentas ,  @modelo ,  @chavenfe ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@nf_entrada_id", SqlDbType.NVarChar).Value = model.IdNfEntrada;

                    // An empty nullable date is sent as DBNull.Value, because a parameter whose
                    // Value is null counts as not supplied and the statement would then fail.
                    if (model.DataEmissao != null)
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.DataEmissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.DataEntrada != null)
                    {
                        command.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = model.DataEntrada;
                    }
                    else
                    {
                        command.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    command.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.NumeroNota;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.Serie;
                    command.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = model.SubSerie;
                    command.Parameters.Add("@transportador_id", SqlDbType.Int).Value = model.IdTransportador;
                    command.Parameters.Add("@cfop", SqlDbType.Int).Value = model.Cfop;
                    command.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.ValorIcms;
                    command.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.BaseIcms;
                    command.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = model.ValorNf;
                    command.Parameters.Add("@aliquota_icms", SqlDbType.Decimal).Value = model.AliquotaIcms;
                    command.Parameters.Add("@valor_outras", SqlDbType.Decimal).Value = model.ValorOutras;
                    command.Parameters.Add("@valor_isentas", SqlDbType.Decimal).Value = model.ValorIsentas;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.Modelo;
                    command.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = model.ChaveNfe;
                    // AddWithValue with 0 only gives the output parameter an int type, and the
                    // server overwrites the value.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();

                    // Output parameters are populated only after ExecuteNonQuery returns. For
                    // example, if the new row gets identity 57, the returned model carries
                    // IdConhecimentoFrete 57.
                    model.IdConhecimentoFrete = Convert.ToInt32(command.Parameters["@id"].Value);

                }

            }
            catch (Exception e)
            {
                // Rethrows to the caller, and nothing is undone beyond disposing the command.
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Overwrites every data column of the rows whose nf_entrada_conhecimento_frete_id equals
        /// model.IdConhecimentoFrete. An id that matches no row changes nothing and raises no
        /// error.
        /// </summary>
        public void AtualizarRegistro(ConhecimentoFrete model)
        {
            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_entrada_conhecimento_frete " +
                                          "      SET nf_entrada_id = @nf_entrada_id," +
                                          "           data_emissao = @data_emissao ," +
                                          "          data_entrada = @data_entrada ," +
                                          "          numero_nota = @numero_nota ," +
                                          "          serie=@serie," +
                                          "          subserie=@subserie," +
                                          "          transportador_id=@transportador_id ," +
                                          "         cfop = @cfop ," +
                                          "          valor_icms=@valor_icms," +
                                          "          base_icms=@base_icms," +
                                          "          valor_nf=@valor_nf ," +
                                          "           aliquota_icms = @aliquota_icms ," +
                                          "          valor_outras=@valor_outras," +
                                          "          valor_isentas=@valor_isentas," +
                                          "          modelo=@modelo ," +
                                          "           chavenfe = @chavenfe " +
                                          "    WHERE nf_entrada_conhecimento_frete_id = @nf_entrada_conhecimento_frete_id";

                    command.Parameters.Add("@nf_entrada_id", SqlDbType.NVarChar).Value = model.IdNfEntrada;

                    // Empty dates become DBNull.Value for the same reason as in InserirRegistro.
                    if (model.DataEmissao != null)
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.DataEmissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.DataEntrada != null)
                    {
                        command.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = model.DataEntrada;
                    }
                    else
                    {
                        command.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    command.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.NumeroNota;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.Serie;
                    command.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = model.SubSerie;
                    command.Parameters.Add("@transportador_id", SqlDbType.Int).Value = model.IdTransportador;
                    command.Parameters.Add("@cfop", SqlDbType.Int).Value = model.Cfop;
                    command.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.ValorIcms;
                    command.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.BaseIcms;
                    command.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = model.ValorNf;
                    command.Parameters.Add("@aliquota_icms", SqlDbType.Decimal).Value = model.AliquotaIcms;
                    command.Parameters.Add("@valor_outras", SqlDbType.Decimal).Value = model.ValorOutras;
                    command.Parameters.Add("@valor_isentas", SqlDbType.Decimal).Value = model.ValorIsentas;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.Modelo;
                    command.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = model.ChaveNfe;
                    // The key parameter is added last, but parameters are matched by name, so its
                    // position in the collection does not matter.
                    command.Parameters.Add("@nf_entrada_conhecimento_frete_id", SqlDbType.Int).Value = model.IdConhecimentoFrete;

                    command.ExecuteNonQuery();

                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Deletes by nf_entrada_id rather than by this table's own id, so every freight-bill row
        /// linked to that entry note is removed at once. Returns true when at least one row was
        /// removed and false when none matched.
        /// </summary>
        public bool ExcluirRegistro(ConhecimentoFrete model)
        {

            bool retorno = false;
         
            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM nf_entrada_conhecimento_frete " +
                                          " WHERE nf_entrada_id=@nf_entrada_id";

                    command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.IdNfEntrada;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return retorno;
        }

        /// <summary>
        /// Looks up by the nf_entrada_id in Keys[0]. An empty Keys array throws
        /// IndexOutOfRangeException before any query runs, and null is returned when no row
        /// matches.
        /// </summary>
        public ConhecimentoFrete LocalizarRegistro(params object[] Keys)
        {

            ConhecimentoFrete model = null;

            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE nf_entrada_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dr = command.ExecuteReader())
                    {

                        // Only the first row is read. With no ORDER BY, the server decides which
                        // row that is when several rows share the same nf_entrada_id.
                        if (dr.HasRows)
                        {
                            model = new ConhecimentoFrete();
                           
                            dr.Read();
                          
                            model.IdConhecimentoFrete = dr.GetInt32(0);
                            model.IdNfEntrada = dr.GetInt32(1); 
                            // Only the two dates are checked for NULL. GetString and GetDecimal
                            // throw SqlNullValueException on a NULL value, so the other columns
                            // must hold data.
                            model.DataEmissao = dr.IsDBNull(2) ? (DateTime?)null : dr.GetDateTime(2);
                            model.DataEntrada = dr.IsDBNull(3) ? (DateTime?)null : dr.GetDateTime(3);
                            model.NumeroNota = dr.GetInt32(4);
                            model.Serie = dr.GetString(5);
                            model.SubSerie =dr.GetString(6);
                            model.IdTransportador = dr.GetInt32(7);
                            model.Cfop = dr.GetString(8);
                            model.ValorNf = dr.GetDecimal(9);
                            model.BaseIcms = dr.GetDecimal(10);
                            model.AliquotaIcms = dr.GetDecimal(11);
                            model.ValorIcms = dr.GetDecimal(12);
                            model.ValorOutras = dr.GetDecimal(13);
                            model.ValorIsentas = dr.GetDecimal(14);
                            model.Modelo= dr.GetString (15);
                            model.ChaveNfe = dr.GetString (16); 
                          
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
        /// Uses the same mapping as LocalizarRegistro but filters on
        /// nf_entrada_conhecimento_frete_id from Keys[0]. Returns null when nothing matches.
        /// </summary>
        public ConhecimentoFrete LocalizarRegistroConhecimentoFrete(params object[] Keys)
        {

            ConhecimentoFrete model = null;

            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE nf_entrada_conhecimento_frete_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dr = command.ExecuteReader())
                    {

                        if (dr.HasRows)
                        {
                            model = new ConhecimentoFrete();

                            dr.Read();

                            model.IdConhecimentoFrete = dr.GetInt32(0);
                            model.IdNfEntrada = dr.GetInt32(1);
                            model.DataEmissao = dr.IsDBNull(2) ? (DateTime?)null : dr.GetDateTime(2);
                            model.DataEntrada = dr.IsDBNull(3) ? (DateTime?)null : dr.GetDateTime(3);
                            model.NumeroNota = dr.GetInt32(4);
                            model.Serie = dr.GetString(5);
                            model.SubSerie = dr.GetString(6);
                            model.IdTransportador = dr.GetInt32(7);
                            model.Cfop = dr.GetString(8);
                            model.ValorNf = dr.GetDecimal(9);
                            model.BaseIcms = dr.GetDecimal(10);
                            model.AliquotaIcms = dr.GetDecimal(11);
                            model.ValorIcms = dr.GetDecimal(12);
                            model.ValorOutras = dr.GetDecimal(13);
                            model.ValorIsentas = dr.GetDecimal(14);
                            model.Modelo = dr.GetString(15);
                            model.ChaveNfe = dr.GetString(16);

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
        /// Runs whatever SQL text it is given and buffers the whole result into a new DataTable.
        /// Fill opens the connection itself if it is closed and closes it again afterwards, and it
        /// leaves an already open connection open.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    // lendo os dados e inserindo no dataTable  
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
        /// This is an iterator, so nothing runs until the result is enumerated. The command and
        /// reader stay open until enumeration ends or the enumerator is disposed, which keeps the
        /// connection busy with this reader for that whole time.
        /// </summary>
        public IEnumerable<NfEntrada> RelConhecimentoFrete(string Sql)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                // CommandTimeout is in seconds and comes from the shared ConfiguracaoSistema
                // setting instead of the 30-second default.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Expects the caller's SQL to return data_entrada, a person name,
                        // numero_nota, nf_entrada_id, chavenfe and valor_nf in that order. NULL
                        // values become null, an empty string or 0; for example, a NULL chavenfe
                        // yields "".
                        yield return new NfEntrada()
                        {
                           
                            data_entrada = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),
                            Pessoa = (!reader.IsDBNull(1)) ? reader.GetString(1) : "",
                            numero_nota = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0,
                            nf_entrada_id = (!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0,
                            chavenfe = (!reader.IsDBNull(4)) ? reader.GetString(4) : "",
                            valor_nf = (!reader.IsDBNull(5)) ? reader.GetDecimal(5) : 0,
                               
                    };


                    }
                }


            }

        }

        /// <summary>
        /// Lazy like RelConhecimentoFrete: the query runs only when enumeration starts.
        /// </summary>
        public IEnumerable<ConhecimentoFrete> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty filter runs the bare base query, and anything else is appended as is,
                // so cWHERE should begin with a clause keyword. For example, "WHERE
                // transportador_id = 3" produces "...(NOLOCK) WHERE transportador_id = 3". A null
                // cWHERE fails the equality test but concatenates as empty, so it gives the same
                // bare query.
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
                        yield return new ConhecimentoFrete();
                    }
                }
            }
        
        }

    
        /// <summary>
        /// There is nothing to release here, because the connection is not owned by this class.
        /// </summary>
        public void Dispose()
        {
        }
}
}
