/*
 * Reads and writes rows of the trib_beneficio table through a caller-supplied SqlConnection,
 * mapping each row to a TribBeneficio. Each method creates its own SqlCommand on that shared
 * connection, binds values through the Add helper and runs a single statement. The connection is
 * never opened or closed here, so the caller must open it before any call. The lookup and listing
 * methods share the column list in sSqlPadrao and read each column by its position in that list.
 * An insert writes the identity the database generates back into the model's BeneficioId.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class TribBeneficioDAO : IDao<TribBeneficio>, IDisposable
    {
        /// <summary>
        /// Owned by the caller: nothing in this class opens, closes or disposes it.
        /// </summary>
        private readonly SqlConnection _connection;
        /// <summary>
        /// Shared base SELECT, to which callers append a clause. Readers use ordinals 0 to 12 in
        /// this exact column order, so adding, removing or reordering a column means changing every
        /// GetXxx index below.
        /// </summary>
        private readonly string sSqlPadrao =
            @"SELECT beneficio_id, codigo, nome, tipo, descricao, 
       aplica_ibs, aplica_cbs, aplica_is, perc_reducao, perc_credito, 
       lc_referencia, vigencia_inicio, ativo  
  FROM trib_beneficio (NOLOCK)";

        public TribBeneficioDAO(SqlConnection connection) { _connection = connection; }

        private static SqlParameter Add(SqlParameterCollection p, string name, SqlDbType type, object value, int size = 0, byte precision = 0, byte scale = 0)
        {
            SqlParameter par;
            if (size > 0) par = p.Add(name, type, size);
            else par = p.Add(name, type);
            if (precision > 0) { par.Precision = precision; par.Scale = scale; }
            par.Value = value ?? DBNull.Value;
            return par;
        }
        /// <summary>
        /// Returns DBNull.Value for null, otherwise the value unchanged.
        /// </summary>
        private static object Db(object val) { return val ?? DBNull.Value; }

        /// <summary>
        /// Returns the beneficio_id of the first row whose codigo matches, or 0 when none matches,
        /// so callers must read 0 as not found. Exceptions propagate unchanged.
        /// </summary>
        public int LocalizarIdPorCodigo(string codigo)
        {
            int id = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE codigo=@codigo";
                    Add(cmd.Parameters, "@codigo", SqlDbType.VarChar, codigo, 30);
                    using (SqlDataReader r = cmd.ExecuteReader())
                        if (r.Read()) id = r.GetInt32(0);
                }
            }
            catch (Exception) { throw; }
            return id;
        }

        /// <summary>
        /// Any BeneficioId already on the model is ignored on input and then overwritten with the
        /// new identity; the same instance is returned.
        /// </summary>
        public TribBeneficio InserirRegistro(TribBeneficio model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY() runs in the same batch, so it returns the identity created
                    // by this INSERT. Identities created by triggers in other scopes are not
                    // returned. The value is carried back through the output parameter @id.
                    cmd.CommandText =
                        @"INSERT INTO trib_beneficio 
 (codigo, nome, tipo, descricao, aplica_ibs, aplica_cbs, aplica_is,
  perc_reducao, perc_credito, lc_referencia, vigencia_inicio, ativo)
VALUES 
 (@codigo, @nome, @tipo, @descricao, @aplica_ibs, @aplica_cbs, @aplica_is,
  @perc_reducao, @perc_credito, @lc_referencia, @vigencia_inicio, @ativo) 
; SET @id = SCOPE_IDENTITY();";

                    Add(cmd.Parameters, "@codigo", SqlDbType.VarChar, model.Codigo, 30);
                    Add(cmd.Parameters, "@nome", SqlDbType.VarChar, model.Nome, 120);
                    Add(cmd.Parameters, "@tipo", SqlDbType.VarChar, model.Tipo, 30);
                    Add(cmd.Parameters, "@descricao", SqlDbType.NVarChar, model.Descricao, 1000);
                    Add(cmd.Parameters, "@aplica_ibs", SqlDbType.Bit, model.AplicaIbs);
                    Add(cmd.Parameters, "@aplica_cbs", SqlDbType.Bit, model.AplicaCbs);
                    Add(cmd.Parameters, "@aplica_is", SqlDbType.Bit, model.AplicaIs);

                    // Precision 6 and scale 2 are set after Add because the helper is called
                    // without a precision, which gives a range of up to 9999.99. Casting to object
                    // turns a null decimal? into null, and the helper then sends it as DBNull.
                    var prBene = Add(cmd.Parameters, "@perc_reducao", SqlDbType.Decimal, (object)model.PercReducao ?? DBNull.Value);
                    prBene.Precision = 6; prBene.Scale = 2;

                    var prCred = Add(cmd.Parameters, "@perc_credito", SqlDbType.Decimal, (object)model.PercCredito ?? DBNull.Value);
                    prCred.Precision = 6; prCred.Scale = 2;

                    Add(cmd.Parameters, "@lc_referencia", SqlDbType.VarChar, model.LcReferencia, 200);
                    // A null VigenciaInicio is sent as SQL NULL in the same way, through the cast
                    // to object.
                    Add(cmd.Parameters, "@vigencia_inicio", SqlDbType.Date, (object)model.VigenciaInicio ?? DBNull.Value);
                    Add(cmd.Parameters, "@ativo", SqlDbType.Bit, model.Ativo);

                    // Added directly rather than through the helper, because it carries no input
                    // value and only receives the identity.
                    var pId = cmd.Parameters.Add("@id", SqlDbType.Int);
                    pId.Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    // Output parameters are filled only after the command executes, so this read
                    // has to follow ExecuteNonQuery.
                    model.BeneficioId = Convert.ToInt32(pId.Value);
                }
            }
            catch (Exception ex)
            {
                // Before the exception is rethrown, its message, prefixed with the method name, is
                // passed to MsgErroException.GeraMsgException.
                MsgErroException.GeraMsgException("Metodo : TribBeneficioDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites every data column of the row whose beneficio_id equals model.BeneficioId. The
        /// affected-row count is not checked, so a missing row changes nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(TribBeneficio model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                        @"UPDATE trib_beneficio SET 
  codigo=@codigo, nome=@nome, tipo=@tipo, descricao=@descricao,
  aplica_ibs=@aplica_ibs, aplica_cbs=@aplica_cbs, aplica_is=@aplica_is,
  perc_reducao=@perc_reducao, perc_credito=@perc_credito, 
  lc_referencia=@lc_referencia, vigencia_inicio=@vigencia_inicio, ativo=@ativo
WHERE beneficio_id=@id";

                    Add(cmd.Parameters, "@codigo", SqlDbType.VarChar, model.Codigo, 30);
                    Add(cmd.Parameters, "@nome", SqlDbType.VarChar, model.Nome, 120);
                    Add(cmd.Parameters, "@tipo", SqlDbType.VarChar, model.Tipo, 30);
                    Add(cmd.Parameters, "@descricao", SqlDbType.NVarChar, model.Descricao, 1000);
                    Add(cmd.Parameters, "@aplica_ibs", SqlDbType.Bit, model.AplicaIbs);
                    Add(cmd.Parameters, "@aplica_cbs", SqlDbType.Bit, model.AplicaCbs);
                    Add(cmd.Parameters, "@aplica_is", SqlDbType.Bit, model.AplicaIs);

                    var prBene = Add(cmd.Parameters, "@perc_reducao", SqlDbType.Decimal, (object)model.PercReducao ?? DBNull.Value);
                    prBene.Precision = 6; prBene.Scale = 2;

                    var prCred = Add(cmd.Parameters, "@perc_credito", SqlDbType.Decimal, (object)model.PercCredito ?? DBNull.Value);
                    prCred.Precision = 6; prCred.Scale = 2;

                    Add(cmd.Parameters, "@lc_referencia", SqlDbType.VarChar, model.LcReferencia, 200);
                    Add(cmd.Parameters, "@vigencia_inicio", SqlDbType.Date, (object)model.VigenciaInicio ?? DBNull.Value);
                    Add(cmd.Parameters, "@ativo", SqlDbType.Bit, model.Ativo);
                    // The key comes from the model, so BeneficioId must already be set by an
                    // earlier insert or lookup.
                    Add(cmd.Parameters, "@id", SqlDbType.Int, model.BeneficioId);

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TribBeneficioDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by BeneficioId only. Returns true when at least one row was removed and false
        /// when no row had that id.
        /// </summary>
        public bool ExcluirRegistro(TribBeneficio model)
        {
            bool ok = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"DELETE FROM trib_beneficio WHERE beneficio_id=@id";
                    Add(cmd.Parameters, "@id", SqlDbType.Int, model.BeneficioId);
                    ok = cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception) { throw; }
            return ok;
        }

        /// <summary>
        /// Only Keys[0] is used, as beneficio_id; calling with no arguments throws
        /// IndexOutOfRangeException before any query runs. Returns null when no row matches.
        /// </summary>
        public TribBeneficio LocalizarRegistro(params object[] Keys)
        {
            TribBeneficio obj = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE beneficio_id=@id";
                    // Keys[0] is bound as an object. A null key becomes DBNull, and
                    // beneficio_id=NULL matches no row, so the method returns null.
                    Add(cmd.Parameters, "@id", SqlDbType.Int, Keys[0]);
                    // Only descricao, perc_reducao, perc_credito, lc_referencia and
                    // vigencia_inicio are checked with IsDBNull. A NULL in any other column would
                    // make its GetXxx call throw.
                    using (SqlDataReader r = cmd.ExecuteReader())
                        if (r.Read())
                            obj = new TribBeneficio
                            {
                                BeneficioId = r.GetInt32(0),
                                Codigo = r.GetString(1),
                                Nome = r.GetString(2),
                                Tipo = r.GetString(3),
                                Descricao = r.IsDBNull(4) ? null : r.GetString(4),
                                AplicaIbs = r.GetBoolean(5),
                                AplicaCbs = r.GetBoolean(6),
                                AplicaIs = r.GetBoolean(7),
                                PercReducao = r.IsDBNull(8) ? (decimal?)null : r.GetDecimal(8),
                                PercCredito = r.IsDBNull(9) ? (decimal?)null : r.GetDecimal(9),
                                LcReferencia = r.IsDBNull(10) ? null : r.GetString(10),
                                VigenciaInicio = r.IsDBNull(11) ? (DateTime?)null : r.GetDateTime(11),
                                Ativo = r.GetBoolean(12)
                            };
                }
            }
            catch (Exception) { throw; }
            return obj;
        }

        /// <summary>
        /// An iterator, so the query runs only when enumeration starts. The reader stays open until
        /// enumeration ends or the enumerator is disposed. Until then, other commands on the same
        /// connection may fail unless it allows multiple active result sets.
        /// </summary>
        public IEnumerable<TribBeneficio> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // cWHERE is appended verbatim after a single space, so it must carry its own
                // keyword, for example "WHERE ativo = 1" or "ORDER BY nome". A null or blank value
                // returns every row.
                cmd.CommandText = string.IsNullOrWhiteSpace(cWHERE) ? sSqlPadrao : sSqlPadrao + " " + cWHERE;
                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    // Each row is built with the same ordinals and null checks as in
                    // LocalizarRegistro, and is yielded one at a time rather than collected in a
                    // list.
                    while (r.Read())
                        yield return new TribBeneficio
                        {
                            BeneficioId = r.GetInt32(0),
                            Codigo = r.GetString(1),
                            Nome = r.GetString(2),
                            Tipo = r.GetString(3),
                            Descricao = r.IsDBNull(4) ? null : r.GetString(4),
                            AplicaIbs = r.GetBoolean(5),
                            AplicaCbs = r.GetBoolean(6),
                            AplicaIs = r.GetBoolean(7),
                            PercReducao = r.IsDBNull(8) ? (decimal?)null : r.GetDecimal(8),
                            PercCredito = r.IsDBNull(9) ? (decimal?)null : r.GetDecimal(9),
                            LcReferencia = r.IsDBNull(10) ? null : r.GetString(10),
                            VigenciaInicio = r.IsDBNull(11) ? (DateTime?)null : r.GetDateTime(11),
                            Ativo = r.GetBoolean(12)
                        };
                }
            }
        }

        /// <summary>
        /// Releases nothing: the connection stays with its owner.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
