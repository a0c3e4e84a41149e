/*
 * Uploads one backup file to an Azure Blob Storage container and returns the blob name, repeating
 * the whole upload up to a given number of attempts. The constructor checks the account name, key
 * and container name, sets TLS 1.2 and builds a CloudBlobClient. Containers are created on first
 * use and cached per instance. After a successful upload, the company's data_hora_ultimo_backup
 * system setting is updated in the local database, and any failure in that update is ignored.
 */
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using UTEIS;


namespace BackupMonitoramentoService.Services
{
    public class BlobService
    {
        private readonly CloudBlobClient _cloudBlobClient;
        private readonly string _containerName;

        /// <summary>
        /// Timeout (em minutos) do BlobRequestOptions do Azure Storage durante o upload.
        /// Configuravel via AppSettings["AzureUploadTimeoutMinutos"];
        /// o padrao e 120 minutos.
        /// </summary>
        private static int AzureUploadTimeoutMinutos
        {
            get
            {
                int valor;
                // Zero, negative or unparsable values fall back to 120 minutes, so "0" gives 120,
                // unlike the SQL backup timeout, where 0 is kept.
                if (int.TryParse(ConfigurationManager.AppSettings["AzureUploadTimeoutMinutos"], out valor) && valor > 0)
                    return valor;

                return 120;
            }
        }

        /// <summary>
        /// This cache is keyed by container name. The coordinator builds a new BlobService for each
        /// database, so the cache only saves work across the attempts of one upload.
        /// </summary>
        private readonly Dictionary<string, CloudBlobContainer> _containers =
            new Dictionary<string, CloudBlobContainer>();

        public BlobService(
            string storageAccountName,
            string storageAccountKey,
            string containerName)
        {
            if (string.IsNullOrWhiteSpace(storageAccountName))
                throw new Exception(
                    "StorageAccountName não informado.");

            if (string.IsNullOrWhiteSpace(storageAccountKey))
                throw new Exception(
                    "StorageAccountKey não informado.");

            if (string.IsNullOrWhiteSpace(containerName))
                throw new Exception(
                    "ContainerName não informado.");

            try
            {
                // ServicePointManager.SecurityProtocol is process-wide, so this also sets the
                // protocol for other HttpWebRequest calls, such as the endpoint notification.
                ServicePointManager.SecurityProtocol =
                    SecurityProtocolType.Tls12;

                string connectionString =
                    "DefaultEndpointsProtocol=https;" +
                    "AccountName=" + storageAccountName + ";" +
                    "AccountKey=" + storageAccountKey;

                CloudStorageAccount storageAccount =
                    CloudStorageAccount.Parse(
                        connectionString);

                _cloudBlobClient =
                    storageAccount
                    .CreateCloudBlobClient();

                _containerName =
                    containerName;
            }
            catch (Exception ex)
            {
                // Parse errors, such as a key that is not valid Base64, are wrapped so the caller
                // sees one initialization message with the cause as the inner exception.
                throw new Exception(
                    "Erro ao inicializar BlobService.",
                    ex);
            }
        }

        public string EnviarArquivo(
            string caminhoArquivo,
            string cnpj,
            string nomeBanco,
            int tentativas,
            int intervaloRetryMs)
        {
            if (string.IsNullOrWhiteSpace(caminhoArquivo))
                throw new Exception(
                    "Caminho do arquivo não informado.");

            if (!File.Exists(caminhoArquivo))
                throw new Exception(
                    "Arquivo não encontrado: " +
                    caminhoArquivo);

            if (string.IsNullOrWhiteSpace(cnpj))
                throw new Exception(
                    "CNPJ não informado.");

            if (string.IsNullOrWhiteSpace(nomeBanco))
                throw new Exception(
                    "Nome do banco não informado.");

            string cnpjLimpo =
                SomenteNumeros(cnpj);

            string nomeArquivo =
                Path.GetFileName(caminhoArquivo);

            // Blobs are grouped by company: cnpj "12.345/67-8" and file "Base_x.zip" give
            // "12345678/Base_x.zip". The local folder is not part of the name, so a later upload
            // with the same file name targets the same blob.
            string blobName =
                cnpjLimpo
                + "/"
                + nomeArquivo;

            Exception ultimaExcecao =
                null;

            // Each attempt fetches the container, rebuilds the blob reference and uploads the
            // whole file again, and the wait is skipped after the last attempt. With tentativas of
            // 0 or less, the loop never runs and the throw below has no inner exception.
            for (int tentativa = 1;
                tentativa <= tentativas;
                tentativa++)
            {
                try
                {
                    CloudBlobContainer container =
                        GetContainer(
                            _containerName);

                    CloudBlockBlob blob =
                        container
                        .GetBlockBlobReference(
                            blobName);

                    blob.Properties.ContentType =
                        "application/octet-stream";

                    // MaximumExecutionTime limits the total time of a single UploadFromFile call,
                    // using the minutes read from AppSettings.
                    BlobRequestOptions requestOptions =
                        new BlobRequestOptions
                        {
                            MaximumExecutionTime =
                                TimeSpan.FromMinutes(
                                    AzureUploadTimeoutMinutos)
                        };

                    blob.UploadFromFile(
                        caminhoArquivo,
                        null,
                        requestOptions,
                        null);

                    // Errors in this update are discarded inside the method, so a failed timestamp
                    // update does not turn a completed upload into a failure.
                    AtualizaDataHoraUltimoBackupNuvem(cnpj);
                    return blobName;
                }
                catch (Exception ex)
                {
                    ultimaExcecao = ex;

                    LogHelper.Error(
                        "Erro no upload para Azure. Tentativa "
                        + tentativa + ".",
                        ex);

                    if (tentativa < tentativas)
                        System.Threading.Thread.Sleep(
                            intervaloRetryMs);
                }
            }

            throw new Exception(
                "Falha ao enviar arquivo para Azure.",
                ultimaExcecao);
        }

        /// <summary>
        /// Both a blank name and a storage error return false, so false does not distinguish a
        /// missing blob from a failed check.
        /// </summary>
        public bool ArquivoExiste(string blobName)
        {
            if (string.IsNullOrWhiteSpace(blobName))
                return false;

            try
            {
                CloudBlockBlob blob =
                    GetContainer(
                        _containerName)
                    .GetBlockBlobReference(
                        blobName);

                return blob.Exists();
            }
            catch (Exception ex)
            {
                LogHelper.Error(
                    "Erro ao validar existência do blob.",
                    ex);

                return false;
            }
        }

        private CloudBlobContainer GetContainer(
            string containerName)
        {
            // CreateContainer runs at most once per container name per instance; later calls reuse
            // the cached reference.
            if (!_containers.ContainsKey(
                    containerName))
            {
                _containers.Add(
                    containerName,
                    CreateContainer(
                        containerName));
            }

            return
                _containers[
                    containerName];
        }

        private CloudBlobContainer CreateContainer(
            string containerName)
        {
            CloudBlobContainer container =
                _cloudBlobClient
                .GetContainerReference(
                    containerName);

            // Access is Off, so blobs cannot be read anonymously. CreateIfNotExists leaves an
            // existing container as it is.
            container
                .CreateIfNotExists(
                    BlobContainerPublicAccessType.Off);

            return container;
        }

        private static string SomenteNumeros(
            string valor)
        {
            if (string.IsNullOrWhiteSpace(valor))
                return string.Empty;

            StringBuilder sb =
                new StringBuilder();

            foreach (char c in valor)
            {
                if (char.IsDigit(c))
                    sb.Append(c);
            }

            return sb.ToString();
        }





        /// <summary>
        /// Stores the text of UteisForms.DataServidor() under the parameter data_hora_ultimo_backup
        /// for the company found by cnpj. Any exception from the connection, the lookup or the
        /// update is ignored.
        /// </summary>
        private void AtualizaDataHoraUltimoBackupNuvem(string cnpj)
        {
            try
            {
                using (var sqlconn = new DB.ConexaoSql().Open())
                {
                    DAO.ConfiguracaoSistemaDAO cfgDAO =
                        new DAO.ConfiguracaoSistemaDAO(sqlconn);
                    POJOS.ConfiguracaoSistema cfg = new POJOS.ConfiguracaoSistema();
                    cfg.ValorParametro = UTEIS.UteisForms.DataServidor().ToString();
                    cfg.Parametro = "data_hora_ultimo_backup";
                    // The cnpj is passed as received, not reduced to digits, and an ID of 0 is
                    // used when the lookup throws.
                    cfg.IdEmpresa = RetornaIdEmpresa(cnpj);

                    cfgDAO.Atualizar(
                        cfg
                    );
                }
               

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns 0 when the connection or the lookup throws; otherwise it returns whatever
        /// EmpresaDAO.RetornaIdEmpresa gives for that cnpj.
        /// </summary>
        private int RetornaIdEmpresa(string cnpj)
        {
            try
            {
                using (var sqlconn = new DB.ConexaoSql().Open())
                {
                    return new DAO.EmpresaDAO(sqlconn)
                    .RetornaIdEmpresa(cnpj);

                }
            }
            catch (Exception)
            {
            }

            return 0;
        }
    }
}
