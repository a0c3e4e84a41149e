/*
 * Runs the agent's lifecycle. OnStart loads config.xml, builds the AI provider, the Evolution
 * client and the message processor, and creates the log tables in each company's database. It then
 * publishes the shared objects to ServicoContexto and starts either the cloud connector or the
 * local queue together with the OWIN webhook. OnStop tears down whatever was started. Log sends
 * timestamped lines to OnLog subscribers and to a daily file. IniciarDebug and PararDebug let
 * console mode run the same start and stop path.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.ServiceProcess;
using AGENTEWHATSAPP.Models;
using AGENTEWHATSAPP.Providers;
using AGENTEWHATSAPP.Services;
using DAO;
using DB;
using Microsoft.Owin.Hosting;

namespace AGENTEWHATSAPP.Service
{
    /// <summary>
    /// Serviço Windows do agente: carrega o config.xml, inicia a IA e o cliente da Evolution,
    /// e sobe o webhook HTTP (modo local) ou o conector com a VPS (modo nuvem).
    /// </summary>
    public class WhatsAppWindowsService : ServiceBase
    {
        /// <summary>
        /// The folder is created in the constructor, so Log can write even during a failed OnStart.
        /// </summary>
        private readonly string _logDir;
        private WhatsAppConfig _config;
        private IIAProvider _provider;
        private EvolutionApiClient _evolution;
        private ProcessadorMensagemService _processador;
        private FilaMensagens _fila;
        private IDisposable _webApp;
        private ConectorNuvemService _conector;

        public event Action<string> OnLog;

        public WhatsAppWindowsService()
        {
            ServiceName = "DiamanteWhatsAppService";
            _logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            if (!Directory.Exists(_logDir)) Directory.CreateDirectory(_logDir);
        }

        public void IniciarDebug()
        {
            // OnStart ignores its arguments, so null is enough for console mode.
            OnStart(null);
        }

        public void PararDebug()
        {
            OnStop();
        }

        protected override void OnStart(string[] args)
        {
            Log("========== Serviço Diamante Agente WhatsApp iniciando ==========");

            try
            {
                CarregarConfiguracao();
            }
            catch (Exception ex)
            {
                Log("ERRO FATAL ao carregar configuração: " + ex.Message);
                // Stop is called and OnStart returns, so nothing below runs with a null _config.
                Stop();
                return;
            }

            if (_config.Empresas.Count == 0)
            {
                Log("Nenhuma empresa configurada no config.xml. Serviço parado.");
                Stop();
                return;
            }

            try
            {
                // A failure here is not fatal. _provider stays null and is passed that way to
                // ProcessadorMensagemService, and the log says the AI will be read per company
                // from ia_configuracao.
                _provider = IAProviderFactory.Criar(_config);
                Log("IA fallback (config.xml): " + _provider.Nome + " | Modelo: " + _provider.Modelo +
                    (string.IsNullOrWhiteSpace(_config.IABaseUrl) ? "" : " | Base URL: " + _config.IABaseUrl));
            }
            catch (Exception ex)
            {
                _provider = null;
                Log("IA do config.xml ausente/incompleta (" + ex.Message + "). A IA será lida da tabela ia_configuracao por empresa.");
            }

            _evolution = new EvolutionApiClient(_config.EvolutionBaseUrl, _config.EvolutionApiKey, _config.EvolutionVersao);
            _processador = new ProcessadorMensagemService(_config, _provider, _evolution, Log);

            Log("Empresas configuradas: " + _config.Empresas.Count);
            foreach (var emp in _config.Empresas)
            {
                Log("  - Empresa " + emp.EmpresaId + " | instância Evolution: '" + emp.EvolutionInstancia +
                    "' | números autorizados: " + emp.NumerosAutorizados.Count +
                    (string.IsNullOrEmpty(emp.ConnectionString) ? " (banco padrão)" : " (banco próprio)"));
            }

            // Runs before any endpoint or connector starts, so the log tables are checked before
            // the first message is handled.
            GarantirTabelaLog();

            // Set before the connector or webhook starts. The controllers answer 503 while Config,
            // Processador or Fila is null.
            ServicoContexto.Config = _config;
            ServicoContexto.Processador = _processador;
            ServicoContexto.Log = Log;

            // In cloud mode no HTTP listener is opened. Only the outbound connector runs and
            // ServicoContexto.Fila stays null.
            if (_config.EhNuvem)
            {
                if (string.IsNullOrWhiteSpace(_config.NuvemUrl) || string.IsNullOrWhiteSpace(_config.NuvemClienteId))
                {
                    Log("ERRO FATAL: modo=nuvem exige Config/Nuvem/vps_url e cliente_id.");
                    Stop();
                    return;
                }

                _conector = new ConectorNuvemService(_config, _processador, Log);
                _conector.Iniciar();
                Log("Modo NUVEM ativo — conectado à VPS (só consultas, sem persona).");
            }
            else
            {
                _fila = new FilaMensagens(ProcessarMensagem, Log);
                _fila.Iniciar();
                // Published only after the worker has started, so the webhook never queues into a
                // queue that is not running.
                ServicoContexto.Fila = _fila;

                string url = "http://*:" + _config.PortaWebhook + "/";
                try
                {
                    _webApp = WebApp.Start<Startup>(url);
                    Log("Webhook HTTP ouvindo em " + url + "webhook/evolution");
                }
                catch (Exception ex)
                {
                    Log("Aviso: não foi possível ouvir em " + url + " (" + ex.Message + "). Tentando somente localhost...");
                    url = "http://localhost:" + _config.PortaWebhook + "/";
                    try
                    {
                        _webApp = WebApp.Start<Startup>(url);
                        Log("Webhook HTTP ouvindo em " + url + "webhook/evolution (SOMENTE local — para acesso externo rode: netsh http add urlacl url=http://*:" + _config.PortaWebhook + "/ user=Todos)");
                    }
                    catch (Exception ex2)
                    {
                        Log("ERRO FATAL ao subir o servidor HTTP em " + url + ": " + ex2.Message);
                        Log("Verifique a reserva de URL (netsh http add urlacl) e se a porta está livre.");
                        Stop();
                        return;
                    }
                }
            }

            Log("Serviço iniciado com sucesso.");
        }

        protected override void OnStop()
        {
            Log("Serviço Diamante Agente WhatsApp parando...");

            // The HTTP listener is disposed first so no new messages are queued. The queue and the
            // connector are stopped after it.
            if (_webApp != null)
            {
                try { _webApp.Dispose(); }
                catch { }
                _webApp = null;
            }

            if (_fila != null)
            {
                _fila.Parar();
                _fila = null;
            }

            if (_conector != null)
            {
                _conector.Parar();
                _conector = null;
            }

            // Clearing these makes both controllers answer 503 after a stop. Processador and Log
            // are left set.
            ServicoContexto.Config = null;
            ServicoContexto.Fila = null;

            Log("========== Serviço Diamante Agente WhatsApp parado ==========");
        }

        private void CarregarConfiguracao()
        {
            string caminho = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
            if (!File.Exists(caminho))
            {
                // A default file is written, then the exception makes OnStart log a fatal error
                // and stop, so the service never runs on the untouched defaults.
                WhatsAppConfig.CriarConfigPadrao(caminho);
                throw new Exception("config.xml não encontrado. Um arquivo padrão foi criado em " + caminho +
                                    ". Configure (Evolution, IA, empresas e números autorizados) e reinicie o serviço.");
            }
            _config = WhatsAppConfig.CarregarDeXml(caminho);
        }

        private void ProcessarMensagem(MensagemRecebida mensagem)
        {
            // The instance is looked up again when the message is dequeued, because the webhook
            // only queues the instance name.
            var empresa = _config.LocalizarEmpresaPorInstancia(mensagem.Instancia);
            if (empresa == null)
            {
                Log("Mensagem descartada: instância '" + mensagem.Instancia + "' não configurada.");
                return;
            }

            // Áudios/imagens chegam sem texto.
            if (string.IsNullOrWhiteSpace(mensagem.Texto))
            {
                try
                {
                    // Media and empty messages get a fixed text reply. A send failure is logged
                    // and the message is dropped, without reaching the processor.
                    _evolution.EnviarTextoAsync(mensagem.Instancia, mensagem.Telefone,
                        "Por enquanto só consigo responder mensagens de texto. Envie sua pergunta por escrito. 🙂").GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    Log("ERRO ao responder mensagem sem texto: " + ex.Message);
                }
                return;
            }

            _processador.Processar(mensagem, empresa);
        }

        /// <summary>Cria as tabelas de log (mensagens e uso da IA) no banco de cada empresa, se faltarem.</summary>
        private void GarantirTabelaLog()
        {
            foreach (var emp in _config.Empresas)
            {
                try
                {
                    if (!string.IsNullOrEmpty(emp.ConnectionString))
                    {
                        // ConexaoSql is configured through static state. Each company sets its own
                        // connection string, or clears the override and sets SetarConexao, before
                        // opening its connection.
                        ConexaoSql.ConnectionStringOverride = emp.ConnectionString;
                    }
                    else
                    {
                        ConexaoSql.ConnectionStringOverride = null;
                        ConexaoSql.SetarConexao = "1";
                    }

                    using (SqlConnection conn = new ConexaoSql().Open())
                    {
                        WhatsAppMensagemLogDAO.CriarTabelaSeNaoExistir(conn);
                        IALogUsoDAO.CriarTabelaSeNaoExistir(conn);
                    }
                }
                catch (Exception ex)
                {
                    // An error is logged per company and the loop continues, so one unreachable
                    // database does not block the others.
                    Log("[Empresa " + emp.EmpresaId + "] ERRO ao verificar tabela whatsapp_mensagem_log: " + ex.Message);
                }
                finally
                {
                    // Reset in finally so later connections made anywhere in the process do not
                    // inherit the last company's connection string.
                    ConexaoSql.ConnectionStringOverride = null;
                }
            }
        }

        private void Log(string mensagem)
        {
            // Timestamps use local time in the format yyyy-MM-dd HH:mm:ss.
            string linha = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | " + mensagem;

            if (OnLog != null) OnLog(linha);

            try
            {
                // One file per local day, named log_yyyy-MM-dd.txt. Write errors are swallowed so
                // logging can never break the caller, and subscribers have already received the
                // line.
                File.AppendAllText(Path.Combine(_logDir, "log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"), linha + Environment.NewLine);
            }
            catch { }
        }
    }
}
