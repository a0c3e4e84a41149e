/*
 * Stores and reads the unloading places (municipality code and postal code) attached to a
 * manifest, one row per place in nf_saida_manifesto_documento_descarregamento, linked through
 * nf_saida_manifesto_documento_id. Writes take an optional transaction and return the new identity
 * on insert. Reads go through a shared SELECT that inner-joins cidade to add the municipality
 * name, which is mapped into xMunDescarga by column position.
 */
using System;
using POJOS;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace DAO
{
    /// <summary>
    /// Holds only the caller's connection and the base SELECT. The caller opens the connection and
    /// keeps it open, as for the manifest DAO.
    /// </summary>
    public class NfSaidaManifestoDocumentoDescarregamentoDAO 
    {
        private SqlConnection _connection;
        string sSqlPadrao = @" SELECT D.nf_saida_manifesto_documento_descarregamento_id,
            D.nf_saida_manifesto_documento_id ,
         D.cMunDescarga  ,
         C.nome_cidade,
               D.cep  FROM nf_saida_manifesto_documento_descarregamento D (NOLOCK) 
 INNER JOIN cidade C(NOLOCK) ON(C.cod_cidade = D.cMunDescarga) ";
        public NfSaidaManifestoDocumentoDescarregamentoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        public NfSaidaManifestoDocumentoDescarregamento InserirRegistro(NfSaidaManifestoDocumentoDescarregamento model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" INSERT INTO nf_saida_manifesto_documento_descarregamento 
        ( cMunDescarga , cep,  nf_saida_manifesto_documento_id  
        ) VALUES 
        ( @cMunDescarga , @cep,  @nf_saida_manifesto_documento_id   
        ) SET @id = SCOPE_IDENTITY()";
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;
cmd.Parameters.Add("@cMunDescarga", System.Data.SqlDbType.NVarChar).Value = model.cMunDescarga;
cmd.Parameters.Add("@cep", System.Data.SqlDbType.NVarChar).Value = model.cep;
                    // An output parameter seeded with 0; Convert.ToInt32 turns the decimal
                    // SCOPE_IDENTITY value into the int id.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.ExecuteNonQuery();
                    model.nf_saida_manifesto_documento_descarregamento_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return model;
        }
        /// <summary>
        /// Changes only the municipality code and the postal code; the parent link cannot be moved
        /// through this method. xMunDescarga is never written, since it always comes from the
        /// cidade join on read.
        /// </summary>
        public void AtualizarRegistro(NfSaidaManifestoDocumentoDescarregamento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_saida_manifesto_documento_descarregamento 
     SET cMunDescarga = @cMunDescarga , 
       cep = @cep  WHERE nf_saida_manifesto_documento_descarregamento_id = @nf_saida_manifesto_documento_descarregamento_id";

cmd.Parameters.Add("@cMunDescarga", System.Data.SqlDbType.NVarChar).Value = model.cMunDescarga;
cmd.Parameters.Add("@cep", System.Data.SqlDbType.NVarChar).Value = model.cep;
cmd.Parameters.Add("@nf_saida_manifesto_documento_descarregamento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_descarregamento_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        /// <summary>
        /// Removes one unloading place by its own id and returns true if a row was deleted. Other
        /// places on the same manifest are left in place.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaManifestoDocumentoDescarregamento model)
        {
            bool result = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM nf_saida_manifesto_documento_descarregamento " +
                        " WHERE nf_saida_manifesto_documento_descarregamento_id=@nf_saida_manifesto_documento_descarregamento_id";
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_descarregamento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_descarregamento_id;
                    if (cmd.ExecuteNonQuery() > 0)
                        result = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Only Keys[0] is used, as the descarregamento id; an empty argument list throws before
        /// any query. Returns null when the id is missing or when its municipality code has no
        /// cidade match.
        /// </summary>
        public NfSaidaManifestoDocumentoDescarregamento LocalizarRegistro(params object[] Keys)
        {
            NfSaidaManifestoDocumentoDescarregamento model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE D.nf_saida_manifesto_documento_descarregamento_id=@Id";
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new NfSaidaManifestoDocumentoDescarregamento();
                            reader.Read();
                            model.nf_saida_manifesto_documento_descarregamento_id = reader.GetInt32(0);
                            model.nf_saida_manifesto_documento_id = reader.GetInt32(1);
                            model.cMunDescarga = reader.GetString(2);
                            // Read without a null check because the inner join guarantees a cidade
                            // row; a NULL nome_cidade would still throw here. Only cep is
                            // defaulted to "".
                            model.xMunDescarga = reader.GetString(3);
                            model.cep = !reader.IsDBNull(4) ? reader.GetString(4) : "";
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
        /// Lazy iterator over every unloading place the filter selects. The reader holds the
        /// connection until enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoDescarregamento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                // cWHERE is appended as is, for example "WHERE D.nf_saida_manifesto_documento_id =
                // 5" to list one manifest's places. An empty string returns every joined row.
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaManifestoDocumentoDescarregamento()
                        {
 nf_saida_manifesto_documento_descarregamento_id = reader.GetInt32(0),
 nf_saida_manifesto_documento_id = reader.GetInt32(1),
 cMunDescarga = reader.GetString(2),
xMunDescarga = reader.GetString(3),
cep = !reader.IsDBNull(4) ? reader.GetString(4):""
                        };
                    }
                }
            }
        }
    }
}
