using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class NfSaidaManifestoDocumentoPercursoDAO
    {
        /// <summary>
        /// Caller-owned connection shared by all commands; this class never opens or closes it.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Has no WHERE, so the lookups append their own. The column order fixes ordinals 0 to 2
        /// used when reading.
        /// </summary>
        private string sSqlPadrao = " SELECT nf_saida_manifesto_documento_percurso_id, " +
                                    "           nf_saida_manifesto_documento_id , " +
                                    "        UFPer " +
                                    "    FROM nf_saida_manifesto_documento_percurso (NOLOCK) ";
        public NfSaidaManifestoDocumentoPercursoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Adds one route entry and stores the generated key in the model, which is returned as the
        /// same instance.
        /// </summary>
        public NfSaidaManifestoDocumentoPercurso InserirRegistro(NfSaidaManifestoDocumentoPercurso model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SET runs in the same batch as the INSERT, so SCOPE_IDENTITY() yields this
                    // row's identity.
                    command.CommandText = " INSERT INTO nf_saida_manifesto_documento_percurso (nf_saida_manifesto_documento_id" +
                                      "," +
                                      " UFPer  " +
                                    " ) VALUES(@nf_saida_manifesto_documento_id" +
                                      ", @UFPer  " +
                                    " ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@nf_saida_manifesto_documento_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;
                    // No size is given, so SqlClient sizes the NVarChar parameter from the length
                    // of the value sent.
                    command.Parameters.Add("@UFPer", SqlDbType.NVarChar).Value = model.UFPer;
                    // Output parameter for the new key; the initial 0 only sets its type.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // Passing the transaction is required whenever one is pending on the
                    // connection, because SqlClient rejects unenlisted commands in that state.
                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                    // Read after execution, when the output has been filled; e.g. identity 12
                    // becomes the model's key 12.
                    model.nf_saida_manifesto_documento_percurso_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Rewrites only UFPer of an existing entry, found by its own key; the document link set at
        /// insert is not touched. No matching row raises no error.
        /// </summary>
        public void AtualizarRegistro(NfSaidaManifestoDocumentoPercurso model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_saida_manifesto_documento_percurso " +
                                        "     SET UFPer = @UFPer " +
                                        "   WHERE nf_saida_manifesto_documento_percurso_id = @nf_saida_manifesto_documento_percurso_id";


                    command.Parameters.Add("@UFPer", SqlDbType.NVarChar).Value = model.UFPer;
                    command.Parameters.Add("@nf_saida_manifesto_documento_percurso_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_percurso_id;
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
        /// Removes one entry by key; true when a row was deleted and false when the key matched
        /// nothing.
        /// </summary>
        public Boolean ExcluirRegistro(NfSaidaManifestoDocumentoPercurso model)
        {

            Boolean ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM nf_saida_manifesto_documento_percurso " +
                                        " WHERE nf_saida_manifesto_documento_percurso_id=@nf_saida_manifesto_documento_percurso_id";
                    command.Parameters.Add("@nf_saida_manifesto_documento_percurso_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_percurso_id;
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
        /// Uses only Keys[0], which must exist; returns null when no entry has that key.
        /// </summary>
        public NfSaidaManifestoDocumentoPercurso LocalizarRegistro(params Object[] Keys)
        {
            NfSaidaManifestoDocumentoPercurso ret = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE nf_saida_manifesto_documento_percurso_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is read; HasRows decides between null and a filled
                        // object.
                        if (reader.HasRows)
                        {
                            ret = new NfSaidaManifestoDocumentoPercurso();
                            reader.Read();
                            ret.nf_saida_manifesto_documento_percurso_id = reader.GetInt32(0);
                            ret.nf_saida_manifesto_documento_id = reader.GetInt32(1);
                            ret.UFPer = reader.GetString(2);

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
        /// Lazily streams route entries; the query runs on first enumeration, and the reader holds
        /// the connection until enumeration finishes or is disposed.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoPercurso> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty string returns every entry. Any other value is appended as is and needs
                // its own leading space and keyword, e.g. " WHERE nf_saida_manifesto_documento_id
                // = 8".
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
                        // One object per row, yielded as each row is read.
                        yield return new NfSaidaManifestoDocumentoPercurso
                        {
                            nf_saida_manifesto_documento_percurso_id = reader.GetInt32(0),
                            nf_saida_manifesto_documento_id = reader.GetInt32(1),
                            UFPer = reader.GetString(2)
                        };
                    }
                }
            }
        }
    };
}
