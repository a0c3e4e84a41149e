// Stand-in for SQL Server in this project's tests and runs: token-level rewrite of the T-SQL the
// project sends into PostgreSQL SQL (not a full translator), plus the statement splitter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    public enum K { Word, Var, Str, Num, Sym }

    public class Tok
    {
        public K Kind; public string S; public bool Quoted;
        public Tok(K k, string s, bool q = false) { Kind = k; S = s; Quoted = q; }
        public bool Is(string w) => Kind == K.Word && string.Equals(S, w, StringComparison.OrdinalIgnoreCase);
        public bool IsSym(string s) => Kind == K.Sym && S == s;
        public override string ToString() => S;
    }

    public static class Rewriter
    {
        static readonly HashSet<string> PgReserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "user", "order", "desc", "asc", "limit", "offset", "default", "table", "group", "end", "check", "column", "references", "where", "from", "to", "do", "analyse", "analyze", "both", "leading", "trailing", "only", "window", "placing", "current_user", "current_date", "current_time", "authorization", "binary", "collation", "similar", "verbose", "freeze", "ilike", "isnull", "notnull", "overlaps", "variadic", "returning", "fetch", "array", "primary", "unique", "foreign", "constraint", "grant", "session_user", "symmetric", "asymmetric", "lateral", "localtime", "localtimestamp", "initially", "deferrable", "create", "select", "union", "intersect", "except", "having", "into", "case", "when", "then", "else", "cast", "all", "any", "some", "and", "or", "not", "null", "true", "false", "in", "is", "on", "as", "for", "distinct", "with", "natural", "join", "left", "right", "inner", "outer", "full", "cross" };

        // ---------- tokenizer ----------
        public static List<Tok> Tokenize(string sql)
        {
            var t = new List<Tok>(); int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && sql[i + 1] == '*') { int e = sql.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
                if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\''))
                {
                    int s = c == '\'' ? i : i + 1, j = s + 1;
                    while (j < n) { if (sql[j] == '\'') { if (j + 1 < n && sql[j + 1] == '\'') j += 2; else break; } else j++; }
                    t.Add(new Tok(K.Str, sql.Substring(s, Math.Min(j + 1, n) - s))); i = j + 1; continue;
                }
                if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"'; var sb = new StringBuilder(); int j = i + 1;
                    while (j < n) { if (sql[j] == close) { if (j + 1 < n && sql[j + 1] == close) { sb.Append(close); j += 2; continue; } break; } sb.Append(sql[j++]); }
                    t.Add(new Tok(K.Word, sb.ToString(), true)); i = j + 1; continue;
                }
                // In this stub both #x and ##x become the word _tmp_x, so a ##x table is the same
                // session-local temp table as #x. In SQL Server, a ##x table is global and other
                // sessions can see it.
                if (c == '@' || c == '#' || char.IsLetter(c) || c == '_')
                {
                    int j = i + 1; while (j < n && (sql[j] == '@' || sql[j] == '#' || char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '$')) j++;
                    string w = sql.Substring(i, j - i);
                    if (c == '@') t.Add(new Tok(K.Var, w));
                    else if (c == '#') t.Add(new Tok(K.Word, "_tmp_" + w.TrimStart('#')));
                    else t.Add(new Tok(K.Word, w));
                    i = j; continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    int j = i;
                    if (c == '0' && i + 1 < n && (sql[i + 1] == 'x' || sql[i + 1] == 'X'))
                    {
                        j = i + 2; while (j < n && Uri.IsHexDigit(sql[j])) j++;
                        t.Add(new Tok(K.Str, "'\\x" + sql.Substring(i + 2, j - i - 2) + "'::bytea")); i = j; continue;
                    }
                    while (j < n && (char.IsDigit(sql[j]) || sql[j] == '.' || ((sql[j] == 'e' || sql[j] == 'E') && j + 1 < n && (char.IsDigit(sql[j + 1]) || sql[j + 1] == '-')))) { if (sql[j] == 'e' || sql[j] == 'E') j++; j++; }
                    t.Add(new Tok(K.Num, sql.Substring(i, j - i))); i = j; continue;
                }
                string two = i + 1 < n ? sql.Substring(i, 2) : "";
                if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "::" || two == "||") { t.Add(new Tok(K.Sym, two)); i += 2; continue; }
                t.Add(new Tok(K.Sym, c.ToString())); i++;
            }
            return t;
        }

        public static string Join(IList<Tok> t)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                if (i > 0 && !(k.IsSym(".") || t[i - 1].IsSym(".") || k.IsSym(",") || k.IsSym(")") || t[i - 1].IsSym("(") || (k.IsSym("(") && t[i - 1].Kind == K.Word && !t[i - 1].Quoted && !IsKeywordBeforeParen(t[i - 1].S)))) sb.Append(' ');
                if (k.Kind == K.Word && k.Quoted) sb.Append(PgReserved.Contains(k.S) || k.S.Any(ch => !(char.IsLetterOrDigit(ch) || ch == '_')) ? "\"" + k.S.ToLowerInvariant().Replace("\"", "\"\"") + "\"" : k.S.ToLowerInvariant());
                else sb.Append(k.S);
            }
            return sb.ToString();
        }
        static bool IsKeywordBeforeParen(string w) => w.Equals("IN", StringComparison.OrdinalIgnoreCase) || w.Equals("AS", StringComparison.OrdinalIgnoreCase) || w.Equals("ON", StringComparison.OrdinalIgnoreCase) || w.Equals("AND", StringComparison.OrdinalIgnoreCase) || w.Equals("OR", StringComparison.OrdinalIgnoreCase) || w.Equals("EXISTS", StringComparison.OrdinalIgnoreCase) || w.Equals("VALUES", StringComparison.OrdinalIgnoreCase) || w.Equals("WHERE", StringComparison.OrdinalIgnoreCase) || w.Equals("NOT", StringComparison.OrdinalIgnoreCase) || w.Equals("FROM", StringComparison.OrdinalIgnoreCase) || w.Equals("JOIN", StringComparison.OrdinalIgnoreCase) || w.Equals("SELECT", StringComparison.OrdinalIgnoreCase);

        public static int Close(IList<Tok> t, int open)
        {
            for (int d = 0, i = open; i < t.Count; i++)
            {
                if (t[i].IsSym("(")) d++;
                else if (t[i].IsSym(")") && --d == 0) return i;
            }
            return t.Count - 1;
        }

        /// <summary>Splits t[from..to) at top-level commas.</summary>
        public static List<List<Tok>> Split(IList<Tok> t, int from, int to, string sep = ",")
        {
            var r = new List<List<Tok>> { new List<Tok>() };
            for (int d = 0, i = from; i < to; i++)
            {
                if (t[i].IsSym("(")) d++; else if (t[i].IsSym(")")) d--;
                if (d == 0 && (t[i].IsSym(sep) || t[i].Is(sep))) r.Add(new List<Tok>()); else r[r.Count - 1].Add(t[i]);
            }
            return r;
        }

        static List<Tok> W(params string[] ws) => ws.Select(w => new Tok(w == "(" || w == ")" || w == "," ? K.Sym : K.Word, w)).ToList();

        // ---------- statement splitter ----------
        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "IF", "DECLARE", "BEGIN", "CREATE", "ALTER", "DROP", "EXEC", "EXECUTE", "PRINT", "RETURN", "TRUNCATE", "BACKUP", "COMMIT", "ROLLBACK", "WHILE", "RAISERROR", "MERGE", "USE", "ELSE", "END" };

        /// <summary>Returns the end (exclusive) of the simple statement starting at s.</summary>
        public static int StatementEnd(IList<Tok> t, int s)
        {
            string kind = t[s].S.ToUpperInvariant();
            if (kind == "CREATE" && s + 1 < t.Count && (t[s + 1].Is("PROCEDURE") || t[s + 1].Is("PROC") || t[s + 1].Is("OR"))) return t.Count;
            bool valuesSeen = false, setSeen = false, mainSeen = false; int d = 0, cs = 0;
            for (int j = s + 1; j < t.Count; j++)
            {
                var k = t[j];
                if (k.IsSym("(")) { d++; continue; }
                if (k.IsSym(")")) { d--; continue; }
                if (d > 0) continue;
                if (k.IsSym(";")) return j;
                if (k.Kind != K.Word || k.Quoted) continue;
                if (k.Is("CASE")) { cs++; continue; }
                if (k.Is("END")) { if (cs > 0) { cs--; continue; } return j; }
                if (k.Is("VALUES")) valuesSeen = true;
                if (!Starters.Contains(k.S) || cs > 0) continue;
                var prev = t[j - 1];
                if ((prev.Is("ON") && (k.Is("DELETE") || k.Is("UPDATE"))) || prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || prev.Is("AS") || prev.Is("DELETE") || prev.Is("UPDATE")) continue;
                if (k.Is("SELECT") && kind == "INSERT" && !valuesSeen) { valuesSeen = true; continue; }
                if (kind == "WITH" && !mainSeen && (k.Is("SELECT") || k.Is("INSERT") || k.Is("UPDATE") || k.Is("DELETE"))) { mainSeen = true; continue; }
                if (k.Is("SET") && kind == "UPDATE" && !setSeen) { setSeen = true; continue; }
                if (kind == "ALTER" && (k.Is("DROP") || k.Is("ALTER"))) continue;
                if (kind == "BEGIN" && (k.Is("TRAN") || k.Is("TRANSACTION"))) continue;
                if ((kind == "COMMIT" || kind == "ROLLBACK") && (k.Is("TRAN") || k.Is("TRANSACTION"))) continue;
                return j;
            }
            return t.Count;
        }

        // ---------- types ----------
        /// <summary>Maps a T-SQL type (name + args) to (PostgreSQL type, SQL Server type for the catalog).</summary>
        public static (string pg, string ss) MapType(string name, List<string> args, bool ddl)
        {
            string n = name.ToLowerInvariant(), a = args.Count > 0 ? "(" + string.Join(",", args) + ")" : "";
            bool max = args.Count > 0 && args[0].Equals("max", StringComparison.OrdinalIgnoreCase);
            switch (n)
            {
                case "int": case "integer": return ("integer", "int");
                case "bigint": return ("bigint", "bigint");
                case "smallint": return ("smallint", "smallint");
                // tinyint is stored as smallint here, so negative values and values above 255 are
                // accepted. SQL Server rejects any tinyint value outside 0 to 255.
                case "tinyint": return ("smallint", "tinyint");
                // bit is stored as smallint here, so any integer is kept as given. SQL Server
                // stores every nonzero value assigned to a bit as 1.
                case "bit": return ("smallint", "bit");
                case "decimal": case "numeric": case "dec": return ("numeric" + (args.Count > 0 ? a : "(18,0)"), "decimal" + (args.Count > 0 ? (args.Count == 1 ? "(" + args[0] + ",0)" : a) : "(18,0)"));
                case "money": return ("numeric(19,4)", "money");
                // The catalog type recorded for smallmoney is money in this stub. SQL Server
                // reports smallmoney.
                case "smallmoney": return ("numeric(10,4)", "money");
                case "float": return (args.Count > 0 && int.TryParse(args[0], out int fp) && fp <= 24 ? "real" : "double precision", args.Count > 0 && int.TryParse(args[0], out int fp2) && fp2 <= 24 ? "real" : "float");
                case "real": return ("real", "real");
                // timestamp(3) keeps whole milliseconds. SQL Server rounds datetime to steps of
                // .000, .003 or .007 seconds, so the last digit can differ.
                case "datetime": return ("timestamp(3)", "datetime");
                // timestamp(0) keeps seconds. SQL Server rounds smalldatetime to the minute.
                case "smalldatetime": return ("timestamp(0)", "smalldatetime");
                case "datetime2": return ("timestamp", "datetime2");
                case "datetimeoffset": return ("timestamptz", "datetimeoffset");
                case "date": return ("date", "date");
                case "time": return ("time", "time");
                case "uniqueidentifier": return ("uuid", "uniqueidentifier");
                // rowversion and timestamp become plain bytea here, and nothing fills them. SQL
                // Server writes a new value into such a column on every insert and update.
                case "varbinary": case "binary": case "image": case "rowversion": case "timestamp": return ("bytea", "varbinary");
                case "varchar": case "nvarchar": case "char": case "nchar": case "text": case "ntext": case "sysname": case "xml":
                    // The declared length is dropped in DDL, so longer strings are stored whole
                    // here. SQL Server fails an insert or update with a truncation error instead.
                    if (ddl) return ("citext", n + a);
                    return (max || args.Count == 0 ? "text" : "varchar" + a, n + a);
                default: return (n + a, n + a);
            }
        }

        /// <summary>Reads a type at t[i] (name plus optional (args)); returns index after it.</summary>
        public static int ReadType(IList<Tok> t, int i, out string name, out List<string> args)
        {
            name = t[i].S; args = new List<string>(); i++;
            if (name.Equals("double", StringComparison.OrdinalIgnoreCase) && i < t.Count && t[i].Is("precision")) { name = "float"; i++; }
            if (i < t.Count && t[i].IsSym("("))
            {
                int c = Close(t, i); args = Split(t, i + 1, c).Select(x => string.Join("", x.Select(y => y.S))).ToList(); i = c + 1;
            }
            return i;
        }

        // ---------- expression / statement rewrite ----------
        static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "NOLOCK", "UPDLOCK", "HOLDLOCK", "ROWLOCK", "READPAST", "READUNCOMMITTED", "READCOMMITTED", "REPEATABLEREAD", "SERIALIZABLE", "TABLOCK", "TABLOCKX", "PAGLOCK", "XLOCK", "NOWAIT", "INDEX", "FORCESEEK" };

        /// <summary>Rewrites one DML/query statement's tokens in place into PostgreSQL form.</summary>
        public static List<Tok> Rewrite(List<Tok> src)
        {
            var t = Clean(src);
            for (int i = 0; i < t.Count; i++) RewriteAt(t, ref i);
            return t;
        }

        /// <summary>Drops table hints, dbo. and tempdb.. prefixes.</summary>
        public static List<Tok> Clean(List<Tok> src)
        {
            var t = new List<Tok>(src);
            // table hints, dbo., N'' handled by tokenizer; temp table names too
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].IsSym("(") && i + 1 < t.Count && t[i + 1].Kind == K.Word && Hints.Contains(t[i + 1].S))
                {
                    int c = Close(t, i); bool all = true;
                    for (int j = i + 1; j < c; j++) if (!(t[j].IsSym(",") || (t[j].Kind == K.Word && Hints.Contains(t[j].S)) || t[j].IsSym("(") || t[j].IsSym(")") || t[j].Kind == K.Num || (t[j].Kind == K.Word && t[j - 1].IsSym("(")))) all = false;
                    // The hints are removed, so none of them has any effect in this stub. SQL
                    // Server applies them, for example the extra locks of UPDLOCK and HOLDLOCK and
                    // the dirty reads of NOLOCK.
                    if (all) { int s = i > 0 && t[i - 1].Is("WITH") ? i - 1 : i; t.RemoveRange(s, c - s + 1); i = s - 1; continue; }
                }
                if (t[i].Kind == K.Word && t[i].S.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].IsSym(".")) { t.RemoveRange(i, 2); i--; continue; }
                if (t[i].Is("INFORMATION_SCHEMA") && i + 1 < t.Count && t[i + 1].IsSym(".")) t[i] = new Tok(K.Word, "tsql_information_schema");
                if (t[i].IsSym(".") && i + 1 < t.Count && t[i + 1].IsSym(".") && i > 0) { t.RemoveRange(i - 1, 3); i -= 2; continue; } // tempdb..#x
            }
            return t;
        }

        static void RewriteAt(List<Tok> t, ref int i)
        {
            var k = t[i];
            bool call = k.Kind == K.Word && !k.Quoted && i + 1 < t.Count && t[i + 1].IsSym("(");
            if (k.Kind == K.Var)
            {
                if (k.S.Equals("@@ROWCOUNT", StringComparison.OrdinalIgnoreCase)) t[i] = new Tok(K.Var, "@__rowcount");
                else if (k.S.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)) t[i] = new Tok(K.Var, "@__identity");
                else if (k.S.Equals("@@TRANCOUNT", StringComparison.OrdinalIgnoreCase)) t[i] = new Tok(K.Var, "@__trancount");
                return;
            }
            if (k.Kind == K.Str && k.S.StartsWith("'") && i > 0 && t[i - 1].Is("AS")) { t[i] = new Tok(K.Word, Unquote(k.S), true); return; } // AS 'alias'
            if (k.Kind == K.Str && k.S.StartsWith("'") && i > 0 && t[i - 1].Is("LIKE") && k.S.Contains("["))
            {
                // SIMILAR TO treats characters such as |, *, + and ( as operators. T-SQL LIKE
                // takes them literally, so a pattern that contains them matches differently here.
                t[i - 1] = new Tok(K.Word, "SIMILAR TO");
                return;
            }
            if (k.IsSym("+"))
            {
                bool unary = i == 0 || t[i - 1].Kind == K.Sym && !t[i - 1].IsSym(")") || t[i - 1].Is("LIKE") || t[i - 1].Is("SELECT");
                if (unary && i + 1 < t.Count && t[i + 1].Kind == K.Str) { t.RemoveAt(i); i--; return; }
                if ((i > 0 && (t[i - 1].Kind == K.Str || IsTextCastEnd(t, i - 1))) || (i + 1 < t.Count && (t[i + 1].Kind == K.Str || IsTextCast(t, i + 1))))
                    t[i] = new Tok(K.Sym, "||");
                return;
            }
            if (k.Is("TOP") && i > 0 && (t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT")))
            {
                int e = i + 2; List<Tok> n;
                if (t[i + 1].IsSym("(")) { int c = Close(t, i + 1); n = t.GetRange(i + 1, c - i); e = c + 1; } else n = new List<Tok> { t[i + 1] };
                // PERCENT is dropped, so TOP 10 PERCENT becomes LIMIT 10 rows. WITH TIES (next
                // line) is dropped too, so rows tied with the last one are left out, unlike SQL
                // Server.
                if (e < t.Count && t[e].Is("PERCENT")) e++;
                if (e < t.Count && t[e].Is("WITH") && e + 1 < t.Count && t[e + 1].Is("TIES")) e += 2;
                t.RemoveRange(i, e - i);
                // end of this SELECT's scope: closing paren of its level, UNION, or statement end
                int d = 0, j = i;
                for (; j < t.Count; j++)
                {
                    if (t[j].IsSym("(")) d++;
                    else if (t[j].IsSym(")")) { if (d == 0) break; d--; }
                    else if (d == 0 && (t[j].Is("UNION") || t[j].Is("EXCEPT") || t[j].Is("INTERSECT") || t[j].IsSym(";"))) break;
                }
                var lim = new List<Tok> { new Tok(K.Word, "LIMIT") }; lim.AddRange(n);
                t.InsertRange(j, lim); i--; return;
            }
            if (k.Is("SELECT"))
            {
                // select-list "alias = expr" items become "expr AS alias"
                int d = 0, start = i + 1;
                for (int j = i + 1; j <= t.Count; j++)
                {
                    bool end = j == t.Count || (d == 0 && (t[j].IsSym(")") || t[j].IsSym(";") || t[j].Is("FROM") || t[j].Is("INTO") || t[j].Is("WHERE") || t[j].Is("UNION")));
                    if (end || (d == 0 && t[j].IsSym(",")))
                    {
                        if (j - start > 2 && t[start].Kind == K.Word && t[start + 1].IsSym("="))
                        {
                            var alias = t[start]; t.RemoveRange(start, 2); j -= 2;
                            t.Insert(j, new Tok(K.Word, "AS")); t.Insert(j + 1, alias); j += 2;
                        }
                        else if (Unnamed(t, start, j)) { t.InsertRange(j, W("AS", "__nn")); j += 2; } // SQL Server sends no name for these
                        if (end) break;
                        start = j + 1; continue;
                    }
                    if (t[j].IsSym("(")) d++; else if (t[j].IsSym(")")) d--;
                }
                return;
            }
            if (k.Is("ORDER") && i + 1 < t.Count && t[i + 1].Is("BY"))
            {
                UnionOrder(t, i);
                // SQL Server sorts NULLs first ascending, last descending
                int d = 0, j = i + 2;
                for (; j < t.Count; j++)
                {
                    if (t[j].IsSym("(")) d++;
                    else if (t[j].IsSym(")")) { if (d == 0) break; d--; }
                    else if (d == 0 && (t[j].Is("LIMIT") || t[j].Is("OFFSET") || t[j].Is("FETCH") || t[j].Is("UNION") || t[j].Is("EXCEPT") || t[j].Is("INTERSECT") || t[j].Is("FOR") || t[j].Is("ROWS") || t[j].Is("RANGE") || t[j].IsSym(";"))) break;
                    else if (d == 0 && t[j].IsSym(",")) { t.InsertRange(j, Nulls(t[j - 1])); j += 2; }
                }
                if (j > i + 2) t.InsertRange(j, Nulls(t[j - 1]));
                i++; return;
            }
            if (k.Is("GROUP") && i + 1 < t.Count && t[i + 1].Is("BY")) { i += GroupedInSubquery(t, i) + 1; return; }
            if ((k.Is("OUTER") || k.Is("CROSS")) && i + 1 < t.Count && t[i + 1].Is("APPLY"))
            {
                bool outer = k.Is("OUTER");
                t.RemoveRange(i, 2); t.InsertRange(i, W(outer ? "LEFT" : "CROSS", "JOIN", "LATERAL"));
                if (outer && t[i + 3].IsSym("("))
                {
                    int c = Close(t, i + 3), a = c + 1;
                    if (a < t.Count && t[a].Is("AS")) a++;
                    if (a < t.Count && t[a].Kind == K.Word) a++;
                    t.InsertRange(a, W("ON", "true"));
                }
                return;
            }
            if (k.Is("FOR") && i + 1 < t.Count && t[i + 1].Is("XML"))
            {
                // (SELECT x FROM .. FOR XML PATH(''), TYPE).value(..) concatenates x over the rows
                int o = i; for (int d = 0; o > 0; o--) { if (t[o].IsSym(")")) d++; else if (t[o].IsSym("(") && d-- == 0) break; }
                int c = Close(t, o), fr = o + 2; for (int d = 0; fr < i; fr++) { if (t[fr].IsSym("(")) d++; else if (t[fr].IsSym(")")) d--; else if (d == 0 && t[fr].Is("FROM")) break; }
                // The concatenated text gets no XML entity escaping here. SQL Server's FOR XML
                // PATH output escapes characters such as & and < unless the result is read back
                // through TYPE and .value.
                if (c + 3 < t.Count && t[c + 1].IsSym(".") && t[c + 2].Is("value")) t.RemoveRange(c + 1, Close(t, c + 3) - c);
                t.RemoveRange(i, c - i); if (t[fr - 1].S == "__nn") { t.RemoveRange(fr - 2, 2); fr -= 2; i -= 2; }
                t.InsertRange(fr, Tokenize("AS text), '')")); t.InsertRange(o + 2, Tokenize("string_agg(CAST("));
                i += 9; return;
            }
            if (!call) return;
            string f = k.S.ToUpperInvariant(); int open = i + 1, close = Close(t, open);
            switch (f)
            {
                // COALESCE takes the result type by type precedence. SQL Server's ISNULL gives the
                // type of its first argument, so it can truncate the replacement value where this
                // stub does not.
                case "ISNULL": t[i] = new Tok(K.Word, "COALESCE"); break;
                case "SUM": t[i] = new Tok(K.Word, "tsql_sum"); break;
                case "AVG": // AVG(int) is int, AVG(decimal(p,s)) has scale max(s,6), as in SQL Server
                    {
                        if (close + 1 < t.Count && t[close + 1].Is("OVER")) break;
                        var a = t.GetRange(open + 1, close - open - 1); var r = W("tsql_avg_r", "(", "pg_catalog.avg", "("); r.AddRange(a); r.AddRange(W(")", ",", "min", "(")); r.AddRange(a); r.AddRange(W(")", ")"));
                        t.RemoveRange(i, close - i + 1); t.InsertRange(i, r); break;
                    } // SUM(int) is int, SUM(bigint) bigint, as in SQL Server
                case "COUNT": if (close + 1 < t.Count && t[close + 1].Is("OVER")) break; t.InsertRange(close + 1, W("AS", "int", ")")); t.InsertRange(i, W("CAST", "(")); i += 2; break;
                // In PostgreSQL, LOCALTIMESTAMP is the transaction's start time, so every call
                // inside one transaction returns the same value. SQL Server's GETDATE advances
                // within a transaction.
                case "GETDATE": case "SYSDATETIME": case "CURRENT_TIMESTAMP": t.RemoveRange(i, close - i + 1); t.Insert(i, new Tok(K.Word, "LOCALTIMESTAMP")); break;
                case "GETUTCDATE": t.RemoveRange(i, close - i + 1); t.InsertRange(i, Tokenize("(now() AT TIME ZONE 'utc')")); break;
                // IDENT_CURRENT's table argument is ignored, so it gives whatever @__identity
                // holds. In SQL Server, IDENT_CURRENT returns the last identity generated for the
                // named table by any session.
                case "SCOPE_IDENTITY": case "IDENT_CURRENT": t.RemoveRange(i, close - i + 1); t.Insert(i, new Tok(K.Var, "@__identity")); break;
                case "NEWID": t[i] = new Tok(K.Word, "gen_random_uuid"); break;
                // PostgreSQL length counts trailing spaces. SQL Server's LEN leaves them out, so
                // 'ab  ' gives 4 here and 2 there.
                case "LEN": t[i] = new Tok(K.Word, "length"); break;
                // octet_length counts the bytes of the server's text encoding. SQL Server's
                // DATALENGTH counts two bytes per character for nvarchar.
                case "DATALENGTH": t[i] = new Tok(K.Word, "octet_length"); break;
                case "CHARINDEX":
                    {
                        // Only the first two arguments are used, so CHARINDEX's optional start
                        // position is ignored here. SQL Server begins the search at that position.
                        var a = Split(t, open + 1, close); var r = W("strpos", "("); r.AddRange(Rewrite(a[1])); r.Add(new Tok(K.Sym, ",")); r.AddRange(Rewrite(a[0])); r.Add(new Tok(K.Sym, ")"));
                        t.RemoveRange(i, close - i + 1); t.InsertRange(i, r); i += r.Count - 1; break;
                    }
                case "IIF":
                    {
                        var a = Split(t, open + 1, close); var r = W("CASE", "WHEN"); r.AddRange(Rewrite(a[0])); r.Add(new Tok(K.Word, "THEN")); r.AddRange(Rewrite(a[1])); r.Add(new Tok(K.Word, "ELSE")); r.AddRange(Rewrite(a[2])); r.Add(new Tok(K.Word, "END"));
                        t.RemoveRange(i, close - i + 1); t.InsertRange(i, r); i += r.Count - 1; break;
                    }
                case "DATEADD": case "DATEDIFF": case "DATEPART": case "DATENAME":
                    t[open + 1] = new Tok(K.Str, "'" + Unit(t[open + 1].S) + "'");
                    if (f == "DATENAME") t[i] = new Tok(K.Word, "datepart");
                    break;
                case "CAST":
                    {
                        int asAt = -1;
                        for (int d = 0, j = open + 1; j < close; j++) { if (t[j].IsSym("(")) d++; else if (t[j].IsSym(")")) d--; else if (d == 0 && t[j].Is("AS")) asAt = j; }
                        if (asAt < 0) break;
                        ReadType(t, asAt + 1, out string tn, out List<string> ta);
                        var pgt = MapType(tn, ta, false).pg;
                        var inner = Rewrite(t.GetRange(open + 1, asAt - open - 1));
                        var r = W("CAST", "("); r.AddRange(inner); r.Add(new Tok(K.Word, "AS")); r.Add(new Tok(K.Word, pgt)); r.Add(new Tok(K.Sym, ")"));
                        t.RemoveRange(i, close - i + 1); t.InsertRange(i, r); i += r.Count - 1; break;
                    }
                case "CONVERT":
                    {
                        var a = Split(t, open + 1, close);
                        ReadType(a[0], 0, out string tn, out List<string> ta);
                        var pgt = MapType(tn, ta, false).pg;
                        var x = Rewrite(a[1]); List<Tok> r;
                        string style = a.Count > 2 ? string.Join("", a[2].Select(y => y.S)) : null;
                        if (style != null && (pgt.StartsWith("varchar") || pgt == "text"))
                        {
                            // Any style not listed falls back to the YYYY-MM-DD HH24:MI:SS layout.
                            // SQL Server uses its own layout for each style and rejects styles it
                            // does not know.
                            string fmt = style == "108" ? "HH24:MI:SS" : style == "103" ? "DD/MM/YYYY" : style == "112" ? "YYYYMMDD" : style == "120" || style == "20" ? "YYYY-MM-DD HH24:MI:SS" : style == "23" ? "YYYY-MM-DD" : style == "104" ? "DD.MM.YYYY" : style == "114" ? "HH24:MI:SS:MS" : "YYYY-MM-DD HH24:MI:SS";
                            r = W("CAST", "(", "to_char", "("); r.AddRange(x); r.Add(new Tok(K.Sym, ",")); r.Add(new Tok(K.Str, "'" + fmt + "'")); r.AddRange(W(")", "AS", pgt, ")"));
                        }
                        else { r = W("CAST", "("); r.AddRange(x); r.AddRange(W("AS", pgt, ")")); }
                        t.RemoveRange(i, close - i + 1); t.InsertRange(i, r); i += r.Count - 1; break;
                    }
                case "OBJECT_ID":
                    {
                        var a = Split(t, open + 1, close);
                        // The optional object-type argument is ignored, and to_regclass finds only
                        // relations. SQL Server's OBJECT_ID also finds procedures, functions and
                        // constraints.
                        string name = Unquote(a[0][0].S).ToLowerInvariant().Replace("[", "").Replace("]", "");
                        if (name.StartsWith("dbo.")) name = name.Substring(4);
                        if (name.StartsWith("tempdb..#")) name = "_tmp_" + name.Substring(9);
                        var r = W("to_regclass", "("); r.Add(new Tok(K.Str, "'" + name.Replace("'", "''") + "'")); r.Add(new Tok(K.Sym, ")"));
                        t.RemoveRange(i, close - i + 1); t.InsertRange(i, r); i += r.Count - 1; break;
                    }
                case "COL_LENGTH":
                    {
                        var a = Split(t, open + 1, close);
                        string tb = Unquote(a[0][0].S).ToLowerInvariant().Replace("[", "").Replace("]", ""), col = Unquote(a[1][0].S).ToLowerInvariant();
                        if (tb.StartsWith("dbo.")) tb = tb.Substring(4);
                        // This gives 1 when the column exists and NULL otherwise. SQL Server's
                        // COL_LENGTH returns the column's defined length in bytes.
                        var r = Tokenize("(SELECT 1 FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = '" + tb.Replace("'", "''") + "' AND column_name = '" + col.Replace("'", "''") + "' LIMIT 1)");
                        t.RemoveRange(i, close - i + 1); t.InsertRange(i, r); i += r.Count - 1; break;
                    }
                case "STUFF":
                    {
                        var a = Split(t, open + 1, close); var r = W("overlay", "("); r.AddRange(a[0]); r.Add(new Tok(K.Word, "placing")); r.AddRange(a[3]);
                        r.Add(new Tok(K.Word, "from")); r.AddRange(a[1]); r.Add(new Tok(K.Word, "for")); r.AddRange(a[2]); r.Add(new Tok(K.Sym, ")"));
                        t.RemoveRange(i, close - i + 1); t.InsertRange(i, r); break;
                    }
                case "DB_NAME":
                    if (close == open + 1) { t[i] = new Tok(K.Word, "current_database"); } break;
            }
        }

        /// <summary>ORDER BY of a UNION naming expressions of the first SELECT: those become column numbers.</summary>
        static void UnionOrder(List<Tok> t, int i)
        {
            int s0 = i, d = 0, e = i + 2;
            for (; s0 > 0; s0--) { if (t[s0 - 1].IsSym(")")) d++; else if (t[s0 - 1].IsSym("(")) { if (d == 0) break; d--; } }
            bool union = false; d = 0;
            for (int j = s0; j < i; j++) { if (t[j].IsSym("(")) d++; else if (t[j].IsSym(")")) d--; else if (d == 0 && t[j].Is("UNION")) union = true; }
            if (!union || !t[s0].Is("SELECT")) return;
            for (d = 0; e < t.Count; e++) { if (t[e].IsSym("(")) d++; else if (t[e].IsSym(")")) { if (d == 0) break; d--; } else if (d == 0 && (t[e].Is("LIMIT") || t[e].Is("OFFSET") || t[e].IsSym(";"))) break; }
            int fr = s0 + 1; for (d = 0; fr < i; fr++) { if (t[fr].IsSym("(")) d++; else if (t[fr].IsSym(")")) d--; else if (d == 0 && t[fr].Is("FROM")) break; }
            var cols = Split(t, s0 + 1, fr).Select(c => c.SkipWhile(x => x.Is("DISTINCT")).ToList()).Select(c => Join(c.Count > 2 && c[c.Count - 2].Is("AS") ? c.Take(c.Count - 2).ToList() : c).ToLowerInvariant()).ToList();
            var r = new List<Tok>();
            foreach (var it in Split(t, i + 2, e))
            {
                if (r.Count > 0) r.Add(new Tok(K.Sym, ","));
                int n = it.Count > 1 && (it.Last().Is("ASC") || it.Last().Is("DESC")) ? it.Count - 1 : it.Count, pos = cols.IndexOf(Join(Rewrite(it.Take(n).ToList())).ToLowerInvariant());
                if (pos < 0) r.AddRange(it); else { r.Add(new Tok(K.Num, (pos + 1).ToString())); r.AddRange(it.Skip(n)); }
            }
            t.RemoveRange(i + 2, e - i - 2); t.InsertRange(i + 2, r);
        }

        /// <summary>SQL Server lets a subquery use a grouped expression of the outer query (MONTH(S.data) in GROUP BY);
        /// PostgreSQL takes it only inside an aggregate over the outer rows, so those uses become MIN(expr), the group's
        /// one value. Returns the number of tokens inserted before GROUP BY at i.</summary>
        static int GroupedInSubquery(List<Tok> t, int i)
        {
            int s0 = i, d = 0, e = i + 2, added = 0;
            for (; s0 > 0; s0--) { if (t[s0 - 1].IsSym(")")) d++; else if (t[s0 - 1].IsSym("(")) { if (d == 0) break; d--; } }
            for (d = 0; e < t.Count; e++) { if (t[e].IsSym("(")) d++; else if (t[e].IsSym(")")) { if (d == 0) break; d--; } else if (d == 0 && (t[e].Is("HAVING") || t[e].Is("ORDER") || t[e].Is("UNION") || t[e].Is("LIMIT") || t[e].IsSym(";"))) break; }
            var grouped = Split(t, i + 2, e).Where(x => x.Any(y => y.IsSym("("))).Select(x => Join(Rewrite(x)).ToLowerInvariant()).ToList();
            if (grouped.Count == 0) return 0;
            var sub = new Stack<bool>();
            for (int j = s0; j < i + added; j++)
            {
                if (t[j].IsSym("(")) { sub.Push(j + 1 < t.Count && t[j + 1].Is("SELECT")); continue; }
                if (t[j].IsSym(")")) { if (sub.Count > 0) sub.Pop(); continue; }
                if (!sub.Contains(true) || t[j].Kind != K.Word || !t[j + 1].IsSym("(")) continue;
                int c = Close(t, j + 1);
                if (!grouped.Contains(Join(t.GetRange(j, c - j + 1)).ToLowerInvariant())) continue;
                t.Insert(c + 1, new Tok(K.Sym, ")")); t.InsertRange(j, W("MIN", "(")); added += 3; j = c + 3;
            }
            return added;
        }

        static bool Unnamed(List<Tok> t, int s, int e)
        {
            while (s < e && (t[s].Is("DISTINCT") || t[s].Is("ALL") || t[s].Is("TOP"))) s = t[s].Is("TOP") ? (t[s + 1].IsSym("(") ? Close(t, s + 1) + 1 : s + 2) : s + 1;
            if (e - s < 1 || t[e - 1].IsSym("*") || (e - s >= 2 && t[e - 2].Is("AS"))) return false;
            bool col = true; for (int j = s; j < e; j++) col &= (j - s) % 2 == 0 ? t[j].Kind == K.Word && !t[j].Is("NULL") : t[j].IsSym(".");
            if (col && (e - s) % 2 == 1) return false;
            var l = t[e - 1]; var p = e - s >= 2 ? t[e - 2] : null;
            return !(l.Kind == K.Word && !l.Is("END") && !l.Is("NULL") && p != null && (p.Kind != K.Sym || p.IsSym(")")));
        }

        static List<Tok> Nulls(Tok last) => W("NULLS", last.Is("DESC") ? "LAST" : "FIRST");
        static bool IsTextCast(IList<Tok> t, int i) => i + 1 < t.Count && (t[i].Is("CAST") || t[i].Is("CONVERT")) && CastIsText(t, i + 1);
        static bool IsTextCastEnd(IList<Tok> t, int i)
        {
            if (!t[i].IsSym(")")) return false;
            for (int d = 0, j = i; j >= 0; j--) { if (t[j].IsSym(")")) d++; else if (t[j].IsSym("(") && --d == 0) return j > 0 && (t[j - 1].Is("CAST") || t[j - 1].Is("CONVERT")) && CastIsText(t, j); }
            return false;
        }
        static bool CastIsText(IList<Tok> t, int open)
        {
            int c = Close(t, open);
            for (int j = open + 1; j < c; j++) if (t[j].Is("varchar") || t[j].Is("nvarchar") || t[j].Is("char") || t[j].Is("nchar") || t[j].Is("text")) return true;
            return false;
        }
        public static string Unquote(string s) => s.Length >= 2 && s[0] == '\'' ? s.Substring(1, s.Length - 2).Replace("''", "'") : s;
        static string Unit(string u)
        {
            switch (u.ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "mm": case "m": case "month": return "month";
                case "dd": case "d": case "day": case "dy": case "dayofyear": case "y": return "day";
                case "wk": case "ww": case "week": return "week";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                case "ms": case "millisecond": return "millisecond";
                case "dw": case "weekday": return "dow";
                case "qq": case "q": case "quarter": return "quarter";
                default: return u.ToLowerInvariant();
            }
        }

        /// <summary>T-SQL joined UPDATE/DELETE (target is an alias or table of the FROM list) to a ctid self-join.</summary>
        public static List<Tok> JoinedDml(List<Tok> t)
        {
            bool upd = t[0].Is("UPDATE");
            int fromAt = -1, whereAt = -1, setAt = -1;
            for (int d = 0, j = 1; j < t.Count; j++)
            {
                if (t[j].IsSym("(")) d++; else if (t[j].IsSym(")")) d--;
                else if (d == 0 && t[j].Is("FROM") && fromAt < 0 && (upd || j > 1)) fromAt = j;
                else if (d == 0 && t[j].Is("WHERE") && fromAt >= 0 && whereAt < 0) whereAt = j;
                else if (d == 0 && t[j].Is("SET") && setAt < 0) setAt = j;
            }
            if (!upd && fromAt < 0 && t.Count > 1 && !t[1].Is("FROM")) { t.Insert(1, new Tok(K.Word, "FROM")); return t; }
            if (fromAt < 0 || (!upd && fromAt == 1)) return t;
            string target = t[1].S; int end = whereAt < 0 ? t.Count : whereAt;
            // find "table [AS] target" or "target" in the FROM list
            string table = null; int aliasCount = 0;
            for (int j = fromAt + 1; j < end; j++)
            {
                if (t[j].Kind != K.Word || !t[j].S.Equals(target, StringComparison.OrdinalIgnoreCase)) continue;
                var p = t[j - 1]; var pp = j >= 2 ? t[j - 2] : null;
                if (p.Is("AS") && pp != null) { table = pp.S; aliasCount++; }
                else if (p.Kind == K.Word && !IsJoinWord(p)) { table = p.S; aliasCount++; }
                else if (!(j + 1 < end && t[j + 1].IsSym("."))) { table = target; aliasCount++; }
            }
            if (table == null) return t;
            var from = t.GetRange(fromAt + 1, end - fromAt - 1);
            var where = whereAt < 0 ? new List<Tok>() : t.GetRange(whereAt + 1, t.Count - whereAt - 1);
            // the FROM/WHERE (and SET values) run in a subquery with T-SQL's name scope; the target row is matched by ctid
            var r = new List<Tok>(); var sub = W("(", "SELECT", target); sub.AddRange(Tokenize(".ctid AS __ctid"));
            if (upd)
            {
                r.AddRange(W("UPDATE", table, "AS", "__t", "SET"));
                var sets = Split(t, setAt + 1, fromAt);
                for (int s = 0; s < sets.Count; s++)
                {
                    var a = sets[s]; if (s > 0) r.Add(new Tok(K.Sym, ","));
                    if (a.Count > 2 && a[1].IsSym(".")) a = a.Skip(2).ToList();
                    var e = a.Skip(2).ToList(); r.Add(a[0]); r.Add(new Tok(K.Sym, "="));
                    if (e.Count == 1 && (e[0].Kind != K.Word || e[0].Is("NULL"))) { r.AddRange(e); continue; }
                    sub.Add(new Tok(K.Sym, ",")); sub.AddRange(e); sub.AddRange(W("AS", "__c" + s)); r.AddRange(Tokenize("__s.__c" + s));
                }
                r.Add(new Tok(K.Word, "FROM"));
            }
            else r.AddRange(W("DELETE", "FROM", table, "AS", "__t", "USING"));
            sub.Add(new Tok(K.Word, "FROM")); sub.AddRange(from);
            if (where.Count > 0) { sub.Add(new Tok(K.Word, "WHERE")); sub.AddRange(where); }
            sub.Add(new Tok(K.Sym, ")")); r.AddRange(sub); r.AddRange(Tokenize("__s WHERE __t.ctid = __s.__ctid"));
            return r;
        }
        static bool IsJoinWord(Tok p) => p.Is("JOIN") || p.Is("FROM") || p.Is("ON") || p.Is("AND") || p.Is("OR") || p.Is("WHERE") || p.Is("INNER") || p.Is("LEFT") || p.Is("RIGHT") || p.Is("OUTER") || p.Is("CROSS") || p.Is("FULL") || p.Is("LATERAL");

        // ---------- DDL ----------
        /// <summary>CREATE TABLE / ALTER TABLE ADD into PostgreSQL; catalog comments are added to extra.</summary>
        public static string CreateTable(List<Tok> t, List<string> extra)
        {
            int i = 2; bool temp = false;
            string name = t[i].S; if (name.StartsWith("_tmp_")) temp = true;
            i++;
            int open = i, close = Close(t, open);
            var cols = new List<string>();
            foreach (var el in Split(t, open + 1, close))
            {
                if (el.Count == 0) continue;
                if (el[0].Is("CONSTRAINT") || el[0].Is("PRIMARY") || el[0].Is("UNIQUE") || el[0].Is("FOREIGN") || el[0].Is("CHECK") || el[0].Is("INDEX"))
                { if (!el[0].Is("INDEX")) cols.Add(Constraint(el)); continue; }
                cols.Add(Column(name, el, extra));
            }
            return "CREATE " + (temp ? "TEMP " : "") + "TABLE " + Ident(name) + " (" + string.Join(", ", cols) + ")";
        }

        static string Ident(string n) => PgReserved.Contains(n) ? "\"" + n.ToLowerInvariant() + "\"" : n.ToLowerInvariant();

        public static string Constraint(List<Tok> el)
        {
            var r = new List<Tok>();
            for (int j = 0; j < el.Count; j++)
            {
                if (el[j].Is("CLUSTERED") || el[j].Is("NONCLUSTERED") || el[j].Is("ASC") || el[j].Is("DESC")) continue;
                if (el[j].Is("WITH") && j + 1 < el.Count && el[j + 1].IsSym("(")) { j = Close(el, j + 1); continue; }
                if (el[j].Is("ON") && j + 1 < el.Count && el[j + 1].Is("PRIMARY")) { j++; continue; }
                r.Add(el[j]);
            }
            return Join(r);
        }

        public static string Column(string table, List<Tok> el, List<string> extra)
        {
            string col = el[0].S;
            int j = ReadType(el, 1, out string tn, out List<string> ta);
            var (pg, ss) = MapType(tn, ta, true);
            var r = new StringBuilder(Ident(col) + " " + pg);
            for (; j < el.Count; j++)
            {
                var k = el[j];
                // The IDENTITY seed and increment are skipped, so numbering starts at 1 and steps
                // by 1. BY DEFAULT also accepts explicit values, which SQL Server rejects unless
                // IDENTITY_INSERT is on.
                if (k.Is("IDENTITY")) { if (j + 1 < el.Count && el[j + 1].IsSym("(")) j = Close(el, j + 1); r.Append(" GENERATED BY DEFAULT AS IDENTITY"); }
                else if (k.Is("DEFAULT"))
                {
                    int e = j + 1;
                    if (el[e].IsSym("(")) e = Close(el, e) + 1;
                    else { e++; while (e < el.Count && (el[e].IsSym("(") || el[e - 1].Kind == K.Sym && !el[e - 1].IsSym(")"))) { if (el[e].IsSym("(")) e = Close(el, e); e++; } }
                    var def = Rewrite(el.GetRange(j + 1, e - j - 1));
                    if (ss == "bit" && def.Any(x => x.Is("true") || x.Is("false"))) def = Tokenize(def.Any(x => x.Is("true")) ? "1" : "0");
                    r.Append(" DEFAULT " + Join(def)); j = e - 1;
                }
                else if (k.Is("COLLATE") || k.Is("ROWGUIDCOL") || k.Is("SPARSE") || k.Is("FILESTREAM")) { if (k.Is("COLLATE")) j++; }
                else if (k.Is("CLUSTERED") || k.Is("NONCLUSTERED")) { }
                else if (k.Is("CONSTRAINT")) { j++; }
                else if (k.Is("PRIMARY") || k.Is("NOT") || k.Is("NULL") || k.Is("KEY") || k.Is("UNIQUE")) r.Append(" " + k.S);
                else if (k.Is("REFERENCES") || k.Is("CHECK")) { r.Append(" " + Join(el.Skip(j).ToList())); break; }
            }
            extra.Add("COMMENT ON COLUMN " + Ident(table) + "." + Ident(col) + " IS '" + ss.ToLowerInvariant() + "'");
            return r.ToString();
        }

        /// <summary>CREATE [UNIQUE] [NON]CLUSTERED INDEX name ON t (cols) [INCLUDE (..)] [WITH ..] [ON PRIMARY].</summary>
        public static string CreateIndex(List<Tok> t)
        {
            var r = new List<Tok>(); bool named = false;
            for (int j = 0; j < t.Count; j++)
            {
                var k = t[j];
                if (k.Is("CLUSTERED") || k.Is("NONCLUSTERED")) continue;
                if (k.Is("WITH") && j + 1 < t.Count && t[j + 1].IsSym("(")) { j = Close(t, j + 1); continue; }
                if (k.Is("ON") && j + 1 < t.Count && t[j + 1].Is("PRIMARY")) { j++; continue; }
                r.Add(k);
                // IF NOT EXISTS makes creating an index whose name already exists do nothing here.
                // SQL Server fails such a statement.
                if (k.Is("INDEX") && !named) { named = true; r.AddRange(W("IF", "NOT", "EXISTS")); }
            }
            return Join(Rewrite(r));
        }
    }
}
