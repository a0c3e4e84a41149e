using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class RacaDAO : IDao<Raca>, IDisposable
    {
        /// <summary>
        /// Owned by the caller: it is stored as given and every method builds its commands on it,
        /// so it must already be open. Dispose leaves it untouched.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Shared SELECT for both read methods. Each column's position here is the index the
        /// readers use, from 0 for raca_id to 23 for usuario_alteracao_id, so inserting or
        /// reordering a column shifts every later GetXxx call. The NOLOCK hint reads without taking
        /// shared locks, which in SQL Server also means uncommitted rows can be returned. The
        /// trailing space lets a clause be appended directly.
        /// </summary>
        private string sSqlPadrao =
              " SELECT raca_id " +
              "   , nome_raca " +
              "   , idade_minima_inseminacao " +
              "   , idade_maxima_inseminacao " +
              "   , idade_maxima_primeiro_parto " +
              "   , idade_maxima_proxima_cobertura " +
              "   , dias_pos_parto " +
              "   , peso_desmama_macho " +
              "   , peso_desmama_femea " +
              "   , peso_primeiro_ano_macho " +
              "   , peso_primeiro_ano_femea " +
              "   , ganhopeso_diario_primeiro_ano_macho " +
              "   , ganhopeso_diario_primeiro_ano_femea " +
              "   , peso_primeiro_18meses_macho " +
              "   , peso_primeiro_18meses_femea " +
              "   , ganhopeso_diario_primeiro_18meses_macho " +
              "   , ganhopeso_diario_primeiro_18meses_femea " +
              "   , qtde_dias_dignostico_monta " +
              "   , qtde_dias_dignostico_iatf " +
              "   , qtde_dias_gestacao " +
              "   , data_cadastro " +
              "   , usuario_cadastro_id " +
              "   , data_ultima_alteracao " +
              "   , usuario_alteracao_id " +
              "   FROM raca (NOLOCK) ";

        public RacaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and returns the same model instance with raca_id set to the identity the
        /// database generated. The other properties are sent as they are, without checks.
        /// </summary>
        public Raca InserirRegistro(Raca model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // data_cadastro, data_ultima_alteracao and usuario_alteracao_id are not in the
                    // column list, so on a new row their values come from the table definition,
                    // not the model. SET @id = SCOPE_IDENTITY() runs in the same batch, so it
                    // returns the identity produced by this INSERT and not one from another
                    // session or a trigger.
                    command.CommandText =
                        " INSERT INTO raca " +
                        " (nome_raca " +
                        " , idade_minima_inseminacao " +
                        " , idade_maxima_inseminacao " +
                        " , idade_maxima_primeiro_parto " +
                        " , idade_maxima_proxima_cobertura " +
                        " , dias_pos_parto " +
                        " , peso_desmama_macho " +
                        " , peso_desmama_femea " +
                        " , peso_primeiro_ano_macho " +
                        " , peso_primeiro_ano_femea " +
                        " , ganhopeso_diario_primeiro_ano_macho " +
                        " , ganhopeso_diario_primeiro_ano_femea " +
                        " , peso_primeiro_18meses_macho " +
                        " , peso_primeiro_18meses_femea " +
                        " , ganhopeso_diario_primeiro_18meses_macho " +
                        " , ganhopeso_diario_primeiro_18meses_femea " +
                        " , qtde_dias_dignostico_monta " +
                        " , qtde_dias_dignostico_iatf " +
                        " , qtde_dias_gestacao " +
                        " , usuario_cadastro_id " +
                        " ) VALUES " +
                        " (@nome_raca " +
                        " , @idade_minima_inseminacao " +
                        " , @idade_maxima_inseminacao " +
                        " , @idade_maxima_primeiro_parto " +
                        " , @idade_maxima_proxima_cobertura " +
                        " , @dias_pos_parto " +
                        " , @peso_desmama_macho " +
                        " , @peso_desmama_femea " +
                        " , @peso_primeiro_ano_macho " +
                        " , @peso_primeiro_ano_femea " +
                        " , @ganhopeso_diario_primeiro_ano_macho " +
                        " , @ganhopeso_diario_primeiro_ano_femea " +
                        " , @peso_primeiro_18meses_macho " +
                        " , @peso_primeiro_18meses_femea " +
                        " , @ganhopeso_diario_primeiro_18meses_macho " +
                        " , @ganhopeso_diario_primeiro_18meses_femea " +
                        " , @qtde_dias_dignostico_monta " +
                        " , @qtde_dias_dignostico_iatf " +
                        " , @qtde_dias_gestacao " +
                        " , @usuario_cadastro_id " +
                        " ) SET @id = SCOPE_IDENTITY()";


                    command.Parameters.Add("@nome_raca", SqlDbType.NVarChar).Value = model.nome_raca;
                    command.Parameters.Add("@idade_minima_inseminacao", SqlDbType.Int).Value = model.idade_minima_inseminacao;
                    command.Parameters.Add("@idade_maxima_inseminacao", SqlDbType.Int).Value = model.idade_maxima_inseminacao;
                    command.Parameters.Add("@idade_maxima_primeiro_parto", SqlDbType.Int).Value = model.idade_maxima_primeiro_parto;
                    command.Parameters.Add("@idade_maxima_proxima_cobertura", SqlDbType.Int).Value = model.idade_maxima_proxima_cobertura;
                    command.Parameters.Add("@dias_pos_parto", SqlDbType.Int).Value = model.dias_pos_parto;
                    command.Parameters.Add("@peso_desmama_macho", SqlDbType.Decimal).Value = model.peso_desmama_macho;
                    command.Parameters.Add("@peso_desmama_femea", SqlDbType.Decimal).Value = model.peso_desmama_femea;
                    command.Parameters.Add("@peso_primeiro_ano_macho", SqlDbType.Decimal).Value = model.peso_primeiro_ano_macho;
                    command.Parameters.Add("@peso_primeiro_ano_femea", SqlDbType.Decimal).Value = model.peso_primeiro_ano_femea;
                    command.Parameters.Add("@ganhopeso_diario_primeiro_ano_macho", SqlDbType.Decimal).Value = model.ganhopeso_diario_primeiro_ano_macho;
                    command.Parameters.Add("@ganhopeso_diario_primeiro_ano_femea", SqlDbType.Decimal).Value = model.ganhopeso_diario_primeiro_ano_femea;
                    command.Parameters.Add("@peso_primeiro_18meses_macho", SqlDbType.Decimal).Value = model.peso_primeiro_18meses_macho;
                    command.Parameters.Add("@peso_primeiro_18meses_femea", SqlDbType.Decimal).Value = model.peso_primeiro_18meses_femea;
                    command.Parameters.Add("@ganhopeso_diario_primeiro_18meses_macho", SqlDbType.Decimal).Value = model.ganhopeso_diario_primeiro_18meses_macho;
                    command.Parameters.Add("@ganhopeso_diario_primeiro_18meses_femea", SqlDbType.Decimal).Value = model.ganhopeso_diario_primeiro_18meses_femea;
                    // These two day counts are bound as Decimal and qtde_dias_gestacao as Int,
                    // matching the property types in Raca. Changing one side means changing the
                    // other and the matching GetDecimal or GetInt32 calls in both readers.
                    command.Parameters.Add("@qtde_dias_dignostico_monta", SqlDbType.Decimal).Value = model.qtde_dias_dignostico_monta;
                    command.Parameters.Add("@qtde_dias_dignostico_iatf", SqlDbType.Decimal).Value = model.qtde_dias_dignostico_iatf;
                    command.Parameters.Add("@qtde_dias_gestacao", SqlDbType.Int).Value = model.qtde_dias_gestacao;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // Output parameter that receives SCOPE_IDENTITY(). The initial 0 only gives it
                    // an int type and is overwritten when the batch runs.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    // The output value is converted to int and written into the model. For
                    // example, with a new identity of 15 the caller's object comes back with
                    // raca_id 15, ready for later updates or deletes.
                    model.raca_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a constraint violation or a closed connection, is first
                // reported through MsgErroException.GeraMsgException with the method name and
                // error text. It is then thrown again, so the caller still receives the exception
                // and raca_id is left unchanged.
                MsgErroException.GeraMsgException("Metodo : RacaDAO.InserirRegistro\n Erro :" + ex.Message);
                throw (ex);

            }
            return model;
        }
        /// <summary>
        /// Overwrites every editable column of the row whose raca_id matches the model, plus the
        /// two last-change audit columns. data_cadastro and usuario_cadastro_id are not in the SET
        /// list, so the original creation data is kept.
        /// </summary>
        public void AtualizarRegistro(Raca model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE raca " +
                    "     SET nome_raca = @nome_raca, " +
                    "  idade_minima_inseminacao = @idade_minima_inseminacao, " +
                    " idade_maxima_inseminacao  = @idade_maxima_inseminacao, " +
                    " idade_maxima_primeiro_parto  = @idade_maxima_primeiro_parto, " +
                    " idade_maxima_proxima_cobertura  = @idade_maxima_proxima_cobertura, " +
                    " dias_pos_parto = @dias_pos_parto, " +
                    " peso_desmama_macho = @peso_desmama_macho, " +
                    " peso_desmama_femea  = @peso_desmama_femea, " +
                    " peso_primeiro_ano_macho = @peso_primeiro_ano_macho, " +
                    " peso_primeiro_ano_femea = @peso_primeiro_ano_femea, " +
                    " ganhopeso_diario_primeiro_ano_macho = @ganhopeso_diario_primeiro_ano_macho, " +
                    " ganhopeso_diario_primeiro_ano_femea = @ganhopeso_diario_primeiro_ano_femea, " +
                    " peso_primeiro_18meses_macho = @peso_primeiro_18meses_macho, " +
                    " peso_primeiro_18meses_femea = @peso_primeiro_18meses_femea, " +
                    " ganhopeso_diario_primeiro_18meses_macho = @ganhopeso_diario_primeiro_18meses_macho, " +
                    " ganhopeso_diario_primeiro_18meses_femea = @ganhopeso_diario_primeiro_18meses_femea, " +
                    " qtde_dias_dignostico_monta = @qtde_dias_dignostico_monta, " +
                    " qtde_dias_dignostico_iatf = @qtde_dias_dignostico_iatf, " +
                    " qtde_dias_gestacao = @qtde_dias_gestacao, " +
                    " data_ultima_alteracao = @data_ultima_alteracao, " +
                    " usuario_alteracao_id = @usuario_alteracao_id " +
                    " WHERE raca_id = @raca_id";



                    command.Parameters.Add("@nome_raca", SqlDbType.NVarChar).Value = model.nome_raca;
                    command.Parameters.Add("@idade_minima_inseminacao", SqlDbType.Int).Value = model.idade_minima_inseminacao;
                    command.Parameters.Add("@idade_maxima_inseminacao", SqlDbType.Int).Value = model.idade_maxima_inseminacao;
                    command.Parameters.Add("@idade_maxima_primeiro_parto", SqlDbType.Int).Value = model.idade_maxima_primeiro_parto;
                    command.Parameters.Add("@idade_maxima_proxima_cobertura", SqlDbType.Int).Value = model.idade_maxima_proxima_cobertura;
                    command.Parameters.Add("@dias_pos_parto", SqlDbType.Int).Value = model.dias_pos_parto;
                    command.Parameters.Add("@peso_desmama_macho", SqlDbType.Decimal).Value = model.peso_desmama_macho;
                    command.Parameters.Add("@peso_desmama_femea", SqlDbType.Decimal).Value = model.peso_desmama_femea;
                    command.Parameters.Add("@peso_primeiro_ano_macho", SqlDbType.Decimal).Value = model.peso_primeiro_ano_macho;
                    command.Parameters.Add("@peso_primeiro_ano_femea", SqlDbType.Decimal).Value = model.peso_primeiro_ano_femea;
                    command.Parameters.Add("@ganhopeso_diario_primeiro_ano_macho", SqlDbType.Decimal).Value = model.ganhopeso_diario_primeiro_ano_macho;
                    command.Parameters.Add("@ganhopeso_diario_primeiro_ano_femea", SqlDbType.Decimal).Value = model.ganhopeso_diario_primeiro_ano_femea;
                    command.Parameters.Add("@peso_primeiro_18meses_macho", SqlDbType.Decimal).Value = model.peso_primeiro_18meses_macho;
                    command.Parameters.Add("@peso_primeiro_18meses_femea", SqlDbType.Decimal).Value = model.peso_primeiro_18meses_femea;
                    command.Parameters.Add("@ganhopeso_diario_primeiro_18meses_macho", SqlDbType.Decimal).Value = model.ganhopeso_diario_primeiro_18meses_macho;
                    command.Parameters.Add("@ganhopeso_diario_primeiro_18meses_femea", SqlDbType.Decimal).Value = model.ganhopeso_diario_primeiro_18meses_femea;
                    command.Parameters.Add("@qtde_dias_dignostico_monta", SqlDbType.Decimal).Value = model.qtde_dias_dignostico_monta;
                    command.Parameters.Add("@qtde_dias_dignostico_iatf", SqlDbType.Decimal).Value = model.qtde_dias_dignostico_iatf;
                    command.Parameters.Add("@qtde_dias_gestacao", SqlDbType.Int).Value = model.qtde_dias_gestacao;



                    // The last-change date and user are taken from the model, not generated here,
                    // so the caller has to set them before calling.
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    command.Parameters.Add("@raca_id", SqlDbType.Int).Value = model.raca_id;

                    // The affected-row count is discarded, so an id that matches no row completes
                    // without error and changes nothing.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : RacaDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw (ex);
            }
        }
        /// <summary>
        /// Nothing to release: each command is disposed in its own using block, and the connection
        /// belongs to the caller, so disposing this object does not close it.
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Deletes by model.raca_id only and ignores the other properties. Returns true when at
        /// least one row was removed and false when no row had that id. Database errors, such as a
        /// foreign key conflict, propagate as exceptions.
        /// </summary>
        public bool ExcluirRegistro(Raca model)
        {
            bool blResult = false;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM raca " +
                                          "WHERE raca_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.raca_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        blResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return blResult;
        }
        /// <summary>
        /// Looks up one breed by id and returns null when nothing matches. Only Keys[0] is used and
        /// it is bound as an Int parameter, so it must convert to int. A call with no keys throws
        /// IndexOutOfRangeException before any query runs.
        /// </summary>
        public Raca LocalizarRegistro(params object[] Keys)
        {
            Raca model = null;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // sSqlPadrao already ends with a space after (NOLOCK), so the filter is
                    // appended straight after it.
                    command.CommandText = sSqlPadrao + " WHERE raca_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        // When no row matches, model stays null, and that is what the caller gets
                        // back.
                        if (reader.HasRows)
                        {
                            model = new Raca();

                            // Only the first row is read; any further rows with the same raca_id
                            // would be ignored.
                            reader.Read();

                            // Indexes follow the column order in sSqlPadrao. Columns 0 to 19 are
                            // read without IsDBNull checks, so a NULL in any of them throws. The
                            // audit columns 20 to 23 are not read here, leaving those properties
                            // null or 0 on the returned object.
                            model.raca_id = reader.GetInt32(0);
                            model.nome_raca = reader.GetString(1);
                            model.idade_minima_inseminacao = reader.GetInt32(2);
                            model.idade_maxima_inseminacao = reader.GetInt32(3);
                            model.idade_maxima_primeiro_parto = reader.GetInt32(4);
                            model.idade_maxima_proxima_cobertura = reader.GetInt32(5);
                            model.dias_pos_parto = reader.GetInt32(6);
                            model.peso_desmama_macho = reader.GetDecimal(7);
                            model.peso_desmama_femea = reader.GetDecimal(8);
                            model.peso_primeiro_ano_macho = reader.GetDecimal(9);
                            model.peso_primeiro_ano_femea = reader.GetDecimal(10);
                            model.ganhopeso_diario_primeiro_ano_macho = reader.GetDecimal(11);
                            model.ganhopeso_diario_primeiro_ano_femea = reader.GetDecimal(12);
                            model.peso_primeiro_18meses_macho = reader.GetDecimal(13);
                            model.peso_primeiro_18meses_femea = reader.GetDecimal(14);
                            model.ganhopeso_diario_primeiro_18meses_macho = reader.GetDecimal(15);
                            model.ganhopeso_diario_primeiro_18meses_femea = reader.GetDecimal(16);
                            model.qtde_dias_dignostico_monta = reader.GetDecimal(17);
                            model.qtde_dias_dignostico_iatf = reader.GetDecimal(18);
                            model.qtde_dias_gestacao = reader.GetInt32(19);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return model;
        }
        /// <summary>
        /// Iterator method: nothing runs until the caller starts enumerating, and each row is
        /// materialised only when requested. The command and reader stay open until the loop
        /// finishes or the enumerator is disposed, so unless the connection allows multiple active
        /// result sets, no other command can run on it meanwhile. Exceptions surface during
        /// enumeration and are not caught here.
        /// </summary>
        public IEnumerable<Raca> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty string gives the unfiltered query, and any other text is appended as is
                // after the trailing space, e.g. "ORDER BY nome_raca". A null argument also yields
                // the bare query, because concatenating null adds nothing.
                if (cWHERE == "")
                    command.CommandText = sSqlPadrao;
                else
                    command.CommandText = sSqlPadrao + cWHERE;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Uses the same mapping as LocalizarRegistro for columns 0 to 19, which
                        // must not be NULL, and also maps the audit columns. A NULL date becomes
                        // null and a NULL user id becomes 0, so it cannot be told apart from a
                        // stored 0.
                        Raca Raca = new Raca
                        {
                            raca_id = reader.GetInt32(0),
                            nome_raca = reader.GetString(1),
                            idade_minima_inseminacao = reader.GetInt32(2),
                            idade_maxima_inseminacao = reader.GetInt32(3),
                            idade_maxima_primeiro_parto = reader.GetInt32(4),
                            idade_maxima_proxima_cobertura = reader.GetInt32(5),
                            dias_pos_parto = reader.GetInt32(6),
                            peso_desmama_macho = reader.GetDecimal(7),
                            peso_desmama_femea = reader.GetDecimal(8),
                            peso_primeiro_ano_macho = reader.GetDecimal(9),
                            peso_primeiro_ano_femea = reader.GetDecimal(10),
                            ganhopeso_diario_primeiro_ano_macho = reader.GetDecimal(11),
                            ganhopeso_diario_primeiro_ano_femea = reader.GetDecimal(12),
                            peso_primeiro_18meses_macho = reader.GetDecimal(13),
                            peso_primeiro_18meses_femea = reader.GetDecimal(14),
                            ganhopeso_diario_primeiro_18meses_macho = reader.GetDecimal(15),
                            ganhopeso_diario_primeiro_18meses_femea = reader.GetDecimal(16),
                            qtde_dias_dignostico_monta = reader.GetDecimal(17),
                            qtde_dias_dignostico_iatf = reader.GetDecimal(18),
                            qtde_dias_gestacao = reader.GetInt32(19),
                            data_cadastro = reader.IsDBNull(20) ? (DateTime?)null : reader.GetDateTime(20),
                            usuario_cadastro_id = reader.IsDBNull(21) ? 0 : reader.GetInt32(21),
                            data_ultima_alteracao = reader.IsDBNull(22) ? (DateTime?)null : reader.GetDateTime(22),
                            usuario_alteracao_id = reader.IsDBNull(23) ? 0 : reader.GetInt32(23)
                        };
                        // Each row is handed to the caller before the next Read, so breaking out
                        // of a foreach stops reading and disposes the reader and command.
                        yield return Raca;

                    }
                }
            }
        }
    }
}
