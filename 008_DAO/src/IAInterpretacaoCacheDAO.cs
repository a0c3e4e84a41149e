/*
 * Caches, per company, how a normalized question was interpreted: the consulta chosen and optional
 * parameters as JSON. This lets a repeated question skip interpretation. Buscar finds a usable
 * entry and IncrementarUso records its reuse by id. Salvar replaces whatever entry exists for the
 * same company and question. Entries flagged termo_relativo_tempo only count as hits on the server
 * day they were created.
 */
namespace DAO
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using POJOS;

	public class IAInterpretacaoCacheDAO
	{
		private SqlConnection _connection;

		public IAInterpretacaoCacheDAO(SqlConnection connection)
		{
			this._connection = connection;
		}

		public IAInterpretacaoCache Buscar(int empresaId, string perguntaNormalizada)
		{
			IAInterpretacaoCache retVal = null;
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// Example: a flagged entry created yesterday is not returned today, while an
					// entry with the flag at 0 is returned at any age. Returns null when nothing
					// matches.
					cmd.CommandText = "SELECT TOP 1 * FROM ia_interpretacao_cache (NOLOCK) WHERE empresa_id = @empresa_id AND pergunta_normalizada = @pergunta " +
						"AND (termo_relativo_tempo = 0 OR CONVERT(date, data_criacao) = CONVERT(date, GETDATE()))";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
					// Uses the same 300-character size that Salvar stores with, so equal strings
					// compare equal.
					cmd.Parameters.Add("@pergunta", SqlDbType.VarChar, 300).Value = perguntaNormalizada;
					using (var reader = cmd.ExecuteReader())
					{
						if (reader.Read())
						{
							retVal = new IAInterpretacaoCache
							{
								id = Convert.ToInt32(reader["id"]),
								empresa_id = Convert.ToInt32(reader["empresa_id"]),
								pergunta_normalizada = reader["pergunta_normalizada"].ToString(),
								consulta = reader["consulta"].ToString(),
								parametros_json = reader["parametros_json"] == DBNull.Value ? null : reader["parametros_json"].ToString(),
								termo_relativo_tempo = Convert.ToBoolean(reader["termo_relativo_tempo"]),
								qtd_usos = Convert.ToInt32(reader["qtd_usos"]),
								data_criacao = Convert.ToDateTime(reader["data_criacao"]),
								data_ultimo_uso = Convert.ToDateTime(reader["data_ultimo_uso"])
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

		public void Salvar(IAInterpretacaoCache model)
		{
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// The DELETE and INSERT go in one batch, which keeps one row per company and
					// question as long as writes go through here. The new row gets a new id,
					// qtd_usos restarts at 1, and both dates are set to the server time.
					cmd.CommandText = "DELETE FROM ia_interpretacao_cache WHERE empresa_id = @empresa_id AND pergunta_normalizada = @pergunta; " +
						"INSERT INTO ia_interpretacao_cache (empresa_id, pergunta_normalizada, consulta, parametros_json, termo_relativo_tempo, qtd_usos, data_criacao, data_ultimo_uso) " +
						"VALUES (@empresa_id, @pergunta, @consulta, @parametros_json, @termo_relativo_tempo, 1, GETDATE(), GETDATE())";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
					cmd.Parameters.Add("@pergunta", SqlDbType.VarChar, 300).Value = model.pergunta_normalizada;
					cmd.Parameters.Add("@consulta", SqlDbType.VarChar, 60).Value = model.consulta;
					cmd.Parameters.Add("@parametros_json", SqlDbType.VarChar, 1000).Value = (object)model.parametros_json ?? DBNull.Value;
					cmd.Parameters.Add("@termo_relativo_tempo", SqlDbType.Bit).Value = model.termo_relativo_tempo;
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void IncrementarUso(int id)
		{
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// Example: qtd_usos 4 becomes 5 and data_ultimo_uso moves to now. An id that
					// no longer exists, for instance after Salvar replaced the row, updates
					// nothing.
					cmd.CommandText = "UPDATE ia_interpretacao_cache SET qtd_usos = qtd_usos + 1, data_ultimo_uso = GETDATE() WHERE id = @id";
					cmd.Parameters.Add("@id", SqlDbType.Int).Value = id;
					cmd.ExecuteNonQuery();
				}
			}
			catch
			{
				// tolera falha no incremento
			}
		}
	}
}
