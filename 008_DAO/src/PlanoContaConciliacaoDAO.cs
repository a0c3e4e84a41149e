/*
 * Links the system chart of accounts (plano_conta) to the accounting chart (plano_conta_contabil).
 * GarantirEstrutura adds the columns that the listing and update queries reference, so it needs to
 * run before them on a database that lacks those columns. The listings return DataTables, while
 * SalvarContaContabil and AtualizarVinculo write inside the transaction they are given.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    /// <summary>
    /// A table/column pair whose ToString joins them with a dot, e.g. Tabela "plano_conta" and
    /// Coluna "descricao_conta" give "plano_conta.descricao_conta".
    /// </summary>
    public class ReferenciaPlanoConta
    {
        public string Tabela { get; set; }
        public string Coluna { get; set; }

        public override string ToString()
        {
            return $"{Tabela}.{Coluna}";
        }
    }

    /// <summary>
    /// Holds a PlanoConta together with a CodGerencial string, with no behaviour of its own.
    /// </summary>
    public class ContaNovaSubstituicao
    {
        public PlanoConta Conta { get; set; }
        public string CodGerencial { get; set; }
    }

    public class PlanoContaConciliacaoDAO
    {
        private SqlConnection _connection;

        public PlanoContaConciliacaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Each statement first checks COL_LENGTH, which is NULL only when the column is absent, so
        /// repeated calls change nothing. The NOT NULL DEFAULT '' fills cod_reduzido on existing
        /// rows.
        /// </summary>
        public void GarantirEstrutura()
        {
            var comandos = new[]
            {
                @"IF COL_LENGTH('plano_conta', 'plano_conta_contabil_id') IS NULL
                    ALTER TABLE plano_conta ADD plano_conta_contabil_id INT NULL",
                @"IF COL_LENGTH('plano_conta_contabil', 'cod_reduzido') IS NULL
                    ALTER TABLE plano_conta_contabil ADD cod_reduzido VARCHAR(20) NOT NULL DEFAULT ''"
            };

            foreach (var comando in comandos)
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = comando;
                    command.ExecuteNonQuery();
                }
            }
        }

        public DataTable ListarContasSistema()
        {
            // ISNULL reports accounts with no inativo value as 'N'.
            return Consultar(@"SELECT pc.plano_conta_id, pc.cod_conta, pc.descricao_conta, pc.tipo_conta,
                                      pc.codpai_conta, ISNULL(pc.inativo, 'N') AS inativo, pc.plano_conta_contabil_id
                                 FROM plano_conta pc (NOLOCK)
                                ORDER BY pc.cod_conta");
        }

        public DataTable ListarPlanoContabil()
        {
            return Consultar(@"SELECT plano_conta_contabil_id, cod_nat_cc, ind_cta, nivel, cod_cta, nome_cta,
                                      ISNULL(cod_reduzido, '') AS cod_reduzido
                                 FROM plano_conta_contabil (NOLOCK)
                                ORDER BY cod_cta");
        }

        /// <summary>
        /// Upserts by cod_cta: if any row has that code, the one with the lowest id is updated
        /// (cod_cta itself unchanged); otherwise a row is inserted. The affected id is returned
        /// either way.
        /// </summary>
        public int SalvarContaContabil(string codCta, string nomeCta, string indCta, string nivel,
            string codNatCC, string codReduzido, int usuarioId, SqlTransaction tran)
        {
            using (var cmd = _connection.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"DECLARE @id INT = (SELECT TOP 1 plano_conta_contabil_id FROM plano_conta_contabil WHERE cod_cta = @cod_cta ORDER BY plano_conta_contabil_id);
                      IF @id IS NULL
                      BEGIN
                          INSERT INTO plano_conta_contabil (cod_nat_cc, ind_cta, nivel, cod_cta, nome_cta, cod_reduzido, usuario_cadastro_id)
                          VALUES (@cod_nat_cc, @ind_cta, @nivel, @cod_cta, @nome_cta, @cod_reduzido, @usuario_id);
                          SET @id = SCOPE_IDENTITY();
                      END
                      ELSE
                          UPDATE plano_conta_contabil
                             SET cod_nat_cc = @cod_nat_cc, ind_cta = @ind_cta, nivel = @nivel, nome_cta = @nome_cta,
                                 cod_reduzido = @cod_reduzido, data_ultima_alteracao = GETDATE(), usuario_alteracao_id = @usuario_id
                           WHERE plano_conta_contabil_id = @id;
                      SELECT @id;";
                cmd.Parameters.Add("@cod_cta", SqlDbType.VarChar, 60).Value = Limitar(codCta, 60);
                cmd.Parameters.Add("@nome_cta", SqlDbType.VarChar, 60).Value = Limitar(nomeCta, 60);
                cmd.Parameters.Add("@ind_cta", SqlDbType.VarChar, 1).Value = Limitar(indCta, 1);
                cmd.Parameters.Add("@nivel", SqlDbType.VarChar, 5).Value = Limitar(nivel, 5);
                cmd.Parameters.Add("@cod_nat_cc", SqlDbType.VarChar, 2).Value = Limitar(codNatCC, 2);
                cmd.Parameters.Add("@cod_reduzido", SqlDbType.VarChar, 20).Value = Limitar(codReduzido, 20);
                cmd.Parameters.Add("@usuario_id", SqlDbType.Int).Value = usuarioId;
                // ExecuteScalar returns the batch's final SELECT @id, converted to int.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Sets or clears the link; a null planoContaContabilId is written as DBNull, leaving the
        /// account unlinked.
        /// </summary>
        public void AtualizarVinculo(int planoContaId, int? planoContaContabilId, SqlTransaction tran)
        {
            using (var cmd = _connection.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"UPDATE plano_conta
                                           SET plano_conta_contabil_id = @plano_conta_contabil_id
                                         WHERE plano_conta_id = @plano_conta_id";
                cmd.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = planoContaId;
                cmd.Parameters.Add("@plano_conta_contabil_id", SqlDbType.Int).Value = planoContaContabilId.HasValue ? (object)planoContaContabilId.Value : DBNull.Value;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// SqlDataAdapter.Fill opens the connection if it is closed and closes it again afterwards,
        /// so this helper works whatever the connection's state.
        /// </summary>
        private DataTable Consultar(string sql)
        {
            var table = new DataTable();
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandText = sql;
                using (var da = new SqlDataAdapter(cmd))
                {
                    da.Fill(table);
                }
            }
            return table;
        }

        /// <summary>
        /// Trims and truncates to the column width, turning null into "": with tamanho 2, " 0123 "
        /// becomes "0123" and then "01".
        /// </summary>
        private static string Limitar(string valor, int tamanho)
        {
            valor = (valor ?? "").Trim();
            if (valor.Length <= tamanho)
                return valor;
            return valor.Substring(0, tamanho);
        }
    }
}
