using System;
using System.Collections.Generic;
using System.Xml;

namespace AGENTEWHATSAPP.Models
{
    /// <summary>
    /// Resultado estruturado da interpretação da mensagem do cliente pela IA.
    /// </summary>
    public class ComandoConsulta
    {
        /// <summary>vendas_do_dia, vendas_mes, vendas_periodo, compras, notas, danfe, produtos_mais_vendidos, estoque, cliente, resumo, ajuda, desconhecido</summary>
        public string consulta { get; set; }
        /// <summary>
        /// May be null when the interpretation yields no parameters.
        /// </summary>
        public ParametrosConsulta parametros { get; set; }
    }

    public class ParametrosConsulta
    {
        public string data_inicial { get; set; }      // yyyy-MM-dd
        public string data_final { get; set; }
        public string data_inicial_2 { get; set; }    // período 2 para consultas comparativas (this_month/last_month)
        public string data_final_2 { get; set; }
        /// <summary>
        /// Nullable so an absent value is distinguishable from zero.
        /// </summary>
        public int? top_n { get; set; }               // produtos_mais_vendidos: quantidade
        public string ordenar_por { get; set; }       // "quantidade" (default) | "valor"
        public string dimensao { get; set; }          // vendedor, transportadora, regiao, classe_cliente, emitente, cliente
        public string detalhe { get; set; }           // "resumido" (default) ou "detalhado" (com lista completa)
        public string termo { get; set; }             // busca livre
        /// <summary>
        /// Nullable so an absent value is distinguishable from zero.
        /// </summary>
        public int? dias { get; set; }               // sem venda há N dias
        public string formato { get; set; }          // "csv" quando pedir arquivo/planilha/excel, "texto" (default)
        public string nota_modelo { get; set; }       // "55" NF-e (DANFE), "57" CT-e — danfe
        public string nota_numero { get; set; }       // número da nota — danfe
        public string nota_serie { get; set; }
        public List<string> campos { get; set; }      // picklist de colunas para relatorio_dinamico
        public string tipo_data { get; set; }         // data_emissao | periodo ; relatorio_dinamico
        public string nome_relatorio { get; set; }    // relatorio_salvo
        public string abc_classe { get; set; }        // curva_abc (Geral): filtrar por classe A, B, C ou sem classificação
    }

    // --------- Conteúdo multimodal da mensagem (bloco tipado, formato neutro entre providers) ---------

    public enum IABlocoTipo { Texto, Imagem, Documento, ToolUse, ToolResult }

    /// <summary>
    /// Bloco de uma mensagem do histórico/conversa. Um mesmo modelo cobre os papéis de
    /// dialogação suportados pelos providers modernos:
    ///   - Texto: texto comum (usuário ou resposta final do assistente).
    ///   - Imagem/Documento: anexos multimodais que o assistente visualizou na mensagem do usuário.
    ///   - ToolUse: o assistente escolheu invocar uma ferramenta (vai no turno do "assistant").
    ///   - ToolResult: o sistema devolve o resultado da ferramenta (vai num turno "user" fabricado).
    /// </summary>
    public class IABloco
    {
        public IABlocoTipo Tipo { get; set; }
        public string Texto { get; set; }             // Texto: conteúdo; ToolResult: saída da ferramenta
        public string Mime { get; set; }              // Imagem/Documento
        public string Base64 { get; set; }            // Imagem/Documento
        public string Nome { get; set; }              // Imagem/Documento: nome do arquivo (referência)
        public string ToolUseId { get; set; }         // ToolUse / ToolResult: id para casar pedido e resposta
        public string ToolNome { get; set; }          // ToolUse: nome da ferramenta
        public string ToolInputJson { get; set; }     // ToolUse: argumentos em JSON
        /// <summary>
        /// Carried alongside the call so it can be returned with the same ToolUse on the next turn.
        /// </summary>
        public string AssinaturaPensamento { get; set; } // ToolUse: assinatura associada à chamada (opcional)

        public static IABloco DeTexto(string texto) { return new IABloco { Tipo = IABlocoTipo.Texto, Texto = texto }; }
        public static IABloco DeImagem(string mime, string base64) { return new IABloco { Tipo = IABlocoTipo.Imagem, Mime = mime, Base64 = base64 }; }
        public static IABloco DeDocumento(string mime, string base64, string nome) { return new IABloco { Tipo = IABlocoTipo.Documento, Mime = mime, Base64 = base64, Nome = nome }; }
        public static IABloco DeToolUse(string id, string nome, string inputJson, string assinaturaPensamento = null) { return new IABloco { Tipo = IABlocoTipo.ToolUse, ToolUseId = id, ToolNome = nome, ToolInputJson = inputJson, AssinaturaPensamento = assinaturaPensamento }; }
        public static IABloco DeToolResult(string toolUseId, string toolNome, string conteudo) { return new IABloco { Tipo = IABlocoTipo.ToolResult, ToolUseId = toolUseId, ToolNome = toolNome, Texto = conteudo }; }
    }

    /// <summary>
    /// Mensagem de conversa num dos papéis fixados pelos providers: "user" ou "assistant".
    /// (Mensagens de sistema ficam separadas, no system prompt.) Neutra: cada provider
    /// traduz para o formato do próprio protocolo.
    /// </summary>
    public class IAMensagem
    {
        public string Papel { get; set; }             // "user" | "assistant"
        public List<IABloco> Blocos { get; set; }

        /// <summary>
        /// Parameterless construction always starts with an empty block list, so Blocos is not null
        /// by default.
        /// </summary>
        public IAMensagem() { Blocos = new List<IABloco>(); }

        /// <summary>
        /// The params array is copied into a new list; passing no blocks gives an empty message.
        /// </summary>
        public static IAMensagem Usuario(params IABloco[] blocos) { return new IAMensagem { Papel = "user", Blocos = new List<IABloco>(blocos) }; }
        public static IAMensagem Assistente(params IABloco[] blocos) { return new IAMensagem { Papel = "assistant", Blocos = new List<IABloco>(blocos) }; }
        public static IAMensagem UsuarioTexto(string texto) { return IAMensagem.Usuario(IABloco.DeTexto(texto)); }
        public static IAMensagem AssistenteTexto(string texto) { return IAMensagem.Assistente(IABloco.DeTexto(texto)); }
    }

    /// <summary>Descrição de uma ferramenta exposta ao modelo (nome, descrição e JSON Schema de argumentos).</summary>
    public class IATool
    {
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public string ParametrosJsonSchema { get; set; }
    }

    /// <summary>Chamada de ferramenta pedida pelo modelo na resposta.</summary>
    public class IAToolCall
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public string ArgumentosJson { get; set; }
        public string AssinaturaPensamento { get; set; }
    }

    /// <summary>
    /// Anexo multimodal que chega junto da mensagem principal de entrada (imagem, vídeo,
    /// áudio, documento). O provider converte este objeto no bloco tipado adequado — hoje
    /// imagens viram bloco Imagem (visão), documentos viram bloco Documento, e demais mídias
    /// ainda não são consumíveis (caller deve rebaixar para texto).
    /// </summary>
    public class AnexoEntrada
    {
        public byte[] Bytes { get; set; }
        public string Mime { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// Case-sensitive prefix test: "IMAGE/PNG" does not count as an image.
        /// </summary>
        public bool EhImagem { get { return Mime != null && Mime.StartsWith("image/"); } }
    }

    /// <summary>
    /// Anexo emitido pelo agente junto da resposta principal (PDF de NF-e, XML SEFAZ,
    /// ZIP com ambos, imagem de QR code, etc).
    /// </summary>
    public class AnexoResposta
    {
        public byte[] Bytes { get; set; }
        public string Mime { get; set; }          // ex.: "application/pdf", "application/zip", "image/png"
        public string Nome { get; set; }          // nome de exibição no WhatsApp (ex.: "NF-e 000123.pdf")
        public string Legenda { get; set; }       // texto associado ao anexo (opcional)
    }

    /// <summary>Resposta da interface de geração de imagem.</summary>
    public class IAImagemResposta
    {
        public bool Sucesso { get; set; }
        public byte[] Bytes { get; set; }
        public string Mime { get; set; }
        public string Erro { get; set; }

        public static IAImagemResposta ComErro(string erro) { return new IAImagemResposta { Sucesso = false, Erro = erro }; }
    }

    /// <summary>Resposta de uma chamada de IA (qualquer provider).</summary>
    public class IAResposta
    {
        public bool sucesso { get; set; }
        public string conteudo { get; set; }
        public string erro { get; set; }
        public string modelo { get; set; }
        public int tokens_input { get; set; }
        public int tokens_output { get; set; }
        public decimal custo_usd { get; set; }
        public int tempo_ms { get; set; }

        /// <summary>Preenchido quando o modelo escolheu invocar ferramentas. Casa com `tool_use_id` da mensagem seguinte.</summary>
        public List<IAToolCall> tool_calls { get; set; }
        /// <summary>"end_turn" (resposta final) | "tool_use" (modelo invocou ferramentas). Vazio em APIs antigas.</summary>
        public string stop_reason { get; set; }

        /// <summary>True quando o modelo pediu para invocar ferramentas (conversa segue mais um turno).</summary>
        public bool RequerFerramenta { get { return tool_calls != null && tool_calls.Count > 0; } }
    }

    // ---------------------------------------------------------------------
    // Mensagens recebidas do WhatsApp
    // ---------------------------------------------------------------------
    public class MensagemRecebida
    {
        public string Instancia { get; set; }   // instancia Evolution (1 por empresa)
        public string Telefone { get; set; }    // ex.: 5511999998888 (sem sufixo @s.whatsapp.net)
        public string Texto { get; set; }       // texto informado OU legenda da imagem (caso exista)
        public DateTime DataRecebida { get; set; }
    }

    /// <summary>Resposta do agente: texto simples, PDF principal e/ou lista de anexos.</summary>
    public class RespostaAgente
    {
        public string Texto { get; set; }
        public byte[] Pdf { get; set; }
        public string NomeArquivo { get; set; }
        public string Legenda { get; set; }
        public List<AnexoResposta> Anexos { get; set; }

        /// <summary>
        /// A zero-length array counts as no PDF.
        /// </summary>
        public bool TemPdf { get { return Pdf != null && Pdf.Length != 0; } }
        public bool TemAnexos { get { return Anexos != null && Anexos.Count > 0; } }

        public static RespostaAgente DeTexto(string texto) { return new RespostaAgente { Texto = texto }; }
        public static RespostaAgente ComPdf(byte[] pdf, string nomeArquivo, string legenda) { return new RespostaAgente { Pdf = pdf, NomeArquivo = nomeArquivo, Legenda = legenda }; }

        public void AdicionarAnexo(AnexoResposta anexo)
        {
            // Null or empty attachments are silently ignored, so TemAnexos stays false for them.
            if (anexo == null || anexo.Bytes == null || anexo.Bytes.Length == 0) return;
            if (Anexos == null) Anexos = new List<AnexoResposta>();
            Anexos.Add(anexo);
            // O primeiro PDF adicionado também passa a ser o PDF principal.
            if (Pdf == null && anexo.Mime == "application/pdf")
            {
                Pdf = anexo.Bytes;
                NomeArquivo = anexo.Nome;
                Legenda = anexo.Legenda;
            }
        }

        public string ParaLog()
        {
            // When a PDF exists the log shows the file and caption instead of the text, even if
            // Texto is also set.
            if (TemPdf) return "[PDF] " + NomeArquivo + (string.IsNullOrEmpty(Legenda) ? "" : " — " + Legenda);
            return Texto;
        }
    }

    // ------------------------------------------------------------
    // Config do MonitorWPP (C:\ConfigNorlarix\MonitorWPP_Config.xml)
    // ------------------------------------------------------------
    public class WhatsAppConfig
    {
        public int PortaWebhook { get; set; }          // porta do servidor HTTP do C#
        public string WebhookToken { get; set; }       // token compartilhado C# <-> Node
        // modo: "local" = Node+C# no mesmo servidor do cliente; "nuvem" = Node na VPS, C# na rede do cliente
        public string Modo { get; set; }
        // opções do modo nuvem
        public string NuvemUrl { get; set; }
        public string NuvemClienteId { get; set; }
        public string NuvemToken { get; set; }
        public int NuvemPollTimeout { get; set; }
        // Opções do modo LOCAL: configura-se AQUI uma vez. Em modo nuvem estas opções não são usadas
        // (o servidor do endpoint detém o Evolution).
        public string EvolutionBaseUrl { get; set; }
        public string EvolutionApiKey { get; set; }
        public string EvolutionVersao { get; set; }    // "1" | "2"
        public bool EhNuvem { get { return string.Equals(Modo, "nuvem", StringComparison.OrdinalIgnoreCase); } }
        public string IAProvider { get; set; }          // "claude" | "openai" | "gemini" | "ollama"
        public string IAModelo { get; set; }
        public string IAApiKey { get; set; }
        public string IABaseUrl { get; set; }
        public int IAMaxTokens { get; set; }
        public int LimiteMensagensPorHora { get; set; }
        // Geração de DANFE/XML em PDF: caminho do executável auxiliar
        // e do diretório dos provedores ACBr. Vazio = função desabilitada.
        public string DanfeHelperPath { get; set; }
        public string DanfeAcbrDir { get; set; }
        /// <summary>True quando o helper está configurado (permite geração de DANFE).</summary>
        public bool DanfeDisponivel { get { return !string.IsNullOrWhiteSpace(DanfeHelperPath); } }
        public List<EmpresaWhatsAppConfig> Empresas { get; set; }

        public WhatsAppConfig()
        {
            PortaWebhook = 8095;
            Modo = "local";
            NuvemPollTimeout = 30;
            EvolutionVersao = "2";
            IAMaxTokens = 1024;
            LimiteMensagensPorHora = 30;
            Empresas = new List<EmpresaWhatsAppConfig>();
        }

        public static WhatsAppConfig CarregarDeXml(string caminho)
        {
            var cfg = new WhatsAppConfig();
            var xml = new XmlDocument();
            xml.Load(caminho);

            cfg.PortaWebhook = LerInt(xml, "Config/porta_webhook", 8095);
            cfg.WebhookToken = LerTexto(xml, "Config/webhook_token");
            var modo = LerTexto(xml, "Config/modo");
            // Any value other than "nuvem" (any case), including empty or misspelled, falls back
            // to "local".
            cfg.Modo = string.Equals(modo, "nuvem", StringComparison.OrdinalIgnoreCase) ? "nuvem" : "local";
            // Trailing slashes are trimmed so later paths can be appended with a leading "/".
            cfg.NuvemUrl = (LerTexto(xml, "Config/Nuvem/vps_url") ?? "").TrimEnd('/');
            cfg.NuvemClienteId = LerTexto(xml, "Config/Nuvem/cliente_id");
            cfg.NuvemToken = LerTexto(xml, "Config/Nuvem/token");
            cfg.NuvemPollTimeout = LerInt(xml, "Config/Nuvem/poll_timeout", 30);
            cfg.EvolutionBaseUrl = LerTexto(xml, "Config/Evolution/base_url");
            cfg.EvolutionApiKey = LerTexto(xml, "Config/Evolution/api_key");
            cfg.EvolutionVersao = LerTexto(xml, "Config/Evolution/versao");
            // A present but blank versao element still yields "2", matching the constructor
            // default.
            if (string.IsNullOrWhiteSpace(cfg.EvolutionVersao)) cfg.EvolutionVersao = "2";
            cfg.IAProvider = LerTexto(xml, "Config/IA/provider");
            cfg.IAModelo = LerTexto(xml, "Config/IA/modelo");
            cfg.IAApiKey = LerTexto(xml, "Config/IA/api_key");
            cfg.IABaseUrl = LerTexto(xml, "Config/IA/base_url");
            cfg.IAMaxTokens = LerInt(xml, "Config/IA/max_tokens", 1024);
            // LerInt falls back to the default for missing, non-numeric, zero or negative values,
            // e.g. "0" becomes 30.
            cfg.LimiteMensagensPorHora = LerInt(xml, "Config/limite_mensagens_por_hora", 30);
            cfg.DanfeHelperPath = LerTexto(xml, "Config/Danfe/helper_path");
            cfg.DanfeAcbrDir = LerTexto(xml, "Config/Danfe/acbr_dir");

            var nos = xml.SelectNodes("Config/Empresas/Empresa");
            if (nos != null)
            {
                foreach (XmlNode no in nos)
                {
                    var noId = no.SelectSingleNode("empresa_id");
                    // Companies without an empresa_id element are skipped; a non-numeric id throws
                    // from Convert.ToInt32 and aborts loading.
                    if (noId == null) continue;

                    var emp = new EmpresaWhatsAppConfig
                    {
                        EmpresaId = Convert.ToInt32(noId.InnerText),
                        ConnectionString = LerTextoNode(no, "connection_string"),
                        EvolutionInstancia = LerTextoNode(no, "evolution_instancia")
                    };

                    var nosNum = no.SelectNodes("NumerosAutorizados/numero");
                    if (nosNum != null)
                        foreach (XmlNode numero in nosNum)
                        {
                            var limpo = SomenteDigitos(numero.InnerText);
                            // Numbers are normalized to digits only, e.g. "+55 (11) 99999-8888"
                            // becomes "5511999998888"; entries with no digits are dropped.
                            if (!string.IsNullOrEmpty(limpo)) emp.NumerosAutorizados.Add(limpo);
                        }

                    cfg.Empresas.Add(emp);
                }
            }
            return cfg;
        }

        public static void CriarConfigPadrao(string caminho)
        {
            using (var writer = new XmlTextWriter(caminho, System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("Config");
                writer.WriteElementString("porta_webhook", "8095");
                // Each generated file gets a fresh random token in 32-digit hex form without
                // hyphens.
                writer.WriteElementString("webhook_token", Guid.NewGuid().ToString("N"));
                writer.WriteComment(" modo: local (Node+C# no mesmo servidor) ou nuvem (WhatsApp na VPS) ");
                writer.WriteElementString("modo", "local");

                writer.WriteStartElement("Nuvem");
                writer.WriteComment(" usado só quando modo=nuvem — o C# conecta de saída na VPS ");
                writer.WriteElementString("vps_url", "https://sua-vps.exemplo.com.br");
                writer.WriteElementString("cliente_id", "cliente01");
                writer.WriteElementString("token", "TOKEN_DO_CLIENTE");
                writer.WriteElementString("poll_timeout", "30");
                writer.WriteEndElement();

                writer.WriteStartElement("Evolution");
                writer.WriteElementString("base_url", "http://localhost:8080");
                writer.WriteElementString("api_key", "SUA_APIKEY_EVOLUTION");
                writer.WriteElementString("versao", "2");
                writer.WriteEndElement();

                writer.WriteStartElement("IA");
                writer.WriteComment(" provider: claude | openai | gemini | ollama (base_url vazio = padrão do provider) ");
                writer.WriteComment(" gemini free: provider=gemini, modelo=gemini-2.0-flash, api_key=<chave grátis Google AI Studio> ");
                writer.WriteComment(" api_key: texto puro ou enc:XXXX (cifrado com UteisForms.Cifrar) ");
                writer.WriteElementString("provider", "claude");
                writer.WriteElementString("modelo", "claude-haiku-4-5");
                writer.WriteElementString("api_key", "");
                writer.WriteElementString("base_url", "");
                writer.WriteElementString("max_tokens", "1024");
                writer.WriteEndElement();

                writer.WriteElementString("limite_mensagens_por_hora", "30");
                writer.WriteStartElement("Empresas");
                writer.WriteStartElement("Empresa");
                writer.WriteElementString("empresa_id", "1");
                writer.WriteElementString("connection_string", "");
                writer.WriteElementString("evolution_instancia", "empresa01");
                writer.WriteStartElement("NumerosAutorizados");
                writer.WriteElementString("numero", "5511999998888");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                // Writes a template file; existing content at the path is overwritten.
                writer.Close();
            }
        }

        public EmpresaWhatsAppConfig LocalizarEmpresaPorInstancia(string instancia)
        {
            if (string.IsNullOrEmpty(instancia)) return null;
            foreach (var emp in Empresas)
                if (string.Equals(emp.EvolutionInstancia, instancia, StringComparison.OrdinalIgnoreCase)) return emp;
            return null;
        }

        public static string SomenteDigitos(string valor)
        {
            if (string.IsNullOrEmpty(valor)) return "";
            var sb = new System.Text.StringBuilder();
            // char.IsDigit also accepts non-ASCII Unicode decimal digits.
            foreach (var c in valor) if (char.IsDigit(c)) sb.Append(c);
            return sb.ToString();
        }

        private static string LerTexto(XmlDocument xml, string xpath)
        {
            var no = xml.SelectSingleNode(xpath);
            // Missing nodes read as "" rather than null, unlike LerTextoNode below.
            return no == null ? "" : no.InnerText.Trim();
        }

        private static string LerTextoNode(XmlNode pai, string nome)
        {
            var no = pai.SelectSingleNode(nome);
            var valor = no != null ? no.InnerText.Trim() : "";
            // Blank or missing child values become null, so callers must treat null and empty
            // alike.
            return string.IsNullOrWhiteSpace(valor) ? null : valor;
        }

        private static int LerInt(XmlDocument xml, string xpath, int padrao)
        {
            int valor;
            return int.TryParse(LerTexto(xml, xpath), out valor) && valor > 0 ? valor : padrao;
        }

    }
}
