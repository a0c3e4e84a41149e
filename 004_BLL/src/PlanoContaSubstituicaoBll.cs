/*
 * Turns a spreadsheet of a new chart of accounts into a tree of accounts, suggests where each
 * current account should go, and saves the replacement. The flow is LerArquivo, then
 * DetectarColunas, then Converter, which rebuilds the tree through Recalcular and Numerar using
 * DescobrirPai to find parents. After that, CarregarContasAtuais and SugerirDestinos pair the old
 * accounts with new ones. Aplicar runs Validar again before anything is written. Recalcular
 * rebuilds codes, types, classifications and errors on every call, but keeps values whose Manual
 * flags are set, so the screen can call it again after each edit.
 */
using DAO;
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using UTEIS;

namespace BLL
{
    /// <summary>
    /// Regras da tela "Substituição do plano de contas" (FrmSubstituirPlanoContas):
    /// leitura do plano novo (planilha), recálculo de hierarquia/classificação,
    /// sugestões de destino das contas atuais e aplicação da substituição.
    /// </summary>
    public class PlanoContaSubstituicaoBll
    {
        /// <summary>
        /// Root codes have 2 characters and each level adds ".NNN" (4 characters), so the lengths
        /// are 2, 6, 10, 14 and 18; 18 is the fifth level.
        /// </summary>
        private const int TamanhoMaximoCodigo = 18;                                  // 5 níveis de 999 subcontas cada
        /// <summary>
        /// Reading the spreadsheet is handed to PlanoContaConciliacaoBll, and its Normalizar is
        /// also used below to compare descriptions.
        /// </summary>
        private readonly PlanoContaConciliacaoBll _leitor = new PlanoContaConciliacaoBll();

        public DataTable LerArquivo(string caminho)
        {
            return _leitor.LerArquivo(caminho);
        }

        /// <summary>Detecta a coluna do código (maior número de códigos válidos) e a coluna da descrição.</summary>
        public void DetectarColunas(DataTable dt, out int colCodigo, out int colDescricao)
        {
            // If no column holds a valid code, both outputs stay -1 and the method returns early;
            // Converter then rejects these values.
            colCodigo = -1;
            colDescricao = -1;
            var melhor = 0;
            for (var i = 0; i < dt.Columns.Count; i++)
            {
                var c = i;
                var qtd = dt.Rows.Cast<DataRow>().Count(r => EhCodigo(Convert.ToString(r[c])));
                if (qtd > melhor) { melhor = qtd; colCodigo = i; }
            }
            if (colCodigo < 0) return;

            melhor = 0;
            // The description column is scored only on rows whose code cell is valid, and a cell
            // counts only if it holds at least two letters. On equal scores the column closer to
            // the code column wins; a column scoring zero is never chosen.
            for (var i = 0; i < dt.Columns.Count; i++)
            {
                if (i == colCodigo) continue;
                var cc = colCodigo;
                var qtd = dt.Rows.Cast<DataRow>().Count(r => EhCodigo(Convert.ToString(r[cc])) && Regex.IsMatch(Convert.ToString(r[i]).Trim(), @"\p{L}.*\p{L}"));
                if (qtd > melhor || (qtd == melhor && qtd > 0 && Math.Abs(i - colCodigo) < Math.Abs(colDescricao - colCodigo)))
                {
                    melhor = qtd;
                    colDescricao = i;
                }
            }
        }

        /// <summary>Lê a planilha e monta as contas do plano novo, já com a hierarquia recalculada.</summary>
        public ResultadoLeituraPlano Converter(DataTable dt, int colCodigo, int colDescricao)
        {
            if (colCodigo < 0) throw new Exception("Informe a coluna do código da conta.");
            if (colDescricao < 0) throw new Exception("Informe a coluna da descrição da conta.");

            var resultado = new ResultadoLeituraPlano();
            var iniciado = false;

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                var codigo = Convert.ToString(dt.Rows[i][colCodigo]).Trim();
                // Cells with one letter per character are joined first, then any run of two or
                // more spaces becomes one space.
                var descricao = Regex.Replace(CompactarLetrasEspacadas(Convert.ToString(dt.Rows[i][colDescricao]).Trim()), @"\s{2,}", " ");

                // Plain numbers of 1 to 4 digits are accepted as top-level codes, which EhCodigo
                // alone would reject.
                if (!EhCodigo(codigo) && !Regex.IsMatch(codigo, @"^\d{1,4}$"))
                {
                    // Rows before the first code (headers) are skipped silently. After that, a
                    // skipped row with text adds a warning naming the last accepted code.
                    if (iniciado && descricao.Length > 0)
                        resultado.Avisos.Add($"Linha sem código ignorada (depois de {resultado.Contas[resultado.Contas.Count - 1].CodGerencial}): \"{descricao}\"");
                    continue;
                }

                iniciado = true;
                // Linha is 1-based, so it matches the spreadsheet row the user sees.
                resultado.Contas.Add(new ContaNovaPlano { Linha = i + 1, CodGerencial = codigo, Descricao = descricao });
            }

            if (resultado.Contas.Count == 0) throw new Exception("Nenhuma conta encontrada na coluna de código escolhida.");

            Recalcular(resultado.Contas);
            return resultado;
        }

        /// <summary>
        /// Needs at least two digit blocks joined by '.' or '-', e.g. "1.01" or "3-2-1"; "1" and
        /// "1." fail.
        /// </summary>
        private static bool EhCodigo(string v) => Regex.IsMatch((v ?? "").Trim(), @"^\d+([.\-]\d+)+$");

        /// <summary>
        /// Also accepts a root code of 1 to 4 digits, such as "3" or "1200".
        /// </summary>
        private static bool EhCodigoOuRaiz(string v)
        {
            return EhCodigo(v) || Regex.IsMatch((v ?? "").Trim(), @"^\d{1,4}$");
        }

        /// <summary>Desfaz texto com uma letra por célula: 'G A R D A L H A S' vira 'GARDALHAS'.</summary>
        private static string CompactarLetrasEspacadas(string nome)
        {
            // separador entre palavras = 3+ espaços
            if (!Regex.IsMatch(nome, @"^(\S\s+)+\S$") || nome.Replace(" ", "").Length <= 2) return nome;
            var partes = Regex.Split(nome, @"\s{3,}");
            return string.Join(" ", partes.Select(p => p.Replace(" ", "")));
        }

        /// <summary>Recalcula hierarquia, código CODIGO_CONTA, tipo, classificação e erros, mantendo o que foi editado manualmente.</summary>
        public List<ContaNovaPlano> Recalcular(List<ContaNovaPlano> contas)
        {
            // indexação e pai pela conta pai informada
            var porCodigo = new Dictionary<string, ContaNovaPlano>(StringComparer.OrdinalIgnoreCase);
            // Only the first account with a given code is indexed (case-insensitive). Later copies
            // are recorded here, and all copies get the "repetido" error further down.
            var duplicados = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var c in contas)
            {
                c.CodGerencial = (c.CodGerencial ?? "").Trim();
                c.Descricao = (c.Descricao ?? "").Trim();
                if (porCodigo.ContainsKey(c.CodGerencial)) duplicados.Add(c.CodGerencial);
                else porCodigo[c.CodGerencial] = c;
            }
            foreach (var c in contas)
            {
                // A parent set by hand is kept. Any other parent is found again from the code's
                // prefixes each time this runs.
                if (!c.PaiManual) c.CodGerencialPai = DescobrirPai(c.CodGerencial, porCodigo);
                if (string.IsNullOrWhiteSpace(c.CodGerencialPai)) c.CodGerencialPai = null;
            }

            var filhos = contas.ToDictionary(c => c, c => new List<ContaNovaPlano>());
            var raizes = new List<ContaNovaPlano>();
            foreach (var c in contas)
            {
                c.Erro = null;
                // An account whose parent code is missing from the sheet, or points to itself, is
                // treated as a root. In the missing case it also gets an error.
                if (c.CodGerencialPai != null && porCodigo.TryGetValue(c.CodGerencialPai, out var pai) && !ReferenceEquals(pai, c))
                    filhos[pai].Add(c);
                else
                {
                    if (c.CodGerencialPai != null) c.Erro = $"Conta pai {c.CodGerencialPai} não existe";
                    raizes.Add(c);
                }
            }

            // números recalculados na ordem do plano original
            var ordenada = new List<ContaNovaPlano>();
            var visitados = new HashSet<ContaNovaPlano>();
            for (var i = 0; i < raizes.Count; i++)
                Numerar(raizes[i], (i + 1).ToString("00"), "", null, false, filhos, ordenada, visitados);

            // contas que caíram fora de qualquer raiz (ciclo de conta pai) ficam sem código
            foreach (var c in contas.Where(c => !visitados.Contains(c)))
            {
                c.CodConta = null;
                c.CodPai = null;
                c.Erro = $"Conta pai forma um ciclo ({c.CodGerencialPai})";
                ordenada.Add(c);
            }
            // Only the 100th root is marked. Numerar still gives it the 3-digit code "100".
            if (raizes.Count > 99) raizes[99].Erro = "Mais de 99 contas no primeiro nível";

            // Only the first rule that fails is stored, and errors set earlier (missing parent,
            // cycle) take priority. A duplicated code marks both the first and the later copies.
            foreach (var c in ordenada)
            {
                if (c.Erro != null) continue;
                if (duplicados.Contains(c.CodGerencial)) c.Erro = "Código " + c.CodGerencial + " repetido na planilha";
                else if (!EhCodigoOuRaiz(c.CodGerencial)) c.Erro = "Código inválido";
                else if (c.Descricao.Length == 0) c.Erro = "Descrição vazia";
                else if (c.CodConta != null && c.CodConta.Length > TamanhoMaximoCodigo) c.Erro = "Mais de 5 níveis";
                else if (c.CodConta != null && c.CodConta.Length == TamanhoMaximoCodigo && c.Tipo == "S") c.Erro = "O 5º nível não pode ter subcontas";
                else if (filhos[c].Count > 999) c.Erro = "Mais de 999 subcontas";
                else if (c.Classificacao != "R" && c.Classificacao != "D" && c.Classificacao != "M") c.Erro = "Classificação deve ser R, D ou M";
            }

            // The caller's list is refilled in place, in tree order, and the same instance is
            // returned.
            contas.Clear();
            contas.AddRange(ordenada);
            return contas;
        }

        private static void Numerar(ContaNovaPlano c, string codigo, string codPai, ContaNovaPlano pai, bool patrimonial,
            Dictionary<ContaNovaPlano, List<ContaNovaPlano>> filhos, List<ContaNovaPlano> ordenada, HashSet<ContaNovaPlano> visitados)
        {
            // The visited set also stops an account from being numbered twice.
            if (!visitados.Add(c)) return; // ciclo de conta pai: ignora para não travar a recursão
            c.CodConta = codigo;
            c.CodPai = codPai;
            c.Tipo = filhos[c].Count > 0 ? "S" : "A";
            // The patrimonial flag passes down to all descendants. It is set when the description
            // contains the whole word ATIVO, PASSIVO or PATRIMONIO, unless it also holds a revenue
            // or expense keyword.
            patrimonial = patrimonial
                || (Regex.IsMatch(PlanoContaConciliacaoBll.Normalizar(c.Descricao), @"\b(ATIVO|PASSIVO|PATRIMONIO)\b")
                    && ClassificacaoPelaDescricao(c.Descricao) == "M");

            if (!c.ClassificacaoManual)
                c.Classificacao = pai != null && pai.Classificacao != "M" ? pai.Classificacao : (patrimonial ? "M" : ClassificacaoPelaDescricao(c.Descricao));
            if (!c.TipoDespesaManual)
                c.TipoDespesa = c.Classificacao == "D" ? (pai != null && pai.Classificacao == "D" && pai.TipoDespesa == "F" ? "F" : "V") : "";
            if (!c.ExibirDreManual)
                c.ExibirDre = c.Classificacao == "R" || c.Classificacao == "D";

            // The account is added before its children, giving a pre-order list; for example 01,
            // 01.001, 01.001.001, 01.002.
            ordenada.Add(c);
            for (var i = 0; i < filhos[c].Count; i++)
                Numerar(filhos[c][i], codigo + "." + (i + 1).ToString("000"), codigo, c, patrimonial, filhos, ordenada, visitados);
        }

        /// <summary>Descobre a conta pai pelos prefixos do código; sem pai encontrado a conta vira raiz (retorna null).</summary>
        public static string DescobrirPai(string codigo, Dictionary<string, ContaNovaPlano> porCodigo)
        {
            // The code is split into blocks, and the separator positions are kept so prefixes can
            // be cut from the original text, with its own '.' or '-' characters.
            var partes = Regex.Split(codigo ?? "", @"[.\-]");
            var separadores = Regex.Matches(codigo ?? "", @"[.\-]");
            if (partes.Length < 2) return null;
            // The search runs from the nearest prefix back to the first block. Each prefix is
            // tried as it is and with a zeroed block appended. For "1.2.3" the order is "1.2",
            // "1.2.0", "1", "1.0".
            for (var i = partes.Length - 1; i >= 1; i--)
            {
                var cand = codigo.Substring(0, separadores[i - 1].Index);
                foreach (var pad in new[] { cand, cand + separadores[i - 1].Value + new string('0', partes[i].Length) })
                {
                    // A candidate equal to the code itself is skipped, so "1.2.0" cannot become
                    // its own parent. The stored CodGerencial is returned, keeping its original
                    // letter case.
                    if (!string.Equals(pad, codigo, StringComparison.OrdinalIgnoreCase) && porCodigo.ContainsKey(pad)) return porCodigo[pad].CodGerencial;
                }
            }
            // último bloco zerado: procura o pai zerando os dois últimos dígitos do primeiro bloco
            if (Regex.IsMatch(partes[partes.Length - 1], @"^0+$") && partes[0].Length >= 3 && int.TryParse(partes[0], out var grupo) && grupo % 100 != 0)
            {
                var pad = (grupo / 100 * 100).ToString().PadLeft(partes[0].Length, '0') + codigo.Substring(partes[0].Length);
                if (porCodigo.ContainsKey(pad)) return porCodigo[pad].CodGerencial;
            }
            return null;
        }

        private static string ClassificacaoPelaDescricao(string descricao)
        {
            var n = PlanoContaConciliacaoBll.Normalizar(descricao);
            // Expense keywords are checked first, so a description with both "CUSTO" and "RECEITA"
            // is classified "D". Anything without a keyword is "M".
            if (n.Contains("DESPES") || n.Contains("CUSTO")) return "D";
            if (n.Contains("RECEIT") || n.Contains("FATURAMENTO")) return "R";
            return "M";
        }

        /// <summary>Altera a classificação e replica o valor para as subcontas, desfazendo as edições manuais delas.</summary>
        public void DefinirClassificacao(List<ContaNovaPlano> contas, ContaNovaPlano conta, string classificacao)
        {
            conta.Classificacao = classificacao;
            conta.ClassificacaoManual = true;
            // Descendants are found by the CodConta prefix plus ".". Clearing their Manual flags
            // lets Recalcular make them inherit the new value, unless that value is M. If the
            // account has no CodConta, no descendant is changed.
            foreach (var c in contas.Where(x => x.CodConta != null && conta.CodConta != null && x.CodConta.StartsWith(conta.CodConta + ".")))
            {
                c.ClassificacaoManual = false;
                c.TipoDespesaManual = false;
                c.ExibirDreManual = false;
            }
            // Recalcular also reorders the list and recomputes errors for every account.
            Recalcular(contas);
        }

        public List<ContaAntigaPlano> CarregarContasAtuais(out DataTable usosPorTabela)
        {
            var lista = new List<ContaAntigaPlano>();
            using (var con = new ConexaoSql().Open())
            {
                var dao = new PlanoContaSubstituicaoDAO(con);
                // The structure check runs before any query in this connection.
                dao.GarantirEstrutura();
                // The table holds one row per referencing table and account. It is returned as is,
                // and also summed per account here.
                usosPorTabela = dao.ContarUsos(dao.ListarReferencias(null), null);
                var usos = usosPorTabela.Rows.Cast<DataRow>()
                    .GroupBy(r => Convert.ToInt32(r["plano_conta_id"]))
                    .ToDictionary(g => g.Key, g => g.Sum(r => Convert.ToInt32(r["qtd"])));

                foreach (DataRow r in dao.ListarContasAtuais().Rows)
                {
                    var id = Convert.ToInt32(r["plano_conta_id"]);
                    // Accounts with no references get 0, because TryGetValue leaves qtd at its
                    // default when the key is missing.
                    usos.TryGetValue(id, out var qtd);
                    lista.Add(new ContaAntigaPlano
                    {
                        PlanoContaId = id,
                        CodConta = Convert.ToString(r["cod_conta"]).Trim(),
                        Descricao = Convert.ToString(r["descricao_conta"]).Trim(),
                        Tipo = Convert.ToString(r["tipo_conta"]).Trim().ToUpper(),
                        Classificacao = Convert.ToString(r["classificao_conta"]).Trim().ToUpper(),
                        Inativo = Convert.ToString(r["inativo"]).Trim().ToUpper() == "S",
                        Usos = qtd,
                        DestinoCodGerencial = ""
                    });
                }
            }
            return lista;
        }

        /// <summary>Sugere destino para as contas atuais ainda sem destino: sintéticas sem uso só vão para sintéticas, as demais para analíticas.</summary>
        public int SugerirDestinos(List<ContaAntigaPlano> antigas, List<ContaNovaPlano> novas)
        {
            var sugeridas = 0;
            // New accounts that have errors are never suggested.
            var nomesNovos = novas.Where(n => n.Erro == null)
                .Select(n => new { Conta = n, Nome = NomeComparacao(n.Descricao) }).ToList();

            foreach (var a in antigas.Where(x => string.IsNullOrEmpty(x.DestinoCodGerencial)))
            {
                var nome = NomeComparacao(a.Descricao);
                // Names shorter than 3 characters after cleanup are too short to match with
                // confidence.
                if (nome.Length < 3) continue;
                // Only an unused synthetic account may go to a synthetic one. Everything else
                // needs an analytic destination, which Validar also requires when an account has
                // usage.
                var tipo = (a.Tipo == "S" && a.Usos == 0) ? "S" : "A";
                var candidatos = nomesNovos.Where(n => n.Conta.Tipo == tipo).ToList();
                var iguais = candidatos.Where(n => n.Nome == nome).ToList();
                // An exact name match wins. Failing that, names of 5 or more characters can match
                // when one name contains the other, so a name like "ENERGIA" could match "ENERGIA
                // ELETRICA".
                var apoio = iguais.Count > 0 ? iguais
                    : nome.Length >= 5 ? candidatos.Where(n => n.Nome.Length >= 5 && (n.Nome.Contains(nome) || nome.Contains(n.Nome))).ToList()
                    : iguais;
                // Ties are settled by matching the old classification. A destination is set only
                // when exactly one candidate is left, so ambiguous accounts stay blank.
                if (apoio.Count > 1 && !string.IsNullOrEmpty(a.Classificacao)) apoio = apoio.Where(n => n.Conta.Classificacao == a.Classificacao).ToList();
                if (apoio.Count == 1)
                {
                    a.DestinoCodGerencial = apoio[0].Conta.CodGerencial;
                    sugeridas++;
                }
            }
            return sugeridas;
        }

        /// <summary>
        /// The comparison name is the normalized text with anything outside A-Z, 0-9 and space
        /// turned into a space, runs of spaces collapsed, and the ends trimmed.
        /// </summary>
        private static string NomeComparacao(string s) => Regex.Replace(Regex.Replace(PlanoContaConciliacaoBll.Normalizar(s), @"[^A-Z0-9 ]", " "), @"\s+", " ").Trim();

        public List<string> Validar(List<ContaNovaPlano> novas, List<ContaAntigaPlano> antigas)
        {
            var erros = new List<string>();
            foreach (var n in novas.Where(n => n.Erro != null)) erros.Add($"Plano novo {n.CodGerencial} {n.Descricao}: {n.Erro}");

            // Destinations are matched case-insensitively against the first new account with each
            // code.
            var porCodigo = novas.GroupBy(n => n.CodGerencial, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
            foreach (var a in antigas)
            {
                ContaNovaPlano nova = null;
                // When a destination is given, TryGetValue fills nova, and the later branches rely
                // on it. An unused account may have no destination, or a synthetic one.
                if (!string.IsNullOrEmpty(a.DestinoCodGerencial) && !porCodigo.TryGetValue(a.DestinoCodGerencial, out nova))
                    erros.Add($"Conta atual {a.CodConta} - {a.Descricao}: destino {a.DestinoCodGerencial} não existe no plano novo");
                else if (a.Usos > 0 && nova == null)
                    erros.Add($"Conta atual {a.CodConta} - {a.Descricao} tem {a.Usos} uso(s) e está sem conta nova de destino");
                else if (a.Usos > 0 && nova.Tipo != "A")
                    erros.Add($"Conta atual {a.CodConta} - {a.Descricao} tem uso(s): o destino {nova.CodGerencial} precisa ser analítico");
            }
            return erros;
        }

        /// <summary>Valida e grava a substituição do plano de contas, retornando o lote gerado.</summary>
        public int Aplicar(List<ContaNovaPlano> novas, List<ContaAntigaPlano> antigas)
        {
            var erros = Validar(novas, antigas);
            // Only the first 15 issues are shown, so the message stays readable.
            if (erros.Count > 0) throw new Exception("Existem pendências:\n" + string.Join("\n", erros.Take(15)));

            var listaNovas = new List<ContaNovaSubstituicao>();
            var indice = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (var n in novas)
            {
                // The index records each new account's position in listaNovas, which is how
                // destinations are passed to the DAO.
                indice[n.CodGerencial] = listaNovas.Count;
                listaNovas.Add(new ContaNovaSubstituicao
                {
                    CodGerencial = n.CodGerencial,
                    Conta = new PlanoConta
                    {
                        cod_conta = n.CodConta,
                        codpai_conta = n.CodPai ?? "",
                        descricao_conta = n.Descricao,
                        tipo_conta = n.Tipo,
                        classificao_conta = n.Classificacao,
                        tipodespesa_conta = n.Classificacao == "D" ? (n.TipoDespesa ?? "") : "",
                        fluxocaixa_conta = n.FluxoCaixa ? "S" : "N",
                        exibir_dre = n.ExibirDre ? "S" : "N",
                        inativo = "N"
                    }
                });
            }

            // Each old account id maps to the position of its new account, or null when it has
            // none. The lookup cannot miss because Validar already checked every destination.
            var destinos = antigas.ToDictionary(a => a.PlanoContaId, a => string.IsNullOrEmpty(a.DestinoCodGerencial) ? (int?)null : indice[a.DestinoCodGerencial]);
            int lote;
            using (var con = new ConexaoSql().Open())
            {
                var dao = new PlanoContaSubstituicaoDAO(con);
                dao.GarantirEstrutura();
                lote = dao.Aplicar(listaNovas, destinos, ConfigRetaguarda.IdUsuario);
                // The audit entry is written after dao.Aplicar, and any exception it throws is
                // swallowed, so a failed audit does not fail a substitution that was already
                // written.
                try { AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "PLANO DE CONTAS", "SUBSTITUICAO DO PLANO DE CONTAS - LOTE " + lote + " - " + listaNovas.Count + " CONTAS NOVAS / " + antigas.Count + " ANTIGAS", "FrmSubstituirPlanoContas", "2", UteisEmpresa.IdEmpresa, null); } catch { }
            }
            // The batch number from the DAO is returned to the screen.
            return lote;
        }
    }
}
