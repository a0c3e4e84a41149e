/*
 * Runs as a Windows service that, on a timer, walks a list of companies and, for each one, selects
 * its database, records a heartbeat, loads its system and certificate settings and runs a SEFAZ
 * search for new notes. OnStart reads config.xml once into fields and then starts a Timer whose
 * ticks call OnTimerTick. Each tick rebuilds the company list, optionally adding the active
 * companies of the default database, and calls ProcessarEmpresa for each company in turn. Database
 * choice, company id and certificate fields are static members of other classes, so each company
 * pass sets them again before use. OnStop waits for a running tick and then removes the heartbeats
 * of the last cycle's list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using UTEIS;

namespace BuscadorXML.Service
{
    /// <summary>
    /// ServiceBase subclass: the SCM calls OnStart and OnStop, while IniciarDebug and PararDebug
    /// let a console host call the same methods directly.
    /// </summary>
    public class BuscadorXMLWindowsService : ServiceBase
    {
        /// <summary>
        /// Created in OnStart with a first tick after 15 seconds and a period of _intervaloMinutos;
        /// disposed and set to null in OnStop.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Default 5; CarregarConfiguracao replaces it only with a parsed value of at least 2. It
        /// is read when the timer is created and for the heartbeat period, so a new value needs a
        /// restart.
        /// </summary>
        private int _intervaloMinutos = 5;
        /// <summary>
        /// Guards only the test-and-set of _processando, not the cycle itself.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// True while a tick is inside a cycle. Later ticks that see it return at once, so cycles
        /// do not overlap; it is reset in the finally of OnTimerTick.
        /// </summary>
        private bool _processando = false;
        /// <summary>
        /// Incremented only by the tick that won the flag and used in log lines.
        /// </summary>
        private int _cicloAtual = 0;
        /// <summary>
        /// Explicit entries from config.xml, filled in CarregarConfiguracao and copied into each
        /// cycle's list.
        /// </summary>
        private List<EmpresaConfig> _empresas = new List<EmpresaConfig>();
        private readonly string _logDir;
        /// <summary>
        /// Used when a company entry has no certificado_modo of its own; only "arquivo", in any
        /// case, changes behaviour in AplicarOverrideCertificado.
        /// </summary>
        private string _certificadoModoPadrao = "repositorio";
        /// <summary>
        /// When true, each cycle also adds every active company of the default database.
        /// </summary>
        private bool _todasDoBancoPadrao = false;
        /// <summary>
        /// Company ids whose heartbeat table creation has already succeeded in this process, so
        /// CriarTabelaSeNaoExistir runs once per id.
        /// </summary>
        private readonly HashSet<int> _heartbeatTabelaOk = new HashSet<int>();
        /// <summary>
        /// The most recent cycle's list, kept so OnStop knows which heartbeats to remove; empty
        /// until the first cycle.
        /// </summary>
        private List<EmpresaConfig> _ultimasEmpresas = new List<EmpresaConfig>();

        /// <summary>Evento para captura de logs no modo debug/console.</summary>
        public event Action<string> OnLog;

        /// <summary>
        /// ServiceName must match the name set in ProjectInstaller so the SCM finds this service.
        /// The Logs folder beside the executable is created before any Log call writes to it.
        /// </summary>
        public BuscadorXMLWindowsService()
        {
            ServiceName = "DiamanteBuscadorXMLService";
            _logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            if (!Directory.Exists(_logDir))
                Directory.CreateDirectory(_logDir);
        }

        /// <summary>Executa Start sem o SCM (para modo desenvolvedor).</summary>
        public void IniciarDebug()
        {
            // Passes null args; OnStart does not read them.
            OnStart(null);
        }

        /// <summary>Executa Stop sem o SCM (para modo desenvolvedor).</summary>
        public void PararDebug()
        {
            OnStop();
        }

        protected override void OnStart(string[] args)
        {
            Log("========== Serviço Buscador XML iniciando ==========");
            POJOS.ConfigRetaguarda.ModoServico = true;

            /* O Start do serviço NÃO faz a busca — só sobe o timer. A busca roda em background (ciclo). */

            try
            {
                // A missing file, malformed XML or a non-numeric empresa_id all end up here as a
                // fatal error.
                CarregarConfiguracao();
            }
            catch (Exception ex)
            {
                Log("ERRO FATAL ao carregar configuração: " + ex.Message);
                // Requests a stop and returns before the timer exists, so no cycle runs.
                Stop();
                return;
            }

            // Starting with no explicit companies is allowed only when the default database
            // supplies them on each cycle.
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
                foreach (var e in _empresas)
                    Log("  - Empresa ID: " + e.EmpresaId + (string.IsNullOrEmpty(e.ConnectionString) ? " (banco padrão)" : " (banco próprio)"));
            }
            Log("Intervalo entre ciclos: " + _intervaloMinutos + " minutos");

            /* Dispara o primeiro ciclo em 15s (tempo pra SCM considerar "Started" e ler o config)
             * e depois repete a cada _intervaloMinutos. Como o Timer roda no thread pool, o
             * Start retorna ao SCM imediatamente, sem bloquear. */
            _timer = new Timer(OnTimerTick, null, TimeSpan.FromSeconds(15), TimeSpan.FromMinutes(_intervaloMinutos));
            Log("Serviço iniciado com sucesso.");
        }

        protected override void OnStop()
        {
            Log("Serviço Buscador XML parando...");
            if (_timer != null)
            {
                // Waits for a tick in progress to finish before the heartbeats are cleared below.
                using (var aguardarCiclo = new ManualResetEvent(false))
                {
                    // Dispose(WaitHandle) returns true when it will signal the handle after any
                    // running callback ends. A false return means the timer was already disposed,
                    // and in that case a wait on the handle would never end.
                    if (_timer.Dispose(aguardarCiclo))
                        aguardarCiclo.WaitOne();
                }
                _timer = null;
            }
            // Works on _ultimasEmpresas; if no tick ever reached ObterEmpresasDoCiclo, the list is
            // empty and nothing is removed.
            LimparHeartbeats();
            Log("========== Serviço Buscador XML parado ==========");
        }

        /// <summary>
        /// Reads config.xml beside the executable into the service fields; optional nodes that are
        /// absent or unparsable keep the field defaults. Entries are appended to _empresas, so a
        /// second call would add them again.
        /// </summary>
        private void CarregarConfiguracao()
        {
            string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
            if (!File.Exists(configPath))
            {
                // The template is written first, and the exception that follows makes OnStart stop
                // the service, so a first run only produces a file to edit.
                CriarConfigPadrao(configPath);
                throw new Exception("config.xml não encontrado. Um arquivo padrão foi criado. Configure e reinicie o serviço.");
            }

            var doc = new System.Xml.XmlDocument();
            doc.Load(configPath);

            var intervaloNode = doc.SelectSingleNode("Config/intervalo_minutos");
            // Example: "10" sets 10 minutes, while "1", "abc" or a missing node keep 5.
            if (intervaloNode != null && int.TryParse(intervaloNode.InnerText, out int intervalo) && intervalo >= 2)
                _intervaloMinutos = intervalo;

            var todasNode = doc.SelectSingleNode("Config/Empresas/TodasDoBancoPadrao");
            // Accepts "true" or "false" in any case after trimming; values such as "1" or "sim"
            // leave the default false.
            if (todasNode != null && bool.TryParse((todasNode.InnerText ?? "").Trim(), out bool todas))
                _todasDoBancoPadrao = todas;

            var modoNode = doc.SelectSingleNode("Config/certificado_modo");
            if (modoNode != null && !string.IsNullOrWhiteSpace(modoNode.InnerText))
                _certificadoModoPadrao = modoNode.InnerText.Trim();

            var empresasNodes = doc.SelectNodes("Config/Empresas/Empresa");
            if (empresasNodes == null || empresasNodes.Count == 0)
            {
                // Fallback: modo legado com empresa_id unica
                var empresaNode = doc.SelectSingleNode("Config/empresa_id");
                // Yields one default-database company without certificate settings. A missing node
                // leaves _empresas empty, and OnStart decides whether that is fatal.
                if (empresaNode != null)
                    _empresas.Add(new EmpresaConfig { EmpresaId = Convert.ToInt32(empresaNode.InnerText), ConnectionString = null });
            }
            else
            {
                foreach (System.Xml.XmlNode emp in empresasNodes)
                {
                    var idNode = emp.SelectSingleNode("empresa_id");
                    var connNode = emp.SelectSingleNode("connection_string");
                    // Entries without empresa_id are skipped silently; a blank connection_string
                    // means the default database.
                    if (idNode != null)
                        _empresas.Add(new EmpresaConfig
                        {
                            EmpresaId = Convert.ToInt32(idNode.InnerText),
                            ConnectionString = connNode != null && !string.IsNullOrWhiteSpace(connNode.InnerText) ? connNode.InnerText : null,
                            CertificadoModo = LerNo(emp, "certificado_modo"),
                            CertArquivoPfx = LerNo(emp, "cert_arquivo_pfx"),
                            CertSenha = LerNo(emp, "cert_senha"),
                            CertCript = LerNo(emp, "cert_cript"),
                            CertHttpLib = LerNo(emp, "cert_httplib")
                        });
                }
            }
        }

        /// <summary>Lê o texto de um filho direto do nó informado; null se não existir ou estiver vazio.</summary>
        private static string LerNo(System.Xml.XmlNode parent, string nome)
        {
            // A bare name in SelectSingleNode matches only direct children, so deeper elements
            // with the same name are not read.
            var n = parent.SelectSingleNode(nome);
            // Whitespace-only text counts as missing, which lets the empty elements of the default
            // template mean "not set".
            return (n != null && !string.IsNullOrWhiteSpace(n.InnerText)) ? n.InnerText.Trim() : null;
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. Example with 5 minutes: ticks come at 0:15, 5:15
        /// and 10:15; if the cycle started at 0:15 takes 7 minutes, the 5:15 tick returns at the
        /// flag check and the next cycle starts at 10:15.
        /// </summary>
        private void OnTimerTick(object state)
        {
            // Pula se já está processando — evita sobreposição e reentrância.
            if (_processando) return;
            // O Lock é apenas para atualizar o estado (setar true/false).
            lock (_lock)
            {
                // Second check inside the lock, so two ticks that both passed the first test
                // cannot both set the flag.
                if (_processando) return;
                _processando = true;
            }
            _cicloAtual++;

            try
            {
                Log("--- Ciclo #" + _cicloAtual + " iniciado ---");

                // Monta a lista de empresas do ciclo: empresas explícitas do config.xml
                // + (opcionalmente) todas as ATIVAS do banco padrão. Roda DENTRO do
                // _processando=true, então só UMA chamada ao banco padrão por ciclo.
                List<EmpresaConfig> empresasDoCiclo = ObterEmpresasDoCiclo();
                // Stored before processing, so a stop during this cycle still clears the
                // heartbeats of the companies it reached.
                _ultimasEmpresas = empresasDoCiclo;
                if (empresasDoCiclo.Count == 0)
                {
                    Log("Nenhuma empresa ativa para processar neste ciclo.");
                }
                else
                {
                    foreach (var empresa in empresasDoCiclo)
                    {
                        try
                        {
                            // The per-company try keeps one company's exception from skipping the
                            // rest of the list.
                            ProcessarEmpresa(empresa);
                        }
                        catch (Exception exEmpresa)
                        {
                            Log("ERRO empresa " + empresa.EmpresaId + ": " + exEmpresa.Message);
                        }
                    }
                }

                Log("--- Ciclo #" + _cicloAtual + " finalizado. Próximo em " + _intervaloMinutos + " min ---");
            }
            catch (Exception ex)
            {
                // Reached only for errors outside the per-company loop, such as in
                // ObterEmpresasDoCiclo.
                Log("ERRO no ciclo #" + _cicloAtual + ": " + ex.Message);
            }
            finally
            {
                // Set in finally so that an exception cannot leave the flag true, which would make
                // every later tick return early.
                _processando = false;
            }
        }

        /// <summary>Monta a lista de empresas do ciclo: entradas explícitas do config.xml + (opcional) todas as ativas do banco padrão.</summary>
        private List<EmpresaConfig> ObterEmpresasDoCiclo()
        {
            // Copies _empresas so that additions here do not grow the configured list from one
            // cycle to the next.
            List<EmpresaConfig> resultado = new List<EmpresaConfig>(_empresas);

            if (_todasDoBancoPadrao)
            {
                // IDs já cobertos por entradas explícitas com banco padrão (ConnectionString nula)
                HashSet<int> jaConfigurados = new HashSet<int>();
                foreach (var e in _empresas)
                {
                    // Only default-database entries block duplicates. Example: the config has 1
                    // (default) and 2 (own connection string), and the database returns 1, 2 and
                    // 3; the result is 1, 2 (own), 2 (default) and 3.
                    if (string.IsNullOrEmpty(e.ConnectionString))
                        jaConfigurados.Add(e.EmpresaId);
                }

                foreach (var idBanco in BuscarEmpresasAtivasBancoPadrao())
                {
                    if (!jaConfigurados.Contains(idBanco))
                        resultado.Add(new EmpresaConfig { EmpresaId = idBanco, ConnectionString = null });
                }
            }

            return resultado;
        }

        /// <summary>Consulta o banco padrão e retorna os empresa_id ativos (inativa != 'S'). Em falha, retorna lista vazia.</summary>
        private List<int> BuscarEmpresasAtivasBancoPadrao()
        {
            List<int> ids = new List<int>();
            try
            {
                // Forces the default connection, since a previous company may have left an
                // override set.
                DB.ConexaoSql.ConnectionStringOverride = null;
                DB.ConexaoSql.SetarConexao = "1";

                using (SqlConnection conn = new DB.ConexaoSql().Open())
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // A null inativa counts as active; only 'S' excludes a company.
                    cmd.CommandText = "SELECT empresa_id FROM empresa (NOLOCK) WHERE ISNULL(inativa,'N') <> 'S' ORDER BY empresa_id";
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            ids.Add(Convert.ToInt32(reader["empresa_id"]));
                    }
                }
            }
            catch (Exception ex)
            {
                Log("ERRO ao buscar empresas ativas do banco padrão: " + ex.Message);
            }

            // After an exception, ids holds whatever was read before it, which is empty if the
            // connection failed. The cycle then carries only the explicit companies.
            return ids;
        }

        /// <summary>
        /// Runs one company through a fixed order: database selection, company id, heartbeat,
        /// system settings, company data, certificate choice, ACBr setup and then the SEFAZ search.
        /// A failing setup step logs and returns. Those early returns leave
        /// ConnectionStringOverride as it was set, and the next company or LimparHeartbeats sets it
        /// again before opening a connection.
        /// </summary>
        private void ProcessarEmpresa(EmpresaConfig empresa)
        {
            Log("[Empresa " + empresa.EmpresaId + "] Iniciando processamento...");

            // Selects the company's database through static settings that the
            // DB.ConexaoSql().Open() calls below are made under.
            if (!string.IsNullOrEmpty(empresa.ConnectionString))
            {
                DB.ConexaoSql.ConnectionStringOverride = empresa.ConnectionString;
            }
            else
            {
                DB.ConexaoSql.ConnectionStringOverride = null;
                DB.ConexaoSql.SetarConexao = "1";
            }

            // Static company id, set before any of the calls below for this company.
            UTEIS.UteisEmpresa.IdEmpresa = empresa.EmpresaId;
            // Written before any step that can abort, so a company whose setup fails still shows
            // the service as alive.
            GravarHeartbeat(empresa.EmpresaId);

            // The certificate fields are static and would otherwise keep the previous company's
            // values. Clearing them first means the check after AplicarOverrideCertificado sees
            // only values set during this company's pass.
            POJOS.ConfiguracaoSistema.acbr_numero_certificado = "";
            POJOS.ConfiguracaoSistema.acbr_caminho_certificado = "";
            POJOS.ConfiguracaoSistema.acbr_senha_certificado = "";
            POJOS.ConfiguracaoSistema.acbr_dadospfx_certificado = "";

            try
            {
                UTEIS.UteisForms.ConfiguracoesSistema();
            }
            catch (Exception exConfig)
            {
                Log("[Empresa " + empresa.EmpresaId + "] ERRO ao carregar ConfiguracaoSistema: " + exConfig.Message);
                return;
            }

            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    new UTEIS.UteisEmpresa(conn).LocalizarDados(empresa.EmpresaId);
                }
            }
            catch (Exception exEmpresa)
            {
                Log("[Empresa " + empresa.EmpresaId + "] ERRO ao carregar UteisEmpresa: " + exEmpresa.Message);
                return;
            }

            // RazaoSocial and Cnpj are read from the static UteisEmpresa after LocalizarDados, so
            // later lines are tagged with the company name rather than its id.
            string tag = "[" + UTEIS.UteisEmpresa.RazaoSocial + "]";
            Log(tag + " CNPJ: " + UTEIS.UteisEmpresa.Cnpj);

            AplicarOverrideCertificado(empresa, tag);

            // Either a certificate number or a .pfx path is enough. In file mode,
            // AplicarOverrideCertificado sets the path and uses the "ARQUIVO_PFX" placeholder
            // number when no number was loaded.
            if (string.IsNullOrWhiteSpace(POJOS.ConfiguracaoSistema.acbr_numero_certificado)
                && string.IsNullOrWhiteSpace(POJOS.ConfiguracaoSistema.acbr_caminho_certificado))
            {
                Log(tag + " ERRO: certificado não configurado (nem série nem arquivo .pfx) para a empresa " + empresa.EmpresaId + ". Empresa ignorada.");
                return;
            }

            try
            {
                // Called after the certificate check and after the override has written the
                // certificate fields.
                new ACBrConfig.UteisNFeAcbr().CarregaConfig();
                Log(tag + " ACBrLib configurado.");
            }
            catch (Exception exAcbr)
            {
                Log(tag + " ERRO ao configurar ACBrLib: " + exAcbr.Message);
                return;
            }

            try
            {
                var busca = new AGENTEIA.Services.SefazBuscaService(empresa.EmpresaId);
                // Search messages get the company tag and go through Log like the service's own
                // messages.
                busca.OnLog += msg => Log(tag + " " + msg);
                busca.BuscarNovasNotas();
                Log(tag + " Busca SEFAZ concluída.");
            }
            catch (Exception exBusca)
            {
                Log(tag + " ERRO na busca SEFAZ: " + exBusca.Message);
            }

            // Reached on the normal path and after a failed search; the early returns above skip
            // it.
            DB.ConexaoSql.ConnectionStringOverride = null;
        }

        /// <summary>
        /// Writes a template config.xml: default database, 5-minute interval, repository
        /// certificate mode and one company with id 1 whose optional elements are empty, which
        /// LerNo reads as not set. tipo_conexao is written, but CarregarConfiguracao does not read
        /// it.
        /// </summary>
        private void CriarConfigPadrao(string caminho)
        {
            using (var writer = new System.Xml.XmlTextWriter(caminho, System.Text.Encoding.UTF8))
            {
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("Config");
                writer.WriteElementString("tipo_conexao", "1");
                writer.WriteElementString("intervalo_minutos", "5");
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

        /// <summary>Quando o modo de certificado é "arquivo", substitui o certificado do ERP pelo .pfx configurado no serviço.</summary>
        private void AplicarOverrideCertificado(EmpresaConfig empresa, string tag)
        {
            // The company setting wins over the service default. Example: default "arquivo" with
            // company "repositorio" returns here, while a blank company value falls back to
            // "arquivo".
            string modo = !string.IsNullOrWhiteSpace(empresa.CertificadoModo) ? empresa.CertificadoModo : _certificadoModoPadrao;
            if (!string.Equals(modo, "arquivo", StringComparison.OrdinalIgnoreCase))
                return;

            // File mode without a path keeps whatever the system settings loaded.
            if (string.IsNullOrWhiteSpace(empresa.CertArquivoPfx))
            {
                Log(tag + " AVISO: certificado_modo=arquivo mas cert_arquivo_pfx vazio -> usando o certificado do ERP (repositorio).");
                return;
            }

            // Keeps a loaded number; otherwise a placeholder satisfies the "number or path" check
            // in ProcessarEmpresa.
            if (string.IsNullOrWhiteSpace(POJOS.ConfiguracaoSistema.acbr_numero_certificado))
                POJOS.ConfiguracaoSistema.acbr_numero_certificado = "ARQUIVO_PFX";

            POJOS.ConfiguracaoSistema.acbr_caminho_certificado = empresa.CertArquivoPfx;
            POJOS.ConfiguracaoSistema.acbr_senha_certificado = empresa.CertSenha ?? "";
            // Emptied so that this field no longer holds data loaded from the system settings.
            POJOS.ConfiguracaoSistema.acbr_dadospfx_certificado = "";

            // Crypt and HTTP library choices change only when they are set for the company;
            // otherwise the loaded values stay.
            if (!string.IsNullOrWhiteSpace(empresa.CertCript))
                POJOS.ConfiguracaoSistema.acbr_cript = empresa.CertCript;
            if (!string.IsNullOrWhiteSpace(empresa.CertHttpLib))
                POJOS.ConfiguracaoSistema.acbr_httplib = empresa.CertHttpLib;

            Log(tag + " Certificado por ARQUIVO (override local do servico): " + empresa.CertArquivoPfx
                + (string.IsNullOrWhiteSpace(empresa.CertCript) ? "" : " | CryptLib=" + empresa.CertCript)
                + (string.IsNullOrWhiteSpace(empresa.CertHttpLib) ? "" : " | HttpLib=" + empresa.CertHttpLib));
        }

        /// <summary>
        /// Opens a connection under the static settings chosen in ProcessarEmpresa and records a
        /// BUSCADOR_XML heartbeat. The period passed is the interval in seconds, so 5 minutes gives
        /// 300. Failures are only logged, so processing of the company goes on.
        /// </summary>
        private void GravarHeartbeat(int empresaId)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    if (!_heartbeatTabelaOk.Contains(empresaId))
                    {
                        DAO.ServicoHeartbeatDAO.CriarTabelaSeNaoExistir(conn);
                        // Added only after the creation call returns, so a failed creation is
                        // tried again on the next cycle.
                        _heartbeatTabelaOk.Add(empresaId);
                    }
                    DAO.ServicoHeartbeatDAO.RegistrarHeartbeat(conn, "BUSCADOR_XML", empresaId, _intervaloMinutos * 60, Environment.MachineName);
                }
            }
            catch (Exception ex)
            {
                Log("[Empresa " + empresaId + "] AVISO: falha ao gravar heartbeat: " + ex.Message);
            }
        }

        /// <summary>
        /// Switches to each company's database the same way ProcessarEmpresa does and removes its
        /// BUSCADOR_XML heartbeat. A failure is logged, and the loop continues with the next
        /// company.
        /// </summary>
        private void LimparHeartbeats()
        {
            foreach (var empresa in _ultimasEmpresas)
            {
                try
                {
                    if (!string.IsNullOrEmpty(empresa.ConnectionString))
                    {
                        DB.ConexaoSql.ConnectionStringOverride = empresa.ConnectionString;
                    }
                    else
                    {
                        DB.ConexaoSql.ConnectionStringOverride = null;
                        DB.ConexaoSql.SetarConexao = "1";
                    }

                    using (SqlConnection conn = new DB.ConexaoSql().Open())
                    {
                        DAO.ServicoHeartbeatDAO.RemoverHeartbeat(conn, "BUSCADOR_XML", empresa.EmpresaId);
                    }
                }
                catch (Exception ex)
                {
                    Log("[Empresa " + empresa.EmpresaId + "] AVISO: falha ao limpar heartbeat: " + ex.Message);
                }
            }
            // Leaves the default connection selected once all removals are done.
            DB.ConexaoSql.ConnectionStringOverride = null;
        }

        /// <summary>
        /// The event receives the line before the file write, and any file-write failure is
        /// swallowed here. A new file starts each day, named log_ plus the current date in
        /// yyyy-MM-dd format.
        /// </summary>
        private void Log(string mensagem)
        {
            string linha = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | " + mensagem;
            OnLog?.Invoke(linha);
            try
            {
                string arquivo = Path.Combine(_logDir, "log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
                File.AppendAllText(arquivo, linha + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
