using AGENTEWHATSAPP.Models;
using System;
using UTEIS;

namespace AGENTEWHATSAPP.Providers
{
    /// <summary>
    /// Instancia o provider escolhido na configuração do serviço.
    /// </summary>
    public static class IAProviderFactory
    {
        public static IIAProvider Criar(WhatsAppConfig config)
        {
            // The model is required; provider and key may be empty and are handled further on.
            if (string.IsNullOrWhiteSpace(config.IAModelo))
                throw new Exception("Modelo de IA não configurado (Config/IA/modelo no config.xml).");

            var apiKey = ResolverApiKey(config.IAApiKey);
            return MontarProvider(config.IAProvider, config.IAModelo, apiKey, config.IABaseUrl);
        }

        /// <summary>
        /// Instancia o provider a partir da tb_ia_configuracao (mesma fonte do agente
        /// comercial/webhook — a coluna api_key_encrypted é criptografada com UTEIS.UteisForms.Encripta).
        /// Mapeamento de provider unificado com <see cref="Criar"/>.
        /// </summary>
        public static IIAProvider CriarDeConfiguracaoTabela(POJOS.IAConfiguracao cfg)
        {
            if (cfg == null || string.IsNullOrWhiteSpace(cfg.modelo_padrao))
                throw new Exception("IA não configurada para essa empresa (tela Configuração do Assistente IA).");
            // Table keys are always decrypted with Desencripta, while config.xml keys use Decifrar
            // and only when they carry the "enc:" prefix; the two sources must not be mixed.
            var apiKey = string.IsNullOrWhiteSpace(cfg.api_key_encrypted) ? ""
                : UteisForms.Desencripta(cfg.api_key_encrypted);
            return MontarProvider(cfg.provider, cfg.modelo_padrao, apiKey, cfg.base_url);
        }

        /// <summary>
        /// Único ponto de mapeamento provider→classe — para não divergir no futuro.
        /// </summary>
        private static IIAProvider MontarProvider(string providerNome, string modelo, string apiKey, string baseUrl)
        {
            // Null-safe and case-insensitive matching, so " Gemini " and "GEMINI" both select
            // Gemini.
            switch ((providerNome ?? "").Trim().ToLowerInvariant())
            {
                case "claude":
                case "anthropic":
                    return new ClaudeProvider(modelo, apiKey, baseUrl);

                case "openai":
                case "chatgpt":
                    // The last argument is true only for the official OpenAI aliases and false for
                    // compatible services.
                    return new OpenAIProvider(modelo, apiKey, baseUrl, true);

                case "ollama":
                case "deepseek":
                case "groq":
                    // Todos esses usam a mesma API do OpenAI. Ollama não usa apiKey.
                    return new OpenAIProvider(modelo, apiKey, baseUrl, false);

                case "gemini":
                case "google":
                    return new GeminiProvider(modelo, apiKey, baseUrl);

                default:
                    // Se nada foi configurado mas baseUrl sugere OpenAI-compatível, usa ele
                    if (!string.IsNullOrWhiteSpace(baseUrl))
                        return new OpenAIProvider(modelo, apiKey, baseUrl, false);

                    throw new Exception("Provider de IA não suportado: '" + providerNome +
                        "'. Use: claude, openai, gemini, ollama (ou informe base_url de API compatível OpenAI).");
            }
        }

        /// <summary>
        /// Suporta prefixo "enc:" para guardar chave criptografada.
        /// </summary>
        private static string ResolverApiKey(string apiKey)
        {
            if (string.IsNullOrWhiteSpace(apiKey)) return "";
            apiKey = apiKey.Trim();
            // The prefix check ignores case, so "ENC:" also works. Substring(4) removes exactly
            // the four characters of the prefix.
            if (apiKey.StartsWith("enc:", StringComparison.OrdinalIgnoreCase))
                return UteisForms.Decifrar(apiKey.Substring(4));
            return apiKey;
        }
    }
}
