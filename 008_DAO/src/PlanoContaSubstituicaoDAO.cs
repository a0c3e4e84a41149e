/*
 * Replaces the whole chart of accounts in plano_conta with a caller-supplied set of new accounts
 * and repoints every reference to the old ones, all inside one transaction. Referencing columns
 * are discovered at run time from INFORMATION_SCHEMA by name pattern, and the config parameters in
 * ParametrosConfig count as references too, since they store the id as text. GarantirEstrutura
 * must have created the backup and audit tables and the cod_gerencial column before Aplicar runs.
 * ListarContasAtuais, ListarReferencias and ContarUsos let a caller inspect the current plan and
 * its usage first. Every statement goes through Executar, Escalar or Consultar on the shared
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DAO
{
    public class PlanoContaSubstituicaoDAO
    {
        /// <summary>
        /// These are config parameter names whose valorparametro holds a plano_conta_id as text;
        /// ListaParametros turns them into the IN list used by ContarUsos and by the config rewrite
        /// in Aplicar.
        /// </summary>
        public static readonly string[] ParametrosConfig = new[]
        {
            "plano_conta_cmv", "plano_conta_devolucao_venda", "plano_conta_perdas",
            "plano_conta_conferencia_caixa", "valefuncionarioplanoconta"
        };

        /// <summary>
        /// Each statement checks for its object first, so running the set again changes nothing.
        /// Together they add plano_conta.cod_gerencial, the per-lote audit map
        /// plano_conta_substituicao and the per-lote snapshot table plano_conta_antigo, all of
        /// which Aplicar writes.
        /// </summary>
        public static readonly string[] SqlCriaEstrutura = new[]
        {
            @"IF COL_LENGTH('plano_conta', 'cod_gerencial') IS NULL
                ALTER TABLE plano_conta ADD cod_gerencial VARCHAR(30) NULL",
            @"IF OBJECT_ID('plano_conta_substituicao') IS NULL
                CREATE TABLE plano_conta_substituicao (
                    plano_conta_substituicao_id INT IDENTITY(1,1) PRIMARY KEY,
                    lote INT NOT NULL,
                    data DATETIME NOT NULL DEFAULT GETDATE(),
                    usuario_id INT NULL,
                    plano_conta_antigo_id INT NOT NULL,
                    plano_conta_novo_id INT NULL,
                    cod_antigo VARCHAR(30) NULL,
                    descricao_antiga NVARCHAR(255) NULL,
                    cod_novo VARCHAR(30) NULL,
                    cod_gerencial_novo VARCHAR(30) NULL)",
            @"IF OBJECT_ID('plano_conta_antigo') IS NULL
                CREATE TABLE plano_conta_antigo (
                    plano_conta_antigo_id INT IDENTITY(1,1) PRIMARY KEY,
                    lote INT NOT NULL,
                    data_backup DATETIME NOT NULL DEFAULT GETDATE(),
                    plano_conta_id INT NOT NULL,
                    cod_conta VARCHAR(30) NULL,
                    descricao_conta NVARCHAR(255) NULL,
                    tipo_conta VARCHAR(1) NULL,
                    classificao_conta VARCHAR(1) NULL,
                    codpai_conta VARCHAR(30) NULL,
                    saldo_inicial_conta DECIMAL(18,2) NULL,
                    fluxocaixa_conta VARCHAR(1) NULL,
                    tipodespesa_conta VARCHAR(1) NULL,
                    inativo VARCHAR(1) NULL,
                    exibir_dre VARCHAR(1) NULL,
                    plano_conta_contabil_id INT NULL,
                    cod_gerencial VARCHAR(30) NULL)"
        };

        /// <summary>
        /// Every command is created from this connection, and Aplicar also begins its transaction
        /// on it, so it must already be open.
        /// </summary>
        private SqlConnection _connection;

        public PlanoContaSubstituicaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Runs the statements one at a time outside any transaction, so a failure leaves the
        /// earlier ones applied.
        /// </summary>
        public void GarantirEstrutura()
        {
            foreach (var sql in SqlCriaEstrutura)
                Executar(sql, null);
        }

        /// <summary>
        /// A null inativo is reported as 'N', and rows come ordered by cod_conta.
        /// </summary>
        public DataTable ListarContasAtuais()
        {
            return Consultar(@"SELECT pc.plano_conta_id, pc.cod_conta, pc.descricao_conta, pc.tipo_conta,
                                      pc.classificao_conta, pc.codpai_conta, ISNULL(pc.inativo, 'N') AS inativo
                                 FROM plano_conta pc (NOLOCK)
                                ORDER BY pc.cod_conta", null);
        }

        /// <summary>
        /// Returns every base-table integer column named plano_conta_id, planoconta_id or
        /// plano_conta_&lt;something&gt;_id, except plano_conta_contabil_id and the three tables
        /// this class manages. For example an int column plano_conta_despesa_id matches, while
        /// plano_conta_contabil_id does not; [_] makes the underscores literal in LIKE. Aplicar
        /// passes its transaction so the lookup runs inside it.
        /// </summary>
        public List<ReferenciaPlanoConta> ListarReferencias(SqlTransaction tran = null)
        {
            DataTable dt = Consultar(@"SELECT c.TABLE_NAME, c.COLUMN_NAME
                                         FROM INFORMATION_SCHEMA.COLUMNS c
                                        INNER JOIN INFORMATION_SCHEMA.TABLES t
                                                ON t.TABLE_SCHEMA = c.TABLE_SCHEMA AND t.TABLE_NAME = c.TABLE_NAME
                                        WHERE t.TABLE_TYPE = 'BASE TABLE'
                                          AND c.DATA_TYPE IN ('int', 'bigint', 'smallint')
                                          AND (c.COLUMN_NAME IN ('plano_conta_id', 'planoconta_id')
                                               OR c.COLUMN_NAME LIKE 'plano[_]conta[_]%[_]id')
                                          AND c.COLUMN_NAME <> 'plano_conta_contabil_id'
                                          AND c.TABLE_NAME NOT IN ('plano_conta', 'plano_conta_antigo', 'plano_conta_substituicao')
                                        ORDER BY c.TABLE_NAME, c.COLUMN_NAME", tran);
            return dt.Rows.Cast<DataRow>().Select(r => new ReferenciaPlanoConta
            {
                Tabela = Convert.ToString(r["TABLE_NAME"]),
                Coluna = Convert.ToString(r["COLUMN_NAME"])
            }).ToList();
        }

        /// <summary>
        /// Builds one UNION ALL query with a grouped count per referencing column, skipping NULL
        /// and 0, and ends with the config count, which also closes the trailing UNION ALL so an
        /// empty reference list still gives valid SQL. Rows carry tabela, coluna, plano_conta_id
        /// and qtd, with coluna holding the parameter name for config; three vendas rows holding 5
        /// in plano_conta_id would give ('vendas', 'plano_conta_id', 5, 3).
        /// </summary>
        public DataTable ContarUsos(List<ReferenciaPlanoConta> referencias, SqlTransaction tran = null)
        {
            var sql = new StringBuilder();

            foreach (var r in referencias)
            {
                sql.AppendFormat(@"SELECT '{0}' AS tabela, '{1}' AS coluna, CAST([{1}] AS INT) AS plano_conta_id, COUNT(*) AS qtd
                                     FROM [{0}] (NOLOCK) WHERE [{1}] IS NOT NULL AND [{1}] <> 0 GROUP BY [{1}]
                                   UNION ALL ", r.Tabela, r.Coluna);
            }
            // config: o id fica gravado como texto (valorparametro)
            sql.AppendFormat(@"SELECT 'config' AS tabela, c.parametro AS coluna, pc.plano_conta_id, COUNT(*) AS qtd
                                 FROM config c (NOLOCK)
                                INNER JOIN plano_conta pc (NOLOCK) ON CAST(pc.plano_conta_id AS VARCHAR(20)) = LTRIM(RTRIM(c.valorparametro))
                                WHERE c.parametro IN ({0})
                                GROUP BY c.parametro, pc.plano_conta_id", ListaParametros());

            return Consultar(sql.ToString(), tran);
        }

        /// <summary>Aplica a substituição em transação única, com backup do lote. Retorna o lote.</summary>
        public int Aplicar(List<ContaNovaSubstituicao> novas, Dictionary<int, int?> deParas, int usuarioId)
        {
            // novas holds the accounts to create, and deParas maps each old plano_conta_id to an
            // index into novas, or to null when it has no destination. For example, {5: 0, 7:
            // null} repoints references to account 5 to the first new account, while any table row
            // still using 7 makes the check below throw, and a config value of 7 is blanked. Every
            // helper call here receives this transaction.
            SqlTransaction tran = _connection.BeginTransaction();
            // Any failure from here on rolls back everything, including the snapshot, the renamed
            // codes, the new accounts and the temporary tables.
            try
            {
                // UPDLOCK with HOLDLOCK keeps the range locked until commit, so two concurrent
                // runs cannot take the same lote. With existing lots 1 to 3 this yields 4; an
                // empty table yields 1.
                int lote = Convert.ToInt32(Escalar(
                    "SELECT ISNULL(MAX(lote), 0) + 1 FROM plano_conta_substituicao WITH (UPDLOCK, HOLDLOCK)", tran));

                // 1. Backup completo do estado atual do plano
                Executar(string.Format(@"INSERT INTO plano_conta_antigo (lote, plano_conta_id, cod_conta, descricao_conta, tipo_conta,
                                                 classificao_conta, codpai_conta, saldo_inicial_conta, fluxocaixa_conta,
                                                 tipodespesa_conta, inativo, exibir_dre, plano_conta_contabil_id, cod_gerencial)
                                         SELECT {0}, plano_conta_id, cod_conta, descricao_conta, tipo_conta,
                                                classificao_conta, codpai_conta, saldo_inicial_conta, fluxocaixa_conta,
                                                tipodespesa_conta, inativo, exibir_dre, plano_conta_contabil_id, cod_gerencial
                                           FROM plano_conta", lote), tran);

                // 2. Guarda os IDs antigos e libera os códigos
                Executar(@"CREATE TABLE #pc_antigas (plano_conta_id INT PRIMARY KEY);
                           INSERT INTO #pc_antigas SELECT plano_conta_id FROM plano_conta;
                           CREATE TABLE #pc_map (antigo_id INT PRIMARY KEY, novo_id INT NOT NULL);", tran);
                // O código antigo passa a 'X' + id, garantidamente único
                Executar("UPDATE plano_conta SET cod_conta = 'X' + CAST(plano_conta_id AS VARCHAR(10)), codpai_conta = ''", tran);

                // 3. Cria as contas novas
                foreach (var n in novas)
                    n.Conta.plano_conta_id = InserirConta(n, usuarioId, tran);

                // 4. Monta o De/Para resolvido para IDs reais
                foreach (var d in deParas.Where(d => d.Value.HasValue))
                    Executar(string.Format("INSERT INTO #pc_map (antigo_id, novo_id) VALUES ({0}, {1})",
                        d.Key, novas[d.Value.Value].Conta.plano_conta_id), tran);

                // 5. Regrava todas as ocorrências com os IDs novos
                List<ReferenciaPlanoConta> refs = ListarReferencias(tran);
                // Only ids present in #pc_map are rewritten; old ids without a destination stay as
                // they are and are caught by the check further down.
                foreach (var r in refs)
                {
                    // Joins each referencing column to the map, so with a mapping of 5 to 120
                    // every row holding 5 in that column now holds 120. Table and column names
                    // come from ListarReferencias and are bracketed.
                    Executar(string.Format(@"UPDATE t SET [{1}] = m.novo_id
                                               FROM [{0}] t INNER JOIN #pc_map m ON m.antigo_id = t.[{1}]",
                        r.Tabela, r.Coluna), tran);
                }
                // Mapped config values are rewritten first, so the blanking below catches only
                // values that still name an old account. Reversing the two would blank the mapped
                // ones as well, since their old ids are also in #pc_antigas. Both statements
                // compare the id as trimmed text.
                Executar(string.Format(@"UPDATE c SET valorparametro = CAST(m.novo_id AS VARCHAR(20))
                                           FROM config c INNER JOIN #pc_map m ON CAST(m.antigo_id AS VARCHAR(20)) = LTRIM(RTRIM(c.valorparametro))
                                          WHERE c.parametro IN ({0})", ListaParametros()), tran);
                // Config apontando para conta antiga sem De/Para: zera para o admin reconfigurar
                Executar(string.Format(@"UPDATE c SET valorparametro = ''
                                           FROM config c INNER JOIN #pc_antigas a ON CAST(a.plano_conta_id AS VARCHAR(20)) = LTRIM(RTRIM(c.valorparametro))
                                          WHERE c.parametro IN ({0})", ListaParametros()), tran);

                // 6. Verificação: nenhuma ocorrência pode ainda referenciar as contas antigas
                foreach (var r in refs)
                {
                    // After the rewrite, any row still joined to #pc_antigas uses an old account
                    // that deParas left without a destination. Config is not checked here because
                    // such values were just blanked.
                    int restantes = Convert.ToInt32(Escalar(string.Format(
                        "SELECT COUNT(*) FROM [{0}] t INNER JOIN #pc_antigas a ON a.plano_conta_id = t.[{1}]",
                        r.Tabela, r.Coluna), tran));
                    // Throwing sends control to the catch block, which rolls back the whole lote,
                    // consistent with the message's statement that nothing changed.
                    if (restantes > 0)
                        throw new Exception(string.Format(
                            "{0} registro(s) em {1} ainda usam contas do plano antigo sem conta nova de destino. Nada foi alterado.",
                            restantes, r));
                }

                // 7. PCC: conta substituta herda a "conta de balanço" se as antigas apontavam para uma única
                Executar(@"UPDATE pc SET plano_conta_contabil_id = x.contabil_id
                             FROM plano_conta pc
                            INNER JOIN (SELECT m.novo_id, MIN(a.plano_conta_contabil_id) AS contabil_id
                                          FROM #pc_map m INNER JOIN plano_conta a ON a.plano_conta_id = m.antigo_id
                                         GROUP BY m.novo_id
                                        HAVING COUNT(DISTINCT ISNULL(a.plano_conta_contabil_id, 0)) = 1
                                           AND MIN(a.plano_conta_contabil_id) IS NOT NULL) x ON x.novo_id = pc.plano_conta_id", tran);

                // 8. Mapa auditável conta antiga/conta nova
                Executar(string.Format(@"INSERT INTO plano_conta_substituicao (lote, usuario_id, plano_conta_antigo_id, plano_conta_novo_id,
                                                        cod_antigo, descricao_antiga, cod_novo, cod_gerencial_novo)
                                         SELECT {0}, {1}, a.plano_conta_id, n.plano_conta_id, a.cod_conta, a.descricao_conta,
                                                n.cod_conta, n.cod_gerencial
                                           FROM plano_conta_antigo a
                                           LEFT JOIN #pc_map m ON m.antigo_id = a.plano_conta_id
                                           LEFT JOIN plano_conta n ON n.plano_conta_id = m.novo_id
                                          WHERE a.lote = {0}", lote, usuarioId), tran);

                // 9. Remove as contas antigas que ficaram sem referência
                Executar(@"DELETE pc FROM plano_conta pc INNER JOIN #pc_antigas a ON a.plano_conta_id = pc.plano_conta_id;
                           DROP TABLE #pc_map; DROP TABLE #pc_antigas;", tran);

                // Committing only after the deletion and temp-table drops makes the snapshot, the
                // audit map and the new plan visible together.
                tran.Commit();
                // The returned lote identifies this run's rows in both plano_conta_antigo and
                // plano_conta_substituicao.
                return lote;
            }
            catch
            {
                // After the rollback, throw; rethrows the original exception with its stack trace.
                tran.Rollback();
                throw;
            }
        }

        private int InserirConta(ContaNovaSubstituicao n, int usuarioId, SqlTransaction tran)
        {
            POJOS.PlanoConta m = n.Conta;
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"DECLARE @id INT;
                      IF COLUMNPROPERTY(OBJECT_ID('plano_conta'), 'plano_conta_id', 'IsIdentity') = 1
                      BEGIN
                          INSERT INTO plano_conta (cod_conta, descricao_conta, tipo_conta, classificao_conta, codpai_conta,
                                                   saldo_inicial_conta, usuario_cadastro_id, fluxocaixa_conta, tipodespesa_conta,
                                                   inativo, exibir_dre, cod_gerencial)
                          VALUES (@cod_conta, @descricao, @tipo, @classificacao, @codpai, 0, @usuario_id, @fluxo, @tipodespesa,
                                  'N', @exibir_dre, @cod_gerencial);
                          SET @id = SCOPE_IDENTITY();
                      END
                      ELSE
                      BEGIN
                          SELECT @id = ISNULL(MAX(plano_conta_id), 0) + 1 FROM plano_conta WITH (UPDLOCK, HOLDLOCK);
                          INSERT INTO plano_conta (plano_conta_id, cod_conta, descricao_conta, tipo_conta, classificao_conta, codpai_conta,
                                                   saldo_inicial_conta, usuario_cadastro_id, fluxocaixa_conta, tipodespesa_conta,
                                                   inativo, exibir_dre, cod_gerencial)
                          VALUES (@id, @cod_conta, @descricao, @tipo, @classificacao, @codpai, 0, @usuario_id, @fluxo, @tipodespesa,
                                  'N', @exibir_dre, @cod_gerencial);
                      END
                      SELECT @id;";
                cmd.Parameters.Add("@cod_conta", SqlDbType.NVarChar).Value = m.cod_conta;
                cmd.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = m.descricao_conta;
                cmd.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = m.tipo_conta;
                cmd.Parameters.Add("@classificacao", SqlDbType.NVarChar).Value = m.classificao_conta;
                // A null parent code, expense type or cod_gerencial is stored as an empty string.
                cmd.Parameters.Add("@codpai", SqlDbType.NVarChar).Value = m.codpai_conta ?? "";
                cmd.Parameters.Add("@usuario_id", SqlDbType.Int).Value = usuarioId;
                cmd.Parameters.Add("@fluxo", SqlDbType.NVarChar).Value = m.fluxocaixa_conta;
                cmd.Parameters.Add("@tipodespesa", SqlDbType.NVarChar).Value = m.tipodespesa_conta ?? "";
                cmd.Parameters.Add("@exibir_dre", SqlDbType.NVarChar).Value = m.exibir_dre;
                // cod_gerencial comes from the wrapper rather than from the account object, and is
                // typed to match the VARCHAR(30) column added in SqlCriaEstrutura.
                cmd.Parameters.Add("@cod_gerencial", SqlDbType.VarChar, 30).Value = n.CodGerencial ?? "";
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Produces the quoted, comma-separated list for an IN clause, e.g. 'plano_conta_cmv',
        /// 'plano_conta_devolucao_venda', ... with one entry per ParametrosConfig name.
        /// </summary>
        private static string ListaParametros()
        {
            return string.Join(", ", ParametrosConfig.Select(p => "'" + p + "'"));
        }

        /// <summary>
        /// Runs a non-query batch; a null tran runs it outside any transaction.
        /// </summary>
        private void Executar(string sql, SqlTransaction tran)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.Transaction = tran;
                // Each helper allows 600 seconds per statement instead of SqlClient's 30-second
                // default.
                cmd.CommandTimeout = 600;
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row, which Aplicar uses for the next lote number
        /// and for the remaining-reference counts.
        /// </summary>
        private object Escalar(string sql, SqlTransaction tran)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandTimeout = 600;
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Fills a new DataTable with the whole result set, so callers get detached rows rather
        /// than an open reader.
        /// </summary>
        private DataTable Consultar(string sql, SqlTransaction tran)
        {
            DataTable dt = new DataTable();
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandTimeout = 600;
                cmd.CommandText = sql;
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(dt);
            }
            return dt;
        }
    }
}
