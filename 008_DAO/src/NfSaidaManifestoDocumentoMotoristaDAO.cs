/*
 * Stores and reads the rows that tie a manifest document to drivers in
 * nf_saida_manifesto_documento_motorista, using a SqlConnection handed in by the caller. Each
 * method builds its own SqlCommand on that shared connection and never opens or closes it, so the
 * caller must open it before any call. Insert and update join the caller's transaction when one is
 * passed. Both lookups reuse one SELECT that joins motorista to add the driver's name and cpf.
 * Rows are mapped by column position, so the SELECT text and the reader indexes must stay in step.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class NfSaidaManifestoDocumentoMotoristaDAO
    {
        /// <summary>
        /// Supplied by the caller and shared by every command here; this class never opens, closes
        /// or disposes it.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = " SELECT M.nf_saida_manifesto_documento_motorista_id, " +
                                    "           M.nf_saida_manifesto_documento_id , " +
                                    "        M.motorista_id , " +
                                    "          MT.nome_motorista , " +
                                    "        MT.cpf " +
                                    "    FROM nf_saida_manifesto_documento_motorista  M (NOLOCK) " +
                                    " INNER JOIN motorista MT(NOLOCK) ON(MT.motorista_id = M.motorista_id) ";
        public NfSaidaManifestoDocumentoMotoristaDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Inserts one link row, writes the generated key into the model and returns the same
        /// instance it received.
        /// </summary>
        public NfSaidaManifestoDocumentoMotorista InserirRegistro(NfSaidaManifestoDocumentoMotorista model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // INSERT and SET run as one batch on one command, so SCOPE_IDENTITY() returns
                    // the identity created by this INSERT and not one from another scope.
                    command.CommandText = " INSERT INTO nf_saida_manifesto_documento_motorista (motorista_id" +
                                      "," +
                                      " nf_saida_manifesto_documento_id  " +
                                    " ) VALUES(@motorista_id" +
                                      ", @nf_saida_manifesto_documento_id  " +
                                    " ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@nf_saida_manifesto_documento_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;
                    command.Parameters.Add("@motorista_id", SqlDbType.Int).Value = model.motorista_id;
                    // Carries the new key back; the initial 0 only gives the parameter an integer
                    // type before execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // A null transaction lets the command run on its own. SqlClient refuses to run
                    // a command that is not enlisted while the connection has a pending
                    // transaction, so callers inside one must pass it.
                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                    // The output value is filled only after execution; if the table issues
                    // identity 57, the model's key becomes 57.
                    model.nf_saida_manifesto_documento_motorista_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Changes only the driver of an existing link, located by the link's own key; the document
        /// it belongs to is left as it was. A key that matches no row raises no error.
        /// </summary>
        public void AtualizarRegistro(NfSaidaManifestoDocumentoMotorista model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_saida_manifesto_documento_motorista " +
                                        "     SET motorista_id = @motorista_id " +
                                        "   WHERE nf_saida_manifesto_documento_motorista_id = @nf_saida_manifesto_documento_motorista_id";


                    command.Parameters.Add("@motorista_id", SqlDbType.NVarChar).Value = model.motorista_id;
                    command.Parameters.Add("@nf_saida_manifesto_documento_motorista_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_motorista_id;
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
        /// Deletes one link by its key; returns true when at least one row was removed and false
        /// when nothing matched.
        /// </summary>
        public Boolean ExcluirRegistro(NfSaidaManifestoDocumentoMotorista model)
        {

            Boolean ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM nf_saida_manifesto_documento_motorista " +
                                        " WHERE nf_saida_manifesto_documento_motorista_id=@nf_saida_manifesto_documento_motorista_id";
                    command.Parameters.Add("@nf_saida_manifesto_documento_motorista_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_motorista_id;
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
        /// Takes the key from Keys[0] and ignores any further elements; an empty array fails on the
        /// index before any query runs. Returns null when no row matches.
        /// </summary>
        public NfSaidaManifestoDocumentoMotorista LocalizarRegistro(params Object[] Keys)
        {
            NfSaidaManifestoDocumentoMotorista ret = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Qualified with the alias M that the shared SELECT gives the link table.
                    command.CommandText = sSqlPadrao + " WHERE M.nf_saida_manifesto_documento_motorista_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows chooses between null and a filled object; only the first row is
                        // read.
                        if (reader.HasRows)
                        {
                            ret = new NfSaidaManifestoDocumentoMotorista();
                            reader.Read();
                            ret.nf_saida_manifesto_documento_motorista_id = reader.GetInt32(0);
                            ret.nf_saida_manifesto_documento_id = reader.GetInt32(1);
                            ret.motorista_id = reader.GetInt32(2);
                            // Name and cpf come from the joined motorista row, so a link whose
                            // driver has no motorista row is dropped by the INNER JOIN and is not
                            // found.
                            ret.nome = reader.GetString(3);
                            ret.cpf = reader.GetString(4);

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
        /// Streams link rows, optionally filtered by text appended after the shared SELECT. As an
        /// iterator, it runs no query until enumeration starts, and the command and reader stay
        /// open on the shared connection until enumeration ends or the enumerator is disposed.
        /// Without MARS, the caller must finish or dispose it before using that connection again.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoMotorista> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Only the empty string selects every row. A non-empty value is appended as is, so
                // it must bring its own leading space and keyword, e.g. " WHERE M.motorista_id =
                // 3", and use the M or MT alias.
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
                        // Each object is built and handed over as its row is read, so results
                        // exist only as the caller advances.
                        yield return new NfSaidaManifestoDocumentoMotorista
                        {
                            nf_saida_manifesto_documento_motorista_id = reader.GetInt32(0),
                            nf_saida_manifesto_documento_id = reader.GetInt32(1),
                            motorista_id = reader.GetInt32(2),
                            nome = reader.GetString(3),
                            cpf = reader.GetString(4)
                        };
                    }
                }
            }
        }
    };
}
