/*
 * Stores and looks up learned links from a supplier's item (code, description, EAN, NCM) to an
 * internal produto_id, each with a confidence, a user-confirmed flag, an origin and a usage count.
 * Each of the three BuscarPor lookups returns at most one row for a supplier, ranking confirmed
 * rows first and then the most used. BuscarExemplosConfirmados lists confirmed rows only.
 * InserirRegistro adds a link, while IncrementarUso and ConfirmarMapeamento change one by id;
 * Mapear turns reader rows into models. All commands use the one open SqlConnection passed to the
 * constructor.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class IAMapeamentoProdutoDAO
    {
        private SqlConnection _connection;
        public IAMapeamentoProdutoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public IAMapeamentoProduto InserirRegistro(IAMapeamentoProduto model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO ia_mapeamento_produtos (fornecedor_id, codigo_fornecedor, descricao_fornecedor, " +
                        "ean_fornecedor, ncm_fornecedor,  produto_id, nome_produto_interno, ean_produto_interno, confianca, " +
                        "confirmado_por_usuario, origem) VALUES (@fornecedor_id, @codigo_fornecedor, @descricao_fornecedor, " +
                        "@ean_fornecedor, @ncm_fornecedor,  @produto_id, @nome_produto_interno, @ean_produto_interno, @confianca, " +
                        "@confirmado_por_usuario, @origem)  SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    command.Parameters.Add("@codigo_fornecedor", SqlDbType.NVarChar).Value = (object)model.codigo_fornecedor ?? DBNull.Value;
                    // Unlike its neighbours this parameter has no DBNull fallback, so
                    // descricao_fornecedor must be non-null. A null Value leaves the parameter
                    // unsupplied and the command fails.
                    command.Parameters.Add("@descricao_fornecedor", SqlDbType.NVarChar).Value = model.descricao_fornecedor;
                    command.Parameters.Add("@ean_fornecedor", SqlDbType.NVarChar).Value = (object)model.ean_fornecedor ?? DBNull.Value;
                    command.Parameters.Add("@ncm_fornecedor", SqlDbType.NVarChar).Value = (object)model.ncm_fornecedor ?? DBNull.Value;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@nome_produto_interno", SqlDbType.NVarChar).Value = (object)model.nome_produto_interno ?? DBNull.Value;
                    command.Parameters.Add("@ean_produto_interno", SqlDbType.NVarChar).Value = (object)model.ean_produto_interno ?? DBNull.Value;
                    command.Parameters.Add("@confianca", SqlDbType.Decimal).Value = model.confianca;
                    command.Parameters.Add("@confirmado_por_usuario", SqlDbType.Bit).Value = model.confirmado_por_usuario;
                    // Links inserted without an origin are recorded as IA.
                    command.Parameters.Add("@origem", SqlDbType.NVarChar).Value = model.origem ?? "IA";
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                    model.id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex) { throw ex; }
            return model;
        }

        /// <summary>
        /// Ranks by confirmado_por_usuario DESC and then vezes_utilizado DESC. For example, a
        /// confirmed row used 2 times beats an unconfirmed row used 12 times. Returns null when
        /// nothing matches. ean must be non-null for the same reason as descricao_fornecedor in
        /// InserirRegistro. NOLOCK can return rows that other sessions have not committed.
        /// </summary>
        public IAMapeamentoProduto BuscarPorEan(int fornecedorId, string ean)
        {
            IAMapeamentoProduto model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT TOP 1 * FROM ia_mapeamento_produtos (NOLOCK) " +
                        "WHERE fornecedor_id = @fornecedor_id AND ean_fornecedor = @ean " +
                        "ORDER BY confirmado_por_usuario DESC, vezes_utilizado DESC";
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = fornecedorId;
                    command.Parameters.Add("@ean", SqlDbType.NVarChar).Value = ean;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.Read()) { model = Mapear(dr); }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            return model;
        }

        /// <summary>
        /// Same ranking as BuscarPorEan, matched on the supplier's own item code; returns null when
        /// nothing matches.
        /// </summary>
        public IAMapeamentoProduto BuscarPorCodigoFornecedor(int fornecedorId, string codigoFornecedor)
        {
            IAMapeamentoProduto model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT TOP 1 * FROM ia_mapeamento_produtos (NOLOCK) " +
                        "WHERE fornecedor_id = @fornecedor_id AND codigo_fornecedor = @codigo " +
                        "ORDER BY confirmado_por_usuario DESC, vezes_utilizado DESC";
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = fornecedorId;
                    command.Parameters.Add("@codigo", SqlDbType.NVarChar).Value = codigoFornecedor;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.Read()) { model = Mapear(dr); }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            return model;
        }

        public List<IAMapeamentoProduto> BuscarExemplosConfirmados(int fornecedorId, int top)
        {
            List<IAMapeamentoProduto> list = new List<IAMapeamentoProduto>();
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT TOP (@top) * FROM ia_mapeamento_produtos (NOLOCK) " +
                        "WHERE fornecedor_id = @fornecedor_id AND confirmado_por_usuario = 1 " +
                        "ORDER BY vezes_utilizado DESC, data_ultima_utilizacao DESC";
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = fornecedorId;
                    command.Parameters.Add("@top", SqlDbType.Int).Value = top;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read()) { list.Add(Mapear(dr)); }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            return list;
        }

        /// <summary>
        /// The description must equal the stored one under the column's collation; the ranking is
        /// the same as BuscarPorEan, and the method returns null when nothing matches.
        /// </summary>
        public IAMapeamentoProduto BuscarPorDescricao(int fornecedorId, string descricao)
        {
            IAMapeamentoProduto model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT TOP 1 * FROM ia_mapeamento_produtos (NOLOCK) " +
                        "WHERE fornecedor_id = @fornecedor_id AND descricao_fornecedor = @descricao " +
                        "ORDER BY confirmado_por_usuario DESC, vezes_utilizado DESC";
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = fornecedorId;
                    command.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = descricao;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.Read()) { model = Mapear(dr); }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            return model;
        }

        /// <summary>
        /// A single UPDATE both increments the counter and stamps the date, so concurrent calls
        /// each add one with no read-modify-write. Because lookups sort by vezes_utilizado, each
        /// call can move this row ahead of rival links for the same key. An unknown id updates
        /// nothing and raises no error.
        /// </summary>
        public void IncrementarUso(int id, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE ia_mapeamento_produtos SET vezes_utilizado = vezes_utilizado + 1, " +
                        "data_ultima_utilizacao = GETDATE() WHERE id = @id";
                    command.Parameters.Add("@id", SqlDbType.Int).Value = id;
                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// After this, the row ranks ahead of every unconfirmed row for its key in the BuscarPor
        /// lookups and can appear in BuscarExemplosConfirmados. Repeating the call changes nothing
        /// further.
        /// </summary>
        public void ConfirmarMapeamento(int id, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE ia_mapeamento_produtos SET confirmado_por_usuario = 1, confianca = 100.00 WHERE id = @id";
                    command.Parameters.Add("@id", SqlDbType.Int).Value = id;
                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Nullable text columns become null rather than empty strings, and the two dates become
        /// null DateTime?. id, fornecedor_id, produto_id, confianca, confirmado_por_usuario and
        /// vezes_utilizado are converted without a DBNull check and must be non-null, since Convert
        /// throws on DBNull.Value.
        /// </summary>
        private IAMapeamentoProduto Mapear(SqlDataReader dr)
        {
            IAMapeamentoProduto model = new IAMapeamentoProduto
            {
                id = Convert.ToInt32(dr["id"]),
                fornecedor_id = Convert.ToInt32(dr["fornecedor_id"]),
                codigo_fornecedor = dr["codigo_fornecedor"] == DBNull.Value ? null : dr["codigo_fornecedor"].ToString(),
                descricao_fornecedor = dr["descricao_fornecedor"].ToString(),
                ean_fornecedor = dr["ean_fornecedor"] == DBNull.Value ? null : dr["ean_fornecedor"].ToString(),
                ncm_fornecedor = dr["ncm_fornecedor"] == DBNull.Value ? null : dr["ncm_fornecedor"].ToString(),
                produto_id = Convert.ToInt32(dr["produto_id"]),
                nome_produto_interno = dr["nome_produto_interno"] == DBNull.Value ? null : dr["nome_produto_interno"].ToString(),
                ean_produto_interno = dr["ean_produto_interno"] == DBNull.Value ? null : dr["ean_produto_interno"].ToString(),
                confianca = Convert.ToDecimal(dr["confianca"]),
                confirmado_por_usuario = Convert.ToBoolean(dr["confirmado_por_usuario"]),
                origem = dr["origem"].ToString(),
                vezes_utilizado = Convert.ToInt32(dr["vezes_utilizado"]),
                data_aprendizado = dr["data_aprendizado"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(dr["data_aprendizado"]),
                data_ultima_utilizacao = dr["data_ultima_utilizacao"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(dr["data_ultima_utilizacao"])
            };
            return model;
        }
    }
}
