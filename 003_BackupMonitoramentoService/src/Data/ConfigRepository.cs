/*
 * Reads the service's settings from the central database: general timing and folder settings, the
 * storage account and monitoring endpoint, and the list of databases to back up. Each method opens
 * its own connection from ConnectionFactory, runs one query and disposes everything before
 * returning, so calls are independent and can come in any order. When a query finds no row, the
 * first two methods return built-in objects rather than null. Nullable columns are mapped to
 * defaults or empty strings.
 */
using BackupMonitoramentoService.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BackupMonitoramentoService.Data
{
    public class ConfigRepository
    {
        /// <summary>
        /// Takes only the backup_empresa row with the highest empresa_id. NULL numeric columns get
        /// the same values as the fallback below, so a NULL intervalo_minutos yields 60.
        /// </summary>
        public BackupConfiguracaoGeral ObterConfiguracaoGeral()
        {
            using (SqlConnection conn = ConnectionFactory.Create())
            using (SqlCommand cmd = new SqlCommand(@"
SELECT TOP 1
    ISNULL(intervalo_minutos, 60) AS intervalo_minutos,
    ISNULL(pasta_local, 'C:\\BackupMonitoramentoService\\Backups') AS pasta_raiz_backup,
    ISNULL(tentativas_upload_azure, 3) AS tentativas_upload_azure,
    ISNULL(intervalo_retry_ms, 3000) AS intervalo_retry_ms
FROM backup_empresa
ORDER BY empresa_id DESC", conn))
            {
                conn.Open();
                using (SqlDataReader rd = cmd.ExecuteReader())
                {
                    if (rd.Read())
                    {
                        return new BackupConfiguracaoGeral
                        {
                            IntervaloMinutos = Convert.ToInt32(rd["intervalo_minutos"]),
                            PastaRaizBackup = Convert.ToString(rd["pasta_raiz_backup"]),
                            TentativasUploadAzure = Convert.ToInt32(rd["tentativas_upload_azure"]),
                            IntervaloRetryMs = Convert.ToInt32(rd["intervalo_retry_ms"])
                        };
                    }
                }
            }

            // Reached only when backup_empresa has no rows.
            return new BackupConfiguracaoGeral
            {
                IntervaloMinutos = 60,
                PastaRaizBackup = @"C:\BackupMonitoramentoService\Backups",
                TentativasUploadAzure = 3,
                IntervaloRetryMs = 3000
            };
        }

        /// <summary>
        /// Reads the newest backup_configuracao row; a NULL azure_ativo means inactive, and NULL
        /// text columns become empty strings.
        /// </summary>
        public AzureStorageConfig ObterAzureStorage()
        {
            using (SqlConnection conn = ConnectionFactory.Create())
            using (SqlCommand cmd = new SqlCommand(@"
SELECT TOP 1
    ISNULL(azure_ativo, 0) AS azure_ativo,    
    storage_account_name,
    storage_account_key,
    container_name,
    endpoint_monitoramento
FROM backup_configuracao
ORDER BY backup_configuracao_id DESC", conn))
            {
                conn.Open();
                using (SqlDataReader rd = cmd.ExecuteReader())
                {
                    if (rd.Read())
                    {
                        return new AzureStorageConfig
                        {
                            Ativo = Convert.ToBoolean(rd["azure_ativo"]),                            
                            StorageAccountName = rd["storage_account_name"] == DBNull.Value ? string.Empty : Convert.ToString(rd["storage_account_name"]),
                            StorageAccountKey = rd["storage_account_key"] == DBNull.Value ? string.Empty : Convert.ToString(rd["storage_account_key"]),
                            ContainerName = rd["container_name"] == DBNull.Value ? string.Empty : Convert.ToString(rd["container_name"]),
                            EndpointMonitoramento = rd["endpoint_monitoramento"] == DBNull.Value ? string.Empty : Convert.ToString(rd["endpoint_monitoramento"])
                        };
                    }
                }
            }

            // With no row, Ativo is false and all four strings are null, not empty, so callers
            // that check for empty text must also handle null.
            return new AzureStorageConfig();
        }

        /// <summary>
        /// Returns one entry per backup_empresa row whose ativo is 1 or NULL, in backup_empresa_id
        /// order; an empty table gives an empty list, never null.
        /// </summary>
        public List<BancoBackupConfig> ListarBancosAtivos()
        {
            var lista = new List<BancoBackupConfig>();

            using (SqlConnection conn = ConnectionFactory.Create())
            using (SqlCommand cmd = new SqlCommand(@"
                    SELECT
                    empresa_id,
                    cnpj,
                    nome_banco,
                    servidor,
                    usuario,
                    senha,
                    pasta_local,
                    pasta_rede,
                    ISNULL(compactar_zip, 1) AS compactar_zip,
                    ISNULL(dias_retencao, 7) AS dias_retencao,
                    ISNULL(ativo, 1) AS ativo
                    FROM backup_empresa
                    WHERE ISNULL(ativo, 1) = 1
                    ORDER BY backup_empresa_id", conn))
            {
                conn.Open();
                using (SqlDataReader rd = cmd.ExecuteReader())
                {
                    // Convert.ToString turns a NULL text column into an empty string, but
                    // Convert.ToInt32 on a NULL empresa_id throws InvalidCastException and aborts
                    // the whole list.
                    while (rd.Read())
                    {
                        lista.Add(new BancoBackupConfig
                        {
                            EmpresaId = Convert.ToInt32(rd["empresa_id"]),
                            CnpjEmpresa = Convert.ToString(rd["cnpj"]),
                            NomeBanco = Convert.ToString(rd["nome_banco"]),
                            Servidor = Convert.ToString(rd["servidor"]),
                            Usuario = Convert.ToString(rd["usuario"]),
                            Senha = Convert.ToString(rd["senha"]),
                            PastaLocal = Convert.ToString(rd["pasta_local"]),
                            PastaRede = rd["pasta_rede"] == DBNull.Value ? string.Empty : Convert.ToString(rd["pasta_rede"]),
                            CompactarZip = Convert.ToBoolean(rd["compactar_zip"]),
                            DiasRetencao = Convert.ToInt32(rd["dias_retencao"]),
                            Ativo = Convert.ToBoolean(rd["ativo"])
                        });
                    }
                }
            }

            return lista;
        }
    }
}
