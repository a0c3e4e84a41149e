/*
 * Stores and reads the vehicles attached to a manifest document in
 * nf_saida_manifesto_documento_veiculo, each row holding the document key, a tipo_veiculo number
 * and a veiculo_id. All methods create their own SqlCommand on one caller-owned connection that
 * must already be open. Insert and update join a transaction when one is passed. The two reads
 * share one SELECT and map its four columns by position, so column order and reader indexes must
 * change together.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class NfSaidaManifestoDocumentoVeiculoDAO
    {
        /// <summary>
        /// Connection owned and opened by the caller and used by every command here.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Without a WHERE clause; lookups append their own filter. Column order defines ordinals 0
        /// to 3 read below.
        /// </summary>
        private string sSqlPadrao = " SELECT nf_saida_manifesto_documento_veiculo_id, " +
                                    "           nf_saida_manifesto_documento_id , " +
                                    "        tipo_veiculo , " +
                                    "          veiculo_id " +
                                    "    FROM nf_saida_manifesto_documento_veiculo (NOLOCK) ";
        public NfSaidaManifestoDocumentoVeiculoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Adds one vehicle row, copies the generated key into the model and returns that same
        /// model.
        /// </summary>
        public NfSaidaManifestoDocumentoVeiculo InserirRegistro(NfSaidaManifestoDocumentoVeiculo model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // INSERT and SET share a batch, so SCOPE_IDENTITY() reports this row's
                    // identity only.
                    command.CommandText = " INSERT INTO nf_saida_manifesto_documento_veiculo (tipo_veiculo, veiculo_id" +
                                      "," +
                                      " nf_saida_manifesto_documento_id  " +
                                    " ) VALUES(@tipo_veiculo, @veiculo_id" +
                                      ", @nf_saida_manifesto_documento_id  " +
                                    " ) SET @id = SCOPE_IDENTITY()";

                    // Parameters bind by name, so their order here need not follow the column list
                    // in the INSERT.
                    command.Parameters.Add("@nf_saida_manifesto_documento_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;
                    command.Parameters.Add("@tipo_veiculo", SqlDbType.Int).Value = model.tipo_veiculo;
                    command.Parameters.Add("@veiculo_id", SqlDbType.Int).Value = model.veiculo_id;
                    // Receives the new key after execution; 0 only gives the parameter an integer
                    // type.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // With a pending transaction on the connection, SqlClient requires the command
                    // to be enlisted, so callers in one must pass it.
                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                    // Filled only after ExecuteNonQuery; e.g. identity 31 becomes the model's key
                    // 31.
                    model.nf_saida_manifesto_documento_veiculo_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Replaces both tipo_veiculo and veiculo_id of an existing row, found by its own key; the
        /// document link is left unchanged. No matching row raises no error.
        /// </summary>
        public void AtualizarRegistro(NfSaidaManifestoDocumentoVeiculo model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_saida_manifesto_documento_veiculo " +
                                        "     SET tipo_veiculo = @tipo_veiculo" +
                                        " , " +
                                        " veiculo_id = @veiculo_id " +
                                        "   WHERE nf_saida_manifesto_documento_veiculo_id = @nf_saida_manifesto_documento_veiculo_id";


                    command.Parameters.Add("@tipo_veiculo", SqlDbType.NVarChar).Value = model.tipo_veiculo;
                    command.Parameters.Add("@veiculo_id", SqlDbType.NVarChar).Value = model.veiculo_id;
                    command.Parameters.Add("@nf_saida_manifesto_documento_veiculo_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_veiculo_id;
                    if (Tran != null) { command.Transaction = Tran; }
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        /// <summary>
        /// Deletes one vehicle row by key; returns true when a row was removed and false when none
        /// matched.
        /// </summary>
        public Boolean ExcluirRegistro(NfSaidaManifestoDocumentoVeiculo model)
        {

            Boolean ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM nf_saida_manifesto_documento_veiculo " +
                                        " WHERE nf_saida_manifesto_documento_veiculo_id=@nf_saida_manifesto_documento_veiculo_id";
                    command.Parameters.Add("@nf_saida_manifesto_documento_veiculo_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_veiculo_id;
                    if (command.ExecuteNonQuery() > 0) { ret = true; };
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// Reads Keys[0] as the key and ignores other elements; an empty array fails before the
        /// query. Returns null when nothing matches.
        /// </summary>
        public NfSaidaManifestoDocumentoVeiculo LocalizarRegistro(params Object[] Keys)
        {
            NfSaidaManifestoDocumentoVeiculo ret = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE nf_saida_manifesto_documento_veiculo_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is read; HasRows picks between null and a filled
                        // object.
                        if (reader.HasRows)
                        {
                            ret = new NfSaidaManifestoDocumentoVeiculo();
                            reader.Read();
                            ret.nf_saida_manifesto_documento_veiculo_id = reader.GetInt32(0);
                            ret.nf_saida_manifesto_documento_id = reader.GetInt32(1);
                            // tipo_veiculo is kept as a plain integer; this class gives its values
                            // no meaning.
                            ret.tipo_veiculo = reader.GetInt32(2);
                            ret.veiculo_id = reader.GetInt32(3);

                        }
                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// Streams vehicle rows lazily. The query starts on first enumeration, and the open reader
        /// ties up the shared connection until enumeration finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoVeiculo> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Only an empty string returns all rows. Other text is appended as is and must
                // start with a space and its own keyword, e.g. " WHERE
                // nf_saida_manifesto_documento_id = 4".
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
                        // One object is yielded per row as it is read, so nothing is built ahead
                        // of the caller.
                        yield return new NfSaidaManifestoDocumentoVeiculo
                        {
                            nf_saida_manifesto_documento_veiculo_id = reader.GetInt32(0),
                            nf_saida_manifesto_documento_id = reader.GetInt32(1),
                            tipo_veiculo = reader.GetInt32(2),
                            veiculo_id = reader.GetInt32(3)
                        };
                    }
                }
            }
        }
    };
}
