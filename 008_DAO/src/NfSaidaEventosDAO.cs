using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using POJOS;

namespace DAO
{
    public class NfSaidaEventosDAO
    {
        /// <summary>
        /// Owned by the caller; each method creates its own command on it.
        /// </summary>
        private SqlConnection _connection;
        string sSqlPadrao = "SELECT nf_saida_eventos_id, nf_saida_id, observacao, fuso_horario, data_hora,   uf, tipo_evento, usuario_cadastro_id, xml      FROM nf_saida_eventos (NOLOCK)";
        public NfSaidaEventosDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        /// <summary>
        /// Inserts the model and writes the generated key back into model.nf_saida_eventos_id
        /// before returning the same object; Tran may be null.
        /// </summary>
        public NfSaidaEventos InserirRegistro(NfSaidaEventos model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY returns the identity generated in this batch's own scope, so
                    // rows inserted by triggers elsewhere do not change the id handed back through
                    // @id.
                    command.CommandText = "INSERT INTO nf_saida_eventos(nf_saida_id, observacao , fuso_horario , data_hora, uf ,  tipo_evento,  usuario_cadastro_id, xml )  VALUES(  @nf_saida_id, @observacao , @fuso_horario , @data_hora, @uf ,  @tipo_evento,  @usuario_cadastro_id, @xml ) SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    command.Parameters.Add("@xml", SqlDbType.NVarChar).Value = model.Xml;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@fuso_horario", SqlDbType.NVarChar).Value = model.fuso_horario;
                    command.Parameters.Add("@data_hora", SqlDbType.NVarChar).Value = model.data_hora;
                    command.Parameters.Add("@uf", SqlDbType.NVarChar).Value = model.uf;
                    command.Parameters.Add("@tipo_evento", SqlDbType.NVarChar).Value = model.tipo_evento;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // Output parameter seeded with 0; after ExecuteNonQuery it holds the new
                    // identity.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    
                    // A non-null transaction must belong to _connection; with null the insert
                    // commits on its own.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                    // Reads the output parameter back as the new key, so the caller gets the id
                    // without a second query.
                    model.nf_saida_eventos_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }

                return model;

            }
            catch (Exception e)
            {
                // Logs through MsgErroException.GeraMsgException and then rethrows, so the caller
                // still sees the failure.
                MsgErroException.GeraMsgException("Metodo : AliquotaEcfDAO.InserirRegistro\n Erro :" + e.Message);
                throw e;
            }

        }

        /// <summary>
        /// Only Keys[0] is used, as the nf_saida_eventos_id; returns null when no row matches.
        /// </summary>
        public NfSaidaEventos LocalizarRegistro(params object[] Keys)
        {
            NfSaidaEventos nfSaidaEventos = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE nf_saida_eventos_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            nfSaidaEventos = new NfSaidaEventos();
                            // Only the first row is read; any further rows are ignored.
                            reader.Read();
                            nfSaidaEventos.nf_saida_eventos_id = reader.GetInt32(0);
                            nfSaidaEventos.nf_saida_id = reader.GetInt32(1);
                            // Columns 2 to 4 are read with GetString directly, so a NULL in them
                            // throws here, while columns 5 to 8 map NULL to "" or 0.
                            nfSaidaEventos.observacao = reader.GetString(2);
                            nfSaidaEventos.fuso_horario = reader.GetString(3) ;
                            nfSaidaEventos.data_hora = reader.GetString(4);
                            nfSaidaEventos.uf = !reader.IsDBNull(5) ? reader.GetString(5) : "";
                            nfSaidaEventos.tipo_evento = !reader.IsDBNull(6) ? reader.GetString(6) : "";
                            nfSaidaEventos.usuario_cadastro_id = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0;
                            nfSaidaEventos.Xml = !reader.IsDBNull(8) ? reader.GetString(8) : "";
                        }
                    }

                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return nfSaidaEventos;
        }


        /// <summary>
        /// Replaces only the xml column. If no row matches both nf_saida_id and
        /// nf_saida_eventos_id, nothing changes and no error is raised.
        /// </summary>
        public void AtualizarXmlRetorno(NfSaidaEventos model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE nf_saida_eventos      SET xml = @xml_retorno    WHERE nf_saida_id = @nf_saida_id AND nf_saida_eventos_id = @nf_saida_eventos_id";
                    command.Parameters.Add("@nf_saida_eventos_id", SqlDbType.Int).Value = model.nf_saida_eventos_id;
                    command.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = model.Xml;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;


                    // No transaction is attached, so the update commits on its own.
                    command.ExecuteNonQuery();

                }


            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : NfSaidaEventosDAO.AtualizarXmlRetorno\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Counts the events stored for one nf_saida_id; a note with no events gives 0.
        /// </summary>
        public int TotalEventos(int idNota )
        {
            int total = 0;
            try
            {
               string sSqlTotal = "SELECT COUNT(*) FROM nf_saida_eventos (NOLOCK)";

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlTotal + " WHERE nf_saida_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = idNota;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                          
                            reader.Read();
                            // COUNT(*) always returns exactly one row, so this reads the count
                            // even when it is 0.
                            total = reader.GetInt32(0);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return total;
        }



        /// <summary>
        /// cWHERE is appended verbatim after the base query, so it must begin with a space and its
        /// own keyword, e.g. " WHERE nf_saida_id = 5". An empty string returns every row.
        /// </summary>
        public IEnumerable<NfSaidaEventos> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }

                // Because this is an iterator, the query runs only when enumeration starts, and
                // the reader stays open until enumeration ends or the enumerator is disposed.
                // Meanwhile the connection cannot run another command unless MARS is enabled.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Same mapping as LocalizarRegistro, including the NULL defaults for
                        // columns 5 to 8.
                        yield return new NfSaidaEventos()
                        {
                            nf_saida_eventos_id = reader.GetInt32(0),
                            nf_saida_id = reader.GetInt32(1),
                            observacao = reader.GetString(2),
                            fuso_horario = reader.GetString(3) ,
                            data_hora = reader.GetString(4),
                            uf = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            tipo_evento = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            usuario_cadastro_id = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0,
                            Xml = !reader.IsDBNull(8) ? reader.GetString(8) : ""

                        };
                    }
                }
            }
        }

    }



}
