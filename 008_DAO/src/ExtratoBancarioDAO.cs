/*
 * Stores imported bank statement lines in the SQL Server table extrato_bancario and keeps the same
 * movement from being imported twice. GarantirEstrutura creates the table and its
 * (conta_bancaria_id, hash) index when absent. During an import, a caller can load an account's
 * existing hashes with HashesDaConta, compute each new line's fingerprint with GerarHash, and call
 * InserirRegistro only for hashes not yet in the set, passing one SqlTransaction through these
 * calls. LocalizarRegistro and ExcluirRegistro work on a single row by id, and Ler maps the shared
 * SELECT columns to the model.
 */
using POJOS;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using DB;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;

/// <summary>
/// Classe CRUD da tabela extrato_bancario
/// </summary>
namespace DAO
{
	public class ExtratoBancarioDAO
	{
		/// <summary>
		/// The connection is owned by the caller and used as given. It must be open, and any
		/// transaction passed to a method must belong to it.
		/// </summary>
		private SqlConnection _connection;
			/// <summary>
			/// Ler reads these 18 columns by position 0 to 17 in exactly this order. The trailing
			/// space lets a WHERE clause be appended directly.
			/// </summary>
			string sSqlPadrao = "SELECT extrato_bancario_id, empresa_id, conta_bancaria_id, fitid, data_movimento, valor, " +
  "       trntype, historico, status, conta_movimentacao_id, conta_pagar_receber_id, pagamento_id, " +
  "       hash, arquivo_origem, data_importacao, usuario_importacao_id, data_conciliacao, usuario_conciliacao_id " +
  "  FROM extrato_bancario (NOLOCK) ";
		public ExtratoBancarioDAO(SqlConnection connection)
		{
			_connection = connection;
		}

		/// <summary>
		/// Garante que a tabela extrato_bancario exista
		/// </summary>
		public void GarantirEstrutura()
		{
			using (SqlCommand command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				// The CREATE runs only when no user table of that name exists. New rows default to
				// status 'C' and zero link ids. The index on (conta_bancaria_id, hash) serves the
				// per-account hash lookup in HashesDaConta.
				command.CommandText =
"IF OBJECT_ID('dbo.extrato_bancario','U') IS NULL " +
 "BEGIN " +
 "  CREATE TABLE dbo.extrato_bancario( " +
 "    extrato_bancario_id     INT IDENTITY(1,1) NOT NULL, " +
 "    empresa_id              INT NOT NULL, " +
 "    conta_bancaria_id       INT NOT NULL, " +
 "    fitid                   VARCHAR(100) NULL, " +
 "    data_movimento          DATETIME NULL, " +
 "    valor                   DECIMAL(15,2) NOT NULL CONSTRAINT DF_extrato_bancario_valor DEFAULT(0), " +
 "    trntype                 VARCHAR(10) NULL, " +
 "    historico               VARCHAR(255) NULL, " +
 "    status                  VARCHAR(1) NOT NULL CONSTRAINT DF_extrato_bancario_status DEFAULT('C'), " +
 "    conta_movimentacao_id   INT NOT NULL CONSTRAINT DF_extrato_bancario_cmov DEFAULT(0), " +
 "    conta_pagar_receber_id  INT NOT NULL CONSTRAINT DF_extrato_bancario_cpr DEFAULT(0), " +
 "    pagamento_id            INT NOT NULL CONSTRAINT DF_extrato_bancario_pag DEFAULT(0), " +
 "    hash                    VARCHAR(64) NOT NULL CONSTRAINT DF_extrato_bancario_hash DEFAULT(''), " +
 "    arquivo_origem          VARCHAR(255) NULL, " +
 "    data_importacao         DATETIME NULL, " +
 "    usuario_importacao_id   INT NOT NULL CONSTRAINT DF_extrato_bancario_uimp DEFAULT(0), " +
 "    data_conciliacao        DATETIME NULL, " +
 "    usuario_conciliacao_id  INT NOT NULL CONSTRAINT DF_extrato_bancario_ucon DEFAULT(0), " +
 "    CONSTRAINT PK_extrato_bancario PRIMARY KEY CLUSTERED (extrato_bancario_id ASC) " +
 "  ) ON [PRIMARY]; " +
 "  CREATE NONCLUSTERED INDEX IX_extrato_bancario_conta_hash ON dbo.extrato_bancario(conta_bancaria_id, hash); " +
 "END";
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Gera o hash SHA-256 de um movimento para evitar reimportação de extratos.
		/// Componentes: conta + fitid + data + valor + histórico.
		/// </summary>
		public static string GerarHash(int contaBancariaId, string fitid, DateTime? data, decimal valor, string historico)
		{
			// Fields are joined with '|' in a fixed order. The date keeps only yyyyMMdd, so two
			// movements on the same day at different times hash alike. The amount uses two
			// decimals in the invariant culture, so 1234.5 becomes "1234.50" on any locale. A null
			// fitid or date adds an empty field, and historico is trimmed. For account 7 with no
			// fitid, no date, amount -10 and history "X ", the text is 7|||-10.00|X.
			string conteudo = contaBancariaId.ToString() + "|" + fitid + "|"
				+ (data.HasValue ? data.Value.ToString("yyyyMMdd") : "") + "|"
				+ valor.ToString("0.00", CultureInfo.InvariantCulture) + "|"
				+ (historico ?? "").Trim();

			using (SHA256 sha = SHA256.Create())
			{
				byte[] bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(conteudo));
				// SHA-256 yields 32 bytes, written as 64 lowercase hex characters, which exactly
				// fill the VARCHAR(64) hash column.
				StringBuilder sb = new StringBuilder(bytes.Length * 2);
				for (int i = 0; i < bytes.Length; i++)
					sb.Append(bytes[i].ToString("x2"));
				return sb.ToString();
			}
		}

		/// <summary>
		/// Carrega os hashes já existentes de uma conta, usados para detectar duplicidade na importação.
		/// </summary>
		public HashSet<string> HashesDaConta(int contaBancariaId, SqlTransaction tran)
		{
			// Reads every hash stored for the account, regardless of company. The set collapses
			// repeats and skips NULLs, which makes membership checks against GerarHash output
			// fast.
			HashSet<string> hashes = new HashSet<string>();
			using (SqlCommand aSqlCommand = _connection.CreateCommand())
			{
				aSqlCommand.CommandType = CommandType.Text;
				aSqlCommand.CommandText = "SELECT hash FROM extrato_bancario (NOLOCK) WHERE conta_bancaria_id = @conta";
				aSqlCommand.Parameters.Add("@conta", SqlDbType.Int).Value = contaBancariaId;
				// Passing the import's transaction lets this read share the connection while that
				// transaction is open; SqlClient refuses a command without it in that state.
				if (tran != null)
				{
					aSqlCommand.Transaction = tran;
				}
				using (SqlDataReader reader = aSqlCommand.ExecuteReader())
				{
					while (reader.Read())
					{
						if (!reader.IsDBNull(0))
						{
							hashes.Add(reader.GetString(0));
						}
					}
				}
			}
			return hashes;
		}

		/// <summary>
		/// Insere um registro na tabela
		/// </summary>
		public ExtratoBancario InserirRegistro(ExtratoBancario model, SqlTransaction tran = null)
		{
			using (SqlCommand command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				command.CommandText = 
"INSERT INTO extrato_bancario" +
"(empresa_id, conta_bancaria_id, fitid, data_movimento, valor, trntype, historico," +
"   status, conta_movimentacao_id, conta_pagar_receber_id, pagamento_id, hash, arquivo_origem," +
"   data_importacao, usuario_importacao_id, data_conciliacao, usuario_conciliacao_id) " +
" VALUES(@empresa_id, @conta_bancaria_id, @fitid, @data_movimento, @valor, @trntype, @historico," +
"   @status, @conta_movimentacao_id, @conta_pagar_receber_id, @pagamento_id, @hash, @arquivo_origem," +
"   @data_importacao, @usuario_importacao_id, @data_conciliacao, @usuario_conciliacao_id) " +
" SET @id = SCOPE_IDENTITY()";
command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
// Nullable text columns receive DBNull when null. hash, which is NOT NULL, falls back to an empty
// string, and an empty status falls back to 'C'.
command.Parameters.Add("@fitid", SqlDbType.VarChar).Value = (object)model.fitid ?? DBNull.Value;
command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_movimento ?? (object)DBNull.Value;
// The column is DECIMAL(15,2), so the stored amount keeps two decimal places, the same precision
// GerarHash formats.
command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
command.Parameters.Add("@trntype", SqlDbType.VarChar).Value = (object)model.trntype ?? DBNull.Value;
command.Parameters.Add("@historico", SqlDbType.VarChar).Value = (object)model.historico ?? DBNull.Value;
command.Parameters.Add("@status", SqlDbType.VarChar).Value = string.IsNullOrEmpty(model.status) ? "C" : model.status;
command.Parameters.Add("@conta_movimentacao_id", SqlDbType.Int).Value = model.conta_movimentacao_id;
command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;
command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;
command.Parameters.Add("@hash", SqlDbType.VarChar).Value = model.hash ?? "";
command.Parameters.Add("@arquivo_origem", SqlDbType.VarChar).Value = (object)model.arquivo_origem ?? DBNull.Value;
command.Parameters.Add("@data_importacao", SqlDbType.DateTime).Value = model.data_importacao ?? (object)DBNull.Value;
command.Parameters.Add("@usuario_importacao_id", SqlDbType.Int).Value = model.usuario_importacao_id;
command.Parameters.Add("@data_conciliacao", SqlDbType.DateTime).Value = model.data_conciliacao ?? (object)DBNull.Value;
command.Parameters.Add("@usuario_conciliacao_id", SqlDbType.Int).Value = model.usuario_conciliacao_id;
				// SCOPE_IDENTITY from this INSERT returns through @id. The id is written into the
				// caller's model, and that same instance is returned.
				command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
				if (tran != null)
				{
					command.Transaction = tran;
				}
				command.ExecuteNonQuery();
				model.extrato_bancario_id = Convert.ToInt32(command.Parameters["@id"].Value);
			}
			return model;
		}

		/// <summary>
		/// Returns null when no row has the id; otherwise Ler builds the model from that row.
		/// </summary>
		public ExtratoBancario LocalizarRegistro(int id, SqlTransaction tran = null)
		{
			ExtratoBancario model = null;
			using (SqlCommand aSqlCommand = _connection.CreateCommand())
			{
				aSqlCommand.CommandType = CommandType.Text;
				aSqlCommand.CommandText = sSqlPadrao + "WHERE extrato_bancario_id = @id";
				aSqlCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
				if (tran != null)
				{
					aSqlCommand.Transaction = tran;
				}
				using (SqlDataReader reader = aSqlCommand.ExecuteReader())
				{
					if (reader.Read())
					{
						model = Ler(reader);
					}
				}
			}
			return model;
		}

		/// <summary>
		/// Returns true when at least one row was deleted and false when the id matched nothing.
		/// </summary>
		public bool ExcluirRegistro(int id, SqlTransaction tran = null)
		{
			bool success = false;
			using (SqlCommand aSqlCommand = _connection.CreateCommand())
			{
				aSqlCommand.CommandType = CommandType.Text;
				aSqlCommand.CommandText = "DELETE FROM extrato_bancario WHERE extrato_bancario_id = @id";
				aSqlCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
				if (tran != null)
				{
					aSqlCommand.Transaction = tran;
				}
				if (aSqlCommand.ExecuteNonQuery() > 0)
				{
					success = true;
				}
			}
			return success;
		}

		/// <summary>
		/// Runs the given text as it stands and fills a new DataTable with the result. It takes no
		/// transaction, so unlike the other methods it cannot be enlisted in one.
		/// </summary>
		public DataTable getDataTable(string sqlConsulta)
		{
			using (SqlCommand aSqlCommand = _connection.CreateCommand())
			{
				aSqlCommand.CommandType = CommandType.Text;
				aSqlCommand.CommandText = sqlConsulta;
				SqlDataAdapter da = new SqlDataAdapter(aSqlCommand);
				DataTable dt = new DataTable();
				da.Fill(dt);
				return dt;
			}
		}

		/// <summary>
		/// Maps by ordinal in sSqlPadrao column order. NULL text becomes an empty string and NULL
		/// dates stay null, so a row stored with a null fitid reads back with fitid equal to "".
		/// The integer columns and valor are NOT NULL and are read directly.
		/// </summary>
		private ExtratoBancario Ler(SqlDataReader reader)
		{
			return new ExtratoBancario
			{
				extrato_bancario_id = reader.GetInt32(0),
				empresa_id = reader.GetInt32(1),
				conta_bancaria_id = reader.GetInt32(2),
				fitid = reader.IsDBNull(3) ? "" : reader.GetString(3),
				data_movimento = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
				valor = reader.GetDecimal(5),
				trntype = reader.IsDBNull(6) ? "" : reader.GetString(6),
				historico = reader.IsDBNull(7) ? "" : reader.GetString(7),
				status = reader.IsDBNull(8) ? "" : reader.GetString(8),
				conta_movimentacao_id = reader.GetInt32(9),
				conta_pagar_receber_id = reader.GetInt32(10),
				pagamento_id = reader.GetInt32(11),
				hash = reader.IsDBNull(12) ? "" : reader.GetString(12),
				arquivo_origem = reader.IsDBNull(13) ? "" : reader.GetString(13),
				data_importacao = reader.IsDBNull(14) ? (DateTime?)null : reader.GetDateTime(14),
				usuario_importacao_id = reader.GetInt32(15),
				data_conciliacao = reader.IsDBNull(16) ? (DateTime?)null : reader.GetDateTime(16),
				usuario_conciliacao_id = reader.GetInt32(17)
			};
		}
	}
}
