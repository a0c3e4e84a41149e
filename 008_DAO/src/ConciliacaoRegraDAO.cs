/*
 * Reads and writes conciliation rules in the SQL Server table conciliacao_regra through one
 * SqlConnection held by the instance, and each method builds its own command. GarantirEstrutura
 * creates the table and index when they are absent, so it must run first on a database that lacks
 * them, since every other query names the table. Localizar, ExcluirDuplicatas and
 * AtualizarRegistro match rules by company, pattern and type, so a caller can find the oldest
 * matching rule, delete its copies and rewrite its links. Insert and read paths substitute 'A' and
 * 'S' for an empty type and status.
 */
using POJOS;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using DB;

/// <summary>
/// Classe CRUD da tabela conciliacao_regra
/// </summary>
namespace DAO
{
	public class ConciliacaoRegraDAO
	{
		/// <summary>
		/// The caller supplies the connection and nothing here opens or closes it, so it must
		/// already be open whenever a method runs.
		/// </summary>
		private SqlConnection _connection;
			/// <summary>
			/// Shared SELECT prefix. Its trailing space lets a WHERE clause be appended directly,
			/// and its column order fixes the reader ordinals 0 to 9 used in Localizar and
			/// ListarAtivas.
			/// </summary>
			string sSqlPadrao = "SELECT conciliacao_regra_id, empresa_id, padrao, plano_conta_id, centro_custo_id, " +
  "       centro_receita_id, tipo, ativo, data_cadastro, usuario_cadastro_id " +
  "  FROM conciliacao_regra (NOLOCK) ";
		public ConciliacaoRegraDAO(SqlConnection connection)
		{
			_connection = connection;
		}

		/// <summary>
		/// Garante que a tabela conciliacao_regra exista
		/// </summary>
		public void GarantirEstrutura()
		{
			using (SqlCommand command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				// Idempotent batch: the CREATE runs only when OBJECT_ID finds no user table of
				// that name. The index on (empresa_id, ativo) matches the ListarAtivas filter. It
				// is created only together with the table, so a table that already exists without
				// the index stays without it.
				command.CommandText =
"IF OBJECT_ID('dbo.conciliacao_regra','U') IS NULL " +
 "BEGIN " +
 "  CREATE TABLE dbo.conciliacao_regra( " +
 "    conciliacao_regra_id  INT IDENTITY(1,1) NOT NULL, " +
 "    empresa_id            INT NOT NULL, " +
 "    padrao                VARCHAR(255) NOT NULL, " +
 "    plano_conta_id        INT NOT NULL CONSTRAINT DF_conciliacao_regra_plano DEFAULT(0), " +
 "    centro_custo_id       INT NOT NULL CONSTRAINT DF_conciliacao_regra_cc DEFAULT(0), " +
 "    centro_receita_id     INT NOT NULL CONSTRAINT DF_conciliacao_regra_cr DEFAULT(0), " +
 "    tipo                  VARCHAR(1) NOT NULL CONSTRAINT DF_conciliacao_regra_tipo DEFAULT('A'), " +
 "    ativo                 VARCHAR(1) NOT NULL CONSTRAINT DF_conciliacao_regra_ativo DEFAULT('S'), " +
 "    data_cadastro         DATETIME NULL, " +
 "    usuario_cadastro_id   INT NOT NULL CONSTRAINT DF_conciliacao_regra_usu DEFAULT(0), " +
 "    CONSTRAINT PK_conciliacao_regra PRIMARY KEY CLUSTERED (conciliacao_regra_id ASC) " +
 "  ) ON [PRIMARY]; " +
 "  CREATE NONCLUSTERED INDEX IX_conciliacao_regra_empresa ON dbo.conciliacao_regra(empresa_id, ativo); " +
 "END";
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Insere um registro na tabela
		/// </summary>
		public ConciliacaoRegra InserirRegistro(ConciliacaoRegra model, SqlTransaction tran = null)
		{
			using (SqlCommand command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				// SCOPE_IDENTITY in the same batch yields the identity generated by this INSERT,
				// and the output parameter @id carries it back.
				command.CommandText = 
"INSERT INTO conciliacao_regra" +
"(empresa_id, padrao, plano_conta_id, centro_custo_id, " +
"   centro_receita_id, tipo, ativo, data_cadastro, usuario_cadastro_id) " +
" VALUES(@empresa_id, @padrao, @plano_conta_id, @centro_custo_id, " +
"   @centro_receita_id, @tipo, @ativo, @data_cadastro, @usuario_cadastro_id) " +
" SET @id = SCOPE_IDENTITY()";
command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
// padrao is NOT NULL in the table, so a null pattern is stored as an empty string.
command.Parameters.Add("@padrao", SqlDbType.VarChar).Value = model.padrao ?? "";
command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
command.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = model.centro_custo_id;
command.Parameters.Add("@centro_receita_id", SqlDbType.Int).Value = model.centro_receita_id;
// An empty or null tipo or ativo falls back to 'A' or 'S', the same values as the column defaults,
// because an explicitly passed parameter bypasses the DEFAULT constraint.
command.Parameters.Add("@tipo", SqlDbType.VarChar).Value = string.IsNullOrEmpty(model.tipo) ? "A" : model.tipo;
command.Parameters.Add("@ativo", SqlDbType.VarChar).Value = string.IsNullOrEmpty(model.ativo) ? "S" : model.ativo;
command.Parameters.Add("@data_cadastro", SqlDbType.DateTime).Value = model.data_cadastro ?? (object)DBNull.Value;
command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
				// AddWithValue with 0 types @id as Int. SCOPE_IDENTITY returns a numeric value,
				// which Convert.ToInt32 turns back into an int after execution.
				command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
				if (tran != null)
				{
					command.Transaction = tran;
				}
				command.ExecuteNonQuery();
				// The new id is written into the caller's own model instance, and that same
				// instance is returned.
				model.conciliacao_regra_id = Convert.ToInt32(command.Parameters["@id"].Value);
			}
			return model;
		}

		/// <summary>
		/// Localiza a primeira regra para empresa + padrão + tipo — indiferentemente do status de inativação.
		/// </summary>
		public ConciliacaoRegra Localizar(int empresaId, string padrao, string tipo)
		{
			using (SqlCommand aSqlCommand = _connection.CreateCommand())
			{
				aSqlCommand.CommandType = CommandType.Text;
				// There is no filter on ativo, so inactive rules are found too. ORDER BY on the
				// identity puts the oldest matching row first, and only that row is read.
				aSqlCommand.CommandText = sSqlPadrao +
"WHERE empresa_id = @empresa AND padrao = @padrao AND tipo = @tipo " +
" ORDER BY conciliacao_regra_id";
aSqlCommand.Parameters.Add("@empresa", SqlDbType.Int).Value = empresaId;
aSqlCommand.Parameters.Add("@padrao", SqlDbType.VarChar).Value = padrao ?? "";
// A null tipo searches for 'A', mirroring the insert default, and a null padrao searches for the
// empty string.
aSqlCommand.Parameters.Add("@tipo", SqlDbType.VarChar).Value = tipo ?? "A";
				using (SqlDataReader reader = aSqlCommand.ExecuteReader())
				{
					if (reader.Read())
					{
						// The NULL checks mirror the insert defaults. The integer columns are NOT
						// NULL, so they are read without checks.
						return new ConciliacaoRegra
						{
							conciliacao_regra_id = reader.GetInt32(0),
							empresa_id = reader.GetInt32(1),
							padrao = reader.IsDBNull(2) ? "" : reader.GetString(2),
							plano_conta_id = reader.GetInt32(3),
							centro_custo_id = reader.GetInt32(4),
							centro_receita_id = reader.GetInt32(5),
							tipo = reader.IsDBNull(6) ? "A" : reader.GetString(6),
							ativo = reader.IsDBNull(7) ? "S" : reader.GetString(7),
							data_cadastro = reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8),
							usuario_cadastro_id = reader.GetInt32(9)
						};
					}
				}
			}
			// Null means no rule matches the company, pattern and type.
			return null;
		}

		/// <summary>
		/// Atualiza a regra existente (corrige o vínculo)
		/// </summary>
		public void AtualizarRegistro(ConciliacaoRegra model)
		{
			using (SqlCommand command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				// Only the link columns, status, date and user change, while empresa_id, padrao
				// and tipo stay as stored. A null data_cadastro clears the stored date, and an id
				// that matches no row updates nothing without raising an error.
				command.CommandText =
"UPDATE conciliacao_regra SET plano_conta_id = @plano, centro_custo_id = @cc, " +
"   centro_receita_id = @cr, ativo = @ativo, data_cadastro = @data, usuario_cadastro_id = @usu " +
" WHERE conciliacao_regra_id = @id";
command.Parameters.Add("@plano", SqlDbType.Int).Value = model.plano_conta_id;
command.Parameters.Add("@cc", SqlDbType.Int).Value = model.centro_custo_id;
command.Parameters.Add("@cr", SqlDbType.Int).Value = model.centro_receita_id;
command.Parameters.Add("@ativo", SqlDbType.VarChar).Value = string.IsNullOrEmpty(model.ativo) ? "S" : model.ativo;
command.Parameters.Add("@data", SqlDbType.DateTime).Value = model.data_cadastro ?? (object)DBNull.Value;
command.Parameters.Add("@usu", SqlDbType.Int).Value = model.usuario_cadastro_id;
command.Parameters.Add("@id", SqlDbType.Int).Value = model.conciliacao_regra_id;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Remove regras duplicadas do mesmo padrão (mantém a id informada).
		/// Retorna quantas foram excluídas.
		/// </summary>
		public int ExcluirDuplicatas(int empresaId, string padrao, string tipo, int manterId)
		{
			using (SqlCommand aSqlCommand = _connection.CreateCommand())
			{
				aSqlCommand.CommandType = CommandType.Text;
				// Deletes every rule with the same company, pattern and type except manterId. For
				// ids 4, 9 and 15 with manterId 4, it deletes 9 and 15 and returns 2. If manterId
				// matches none of them, all of them are removed.
				aSqlCommand.CommandText = "DELETE FROM conciliacao_regra " +
 " WHERE empresa_id = @empresa AND padrao = @padrao AND tipo = @tipo AND conciliacao_regra_id <> @manter";
aSqlCommand.Parameters.Add("@empresa", SqlDbType.Int).Value = empresaId;
aSqlCommand.Parameters.Add("@padrao", SqlDbType.VarChar).Value = padrao ?? "";
// Null tipo and padrao map to 'A' and the empty string exactly as in Localizar, so both calls see
// the same set of rules.
aSqlCommand.Parameters.Add("@tipo", SqlDbType.VarChar).Value = tipo ?? "A";
aSqlCommand.Parameters.Add("@manter", SqlDbType.Int).Value = manterId;
				return aSqlCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Returns only rules whose ativo is exactly 'S', in no specified order, and returns an
		/// empty list when the company has none.
		/// </summary>
		public List<ConciliacaoRegra> ListarAtivas(int empresaId)
		{
			var lista = new List<ConciliacaoRegra>();
			using (SqlCommand aSqlCommand = _connection.CreateCommand())
			{
				aSqlCommand.CommandType = CommandType.Text;
				aSqlCommand.CommandText = sSqlPadrao + "WHERE empresa_id = @empresa AND ativo = 'S'";
				aSqlCommand.Parameters.Add("@empresa", SqlDbType.Int).Value = empresaId;
				using (SqlDataReader reader = aSqlCommand.ExecuteReader())
				{
					while (reader.Read())
					{
						lista.Add(new ConciliacaoRegra
						{
							conciliacao_regra_id = reader.GetInt32(0),
							empresa_id = reader.GetInt32(1),
							padrao = reader.IsDBNull(2) ? "" : reader.GetString(2),
							plano_conta_id = reader.GetInt32(3),
							centro_custo_id = reader.GetInt32(4),
							centro_receita_id = reader.GetInt32(5),
							tipo = reader.IsDBNull(6) ? "A" : reader.GetString(6),
							ativo = reader.IsDBNull(7) ? "S" : reader.GetString(7),
							data_cadastro = reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8),
							usuario_cadastro_id = reader.GetInt32(9)
						});
					}
				}
			}
			return lista;
		}
	}
}
