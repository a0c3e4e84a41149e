/*
 * Uploads a local backup file to blob storage through BlobService, then posts a one-item JSON list
 * describing the result to a monitoring endpoint. On full success it also stores the server time
 * of the last cloud backup in the system configuration table. EnviarBackupEMonitorar drives the
 * sequence; a failure in validation or upload sends a matching payload with status ERRO instead of
 * SUCESSO. The company CNPJ used for the blob folder and the payload comes from the shared
 * UteisEmpresa state, so it must be set before the call. Every send is logged to log_backup.txt
 * and returned as a ResultadoBackupNuvem rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UTEIS;
using BackupMonitoramentoService.Services;

public class BackupNuvemService
{
    /// <summary>
    /// Created once in the constructor with the account name, key and container; every upload of
    /// this instance goes through it.
    /// </summary>
    private readonly BlobService _blobService;
    private readonly string _containerName;
    /// <summary>
    /// Monitoring endpoint, passed unchanged to JsonConversao.POST for every report, on success and
    /// on error.
    /// </summary>
    private readonly string _arquivoPhpMonitoramento;

    public BackupNuvemService(
        string storageAccountName,
        string storageAccountKey,
        string containerName,
        string arquivoPhpMonitoramento)
    {
        // A blank container or endpoint throws before BlobService is built, so an instance never
        // exists without them.
        if (string.IsNullOrWhiteSpace(containerName))
            throw new Exception("containerName não informado.");
        if (string.IsNullOrWhiteSpace(arquivoPhpMonitoramento))
            throw new Exception("arquivoPhpMonitoramento não informado.");
        _blobService = new BlobService(storageAccountName, storageAccountKey, containerName);
        _containerName = containerName;
        _arquivoPhpMonitoramento = arquivoPhpMonitoramento;

    }

    /// <summary>
    /// Faz o upload do arquivo para o Azure e envia os dados ao endpoint de monitoramento.
    /// </summary>
    /// <param name="caminhoArquivo">Caminho local/REDE do arquivo de backup</param>
    /// <param name="nomeBanco">Nome lógico do banco</param>
    /// <returns>Objeto com retorno da operação</returns>
    public ResultadoBackupNuvem EnviarBackupEMonitorar(string caminhoArquivo, string nomeBanco)
    {
        var resultado = new ResultadoBackupNuvem();
        // Declared outside the try so the catch can still report the blob name the upload
        // returned; it stays empty when the upload itself threw.
        string blobName = "";
        string linkArquivo = "";
        string mensagemErroInterna = "";
        try
        {
            // Validation failures throw into the catch below, so they reach the endpoint as ERRO
            // just like upload failures.
            if (string.IsNullOrWhiteSpace(caminhoArquivo))
                throw new Exception("Caminho do arquivo não informado.");
            if (!File.Exists(caminhoArquivo))
                throw new Exception("Arquivo não encontrado: " + caminhoArquivo);
            if (string.IsNullOrWhiteSpace(nomeBanco))
                throw new Exception("Nome do banco não informado.");

            // The CNPJ is passed to BlobService as the folder argument and is the same value sent
            // as cnpj in the payload.
            string pastaBlob = UteisEmpresa.Cnpj; 

            // ===============================
            // 1) Upload do backup para o Azure
            // ===============================
            blobName = _blobService.EnviarArquivo(caminhoArquivo, pastaBlob, nomeBanco, 3, 3000);

            // ======================================
            // 2) Montando link / identificação salva
            // ======================================
            linkArquivo = "";

            // ======================================
            // 3) Montando objeto para o PHP
            // ======================================
            FileInfo fileInfo = new FileInfo(caminhoArquivo);

            // The endpoint receives a list even for one backup. DateTime.Now is the service
            // machine's local time, not the server time that AtualizaDataHoraUltimoBackupNuvem
            // stores.
            var dadosLista = new List<DadosBackup>();
            dadosLista.Add(new DadosBackup
            {
                cnpj = UteisEmpresa.Cnpj,
                nome_banco = nomeBanco,
                data_hora_backup = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                tamanho_arquivo = fileInfo.Length.ToString(),
                link = linkArquivo,
                blob_name = blobName,
                status = "SUCESSO",
                mensagem_erro = ""
            });

            string mensagemErroMonitoramento;
            bool monitorou = EnviarJsonDadosBackup(
                                    dadosLista,
                                    _arquivoPhpMonitoramento,
                                    out mensagemErroMonitoramento
                                );

            // The blob already exists at this point, so a monitoring failure still returns
            // BlobName but reports Sucesso false and skips the last-backup timestamp.
            if (!monitorou)
            {
                resultado.Sucesso = false;
                resultado.Mensagem = "Backup enviado ao Azure, mas falhou ao enviar monitoramento. Erro: "
                                     + mensagemErroMonitoramento;
                resultado.BlobName = blobName;
                resultado.Link = linkArquivo;

                ArquivoLog("log_backup.txt", resultado.Mensagem);
                return resultado;
            }
            // Runs only after the endpoint accepted the report; its own exceptions are discarded
            // inside, so they never turn this result into an error.
            AtualizaDataHoraUltimoBackupNuvem();
                resultado.Sucesso = true;
            resultado.Mensagem = "Backup enviado ao Azure e monitoramento atualizado com sucesso.";
            resultado.BlobName = blobName;
            resultado.Link = linkArquivo;

            ArquivoLog("log_backup.txt", resultado.Mensagem);
            return resultado;
        }
        catch (Exception ex)
        {
            // Kept so the fallback report can carry the original failure text.
            mensagemErroInterna = ex.Message;

            // Nested try so that a failure while reporting the error is logged instead of
            // escaping; this method never throws.
            try
            {
                // 4) Mesmo em erro, tenta avisar o endpoint para monitoramento
                var dadosLista = new List<DadosBackup>();

                // The size falls back to "0" when the path is blank or the file is gone, for
                // example when validation failed on a missing file.
                string tamanho = "0";
                if (!string.IsNullOrWhiteSpace(caminhoArquivo) && File.Exists(caminhoArquivo))
                {
                    FileInfo fileInfo = new FileInfo(caminhoArquivo);
                    tamanho = fileInfo.Length.ToString();
                }

                dadosLista.Add(new DadosBackup
                {
                    cnpj = UteisEmpresa.Cnpj,
                    nome_banco = nomeBanco,
                    data_hora_backup = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    tamanho_arquivo = tamanho,
                    link = "",
                    blob_name = blobName,
                    status = "ERRO",
                    mensagem_erro = mensagemErroInterna
                });


                string mensagemErroMonitoramento;
                EnviarJsonDadosBackup(
                                    dadosLista,
                                    _arquivoPhpMonitoramento,
                                    out mensagemErroMonitoramento
                                );


                // A non-empty message means the error report itself failed; that is only logged,
                // and the result below is the same either way.
                if (!string.IsNullOrWhiteSpace(mensagemErroMonitoramento))
                {
                    ArquivoLog("log_backup.txt", "Falha no backup/upload e também no monitoramento. Erro monitoramento: " + mensagemErroMonitoramento);
                }
            }
            catch (Exception ex2)
            {
                ArquivoLog("log_backup.txt", "Erro ao tentar monitorar falha do backup: " + ex2.Message);
            }

            // The returned message carries the original exception text, not the monitoring
            // outcome.
            resultado.Sucesso = false;
            resultado.Mensagem = "Erro no envio do backup: " + ex.Message;
            resultado.BlobName = blobName;
            resultado.Link = "";

            ArquivoLog("log_backup.txt", resultado.Mensagem);
            return resultado;
        }
    }

    /// <summary>
    /// Serializes the list with UTEIS.JsonConversao and posts it with the CNPJ. Any non-blank reply
    /// from POST is read as error text, so an empty reply is the only success; exceptions become
    /// false plus a message instead of propagating.
    /// </summary>
    private bool EnviarJsonDadosBackup(List<DadosBackup> lista, string arquivoPHP, out string mensagemErro)
    {
        mensagemErro = "";

        try
        {
            string json = new UTEIS.JsonConversao()
                .ConverteObjectParaJSon(lista);

            string cnpj = UteisEmpresa.Cnpj;

            string retorno = JsonConversao.POST(json, arquivoPHP, cnpj);

            if (!string.IsNullOrWhiteSpace(retorno))
            {
                mensagemErro = "Erro ao atualizar informações de Backup: " + retorno;
                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            mensagemErro = "Erro ao enviar monitoramento do backup: " + ex.Message;
           
            return false;
        }
    }

    /// <summary>
    /// Writes UteisForms.DataServidor() as a string into parameter data_hora_ultimo_backup_nuvem
    /// for the current company through ConfiguracaoSistemaDAO.Atualizar; any exception is
    /// discarded.
    /// </summary>
    private void AtualizaDataHoraUltimoBackupNuvem()
    {
        try
        {
            DB.ConexaoSql conexao = new DB.ConexaoSql();
            using (var cn = conexao.Open())
            {
                var cs = new DAO.ConfiguracaoSistemaDAO(cn);
                var pcs = new POJOS.ConfiguracaoSistema();
                pcs.ValorParametro = UTEIS.UteisForms.DataServidor().ToString();
                pcs.Parametro = "data_hora_ultimo_backup_nuvem";
                pcs.IdEmpresa = UTEIS.UteisEmpresa.IdEmpresa;
                cs.Atualizar(pcs);
            };
            conexao.Close();

        }
        catch (Exception)
        {
        }

    }//AtualizaDataHoraUltimoBackupNuvem

    private void ArquivoLog(string nomeArquivo, string mensagem)
    {
        try
        {
            UTEIS.UteisForms.ArquivoLog(nomeArquivo, mensagem);
        }
        catch
        {
            // Não falhar a rotina principal por causa do log
        }
    }
}

/// <summary>
/// Payload row for the monitoring endpoint; every field is a string, so the caller formats the size
/// and the timestamp before serializing.
/// </summary>
public class DadosBackup
{
    public string cnpj { get; set; }
    public string nome_banco { get; set; }
    public string data_hora_backup { get; set; }
    public string tamanho_arquivo { get; set; }
    public string link { get; set; }
    public string blob_name { get; set; }
    public string status { get; set; }
    public string mensagem_erro { get; set; }
}

/// <summary>
/// Sucesso is true only when both the upload and the monitoring post succeeded; BlobName can be set
/// even when it is false.
/// </summary>
public class ResultadoBackupNuvem
{
    public bool Sucesso { get; set; }
    public string Mensagem { get; set; }
    public string BlobName { get; set; }
    public string Link { get; set; }
}
