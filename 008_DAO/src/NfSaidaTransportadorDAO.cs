/*
 * Stores and reads the carrier data of an outgoing note (nf_saida_transportador): carrier,
 * weights, vehicle plate and volume details. It works on a caller-owned, already-open
 * SqlConnection and creates and disposes one command per call. Inserts and updates write all
 * fields from the model, deletes go by the row's own id, and lookups go by the note id. None of
 * the methods takes a transaction.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class NfSaidaTransportadorDao
    {
        /// <summary>
        /// Shared connection supplied by the caller; it is never opened or closed here.
        /// </summary>
        SqlConnection _connection;

        public NfSaidaTransportadorDao(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Base SELECT for the readers, mapped by ordinal 0 to 11 in the order listed. The INNER
        /// JOIN to pessoa supplies the carrier's name and drops rows whose transportador_id has no
        /// pessoa. Only the nf_saida_transportador table carries the NOLOCK hint.
        /// </summary>
        string SqlPadrao = " SELECT T.nf_saida_transportador_id " +
        " ,T.nf_saida_id " +
        " ,T.transportador_id " +
        " ,P.nome_pessoa" +
        " ,T.peso_liquido " +
        " ,T.peso_bruto " +
        " ,T.placa " +
        " ,T.uf_placa " +
        " ,T.vol " +
        " ,T.qvol " +
        " ,T.esp " +
        " ,T.marca " +         
        "  FROM nf_saida_transportador T (NOLOCK) "+
        " INNER JOIN pessoa P ON (P.pessoa_id = T.transportador_id) ";

        /// <summary>
        /// Adds a carrier row for a note. The model comes back unchanged; its generated
        /// nf_saida_transportador_id is not read back.
        /// </summary>
        public NfSaidaTransportador InserirRegistro(NfSaidaTransportador model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                                   " INSERT INTO nf_saida_transportador " +
                                   "   (nf_saida_id, " + 
                                   "      transportador_id, " + 
                                   "     peso_liquido, " + 
                                   "     peso_bruto, " + 
                                   "     placa, " + 
                                   "     uf_placa, " + 
                                   "     vol, " + 
                                   "     qvol, " + 
                                   "     esp, " + 
                                   "     marca) " +
                                   "  VALUES " +
                                   "     (@nf_saida_id, " + 
                                   "      @transportador_id, " + 
                                   "     @peso_liquido, " + 
                                   "     @peso_bruto, " + 
                                   "     @placa, " + 
                                   "     @uf_placa, " + 
                                   "     @vol, " + 
                                   "     @qvol, " + 
                                   "     @esp, " + 
                                   "     @marca) ";

                    // Every field is bound from the model. A null string reference throws when the
                    // command executes, so callers pass "" for empty text.
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@transportador_id", SqlDbType.Int).Value = model.transportador_id;
                    cmd.Parameters.Add("@peso_liquido", SqlDbType.Decimal).Value = model.peso_liquido;
                    cmd.Parameters.Add("@peso_bruto", SqlDbType.Decimal).Value = model.peso_bruto;
                    cmd.Parameters.Add("@placa", SqlDbType.NVarChar).Value = model.placa;
                    cmd.Parameters.Add("@uf_placa", SqlDbType.NVarChar).Value = model.uf_placa;
                    cmd.Parameters.Add("@vol", SqlDbType.Int).Value = model.vol;
                    cmd.Parameters.Add("@qvol", SqlDbType.Int).Value = model.qvol;
                    cmd.Parameters.Add("@esp", SqlDbType.NVarChar).Value = model.esp;
                    cmd.Parameters.Add("@marca", SqlDbType.NVarChar).Value = model.marca;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Rewrites every carrier field of the row chosen by nf_saida_transportador_id. nf_saida_id
        /// is not in the SET, so a row stays with its note.
        /// </summary>
        public void AtualizarRegistro(NfSaidaTransportador model)
        {

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                        "UPDATE nf_saida_transportador " +
                        " SET transportador_id = @transportador_id," +
                        " peso_liquido = @peso_liquido," +
                        " peso_bruto = @peso_bruto ," +
                        " placa = @placa," +
                        " uf_placa = @uf_placa ," +
                        " vol = @vol," +
                        " qvol = @qvol ," +
                        " esp = @esp," +
                        " marca = @marca " +
                        "  WHERE nf_saida_transportador_id = @nf_saida_transportador_id";

                    // With an id that matches no row, the UPDATE changes nothing and no error is
                    // raised.
                    cmd.Parameters.Add("@nf_saida_transportador_id", SqlDbType.Int).Value = model.nf_saida_transportador_id;
                    cmd.Parameters.Add("@transportador_id", SqlDbType.Int).Value = model.transportador_id;
                    cmd.Parameters.Add("@peso_liquido", SqlDbType.Decimal).Value = model.peso_liquido;
                    cmd.Parameters.Add("@peso_bruto", SqlDbType.Decimal).Value = model.peso_bruto;
                    cmd.Parameters.Add("@placa", SqlDbType.NVarChar).Value = model.placa;
                    cmd.Parameters.Add("@uf_placa", SqlDbType.NVarChar).Value = model.uf_placa;
                    cmd.Parameters.Add("@vol", SqlDbType.Int).Value = model.vol;
                    cmd.Parameters.Add("@qvol", SqlDbType.Int).Value = model.qvol;
                    cmd.Parameters.Add("@esp", SqlDbType.NVarChar).Value = model.esp;
                    cmd.Parameters.Add("@marca", SqlDbType.NVarChar).Value = model.marca;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by nf_saida_transportador_id. Returns true when a row was removed and false when
        /// none matched.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaTransportador model)
        {
            bool result = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM nf_saida_transportador WHERE nf_saida_transportador_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.nf_saida_transportador_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Despite taking generic keys, Keys[0] is the note id (nf_saida_id), not the carrier row
        /// id. Returns the first matching row, or null when the note has no carrier data.
        /// </summary>
        public NfSaidaTransportador LocalizarRegistro(params object[] Keys)
        {
            NfSaidaTransportador model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    // Without ORDER BY, when a note has several carrier rows, which one is read
                    // first is not fixed.
                    cmd.CommandText = SqlPadrao + "  WHERE nf_saida_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];


                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new NfSaidaTransportador();
                            dr.Read();

                            model.nf_saida_transportador_id = dr.GetInt32(0);
                            model.nf_saida_id = dr.GetInt32(1);
                            model.transportador_id = dr.GetInt32(2);
                            model.Transportador = dr.GetString(3);
                            model.peso_liquido = dr.GetDecimal(4);
                            model.peso_bruto = dr.GetDecimal(5);
                            model.placa = dr.GetString(6);
                            model.uf_placa = dr.GetString(7);
                            model.vol = dr.GetInt32(8);
                            model.qvol = dr.GetInt32(9);
                            model.esp = dr.GetString(10);
                            model.marca = dr.GetString(11);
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
        /// Returns every carrier row of the note, with the carrier's name, as a DataTable; Fill
        /// opens and restores the connection state if it is closed.
        /// </summary>
        public DataTable getDataTable(int IdNfSaida)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;


                cmd.CommandText = SqlPadrao + " WHERE nf_saida_id=@Id";
                    
                    
                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdNfSaida;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataTable tb = new DataTable();
                    da.Fill(tb);
                    return tb;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
