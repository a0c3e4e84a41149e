/*
 * Stores and loads rows of the trib_regime_especial table, identified by the regime_especial_id
 * identity column, through the IDao<TribRegimeEspecial> contract plus a lookup from codigo to id.
 * All parameters go through the private Add helper, which sizes them and turns null into DBNull.
 * Reads map the twelve columns of sSqlPadrao by ordinal, so that SELECT's column order and the
 * reader code must change together. Inserting writes the new identity back into the model, and
 * updating and deleting then rely on that id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class TribRegimeEspecialDAO : IDao<TribRegimeEspecial>, IDisposable
    {
        private readonly SqlConnection _connection;
        private readonly string sSqlPadrao =
            "SELECT regime_especial_id, codigo, nome, tipo, descricao, " +
            "       aplica_ibs, aplica_cbs, aplica_is, perc_reducao, " +
            "       lc_referencia, vigencia_inicio, ativo " +
            "  FROM trib_regime_especial (NOLOCK)";

        public TribRegimeEspecialDAO(SqlConnection connection) 
        {
            // Unlike TribCstDAO, a null connection is accepted here and only fails at the first
            // CreateCommand.
            _connection = connection;
        }

        /// <summary>
        /// Adds a parameter with a size only when size is positive (e.g. 30 for a VarChar code),
        /// and sets precision and scale only when precision is positive; a null value becomes
        /// DBNull.Value. The created parameter is returned so the caller can still adjust it.
        /// </summary>
        private static SqlParameter Add(SqlParameterCollection p, string name, SqlDbType type, object value, int size = 0, byte precision = 0, byte scale = 0)
        {
            var prm = size > 0 ? p.Add(name, type, size) : p.Add(name, type);
            if (precision > 0) { prm.Precision = precision; prm.Scale = scale; }
            prm.Value = value ?? DBNull.Value;
            return prm;
        }


        /// <summary>
        /// Runs the full base SELECT filtered by codigo but reads only ordinal 0, the id. No match
        /// returns 0, and with several matches the first row the server returns wins.
        /// </summary>
        public int LocalizarIdPorCodigo(string codigo)
        {
            int idcab = 0;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE codigo=@codigo";
                    Add(cmd.Parameters, "@codigo", SqlDbType.VarChar, (object)codigo, 30);

                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            idcab = r.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return idcab;
        }




        public TribRegimeEspecial InserirRegistro(TribRegimeEspecial model)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The INSERT and SCOPE_IDENTITY run in one batch, so the identity read back is
                    // the one this statement generated in this scope, not one from a trigger or
                    // another session.
                    cmd.CommandText =
                        "INSERT INTO trib_regime_especial " +
                        " (codigo, nome, tipo, descricao, aplica_ibs, aplica_cbs, aplica_is, " +
                        "  perc_reducao, lc_referencia, vigencia_inicio, ativo) " +
                        "VALUES " +
                        " (@codigo, @nome, @tipo, @descricao, @aplica_ibs, @aplica_cbs, @aplica_is, " +
                        "  @perc_reducao, @lc_referencia, @vigencia_inicio, @ativo) ; SET @id = SCOPE_IDENTITY();";

                    Add(cmd.Parameters, "@codigo", SqlDbType.VarChar, model.Codigo, 30);
                    Add(cmd.Parameters, "@nome", SqlDbType.VarChar, model.Nome, 120);
                    Add(cmd.Parameters, "@tipo", SqlDbType.VarChar, model.Tipo, 30);
                    Add(cmd.Parameters, "@descricao", SqlDbType.NVarChar, (object)model.Descricao, 1000);
                    Add(cmd.Parameters, "@aplica_ibs", SqlDbType.Bit, model.AplicaIbs);
                    Add(cmd.Parameters, "@aplica_cbs", SqlDbType.Bit, model.AplicaCbs);
                    Add(cmd.Parameters, "@aplica_is", SqlDbType.Bit, model.AplicaIs);
                    // Add is called without precision here, so the returned parameter gets
                    // Precision 6 and a lookup by name sets Scale 2. That makes it decimal(6,2),
                    // holding values up to 9999.99, with 12.5 sent as 12.50.
                    Add(cmd.Parameters, "@perc_reducao", SqlDbType.Decimal, model.PercReducao ?? (object)DBNull.Value)
                        .Precision = 6; cmd.Parameters["@perc_reducao"].Scale = 2;
                    Add(cmd.Parameters, "@lc_referencia", SqlDbType.VarChar, model.LcReferencia, 200);
                    // The date is cast to object first so that a null is sent as DBNull.
                    Add(cmd.Parameters, "@vigencia_inicio", SqlDbType.Date, (object)model.VigenciaInicio ?? DBNull.Value);
                    Add(cmd.Parameters, "@ativo", SqlDbType.Bit, model.Ativo);

                    // @id is declared as Output and read after ExecuteNonQuery. Convert.ToInt32
                    // turns the returned value into the model's RegimeEspecialId, so the same
                    // model instance comes back carrying its new key.
                    cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    model.RegimeEspecialId = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TribRegimeEspecialDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        public void AtualizarRegistro(TribRegimeEspecial model)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The row is found by regime_especial_id, so the model must carry the id from
                    // InserirRegistro or a lookup; codigo is among the updated columns and can
                    // change. If no row matches, nothing changes and no error is raised.
                    cmd.CommandText =
                        "UPDATE trib_regime_especial SET " +
                        "  codigo=@codigo, nome=@nome, tipo=@tipo, descricao=@descricao, " +
                        "  aplica_ibs=@aplica_ibs, aplica_cbs=@aplica_cbs, aplica_is=@aplica_is, " +
                        "  perc_reducao=@perc_reducao, lc_referencia=@lc_referencia, " +
                        "  vigencia_inicio=@vigencia_inicio, ativo=@ativo " +
                        "WHERE regime_especial_id=@id";

                    Add(cmd.Parameters, "@codigo", SqlDbType.VarChar, model.Codigo, 30);
                    Add(cmd.Parameters, "@nome", SqlDbType.VarChar, model.Nome, 120);
                    Add(cmd.Parameters, "@tipo", SqlDbType.VarChar, model.Tipo, 30);
                    Add(cmd.Parameters, "@descricao", SqlDbType.NVarChar, (object)model.Descricao, 1000);
                    Add(cmd.Parameters, "@aplica_ibs", SqlDbType.Bit, model.AplicaIbs);
                    Add(cmd.Parameters, "@aplica_cbs", SqlDbType.Bit, model.AplicaCbs);
                    Add(cmd.Parameters, "@aplica_is", SqlDbType.Bit, model.AplicaIs);
                    Add(cmd.Parameters, "@perc_reducao", SqlDbType.Decimal, model.PercReducao ?? (object)DBNull.Value)
                        .Precision = 6; cmd.Parameters["@perc_reducao"].Scale = 2;
                    Add(cmd.Parameters, "@lc_referencia", SqlDbType.VarChar, model.LcReferencia, 200);
                    Add(cmd.Parameters, "@vigencia_inicio", SqlDbType.Date, (object)model.VigenciaInicio ?? DBNull.Value);
                    Add(cmd.Parameters, "@ativo", SqlDbType.Bit, model.Ativo);
                    Add(cmd.Parameters, "@id", SqlDbType.Int, model.RegimeEspecialId);

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TribRegimeEspecialDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public bool ExcluirRegistro(TribRegimeEspecial model)
        {
            bool ok = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM trib_regime_especial WHERE regime_especial_id=@id";
                    Add(cmd.Parameters, "@id", SqlDbType.Int, model.RegimeEspecialId);
                    // Returns true only when a row with that id was deleted; an unknown id gives
                    // false.
                    ok = cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex) { throw ex; }
            return ok;
        }

        public TribRegimeEspecial LocalizarRegistro(params object[] Keys)
        {
            TribRegimeEspecial tRet = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE regime_especial_id=@id";
                    // Keys[0] is taken as the integer id; an empty Keys array throws before the
                    // query runs.
                    Add(cmd.Parameters, "@id", SqlDbType.Int, Keys[0]);

                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            // Codigo, Nome, Tipo, the three Aplica flags and Ativo are read
                            // without a NULL check, so a NULL in any of them makes GetString or
                            // GetBoolean throw. Descricao, PercReducao, LcReferencia and
                            // VigenciaInicio map NULL to null.
                            tRet = new TribRegimeEspecial {
                                RegimeEspecialId = r.GetInt32(0),
                                Codigo = r.GetString(1),
                                Nome = r.GetString(2),
                                Tipo = r.GetString(3),
                                Descricao = r.IsDBNull(4) ? null : r.GetString(4),
                                AplicaIbs = r.GetBoolean(5),
                                AplicaCbs = r.GetBoolean(6),
                                AplicaIs = r.GetBoolean(7),
                                PercReducao = r.IsDBNull(8) ? (decimal?)null : r.GetDecimal(8),
                                LcReferencia = r.IsDBNull(9) ? null : r.GetString(9),
                                VigenciaInicio = r.IsDBNull(10) ? (DateTime?)null : r.GetDateTime(10),
                                Ativo = r.GetBoolean(11)
                            };
                        }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            return tRet;
        }

        public IEnumerable<TribRegimeEspecial> TodosRegistros(String cWHERE)
        {
            // Lazy iterator: the query runs when enumeration starts, and the reader holds the
            // connection until enumeration ends. A null or whitespace filter lists every row;
            // otherwise a space and the filter text are appended as given.
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = string.IsNullOrWhiteSpace(cWHERE) ? sSqlPadrao : (sSqlPadrao + " " + cWHERE);
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        yield return new TribRegimeEspecial
                        {
                            RegimeEspecialId = r.GetInt32(0),
                            Codigo = r.GetString(1),
                            Nome = r.GetString(2),
                            Tipo = r.GetString(3),
                            Descricao = r.IsDBNull(4) ? null : r.GetString(4),
                            AplicaIbs = r.GetBoolean(5),
                            AplicaCbs = r.GetBoolean(6),
                            AplicaIs = r.GetBoolean(7),
                            PercReducao = r.IsDBNull(8) ? (decimal?)null : r.GetDecimal(8),
                            LcReferencia = r.IsDBNull(9) ? null : r.GetString(9),
                            VigenciaInicio = r.IsDBNull(10) ? (DateTime?)null : r.GetDateTime(10),
                            Ativo = r.GetBoolean(11),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Empty, so the caller keeps ownership of the connection.
        /// </summary>
        public void Dispose() { }
    }
}
