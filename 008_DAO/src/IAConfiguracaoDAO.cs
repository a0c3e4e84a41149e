/*
 * Reads and writes the assistant configuration of a company in ia_configuracao through a
 * connection supplied by the caller. Salvar is the write entry point. It looks the company up with
 * BuscarPorEmpresa, then either inserts a new row or updates the found row by its id, so callers
 * never choose between the two. The key in api_key_encrypted is stored and returned exactly as
 * given, with no encryption or decryption here. Nullable columns map to null in both directions.
 */
namespace DAO
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using POJOS;

	public class IAConfiguracaoDAO
	{
		private SqlConnection _connection;

		public IAConfiguracaoDAO(SqlConnection connection)
		{
			this._connection = connection;
		}

		public IAConfiguracao BuscarPorEmpresa(int empresaId)
		{
			IAConfiguracao retVal = null;
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// Returns null when the company has no row.
					cmd.CommandText = "SELECT TOP 1 * FROM ia_configuracao (NOLOCK) WHERE empresa_id = @empresa_id";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
					using (var reader = cmd.ExecuteReader())
					{
						if (reader.Read())
						{
							// max_tokens and ativo are converted without a null check, so those
							// columns must hold values. The two date columns become a null
							// DateTime? when empty.
							retVal = new IAConfiguracao
							{
								id = Convert.ToInt32(reader["id"]),
								empresa_id = Convert.ToInt32(reader["empresa_id"]),
								api_key_encrypted = reader["api_key_encrypted"].ToString(),
								provider = reader["provider"].ToString(),
								modelo_padrao = reader["modelo_padrao"].ToString(),
								modelo_simples = reader["modelo_simples"] == DBNull.Value ? null : reader["modelo_simples"].ToString(),
								base_url = reader["base_url"] == DBNull.Value ? null : reader["base_url"].ToString(),
								max_tokens = Convert.ToInt32(reader["max_tokens"]),
								ativo = Convert.ToBoolean(reader["ativo"]),
								data_cadastro = reader["data_cadastro"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(reader["data_cadastro"]),
								data_ultima_alteracao = reader["data_ultima_alteracao"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(reader["data_ultima_alteracao"])
							};
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return retVal;
		}

		public void Salvar(IAConfiguracao model)
		{
			// The lookup and the write run as separate commands on the same connection.
			IAConfiguracao existente = this.BuscarPorEmpresa(model.empresa_id);
			if (existente == null)
			{
				this.InserirRegistro(model);
			}
			else
			{
				// Copies the stored id into the caller's model, so the UPDATE hits the existing
				// row and the caller sees that id after the call. empresa_id is never changed by
				// an update.
				model.id = existente.id;
				this.AtualizarRegistro(model);
			}
		}

		private void InserirRegistro(IAConfiguracao model)
		{
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// data_cadastro comes from the server clock. data_ultima_alteracao stays NULL
					// until the first update. The identity id is not read back, so model.id is
					// left as passed.
					cmd.CommandText = "INSERT INTO ia_configuracao (empresa_id, api_key_encrypted, provider, modelo_padrao, modelo_simples, base_url, max_tokens, ativo, data_cadastro) " +
						"VALUES (@empresa_id, @api_key_encrypted, @provider, @modelo_padrao, @modelo_simples, @base_url, @max_tokens, @ativo, GETDATE())";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
					cmd.Parameters.Add("@api_key_encrypted", SqlDbType.NVarChar).Value = model.api_key_encrypted;
					cmd.Parameters.Add("@provider", SqlDbType.NVarChar).Value = model.provider;
					cmd.Parameters.Add("@modelo_padrao", SqlDbType.NVarChar).Value = model.modelo_padrao;
					cmd.Parameters.Add("@modelo_simples", SqlDbType.NVarChar).Value = (object)model.modelo_simples ?? DBNull.Value;
					cmd.Parameters.Add("@base_url", SqlDbType.NVarChar).Value = (object)model.base_url ?? DBNull.Value;
					cmd.Parameters.Add("@max_tokens", SqlDbType.Int).Value = model.max_tokens;
					cmd.Parameters.Add("@ativo", SqlDbType.Bit).Value = model.ativo;
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private void AtualizarRegistro(IAConfiguracao model)
		{
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// Matches by id alone. empresa_id and data_cadastro keep their stored values,
					// and data_ultima_alteracao is stamped with the server time.
					cmd.CommandText = "UPDATE ia_configuracao SET api_key_encrypted = @api_key_encrypted, provider = @provider, modelo_padrao = @modelo_padrao, " +
						"modelo_simples = @modelo_simples, base_url = @base_url, max_tokens = @max_tokens, ativo = @ativo, data_ultima_alteracao = GETDATE() WHERE id = @id";
					cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.id;
					cmd.Parameters.Add("@api_key_encrypted", SqlDbType.NVarChar).Value = model.api_key_encrypted;
					cmd.Parameters.Add("@provider", SqlDbType.NVarChar).Value = model.provider;
					cmd.Parameters.Add("@modelo_padrao", SqlDbType.NVarChar).Value = model.modelo_padrao;
					cmd.Parameters.Add("@modelo_simples", SqlDbType.NVarChar).Value = (object)model.modelo_simples ?? DBNull.Value;
					cmd.Parameters.Add("@base_url", SqlDbType.NVarChar).Value = (object)model.base_url ?? DBNull.Value;
					cmd.Parameters.Add("@max_tokens", SqlDbType.Int).Value = model.max_tokens;
					cmd.Parameters.Add("@ativo", SqlDbType.Bit).Value = model.ativo;
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
}
