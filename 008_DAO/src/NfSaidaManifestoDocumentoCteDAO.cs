using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class NfSaidaManifestoDocumentoCteDAO
    {
        SqlConnection _connection;
        string sSqlPadrao = @" SELECT nf_saida_manifesto_documento_cte_id,
            nf_saida_manifesto_documento_id , 
        chCTe, cod_cidade   FROM nf_saida_manifesto_documento_cte (NOLOCK) ";

        public NfSaidaManifestoDocumentoCteDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Insert a new record in the nf_saida_manifesto_documento_cte table.
        /// </summary>
        public NfSaidaManifestoDocumentoCte InserirRegistro(NfSaidaManifestoDocumentoCte model, SqlTransaction tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;


                    // The INSERT and SET @id = SCOPE_IDENTITY() run in one batch, so @id receives
                    // the identity generated by this INSERT.
                    command.CommandText = @" INSERT INTO nf_saida_manifesto_documento_cte (nf_saida_manifesto_documento_id ,  chCTe, cod_cidade   ) VALUES (@nf_saida_manifesto_documento_id ,  @chCTe, @cod_cidade   ) SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;
                    // cod_cidade is bound as NVarChar text, unlike the Int identifier columns.
                    command.Parameters.Add("@cod_cidade", System.Data.SqlDbType.NVarChar).Value = model.cod_cidade;
                    command.Parameters.Add("@chCTe", System.Data.SqlDbType.NVarChar).Value = model.chCTe;
                    // The 0 types this output parameter as Int. After execution its value becomes
                    // model.nf_saida_manifesto_documento_cte_id, and the same model is returned.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;



                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();

                    model.nf_saida_manifesto_documento_cte_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Update a record in the nf_saida_manifesto_documento_cte table.
        /// </summary>
        public void AtualizarRegistro(NfSaidaManifestoDocumentoCte model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;


                    // Changes cod_cidade and chCTe of the row matched by
                    // nf_saida_manifesto_documento_cte_id. The parent document id is left
                    // unchanged, and no row count is reported back.
                    command.CommandText = @" UPDATE nf_saida_manifesto_documento_cte
SET cod_cidade = @cod_cidade , 
  chCTe = @chCTe   WHERE nf_saida_manifesto_documento_cte_id = @nf_saida_manifesto_documento_cte_id";
                    command.Parameters.Add("@cod_cidade", System.Data.SqlDbType.NVarChar).Value = model.cod_cidade;
                    command.Parameters.Add("@chCTe", System.Data.SqlDbType.NVarChar).Value = model.chCTe;
                    command.Parameters.Add("@nf_saida_manifesto_documento_cte_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_cte_id;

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
        /// Delete a record in the nf_saida_manifesto_documento_cte table.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaManifestoDocumentoCte model)
        {
            // Deletes by the model's id only, with no transaction. It returns true if a row was
            // removed and false if the id did not exist.
            bool Resultado = false;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @"DELETE FROM nf_saida_manifesto_documento_cte  WHERE nf_saida_manifesto_documento_cte_id=@nf_saida_manifesto_documento_cte_id";
                    command.Parameters.Add("@nf_saida_manifesto_documento_cte_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_cte_id;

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
        /// Only Keys[0] is bound, as an Int. An empty Keys throws IndexOutOfRangeException, and an
        /// id with no row gives null.
        /// </summary>
        public NfSaidaManifestoDocumentoCte LocalizarRegistro(params object[] Keys)
        {


            NfSaidaManifestoDocumentoCte model = null;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE nf_saida_manifesto_documento_cte_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        // HasRows guards the single Read, so a missing id leaves model null. For a
                        // matching id, a NULL chCTe or cod_cidade becomes "".
                        if (reader.HasRows)
                        {
                            model = new NfSaidaManifestoDocumentoCte();
                            reader.Read();
                            model.nf_saida_manifesto_documento_cte_id = reader.GetInt32(0);
                            model.nf_saida_manifesto_documento_id = reader.GetInt32(1);
                            model.chCTe =reader.IsDBNull(2) ? "": reader.GetString(2);
                            model.cod_cidade = reader.IsDBNull(3) ? "" : reader.GetString(3);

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
        /// cWHERE is appended verbatim, so it must include the WHERE keyword, e.g. "WHERE
        /// nf_saida_manifesto_documento_id = 3". An empty or null value lists the whole table. The
        /// query runs on first enumeration, and the reader occupies the connection until
        /// enumeration completes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoCte> TodosRegistros(string cWHERE)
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
                        // Uses the same NULL-to-"" mapping as LocalizarRegistro, so callers cannot
                        // tell a NULL chCTe from an empty one.
                        yield return new NfSaidaManifestoDocumentoCte()
                        {
                            nf_saida_manifesto_documento_cte_id = reader.GetInt32(0),
                            nf_saida_manifesto_documento_id = reader.GetInt32(1),
                            chCTe = reader.IsDBNull(2) ? "" : reader.GetString(2),
                            cod_cidade = reader.IsDBNull(3) ? "" : reader.GetString(3)

                        };
                    }

                }


            }


        }







    }
}
