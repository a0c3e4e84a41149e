using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Xml;
using DAO;
using DB;
using POJOS;
using UTEIS;
using ACBrConfig;

namespace ConcentradorNFCe.Service
{
    /// <summary>
    /// Windows Service que roda em background transmitindo NFC-e automaticamente,
    /// multi-empresa, usando as mesmas classes do retaguarda Diamante.
    /// </summary>
    public class ConcentradorNFCeWindowsService : ServiceBase
    {
        public event Action<string> OnLog;

        private Timer _timer;
        private int _intervaloSegundos = 15;
        private bool _processando;
        private readonly object _lock = new object();
        private int _cicloAtual = 0;
        private readonly string _logDir;
        private List<EmpresaConfig> _empresas = new List<EmpresaConfig>();

        // Teto de notas por empresa em cada ciclo. Evita que uma fila grande pendure o ciclo.
        private const int MaxNotasPorCicloEmpresa = 100;

        public ConcentradorNFCeWindowsService()
        {
            ServiceName = "DiamanteConcentradorNFCeService";
            _logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            if (!Directory.Exists(_logDir)) Directory.CreateDirectory(_logDir);
        }

        /// <summary>Marca de heartbeat para nao recriar a tabela a cada ciclo.</summary>
        private readonly System.Collections.Generic.HashSet<int> _heartbeatTabelaOk = new System.Collections.Generic.HashSet<int>();

        /// <summary>Lista de empresas que o servico CONSIDEROU no ultimo ciclo (inclui empresas descobertas do banco padrao). Usada para limpar os heartbeats no OnStop.</summary>
        private System.Collections.Generic.List<EmpresaConfig> _ultimasEmpresas = new System.Collections.Generic.List<EmpresaConfig>();

        // Quando true, busca TODAS as empresas ativas da tabela empresa do banco padrao
        private bool _todasDoBancoPadrao = false;

        // Modo de certificado padrao: repositorio do Windows
        private string _certificadoModoPadrao = "repositorio";

        public void IniciarDebug() => OnStart(null);
        public void PararDebug() => OnStop();

        protected override void OnStart(string[] args)
        {
            Log("========== Servico Concentrador NFC-e iniciando ==========");

            // This is called on every start so the failure actions survive a reinstall. It runs
            // sc.exe, which needs permission to change the service configuration. If that fails,
            // only a warning is logged.
            GarantirAcoesDeRecuperacao();

            // Como LocalSystem, o CurrentDirectory e o diretorio do SO, nao o do servico.
            // Sem isso, paths relativos (ACBrLib.ini, Cert\\, arquivos_temporarios\\, Log_TxtNFe) resolvem errado ou falham.
            try
            {
                // The working directory must be set before the configuration and ACBrLib are
                // loaded, since they use relative paths.
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                Log("Pasta corrente ajustada para: " + Environment.CurrentDirectory);
            }
            catch (Exception ex)
            {
                Log("AVISO: nao foi possivel ajustar a pasta corrente: " + ex.Message);
            }

            // Forca pt-BR na thread do servico e como cultura padrao das novas threads.
            try
            {
                CultureInfo culturaAplicacao = new CultureInfo("pt-BR");
                Thread.CurrentThread.CurrentCulture = culturaAplicacao;
                CultureInfo.DefaultThreadCurrentCulture = culturaAplicacao;
            }
            catch (Exception ex)
            {
                Log("AVISO: nao foi possivel forcar a cultura pt-BR: " + ex.Message);
            }

            // Pasta de logs do ACBr (caminho relativo "log_dia\\" no ACBrLib.ini)
            try
            {
                string logACBrDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log_dia");
                if (!Directory.Exists(logACBrDir)) Directory.CreateDirectory(logACBrDir);
            }
            catch (Exception ex)
            {
                Log("AVISO: nao foi possivel criar a pasta log_dia: " + ex.Message);
            }

            // Coloca o retaguarda em modo servico antes de qualquer carregamento de config
            ConfigRetaguarda.ModoServico = true;

            try
            {
                CarregarConfiguracao();
            }
            catch (Exception ex)
            {
                Log("ERRO FATAL ao carregar configuracao: " + ex.Message);
                Stop();
                return;
            }

            // In TodasDoBancoPadrao mode the explicit list can be empty, because companies are
            // discovered on every cycle.
            if (_empresas.Count == 0 && !_todasDoBancoPadrao)
            {
                Log("Nenhuma empresa configurada no config.xml. Servico parado.");
                Stop();
                return;
            }

            if (_todasDoBancoPadrao)
            {
                Log("Modo: TODAS as empresas ativas do banco padrao (detectadas a cada ciclo via tabela empresa).");
                if (_empresas.Count > 0)
                    Log("Empresas explicitas adicionais (outros bancos): " + _empresas.Count);
            }
            else
            {
                Log("Empresas configuradas: " + _empresas.Count);
                foreach (var emp in _empresas)
                    Log("  - Empresa ID: " + emp.EmpresaId + (string.IsNullOrEmpty(emp.ConnectionString) ? " (banco padrao)" : " (banco proprio)"));
            }

            Log("Intervalo entre ciclos: " + _intervaloSegundos + " segundos");

            // The first cycle always runs 15 seconds after start, whatever intervalo_segundos
            // says.
            _timer = new Timer(new TimerCallback(OnTimerTick),
                null,
                TimeSpan.FromSeconds(15),
                TimeSpan.FromSeconds(_intervaloSegundos));
            Log("Servico iniciado com sucesso.");
        }

        protected override void OnStop()
        {
            Log("Servico Concentrador NFC-e parando...");
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
            LimparHeartbeats();
            Log("========== Servico Concentrador NFC-e parado ==========");
        }

        // === CONFIGURACAO (config.xml) =======================================

        private void CarregarConfiguracao()
        {
            string caminho = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
            if (!File.Exists(caminho))
            {
                CriarConfigPadrao(caminho);
                // The default file is written and then the load is still treated as failed. This
                // forces the service to stop until the file has been edited.
                throw new Exception("config.xml nao encontrado. Um arquivo padrao foi criado. Configure e reinicie o servico.");
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(caminho);

            XmlNode intervaloNode = doc.SelectSingleNode("Config/intervalo_segundos");
            // Values below 5, non-numeric values, or a missing node keep the default of 15
            // seconds.
            if (intervaloNode != null && int.TryParse(intervaloNode.InnerText, out int iv) && iv >= 5)
                _intervaloSegundos = iv;

            XmlNode todasNode = doc.SelectSingleNode("Config/Empresas/TodasDoBancoPadrao");
            if (todasNode != null)
            {
                // Only "true" or "false" are accepted, in any letter case. Any other text leaves
                // the mode off.
                if (bool.TryParse((todasNode.InnerText ?? "").Trim(), out bool todas))
                    _todasDoBancoPadrao = todas;
            }

            XmlNode certModoNode = doc.SelectSingleNode("Config/certificado_modo");
            if (certModoNode != null && !string.IsNullOrWhiteSpace(certModoNode.InnerText))
                _certificadoModoPadrao = certModoNode.InnerText.Trim();

            XmlNodeList empresasNodes = doc.SelectNodes("Config/Empresas/Empresa");
            // Legacy format: a single Config/empresa_id using the default database.
            // Convert.ToInt32 throws on text that is not a number, and the service then stops in
            // OnStart.
            if (empresasNodes == null || empresasNodes.Count == 0)
            {
                XmlNode empresaIdNode = doc.SelectSingleNode("Config/empresa_id");
                if (empresaIdNode != null)
                    _empresas.Add(new EmpresaConfig
                    {
                        EmpresaId = Convert.ToInt32(empresaIdNode.InnerText),
                        ConnectionString = null
                    });
                return;
            }

            foreach (XmlNode node in empresasNodes)
            {
                XmlNode idNode = node.SelectSingleNode("empresa_id");
                XmlNode connNode = node.SelectSingleNode("connection_string");
                // An Empresa element without empresa_id is silently ignored. Ids that appear more
                // than once are processed more than once per cycle.
                if (idNode != null)
                    _empresas.Add(new EmpresaConfig
                    {
                        EmpresaId = Convert.ToInt32(idNode.InnerText),
                        ConnectionString = connNode != null && !string.IsNullOrWhiteSpace(connNode.InnerText)
                            ? connNode.InnerText
                            : null,
                        CertificadoModo = LerNo(node, "certificado_modo"),
                        CertArquivoPfx = LerNo(node, "cert_arquivo_pfx"),
                        CertSenha = LerNo(node, "cert_senha"),
                        CertCript = LerNo(node, "cert_cript"),
                        CertHttpLib = LerNo(node, "cert_httplib")
                    });
            }
        }

        private static string LerNo(XmlNode parent, string nome)
        {
            XmlNode no = parent.SelectSingleNode(nome);
            return no != null && !string.IsNullOrWhiteSpace(no.InnerText) ? no.InnerText.Trim() : null;
        }

        // === CICLO DE TRANSMISSAO ============================================

        private void OnTimerTick(object state)
        {
            // This first read is done without the lock and only skips an overlapping tick cheaply.
            // The check inside the lock is what decides, because a cycle longer than the interval
            // makes System.Threading.Timer fire again on another thread.
            if (_processando) return;
            lock (_lock)
            {
                if (_processando) return;
                _processando = true;
            }

            // Only the thread that set _processando reaches this point, so the counter is never
            // incremented by two ticks at once.
            _cicloAtual++;

            // Garante a cultura pt-BR nesta execucao da thread, antes de qualquer coisa do ciclo tocar o ACBr.
            try
            {
                // Timer callbacks run on thread-pool threads, and those threads may have been
                // created before DefaultThreadCurrentCulture was set. So the culture is set again
                // on every cycle, and any failure here is ignored.
                CultureInfo culturaCiclo = new CultureInfo("pt-BR");
                Thread.CurrentThread.CurrentCulture = culturaCiclo;
                Thread.CurrentThread.CurrentUICulture = culturaCiclo;
            }
            catch
            {
            }

            try
            {
                Log("--- Ciclo #" + _cicloAtual + " iniciado  ---");

                List<EmpresaConfig> empresasParaIterar = ObterEmpresasDoCiclo();
                // OnStop clears the heartbeats of this list. It therefore holds every company this
                // cycle considered, including the ones discovered in the default database, and not
                // only the ones in _empresas.
                _ultimasEmpresas = empresasParaIterar;
                if (empresasParaIterar.Count == 0)
                    Log("Nenhuma empresa ativa para processar neste ciclo.");

                foreach (EmpresaConfig empresa in empresasParaIterar)
                {
                    try
                    {
                        ProcessarEmpresa(empresa);
                    }
                    catch (Exception ex)
                    {
                        Log("ERRO empresa " + empresa.EmpresaId + ": " + ex.Message);
                    }
                }

                Log("--- Ciclo #" + _cicloAtual + " finalizado. Proximo em " + _intervaloSegundos + "s ---");
            }
            catch (Exception ex)
            {
                Log("ERRO no ciclo #" + _cicloAtual + ": " + ex.Message);
            }
            finally
            {
                // The flag is cleared in finally so that an exception in the cycle does not block
                // every cycle after it.
                _processando = false;
            }
        }

        /// <summary>Monta a lista de empresas do ciclo: explicitas do config.xml + (se TodasDoBancoPadrao=true) descobertas na tabela empresa via banco padrao.</summary>
        private List<EmpresaConfig> ObterEmpresasDoCiclo()
        {
            List<EmpresaConfig> resultado = new List<EmpresaConfig>(_empresas);

            if (_todasDoBancoPadrao)
            {
                // Empresas explicitas no config.xml usando banco padrao (sem ConnectionString) ja foram registradas
                HashSet<int> idsJaRegistrados = new HashSet<int>();
                // When the same id is listed explicitly with no connection string, the explicit
                // entry is kept so that its certificate settings still apply. A company listed
                // with its own database is not deduplicated.
                foreach (EmpresaConfig e in _empresas)
                    if (string.IsNullOrEmpty(e.ConnectionString))
                        idsJaRegistrados.Add(e.EmpresaId);

                foreach (int empresaId in BuscarEmpresasAtivasBancoPadrao())
                {
                    if (!idsJaRegistrados.Contains(empresaId))
                        resultado.Add(new EmpresaConfig { EmpresaId = empresaId, ConnectionString = null });
                }
            }

            return resultado;
        }

        /// <summary>Lista todas as empresas ativas (nao inativas) da tabela empresa do banco padrao.</summary>
        private List<int> BuscarEmpresasAtivasBancoPadrao()
        {
            List<int> ids = new List<int>();
            try
            {
                // ConexaoSql is configured through static members. This query would otherwise run
                // against the database of the last company processed.
                ConexaoSql.ConnectionStringOverride = null;
                ConexaoSql.SetarConexao = "1";
                using (SqlConnection conn = new ConexaoSql().Open())
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "SELECT empresa_id FROM empresa (NOLOCK) WHERE ISNULL(inativa,'N') <> 'S' ORDER BY empresa_id";
                    using (SqlDataReader dr = cmd.ExecuteReader())
                        while (dr.Read())
                            ids.Add(Convert.ToInt32(dr["empresa_id"]));
                }
            }
            catch (Exception ex)
            {
                Log("ERRO ao buscar empresas ativas do banco padrao: " + ex.Message);
            }
            return ids;
        }

        private void ProcessarEmpresa(EmpresaConfig empresa)
        {
            // ConexaoSql, UteisEmpresa and ConfiguracaoSistema are static state shared by the
            // whole process. Companies are therefore processed one at a time, and each company
            // sets all of this state before any database access.
            if (!string.IsNullOrEmpty(empresa.ConnectionString))
                ConexaoSql.ConnectionStringOverride = empresa.ConnectionString;
            else
            {
                ConexaoSql.ConnectionStringOverride = null;
                ConexaoSql.SetarConexao = "1";
            }

            UteisEmpresa.IdEmpresa = empresa.EmpresaId;
            UteisPreVendaOrcamento.Tipo = "NFCe";

            // The heartbeat is written before the loading checks. Because of this, a company whose
            // configuration fails is still recorded as served by the service.
            GravarHeartbeat(empresa.EmpresaId);

            try
            {
                // Limpa a config de certificado deixada pela empresa da execucao anterior.
                ConfiguracaoSistema.acbr_numero_certificado = "";
                ConfiguracaoSistema.acbr_caminho_certificado = "";
                ConfiguracaoSistema.acbr_senha_certificado = "";
                ConfiguracaoSistema.acbr_dadospfx_certificado = "";

                try
                {
                    // Carrega ConfigFrenteCaixa/ConfiguracaoSistema pro banco correto
                    UteisForms.ConfiguracoesSistema();
                }
                catch (Exception ex)
                {
                    Log("[Empresa " + empresa.EmpresaId + "] ERRO ao carregar ConfiguracaoSistema: " + ex.Message);
                    return;
                }

                // An empty emission type falls back to "1".
                ConfigFrenteCaixa.TpEmis = string.IsNullOrWhiteSpace(ConfiguracaoSistema.TipoEmissaoNFe)
                    ? "1"
                    : ConfiguracaoSistema.TipoEmissaoNFe;

                // Carrega dados da empresa
                try
                {
                    using (SqlConnection conn = new ConexaoSql().Open())
                        new UteisEmpresa(conn).LocalizarDados(empresa.EmpresaId);
                }
                catch (Exception ex)
                {
                    Log("[Empresa " + empresa.EmpresaId + "] ERRO ao carregar UteisEmpresa: " + ex.Message);
                    return;
                }

                string tag = "[" + UteisEmpresa.RazaoSocial + "]";

                // Aplica o override de certificado por ARQUIVO (PFX) SE o config.xml pedir. Roda POR EMPRESA,
                // DEPOIS da carga da config do ERP para prevalecer.
                AplicarOverrideCertificado(empresa, tag);

                // Trava de seguranca: nada configurado de certificado (nem por serie nem por arquivo)?
                if (string.IsNullOrWhiteSpace(ConfiguracaoSistema.acbr_numero_certificado)
                    && string.IsNullOrWhiteSpace(ConfiguracaoSistema.acbr_caminho_certificado))
                {
                    Log(tag + " ERRO: certificado nao configurado (nem serie nem arquivo .pfx) para a empresa " + empresa.EmpresaId + ". Empresa ignorada.");
                    return;
                }

                // Configura ACBr (uma vez por empresa por ciclo)
                try
                {
                    UteisNFeAcbr nfe = new UteisNFeAcbr();
                    nfe.CarregaConfig();
                }
                catch (Exception ex)
                {
                    Log(tag + " ERRO ao configurar ACBrLib: " + ex.Message);
                    return;
                }

                // Transmite as notas pendentes (status_sefaz 1)
                int transmitidas = EnviarNotas(tag, status_sefaz: 1);

                if (transmitidas > 0)
                    Log(tag + " CNPJ " + UteisEmpresa.Cnpj + " - " + transmitidas + " nota(s) processada(s).");
            }
            finally
            {
                // The override is cleared even on the early returns, so nothing outside the loop
                // keeps using this company's database.
                ConexaoSql.ConnectionStringOverride = null;
            }
        }

        /// <summary>
        /// Transmite as notas no status dado, em lotes de ate 10, ate o teto de notas por ciclo.
        /// </summary>
        private int EnviarNotas(string tag, int status_sefaz)
        {
            int Nota = 0;
            int transmitidas = 0;
            HashSet<int> idsTentados = new HashSet<int>();

            string sqlConsulta = "SELECT TOP 10 NS.nf_saida_id , NS.pessoa_id, NS.cpfcnpj, NS.nome_pessoa,  NSx.xml_envio, NS.xml_enviado_sefaz, NS.chavenfe           " +
                                 "FROM  nf_saida (NOLOCK) NS  INNER JOIN nf_saida_xml (NOLOCK) NSX ON(NS.nf_saida_id=NSX.nf_saida_id)     " +
                                 "WHERE NS.modelo = '65'  AND NS.status_sefaz = " + status_sefaz +
                                 "  and cast(NS.serie as int) < 300   and NS.empresa_id=" + UteisEmpresa.IdEmpresa;

            // The cap is checked only between batches. If transmitidas is 95 and the next batch is
            // full, that batch still runs to 10 notes, and the total reaches 105.
            while (transmitidas < MaxNotasPorCicloEmpresa)
            {
                int lote = 0;
                try
                {
                    using (SqlConnection conn = new ConexaoSql().Open())
                    {
                        foreach (NfSaida nfSaida in new NfSaidaDAO(conn).NotasEmDigitacao(sqlConsulta, null))
                        {
                            lote++;

                            // Defesa contra loop: se a mesma nota voltar no lote, o status nao foi atualizado.
                            // Sem este corte o while repetiria o mesmo lote para sempre.
                            if (!idsTentados.Add(nfSaida.nf_saida_id))
                            {
                                Log(tag + " AVISO: nota " + nfSaida.nf_saida_id + " voltou no lote sem mudar de status. Fila interrompida neste ciclo.");
                                return transmitidas;
                            }

                            transmitidas++;
                            Nota = nfSaida.nf_saida_id;
                            ConfigRetaguarda.UltimocStat = "";
                            TransmissaoACBr transmissao = new TransmissaoACBr();
                            transmissao.TransmitirACBr(
                                UteisEmpresa.NFEAMBIENTE,
                                Nota, nfSaida.pessoa_id, nfSaida.nome_pessoa, "", nfSaida.cpfcnpj, "C", "CONCENTRADOR",
                                nfSaida.xml_envio, nfSaida.xml_enviado_sefaz, nfSaida.chavenfe);
                            Log(tag + " Nota " + Nota + " transmitida. cStat=" + ConfigRetaguarda.UltimocStat);
                            // UltimocStat was cleared before the transmission, so a "301" here
                            // belongs to this note and not to an earlier one. A cStat of 301 stops
                            // only this company: the remaining notes wait for the next cycle.
                            if (ConfigRetaguarda.UltimocStat == "301")
                            {
                                Log(tag + " ERRO: NOTA DENEGADA (cStat 301) na nota " + Nota + ". Empresa interrompida neste ciclo.");
                                return transmitidas;
                            }
                            Nota = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log(tag + " ERRO ao transmitir a nota " + Nota + ": " + ex.Message);
                    // Diagnostico: stack completa
                    Log(tag + " STACK nota " + Nota + ": " + ex);
                    // Com o ACBr em estado inconsistente a nota NAO e gravada como erro: o processo encerra
                    // e as acoes de recuperacao (sc failure) reiniciam o servico, recarregando a biblioteca nativa.
                    if (AcbrEmEstadoInconsistente(ex))
                    {
                        Log(tag + " ACBr em estado inconsistente (erro nativo sem mensagem) na nota " + Nota + ". A nota NAO foi marcada como erro; reiniciando o servico para recarregar a biblioteca nativa.");
                        // Exit(1) ends the process without letting the finally blocks or OnStop
                        // run: the timer is not disposed and the heartbeats stay in the database.
                        // The failureflag=1 setting is what makes the Service Control Manager
                        // treat this exit as a failure and restart the service.
                        Environment.Exit(1);
                    }
                    // This point is reached only when the failure is a business error on a note.
                    // Status 2 takes the note out of the status 1 queue, so the next cycle does
                    // not pick it up again. When Nota is 0, the failure did not happen while a
                    // note was being transmitted and AtualizarNfeErro returns without writing anything.
                    try { AtualizarNfeErro(Nota, 2, ex.Message); }
                    catch (Exception ex2) { Log(tag + " ERRO ao gravar o erro da nota " + Nota + ": " + ex2.Message); }
                    return transmitidas;
                }
                // A batch with fewer than 10 rows means the queue is empty, so the loop ends here.
                // A full batch of 10 queries again, up to MaxNotasPorCicloEmpresa. With the cap at
                // 100, that is at most 10 full batches per company per cycle.
                if (lote < 10) break;
            }

            return transmitidas;
        }

        /// <summary>
        /// Detecta falha de INFRAESTRUTURA do ACBr (nao de negocio da nota): erro nativo sem mensagem
        /// ou rastro de FinalizeLib/ACBrLibHandle na stack.
        /// </summary>
        private bool AcbrEmEstadoInconsistente(Exception ex)
        {
            if (ex == null) return false;
            // ApplicationException with an empty message and a stack trace that mentions
            // FinalizeLib or ACBrLibHandle are both treated as native library failures. Any other
            // exception counts as a business error on the note.
            bool erroNativoSemMensagem = ex is ApplicationException && string.IsNullOrWhiteSpace(ex.Message);
            string stack = ex.ToString() ?? "";
            bool rastroNativo = stack.Contains("FinalizeLib") || stack.Contains("ACBrLibHandle");
            return erroNativoSemMensagem || rastroNativo;
        }

        /// <summary>
        /// Grava o erro da nota na nf_saida com o status e a observacao informados.
        /// </summary>
        private void AtualizarNfeErro(int IdNotaFiscal, int StatusSefaz, string observacao)
        {
            if (IdNotaFiscal <= 0) return;

            using (SqlConnection conn = new ConexaoSql().Open())
                new NfSaidaDAO(conn).AtualizarNfeErro(IdNotaFiscal, StatusSefaz, observacao, null);
        }

        // === HELPERS =========================================================

        private void CriarConfigPadrao(string caminho)
        {
            using (XmlTextWriter writer = new XmlTextWriter(caminho, System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("Config");
                writer.WriteElementString("tipo_conexao", "1");
                writer.WriteElementString("intervalo_segundos", "15");
                writer.WriteElementString("certificado_modo", "repositorio");
                writer.WriteStartElement("Empresas");
                writer.WriteElementString("TodasDoBancoPadrao", "false");
                writer.WriteStartElement("Empresa");
                writer.WriteElementString("empresa_id", "1");
                writer.WriteElementString("connection_string", "");
                writer.WriteComment(" Para usar .pfx: certificado_modo=arquivo + cert_arquivo_pfx/cert_senha. cert_cript=cryOpenSSL e cert_httplib=httpOpenSSL leem o .pfx direto, sem repositorio. ");
                writer.WriteElementString("certificado_modo", "");
                writer.WriteElementString("cert_arquivo_pfx", "");
                writer.WriteElementString("cert_senha", "");
                writer.WriteElementString("cert_cript", "");
                writer.WriteElementString("cert_httplib", "");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();
            }
        }

        /// <summary>
        /// Modo "arquivo": sobrescreve o certificado da empresa, POR EMPRESA, para usar o .pfx direto,
        /// sem repositorio do Windows.
        /// </summary>
        private void AplicarOverrideCertificado(EmpresaConfig empresa, string tag)
        {
            // The company's certificado_modo takes precedence over the global one. Only "arquivo",
            // in any letter case, changes anything here.
            string modo = string.IsNullOrWhiteSpace(empresa.CertificadoModo) ? _certificadoModoPadrao : empresa.CertificadoModo;
            if (!string.Equals(modo, "arquivo", StringComparison.OrdinalIgnoreCase))
                return; // modo repositorio: usa o que a config do ERP ja configurou

            if (string.IsNullOrWhiteSpace(empresa.CertArquivoPfx))
            {
                Log(tag + " AVISO: certificado_modo=arquivo mas cert_arquivo_pfx vazio -> usando o certificado do ERP (repositorio).");
                return;
            }

            // Forca o modo arquivo SOBRESCREVENDO o que o ERP carregou (vale para a empresa do banco proprio tambem).
            if (string.IsNullOrWhiteSpace(ConfiguracaoSistema.acbr_numero_certificado))
                ConfiguracaoSistema.acbr_numero_certificado = "ARQUIVO_PFX"; // evita numero de certificado vazio

            // Caminho e senha do .pfx desta empresa; os dados pfx sao zerados pra nao sobrepor o arquivo.
            ConfiguracaoSistema.acbr_caminho_certificado = empresa.CertArquivoPfx;
            ConfiguracaoSistema.acbr_senha_certificado = empresa.CertSenha ?? "";
            ConfiguracaoSistema.acbr_dadospfx_certificado = "";

            // CryptLib/HttpLib: se o valor nao estiver preenchido, mantemos o do ERP.
            if (!string.IsNullOrWhiteSpace(empresa.CertCript))
                ConfiguracaoSistema.acbr_cript = empresa.CertCript;
            if (!string.IsNullOrWhiteSpace(empresa.CertHttpLib))
                ConfiguracaoSistema.acbr_httplib = empresa.CertHttpLib;

            Log(tag + " Certificado por ARQUIVO (override local do servico): " + empresa.CertArquivoPfx
                + (string.IsNullOrWhiteSpace(empresa.CertCript) ? "" : " | CryptLib=" + empresa.CertCript)
                + (string.IsNullOrWhiteSpace(empresa.CertHttpLib) ? "" : " | HttpLib=" + empresa.CertHttpLib));
        }

        /// <summary>Grava o heartbeat do servico na tabela servico_heartbeat no banco da empresa do ciclo atual.</summary>
        private void GravarHeartbeat(int empresaId)
        {
            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    // The table is created only once per company id for the life of the process.
                    // If the creation fails, Add is not reached and creation is tried again on the
                    // next cycle.
                    if (!_heartbeatTabelaOk.Contains(empresaId))
                    {
                        ServicoHeartbeatDAO.CriarTabelaSeNaoExistir(conn);
                        _heartbeatTabelaOk.Add(empresaId);
                    }
                    ServicoHeartbeatDAO.RegistrarHeartbeat(conn, "CONCENTRADOR_NFCE", empresaId, _intervaloSegundos, Environment.MachineName);
                }
            }
            catch (Exception ex)
            {
                Log("[Empresa " + empresaId + "] AVISO: falha ao gravar heartbeat: " + ex.Message);
            }
        }

        /// <summary>
        /// Remove os heartbeats do servico em TODAS as empresas do ultimo ciclo no OnStop,
        /// para o servico nao aparecer como ativo depois de parado.
        /// </summary>
        private void LimparHeartbeats()
        {
            // If the service stops in the middle of a cycle, this can run at the same time as the
            // timer thread, and both change the static ConexaoSql state.
            foreach (EmpresaConfig empresa in _ultimasEmpresas)
            {
                try
                {
                    if (!string.IsNullOrEmpty(empresa.ConnectionString))
                        ConexaoSql.ConnectionStringOverride = empresa.ConnectionString;
                    else
                    {
                        ConexaoSql.ConnectionStringOverride = null;
                        ConexaoSql.SetarConexao = "1";
                    }
                    using (SqlConnection conn = new ConexaoSql().Open())
                        ServicoHeartbeatDAO.RemoverHeartbeat(conn, "CONCENTRADOR_NFCE", empresa.EmpresaId);
                }
                catch (Exception ex)
                {
                    Log("[Empresa " + empresa.EmpresaId + "] AVISO: falha ao limpar heartbeat: " + ex.Message);
                }
            }
            // After the loop, no company's connection is left as the override.
            ConexaoSql.ConnectionStringOverride = null;
        }

        /// <summary>
        /// Garante a configuracao de recuperacao da Central de Servicos do Windows: reinicia o servico
        /// 5s apos a 1a falha, 5s apos a 2a e 60s apos a 3a, zerando o contador a cada dia, e aplica as
        /// acoes tambem quando o processo encerra com erro (failureflag=1).
        /// </summary>
        private void GarantirAcoesDeRecuperacao()
        {
            try
            {
                // reset=86400 clears the failure counter after one day without failures. The
                // delays are in milliseconds.
                ExecutarSc("failure \"" + ServiceName + "\" reset= 86400 actions= restart/5000/restart/5000/restart/60000");
                // Without failureflag, an exit with code 1 after the service reported Running
                // would not trigger the restart actions.
                ExecutarSc("failureflag \"" + ServiceName + "\" 1");
                Log("Acoes de recuperacao garantidas (sc failure): restart 5s / 5s / 60s.");
            }
            catch (Exception ex)
            {
                Log("AVISO: nao foi possivel configurar as acoes de recuperacao: " + ex.Message);
            }
        }

        private void ExecutarSc(string argumentos)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = "sc.exe";
            psi.Arguments = argumentos;
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            using (Process p = Process.Start(psi))
            {
                // Waits up to 10 seconds and then moves on whether or not sc.exe has finished. The
                // exit code is not checked.
                if (p != null) p.WaitForExit(10000);
            }
        }

        private void Log(string mensagem)
        {
            // A failure to write the file is ignored on purpose: logging must never bring down the
            // service or a cycle.
            string linha = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | " + mensagem;
            if (OnLog != null) OnLog(linha);
            try
            {
                string arquivo = Path.Combine(_logDir, "log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
                File.AppendAllText(arquivo, linha + Environment.NewLine);
            }
            catch { }
        }
    }

    class EmpresaConfig
    {
        public int EmpresaId { get; set; }
        public string ConnectionString { get; set; }
        public string CertificadoModo { get; set; }
        public string CertArquivoPfx { get; set; }
        public string CertSenha { get; set; }
        public string CertCript { get; set; }
        public string CertHttpLib { get; set; }
    }

    /// <summary>
    /// Instalador embutido no proprio EXE. _processInstaller.Account = LocalSystem faz o servico rodar como SYSTEM.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private ServiceProcessInstaller _processInstaller;
        private ServiceInstaller _serviceInstaller;

        public ProjectInstaller()
        {
            _processInstaller = new ServiceProcessInstaller();
            _processInstaller.Account = ServiceAccount.LocalSystem;

            _serviceInstaller = new ServiceInstaller();
            _serviceInstaller.ServiceName = "DiamanteConcentradorNFCeService";
            _serviceInstaller.DisplayName = "Diamante Concentrador NFC-e - Transmissao de Notas";
            _serviceInstaller.Description = "Serviço de transmissão automática de NFC-e para a SEFAZ, multi-empresa, do sistema Diamante Retaguarda.";
            _serviceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.Add(_processInstaller);
            Installers.Add(_serviceInstaller);
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            // Registra em crash_*.txt qualquer excecao nao tratada e o encerramento do processo.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => LogCrash("UnhandledException", e.ExceptionObject as Exception);
            // ProcessExit also fires on a normal shutdown. A crash file entry with no exception
            // therefore does not always mean a failure.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => LogCrash("ProcessExit", null);

            // Running in an interactive session or with --console starts the service in a console
            // window.
            if (Environment.UserInteractive || args.Contains("--console"))
                RunAsConsole();
            else
                ServiceBase.Run(new ServiceBase[] { new ConcentradorNFCeWindowsService() });
        }

        /// <summary>Grava no log de crash a exception nao tratada ou o encerramento do processo.</summary>
        static void LogCrash(string origem, Exception ex)
        {
            try
            {
                string logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                if (!Directory.Exists(logDir)) Directory.CreateDirectory(logDir);
                string arquivo = Path.Combine(logDir, "crash_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
                string msg = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | [" + origem + "] " + (ex != null ? ex.ToString() : "(processo encerrando)") + Environment.NewLine;
                File.AppendAllText(arquivo, msg);
            }
            catch { }
        }

        static void RunAsConsole()
        {
            Console.Title = "Diamante Concentrador NFC-e - Servico (Modo Debug)";
            Console.WriteLine("==============================================");
            Console.WriteLine("  Diamante Concentrador NFC-e - Servico (Modo Debug/Console)");
            Console.WriteLine("==============================================");
            Console.WriteLine("  Pressione Ctrl+C para encerrar.");
            Console.WriteLine();

            ConcentradorNFCeWindowsService service = new ConcentradorNFCeWindowsService();
            service.OnLog += msg =>
            {
                if (msg.Contains("ERRO"))
                    EscreverColorido(msg, ConsoleColor.Red);
                else if (msg.Contains("AVISO"))
                    EscreverColorido(msg, ConsoleColor.Yellow);
                else if (msg.Contains("transmitida") || msg.Contains("sucesso"))
                    EscreverColorido(msg, ConsoleColor.Green);
                else if (msg.Contains("--- Ciclo"))
                    EscreverColorido(msg, ConsoleColor.Cyan);
                else
                    Console.WriteLine(msg);
            };

            ManualResetEvent quitEvent = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                // Cancel keeps Ctrl+C from killing the process, so PararDebug gets to run and
                // clear the heartbeats.
                e.Cancel = true;
                quitEvent.Set();
            };

            service.IniciarDebug();
            quitEvent.WaitOne();
            service.PararDebug();
            Console.WriteLine("Servico encerrado.");
        }

        static void EscreverColorido(string msg, ConsoleColor cor)
        {
            ConsoleColor corAnterior = Console.ForegroundColor;
            Console.ForegroundColor = cor;
            Console.WriteLine(msg);
            Console.ForegroundColor = corAnterior;
        }
    }
}
