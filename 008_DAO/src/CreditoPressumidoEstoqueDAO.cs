using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class CreditoPressumidoEstoqueDAO : IDao<CreditoPressumidoEstoque>
    {
        /// <summary>
        /// Shared by every command and never opened, closed or replaced here.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT credito_pressumido_estoque_id " +
                                        ",data_credito " +
                                        ",valor_total_estoque " +
                                        ",base_calculo_credito " +
                                        ",base_calculo_credito_mensal " +
                                        ",aliquota_pis " +
                                        ",valor_credito_pis " +
                                        ",aliquota_cofins " +
                                        ",valor_credito_cofins " +
                                        ",empresa_id " +
                                        ",data_cadastro " +
                                        ",data_ultima_alteracao " +
                                        ",usuario_cadastro_id " +
                                        ",usuario_alteracao_id " +
                                        "FROM credito_pressumido_estoque (NOLOCK) ";

        public CreditoPressumidoEstoqueDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and copies the new identity into model.credito_pressumido_estoque_id.
        /// The same instance is returned, so callers can keep using their own reference.
        /// data_cadastro, data_ultima_alteracao and usuario_alteracao_id come from table defaults
        /// or stay NULL.
        /// </summary>
        public CreditoPressumidoEstoque InserirRegistro(CreditoPressumidoEstoque model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The column list and the VALUES list must stay in the same order, since SQL
                    // pairs them by position. For example, aliquota_cofins is ninth in both.
                    cmd.CommandText = "INSERT INTO credito_pressumido_estoque" +
                        "(data_credito," +
                        "valor_total_estoque, " +
                        "    base_calculo_credito," +
                        "base_calculo_credito_mensal ," +
                        "                              aliquota_pis " +
                        ", valor_credito_pis " +
                        ", empresa_id " +
                        ",usuario_cadastro_id " +
                        ", aliquota_cofins " +
                        ", valor_credito_cofins " +
                        ") " +
                          " VALUES  (@data_credito, "+
                          "@valor_total_estoque, "+
                    " @base_calculo_credito, "+
                   "@base_calculo_credito_mensal "+
                   ",@aliquota_pis "+
                   ", @valor_credito_pis "+
                   ", @empresa_id "+
                   ", @usuario_cadastro_id "+
                   ", @aliquota_cofins "+
                   ", @valor_credito_cofins) ;" +
                     " SET @id = SCOPE_IDENTITY()";

                    // Parameters are bound by name, so the order they are added here does not have
                    // to follow the column list. The null check is needed because a parameter with
                    // a null Value is not sent at all, while DBNull stores SQL NULL.
                    cmd.Parameters.Add("@data_credito", SqlDbType.DateTime).Value = (object)model.data_credito ?? DBNull.Value;
                    cmd.Parameters.Add("@valor_total_estoque", SqlDbType.Decimal).Value = model.valor_total_estoque;
                    cmd.Parameters.Add("@base_calculo_credito", SqlDbType.Decimal).Value = model.base_calculo_credito;
                    cmd.Parameters.Add("@base_calculo_credito_mensal", SqlDbType.Decimal).Value = model.base_calculo_credito_mensal;
                    cmd.Parameters.Add("@aliquota_pis", SqlDbType.Decimal).Value = model.aliquota_pis;
                    cmd.Parameters.Add("@valor_credito_pis", SqlDbType.Decimal).Value = model.valor_credito_pis;
                    cmd.Parameters.Add("@aliquota_cofins", SqlDbType.Decimal).Value = model.aliquota_cofins;
                    cmd.Parameters.Add("@valor_credito_cofins", SqlDbType.Decimal).Value = model.valor_credito_cofins;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // The output parameter is an Int because of the 0 passed to AddWithValue. It
                    // is filled by SET @id = SCOPE_IDENTITY() in the same batch.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();

                    model.credito_pressumido_estoque_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Logs through MsgErroException.GeraMsgException with the method label and
                // database message, then rethrows the original exception object.
                MsgErroException.GeraMsgException("Metodo : CreditoPressumidoEstoqueDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites every business column, including empresa_id, of the row matching
        /// credito_pressumido_estoque_id, so an update can move a record to another company. The
        /// creation audit columns are left as stored. A key that matches nothing leaves the table
        /// unchanged without raising an error.
        /// </summary>
        public void AtualizarRegistro(CreditoPressumidoEstoque model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE credito_pressumido_estoque " +
                     "     SET data_credito = @data_credito," +
                     "          valor_total_estoque = @valor_total_estoque," +
                     "          base_calculo_credito = @base_calculo_credito," +
                     "          base_calculo_credito_mensal = @base_calculo_credito_mensal," +
                     "          aliquota_pis = @aliquota_pis," +
                     "          valor_credito_pis = @valor_credito_pis," +
                    "          aliquota_cofins = @aliquota_cofins," +
                    "          valor_credito_cofins = @valor_credito_cofins," +
                    "          empresa_id = @empresa_id," +
                    "          data_ultima_alteracao=@DataUltimaAlteracao," +
                    "         usuario_alteracao_id=@UsuarioAlteracaoId " +
                    "  WHERE credito_pressumido_estoque_id = @credito_pressumido_estoque_id";

                    cmd.Parameters.Add("@credito_pressumido_estoque_id", SqlDbType.Int).Value = model.credito_pressumido_estoque_id;
                    cmd.Parameters.Add("@data_credito", SqlDbType.DateTime).Value = (object)model.data_credito ?? DBNull.Value;
                    cmd.Parameters.Add("@valor_total_estoque", SqlDbType.Decimal).Value = model.valor_total_estoque;
                    cmd.Parameters.Add("@base_calculo_credito", SqlDbType.Decimal).Value = model.base_calculo_credito;
                    cmd.Parameters.Add("@base_calculo_credito_mensal", SqlDbType.Decimal).Value = model.base_calculo_credito_mensal;
                    cmd.Parameters.Add("@aliquota_pis", SqlDbType.Decimal).Value = model.aliquota_pis;
                    cmd.Parameters.Add("@valor_credito_pis", SqlDbType.Decimal).Value = model.valor_credito_pis;
                    cmd.Parameters.Add("@aliquota_cofins", SqlDbType.Decimal).Value = model.aliquota_cofins;
                    cmd.Parameters.Add("@valor_credito_cofins", SqlDbType.Decimal).Value = model.valor_credito_cofins;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    // Only data_credito gets the DBNull conversion. This value is assigned as the
                    // model holds it.
                    cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CreditoPressumidoEstoqueDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Does nothing; the caller keeps the connection and must close it.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Only model.credito_pressumido_estoque_id is used. The result is true when the DELETE
        /// removed at least one row and false when nothing matched.
        /// </summary>
        public bool ExcluirRegistro(CreditoPressumidoEstoque model)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE " +
                        "FROM credito_pressumido_estoque " +
                        "WHERE credito_pressumido_estoque_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.credito_pressumido_estoque_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Keys[0] is the integer key; any further elements are ignored and an empty array throws.
        /// Returns null when nothing matches. Otherwise only the first row read is mapped into a
        /// new model.
        /// </summary>
        public CreditoPressumidoEstoque LocalizarRegistro(params object[] Keys)
        {
            CreditoPressumidoEstoque retorno = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE credito_pressumido_estoque_id=@credito_pressumido_estoque_id";

                    cmd.Parameters.Add("@credito_pressumido_estoque_id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new CreditoPressumidoEstoque();
                            reader.Read();
                            retorno.credito_pressumido_estoque_id = reader.GetInt32(0);
                            // data_credito is the one nullable column handled here. A NULL in any
                            // other mapped column makes its typed getter throw, so those columns
                            // are expected to be filled.
                            retorno.data_credito = (System.DateTime?)(reader.IsDBNull(1) ? null : reader.GetDateTime(1));
                            retorno.valor_total_estoque = reader.GetDecimal(2);
                            retorno.base_calculo_credito = reader.GetDecimal(3);
                            retorno.base_calculo_credito_mensal = reader.GetDecimal(4);
                            retorno.aliquota_pis = reader.GetDecimal(5);
                            retorno.valor_credito_pis = reader.GetDecimal(6);
                            retorno.aliquota_cofins = reader.GetDecimal(7);
                            retorno.valor_credito_cofins = reader.GetDecimal(8);
                            retorno.empresa_id = reader.GetInt32(9);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// The command executes only when enumeration starts, and each model is built and handed
        /// out as its row is read. The reader keeps the shared connection busy until the loop
        /// completes or is abandoned through Dispose. cWHERE is raw SQL appended after the FROM
        /// clause. An empty or null value returns the whole table.
        /// </summary>
        public IEnumerable<CreditoPressumidoEstoque> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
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
                        CreditoPressumidoEstoque retorno = new CreditoPressumidoEstoque
                        {
                            credito_pressumido_estoque_id = reader.GetInt32(0),
                            data_credito = (System.DateTime?)(reader.IsDBNull(1) ? null : reader.GetDateTime(1)),
                            valor_total_estoque = reader.GetDecimal(2),
                            base_calculo_credito = reader.GetDecimal(3),
                            base_calculo_credito_mensal = reader.GetDecimal(4),
                            aliquota_pis = reader.GetDecimal(5),
                            valor_credito_pis = reader.GetDecimal(6),
                            aliquota_cofins = reader.GetDecimal(7),
                            valor_credito_cofins = reader.GetDecimal(8),
                            empresa_id = reader.GetInt32(9)
                         };

                        // Each yielded model is a new instance, so callers may keep references
                        // after moving on to the next row.
                        yield return retorno;
                    }
                }
            }
        }
    }
}
