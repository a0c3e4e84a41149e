/*
 * Runs a timer-driven background job that sends each configured company's product base at most
 * once per day, from a configured hour onward. Settings come from config.xml next to the
 * executable. OnStart loads them, then a System.Threading.Timer fires OnTimerTick, which builds
 * the company list for the cycle and calls ProcessarEmpresa for each company. ProcessarEmpresa
 * points the shared static ConexaoSql and UteisEmpresa state at that company, checks the enable
 * flag and the time gate, loads the products, sends them and stores the send time in the config
 * table. Because that static state is shared, companies run one at a time, and the connection
 * override is reset after each one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using System.Xml;
using System.Threading;
using DB;
using POJOS;
using INTEGRACOES.CTributaria;
using INTEGRACOES.CTributaria.Models;
using UTEIS;

namespace CTributaria.Service
{
    /// <summary>
    /// Serviço Windows de envio automático diário da base para a CTributária.
    /// Lê config.xml e processa as empresas configuradas (ou todas as empresas ativas
    /// do banco padrão), respeitando a preferência ctributaria_habilitar, o horário de
    /// envio e o envio 1x por dia (ctributaria_ultimo_envio).
    /// Para rodar como app de console: CTributaria.Service.exe --console
    /// </summary>
    public class CTributariaEnvioWindowsService : ServiceBase
    {
        // parametros gravados na tabela config (por empresa)
        private const string CHAVE_ULTIMO_ENVIO = "ctributaria_ultimo_envio";
        /// <summary>
        /// The same format is used to write and to parse the stored last-send value and to stamp
        /// log lines, so changing it makes stored values fail to parse, and those companies are
        /// then treated as never sent.
        /// </summary>
        private const string FMT_DATA = "yyyy-MM-dd HH:mm:ss";

        private System.Threading.Timer _timer;
        private readonly object _lock = new object();
        /// <summary>
        /// Set while a cycle runs; a tick that finds it true returns at once, so a slow cycle is
        /// never overlapped by the next timer callback.
        /// </summary>
        private bool _processando;
        /// <summary>
        /// Minutes between timer ticks; it is replaced only by config values of 1 or more.
        /// </summary>
        private int _intervaloMinutos = 30;
        /// <summary>
        /// Time of day from which the daily send may start; it is 03:00 unless config.xml sets
        /// another value.
        /// </summary>
        private TimeSpan _horaEnvio = new TimeSpan(3, 0, 0);
        /// <summary>
        /// Companies listed explicitly in config.xml, filled once at startup and not changed by
        /// later cycles.
        /// </summary>
        private List<EmpresaConfig> _empresas = new List<EmpresaConfig>();
        /// <summary>
        /// Counts the ticks that got past the guard; it is used only to label cycle errors in the
        /// log.
        /// </summary>
        private int _cicloAtual;
        private readonly string _logDir;

        /// <summary>Quando true (CLI com --forcar), não aplica gate de horário/1x-por-dia.</summary>
        public bool ForcarEnvioConsole { get; set; }

        /// <summary>Modo: todas as empresas ativas do banco padrão (config.xml: Empresas/TodasDoBancoPadrao=true).</summary>
        private bool _todasDoBancoPadrao;

        /// <summary>Evento de log visível na janela de console/debug.</summary>
        public event Action<string> OnLog;

        public CTributariaEnvioWindowsService()
        {
            // Must equal the ServiceName set in ProjectInstaller so the installed service maps to
            // this class.
            ServiceName = "DiamanteCTributariaService";
            // The Logs folder is created up front so Log can append to it from the very first
            // message.
            _logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            if (!Directory.Exists(_logDir)) Directory.CreateDirectory(_logDir);
        }

        /// <summary>
        /// These let the console host call the protected lifecycle methods directly, without the
        /// service control manager.
        /// </summary>
        public void IniciarDebug() => OnStart(null);
        public void PararDebug() => OnStop();

        protected override void OnStart(string[] args)
        {
            Log("========== Serviço Envio Automático CTributária iniciando ==========");

            ConfigRetaguarda.ModoServico = true;

            // A missing or unreadable config.xml, or a non-numeric empresa_id, throws here; the
            // service then logs the error and stops rather than running with nothing to do.
            try { CarregarConfiguracao(); }
            catch (Exception ex)
            {
                Log("ERRO FATAL ao carregar configuração: " + ex.Message);
                Stop();
                return;
            }

            // With the all-companies mode on, an empty explicit list is allowed, because companies
            // are discovered on each tick.
            if (_empresas.Count == 0 && !_todasDoBancoPadrao)
            {
                Log("Nenhuma empresa configurada no config.xml. Serviço parado.");
                Stop();
                return;
            }

            if (_todasDoBancoPadrao)
            {
                Log("Modo: TODAS as empresas ativas do banco padrão (detectadas a cada ciclo via tabela empresa).");
                if (_empresas.Count > 0)
                    Log("Empresas explícitas adicionais (outros bancos): " + _empresas.Count);
            }
            else
            {
                Log("Empresas configuradas: " + _empresas.Count);
                foreach (var c in _empresas)
                    Log("  - Empresa ID: " + c.EmpresaId + (string.IsNullOrEmpty(c.ConnectionString) ? " (banco padrão)" : " (banco próprio)"));
            }

            Log("Horário do envio diário: " + _horaEnvio.ToString("hh\\:mm") + " | Verificação a cada " + _intervaloMinutos + " min");
            if (ForcarEnvioConsole)
                Log("MODO FORÇADO (--forcar): ignorando gate de horário/1x-por-dia.");

            // The first tick comes 10 seconds after start and then every _intervaloMinutos; the
            // gate in ProcessarEmpresa, not the timer, decides whether anything is sent.
            _timer = new System.Threading.Timer(OnTimerTick, null, TimeSpan.FromSeconds(10), TimeSpan.FromMinutes(_intervaloMinutos));
            Log("Serviço iniciado com sucesso.");
        }

        protected override void OnStop()
        {
            Log("Serviço Envio Automático CTributária parando...");
            if (_timer != null)
            {
                // Disposing the timer stops further ticks; nulling the field keeps a second stop
                // from disposing it again.
                _timer.Dispose();
                _timer = null;
            }
            Log("========== Serviço Envio Automático CTributária parado ==========");
        }

        private void CarregarConfiguracao()
        {
            var configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
            // On first run a template is written, and the exception makes OnStart stop the service
            // so that it never runs on defaults.
            if (!File.Exists(configPath))
            {
                CriarConfigPadrao(configPath);
                throw new Exception("config.xml não encontrado. Um arquivo padrão foi criado. Configure e reinicie o serviço.");
            }

            var doc = new XmlDocument();
            doc.Load(configPath);

            var intervaloNode = doc.SelectSingleNode("Config/intervalo_minutos");
            // Non-numeric text or values below 1 leave the 30-minute default; for example, "0" is
            // ignored.
            if (intervaloNode != null && int.TryParse(intervaloNode.InnerText, out var iv) && iv >= 1)
                _intervaloMinutos = iv;

            var horaNode = doc.SelectSingleNode("Config/hora_envio");
            if (horaNode != null)
            {
                // Parsed with the invariant culture, so "03:30" gives 03:30; text that cannot be
                // parsed keeps the default hour.
                if (TimeSpan.TryParse((horaNode.InnerText ?? "").Trim(), CultureInfo.InvariantCulture, out var hv))
                    _horaEnvio = hv;
            }

            // modo "todas as empresas do banco padrão"
            var todasNode = doc.SelectSingleNode("Config/Empresas/TodasDoBancoPadrao");
            if (todasNode != null && bool.TryParse((todasNode.InnerText ?? "").Trim(), out var todas))
                _todasDoBancoPadrao = todas;

            var empresasNodes = doc.SelectNodes("Config/Empresas/Empresa");
            // When there is no Empresas/Empresa node, a single top-level empresa_id is read
            // instead, and it always uses the default database.
            if (empresasNodes == null || empresasNodes.Count == 0)
            {
                var empId = doc.SelectSingleNode("Config/empresa_id");
                if (empId != null)
                {
                    _empresas.Add(new EmpresaConfig
                    {
                        EmpresaId = Convert.ToInt32(empId.InnerText),
                        ConnectionString = null
                    });
                }
                return;
            }

            foreach (XmlNode node in empresasNodes)
            {
                var empIdNode = node.SelectSingleNode("empresa_id");
                var connNode = node.SelectSingleNode("connection_string");
                // Entries without empresa_id are skipped; a missing or blank connection_string is
                // stored as null, which means the default database.
                if (empIdNode != null)
                {
                    _empresas.Add(new EmpresaConfig
                    {
                        EmpresaId = Convert.ToInt32(empIdNode.InnerText),
                        ConnectionString = connNode != null && !string.IsNullOrWhiteSpace(connNode.InnerText) ? connNode.InnerText : null
                    });
                }
            }
        }

        private void OnTimerTick(object state)
        {
            // A cheap check outside the lock, repeated inside it so that two callbacks passing the
            // first check cannot both start a cycle.
            if (_processando) return;
            lock (_lock)
            {
                if (_processando) return;
                _processando = true;
            }

            _cicloAtual++;

            try
            {
                foreach (var empresa in ObterEmpresasDoCiclo())
                {
                    // Each company has its own try block, so one failing company does not stop the
                    // rest of the cycle.
                    try
                    {
                        ProcessarEmpresa(empresa);
                    }
                    catch (Exception ex)
                    {
                        // The innermost exception is appended when it differs from the outer one,
                        // so a wrapped cause also reaches the log.
                        var baseEx = ex.GetBaseException();
                        Log("ERRO empresa " + empresa.EmpresaId + ": " + ex.Message + (baseEx != null && baseEx != ex ? " | causa: " + baseEx.Message : ""));
                    }
                    finally
                    {
                        // restaura o banco padrão p/ a próxima empresa do ciclo
                        ConexaoSql.ConnectionStringOverride = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Log("ERRO no ciclo #" + _cicloAtual + ": " + ex.Message);
            }
            finally
            {
                // Cleared in finally so that an exception while listing companies does not block
                // every later tick.
                _processando = false;
            }
        }

        /// <summary>
        /// Lista de empresas a processar no ciclo: a lista explícita do config.xml e, em modo
        /// TodasDoBancoPadrao, também todas as empresas ativas do banco padrão (detectadas a cada
        /// ciclo) que ainda não constem da lista explícita.
        /// </summary>
        private List<EmpresaConfig> ObterEmpresasDoCiclo()
        {
            var lista = new List<EmpresaConfig>(_empresas);
            if (_todasDoBancoPadrao)
            {
                // Only explicit entries on the default database suppress duplicates. Example: with
                // explicit {1 default, 2 own connection} and active {1, 2, 3}, the cycle gets 1,
                // then 2 on its own database, then 2 and 3 on the default database.
                var explicitas = new HashSet<int>();
                foreach (var e in _empresas)
                    if (string.IsNullOrEmpty(e.ConnectionString)) explicitas.Add(e.EmpresaId);

                foreach (var empId in BuscarEmpresasAtivasBancoPadrao())
                {
                    if (explicitas.Contains(empId)) continue;
                    lista.Add(new EmpresaConfig { EmpresaId = empId, ConnectionString = null });
                }
            }
            return lista;
        }

        private List<int> BuscarEmpresasAtivasBancoPadrao()
        {
            var lista = new List<int>();
            try
            {
                // Clears any override so that the query reaches the default database even if an
                // earlier company left one set.
                ConexaoSql.ConnectionStringOverride = null;
                ConexaoSql.SetarConexao = "1";
                using (var conn = new ConexaoSql().Open())
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Rows whose inativa is NULL count as active; only 'S' excludes a company.
                    cmd.CommandText = "SELECT empresa_id FROM empresa (NOLOCK) WHERE ISNULL(inativa,'N') <> 'S' ORDER BY empresa_id";
                    using (var r = cmd.ExecuteReader())
                        while (r.Read()) lista.Add(Convert.ToInt32(r["empresa_id"]));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the list comes back empty, so the cycle still processes
                // the explicit companies.
                Log("ERRO ao buscar empresas ativas do banco padrão: " + ex.Message);
            }
            return lista;
        }

        private void ProcessarEmpresa(EmpresaConfig empresa)
        {
            // The connection choice and company id live in shared static state rather than being
            // passed as arguments, so they are assigned before ConfiguracoesSistema is called and
            // before the connection below is opened.
            if (!string.IsNullOrEmpty(empresa.ConnectionString))
                ConexaoSql.ConnectionStringOverride = empresa.ConnectionString;
            else
            {
                ConexaoSql.ConnectionStringOverride = null;
                ConexaoSql.SetarConexao = "1";
            }

            UteisEmpresa.IdEmpresa = empresa.EmpresaId;
            try
            {
                UteisForms.ConfiguracoesSistema();
            }
            catch (Exception ex)
            {
                Log("[Empresa " + empresa.EmpresaId + "] ERRO ao carregar ConfiguracaoSistema: " + ex.Message);
                return;
            }

            // Companies whose enable flag is not "S" return silently, before this method opens any
            // connection.
            if (ConfiguracaoSistema.ctributaria_habilitar != "S")
                return;

            using (var conn = new ConexaoSql().Open())
            {
                var ultimoEnvio = LerUltimoEnvio(conn, empresa.EmpresaId);
                // agora is captured before the send, so the stored timestamp marks when the run
                // started.
                var agora = DateTime.Now;

                if (!ForcarEnvioConsole)
                {
                    // Example with hora_envio 03:00: at 02:45 nothing happens. At 10:00 with a
                    // last send at 03:10 the same day, the next check returns. With the last send
                    // on an earlier day, the send runs. A company with no stored last send only
                    // has to pass the hour check.
                    if (agora.TimeOfDay < _horaEnvio) return;          // ainda não chegou na hora configurada
                    if (ultimoEnvio.HasValue && ultimoEnvio.Value.Date >= agora.Date) return; // 1x por dia (por empresa)
                }

                Log("[Empresa " + empresa.EmpresaId + "] Iniciando envio automático CTributária...");

                // A null desde means no earlier send, which the log line below reports as the
                // first full load.
                var desde = ultimoEnvio;
                var produtos = CTributariaEnvio.CarregarProdutosEnvio(conn, empresa.EmpresaId, desde);
                Log("[Empresa " + empresa.EmpresaId + "] Base a enviar: " + produtos.Count + " produto(s)"
                    + (desde.HasValue ? " (12m + novos desde " + desde.Value.ToString("yyyy-MM-dd HH:mm") + ")" : " (base 12m — 1ª carga)"));

                using (var service = CTributariaEnvio.CriarService())
                {
                    if (service == null)
                    {
                        Log("[Empresa " + empresa.EmpresaId + "] ERRO: não foi possível criar o serviço CTributária (config incompleta).");
                        return;
                    }

                    // The async send is waited on synchronously because the timer callback is
                    // synchronous; each progress message is prefixed with the company id.
                    var r = CTributariaEnvio.EnviarBaseAsync(service, produtos, m => Log("[Empresa " + empresa.EmpresaId + "] " + m)).GetAwaiter().GetResult();

                    // grava mesmo com falha parcial; as falhas ficam registradas no log
                    GravarUltimoEnvio(conn, empresa.EmpresaId, agora);

                    // An empty product list counts as success; otherwise every product must have
                    // been sent for the OK message to appear.
                    if (r.Total == 0 || r.Enviados == r.Total)
                        Log("[Empresa " + empresa.EmpresaId + "] Envio OK. ctributaria_ultimo_envio = " + agora.ToString(FMT_DATA));
                    else
                        Log("[Empresa " + empresa.EmpresaId + "] Envio com PENDÊNCIAS (" + r.Enviados + "/" + r.Total
                            + "). Marcado como enviado hoje; próximo envio amanhã (ver falhas acima). Use --forcar p/ reenviar antes.");
                }
            }
        }

        private DateTime? LerUltimoEnvio(SqlConnection conn, int empresaId)
        {
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "SELECT valorparametro FROM config (NOLOCK) WHERE parametro = @p AND empresa_id = @e";
                cmd.Parameters.Add("@p", SqlDbType.VarChar).Value = CHAVE_ULTIMO_ENVIO;
                cmd.Parameters.Add("@e", SqlDbType.Int).Value = empresaId;
                // A missing or non-string value, or text not matching FMT_DATA, yields null, which
                // the caller treats as never sent.
                var raw = cmd.ExecuteScalar() as string;
                if (!string.IsNullOrWhiteSpace(raw) && DateTime.TryParseExact(raw.Trim(), FMT_DATA, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
                    return dt;
            }
            return null;
        }

        private void GravarUltimoEnvio(SqlConnection conn, int empresaId, DateTime valor)
        {
            var v = valor.ToString(FMT_DATA, CultureInfo.InvariantCulture);
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // InsertConfig runs first, and the UPDATE then writes the value to any row
                // matching the key and company. The value is formatted with the invariant culture
                // so LerUltimoEnvio can parse it back.
                cmd.CommandText = "EXEC InsertConfig @p, @v, @e; "
                                + "UPDATE config SET valorparametro = @v WHERE parametro = @p AND empresa_id = @e;";
                cmd.Parameters.Add("@p", SqlDbType.VarChar).Value = CHAVE_ULTIMO_ENVIO;
                cmd.Parameters.Add("@v", SqlDbType.VarChar).Value = v;
                cmd.Parameters.Add("@e", SqlDbType.Int).Value = empresaId;
                cmd.ExecuteNonQuery();
            }
        }

        private void CriarConfigPadrao(string caminho)
        {
            // The template holds every element CarregarConfiguracao reads, plus tipo_conexao,
            // which that method does not read.
            using (var writer = new XmlTextWriter(caminho, System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("Config");
                writer.WriteElementString("tipo_conexao", "1");
                writer.WriteElementString("intervalo_minutos", "30");  // recorrência (verificação do gate)
                writer.WriteElementString("hora_envio", "03:00");       // envia só a partir desta hora
                writer.WriteStartElement("Empresas");
                // modo: todas as empresas ativas do banco padrão (somadas à lista abaixo)
                writer.WriteElementString("TodasDoBancoPadrao", "false");
                writer.WriteStartElement("Empresa");
                writer.WriteElementString("empresa_id", "1");
                writer.WriteElementString("connection_string", "");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();
            }
        }

        private void Log(string mensagem)
        {
            var linha = DateTime.Now.ToString(FMT_DATA) + " | " + mensagem;
            // The event fires before the file write, so console output still appears when the file
            // cannot be written.
            OnLog?.Invoke(linha);
            try
            {
                // One file per calendar day; write errors are swallowed so that logging can never
                // break a cycle.
                var arquivo = Path.Combine(_logDir, "log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
                File.AppendAllText(arquivo, linha + Environment.NewLine);
            }
            catch { }
        }
    }

    /// <summary>
    /// A null ConnectionString means the company is read from the default database; a non-null one
    /// is set as ConexaoSql.ConnectionStringOverride while that company is processed.
    /// </summary>
    internal class EmpresaConfig
    {
        public int EmpresaId { get; set; }
        public string ConnectionString { get; set; }
    }
}
