/*
 * Keeps a per-company, per-user history of assistant questions and answers, grouped into numbered
 * conversations, in SQL Server through a connection supplied by the caller.
 * CriarTabelaSeNaoExistir prepares the table and brings older tables up to date. ProximoConversaId
 * gives the number a caller puts in the model before calling InserirRegistro to start a new
 * conversation. ListarConversas and BuscarPorConversa read the history back. Every query filters
 * on both empresa_id and usuario_id, so conversation numbers only need to be unique within one
 * company and user.
 */
namespace DAO
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using POJOS;

	public class IAAssistenteHistoricoDAO
	{
		/// <summary>
		/// Each method creates and disposes its own command on this connection. The class never
		/// opens or closes it and never attaches a transaction.
		/// </summary>
		private SqlConnection _connection;

		public IAAssistenteHistoricoDAO(SqlConnection connection)
		{
			this._connection = connection;
		}

		public void CriarTabelaSeNaoExistir()
		{
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// Creates the table and its (empresa_id, usuario_id, data_hora) index only
					// when the table is absent. It then adds conversa_id only to a table created
					// before that column existed, so running it on a current table changes
					// nothing.
					cmd.CommandText = "IF OBJECT_ID('dbo.ia_assistente_historico', 'U') IS NULL BEGIN " +
						"  CREATE TABLE dbo.ia_assistente_historico( " +
						"    id int IDENTITY(1,1) NOT NULL, empresa_id int NOT NULL, usuario_id int NOT NULL, " +
						"    conversa_id int NULL, pergunta varchar(500) NOT NULL, resposta varchar(max) NULL, " +
						"    consulta varchar(60) NULL, data_hora datetime NOT NULL, " +
						"    CONSTRAINT PK_ia_assistente_historico PRIMARY KEY CLUSTERED (id ASC)); " +
						"  CREATE INDEX IX_ia_assistente_historico_usuario ON dbo.ia_assistente_historico(empresa_id, usuario_id, data_hora); " +
						"END; " +
						"IF COL_LENGTH('dbo.ia_assistente_historico', 'conversa_id') IS NULL " +
						"  ALTER TABLE dbo.ia_assistente_historico ADD conversa_id int NULL;";
					cmd.ExecuteNonQuery();
				}
				// Migração: registros antigos sem conversa_id viram cada um a própria conversa.
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// The backfill runs as a second command so the UPDATE is compiled after the
					// first batch has added the column. Example: an old row with id 57 and no
					// conversa_id gets conversa_id 57. This pushes MAX(conversa_id) at least to
					// the largest old id, so later ProximoConversaId values land above every
					// migrated row.
					cmd.CommandText = "IF COL_LENGTH('dbo.ia_assistente_historico', 'conversa_id') IS NOT NULL " +
						"  UPDATE dbo.ia_assistente_historico SET conversa_id = id WHERE conversa_id IS NULL;";
					cmd.ExecuteNonQuery();
				}
			}
			catch
			{
				// tolera falha na criação/migração
			}
		}

		public void InserirRegistro(IAAssistenteHistorico model)
		{
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// data_hora is set by the server's GETDATE(), so any data_hora on the model is
					// ignored here. pergunta must fit the 500-character column.
					cmd.CommandText = "INSERT INTO ia_assistente_historico (empresa_id, usuario_id, conversa_id, pergunta, resposta, consulta, data_hora) " +
						"VALUES (@empresa_id, @usuario_id, @conversa_id, @pergunta, @resposta, @consulta, GETDATE())";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
					cmd.Parameters.Add("@usuario_id", SqlDbType.Int).Value = model.usuario_id;
					cmd.Parameters.Add("@conversa_id", SqlDbType.Int).Value = model.conversa_id;
					cmd.Parameters.Add("@pergunta", SqlDbType.VarChar, 500).Value = model.pergunta;
					// Size -1 sends varchar(max). A null resposta or consulta is stored as SQL
					// NULL.
					cmd.Parameters.Add("@resposta", SqlDbType.VarChar, -1).Value = (object)model.resposta ?? DBNull.Value;
					cmd.Parameters.Add("@consulta", SqlDbType.VarChar, 60).Value = (object)model.consulta ?? DBNull.Value;
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>Próximo id de conversa para o usuário (MAX + 1, começa em 1).</summary>
		public int ProximoConversaId(int empresaId, int usuarioId)
		{
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// Example: a user with conversations 3 and 7 gets 8, and a user with no rows
					// gets ISNULL(NULL, 0) + 1 = 1. Nothing is reserved: the number is only taken
					// once a row with it is inserted, so two calls before an insert return the
					// same value.
					cmd.CommandText = "SELECT ISNULL(MAX(conversa_id), 0) + 1 FROM ia_assistente_historico (NOLOCK) WHERE empresa_id = @empresa_id AND usuario_id = @usuario_id";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
					cmd.Parameters.Add("@usuario_id", SqlDbType.Int).Value = usuarioId;
					return Convert.ToInt32(cmd.ExecuteScalar());
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>Lista as conversas do usuário: título (primeira pergunta) e data da última mensagem.</summary>
		public List<IAAssistenteHistorico> ListarConversas(int empresaId, int usuarioId)
		{
			List<IAAssistenteHistorico> retVal = new List<IAAssistenteHistorico>();
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// The derived table c gives each conversation its latest data_hora and skips
					// rows without conversa_id. The correlated subquery takes the earliest
					// question as the title, with id breaking ties. The result is ordered by most
					// recent activity first.
					cmd.CommandText = "SELECT c.conversa_id, c.ultima, " +
						" (SELECT TOP 1 x.pergunta FROM ia_assistente_historico x (NOLOCK) " +
						"  WHERE x.empresa_id = @empresa_id AND x.usuario_id = @usuario_id AND x.conversa_id = c.conversa_id " +
						"  ORDER BY x.data_hora ASC, x.id ASC) AS titulo " +
						"FROM (SELECT conversa_id, MAX(data_hora) AS ultima " +
						"      FROM ia_assistente_historico (NOLOCK) " +
						"      WHERE empresa_id = @empresa_id AND usuario_id = @usuario_id AND conversa_id IS NOT NULL " +
						"      GROUP BY conversa_id) c " +
						"ORDER BY c.ultima DESC";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
					cmd.Parameters.Add("@usuario_id", SqlDbType.Int).Value = usuarioId;
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							// Only three fields are filled, and two are reused: pergunta carries
							// the title and data_hora carries the time of the conversation's last
							// message.
							retVal.Add(new IAAssistenteHistorico
							{
								conversa_id = Convert.ToInt32(reader["conversa_id"]),
								pergunta = reader["titulo"] == DBNull.Value ? "(sem título)" : reader["titulo"].ToString(),
								data_hora = Convert.ToDateTime(reader["ultima"])
							});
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

		public List<IAAssistenteHistorico> BuscarPorConversa(int empresaId, int usuarioId, int conversaId)
		{
			List<IAAssistenteHistorico> retVal = new List<IAAssistenteHistorico>();
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// Returns messages oldest first. id orders rows that share the same data_hora.
					cmd.CommandText = "SELECT * FROM ia_assistente_historico (NOLOCK) WHERE empresa_id = @empresa_id AND usuario_id = @usuario_id AND conversa_id = @conversa_id ORDER BY data_hora ASC, id ASC";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
					cmd.Parameters.Add("@usuario_id", SqlDbType.Int).Value = usuarioId;
					cmd.Parameters.Add("@conversa_id", SqlDbType.Int).Value = conversaId;
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							// A missing conversa_id maps to 0, and a missing resposta or consulta
							// maps to null.
							retVal.Add(new IAAssistenteHistorico
							{
								id = Convert.ToInt32(reader["id"]),
								empresa_id = Convert.ToInt32(reader["empresa_id"]),
								usuario_id = Convert.ToInt32(reader["usuario_id"]),
								conversa_id = reader["conversa_id"] == DBNull.Value ? 0 : Convert.ToInt32(reader["conversa_id"]),
								pergunta = reader["pergunta"].ToString(),
								resposta = reader["resposta"] == DBNull.Value ? null : reader["resposta"].ToString(),
								consulta = reader["consulta"] == DBNull.Value ? null : reader["consulta"].ToString(),
								data_hora = Convert.ToDateTime(reader["data_hora"])
							});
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
	}
}
