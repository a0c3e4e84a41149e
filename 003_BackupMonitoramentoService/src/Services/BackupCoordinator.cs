/*
 * Runs one backup pass over the active databases returned by ConfigRepository, using general and
 * Azure storage settings that are loaded once at the start of Executar. For each database,
 * ExecutarBanco asks BackupExecutor for a local backup file. It may then upload that file through
 * a new BlobService, record the upload in MonitoramentoRepository, and post the outcome through
 * EndpointMonitorService under each company listed from the Empresa table. Whatever happens in
 * between, an execution row with status, message, size, duration and blob name is written at the
 * end. A failure in one database is logged and recorded without stopping the loop over the others.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using POJOS;
using DAO;
using DB;
using UTEIS;
using BackupMonitoramentoService.Models;
using BackupMonitoramentoService.Data;

namespace BackupMonitoramentoService.Services
{
    public class BackupCoordinator
    {
        private readonly ConfigRepository _configRepository;
        private readonly MonitoramentoRepository _monitoramentoRepository;
        private readonly BackupExecutor _backupExecutor;
        private readonly EndpointMonitorService _endpointMonitorService;

        public BackupCoordinator(
            ConfigRepository configRepository,
            MonitoramentoRepository monitoramentoRepository,
            BackupExecutor backupExecutor,
            EndpointMonitorService endpointMonitorService)
        {
            _configRepository = configRepository;
            _monitoramentoRepository = monitoramentoRepository;
            _backupExecutor = backupExecutor;
            _endpointMonitorService = endpointMonitorService;
        }

        /// <summary>
        /// ExecutarBanco handles its own errors, so this catch mainly covers loading the
        /// configuration, and one failing database does not end the loop.
        /// </summary>
        public void Executar()
        {
            try
            {
                LogHelper.Info($"ExecutarRotina ... Iniciado" );
                var configGeral = _configRepository.ObterConfiguracaoGeral();
                var azureConfig = _configRepository.ObterAzureStorage();
                var bancos = _configRepository.ListarBancosAtivos();

                LogHelper.Info($"Contexto: PastaRaizBackup={configGeral.PastaRaizBackup} | TentativasUpload={configGeral.TentativasUploadAzure} | IntervaloRetryMs={configGeral.IntervaloRetryMs}");
                LogHelper.Info($"ExecutarRotina ... Listando bancos = {bancos.Count}");

                foreach (var banco in bancos)
                {
                    // This is timed separately from the duration that ExecutarBanco records, so
                    // the log line also includes the final record insert.
                    var swBanco = System.Diagnostics.Stopwatch.StartNew();
                    ExecutarBanco(configGeral, azureConfig, banco);
                    swBanco.Stop();
                    LogHelper.Info($"Banco '{banco.NomeBanco}' processado em {Math.Round(swBanco.Elapsed.TotalSeconds, 1)}s.");
                }
            }
            catch (Exception ex)
            {

                LogHelper.Error("Erro Executar() ", ex);
            }
        }

        private void ExecutarBanco(
            BackupConfiguracaoGeral geral,
            AzureStorageConfig azure,
            BancoBackupConfig banco)
        {
            var dataInicio = DateTime.Now;
            var sw = System.Diagnostics.Stopwatch.StartNew();

            // status starts as SUCESSO and turns to ERRO only in the catch. The path, blob name,
            // link and size keep whatever values were reached before a failure, so a failed upload
            // is recorded with the local path and size but an empty blob name.
            string caminhoArquivo = string.Empty;
            string blobName = string.Empty;
            string link = string.Empty;
            string mensagemErro = string.Empty;
            string status = "SUCESSO";
            long tamanhoBytes = 0;

            try
            {
                LogHelper.Info($"Iniciando backup do banco: {banco.NomeBanco}");

                caminhoArquivo = _backupExecutor.ExecutarBackup(
                    banco,
                    geral.PastaRaizBackup,
                    geral.TentativasUploadAzure,
                    geral.IntervaloRetryMs);

                // The size is read right after the executor returns, so it is the size of the
                // final file: the .zip when compression is on, otherwise the .bak.
                FileInfo fileInfo = new FileInfo(caminhoArquivo);
                tamanhoBytes = fileInfo.Length;

                // When Azure is inactive, blobName stays empty and no SUCESSO queue row is
                // written, but the endpoint is still notified below.
                if (azure.Ativo)
                {
                    // A new instance is built for each database, so its container cache lasts for
                    // this one upload only.
                    BlobService blobService = new BlobService(
                        azure.StorageAccountName,
                        azure.StorageAccountKey,
                        azure.ContainerName);

                    blobName = blobService.EnviarArquivo(
                        caminhoArquivo,
                        banco.CnpjEmpresa,
                        banco.NomeBanco,
                        geral.TentativasUploadAzure,
                        geral.IntervaloRetryMs);

                    // This row is written only after EnviarArquivo has returned. The attempt count
                    // stored is the configured maximum, not the number of attempts actually used.
                    _monitoramentoRepository.RegistrarFilaUpload(
                        banco.EmpresaId,
                        banco.NomeBanco,
                        caminhoArquivo,
                        "SUCESSO",
                        geral.TentativasUploadAzure,
                        null,
                        blobName);
                }

                // The link is built from the account, container and blob name. When Azure is off,
                // blobName is empty and the link ends at the container path.
                link = $"https://{azure.StorageAccountName}.blob.core.windows.net/{azure.ContainerName}/{blobName}";

                // If notifying any company fails, this throws and sends the run into the catch. An
                // upload that already succeeded is then recorded as ERRO, with a second queue row
                // and a second notification carrying the error text.
                NotificarEndpoint(
                    azure,
                    banco,
                    caminhoArquivo,
                    blobName,
                    link,
                    "SUCESSO",
                    string.Empty);

                // Despite its name, mensagemErro also carries the success text stored in the
                // execution record.
                mensagemErro = "Backup concluído com sucesso.";
            }
            catch (Exception ex)
            {
                status = "ERRO";
                mensagemErro = ex.Message;

                LogHelper.Error($"Erro ao processar banco: {banco.NomeBanco}", ex);

                // Each follow-up step here has its own try, so a failed queue write still lets the
                // endpoint be notified, and the original exception stays the one recorded.
                try
                {
                    _monitoramentoRepository.RegistrarFilaUpload(
                        banco.EmpresaId,
                        banco.NomeBanco,
                        caminhoArquivo,
                        "ERRO",
                        geral.TentativasUploadAzure,
                        ex.Message,
                        blobName);
                }
                catch (Exception exFila)
                {
                    LogHelper.Error("Erro ao gravar fila de upload.", exFila);
                }

                try
                {
                    NotificarEndpoint(
                        azure,
                        banco,
                        caminhoArquivo,
                        blobName,
                        link,
                        "ERRO",
                        ex.Message);
                }
                catch (Exception exEndpoint)
                {
                    LogHelper.Error("Erro ao notificar endpoint.", exEndpoint);
                }
            }
            finally
            {
                sw.Stop();

                // Because this runs in finally, a database gets an execution row whether the
                // backup, upload or notification failed. A failed insert is only logged.
                try
                {
                    _monitoramentoRepository.InserirExecucao(new BackupExecucaoRegistro
                    {
                        EmpresaId = banco.EmpresaId,
                        NomeBanco = banco.NomeBanco,
                        DataInicio = dataInicio,
                        DataFim = DateTime.Now,
                        StatusExecucao = status,
                        Mensagem = mensagemErro,
                        CaminhoArquivo = caminhoArquivo,
                        TamanhoBytes = tamanhoBytes,
                        TempoTotalSegundos = Convert.ToDecimal(sw.Elapsed.TotalSeconds),
                        BlobName = blobName
                    });
                }
                catch (Exception exInsert)
                {
                    LogHelper.Error($"Erro ao registrar execução do banco: {banco.NomeBanco}", exInsert);
                }
            }
        }

        private void NotificarEndpoint(
            AzureStorageConfig azure,
            BancoBackupConfig banco,
            string caminhoArquivo,
            string blobName,
            string link,
            string status,
            string mensagemErro)
        {
            // The size is read again from disk. When the path is empty or the file is absent, for
            // example because the backup failed before creating it, "0" is sent.
            string tamanhoArquivo = "0";

            if (!string.IsNullOrWhiteSpace(caminhoArquivo) && File.Exists(caminhoArquivo))
            {
                FileInfo fileInfo = new FileInfo(caminhoArquivo);
                tamanhoArquivo = fileInfo.Length.ToString();
            }

            // The timestamp is the moment of notification, formatted as yyyy-MM-dd HH:mm:ss, not
            // the moment the backup started.
            List<DadosBackup> lista = new List<DadosBackup>
            {
                new DadosBackup
                {
                    cnpj = banco.CnpjEmpresa,
                    nome_banco = banco.NomeBanco,
                    data_hora_backup = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    tamanho_arquivo = tamanhoArquivo,
                    link = link,
                    blob_name = blobName,
                    status = status,
                    mensagem_erro = mensagemErro
                }
            };

            // The same single-item list is posted once per company, each time with that company's
            // cnpj. The first failed post throws, and the remaining companies are not notified.
            foreach(Empresa emp in ListaEmpresas()){
                var enviado = _endpointMonitorService.EnviarJsonDadosBackup(
                    lista,
                    azure.EndpointMonitoramento,
                    emp.cnpj,
                    out string mensagem);

                if (!enviado)
                    throw new Exception($"Erro ao enviar monitoramento: {mensagem}");
            }
        }

        /// <summary>
        /// Reads the Empresa rows through EmpresaDAO on a new connection. If opening the connection
        /// or querying fails, the error is logged and null is returned instead of a list.
        /// </summary>
        private ArrayList ListaEmpresas()
        {
            ArrayList empresaArray = null;
            try
            {
                using (SqlConnection sqlconn = new ConexaoSql().Open())
                {
                    EmpresaDAO dao = new EmpresaDAO(sqlconn);
                    empresaArray = new ArrayList();
                    foreach (Empresa empresa in dao.TodosRegistros(""))
                    {
                        empresaArray.Add(empresa);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("Erro ao listar empresas.", ex);
            }

            return empresaArray;
        }
    }
}
