/*
 * Persists the header of a pre-sale in pre_venda and reads it back, all through one connection
 * owned by the caller. InserirRegistro and AtualizarRegistro both bind the same seven columns
 * through Parametros, which keeps the INSERT and UPDATE aligned. AtualizarPreVenda only links an
 * invoice, sets the date and closes the record. The lookups turn NULL columns into 0, an empty
 * string or a null date, and return null when no row matches. LocalizarPessoa and retornaPeso run
 * SQL that the caller builds in part or in full.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Header of a pre-sale/quotation (pre_venda); the items live in pre_venda_item (PreVendaItemDAO).
    /// </summary>
    public class PreVendaDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// The column order here is the position order that LocalizarRegistro reads (0 to 7).
        /// Adding or moving a column means changing both.
        /// </summary>
        private string sSqlPadrao = "SELECT pre_venda_id, pessoa_id, vendedor_id, empresa_id, data_emissao, status_pre_venda, nf_saida_id, usuario_cadastro_id FROM pre_venda (NOLOCK) ";

        public PreVendaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public PreVenda InserirRegistro(PreVenda model, SqlTransaction tran)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // SET @id = SCOPE_IDENTITY() runs in the same batch as the INSERT, so it returns
                // the identity generated by this insert.
                cmd.CommandText = "INSERT INTO pre_venda (pessoa_id, vendedor_id, empresa_id, data_emissao, status_pre_venda, nf_saida_id, usuario_cadastro_id) " +
                                  "VALUES (@pessoa_id, @vendedor_id, @empresa_id, @data_emissao, @status_pre_venda, @nf_saida_id, @usuario_cadastro_id) SET @id = SCOPE_IDENTITY()";
                Parametros(cmd, model);
                // The output @id has no value set beforehand. After execution it holds the new
                // identity, which is converted to int and stored in the model.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                if (tran != null) cmd.Transaction = tran;
                cmd.ExecuteNonQuery();
                model.pre_venda_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
            }
            return model;
        }

        public void AtualizarRegistro(PreVenda model, SqlTransaction tran)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "UPDATE pre_venda SET pessoa_id = @pessoa_id, vendedor_id = @vendedor_id, empresa_id = @empresa_id, data_emissao = @data_emissao, " +
                                  "status_pre_venda = @status_pre_venda, nf_saida_id = @nf_saida_id, usuario_cadastro_id = @usuario_cadastro_id WHERE pre_venda_id = @pre_venda_id";
                // Uses the same bindings as the insert. @pre_venda_id is added separately because
                // only the UPDATE filters by it. Every column is overwritten, including
                // nf_saida_id and status_pre_venda.
                Parametros(cmd, model);
                cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id;
                if (tran != null) cmd.Transaction = tran;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Links the pre-sale to the invoice issued from it and closes it (status F).
        /// </summary>
        public void AtualizarPreVenda(int IdPreVenda, int IdNfSaida, DateTime DataEmissao, SqlTransaction tran)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // The status is fixed to 'F' in the SQL itself, and the date passed in replaces
                // data_emissao.
                cmd.CommandText = "UPDATE pre_venda SET nf_saida_id = @nf_saida_id, data_emissao = @data_emissao, status_pre_venda = 'F' WHERE pre_venda_id = @pre_venda_id";
                cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DataEmissao;
                cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = IdPreVenda;
                if (tran != null) cmd.Transaction = tran;
                cmd.ExecuteNonQuery();
            }
        }

        public bool ExcluirRegistro(PreVenda model)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "DELETE FROM pre_venda WHERE pre_venda_id = @pre_venda_id";
                cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id;
                // This command takes no transaction. It returns true when at least one row was
                // deleted and false when the id matched nothing.
                return cmd.ExecuteNonQuery() > 0;
            }
        }

        public PreVenda LocalizarRegistro(int IdPreVenda)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSqlPadrao + " WHERE pre_venda_id = @pre_venda_id";
                cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = IdPreVenda;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;
                    // NULL ints become 0 and a NULL status becomes "". data_emissao stays null, so
                    // a missing emission date can still be told apart from a real one.
                    return new PreVenda
                    {
                        pre_venda_id = reader.GetInt32(0),
                        pessoa_id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                        vendedor_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0,
                        empresa_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                        data_emissao = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
                        status_pre_venda = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                        nf_saida_id = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0,
                        usuario_cadastro_id = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0
                    };
                }
            }
        }

        /// <summary>
        /// Customer or seller of a pre-sale; Filtro narrows the person type (" AND P.Tipo_Cliente = 'S' ").
        /// </summary>
        public PreVenda LocalizarPessoa(int IdPessoa, string Filtro)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // Filtro is appended as raw SQL after the inactive check, so it must start with
                // AND or be empty. Only people with inativo = 'N' are found.
                cmd.CommandText = "SELECT P.pessoa_id, P.nome_pessoa FROM pessoa P (NOLOCK) WHERE P.pessoa_id = @pessoa_id AND P.inativo = 'N' " + Filtro;
                cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = IdPessoa;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;
                    // PreVenda is used only as a carrier here: just pessoa_id and nome_pessoa are
                    // set.
                    return new PreVenda { pessoa_id = reader.GetInt32(0), nome_pessoa = !reader.IsDBNull(1) ? reader.GetString(1) : "" };
                }
            }
        }

        public decimal retornaPeso(string Sql)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                object peso = cmd.ExecuteScalar();
                // ExecuteScalar returns the first column of the first row. It gives null when
                // there are no rows and DBNull when that value is NULL, and both become 0.
                // Example: a SUM over zero rows yields NULL, so the method returns 0.
                return peso == null || peso == DBNull.Value ? 0 : Convert.ToDecimal(peso);
            }
        }

        /// <summary>
        /// Binds the seven shared columns. A null data_emissao is sent as SQL NULL, and a null
        /// status_pre_venda defaults to "A", so a pre-sale saved without a status is stored as A.
        /// </summary>
        private void Parametros(SqlCommand cmd, PreVenda model)
        {
            cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
            cmd.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
            cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
            cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = (object)model.data_emissao ?? DBNull.Value;
            cmd.Parameters.Add("@status_pre_venda", SqlDbType.VarChar).Value = model.status_pre_venda ?? "A";
            cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
            cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
        }
    }
}
