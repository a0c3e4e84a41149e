/*
 * Reads an accounting chart from a spreadsheet or delimited text file, turns it into accounts with
 * derived parents, type, level and nature code, suggests links to the system's accounts by name,
 * and saves accounts and links together. A file goes through LerArquivo, which makes an all-string
 * grid, then DetectarLinhaCabecalho and DetectarColunas, whose header row and mapping Converter
 * needs to build the account list. Salvar takes that list plus the link dictionaries, writes new
 * or file-sourced accounts first, and only then applies links that differ from the ones shown when
 * the screen opened. DefinirPais derives parents from classification prefixes for both stored and
 * imported accounts, and Normalizar (uppercase, accents removed) underlies every header and name
 * comparison. The small classes at the end only carry data for the screens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DAO;
using DB;
using POJOS;
using UTEIS;

namespace BLL
{
    /// <summary>
    /// Regras da tela "Plano de contas da conciliação":
    /// sugere o vínculo pelo nome, monta a árvore pela classificação e faz o
    /// merge do plano contábil do arquivo no plano que já existe.
    /// </summary>
    public class PlanoContaConciliacaoBll
    {
        /// <summary>Contas do sistema com o contábil já vinculado (pré-seleção).</summary>
        public List<ContaSistemaConciliacao> CarregarContasSistema()
        {
            List<ContaSistemaConciliacao> ret = new List<ContaSistemaConciliacao>();
            using (SqlConnection conn = new ConexaoSql().Open())
            {
                PlanoContaConciliacaoDAO dao = new PlanoContaConciliacaoDAO(conn);
                // The structure check runs on the same open connection before the listing query,
                // so the query finds the tables it reads.
                dao.GarantirEstrutura();
                foreach (DataRow r in dao.ListarContasSistema().Rows)
                {
                    ret.Add(new ContaSistemaConciliacao
                    {
                        PlanoContaId = Convert.ToInt32(r["plano_conta_id"]),
                        CodConta = Convert.ToString(r["cod_conta"]).Trim(),
                        Descricao = Convert.ToString(r["descricao_conta"]).Trim(),
                        Tipo = Convert.ToString(r["tipo_conta"]).Trim().ToUpper(),
                        CodPai = Convert.ToString(r["codpai_conta"]).Trim(),
                        Inativo = Convert.ToString(r["inativo"]).Trim().ToUpper() == "S",
                        PlanoContaContabilId = r["plano_conta_contabil_id"] == DBNull.Value ? (int?)null : Convert.ToInt32(r["plano_conta_contabil_id"])
                    });
                }
            }
            return ret;
        }

        /// <summary>
        /// Loads the stored accounting chart. Each account is flagged as not coming from the file,
        /// so Salvar rewrites it only if it has no id.
        /// </summary>
        public List<ContaContabilImportada> CarregarPlanoContabil()
        {
            List<ContaContabilImportada> ret = new List<ContaContabilImportada>();
            using (SqlConnection conn = new ConexaoSql().Open())
            {
                PlanoContaConciliacaoDAO dao = new PlanoContaConciliacaoDAO(conn);
                dao.GarantirEstrutura();
                foreach (DataRow r in dao.ListarPlanoContabil().Rows)
                {
                    ret.Add(new ContaContabilImportada
                    {
                        PlanoContaContabilId = Convert.ToInt32(r["plano_conta_contabil_id"]),
                        Classificacao = Convert.ToString(r["cod_cta"]).Trim(),
                        Nome = Convert.ToString(r["nome_cta"]).Trim(),
                        Tipo = Convert.ToString(r["ind_cta"]).Trim().ToUpper(),
                        Nivel = Convert.ToString(r["nivel"]).Trim(),
                        CodNatCC = Convert.ToString(r["cod_nat_cc"]).Trim(),
                        Reduzido = Convert.ToString(r["cod_reduzido"]).Trim(),
                        VeioDoArquivo = false
                    });
                }
            }
            // Parents are not read from the database; they are rebuilt from the classification
            // strings once the whole list is loaded, because a parent can only be found among the
            // loaded classifications.
            DefinirPais(ret);
            return ret;
        }

        /// <summary>
        /// Grava o que a tela mostra. Para manter os vinculos ja feitos intactos,
        /// 1o importa TODO o contabil do arquivo (criando e atualizando), so
        /// mexendo no que ja existe e esta diferente; so depois aplica os
        /// vinculos que o usuario mudou, comparando com o que estava na tela ao
        /// abrir (vinculosOriginais).
        /// </summary>
        public int Salvar(List<ContaContabilImportada> contabeis, Dictionary<int, string> vinculos, Dictionary<int, string> vinculosOriginais)
        {
            int atualizados = 0;
            using (SqlConnection conn = new ConexaoSql().Open())
            {
                PlanoContaConciliacaoDAO dao = new PlanoContaConciliacaoDAO(conn);
                dao.GarantirEstrutura();
                // One transaction covers both the account writes and the link updates, so a
                // failure in either leaves the database as it was.
                SqlTransaction tr = conn.BeginTransaction();
                try
                {
                    Dictionary<string, int> idPorClassif = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                    foreach (ContaContabilImportada c in contabeis)
                    {
                        // Accounts read from the file are always sent to the DAO, which may create
                        // or update them. Stored accounts are only sent when they lack an id. The
                        // returned id is written back onto the object.
                        if (c.VeioDoArquivo || c.PlanoContaContabilId == null)
                        {
                            c.PlanoContaContabilId = dao.SalvarContaContabil(c.Classificacao, c.Nome, c.Tipo, c.Nivel, c.CodNatCC, c.Reduzido, ConfigRetaguarda.IdUsuario, tr);
                        }
                        // Classification-to-id map used to resolve the links below, compared
                        // ignoring case. If two accounts share a classification, the later one in
                        // the list wins.
                        idPorClassif[c.Classificacao] = (int)c.PlanoContaContabilId;
                    }
                    foreach (KeyValuePair<int, string> par in vinculos)
                    {
                        string orig;
                        // If the account was not in the original dictionary, orig stays null and
                        // is treated as an empty link.
                        vinculosOriginais.TryGetValue(par.Key, out orig);
                        // Unchanged rows are skipped, so untouched links are never rewritten.
                        // Example: original "1.01.01" and current "1.01.01" skip; original "" and
                        // current "1.01.01" go on to update.
                        if (string.Equals(orig ?? "", par.Value ?? "", StringComparison.OrdinalIgnoreCase))
                        {
                            continue; // nao mexeram nesta linha
                        }
                        int? id = null;
                        int n;
                        // An empty value, or a classification that is not in the saved list, gives
                        // a null id, which clears the account's link.
                        if (!string.IsNullOrEmpty(par.Value) && idPorClassif.TryGetValue(par.Value, out n))
                        {
                            id = n;
                        }
                        dao.AtualizarVinculo(par.Key, id, tr);
                        atualizados++;
                    }
                    tr.Commit();
                }
                catch
                {
                    // Nothing is kept on failure. The exception is rethrown, so the flag reset
                    // below only runs after a successful commit.
                    tr.Rollback();
                    throw;
                }
            }
            // After the commit the file accounts are stored, so clearing the flag keeps a second
            // save from sending them to the DAO again.
            foreach (ContaContabilImportada c in contabeis)
            {
                c.VeioDoArquivo = false;
            }
            return atualizados;
        }

        // ------------------------------------------------------------ leitura
        /// <summary>
        /// Excel e texto delimitado viram a mesma grade. Texto: ';' ou TAB
        /// (Fortes do SECONT) / ',' da Questor/Domínio são reconhecidos na
        /// hora, porque o Excel salva "CSV" no padrão internacional (vírgula).
        /// Na grade, linha vazia some e célula de número não sai em notação
        /// científica nem com vírgula — a classificação "100.1.01.0001" do
        /// arquivo da Fortes era lida como 1.001010001E+17, e os pontos se
        /// perdiam ao converter para texto.
        /// </summary>
        public DataTable LerArquivo(string caminho)
        {
            // Only the extension decides the reader. ".xlsx" and ".xls" go to the spreadsheet
            // importer; anything else is read as delimited or fixed-width text.
            string ext = Path.GetExtension(caminho).ToLowerInvariant();
            DataTable bruto = (ext == ".xlsx" || ext == ".xls")
                ? ExcelCsvImporter.ReadExcelToDataTable(caminho, false, null, 0, false)
                : LerTextoDelimitado(caminho);

            // The output grid has one string column per source column, named C0, C1 and so on by
            // position, so later code addresses columns by index only.
            DataTable dt = new DataTable();
            for (int i = 0; i < bruto.Columns.Count; i++)
            {
                dt.Columns.Add("C" + i, typeof(string));
            }
            // Every cell is converted to text first, and a row is kept only if at least one cell
            // is non-empty after trimming.
            foreach (DataRow row in bruto.Rows)
            {
                object[] itens = new object[bruto.Columns.Count];
                bool temValor = false;
                for (int i = 0; i < bruto.Columns.Count; i++)
                {
                    string t = CelulaTexto(row[i]);
                    itens[i] = t;
                    if (t.Length > 0)
                    {
                        temValor = true;
                    }
                }
                if (temValor)
                {
                    dt.Rows.Add(itens);
                }
            }
            return dt;
        }

        /// <summary>
        /// Turns one grid cell into text without culture effects: null and DBNull become "",
        /// numbers are written in invariant form, and anything else is trimmed after replacing
        /// non-breaking spaces.
        /// </summary>
        private static string CelulaTexto(object valor)
        {
            if (valor == null || valor == DBNull.Value)
            {
                return "";
            }
            // double/decimal passam por Convert.ToString, que usa a cultura atual
            // (pt-BR) e devolve vírgula/notação científica — quebra a classificação.
            if (valor is double)
            {
                double d = (double)valor;
                // Whole numbers inside the long range are printed as plain digits, for example
                // 4001.0 becomes "4001" instead of "4001" with a culture decimal mark or an
                // exponent. Fractional values keep a dot, for example 2.5 gives "2.5".
                if (d == Math.Floor(d) && Math.Abs(d) < 9.2e18)
                {
                    return ((long)d).ToString(CultureInfo.InvariantCulture);
                }
                return d.ToString(CultureInfo.InvariantCulture);
            }
            if (valor is decimal)
            {
                return ((decimal)valor).ToString(CultureInfo.InvariantCulture);
            }
            // Non-breaking spaces become normal spaces before the trim, so cells padded with them
            // come out empty or clean.
            return Convert.ToString(valor).Replace('\u00A0', ' ').Trim();
        }

        /// <summary>
        /// Reads a text file into a grid of string columns, one row for each non-blank line. Short
        /// rows are padded with empty strings up to the widest row.
        /// </summary>
        private static DataTable LerTextoDelimitado(string caminho)
        {
            byte[] bruto = File.ReadAllBytes(caminho);
            string txt;
            try
            {
                // The decoder is built to throw on invalid bytes, so any byte sequence that is not
                // valid UTF-8 moves the whole file to the Windows-1252 fallback.
                txt = new UTF8Encoding(false, true).GetString(bruto);
            }
            catch (DecoderFallbackException)
            {
                txt = Encoding.GetEncoding(1252).GetString(bruto); // ANSI/Windows-1252
            }
            // GetString keeps a leading byte order mark as a character, so it is removed here
            // before it can stick to the first cell.
            txt = txt.TrimStart('\uFEFF');
            // CRLF and lone CR are both turned into LF before splitting, and lines that are only
            // whitespace are dropped.
            string[] linhas = txt.Replace("\r\n", "\n").Replace('\r', '\n')
                .Split('\n').Where(l => l.Trim().Length > 0).ToArray();

            // With no delimiter found, each line is treated as fixed-width and split on runs of
            // two or more spaces. This keeps single spaces inside names.
            char? delim = DetectarDelimitador(linhas);
            List<string[]> divididas = new List<string[]>();
            foreach (string l in linhas)
            {
                divididas.Add(delim.HasValue
                    ? DividirLinha(l, delim.Value)
                    : Regex.Split(l.Trim(), "\\s{2,}")); // coluna fixa: separa por 2+ espaços
            }
            DataTable dt = new DataTable();
            // The column count is the largest field count of any line, and 0 for an empty file.
            int n = divididas.Count == 0 ? 0 : divididas.Max(c => c.Length);
            for (int i = 0; i < n; i++)
            {
                dt.Columns.Add("C" + i, typeof(string));
            }
            foreach (string[] c in divididas)
            {
                object[] itens = new object[n];
                for (int i = 0; i < n; i++)
                {
                    itens[i] = i < c.Length ? c[i].Trim() : "";
                }
                dt.Rows.Add(itens);
            }
            return dt;
        }

        /// <summary>Escolhe o separador em que as linhas dividem em quantidade parecida de colunas.</summary>
        private static char? DetectarDelimitador(string[] linhas)
        {
            // The candidate order matters. Scores must be strictly greater to replace the current
            // choice, so on a tie the earlier character in this list wins.
            char[] candidatos = { ';', '\t', '|', ',' };
            // Only the first 60 lines are scored, which keeps detection cheap on large files.
            string[] amostra = linhas.Take(60).ToArray();
            char? melhor = null;
            double melhorPontuacao = 0;
            foreach (char d in candidatos)
            {
                int[] contagens = amostra.Select(l => DividirLinha(l, d).Length - 1).ToArray();
                // A candidate is skipped unless at least 60% of the sample contains it. Example:
                // with 10 lines, at least 6 must split into more than one field. With no lines the
                // result is null.
                if (contagens.Length == 0 || contagens.Count(c => c > 0) < amostra.Length * 0.6)
                {
                    continue;
                }
                // The most frequent delimiter count among the sample lines is taken as the
                // expected number of separators per line.
                int moda = contagens.GroupBy(c => c).OrderByDescending(g => g.Count()).First().Key;
                // The score is how many lines have exactly the most common count. Example: 10
                // lines, 9 of them with 4 semicolons, gives mode 4 and score 9 + 0.5 = 9.5.
                double pontuacao = contagens.Count(c => c == moda) + (moda > 0 ? 0.5 : 0);
                if (moda > 0 && pontuacao > melhorPontuacao)
                {
                    melhorPontuacao = pontuacao;
                    melhor = d;
                }
            }
            return melhor;
        }

        /// <summary>Divide linha respeitando aspas (CSV).</summary>
        private static string[] DividirLinha(string linha, char delimitador)
        {
            List<string> partes = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool dentroAspas = false;
            for (int i = 0; i < linha.Length; i++)
            {
                char ch = linha[i];
                // Quote characters are never copied into the value. A doubled quote inside a
                // quoted field yields one literal quote; any other quote toggles quoted mode, in
                // which the delimiter is kept as text.
                if (ch == '"')
                {
                    if (dentroAspas && i + 1 < linha.Length && linha[i + 1] == '"')
                    {
                        sb.Append('"');
                        i++;
                    }
                    else
                    {
                        dentroAspas = !dentroAspas;
                    }
                }
                else if (ch == delimitador && !dentroAspas)
                {
                    partes.Add(sb.ToString());
                    sb.Clear();
                }
                else
                {
                    sb.Append(ch);
                }
            }
            // The last field is always added, so n unquoted delimiters give n + 1 parts, and an
            // empty line gives one empty part.
            partes.Add(sb.ToString());
            return partes.ToArray();
        }

        /// <summary>1a linha (<=40) com 3+ células que parecem cabeçalho. -1 = sem cabeçalho.</summary>
        public int DetectarLinhaCabecalho(DataTable dt)
        {
            // Only the first 40 rows are checked for a header; a header further down is reported
            // as -1.
            int limite = Math.Min(dt.Rows.Count, 40);
            for (int r = 0; r < limite; r++)
            {
                int score = 0;
                foreach (object o in dt.Rows[r].ItemArray)
                {
                    string t = Normalizar(Convert.ToString(o));
                    // Cells longer than 30 characters are ignored, so long account names that
                    // happen to contain words such as "CONTA" do not make a data row look like a
                    // header.
                    if (t.Length == 0 || t.Length > 30)
                    {
                        continue;
                    }
                    // Each cell scores at most once because of the else-if chain.
                    // Classification-like words score 2. Example: "Classificação", "Nome", "Cód."
                    // normalize to accent-free uppercase and score 2 + 1 + 1 = 4, which reaches
                    // the threshold of 3.
                    if (t.Contains("CLASSIFIC") || t.Contains("MASCARA") || t.Contains("ESTRUTURA"))
                    {
                        score += 2;
                    }
                    else if (t.Contains("NOME") || t.Contains("DESCRI"))
                    {
                        score++;
                    }
                    else if (t.Contains("COD") || t.Contains("REDUZ") || t.Contains("CONTA"))
                    {
                        score++;
                    }
                    else if (t.Contains("GRAU") || t.Contains("NIVEL"))
                    {
                        score++;
                    }
                }
                if (score >= 3)
                {
                    return r;
                }
            }
            return -1;
        }

        /// <summary>
        /// Cabeçalho dá o palpite; em seguida cada coluna é confirmada pelo que
        /// ela contém — e, se a vizinha ao lado for um encaixe bem melhor
        /// (Fortes SECONT: "Tipo" S/A num mapeamento numérico, "Grau" num texto
        /// curto com 1..9), a vizinha vence. Sem cabeçalho tenta descobrir tudo
        /// pelo conteúdo.
        /// </summary>
        public MapeamentoColunasPlano DetectarColunas(DataTable dt, int linhaCabecalho)
        {
            MapeamentoColunasPlano m = new MapeamentoColunasPlano();
            // Without a header, linhaCabecalho is -1 and sampling starts at row 0.
            int inicio = linhaCabecalho + 1;
            if (linhaCabecalho >= 0)
            {
                DataRow cab = dt.Rows[linhaCabecalho];
                for (int c = 0; c < dt.Columns.Count; c++)
                {
                    string t = Normalizar(Convert.ToString(cab[c]));
                    if (t.Length == 0)
                    {
                        continue;
                    }
                    // Each field takes the first matching header column. The continue stops one
                    // column from filling two fields, so the order of these checks decides
                    // conflicts, for example a "CODIGO REDUZIDO" header goes to Reduzido because
                    // of "REDUZ".
                    if (m.Classificacao < 0 && (t.Contains("CLASSIFIC") || t.Contains("MASCARA") || t.Contains("ESTRUTURA"))) { m.Classificacao = c; continue; }
                    if (m.Nome < 0 && (t.Contains("NOME") || t.Contains("DESCRI"))) { m.Nome = c; continue; }
                    if (m.Nivel < 0 && (t.Contains("GRAU") || t.Contains("NIVEL"))) { m.Nivel = c; continue; }
                    if (m.Tipo < 0 && (t == "T" || t == "TIPO" || t == "S/A" || t == "A/S" || t.Contains("SINT") || t.Contains("ANALIT"))) { m.Tipo = c; continue; }
                    if (m.Reduzido < 0 && (t.Contains("REDUZ") || t.StartsWith("COD"))) { m.Reduzido = c; continue; }
                }

                // sanidade pelo conteúdo: se outra coluna serve melhor, troca
                m.Classificacao = AjustarPelaVizinhanca(dt, inicio, m.Classificacao, EhClassificacao);
                // For the name, any non-empty cell counts as valid content.
                m.Nome = AjustarPelaVizinhanca(dt, inicio, m.Nome, v => v.Length > 0);
                m.Tipo = AjustarPelaVizinhanca(dt, inicio, m.Tipo, EhTipo);
                m.Nivel = AjustarPelaVizinhanca(dt, inicio, m.Nivel, EhInteiro);
                m.Reduzido = AjustarPelaVizinhanca(dt, inicio, m.Reduzido, EhInteiro);
            }

            // Columns already taken are excluded from the content search, so a guess never reuses
            // a mapped column.
            HashSet<int> usadas = new HashSet<int>(new[] { m.Reduzido, m.Classificacao, m.Tipo, m.Nome, m.Nivel }.Where(c => c >= 0));
            // The content guesses run in a fixed order: classification (which must contain a dot
            // or dash), type, name, then reduced code. Each one adds its column to the taken set
            // before the next guess. Level is never guessed from content.
            if (m.Classificacao < 0) m.Classificacao = MelhorColuna(dt, inicio, usadas, EhClassificacaoComPonto);
            if (m.Classificacao >= 0) usadas.Add(m.Classificacao);
            if (m.Tipo < 0) m.Tipo = MelhorColuna(dt, inicio, usadas, EhTipo);
            if (m.Tipo >= 0) usadas.Add(m.Tipo);
            if (m.Nome < 0) m.Nome = ColunaTextoMaisLongo(dt, inicio, usadas);
            if (m.Nome >= 0) usadas.Add(m.Nome);
            // For the reduced code, the column with the most distinct integers wins, which favours
            // a real code column over a level column that only repeats values such as 1 to 9.
            if (m.Reduzido < 0) m.Reduzido = MelhorColuna(dt, inicio, usadas, EhInteiro, true);
            return m;
        }

        /// <summary>
        /// Escolhe, entre a coluna dada e as duas para cada lado, a que mais
        /// linhas tem no formato esperado. Exige ~50% de folga para não
        /// trocar a cada detalhe.
        /// </summary>
        private static int AjustarPelaVizinhanca(DataTable dt, int inicio, int coluna, Func<string, bool> teste)
        {
            // An unmapped column (-1) is returned unchanged, so nothing is invented here.
            if (coluna < 0)
            {
                return coluna;
            }
            int escolhida = coluna;
            int pontos = ContarValidos(dt, inicio, coluna, teste);
            // Neighbours are tried at distance 1, then 2. Each later candidate is compared with
            // the best score found so far, not with the original column.
            int[] desvios = { -1, 1, -2, 2 };
            foreach (int d in desvios)
            {
                int cand = coluna + d;
                if (cand < 0 || cand >= dt.Columns.Count)
                {
                    continue;
                }
                int p = ContarValidos(dt, inicio, cand, teste);
                // A neighbour must beat the current count by more than half plus one. Example: 20
                // valid rows need at least 32 in the neighbour; 0 valid rows need at least 2.
                if (p > pontos * 1.5 + 1)
                {
                    escolhida = cand;
                    pontos = p;
                }
            }
            return escolhida;
        }

        private static int ContarValidos(DataTable dt, int inicio, int coluna, Func<string, bool> teste)
        {
            int ok = 0;
            // At most 300 rows after the header are sampled. A negative start is clamped to 0.
            int fim = Math.Min(dt.Rows.Count, inicio + 300);
            for (int i = Math.Max(inicio, 0); i < fim; i++)
            {
                if (teste(Convert.ToString(dt.Rows[i][coluna]).Trim()))
                {
                    ok++;
                }
            }
            return ok;
        }

        private static int MelhorColuna(DataTable dt, int inicio, HashSet<int> usadas, Func<string, bool> teste, bool maisDistintos = false)
        {
            int escolhida = -1;
            double melhor = 0;
            // The sample is the same window of up to 300 rows used by ContarValidos; amostradas is
            // its size and the base for the half-match rule.
            int fim = Math.Min(dt.Rows.Count, Math.Max(inicio, 0) + 300);
            int amostradas = fim - Math.Max(inicio, 0);
            for (int c = 0; c < dt.Columns.Count; c++)
            {
                if (usadas.Contains(c))
                {
                    continue;
                }
                List<string> valores = new List<string>();
                for (int i = Math.Max(inicio, 0); i < fim; i++)
                {
                    string v = Convert.ToString(dt.Rows[i][c]).Trim();
                    if (teste(v))
                    {
                        valores.Add(v);
                    }
                }
                // A column qualifies only if at least half of the sampled rows pass the test.
                // Example: 300 sampled rows need 150 matches.
                if (valores.Count < amostradas * 0.5)
                {
                    continue;
                }
                double pontuacao = maisDistintos ? valores.Distinct().Count() : valores.Count;
                // The comparison is strict and melhor starts at 0, so a column scoring zero is
                // never chosen and the leftmost column wins a tie. An empty sample therefore
                // returns -1.
                if (pontuacao > melhor)
                {
                    melhor = pontuacao;
                    escolhida = c;
                }
            }
            return escolhida;
        }

        /// <summary>
        /// Picks the unused column whose non-empty, non-integer cells have the highest average
        /// length, on the idea that account names are the longest text. Pure digit cells are left
        /// out so numeric code columns do not compete.
        /// </summary>
        private static int ColunaTextoMaisLongo(DataTable dt, int inicio, HashSet<int> usadas)
        {
            int escolhida = -1;
            double melhor = 0;
            int fim = Math.Min(dt.Rows.Count, Math.Max(inicio, 0) + 300);
            for (int c = 0; c < dt.Columns.Count; c++)
            {
                if (usadas.Contains(c))
                {
                    continue;
                }
                double soma = 0;
                int qtd = 0;
                for (int i = Math.Max(inicio, 0); i < fim; i++)
                {
                    string v = Convert.ToString(dt.Rows[i][c]).Trim();
                    if (v.Length == 0 || EhInteiro(v))
                    {
                        continue;
                    }
                    soma += v.Length;
                    qtd++;
                }
                double media = qtd == 0 ? 0 : soma / qtd;
                if (qtd > 0 && media > melhor)
                {
                    melhor = media;
                    escolhida = c;
                }
            }
            return escolhida;
        }

        private static bool EhClassificacao(string v)
        {
            // Accepts digit groups joined by dots or dashes, such as "1", "1.01.10" or "2-01". It
            // rejects "1.", "1..2" and text.
            return Regex.IsMatch(v, @"^\d+([.\-]\d+)*$");
        }

        /// <summary>Exige ponto/traço: na Fortes o código gerencial é número puro ("4001").</summary>
        private static bool EhClassificacaoComPonto(string v)
        {
            // Same shape as EhClassificacao, but at least one separator is required, so "4001"
            // fails and "1.01" passes.
            return Regex.IsMatch(v, @"^\d+([.\-]\d+)+$");
        }

        private static bool EhTipo(string v)
        {
            // Only a single S, A or T letter, in any case, counts as a type value.
            string t = v.ToUpperInvariant();
            return t == "S" || t == "A" || t == "T";
        }

        private static bool EhInteiro(string v)
        {
            return Regex.IsMatch(v, @"^\d+$");
        }

        public List<ContaContabilImportada> Converter(DataTable dt, int linhaCabecalho, MapeamentoColunasPlano m)
        {
            if (m.Classificacao < 0)
            {
                // Classification and name are required. Reduced code, type and level are optional
                // and default to empty.
                throw new Exception("Informe a coluna da Classificação (código estruturado da conta).");
            }
            if (m.Nome < 0)
            {
                throw new Exception("Informe a coluna do Nome da conta.");
            }
            List<ContaContabilImportada> ret = new List<ContaContabilImportada>();
            HashSet<string> vistas = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Data starts right after the header, or at row 0 when the header index is -1.
            for (int r = linhaCabecalho + 1; r < dt.Rows.Count; r++)
            {
                DataRow row = dt.Rows[r];
                string classif = Convert.ToString(row[m.Classificacao]).Trim();
                // Rows whose classification is not in the digits-and-separators shape (titles,
                // totals, blank cells) are skipped. For a repeated classification only the first
                // row is kept, which also keeps the ToDictionary below free of duplicate keys.
                if (!EhClassificacao(classif) || !vistas.Add(classif))
                {
                    continue;
                }
                // Names written with spaced-out letters are collapsed before the empty check, and
                // rows with no name are dropped.
                string nome = CompactarLetrasEspacadas(Convert.ToString(row[m.Nome]).Trim());
                if (nome.Length == 0)
                {
                    continue;
                }
                ret.Add(new ContaContabilImportada
                {
                    Classificacao = classif,
                    Nome = nome,
                    Reduzido = m.Reduzido >= 0 ? Convert.ToString(row[m.Reduzido]).Trim() : "",
                    Tipo = m.Tipo >= 0 ? NormalizarTipo(Convert.ToString(row[m.Tipo])) : "",
                    Nivel = m.Nivel >= 0 ? Convert.ToString(row[m.Nivel]).Trim() : "",
                    VeioDoArquivo = true
                });
            }
            // Parents must be set before the child lookup below, because the S/A fallback depends
            // on ClassificacaoPai.
            DefinirPais(ret);

            // tipo não veio ou veio errado: a conta que tem filha é S (sintética)
            HashSet<string> temFilhas = new HashSet<string>(ret.Where(c => c.ClassificacaoPai != null).Select(c => c.ClassificacaoPai), StringComparer.OrdinalIgnoreCase);
            Dictionary<string, ContaContabilImportada> porClassif = ret.ToDictionary(c => c.Classificacao, StringComparer.OrdinalIgnoreCase);
            foreach (ContaContabilImportada c in ret)
            {
                // Type values that NormalizarTipo could not map arrive empty and are derived here.
                // Example: "1.01" with a child "1.01.01" becomes S, and an account with no child
                // becomes A.
                if (c.Tipo != "S" && c.Tipo != "A")
                {
                    c.Tipo = temFilhas.Contains(c.Classificacao) ? "S" : "A";
                }
                // A non-numeric or missing level becomes the number of segments. Example:
                // "1.01.10" splits into 3 parts, giving level "3".
                if (!EhInteiro(c.Nivel))
                {
                    c.Nivel = Regex.Split(c.Classificacao, @"[.\-]").Length.ToString();
                }
                // The nature code is always computed from the classification and names, for every
                // imported account.
                c.CodNatCC = NaturezaSped(c, porClassif);
            }
            return ret;
        }

        /// <summary>Pai na hierarquia da classificação: o maior prefixo existente ("1.01.10.0001.009" → "1.01.10.0001").</summary>
        private static void DefinirPais(List<ContaContabilImportada> lista)
        {
            HashSet<string> classifs = new HashSet<string>(lista.Select(c => c.Classificacao), StringComparer.OrdinalIgnoreCase);
            foreach (ContaContabilImportada c in lista)
            {
                // The parent is cleared first, so a second call recomputes it from the current
                // list.
                c.ClassificacaoPai = null;
                string atual = c.Classificacao;
                while (true)
                {
                    // The classification is cut back one segment at a time until a prefix exists
                    // in the list. Example: "1.01.10.0001.009" with no "1.01.10.0001" present
                    // tries "1.01.10" next. A separator at position 0 or no separator ends the
                    // search with a null parent.
                    int i = atual.LastIndexOfAny(new[] { '.', '-' });
                    if (i <= 0)
                    {
                        break;
                    }
                    atual = atual.Substring(0, i);
                    if (classifs.Contains(atual))
                    {
                        c.ClassificacaoPai = atual;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the nature code from the first character of the classification. "1" gives "01",
        /// anything not starting with "1" or "2" gives "04", and "2" depends on the names up the
        /// parent chain.
        /// </summary>
        private static string NaturezaSped(ContaContabilImportada c, Dictionary<string, ContaContabilImportada> porClassif)
        {
            if (c.Classificacao.StartsWith("1"))
            {
                return "01";
            }
            if (c.Classificacao.StartsWith("2"))
            {
                // Starts at the account itself and climbs parent by parent, stopping when a parent
                // is missing from the dictionary. If any name on the way contains "PATRIMONIO
                // LIQUIDO" after accents are removed, the result is "03".
                for (ContaContabilImportada a = c; a != null; a = a.ClassificacaoPai != null && porClassif.ContainsKey(a.ClassificacaoPai) ? porClassif[a.ClassificacaoPai] : null)
                {
                    if (Normalizar(a.Nome).Contains("PATRIMONIO LIQUIDO"))
                    {
                        return "03";
                    }
                }
                return "02";
            }
            return "04";
        }

        private static string NormalizarTipo(string v)
        {
            // Text is uppercased and accent-free before matching. Example: "Sintética" becomes
            // "SINTETICA" and maps to S, "Total" maps to S, and "Analítica" maps to A. Anything
            // else returns "", which Converter later replaces from the tree.
            string t = Normalizar(v);
            if (t == "S" || t == "T" || t.StartsWith("SINT") || t.StartsWith("TOTAL"))
            {
                return "S";
            }
            if (t == "A" || t.StartsWith("ANALIT"))
            {
                return "A";
            }
            return "";
        }

        /// <summary>"A T I V O" (letras espaçadas de alguns exports do SECONT) → "ATIVO".</summary>
        private static string CompactarLetrasEspacadas(string nome)
        {
            // Only names made entirely of single non-space characters separated by whitespace are
            // changed, and only if they have more than two characters, so "A B" is left as it is.
            if (Regex.IsMatch(nome, @"^(\S\s+)+\S$") && nome.Replace(" ", "").Length > 2)
            {
                // Runs of three or more spaces mark word breaks. Example: "A T I V O   C I R C U L
                // A N T E" becomes "ATIVO CIRCULANTE".
                string[] partes = Regex.Split(nome, @"\s{3,}");
                return string.Join(" ", partes.Select(p => p.Replace(" ", "")));
            }
            return nome;
        }

        /// <summary>
        /// Nome igual em tudo, ou igual a menos da pontuação: na base Fortes o
        /// sistema grafa "ICMS A PAGAR/RECUPERAR" e o contábil só "ICMS A PAGAR".
        /// </summary>
        public Dictionary<int, string> SugerirVinculos(List<ContaSistemaConciliacao> sistema, List<ContaContabilImportada> contabeis, Dictionary<int, string> vinculos)
        {
            // Only the suggestions are returned; the vinculos dictionary passed in is only read.
            Dictionary<int, string> sugestoes = new Dictionary<int, string>();
            // Accounting names are normalized once, outside the loop over system accounts.
            List<Tuple<ContaContabilImportada, string>> contabeisNorm = contabeis.Select(c => new Tuple<ContaContabilImportada, string>(c, NormalizarNome(c.Nome))).ToList();
            foreach (ContaSistemaConciliacao s in sistema)
            {
                if (s.Inativo)
                {
                    continue;
                }
                string atual;
                // System accounts that already have a non-empty link are never re-suggested.
                if (vinculos.TryGetValue(s.PlanoContaId, out atual) && !string.IsNullOrEmpty(atual))
                {
                    continue; // já tem vínculo
                }
                string nome = NormalizarNome(s.Descricao);
                // Normalized names shorter than 3 characters are too vague to match and are
                // skipped.
                if (nome.Length < 3)
                {
                    continue;
                }
                // Candidates are limited to accounting accounts with the same type letter as the
                // system account.
                List<Tuple<ContaContabilImportada, string>> porTipo = contabeisNorm.Where(c => c.Item1.Tipo == s.Tipo).ToList();
                List<Tuple<ContaContabilImportada, string>> igual = porTipo.Where(c => c.Item2 == nome).ToList();
                // An exact normalized match that is unique wins. Two or more exact matches are
                // ambiguous, and the account gets no suggestion at all.
                if (igual.Count == 1)
                {
                    sugestoes[s.PlanoContaId] = igual[0].Item1.Classificacao;
                    continue;
                }
                if (igual.Count > 1 || nome.Length < 5)
                {
                    continue;
                }
                // Partial matching works in either direction, needs at least 5 characters on both
                // sides, and must be unique. Example: "ICMS A PAGAR RECUPERAR" (the slash turned
                // into a space) contains "ICMS A PAGAR".
                List<Tuple<ContaContabilImportada, string>> contem = porTipo.Where(c => c.Item2.Length >= 5 && (c.Item2.Contains(nome) || nome.Contains(c.Item2))).ToList();
                if (contem.Count == 1)
                {
                    sugestoes[s.PlanoContaId] = contem[0].Item1.Classificacao;
                }
            }
            return sugestoes;
        }

        private static string NormalizarNome(string s)
        {
            // Punctuation becomes spaces and runs of spaces collapse. Example: "Água/Luz" becomes
            // "AGUA LUZ".
            return Regex.Replace(Regex.Replace(Normalizar(s), @"[^A-Z0-9 ]", " "), @"\s+", " ").Trim();
        }

        /// <summary>Maiúsculas + sem acento + trim.</summary>
        public static string Normalizar(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return "";
            }
            // FormD splits accented letters into base letter plus combining mark, and dropping the
            // marks leaves the plain letter. Example: "Ç" becomes "C".
            string descomposta = s.Trim().ToUpperInvariant().Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();
            foreach (char ch in descomposta)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(ch);
                }
            }
            // Recomposing leaves any remaining combined sequences in composed form for
            // comparisons.
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }
    }

    /// <summary>Conta do plano que vai ser criada: classificação e nome vêm do arquivo, resto sugerido.</summary>
    public class ContaNovaPlano
    {
        public int Linha { get; set; }
        public string CodGerencial { get; set; }
        public string CodGerencialPai { get; set; }
        /// <summary>true quando o pai foi mudado na tela: a árvore respeita.</summary>
        public bool PaiManual { get; set; }
        public string Descricao { get; set; }
        public string CodConta { get; set; }
        public string CodPai { get; set; }
        public string Tipo { get; set; }
        public string Classificacao { get; set; }
        public bool ClassificacaoManual { get; set; }
        public string TipoDespesa { get; set; }
        public bool TipoDespesaManual { get; set; }
        /// <summary>
        /// New accounts start with cash flow on unless it is turned off.
        /// </summary>
        public bool FluxoCaixa { get; set; } = true;
        public bool ExibirDre { get; set; }
        public bool ExibirDreManual { get; set; }
        public string Erro { get; set; }
        /// <summary>
        /// Display text: CodConta, or "?" when it is null, then the management code in brackets and
        /// the description. Example: "12  [4001]  Caixa".
        /// </summary>
        public string Texto { get { return (CodConta ?? "?") + "  [" + CodGerencial + "]  " + Descricao; } }
    }

    /// <summary>Conta do plano que não tem cara de plano padrão, para ser desativada.</summary>
    public class ContaAntigaPlano
    {
        public int PlanoContaId { get; set; }
        public string CodConta { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public string Classificacao { get; set; }
        public bool Inativo { get; set; }
        public int Usos { get; set; }
        /// <summary>Para onde migrar os lançamentos: código gerencial de uma conta nova do plano (o mesmo do vínculo do contábil).</summary>
        public string DestinoCodGerencial { get; set; }
    }

    public class ResultadoLeituraPlano
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them directly.
        /// </summary>
        public List<ContaNovaPlano> Contas = new List<ContaNovaPlano>();
        public List<string> Avisos = new List<string>();
    }
}
