using System;

namespace BackupMonitoramentoService.Models
{
    public class AzureStorageConfig
    {
        public bool Ativo { get; set; }
        public string StorageAccountName { get; set; }
        public string StorageAccountKey { get; set; }
        public string ContainerName { get; set; }
        public string EndpointMonitoramento { get; set; }
    }

    /// <summary>
    /// Global settings. IntervaloMinutos drives the service timer. TentativasUploadAzure and
    /// IntervaloRetryMs are meant as the attempt count and pause passed to retry helpers.
    /// </summary>
    public class BackupConfiguracaoGeral
    {
        public int IntervaloMinutos { get; set; }//configuracao de timer na service
        public string PastaRaizBackup { get; set; }
        public int TentativasUploadAzure { get; set; }
        public int IntervaloRetryMs { get; set; }
    }

    /// <summary>
    /// One row per database to back up. PastaRede is an empty string, never null, when the column
    /// is NULL.
    /// </summary>
    public class BancoBackupConfig
    {
        public int EmpresaId { get; set; }
        public string CnpjEmpresa { get; set; }
        public string NomeBanco { get; set; }
        public string Servidor { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public string PastaLocal { get; set; }
        public string PastaRede { get; set; }
        public bool CompactarZip { get; set; }
        public int DiasRetencao { get; set; }
        public bool Ativo { get; set; }
    }

    /// <summary>
    /// DataFim is nullable, so a run can be saved before it finishes. It is written as SQL NULL
    /// when unset.
    /// </summary>
    public class BackupExecucaoRegistro
    {
        public int EmpresaId { get; set; }
        public string NomeBanco { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public string StatusExecucao { get; set; }
        public string Mensagem { get; set; }
        public string CaminhoArquivo { get; set; }
        public long TamanhoBytes { get; set; }
        public decimal TempoTotalSegundos { get; set; }
        public string BlobName { get; set; }
    }

#if DADOSBACKUP_MODELS // second copy of the global DadosBackup (BackupNuvemService.cs): built once
    /// <summary>
    /// Same JSON shape as the global DadosBackup in the Azure service. Both must change together,
    /// or the endpoint gets different fields depending on which type is serialized.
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
#endif
}
