/*
 * Logs one row per assistant agent call in ia_log_uso, recording tokens, cost in USD, time,
 * success and error, and reports a company's token total for the current day. The static
 * CriarTabelaSeNaoExistir builds the table and its (empresa_id, data_execucao) index on whatever
 * connection it is given. InserirRegistro and TotalTokensHoje use the connection passed to the
 * constructor and need that table to exist.
 */
namespace DAO
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Windows.Forms;
	using POJOS;

	public class IALogUsoDAO
	{
		private SqlConnection _connection;

		public IALogUsoDAO(SqlConnection connection)
		{
			this._connection = connection;
		}

		public static void CriarTabelaSeNaoExistir(SqlConnection connection)
		{
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandType = System.Data.CommandType.Text;
				// The existence check looks only at the table name in sys.tables. The column
				// defaults only apply to columns an insert omits. InserirRegistro supplies every
				// column except data_execucao, which therefore always takes the server's
				// GETDATE().
				cmd.CommandText = @" IF NOT EXISTS (SELECT * FROM sys.tables WHERE name = 'ia_log_uso') 
BEGIN
    CREATE TABLE ia_log_uso (
      id INT IDENTITY(1,1) PRIMARY KEY,
      empresa_id INT NOT NULL,
      usuario_id INT NOT NULL,
      agente NVARCHAR(100) NOT NULL,
      modelo NVARCHAR(60) NOT NULL,
      tokens_input INT NOT NULL DEFAULT 0,
      tokens_output INT NOT NULL DEFAULT 0,
      custo_usd DECIMAL(10,6) NOT NULL DEFAULT 0,
      tempo_ms INT NULL,
      sucesso BIT NOT NULL DEFAULT 1,
      erro_mensagem NVARCHAR(500) NULL,
      dados_extras NVARCHAR(MAX) NULL,
      data_execucao DATETIME NOT NULL DEFAULT GETDATE()
    );

    CREATE NONCLUSTERED INDEX IX_ia_log_uso_empresa
    ON ia_log_uso (empresa_id, data_execucao);
END ";
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Pass tran whenever the connection has an open transaction, because SqlClient rejects a
		/// command without it in that state. Pass null to run the insert on its own.
		/// </summary>
		public void InserirRegistro(IALogUso model, SqlTransaction tran)
		{
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					cmd.CommandText = "INSERT INTO ia_log_uso (empresa_id, usuario_id, agente, modelo, tokens_input, tokens_output, " +
						" custo_usd, tempo_ms, sucesso, erro_mensagem, dados_extras) VALUES (@empresa_id, @usuario_id, @agente, @modelo, @tokens_input, @tokens_output, " +
						" @custo_usd, @tempo_ms, @sucesso, @erro_mensagem, @dados_extras)";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
					cmd.Parameters.Add("@usuario_id", SqlDbType.Int).Value = model.usuario_id;
					cmd.Parameters.Add("@agente", SqlDbType.NVarChar).Value = model.agente;
					cmd.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
					cmd.Parameters.Add("@tokens_input", SqlDbType.Int).Value = model.tokens_input;
					cmd.Parameters.Add("@tokens_output", SqlDbType.Int).Value = model.tokens_output;
					cmd.Parameters.Add("@custo_usd", SqlDbType.Decimal).Value = model.custo_usd;
					cmd.Parameters.Add("@tempo_ms", SqlDbType.Int).Value = model.tempo_ms;
					cmd.Parameters.Add("@sucesso", SqlDbType.Bit).Value = model.sucesso;
					// A null erro_mensagem or dados_extras is stored as SQL NULL.
					cmd.Parameters.Add("@erro_mensagem", SqlDbType.NVarChar).Value = (object)model.erro_mensagem ?? DBNull.Value;
					cmd.Parameters.Add("@dados_extras", SqlDbType.NVarChar).Value = (object)model.dados_extras ?? DBNull.Value;
					if (tran != null)
					{
						// Enlists the insert so it commits or rolls back together with the
						// caller's other work.
						cmd.Transaction = tran;
					}
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public int TotalTokensHoje(int empresaId)
		{
			int result = 0;
			try
			{
				using (var cmd = this._connection.CreateCommand())
				{
					cmd.CommandType = System.Data.CommandType.Text;
					// Sums input plus output tokens over today's rows, comparing calendar dates on
					// the server clock. Example: rows of 1200+300 and 500+0 give 2000. With no
					// rows, ISNULL turns the NULL sum into 0.
					cmd.CommandText = "SELECT ISNULL(SUM(tokens_input + tokens_output), 0) FROM ia_log_uso (NOLOCK) WHERE empresa_id = @empresa_id AND CAST(data_execucao AS DATE) = CAST(GETDATE() AS DATE)";
					cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresaId;
					result = Convert.ToInt32(cmd.ExecuteScalar());
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			// Returns 0 when the company logged nothing today.
			return result;
		}
	}
}
