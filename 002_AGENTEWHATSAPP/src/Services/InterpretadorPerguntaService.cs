/*
 * Turns a customer's free-text question into a ComandoConsulta by asking the AI provider for a
 * JSON command and then checking it against a fixed list of query names. Interpretar builds a
 * system prompt from today's date and the catalogue text, and sends it through the provider
 * synchronously. It cuts the first-to-last brace span out of the reply and deserialises it. A
 * "menu" answer returns as is; everything else passes through ValidarParaFerramenta, which turns
 * an unknown name into "nao_entendi" and fills the period and top_n defaults. Dates are read only
 * in yyyy-MM-dd or d/M/yyyy form, both from the AI's parameters and from the question text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using AGENTEWHATSAPP.Models;
using AGENTEWHATSAPP.Providers;
using Newtonsoft.Json;

namespace AGENTEWHATSAPP.Services
{
    /// <summary>
    /// Transforma a pergunta do cliente num ComandoConsulta do catálogo seguro (a IA só escolhe a
    /// consulta e os parâmetros; quem consulta o banco é o CatalogoConsultasService).
    /// </summary>
    public class InterpretadorPerguntaService
    {
        #region Atributos
        private readonly IIAProvider _provider;
        private readonly int _maxTokens;

        /// <summary>Consultas que o CatalogoConsultasService.Executar atende, com a descrição dada à IA.</summary>
        private static readonly string[][] CATALOGO =
        {
            new[] { "faturamento", "total vendido (faturamento) no período" },
            new[] { "ticket_medio", "ticket médio das vendas do período" },
            new[] { "mais_vendidos", "ranking dos mais vendidos; dimensao: produto, grupo, secao, cliente, vendedor, rota, cidade; ordenar_por: quantidade|valor; top_n" },
            new[] { "vendas_forma_pagamento", "vendas por forma de pagamento" },
            new[] { "vendas_terminal", "vendas por caixa (terminal/turno)" },
            new[] { "comparativo_vendas", "vendas do período comparadas a outro (data_inicial_2/data_final_2; padrão mês anterior)" },
            new[] { "vendas_x_compras", "vendas comparadas com compras do período" },
            new[] { "margem_periodo", "margem de lucro do período" },
            new[] { "margem_produto", "margem de lucro por produto (top_n)" },
            new[] { "produtos_vendidos", "produtos vendidos no período (ordenar_por: valor|quantidade)" },
            new[] { "curva_abc", "curva ABC de produtos (ordenar_por: valor|quantidade)" },
            new[] { "notas_venda", "notas fiscais de venda do período" },
            new[] { "compras", "total comprado no período" },
            new[] { "mais_comprados", "ranking dos mais comprados; dimensao: produto, grupo, secao, fornecedor; top_n" },
            new[] { "produtos_por_fornecedor", "produtos de um fornecedor (termo = nome do fornecedor)" },
            new[] { "notas_compra", "notas fiscais de compra do período" },
            new[] { "contas_pagar", "contas a pagar em aberto por vencimento (detalhe: analitico para a lista)" },
            new[] { "contas_receber", "contas a receber em aberto por vencimento (detalhe: analitico para a lista)" },
            new[] { "clientes_devedores", "clientes com maior dívida (top_n)" },
            new[] { "dre", "DRE simplificado / lucro do período" },
            new[] { "fluxo_caixa", "fluxo de caixa previsto no período" },
            new[] { "movimento_caixa", "movimento diário dos caixas" },
            new[] { "conferencia_caixa", "conferência de caixa" },
            new[] { "estoque_produto", "estoque de um produto (termo = nome ou código de barras)" },
            new[] { "inventario", "inventário do estoque" },
            new[] { "ruptura", "produtos em ruptura (sem estoque)" },
            new[] { "produtos_sem_movimentacao", "produtos parados (dias sem venda)" },
            new[] { "produtos_margem_negativa", "produtos com custo acima do preço de venda" },
            new[] { "produtos_validade", "produtos vencendo nos próximos dias (dias)" },
            new[] { "promocoes_dia", "produtos em promoção hoje" },
            new[] { "alteracao_preco", "alterações de preço no período" },
            new[] { "danfe", "DANFE de uma nota (nota_numero, nota_serie, nota_modelo 55/65)" },
            new[] { "criar_relatorio_vendas", "criar relatório de vendas salvo no Gerador (campos, nome_relatorio)" },
            new[] { "criar_relatorio_notas", "criar relatório de notas fiscais salvo no Gerador (campos, nome_relatorio)" }
        };

        /// <summary>
        /// Finds candidate dates in the question, either year-first ISO or day/month/year with one-
        /// or two-digit day and month. Matches are only candidates: LerData still rejects
        /// impossible values such as day 31 of month 02.
        /// </summary>
        private static readonly Regex _rxData = new Regex(@"\b(\d{4}-\d{2}-\d{2}|\d{1,2}/\d{1,2}/\d{4})\b", RegexOptions.Compiled);
        #endregion

        public InterpretadorPerguntaService(IIAProvider provider, int maxTokens)
        {
            _provider = provider;
            // A zero or negative setting falls back to 1024, so maxTokens 0 sends 1024 while 2000
            // stays 2000.
            _maxTokens = maxTokens > 0 ? maxTokens : 1024;
        }

        /// <summary>
        /// Pede à IA o comando da pergunta. Devolve null quando a IA falha (respostaIA traz o erro);
        /// senão um comando com consulta do catálogo, "menu" ou "nao_entendi".
        /// </summary>
        public ComandoConsulta Interpretar(string pergunta, out IAResposta respostaIA)
        {
            // Today's date and weekday name (formatted in pt-BR) go into the prompt, so relative
            // periods in the question can be turned into concrete yyyy-MM-dd values.
            DateTime hoje = DateTime.Today;
            string system =
                "Você interpreta perguntas de um empresário sobre o ERP e responde SOMENTE um JSON " +
                "{\"consulta\":\"<nome>\",\"parametros\":{...}} sem nenhum outro texto.\n" +
                "Hoje é " + hoje.ToString("yyyy-MM-dd") + " (" + hoje.ToString("dddd", new CultureInfo("pt-BR")) + "). " +
                "Datas em yyyy-MM-dd em data_inicial/data_final (período da pergunta; sem período use hoje).\n" +
                "Use consulta=\"menu\" para saudações ou pedido de ajuda, e \"nao_entendi\" quando nenhuma consulta servir.\n\n" +
                DescricaoCatalogoParaFerramenta();

            // Blocks on the async provider call and sends a null question as empty text. A null or
            // failed response makes the method return null, leaving respostaIA for the caller to
            // log.
            respostaIA = _provider.EnviarMensagemAsync(system, pergunta ?? "", _maxTokens, 0m).GetAwaiter().GetResult();
            if (respostaIA == null || !respostaIA.sucesso) return null;

            ComandoConsulta comando = null;
            string conteudo = respostaIA.conteudo ?? "";
            // Taking the first '{' through the last '}' drops any text wrapped around the JSON. A
            // reply with no braces, or with unparsable JSON, leaves comando null, which
            // ValidarParaFerramenta turns into "nao_entendi".
            int ini = conteudo.IndexOf('{');
            int fim = conteudo.LastIndexOf('}');
            if (ini >= 0 && fim > ini)
            {
                try { comando = JsonConvert.DeserializeObject<ComandoConsulta>(conteudo.Substring(ini, fim - ini + 1)); }
                catch { comando = null; }
            }
            // "menu" is matched ignoring case and surrounding spaces, and is returned before
            // validation because it is not a catalogue name and would otherwise become
            // "nao_entendi". Its parameters therefore get no date or top_n defaults.
            if (comando != null && string.Equals((comando.consulta ?? "").Trim(), "menu", StringComparison.OrdinalIgnoreCase))
            {
                comando.consulta = "menu";
                return comando;
            }
            return ValidarParaFerramenta(comando, pergunta);
        }

        /// <summary>
        /// Confere o comando escolhido pela IA: consulta fora do catálogo vira "nao_entendi"; parametros
        /// sempre preenchido com data_inicial/data_final (yyyy-MM-dd; as datas escritas na pergunta, ou
        /// hoje) e top_n (10).
        /// </summary>
        public ComandoConsulta ValidarParaFerramenta(ComandoConsulta comando, string pergunta)
        {
            if (comando == null) comando = new ComandoConsulta();
            string nome = (comando.consulta ?? "").Trim().ToLowerInvariant();
            // Names are compared exactly after trimming and lower-casing, so " Faturamento "
            // becomes "faturamento", while an empty name or one not in CATALOGO becomes
            // "nao_entendi".
            comando.consulta = Array.Exists(CATALOGO, c => c[0] == nome) ? nome : "nao_entendi";
            if (comando.parametros == null) comando.parametros = new ParametrosConsulta();
            ParametrosConsulta p = comando.parametros;

            // Datas escritas na pergunta valem quando a IA não mandou datas legíveis.
            List<DateTime> datas = new List<DateTime>();
            // Each regex hit is parsed with LerData and hits that fail are dropped, so datas keeps
            // only valid dates in the order they appear in the question.
            foreach (Match m in _rxData.Matches(pergunta ?? ""))
            {
                DateTime d;
                if (LerData(m.Value, out d)) datas.Add(d);
            }
            DateTime di, df;
            // A missing or unreadable AI date gives way to the question's dates. data_inicial
            // takes the first written date or today; data_final takes the second written date or
            // else data_inicial, so a single written date yields a one-day period.
            if (!LerData(p.data_inicial, out di)) di = datas.Count > 0 ? datas[0] : DateTime.Today;
            if (!LerData(p.data_final, out df)) df = datas.Count > 1 ? datas[1] : di;
            p.data_inicial = di.ToString("yyyy-MM-dd");
            p.data_final = df.ToString("yyyy-MM-dd");
            // A missing, zero or negative top_n becomes 10; a positive value such as 5 is kept.
            if (!p.top_n.HasValue || p.top_n.Value <= 0) p.top_n = 10;
            return comando;
        }

        /// <summary>Lista das consultas do catálogo (nome: descrição), para o prompt e para a ferramenta consultar_erp.</summary>
        public string DescricaoCatalogoParaFerramenta()
        {
            // Each entry becomes a line "- nome: descrição" in CATALOGO order, followed by one
            // line naming the accepted parameters. Interpretar appends this text to the system
            // prompt.
            StringBuilder sb = new StringBuilder("Consultas do catálogo (nome: descrição):\n");
            foreach (string[] c in CATALOGO) sb.Append("- ").Append(c[0]).Append(": ").Append(c[1]).Append("\n");
            sb.Append("Parâmetros: data_inicial, data_final (yyyy-MM-dd), top_n, ordenar_por, dimensao, detalhe, termo, dias, formato ('pdf').");
            return sb.ToString();
        }

        private static bool LerData(string texto, out DateTime data)
        {
            // Only the two exact formats are accepted, under the invariant culture; d/M/yyyy also
            // takes two-digit day and month. A null value becomes empty text and is rejected.
            return DateTime.TryParseExact((texto ?? "").Trim(), new[] { "yyyy-MM-dd", "d/M/yyyy" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out data);
        }
    }
}
