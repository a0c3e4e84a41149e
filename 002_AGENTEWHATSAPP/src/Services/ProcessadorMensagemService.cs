/*
 * Answers one WhatsApp message per call. Responder opens the company's database and refuses the
 * message when the sender has passed the hourly limit; otherwise it has the AI pick a catalogue
 * query, runs it, and writes a whatsapp_mensagem_log row whenever a connection was opened.
 * Processar calls Responder and sends the resulting text, attachments or PDF through the Evolution
 * client. ConexaoSql.ConnectionStringOverride is static, so every change to it happens under
 * _lockConexao and is reset to null before the lock is released. An exception while answering
 * becomes the generic internal-error reply instead of propagating.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using AGENTEWHATSAPP.Models;
using AGENTEWHATSAPP.Providers;
using DAO;
using DB;
using Newtonsoft.Json;
using POJOS;

namespace AGENTEWHATSAPP.Services
{
    /// <summary>
    /// Caminho de cada mensagem: banco da empresa → limite por hora → IA interpreta → catálogo
    /// consulta → log (whatsapp_mensagem_log e ia_log_uso) → resposta (texto/PDF) pela Evolution.
    /// </summary>
    public class ProcessadorMensagemService
    {
        #region Atributos
        private readonly WhatsAppConfig _config;
        private readonly IIAProvider _providerFallback;
        private readonly EvolutionApiClient _evolution;
        private readonly Action<string> _log;

        /// <summary>ConexaoSql.ConnectionStringOverride é estático: a troca de banco e a abertura (ou a consulta do catálogo) andam juntas.</summary>
        private static readonly object _lockConexao = new object();
        #endregion

        public ProcessadorMensagemService(WhatsAppConfig config, IIAProvider providerFallback, EvolutionApiClient evolution, Action<string> log)
        {
            _config = config;
            _providerFallback = providerFallback;
            _evolution = evolution;
            // A null log action is replaced by an empty delegate, so the _log calls below need no
            // null check.
            _log = log ?? delegate { };
        }

        /// <summary>Responde a mensagem e envia a resposta (texto, PDF e anexos) pela instância da empresa.</summary>
        public void Processar(MensagemRecebida mensagem, EmpresaWhatsAppConfig empresa)
        {
            // Responder returns null only when empresa is null, and then nothing is sent.
            RespostaAgente resposta = Responder(mensagem.Telefone, mensagem.Texto, empresa);
            if (resposta == null) return;

            string erro = null;
            if (!string.IsNullOrEmpty(resposta.Texto))
                erro = _evolution.EnviarTextoAsync(mensagem.Instancia, mensagem.Telefone, resposta.Texto).GetAwaiter().GetResult();
            // Attachments take precedence over the single PDF; when TemAnexos is true, Pdf is not
            // sent.
            if (resposta.TemAnexos)
            {
                foreach (AnexoResposta a in resposta.Anexos)
                    erro = erro ?? _evolution.EnviarDocumentoAsync(mensagem.Instancia, mensagem.Telefone, a.Bytes, a.Mime, a.Nome, a.Legenda).GetAwaiter().GetResult();
            }
            else if (resposta.TemPdf)
                erro = erro ?? _evolution.EnviarDocumentoAsync(mensagem.Instancia, mensagem.Telefone, resposta.Pdf, "application/pdf", resposta.NomeArquivo, resposta.Legenda).GetAwaiter().GetResult();

            if (erro != null) _log("[Empresa " + empresa.EmpresaId + "][" + mensagem.Telefone + "] ERRO ao enviar resposta: " + erro);
            else _log("[Empresa " + empresa.EmpresaId + "][" + mensagem.Telefone + "] Resposta enviada: " + resposta.ParaLog());
        }

        /// <summary>Monta a resposta da pergunta sem enviar (webhook, ponte /consulta e modo nuvem).</summary>
        public RespostaAgente Responder(string telefone, string texto, EmpresaWhatsAppConfig empresa)
        {
            if (empresa == null) return null;
            // Timing starts before the database is opened, so tempo_total_ms covers the
            // connection, the rate check, the AI call and the query.
            Stopwatch sw = Stopwatch.StartNew();
            WhatsAppMensagemLog registro = new WhatsAppMensagemLog { empresa_id = empresa.EmpresaId, telefone = telefone, mensagem_recebida = texto ?? "" };
            RespostaAgente resposta;
            SqlConnection conn = null;
            try
            {
                conn = AbrirConexao(empresa);
                // Counts this phone's messages in the last hour. With a limit of 20, a sender who
                // already has 20 gets the refusal text instead of an AI call.
                if (new WhatsAppMensagemLogDAO(conn).ContarMensagensUltimaHora(telefone) >= _config.LimiteMensagensPorHora)
                {
                    _log("[Empresa " + empresa.EmpresaId + "][" + telefone + "] Limite de " + _config.LimiteMensagensPorHora + " mensagens por hora atingido.");
                    registro.erro_mensagem = "limite de mensagens por hora";
                    resposta = RespostaAgente.DeTexto("Você atingiu o limite de " + _config.LimiteMensagensPorHora + " mensagens por hora. Tente novamente mais tarde.");
                }
                else
                {
                    resposta = Consultar(texto, empresa, conn, registro);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present. The message goes to the
                // log and to the stored row, while the user only sees the generic text.
                string msg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                _log("[Empresa " + empresa.EmpresaId + "][" + telefone + "] ERRO ao processar: " + msg);
                registro.sucesso = false;
                registro.erro_mensagem = msg;
                resposta = RespostaAgente.DeTexto(CatalogoConsultasService.MensagemErroInterno());
            }

            registro.resposta_enviada = resposta.ParaLog();
            registro.tempo_total_ms = (int)sw.ElapsedMilliseconds;
            try
            {
                // The log row is written only when a connection was opened; if AbrirConexao threw,
                // nothing is stored. A failed insert is logged and does not change the reply.
                if (conn != null) new WhatsAppMensagemLogDAO(conn).InserirRegistro(registro);
            }
            catch (Exception ex)
            {
                _log("[Empresa " + empresa.EmpresaId + "] ERRO ao gravar whatsapp_mensagem_log: " + ex.Message);
            }
            finally
            {
                // The connection is disposed here and not in a using block, because the log insert
                // still needs it after the main try.
                if (conn != null) conn.Dispose();
            }
            return resposta;
        }

        private RespostaAgente Consultar(string texto, EmpresaWhatsAppConfig empresa, SqlConnection conn, WhatsAppMensagemLog registro)
        {
            IIAProvider provider = EscolherProvider(empresa, conn);
            IAResposta ia;
            // Interpretar runs with the provider chosen for this company. It returns null on AI
            // failure, with ia describing the call.
            ComandoConsulta comando = new InterpretadorPerguntaService(provider, _config.IAMaxTokens).Interpretar(texto, out ia);
            if (ia != null)
            {
                // AI usage is recorded whenever a response object exists, including failed calls,
                // and before the command is checked. The phone number goes in dados_extras.
                new IALogUsoDAO(conn).InserirRegistro(new IALogUso
                {
                    empresa_id = empresa.EmpresaId, agente = "whatsapp", modelo = ia.modelo ?? provider.Modelo ?? "",
                    tokens_input = ia.tokens_input, tokens_output = ia.tokens_output, custo_usd = ia.custo_usd,
                    tempo_ms = ia.tempo_ms, sucesso = ia.sucesso, erro_mensagem = ia.erro, dados_extras = registro.telefone
                }, null);
            }
            if (comando == null)
            {
                registro.erro_mensagem = ia != null ? ia.erro : "falha na IA";
                return RespostaAgente.DeTexto(CatalogoConsultasService.MensagemErroInterno());
            }

            registro.consulta_selecionada = comando.consulta;
            // Null parameter fields are left out of the stored JSON.
            registro.parametros_json = JsonConvert.SerializeObject(comando.parametros, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            _log("[Empresa " + empresa.EmpresaId + "][" + registro.telefone + "] Pergunta interpretada: " + comando.consulta + " " + registro.parametros_json);

            RespostaAgente resposta;
            // "menu" and "nao_entendi" answer with fixed texts and never touch the static
            // connection override.
            if (comando.consulta == "menu") resposta = RespostaAgente.DeTexto(CatalogoConsultasService.MensagemMenu());
            else if (comando.consulta == "nao_entendi") resposta = RespostaAgente.DeTexto(CatalogoConsultasService.MensagemNaoEntendi());
            else
            {
                // O catálogo lê ConnectionStringOverride (a DANFE o passa ao helper) e o cabeçalho dos PDFs lê
                // UteisEmpresa.DadosEmpresa: valem o banco e a empresa respondida enquanto consulta.
                lock (_lockConexao)
                {
                    try
                    {
                        // Inside the lock, the override points at the company's own connection
                        // string or, without one, at the configured connection string. Code that
                        // reads the override therefore sees this company's database while the
                        // query runs.
                        ConexaoSql.ConnectionStringOverride = !string.IsNullOrEmpty(empresa.ConnectionString) ? empresa.ConnectionString
                            : System.Configuration.ConfigurationManager.ConnectionStrings["a"].ConnectionString;
                        // When the company record is not found, DadosEmpresa is cleared, so a PDF
                        // header cannot carry data left over from an earlier company.
                        if (new UTEIS.UteisEmpresa(conn).LocalizarDados(empresa.EmpresaId) == null) UTEIS.UteisEmpresa.DadosEmpresa = null;
                        resposta = new CatalogoConsultasService(_config).Executar(comando, empresa.EmpresaId, conn);
                    }
                    finally
                    {
                        // Resetting in finally keeps a failing query from leaving this company's
                        // database set for the next caller.
                        ConexaoSql.ConnectionStringOverride = null;
                    }
                }
            }
            // Reached only when no exception escaped; the catch in Responder sets sucesso to false
            // instead.
            registro.sucesso = true;
            return resposta;
        }

        /// <summary>A IA configurada na tabela ia_configuracao da empresa; sem linha ativa, a do config.xml.</summary>
        private IIAProvider EscolherProvider(EmpresaWhatsAppConfig empresa, SqlConnection conn)
        {
            IAConfiguracao cfg = new IAConfiguracaoDAO(conn).BuscarPorEmpresa(empresa.EmpresaId);
            // An active row in ia_configuracao wins. The factory is also used with an inactive or
            // missing row when no fallback provider was given.
            if ((cfg != null && cfg.ativo) || _providerFallback == null)
                return IAProviderFactory.CriarDeConfiguracaoTabela(cfg);
            return _providerFallback;
        }

        /// <summary>Abre o banco da empresa: connection_string própria ou o banco padrão (conexão "1"), como GarantirTabelaLog.</summary>
        private static SqlConnection AbrirConexao(EmpresaWhatsAppConfig empresa)
        {
            // The override and SetarConexao are static, so setting them and opening the connection
            // must happen under the same lock that Consultar uses.
            lock (_lockConexao)
            {
                try
                {
                    if (!string.IsNullOrEmpty(empresa.ConnectionString))
                    {
                        ConexaoSql.ConnectionStringOverride = empresa.ConnectionString;
                    }
                    else
                    {
                        // Without its own string, the override is cleared and connection "1" is
                        // selected; SetarConexao stays at "1" after the call.
                        ConexaoSql.ConnectionStringOverride = null;
                        ConexaoSql.SetarConexao = "1";
                    }
                    return new ConexaoSql().Open();
                }
                finally
                {
                    // Resetting after Open is enough, because the returned connection already
                    // holds its connection string.
                    ConexaoSql.ConnectionStringOverride = null;
                }
            }
        }
    }
}
