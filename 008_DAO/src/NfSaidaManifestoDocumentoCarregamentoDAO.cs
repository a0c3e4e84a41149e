using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class NfSaidaManifestoDocumentoCarregamentoDAO
    {
        SqlConnection _connection;
        string sSqlPadrao = @" SELECT CAR.nf_saida_manifesto_documento_carregamento_id,
            CAR.nf_saida_manifesto_documento_id , 
        CAR.cMunCarrega , 
         CAR.dhIniViagem  , 
         C.nome_cidade, 
        CAR.CEP  FROM nf_saida_manifesto_documento_carregamento CAR (NOLOCK)  INNER JOIN cidade C(NOLOCK) ON(C.cod_cidade = CAR.cMunCarrega) ";

        public NfSaidaManifestoDocumentoCarregamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Insert a new record in the nf_saida_manifesto_documento_carregamento table.
        /// </summary>
        public NfSaidaManifestoDocumentoCarregamento InserirRegistro(NfSaidaManifestoDocumentoCarregamento model, SqlTransaction tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;


                    // Both statements run as one batch, so SCOPE_IDENTITY in SET @id returns the
                    // identity created by this INSERT. T-SQL needs no semicolon between them.
                    command.CommandText = @" INSERT INTO nf_saida_manifesto_documento_carregamento (cMunCarrega , cep,  nf_saida_manifesto_documento_id ,  dhIniViagem   ) VALUES (@cMunCarrega , @cep,  @nf_saida_manifesto_documento_id ,  @dhIniViagem   ) SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;
                    command.Parameters.Add("@cep", System.Data.SqlDbType.NVarChar).Value = model.cep;
                    command.Parameters.Add("@cMunCarrega", System.Data.SqlDbType.NVarChar).Value = model.cMunCarrega;
                    // A null dhIniViagem is stored as NULL, and the readers turn NULL back into a
                    // null DateTime?, so the value round-trips.
                    command.Parameters.Add("@dhIniViagem", System.Data.SqlDbType.DateTime).Value = (object)model.dhIniViagem ?? DBNull.Value;
                    // The 0 types this output parameter as Int. After execution its value is
                    // copied into model.nf_saida_manifesto_documento_carregamento_id, and the same
                    // model is returned.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;



                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();

                    model.nf_saida_manifesto_documento_carregamento_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Update a record in the nf_saida_manifesto_documento_carregamento table.
        /// </summary>
        public void AtualizarRegistro(NfSaidaManifestoDocumentoCarregamento model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;


                    // Rewrites cMunCarrega, cep and dhIniViagem of the row with the given id.
                    // nf_saida_manifesto_documento_id is not in the SET list, so the row stays
                    // under its document. An id that matches no row changes nothing and reports
                    // nothing.
                    command.CommandText = @" UPDATE nf_saida_manifesto_documento_carregamento
SET cMunCarrega = @cMunCarrega , 
 cep = @cep,  
 dhIniViagem = @dhIniViagem   WHERE nf_saida_manifesto_documento_carregamento_id = @nf_saida_manifesto_documento_carregamento_id";
                    command.Parameters.Add("@cep", System.Data.SqlDbType.NVarChar).Value = model.cep;
                    command.Parameters.Add("@cMunCarrega", System.Data.SqlDbType.NVarChar).Value = model.cMunCarrega;
                    command.Parameters.Add("@dhIniViagem", System.Data.SqlDbType.DateTime).Value = (object)model.dhIniViagem ?? DBNull.Value;
                    command.Parameters.Add("@nf_saida_manifesto_documento_carregamento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_carregamento_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Delete a record in the nf_saida_manifesto_documento_carregamento table.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaManifestoDocumentoCarregamento model)
        {
            // Deletes by id only and takes no transaction. It returns true when a row was removed
            // and false when the id was not found.
            bool Resultado = false;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @"DELETE FROM nf_saida_manifesto_documento_carregamento  WHERE nf_saida_manifesto_documento_carregamento_id=@nf_saida_manifesto_documento_carregamento_id";
                    command.Parameters.Add("@nf_saida_manifesto_documento_carregamento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_carregamento_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        Resultado = true;
                    }


                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Resultado;


        }

        /// <summary>
        /// Only Keys[0] is used, bound as an Int. An empty Keys throws IndexOutOfRangeException,
        /// and no match returns null.
        /// </summary>
        public NfSaidaManifestoDocumentoCarregamento LocalizarRegistro(params object[] Keys)
        {


            NfSaidaManifestoDocumentoCarregamento model = null;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;
                    // The id is qualified with CAR because the base query also joins cidade.
                    command.CommandText = sSqlPadrao + " WHERE CAR.nf_saida_manifesto_documento_carregamento_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        if (reader.HasRows)
                        {
                            model = new NfSaidaManifestoDocumentoCarregamento();
                            reader.Read();
                            model.nf_saida_manifesto_documento_carregamento_id = reader.GetInt32(0);
                            model.nf_saida_manifesto_documento_id = reader.GetInt32(1);
                            model.cMunCarrega = reader.GetString(2);
                            model.dhIniViagem = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                            model.xMunCarrega = reader.GetString(4);
                            // cep turns NULL into "" and dhIniViagem turns NULL into null.
                            // cMunCarrega and the joined city name are read without a DBNull
                            // check.
                            model.cep = reader.IsDBNull(5) ? "" : reader.GetString(5);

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
        /// cWHERE is appended after the join, so it must start with WHERE and should qualify
        /// columns with CAR or C, e.g. "WHERE CAR.nf_saida_manifesto_documento_id = 7". An empty or
        /// null cWHERE returns every row that has a matching city. The query runs only when
        /// enumeration starts, and the reader holds the connection until enumeration ends.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoCarregamento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = System.Data.CommandType.Text;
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
                        yield return new NfSaidaManifestoDocumentoCarregamento()
                        {
                            nf_saida_manifesto_documento_carregamento_id = reader.GetInt32(0),
                            nf_saida_manifesto_documento_id = reader.GetInt32(1),
                            cMunCarrega = reader.GetString(2),
                            dhIniViagem = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            xMunCarrega = reader.GetString(4),
                            cep = reader.IsDBNull(5) ? "" : reader.GetString(5)

                        };
                    }

                }


            }


        }







    }
}
