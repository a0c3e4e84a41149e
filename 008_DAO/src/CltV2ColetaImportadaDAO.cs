/*
 * Records which remote coletas have already been imported, keyed by the pair id_coleta_remota and
 * cnpj_cliente in clt_v2_coleta_importada. JaImportada checks a pair, RegistrarImportacao inserts
 * or refreshes the row for it, and ListarHistorico returns every record with the newest import
 * first. Both the check and the writer turn a null CNPJ into an empty string, so a null and ""
 * refer to the same record. All methods run on the caller's open SqlConnection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class CltV2ColetaImportadaDAO
    {
        private SqlConnection _connection;

        public CltV2ColetaImportadaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// True when at least one row exists for the pair. COUNT always returns one row, so
        /// ExecuteScalar yields a number, never null.
        /// </summary>
        public bool JaImportada(int idColetaRemota, string cnpjCliente)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT COUNT(*) FROM clt_v2_coleta_importada WHERE id_coleta_remota = @id_coleta_remota AND cnpj_cliente = @cnpj_cliente";
                command.Parameters.Add("@id_coleta_remota", SqlDbType.Int).Value = idColetaRemota;
                command.Parameters.Add("@cnpj_cliente", SqlDbType.VarChar, 20).Value = cnpjCliente ?? "";

                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Upsert on the pair: an existing row has its descriptive and import fields overwritten,
        /// otherwise a new row is inserted, so calling this twice in sequence for the same coleta
        /// leaves one row.
        /// </summary>
        public void RegistrarImportacao(POJOS.CltV2.CltV2ColetaImportada model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"IF EXISTS (SELECT 1 FROM clt_v2_coleta_importada WHERE id_coleta_remota = @id_coleta_remota AND cnpj_cliente = @cnpj_cliente)
                                                UPDATE clt_v2_coleta_importada SET descricao = @descricao, data_coleta = @data_coleta, qtd_itens = @qtd_itens, data_importacao = @data_importacao, usuario_importacao_id = @usuario_importacao_id
                                                WHERE id_coleta_remota = @id_coleta_remota AND cnpj_cliente = @cnpj_cliente
                                            ELSE
                                                INSERT INTO clt_v2_coleta_importada (id_coleta_remota, cnpj_cliente, descricao, data_coleta, qtd_itens, data_importacao, usuario_importacao_id)
                                                VALUES (@id_coleta_remota, @cnpj_cliente, @descricao, @data_coleta, @qtd_itens, @data_importacao, @usuario_importacao_id)";

                    command.Parameters.Add("@id_coleta_remota", SqlDbType.Int).Value = model.id_coleta_remota;
                    command.Parameters.Add("@cnpj_cliente", SqlDbType.VarChar, 20).Value = model.cnpj_cliente ?? "";
                    // A null descricao or data_coleta is stored as NULL, while qtd_itens,
                    // data_importacao and the user id are sent as given.
                    command.Parameters.Add("@descricao", SqlDbType.VarChar, 200).Value = (object)model.descricao ?? DBNull.Value;
                    command.Parameters.Add("@data_coleta", SqlDbType.DateTime).Value = (object)model.data_coleta ?? DBNull.Value;
                    command.Parameters.Add("@qtd_itens", SqlDbType.Int).Value = model.qtd_itens;
                    command.Parameters.Add("@data_importacao", SqlDbType.DateTime).Value = model.data_importacao;
                    command.Parameters.Add("@usuario_importacao_id", SqlDbType.Int).Value = model.usuario_importacao_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CltV2ColetaImportadaDAO.RegistrarImportacao\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the whole list before returning, so the reader is already closed when the caller
        /// gets it. NULL text becomes "", NULL numbers become 0, and a NULL data_coleta stays null;
        /// data_importacao is read without a null check.
        /// </summary>
        public List<POJOS.CltV2.CltV2ColetaImportada> ListarHistorico()
        {
            List<POJOS.CltV2.CltV2ColetaImportada> lista = new List<POJOS.CltV2.CltV2ColetaImportada>();
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT clt_v2_coleta_importada_id, id_coleta_remota, cnpj_cliente, descricao, data_coleta, qtd_itens, data_importacao, usuario_importacao_id FROM clt_v2_coleta_importada ORDER BY data_importacao DESC";

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        lista.Add(new POJOS.CltV2.CltV2ColetaImportada
                        {
                            clt_v2_coleta_importada_id = reader.GetInt32(0),
                            id_coleta_remota = reader.GetInt32(1),
                            cnpj_cliente = reader.IsDBNull(2) ? "" : reader.GetString(2),
                            descricao = reader.IsDBNull(3) ? "" : reader.GetString(3),
                            data_coleta = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
                            qtd_itens = reader.IsDBNull(5) ? 0 : reader.GetInt32(5),
                            data_importacao = reader.GetDateTime(6),
                            usuario_importacao_id = reader.IsDBNull(7) ? 0 : reader.GetInt32(7)
                        });
                    }
                }
            }
            return lista;
        }
    }
}
