namespace DAO
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Windows.Forms;

	/// <summary>
	/// Heartbeat dos serviços-máquina (concentradores NFC-e, buscadores de XML) que rodam
	/// dentro do AppNFeCTe.exe. Cada um faz UPSERT em servico_execucao a cada execução
	/// com o intervalo configurado, para a Barra de Visão poder saber se ele está ATIVO
	/// (parado há mais de 2 intervalos + 60 segundos = DESATIVADO).
	///
	/// A tabela é criada sob demanda; se ela não existe, ServicoEmExecucao retorna false
	/// e RemoverHeartbeat não faz nada.
	/// </summary>
	public class ServicoHeartbeatDAO
	{
		public const string CONCENTRADOR_NFCE = "CONCENTRADOR_NFCE";
		public const string BUSCADOR_XML      = "BUSCADOR_XML";

		/// <summary>
		/// Idempotent creation; the primary key (servico, empresa_id) keeps at most one heartbeat
		/// row per service and company.
		/// </summary>
		public static void CriarTabelaSeNaoExistir(SqlConnection connection)
		{
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.CommandText = @" IF NOT EXISTS (SELECT * FROM sys.tables WHERE name = 'servico_execucao') 
BEGIN
    CREATE TABLE servico_execucao (
      servico VARCHAR(40) NOT NULL,
      empresa_id INT NOT NULL,
      ultima_atividade DATETIME NOT NULL DEFAULT GETDATE(),
      intervalo_segundos INT NULL,
      host VARCHAR(100) NULL,
      CONSTRAINT PK_servico_execucao PRIMARY KEY (servico, empresa_id)
    );
END ";
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// UPSERT: the UPDATE runs first and the INSERT only when it touched no row. Two first
		/// calls at the same moment can both reach the INSERT, and the second then fails on the
		/// primary key.
		/// </summary>
		public static void RegistrarHeartbeat(SqlConnection connection, string servico, int empresaId,
			int intervaloSegundos, string host)
		{
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.CommandText = @" UPDATE servico_execucao 
    SET ultima_atividade = GETDATE(), intervalo_segundos = @intervalo, host = @host
  WHERE servico = @servico AND empresa_id = @empresa_id;

IF @@ROWCOUNT = 0
  INSERT INTO servico_execucao (servico, empresa_id, ultima_atividade, intervalo_segundos, host)
  VALUES (@servico, @empresa_id, GETDATE(), @intervalo, @host); ";
				cmd.Parameters.Add("@servico",     SqlDbType.VarChar).Value = servico;
				cmd.Parameters.Add("@empresa_id",  SqlDbType.Int).Value   = empresaId;
				cmd.Parameters.Add("@intervalo",   SqlDbType.Int).Value   = intervaloSegundos;
				// host may be null and is stored as NULL.
				cmd.Parameters.Add("@host",        SqlDbType.VarChar).Value = (object)host ?? DBNull.Value;
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Remove o registro da empresa numa parada limpa do serviço (ex.: DESLIGAR NA NUVEM),
		/// para a Barra de Visão nem precisar esperar o estado inferido.
		/// </summary>
		public static void RemoverHeartbeat(SqlConnection connection, string servico, int empresaId)
		{
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandType = System.Data.CommandType.Text;
				// The OBJECT_ID check makes the DELETE a no-op when the table was never created,
				// instead of an error.
				cmd.CommandText = @" IF OBJECT_ID('servico_execucao', 'U') IS NOT NULL 
  DELETE FROM servico_execucao WHERE servico = @servico AND empresa_id = @empresa_id; ";
				cmd.Parameters.Add("@servico",    SqlDbType.VarChar).Value = servico;
				cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value   = empresaId;
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// True only when a row exists and its last activity is within twice the interval plus 60
		/// seconds. Example: interval 30 gives 120 s; a NULL interval is treated as 30.
		/// </summary>
		public static bool ServicoEmExecucao(SqlConnection connection, string servico, int empresaId)
		{
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.CommandText = @" IF OBJECT_ID('servico_execucao', 'U') IS NULL 
  SELECT 0 
ELSE 
  SELECT CASE WHEN EXISTS (
      SELECT 1 FROM servico_execucao (NOLOCK) 
       WHERE servico = @servico AND empresa_id = @empresa_id 
         AND DATEDIFF(SECOND, ultima_atividade, GETDATE()) <= (ISNULL(intervalo_segundos, 30) * 2 + 60)
    ) THEN 1 ELSE 0 END ";
				cmd.Parameters.Add("@servico",    SqlDbType.VarChar).Value = servico;
				cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value   = empresaId;
				var r = cmd.ExecuteScalar();
				// Any result other than 1, including null or DBNull, counts as not running.
				return r != null && r != DBNull.Value && Convert.ToInt32(r) == 1;
			}
		}
	}
}
