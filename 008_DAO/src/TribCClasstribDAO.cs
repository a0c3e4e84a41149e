/*
 * Reads and writes rows of the trib_cclasstrib table through ADO.NET commands built on one
 * SqlConnection supplied by the caller. Each method creates its own SqlCommand, binds typed
 * parameters and runs it on that connection. All reads share the same SELECT column list, and
 * every fetched row goes through Ler, which reads columns by position. The insert and update
 * methods send a DBNull wherever an optional model value is null. Read methods hand back null when
 * no row matches, and the insert method writes the identity generated by the database back into
 * the model.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using POJOS;

namespace DAO
{

    /// <summary>
    /// DAO para a classe "trib_cclasstrib"
    /// </summary>
    public class TribCClasstribDAO : IDao<TribCClasstrib>, IDisposable
    {
        /// <summary>
        /// Supplied by the caller and never opened or closed here. ExecuteNonQuery and
        /// ExecuteReader need it already open, so every method except getDataTable depends on the
        /// caller having opened it.
        /// </summary>
        private readonly SqlConnection _connection;

        /// <summary>
        /// The column order of this SELECT is a contract with Ler, which reads by ordinal. Columns
        /// 0–20 run from cclasstrib_id to criado_em and 21–29 from indNFe to indNFSe, so inserting,
        /// removing or reordering a column here shifts every later read in Ler. The NOLOCK table
        /// hint lets these reads see rows that other transactions have not yet committed.
        /// </summary>
        private readonly string sSqlPadrao =
            @"SELECT 
                  cclasstrib_id,                 cst_codigo,                 cst_descricao,                 cclasstrib_codigo,                 cclasstrib_nome,                 cclasstrib_desc,
       lc_referencia,                 tipo_aliquota,                 pred_ibs,                 pred_cbs,                 ind_trib_regular,                 ind_credito_pres,
       ind_mono,                 ind_mono_reten,                 ind_mono_ret,                 ind_mono_dif,                 credito_para,
       vigencia_inicio,                 vigencia_fim,                 data_atualizacao,                 criado_em,
       indNFe, indNFCe, indCTe, indCteOS, indBPe, indBPeTM, indNF3e, indNFCom, indNFSe
  FROM trib_cclasstrib (NOLOCK)";
        public TribCClasstribDAO(SqlConnection connection)
        {
            // A null connection is rejected at construction, so later calls can use _connection
            // without checking it.
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        #region --- CRUD ---

        public TribCClasstrib InserirRegistro(TribCClasstrib model)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                        @"INSERT INTO trib_cclasstrib (cst_codigo, cst_descricao, cclasstrib_codigo, cclasstrib_nome, cclasstrib_desc, 
                        lc_referencia, tipo_aliquota, pred_ibs, pred_cbs, ind_trib_regular, ind_credito_pres, 
                        ind_mono, ind_mono_reten, ind_mono_ret, ind_mono_dif, credito_para, 
                        vigencia_inicio, vigencia_fim, data_atualizacao,
                        indNFe, indNFCe, indCTe, indCteOS, indBPe, indBPeTM, indNF3e, indNFCom, indNFSe) VALUES (@cst_codigo, @cst_descricao, @cclasstrib_codigo, @cclasstrib_nome, @cclasstrib_desc, 
                        @lc_referencia, @tipo_aliquota, @pred_ibs, @pred_cbs, @ind_trib_regular, @ind_credito_pres, 
                        @ind_mono, @ind_mono_reten, @ind_mono_ret, @ind_mono_dif, @credito_para, 
                        @vigencia_inicio, @vigencia_fim, @data_atualizacao, @indNFe, @indNFCe, @indCTe, @indCteOS, @indBPe, @indBPeTM, @indNF3e, @indNFCom, @indNFSe );
                        SET @new_id = SCOPE_IDENTITY();";

                    // cst_codigo and cclasstrib_codigo are bound without the DBNull substitution
                    // used for the other columns, so the caller must set both before inserting.
                    cmd.Parameters.Add("@cst_codigo", SqlDbType.VarChar, 10).Value = model.cst_codigo;
                    cmd.Parameters.Add("@cst_descricao", SqlDbType.VarChar, 250).Value = (object)model.cst_descricao ?? DBNull.Value;
                    cmd.Parameters.Add("@cclasstrib_codigo", SqlDbType.VarChar, 20).Value = model.cclasstrib_codigo;
                    cmd.Parameters.Add("@cclasstrib_nome", SqlDbType.VarChar, 250).Value = (object)model.cclasstrib_nome ?? DBNull.Value;
                    cmd.Parameters.Add("@cclasstrib_desc", SqlDbType.VarChar, 1000).Value = (object)model.cclasstrib_desc ?? DBNull.Value;
                    cmd.Parameters.Add("@lc_referencia", SqlDbType.VarChar, 200).Value = (object)model.lc_referencia ?? DBNull.Value;
                    cmd.Parameters.Add("@tipo_aliquota", SqlDbType.VarChar, 50).Value = (object)model.tipo_aliquota ?? DBNull.Value;
                    // A decimal with precision 10 and scale 4 allows at most six integer digits.
                    // For example, 12.5 is sent as 12.5000, and the largest value that fits is
                    // 999999.9999.
                    cmd.Parameters.Add("@pred_ibs", SqlDbType.Decimal).Value = (object)model.pred_ibs ?? DBNull.Value;
                    cmd.Parameters["@pred_ibs"].Precision = 10; cmd.Parameters["@pred_ibs"].Scale = 4;
                    cmd.Parameters.Add("@pred_cbs", SqlDbType.Decimal).Value = (object)model.pred_cbs ?? DBNull.Value;
                    cmd.Parameters["@pred_cbs"].Precision = 10; cmd.Parameters["@pred_cbs"].Scale = 4;
                    cmd.Parameters.Add("@ind_trib_regular", SqlDbType.Bit).Value = (object)model.ind_trib_regular ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_credito_pres", SqlDbType.Bit).Value = (object)model.ind_credito_pres ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_mono", SqlDbType.Bit).Value = (object)model.ind_mono ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_mono_reten", SqlDbType.Bit).Value = (object)model.ind_mono_reten ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_mono_ret", SqlDbType.Bit).Value = (object)model.ind_mono_ret ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_mono_dif", SqlDbType.Bit).Value = (object)model.ind_mono_dif ?? DBNull.Value;
                    cmd.Parameters.Add("@credito_para", SqlDbType.VarChar, 100).Value = (object)model.credito_para ?? DBNull.Value;
                    cmd.Parameters.Add("@vigencia_inicio", SqlDbType.Date).Value = (object)model.vigencia_inicio ?? DBNull.Value;
                    cmd.Parameters.Add("@vigencia_fim", SqlDbType.Date).Value = (object)model.vigencia_fim ?? DBNull.Value;
                    cmd.Parameters.Add("@data_atualizacao", SqlDbType.Date).Value = (object)model.data_atualizacao ?? DBNull.Value;
                    cmd.Parameters.Add("@indNFe", SqlDbType.TinyInt).Value = (object)model.indNFe ?? DBNull.Value;
                    cmd.Parameters.Add("@indNFCe", SqlDbType.TinyInt).Value = (object)model.indNFCe ?? DBNull.Value;
                    cmd.Parameters.Add("@indCTe", SqlDbType.TinyInt).Value = (object)model.indCTe ?? DBNull.Value;
                    cmd.Parameters.Add("@indCteOS", SqlDbType.TinyInt).Value = (object)model.indCteOS ?? DBNull.Value;
                    cmd.Parameters.Add("@indBPe", SqlDbType.TinyInt).Value = (object)model.indBPe ?? DBNull.Value;
                    cmd.Parameters.Add("@indBPeTM", SqlDbType.TinyInt).Value = (object)model.indBPeTM ?? DBNull.Value;
                    cmd.Parameters.Add("@indNF3e", SqlDbType.TinyInt).Value = (object)model.indNF3e ?? DBNull.Value;
                    cmd.Parameters.Add("@indNFCom", SqlDbType.TinyInt).Value = (object)model.indNFCom ?? DBNull.Value;
                    cmd.Parameters.Add("@indNFSe", SqlDbType.TinyInt).Value = (object)model.indNFSe ?? DBNull.Value;

                    // SCOPE_IDENTITY returns the identity produced by the INSERT in this same
                    // batch and scope, so identities created by triggers do not leak into it. It
                    // is stored into a bigint output parameter.
                    var outId = cmd.Parameters.Add("@new_id", SqlDbType.BigInt);
                    outId.Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    // The output value is only populated after ExecuteNonQuery has finished.
                    // Convert.ToInt64 turns it into the long id of the model.
                    model.cclasstrib_id = Convert.ToInt64(outId.Value);
                }
            }
            catch (Exception ex)
            {
                // The error text names the method before the exception is rethrown. The bare throw
                // keeps the original exception and its stack trace for the caller.
                MsgErroException.GeraMsgException("Metodo : TribCClasstribDAO.InserirRegistro\nErro: " + ex.Message);
                throw;
            }
            return model;
        }

        /// <summary>
        /// The row is matched by cclasstrib_id alone. Every listed column is overwritten from the
        /// model, so a null property clears its column. criado_em is not in the SET list and stays
        /// as stored. If no row has that id, nothing changes and no error is raised.
        /// </summary>
        public void AtualizarRegistro(TribCClasstrib model)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                        @"UPDATE trib_cclasstrib SET 
                           cst_codigo=@cst_codigo, cst_descricao=@cst_descricao, 
                           cclasstrib_codigo=@cclasstrib_codigo, cclasstrib_nome=@cclasstrib_nome, cclasstrib_desc=@cclasstrib_desc, 
                           lc_referencia=@lc_referencia, tipo_aliquota=@tipo_aliquota, pred_ibs=@pred_ibs, pred_cbs=@pred_cbs, 
                           ind_trib_regular=@ind_trib_regular, ind_credito_pres=@ind_credito_pres, ind_mono=@ind_mono, ind_mono_reten=@ind_mono_reten, 
                           ind_mono_ret=@ind_mono_ret, ind_mono_dif=@ind_mono_dif, credito_para=@credito_para, 
                           indNFe=@indNFe, indNFCe=@indNFCe, indCTe=@indCTe, indCteOS=@indCteOS, indBPe=@indBPe, indBPeTM=@indBPeTM, indNF3e=@indNF3e, indNFCom=@indNFCom, indNFSe=@indNFSe, 
                           vigencia_inicio=@vigencia_inicio, vigencia_fim=@vigencia_fim, data_atualizacao=@data_atualizacao WHERE cclasstrib_id=@cclasstrib_id";

                    // Parameters bind by name, so their order here need not follow the order in
                    // the SQL text. Each @name in the UPDATE still needs exactly one matching Add.
                    cmd.Parameters.Add("@cclasstrib_id", SqlDbType.BigInt).Value = model.cclasstrib_id;
                    cmd.Parameters.Add("@indNFe", SqlDbType.TinyInt).Value = (object)model.indNFe ?? DBNull.Value;
                    cmd.Parameters.Add("@indNFCe", SqlDbType.TinyInt).Value = (object)model.indNFCe ?? DBNull.Value;
                    cmd.Parameters.Add("@indCTe", SqlDbType.TinyInt).Value = (object)model.indCTe ?? DBNull.Value;
                    cmd.Parameters.Add("@indCteOS", SqlDbType.TinyInt).Value = (object)model.indCteOS ?? DBNull.Value;
                    cmd.Parameters.Add("@indBPe", SqlDbType.TinyInt).Value = (object)model.indBPe ?? DBNull.Value;
                    cmd.Parameters.Add("@indBPeTM", SqlDbType.TinyInt).Value = (object)model.indBPeTM ?? DBNull.Value;
                    cmd.Parameters.Add("@indNF3e", SqlDbType.TinyInt).Value = (object)model.indNF3e ?? DBNull.Value;
                    cmd.Parameters.Add("@indNFCom", SqlDbType.TinyInt).Value = (object)model.indNFCom ?? DBNull.Value;
                    cmd.Parameters.Add("@indNFSe", SqlDbType.TinyInt).Value = (object)model.indNFSe ?? DBNull.Value;
                    cmd.Parameters.Add("@cst_codigo", SqlDbType.VarChar, 10).Value = model.cst_codigo;
                    cmd.Parameters.Add("@cst_descricao", SqlDbType.VarChar, 250).Value = (object)model.cst_descricao ?? DBNull.Value;
                    cmd.Parameters.Add("@cclasstrib_codigo", SqlDbType.VarChar, 20).Value = model.cclasstrib_codigo;
                    cmd.Parameters.Add("@cclasstrib_nome", SqlDbType.VarChar, 250).Value = (object)model.cclasstrib_nome ?? DBNull.Value;
                    cmd.Parameters.Add("@cclasstrib_desc", SqlDbType.VarChar, 1000).Value = (object)model.cclasstrib_desc ?? DBNull.Value;
                    cmd.Parameters.Add("@lc_referencia", SqlDbType.VarChar, 200).Value = (object)model.lc_referencia ?? DBNull.Value;
                    cmd.Parameters.Add("@tipo_aliquota", SqlDbType.VarChar, 50).Value = (object)model.tipo_aliquota ?? DBNull.Value;
                    cmd.Parameters.Add("@pred_ibs", SqlDbType.Decimal).Value = (object)model.pred_ibs ?? DBNull.Value;
                    cmd.Parameters["@pred_ibs"].Precision = 10; cmd.Parameters["@pred_ibs"].Scale = 4;
                    cmd.Parameters.Add("@pred_cbs", SqlDbType.Decimal).Value = (object)model.pred_cbs ?? DBNull.Value;
                    cmd.Parameters["@pred_cbs"].Precision = 10; cmd.Parameters["@pred_cbs"].Scale = 4;
                    cmd.Parameters.Add("@ind_trib_regular", SqlDbType.Bit).Value = (object)model.ind_trib_regular ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_credito_pres", SqlDbType.Bit).Value = (object)model.ind_credito_pres ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_mono", SqlDbType.Bit).Value = (object)model.ind_mono ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_mono_reten", SqlDbType.Bit).Value = (object)model.ind_mono_reten ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_mono_ret", SqlDbType.Bit).Value = (object)model.ind_mono_ret ?? DBNull.Value;
                    cmd.Parameters.Add("@ind_mono_dif", SqlDbType.Bit).Value = (object)model.ind_mono_dif ?? DBNull.Value;
                    cmd.Parameters.Add("@credito_para", SqlDbType.VarChar, 100).Value = (object)model.credito_para ?? DBNull.Value;
                    cmd.Parameters.Add("@vigencia_inicio", SqlDbType.Date).Value = (object)model.vigencia_inicio ?? DBNull.Value;
                    cmd.Parameters.Add("@vigencia_fim", SqlDbType.Date).Value = (object)model.vigencia_fim ?? DBNull.Value;
                    cmd.Parameters.Add("@data_atualizacao", SqlDbType.Date).Value = (object)model.data_atualizacao ?? DBNull.Value;                    

                    // The affected-row count is discarded, so callers cannot tell from this method
                    // whether the id existed.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TribCClasstribDAO.AtualizarRegistro\nErro: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Only cclasstrib_id is read from the model.
        /// </summary>
        public bool ExcluirRegistro(TribCClasstrib model)
        {
            bool ok = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM trib_cclasstrib WHERE cclasstrib_id=@id";
                    cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = model.cclasstrib_id;
                    // Returns true when at least one row was deleted and false when the id matched
                    // nothing. SQL errors propagate unchanged through the catch.
                    ok = cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return ok;
        }

        /// <summary>
        /// Keys[0] is the cclasstrib code and Keys[1] the CST code, in that order. Passing fewer
        /// than two keys throws IndexOutOfRangeException before any SQL runs. The method returns
        /// null when no row matches.
        /// </summary>
        public TribCClasstrib LocalizarRegistro(params object[] Keys)
        {
            TribCClasstrib model = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE cclasstrib_codigo = @id and cst_codigo=@cst";
                    // Both keys are bound as NVarChar without a size, so the length is taken from
                    // the value passed in.
                    cmd.Parameters.Add("@id", SqlDbType.NVarChar).Value = Keys[0];
                cmd.Parameters.Add("@cst", SqlDbType.NVarChar).Value = Keys[1];

                    using (var r = cmd.ExecuteReader())
                    {
                        // Only the first row is read. If several rows share the same code pair,
                        // the one returned depends on the order the server produces them in.
                        if (r.Read()) model = Ler(r);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return model;
        }

        /// <summary>Busca por CST e cClassTrib</summary>
        public TribCClasstrib LocalizarPorChave(string cstCodigo, string cclasstribCodigo)
        {
            // Runs the same lookup as LocalizarRegistro, but takes the CST code first and binds
            // both values as sized VarChar matching the insert parameters. It returns null when
            // nothing matches. There is no try block here, so errors surface directly.
            TribCClasstrib model = null;
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSqlPadrao + " WHERE cst_codigo=@cst AND cclasstrib_codigo=@clas";
                cmd.Parameters.Add("@cst", SqlDbType.VarChar, 10).Value = cstCodigo;
                cmd.Parameters.Add("@clas", SqlDbType.VarChar, 20).Value = cclasstribCodigo;

                using (var r = cmd.ExecuteReader())
                    if (r.Read()) model = Ler(r);
            }
            return model;
        }

        /// <summary>
        /// An iterator method, so no SQL runs until the caller starts enumerating. The reader then
        /// stays open on the connection until enumeration ends or the enumerator is disposed.
        /// Another command that needs the connection during that time may fail unless the
        /// connection allows multiple active result sets.
        /// </summary>
        public IEnumerable<TribCClasstrib> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended to the SELECT as raw text after a single space. It must
                // therefore be a complete clause that includes its own WHERE keyword, for example
                // "WHERE cst_codigo = '000'". A null or blank value returns every row.
                command.CommandText = string.IsNullOrWhiteSpace(cWHERE) ? sSqlPadrao : sSqlPadrao + " " + cWHERE;
                // Each row is mapped by Ler and yielded one at a time, so large tables are never
                // held in a list here.
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return Ler(reader);
                }
            }
        }

        /// <summary>
        /// Builds one model from the current row by walking a running ordinal i through the columns
        /// in the order of sSqlPadrao. Nullable columns are mapped to fixed defaults instead of
        /// failing.
        /// </summary>
        private static TribCClasstrib Ler(SqlDataReader reader)
        {
            var m = new TribCClasstrib();
            int i = 0;

            // The id and the two code columns are read without an IsDBNull check, so a NULL in any
            // of them throws SqlNullValueException.
            m.cclasstrib_id = reader.GetInt64(i++);
            m.cst_codigo = reader.GetString(i++);
            m.cst_descricao = reader.IsDBNull(i) ? null : reader.GetString(i); i++;
            m.cclasstrib_codigo = reader.GetString(i++);
            m.cclasstrib_nome = reader.IsDBNull(i) ? null : reader.GetString(i); i++;
            m.cclasstrib_desc = reader.IsDBNull(i) ? null : reader.GetString(i); i++;
            m.lc_referencia = reader.IsDBNull(i) ? null : reader.GetString(i); i++;
            m.tipo_aliquota = reader.IsDBNull(i) ? null : reader.GetString(i); i++;
            // A NULL reduction becomes 0.0000, so a missing value and an explicit zero look the
            // same on the model.
            m.pred_ibs = reader.IsDBNull(i) ? 0.0000m : reader.GetDecimal(i); i++;
            m.pred_cbs = reader.IsDBNull(i) ? 0.0000m : reader.GetDecimal(i); i++;

            m.ind_trib_regular = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.ind_credito_pres = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.ind_mono = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.ind_mono_reten = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.ind_mono_ret = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.ind_mono_dif = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            // credito_para maps NULL to an empty string, unlike the other text columns, which map
            // NULL to null.
            m.credito_para = reader.IsDBNull(i) ? "" : reader.GetString(i); i++;

            m.vigencia_inicio = (reader.IsDBNull(i)) ? null : (DateTime?)reader.GetDateTime(i); i++;
            m.vigencia_fim = (reader.IsDBNull(i)) ? null : (DateTime?)reader.GetDateTime(i); i++;
            m.data_atualizacao = (reader.IsDBNull(i)) ? null : (DateTime?)reader.GetDateTime(i); i++;
            m.criado_em = (reader.IsDBNull(i)) ? null : (DateTime?)reader.GetDateTime(i); i++;

            // Columns 21 to 29 are read with GetBoolean, and NULL is mapped to false. The last
            // read does not advance i, because no column follows indNFSe.
            m.indNFe = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.indNFCe = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.indCTe = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.indCteOS = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.indBPe = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.indBPeTM = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.indNF3e = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.indNFCom = reader.IsDBNull(i) ? false : reader.GetBoolean(i); i++;
            m.indNFSe = reader.IsDBNull(i) ? false : reader.GetBoolean(i);

            return m;
        }

        /// <summary>
        /// Runs whatever SQL text it is given and returns all result rows in a new DataTable, with
        /// columns named by the query. No model mapping takes place.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;
                using (var adapter = new SqlDataAdapter(command))
                {
                    DataTable dt = new DataTable();
                    // Fill opens the connection if it is closed and closes it again afterwards. An
                    // already open connection is left open.
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        #endregion

        /// <summary>
        /// The connection belongs to the caller and is not disposed here. Disposing this object
        /// therefore does not close it, and the caller remains responsible for closing it.
        /// </summary>
        public void Dispose()
        {
            /* conexão é compartilhada no projeto; nada a liberar aqui */
        }
    }
}
