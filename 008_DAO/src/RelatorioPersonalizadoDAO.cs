/*
 * Saves report definitions in relatorio_personalizado, creating the table on first use. Inserir
 * first runs CriarTabelaSeNaoExistir so the table and its filtros_json column exist, then inserts
 * one definition and returns its identity. Both methods use the SqlConnection given to the
 * constructor, which must be open.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class RelatorioPersonalizadoDAO
    {
        private SqlConnection _connection;

        public RelatorioPersonalizadoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Cria a tabela se não existir e adiciona a coluna filtros_json se ausente.
        /// </summary>
        public void CriarTabelaSeNaoExistir()
        {
            // Any exception here is discarded, so Inserir carries on and a failure shows only when
            // its INSERT runs.
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // One batch runs both checks. OBJECT_ID with type U creates the table only
                    // when no user table has that name, and COL_LENGTH adds filtros_json to an
                    // existing table that lacks it, so repeat calls change nothing.
                    command.CommandText = @"IF OBJECT_ID('dbo.relatorio_personalizado', 'U') IS NULL
 BEGIN
   CREATE TABLE dbo.relatorio_personalizado(
     relatorio_id int IDENTITY(1,1) NOT NULL,
     nome varchar(200) NOT NULL,
     descricao varchar(500) NULL,
     tabela varchar(200) NULL,
     consulta_sql varchar(max) NULL,
     colunas_json varchar(max) NULL,
     filtro_where varchar(max) NULL,
     filtros_json varchar(max) NULL,
     campo_agrupamento varchar(200) NULL,
     titulo varchar(500) NULL,
     orientacao varchar(20) NULL CONSTRAINT DF_relatorio_personalizado_orient DEFAULT 'Retrato',
     max_linhas int NULL CONSTRAINT DF_relatorio_personalizado_maxlin DEFAULT 0,
     data_criacao datetime NULL CONSTRAINT DF_relatorio_personalizado_dtcri DEFAULT GETDATE(),
     data_modificacao datetime NULL CONSTRAINT DF_relatorio_personalizado_dtmod DEFAULT GETDATE(),
     CONSTRAINT PK_relatorio_personalizado PRIMARY KEY CLUSTERED (relatorio_id ASC));
 END;
 IF COL_LENGTH('dbo.relatorio_personalizado', 'filtros_json') IS NULL
   ALTER TABLE dbo.relatorio_personalizado ADD filtros_json varchar(max) NULL;";
                    command.ExecuteNonQuery();
                }
            }
            catch { }
        }

        /// <summary>
        /// Insere um relatório personalizado.
        /// </summary>
        public int Inserir(string nome, string descricao, string tabela, string consultaSql,
            string colunasJson, string filtrosJson, string titulo, string orientacao, int maxLinhas)
        {
            // Runs on every insert, which costs an extra round trip for the existence checks.
            CriarTabelaSeNaoExistir();
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // filtro_where and campo_agrupamento are always written as NULL. data_criacao and
                // data_modificacao are omitted, so their GETDATE() defaults fill them, and CAST
                // returns the identity as int.
                command.CommandText = "INSERT INTO relatorio_personalizado (nome, descricao, tabela, consulta_sql, colunas_json, filtro_where, filtros_json, " +
                    " campo_agrupamento, titulo, orientacao, max_linhas) VALUES (@nome, @descricao, @tabela, @consulta_sql, @colunas_json, NULL, @filtros_json, " +
                    " NULL, @titulo, @orientacao, @max_linhas); SELECT CAST(SCOPE_IDENTITY() AS int);";
                // nome is NOT NULL in the table, so a null name becomes an empty string. Parameter
                // sizes match the column lengths, and -1 means varchar(max).
                command.Parameters.Add("@nome", SqlDbType.VarChar, 200).Value = nome ?? "";
                command.Parameters.Add("@descricao", SqlDbType.VarChar, 500).Value = (object)descricao ?? DBNull.Value;
                command.Parameters.Add("@tabela", SqlDbType.VarChar, 200).Value = (object)tabela ?? DBNull.Value;
                command.Parameters.Add("@consulta_sql", SqlDbType.VarChar, -1).Value = (object)consultaSql ?? DBNull.Value;
                // A null column list is saved as an empty JSON array.
                command.Parameters.Add("@colunas_json", SqlDbType.VarChar, -1).Value = colunasJson ?? "[]";
                command.Parameters.Add("@filtros_json", SqlDbType.VarChar, -1).Value = (object)filtrosJson ?? DBNull.Value;
                command.Parameters.Add("@titulo", SqlDbType.VarChar, 500).Value = (object)titulo ?? DBNull.Value;
                // A null orientation becomes Retrato, the same value as the column default.
                command.Parameters.Add("@orientacao", SqlDbType.VarChar, 20).Value = orientacao ?? "Retrato";
                command.Parameters.Add("@max_linhas", SqlDbType.Int).Value = maxLinhas;
                object result = command.ExecuteScalar();
                // Returns 0 when the batch yields no identity value.
                return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
            }
        }
    }
}
