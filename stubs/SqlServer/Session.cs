// Stand-in for SQL Server in this project's tests and runs: one client connection (TDS requests)
// and the small T-SQL interpreter (IF/BEGIN/DECLARE/SET/EXEC) that runs each statement on PostgreSQL.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public class Var { public string Name; public object V = DBNull.Value; public NpgsqlDbType T = NpgsqlDbType.Unknown; public TdsType Tds; public bool Out; public int Ord; }

    class SqlError : Exception { public int Number; public SqlError(int n, string m) : base(m) { Number = n; } }

    class Result { public string[] Names; public string[] PgTypes; public string[] SsTypes; public List<object[]> Rows = new List<object[]>(); public object Tag; }

    public class Session
    {
        Stream s; int packetSize = 4096; string cat; public string Db; public NpgsqlConnection Pg;
        bool inTran, nocount; long tranId; object identity = DBNull.Value; long rowcount; string ident_insert;
        TdsWriter w; bool rpc, stop, stmtFailed; public bool Failed; Dictionary<string, string> spelling;
        static long tranSeq;
        static readonly ConcurrentDictionary<string, ConcurrentDictionary<long, string>> Catalog = new ConcurrentDictionary<string, ConcurrentDictionary<long, string>>();
        static readonly ConcurrentDictionary<string, string> Identity = new ConcurrentDictionary<string, string>();
        // sessions of connected clients; a session's gate is held while it handles a request (a dirty read borrows it)
        static readonly ConcurrentDictionary<Session, byte> Live = new ConcurrentDictionary<Session, byte>();
        readonly object gate = new object(); bool dirty;

        public Session(Stream s) { this.s = s; }

        // ---------------- TDS request loop ----------------
        public void Run()
        {
            var rd = new TdsReader(s); Live[this] = 0;
            try
            {
                byte[] m;
                while ((m = rd.ReadMessage()) != null) lock (gate)
                {
                    w = new TdsWriter();
                    if ((rd.Status & 0x18) != 0 && Pg != null) Reset();
                    if (Pg != null && (Pg.FullState & ConnectionState.Broken) != 0) { try { Pg.Dispose(); } catch { } inTran = false; Db = Program.EnsureDatabase(cat); Pg = Program.Open(Db); } // database dropped and made again
                    try
                    {
                        switch (rd.Type)
                        {
                            case 0x12: PreLogin(); break;
                            case 0x10: Login(m); break;
                            case 0x01: { int h = BitConverter.ToInt32(m, 0); Batch(Encoding.Unicode.GetString(m, h, m.Length - h), new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase), false); break; }
                            case 0x03: Rpc(m); break;
                            case 0x0E: Tm(m); break;
                            case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                            default: continue;
                        }
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        w = new TdsWriter(); ErrorOut(e); w.Done(0xFD, 2, 0, 0);
                    }
                    TdsWriter.Send(s, 4, w.Ms.ToArray(), packetSize);
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (Exception e) { Program.Log("session: " + e); }
            finally { Live.TryRemove(this, out _); lock (gate) { try { if (inTran) Sql("ROLLBACK"); } catch { } try { Pg?.Dispose(); } catch { } } s.Dispose(); }
        }

        void PreLogin()
        {
            w.U8(0); w.U8(0); w.U8(21); w.U8(0); w.U8(6);
            w.U8(1); w.U8(0); w.U8(27); w.U8(0); w.U8(1);
            w.U8(2); w.U8(0); w.U8(28); w.U8(0); w.U8(1);
            w.U8(4); w.U8(0); w.U8(29); w.U8(0); w.U8(1);
            w.U8(0xFF);
            w.Bytes(new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }); w.U8(2); w.U8(0); w.U8(0);
        }

        void Login(byte[] m)
        {
            int ps = BitConverter.ToInt32(m, 8);
            int ib = BitConverter.ToUInt16(m, 68), cch = BitConverter.ToUInt16(m, 70);
            cat = cch > 0 ? Encoding.Unicode.GetString(m, ib, cch * 2) : "master";
            try { Db = Program.EnsureDatabase(cat); Pg = Program.Open(Db); }
            catch (Exception e) { w.Error(4060, 1, 14, "Cannot open database \"" + cat + "\" requested by the login. " + e.Message); w.Done(0xFD, 2, 0, 0); return; }
            packetSize = ps >= 512 && ps <= 32767 ? ps : 8000;
            w.EnvChange(1, cat, "master");
            w.EnvChangeBytes(7, TdsType.DefaultCollation, new byte[0]);
            w.EnvChange(2, "us_english", "");
            w.Token(0xAD, () => { w.U8(1); w.Bytes(new byte[] { 0x74, 0, 0, 4 }); w.BVarChar("Microsoft SQL Server"); w.Bytes(new byte[] { 15, 0, 7, 0xD0 }); });
            w.EnvChange(4, packetSize.ToString(), "4096");
            w.Done(0xFD, 0, 0, 0);
        }

        void Reset()
        {
            // A reset asked for by the client only rolls back, drops temporary tables and clears
            // NOCOUNT, the last identity value and IDENTITY_INSERT. SQL Server's connection reset
            // also returns the other SET options to their defaults.
            try { if (inTran) Sql("ROLLBACK"); Sql("DISCARD TEMP"); } catch { }
            inTran = false; nocount = false; identity = DBNull.Value; ident_insert = null;
            w.EnvChangeBytes(18, new byte[0], new byte[0]);
        }

        static int SkipHeaders(byte[] m) => BitConverter.ToInt32(m, 0);

        void Tm(byte[] m)
        {
            int p = SkipHeaders(m); int type = BitConverter.ToUInt16(m, p); p += 2;
            string name = "";
            if (type == 5) p++;
            if (p < m.Length) { int n = m[p]; name = Encoding.Unicode.GetString(m, p + 1, n * 2); }
            try
            {
                if (type == 5) TranBegin();
                else if (type == 7) TranEnd(true);
                else if (type == 8) { if (name != "" && inTran) Sql("ROLLBACK TO SAVEPOINT \"" + name + "\""); else TranEnd(false); }
                else if (type == 9) Sql("SAVEPOINT \"" + name + "\"");
                w.Done(0xFD, 0, 0, 0);
            }
            catch (Exception e) { ErrorOut(e); w.Done(0xFD, 2, 0, 0); }
        }

        byte[] TranBytes() => BitConverter.GetBytes(tranId);
        void TranBegin()
        {
            // A BEGIN TRAN while a transaction is already open does nothing here, so one COMMIT or
            // ROLLBACK ends it all, and @@TRANCOUNT only ever reads 0 or 1. SQL Server nests such
            // transactions instead: each BEGIN TRAN raises @@TRANCOUNT, and each COMMIT lowers it
            // by one.
            if (inTran) return;
            Sql("BEGIN"); inTran = true; tranId = System.Threading.Interlocked.Increment(ref tranSeq);
            w.EnvChangeBytes(8, TranBytes(), new byte[0]);
        }
        void TranEnd(bool commit)
        {
            // A COMMIT with no open transaction returns quietly in this stub, while SQL Server
            // raises error 3902 for it. Only ROLLBACK gets the matching error here, number 3903.
            if (!inTran) { if (!commit) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION."); return; }
            inTran = false;
            try { Sql(commit ? "COMMIT" : "ROLLBACK"); }
            finally { w.EnvChangeBytes(commit ? (byte)9 : (byte)10, new byte[0], TranBytes()); }
        }

        void Rpc(byte[] m)
        {
            var r = new BinaryReader(new MemoryStream(m)); r.BaseStream.Position = SkipHeaders(m);
            int nl = r.ReadUInt16(); string proc = nl == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nl * 2));
            r.ReadUInt16();
            var ps = new List<Var>();
            while (r.BaseStream.Position < m.Length)
            {
                int n = r.ReadByte(); if (n == 0xFF || n == 0xFE) break;
                var v = new Var { Name = Encoding.Unicode.GetString(r.ReadBytes(n * 2)).Trim(), Ord = ps.Count };
                byte st = r.ReadByte(); v.Out = (st & 1) != 0;
                v.Tds = TdsType.Read(r); v.V = v.Tds.ReadValue(r); v.T = PgTypeOf(v.Tds);
                if (v.V is bool b) v.V = (short)(b ? 1 : 0); else if (v.V is byte by) v.V = (short)by;
                ps.Add(v);
            }
            var vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
            if (proc == "#10" || proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                for (int i = 2; i < ps.Count; i++) { if (ps[i].Name == "") ps[i].Name = "@p" + (i - 2); vars[ps[i].Name] = ps[i]; }
                Batch(ps[0].V as string ?? "", vars, true);
            }
            else
            {
                foreach (var p in ps) vars[p.Name] = p;
                var call = new List<Tok> { new Tok(K.Word, "EXEC"), new Tok(K.Word, proc) };
                for (int i = 0; i < ps.Count; i++) { if (i > 0) call.Add(new Tok(K.Sym, ",")); call.Add(new Tok(K.Var, ps[i].Name)); call.Add(new Tok(K.Sym, "=")); call.Add(new Tok(K.Var, ps[i].Name)); if (ps[i].Out) call.Add(new Tok(K.Word, "OUTPUT")); }
                Batch(null, vars, true, call);
            }
        }

        static NpgsqlDbType PgTypeOf(TdsType t)
        {
            switch (t.Type)
            {
                case 0x26: return t.Len == 8 ? NpgsqlDbType.Bigint : t.Len == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint;
                case 0x30: case 0x34: case 0x32: case 0x68: return NpgsqlDbType.Smallint;
                case 0x38: return NpgsqlDbType.Integer;
                case 0x7F: return NpgsqlDbType.Bigint;
                case 0x6D: return t.Len == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double;
                case 0x3B: return NpgsqlDbType.Real; case 0x3E: return NpgsqlDbType.Double;
                case 0x6A: case 0x6C: case 0x6E: case 0x3C: case 0x7A: return NpgsqlDbType.Numeric;
                case 0x6F: case 0x3D: case 0x3A: case 0x2A: case 0x2B: return NpgsqlDbType.Timestamp;
                case 0x28: return NpgsqlDbType.Date;
                case 0x29: return NpgsqlDbType.Time;
                case 0x24: return NpgsqlDbType.Uuid;
                case 0xA5: case 0xAD: case 0x22: return NpgsqlDbType.Bytea;
                default: return NpgsqlDbType.Unknown;
            }
        }

        // ---------------- batches ----------------
        /// <summary>Runs a T-SQL batch, writing results, DONE tokens, output parameters (RPC) and errors.</summary>
        public void Batch(string sql, Dictionary<string, Var> vars, bool isRpc, List<Tok> toks = null, TdsWriter into = null)
        {
            if (into != null) w = into;
            rpc = isRpc; stop = false;
            var t = toks ?? Rewriter.Tokenize(sql);
            bool failed = false; stmtFailed = false;
            try { for (int i = 0; i < t.Count && !stop;) One(t, ref i, vars, false); }
            catch (Exception e) { failed = true; ErrorOut(e); }
            Failed = failed |= stmtFailed;
            if (isRpc)
            {
                w.U8(0x79); w.I32(0);
                foreach (var v in vars.Values.Where(x => x.Out && x.Tds != null).OrderBy(x => x.Ord))
                {
                    w.U8(0xAC); w.U16(v.Ord); w.BVarChar(v.Name); w.U8(1); w.I32(0); w.U16(0);
                    v.Tds.Write(w); v.Tds.WriteValue(w, v.V);
                }
                w.Done(0xFE, failed ? 2 : 0, 0, 0);
            }
            else w.Done(0xFD, failed ? 2 : 0, 0, 0);
        }

        void ErrorOut(Exception e)
        {
            while (e is AggregateException || (e.InnerException != null && !(e is PostgresException) && !(e is SqlError))) e = e.InnerException;
            int num = 50000;
            if (e is SqlError se) num = se.Number;
            else if (e is PostgresException pe)
                num = pe.SqlState == "23505" ? 2627 : pe.SqlState == "23503" ? 547 : pe.SqlState == "23502" ? 515 : pe.SqlState == "42P01" ? 208 : pe.SqlState == "42703" ? 207 : pe.SqlState == "22001" ? 8152 : pe.SqlState == "40P01" ? 1205 : pe.SqlState == "22012" ? 8134 : pe.SqlState == "42601" ? 102 : pe.SqlState == "42702" ? 209 : pe.SqlState == "22P02" ? 245 : pe.SqlState == "22003" ? 8115 : 50000;
            string msg = e is PostgresException p2 ? p2.MessageText : e.Message;
            Program.Log("error " + num + ": " + msg);
            w.Error(num, 1, 16, msg);
        }

        static bool IsStarter(Tok k) => k.Kind == K.Word && !k.Quoted && (k.Is("SELECT") || k.Is("INSERT") || k.Is("UPDATE") || k.Is("DELETE") || k.Is("SET") || k.Is("BEGIN") || k.Is("IF") || k.Is("DECLARE") || k.Is("EXEC") || k.Is("EXECUTE") || k.Is("CREATE") || k.Is("ALTER") || k.Is("DROP") || k.Is("PRINT") || k.Is("RETURN") || k.Is("RAISERROR") || k.Is("TRUNCATE") || k.Is("WITH"));

        void One(List<Tok> t, ref int i, Dictionary<string, Var> vars, bool skip)
        {
            while (i < t.Count && t[i].IsSym(";")) i++;
            if (i >= t.Count) return;
            var k = t[i];
            if (k.Is("IF"))
            {
                int sIdx = ++i, d = 0;
                for (; i < t.Count; i++) { if (t[i].IsSym("(")) d++; else if (t[i].IsSym(")")) d--; else if (d == 0 && IsStarter(t[i]) && i > sIdx) break; }
                bool v = !skip && Cond(t.GetRange(sIdx, i - sIdx), vars);
                One(t, ref i, vars, skip || !v);
                int j = i; while (j < t.Count && t[j].IsSym(";")) j++;
                if (j < t.Count && t[j].Is("ELSE")) { i = j + 1; One(t, ref i, vars, skip || v); }
                return;
            }
            if (k.Is("BEGIN") && !(i + 1 < t.Count && (t[i + 1].Is("TRAN") || t[i + 1].Is("TRANSACTION"))))
            {
                i++;
                while (i < t.Count && !t[i].Is("END")) { One(t, ref i, vars, skip); while (i < t.Count && t[i].IsSym(";")) i++; }
                i++; return;
            }
            if (k.Is("ELSE") || k.Is("END")) { i++; return; }
            int e = Rewriter.StatementEnd(t, i);
            var st = t.GetRange(i, e - i); i = e;
            if (!skip && !stop)
                try { Simple(st, vars); }
                catch (Exception x) when (StatementError(x)) { ErrorOut(x); stmtFailed = true; rowcount = 0; w.Done(rpc ? (byte)0xFF : (byte)0xFD, 3, 0, 0); }
        }

        // errors after which SQL Server goes on with the next statement of the batch (constraints, truncation, arithmetic, RAISERROR)
        static bool StatementError(Exception x) => x is SqlError se ? se.Number == 50000 : x is PostgresException pe && (pe.SqlState.StartsWith("23") || pe.SqlState == "22001" || pe.SqlState == "22012" || pe.SqlState == "22003");

        bool Cond(List<Tok> c, Dictionary<string, Var> vars)
        {
            dirty = Dirty(c);
            var q = new List<Tok>(Rewriter.Tokenize("SELECT CASE WHEN")); q.AddRange(c); q.AddRange(Rewriter.Tokenize("THEN 1 ELSE 0 END"));
            var r = Query(Rewriter.Join(Rewriter.Rewrite(q)), vars);
            return Convert.ToInt32(r.Rows[0][0]) == 1;
        }

        object Eval(List<Tok> expr, Dictionary<string, Var> vars)
        {
            if (expr.Count == 1 && expr[0].Kind == K.Var && vars.TryGetValue(expr[0].S, out Var v0)) return v0.V;
            var q = new List<Tok> { new Tok(K.Word, "SELECT") }; q.AddRange(expr);
            var r = Query(Rewriter.Join(Rewriter.Rewrite(q)), vars);
            return r.Rows.Count > 0 ? r.Rows[0][0] : DBNull.Value;
        }

        // a read with NOLOCK / READUNCOMMITTED (no writes, no temp tables)
        static bool Dirty(List<Tok> t) => t.Any(x => x.Is("NOLOCK") || x.Is("READUNCOMMITTED")) && !t.Any(x => x.Is("INSERT") || x.Is("UPDATE") || x.Is("DELETE") || x.Is("INTO") || x.Kind == K.Word && x.S.StartsWith("_tmp_"));

        void Simple(List<Tok> st, Dictionary<string, Var> vars)
        {
            dirty = Dirty(st);
            st = Rewriter.Clean(st);
            var k = st[0];
            // result columns are named as the statement spells them (PostgreSQL folds them to lower case)
            spelling = new Dictionary<string, string>();
            for (int j = 0; j < st.Count; j++) if ((st[j].Kind == K.Word || (st[j].Kind == K.Str && j > 0 && st[j - 1].Is("AS"))) && !spelling.ContainsKey(Rewriter.Unquote(st[j].S).ToLowerInvariant())) spelling[Rewriter.Unquote(st[j].S).ToLowerInvariant()] = Rewriter.Unquote(st[j].S);
            if (k.Is("DECLARE"))
            {
                for (int i = 1; i < st.Count;)
                {
                    var v = new Var { Name = st[i].S, Ord = -1 }; i++;
                    if (st[i].Is("AS")) i++;
                    i = Rewriter.ReadType(st, i, out string tn, out List<string> ta);
                    v.T = PgDbType(Rewriter.MapType(tn, ta, false).pg);
                    int e = i; for (int d = 0; e < st.Count; e++) { if (st[e].IsSym("(")) d++; else if (st[e].IsSym(")")) d--; else if (d == 0 && st[e].IsSym(",")) break; }
                    if (i < st.Count && st[i].IsSym("=")) v.V = Eval(st.GetRange(i + 1, e - i - 1), vars);
                    vars[v.Name] = v; i = e + 1;
                }
                return;
            }
            if (k.Is("SET"))
            {
                if (st.Count > 2 && st[1].Kind == K.Var && st[2].IsSym("="))
                {
                    var expr = st.Skip(3).ToList();
                    // SCOPE_IDENTITY() and @@IDENTITY both give the same value here, the identity
                    // of the last INSERT on this session. In SQL Server, @@IDENTITY also counts
                    // identities made in other scopes, such as triggers, and SCOPE_IDENTITY() does
                    // not.
                    object val = expr.Count >= 3 && (expr[0].Is("SCOPE_IDENTITY") || expr[0].S.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)) ? identity : Eval(expr, vars);
                    if (!vars.TryGetValue(st[1].S, out Var v)) throw new SqlError(137, "Must declare the scalar variable \"" + st[1].S + "\".");
                    v.V = val; return;
                }
                if (st.Count > 1 && st[1].Is("NOCOUNT")) { nocount = st[2].Is("ON"); return; }
                if (st.Count > 2 && st[1].Is("IDENTITY_INSERT"))
                {
                    var tb = st.Where(x => x.Kind == K.Word).Select(x => x.S).Where(x => !x.Equals("dbo", StringComparison.OrdinalIgnoreCase)).ToList();
                    string table = tb[2].ToLowerInvariant();
                    if (st[st.Count - 1].Is("OFF")) { Resync(table); ident_insert = null; } else ident_insert = table;
                    return;
                }
                // Any other SET option, for example XACT_ABORT, ANSI_NULLS or TRANSACTION
                // ISOLATION LEVEL, is accepted and has no effect here. SQL Server applies each of
                // these to the session.
                return;
            }
            if ((k.Is("BEGIN") && st.Count > 1) || (k.Is("COMMIT")) || k.Is("ROLLBACK"))
            {
                if (k.Is("BEGIN")) TranBegin(); else if (k.Is("ROLLBACK") && st.Count > 2 && !st[2].IsSym(";") && inTran) Sql("ROLLBACK TO SAVEPOINT \"" + st[2].S + "\""); else TranEnd(k.Is("COMMIT"));
                return;
            }
            if (k.Is("SAVE")) { Sql("SAVEPOINT \"" + st[2].S + "\""); return; }
            // PRINT sends nothing to the client and USE leaves the current database as it is. In
            // SQL Server, PRINT sends an informational message, and USE switches the connection to
            // the named database and reports the change.
            if (k.Is("PRINT") || k.Is("USE")) return;
            // RETURN drops any status value it is given and only stops the batch or procedure. In
            // SQL Server, RETURN n inside a procedure sets the procedure's integer return status,
            // which the caller can read.
            if (k.Is("RETURN")) { stop = true; return; }
            if (k.Is("RAISERROR") || k.Is("THROW"))
            {
                var a = Rewriter.Split(st, 2, st.Count - 1);
                // RAISERROR and THROW both become error 50000 with severity 16, and the
                // statement's severity, state and THROW's error number are not used. Because
                // StatementError lets 50000 pass, the batch then goes on. In SQL Server, THROW
                // outside TRY...CATCH ends the batch and reports the error number it was given,
                // and RAISERROR with severity 10 or lower is only an informational message.
                throw new SqlError(50000, Convert.ToString(Eval(a[k.Is("THROW") ? 1 : 0], vars)));
            }
            if (k.Is("EXEC") || k.Is("EXECUTE")) { ExecProc(st, vars); return; }
            if (k.Is("BACKUP")) { Backup(st, vars); return; }
            if (k.Is("CREATE") && (st[1].Is("PROCEDURE") || st[1].Is("PROC") || st[1].Is("OR"))) { CreateProc(st); return; }
            if (k.Is("CREATE") && st[1].Is("TABLE"))
            {
                var extra = new List<string>(); string ddl = Rewriter.CreateTable(st, extra);
                Exec(ddl, vars, false); foreach (var x in extra) Exec(x, vars, false);
                DdlDone(); return;
            }
            if (k.Is("CREATE") && st.Take(4).Any(x => x.Is("INDEX"))) { Exec(Rewriter.CreateIndex(st), vars, false); DdlDone(); return; }
            if (k.Is("ALTER") && st.Count > 4 && st[1].Is("TABLE"))
            {
                var t = Rewriter.Rewrite(st); int add = t.FindIndex(x => x.Is("ADD"));
                string table = t[2].S;
                if (add > 0 && !(t[add + 1].Is("CONSTRAINT") || t[add + 1].Is("PRIMARY") || t[add + 1].Is("FOREIGN") || t[add + 1].Is("UNIQUE") || t[add + 1].Is("CHECK")))
                {
                    var extra = new List<string>();
                    var cols = Rewriter.Split(t, add + 1, t.Count).Select(c => "ADD COLUMN " + Rewriter.Column(table, c, extra));
                    Exec("ALTER TABLE " + Rewriter.Join(new List<Tok> { t[2] }) + " " + string.Join(", ", cols), vars, false);
                    foreach (var x in extra) Exec(x, vars, false);
                }
                else Exec(Rewriter.Join(t), vars, false);
                DdlDone(); return;
            }
            if (k.Is("SELECT") && st.Count > 2 && st[1].Kind == K.Var && st[2].IsSym("="))
            {
                // assignment SELECT @a = x, @b = y FROM ...
                var q = new List<Tok> { k }; var targets = new List<string>();
                int from = st.FindIndex(x => x.Is("FROM")); if (from < 0) from = st.Count;
                foreach (var part in Rewriter.Split(st, 1, from)) { targets.Add(part[0].S); if (q.Count > 1) q.Add(new Tok(K.Sym, ",")); q.AddRange(part.Skip(2)); }
                q.AddRange(st.Skip(from));
                var r = Query(Rewriter.Join(Rewriter.Rewrite(q)), vars);
                if (r.Rows.Count > 0) for (int i = 0; i < targets.Count; i++) vars[targets[i]].V = r.Rows[r.Rows.Count - 1][i];
                rowcount = r.Rows.Count; return;
            }
            Dml(st, vars);
        }

        void DdlDone() => Forget(Db);
        public static void Forget(string db) { Catalog.TryRemove(db, out _); foreach (var key in Identity.Keys.Where(x => x.StartsWith(db + "/")).ToList()) Identity.TryRemove(key, out _); }

        void Dml(List<Tok> st, Dictionary<string, Var> vars)
        {
            var t = Rewriter.Rewrite(st);
            if (t[0].Is("UPDATE") || t[0].Is("DELETE")) t = Rewriter.JoinedDml(t);
            string idCol = null, table = null; bool explicitId = false;
            if (t[0].Is("INSERT"))
            {
                if (!t[1].Is("INTO")) t.Insert(1, new Tok(K.Word, "INTO"));
                table = t[2].S.ToLowerInvariant(); idCol = IdentityOfOrNull(table);
                if (idCol != null)
                {
                    bool hasList = t.Count > 3 && t[3].IsSym("(") && !(t[4].Is("SELECT"));
                    if (hasList) explicitId = Rewriter.Split(t, 4, Rewriter.Close(t, 3)).Any(c => c.Count == 1 && c[0].S.Equals(idCol, StringComparison.OrdinalIgnoreCase));
                    else if (ident_insert == table) explicitId = true;
                    else
                    {
                        var cols = Query("SELECT string_agg(attname, ',' ORDER BY attnum) FROM pg_attribute WHERE attrelid = to_regclass(@t) AND attnum > 0 AND NOT attisdropped AND attidentity = ''", null, ("t", table)).Rows[0][0];
                        t.InsertRange(3, Rewriter.Tokenize("(" + cols + ")"));
                    }
                    if (!t.Any(x => x.Is("RETURNING"))) { t.Add(new Tok(K.Word, "RETURNING")); t.Add(new Tok(K.Word, idCol)); }
                    else idCol = null;
                }
            }
            bool isQuery = t[0].Is("SELECT") || t[0].Is("WITH") || t[0].Is("VALUES");
            if (t[0].Is("DROP") || t[0].Is("CREATE") || t[0].Is("ALTER")) DdlDone();
            var rs = Exec(Rewriter.Join(t), vars, true);
            long n = rs.affected;
            if (idCol != null)
            {
                if (rs.res.Count > 0 && rs.res[0].Rows.Count > 0) identity = Convert.ToDecimal(rs.res[0].Rows.Last()[0]);
                n = rs.res.Count > 0 ? rs.res[0].Rows.Count : n;
                if (explicitId) Resync(table);
            }
            else foreach (var r in rs.res) { SendResult(r); n = r.Rows.Count; }
            rowcount = Math.Max(n, 0);
            Done(n >= 0 && (isQuery || !t[0].Is("CREATE") && !t[0].Is("DROP") && !t[0].Is("ALTER")) ? n : -1, isQuery ? 0xC1 : t[0].Is("INSERT") ? 0xC3 : t[0].Is("DELETE") ? 0xC4 : t[0].Is("UPDATE") ? 0xC5 : 0);
        }

        void Done(long n, int cmd = 0) => w.Done(rpc ? (byte)0xFF : (byte)0xFD, 1 | (n >= 0 && !nocount ? 0x10 : 0), cmd, Math.Max(n, 0));

        void Resync(string table)
        {
            string col = IdentityOfOrNull(table); if (col == null) return;
            Sql("SELECT setval(pg_get_serial_sequence('" + table.Replace("'", "''") + "', '" + col + "'), COALESCE((SELECT MAX(" + col + ") FROM " + table + "), 0) + 1, false)");
        }

        string IdentityOf(string table)
        {
            return Identity.GetOrAdd(Db + "/" + table, _ =>
                Query("SELECT attname::text FROM pg_attribute WHERE attrelid = to_regclass(@t) AND attnum > 0 AND attidentity <> ''", null, ("t", table)).Rows.Select(x => (string)x[0]).FirstOrDefault() ?? "");
        }
        string IdentityOfOrNull(string t) { var s = IdentityOf(t); return s == "" ? null : s; }

        // ---------------- stored procedures (kept as T-SQL text and interpreted) ----------------
        void CreateProc(List<Tok> st)
        {
            int i = st[1].Is("OR") ? 3 : 2; if (st[1].Is("OR")) i++;
            string name = st[i].S; if (name.Equals("dbo", StringComparison.OrdinalIgnoreCase)) name = st[i += 2].S;
            i++;
            int asAt = i; for (int d = 0; asAt < st.Count; asAt++) { if (st[asAt].IsSym("(")) d++; else if (st[asAt].IsSym(")")) d--; else if (d == 0 && st[asAt].Is("AS")) break; }
            Query("INSERT INTO _tsql_proc (name, params, body) VALUES (@n, @p, @b) ON CONFLICT (name) DO UPDATE SET params = EXCLUDED.params, body = EXCLUDED.body", null,
                ("n", name.ToLowerInvariant()), ("p", Rewriter.Join(st.GetRange(i, asAt - i))), ("b", Rewriter.Join(st.Skip(asAt + 1).ToList())));
            Done(-1);
        }

        void ExecProc(List<Tok> st, Dictionary<string, Var> vars)
        {
            int i = 1; string name = st[i].S;
            if (st[i].Kind == K.Var && i + 1 < st.Count && st[i + 1].IsSym("=")) { i += 2; name = st[i].S; }
            if (name.Equals("dbo", StringComparison.OrdinalIgnoreCase)) { i += 2; name = st[i].S; }
            var p = Query("SELECT params, body FROM _tsql_proc WHERE name = @n", null, ("n", name.ToLowerInvariant()));
            if (p.Rows.Count == 0) throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            var decl = Rewriter.Tokenize((string)p.Rows[0][0]); if (decl.Count > 0 && decl[0].IsSym("(")) decl = decl.Skip(1).Take(decl.Count - 2).ToList();
            var formals = Rewriter.Split(decl, 0, decl.Count).Where(x => x.Count > 0).ToList();
            var inner = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
            var outs = new List<(Var f, string actual)>();
            foreach (var f in formals)
            {
                int j = f.Count > 1 && f[1].Is("AS") ? 2 : 1;
                int e = Rewriter.ReadType(f, j, out string tn, out List<string> ta);
                var v = new Var { Name = f[0].S, T = PgDbType(Rewriter.MapType(tn, ta, false).pg), Ord = -1 };
                if (e < f.Count && f[e].IsSym("=")) v.V = Eval(f.Skip(e + 1).TakeWhile(x => !x.Is("OUTPUT") && !x.Is("OUT")).ToList(), vars);
                inner[v.Name] = v;
            }
            var args = i + 1 < st.Count ? Rewriter.Split(st, i + 1, st.Count) : new List<List<Tok>>();
            for (int a = 0; a < args.Count && args[a].Count > 0; a++)
            {
                var arg = args[a]; Var target;
                bool isOut = arg.Last().Is("OUTPUT") || arg.Last().Is("OUT"); if (isOut) arg = arg.Take(arg.Count - 1).ToList();
                if (arg.Count > 2 && arg[0].Kind == K.Var && arg[1].IsSym("=")) { target = inner[arg[0].S]; arg = arg.Skip(2).ToList(); }
                else target = inner[formals[a][0].S];
                target.V = Eval(arg, vars);
                if (isOut && arg.Count == 1 && arg[0].Kind == K.Var) outs.Add((target, arg[0].S));
            }
            bool saveStop = stop;
            var body = Rewriter.Tokenize((string)p.Rows[0][1]);
            for (int b = 0; b < body.Count && !stop;) One(body, ref b, inner, false);
            stop = saveStop;
            foreach (var o in outs) vars[o.actual].V = o.f.V;
        }

        void Backup(List<Tok> st, Dictionary<string, Var> vars)
        {
            string db = st[2].S; int to = st.FindIndex(x => x.Is("DISK"));
            var fileExpr = st.Skip(to + 2).TakeWhile(x => !x.Is("WITH")).ToList();
            string file = Convert.ToString(Eval(fileExpr, vars));
            string pgdb = db.ToLowerInvariant();
            if (Query("SELECT 1 FROM pg_database WHERE datname = @d", null, ("d", pgdb)).Rows.Count == 0)
                throw new SqlError(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
            var b = new NpgsqlConnectionStringBuilder(Program.PgConn);
            // The backup file written here is a pg_dump custom-format archive of the PostgreSQL
            // database, not a SQL Server backup, so SQL Server's RESTORE cannot read it. WITH
            // options are not used.
            var psi = new ProcessStartInfo(Program.PgBin("pg_dump"), "-h " + b.Host + " -p " + b.Port + " -U " + b.Username + " -Fc -f \"" + file + "\" \"" + pgdb + "\"")
            { UseShellExecute = false, RedirectStandardError = true };
            if (!string.IsNullOrEmpty(b.Password)) psi.EnvironmentVariables["PGPASSWORD"] = b.Password;
            using (var pr = Process.Start(psi))
            {
                string err = pr.StandardError.ReadToEnd(); pr.WaitForExit();
                if (pr.ExitCode != 0) throw new SqlError(3201, "Cannot open backup device '" + file + "'. " + err.Trim());
            }
            w.Error(4035, 1, 0, "Processed database '" + db + "' (pg_dump) to '" + file + "'.", true);
            Done(-1);
        }

        // ---------------- PostgreSQL execution ----------------
        static NpgsqlDbType PgDbType(string pg)
        {
            if (pg.StartsWith("numeric")) return NpgsqlDbType.Numeric;
            if (pg.StartsWith("timestamp")) return NpgsqlDbType.Timestamp;
            if (pg.StartsWith("varchar")) return NpgsqlDbType.Unknown;
            switch (pg)
            {
                case "integer": return NpgsqlDbType.Integer; case "bigint": return NpgsqlDbType.Bigint; case "smallint": return NpgsqlDbType.Smallint;
                case "real": return NpgsqlDbType.Real; case "double precision": return NpgsqlDbType.Double; case "date": return NpgsqlDbType.Date;
                case "time": return NpgsqlDbType.Time; case "uuid": return NpgsqlDbType.Uuid; case "bytea": return NpgsqlDbType.Bytea;
                default: return NpgsqlDbType.Unknown;
            }
        }

        void Sql(string sql) { using (var c = new NpgsqlCommand(sql, Pg)) { c.CommandTimeout = 0; c.ExecuteNonQuery(); } }

        Result Query(string sql, Dictionary<string, Var> vars, params (string, object)[] ps)
        {
            if (ps.Length > 0)
            {
                using (var c = new NpgsqlCommand(sql, Pg))
                {
                    foreach (var p in ps) c.Parameters.AddWithValue(p.Item1, p.Item2);
                    using (var r = c.ExecuteReader()) { var res = new Result(); while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); res.Rows.Add(row); } return res; }
                }
            }
            var x = Exec(sql, vars, true);
            return x.res.Count > 0 ? x.res[0] : new Result();
        }

        static System.Reflection.FieldInfo rowDescField;

        /// <summary>Runs one statement (under a savepoint inside a transaction) and buffers its results.</summary>
        (List<Result> res, long affected) Exec(string sql, Dictionary<string, Var> vars, bool read, bool textParams = false, string empty = null)
        {
            // SQL Server's dirty read: outside a transaction it runs (under a savepoint) in the latest open transaction on this database
            var o = dirty && !inTran ? Live.Keys.Where(x => x != this && x.Db == Db && x.inTran).OrderByDescending(x => x.tranId).FirstOrDefault() : null;
            // A NOLOCK or READUNCOMMITTED read sees the uncommitted changes of only one other
            // session, the one with the newest open transaction on the same database, and only if
            // that session's gate can be taken within two seconds. In SQL Server, such a read sees
            // uncommitted rows from every open transaction.
            if (o != null && System.Threading.Monitor.TryEnter(o.gate, 2000))
            {
                var own = Pg;
                try { if (o.inTran) { Pg = o.Pg; inTran = true; return Exec(sql, vars, read, textParams, empty); } }
                finally { Pg = own; inTran = false; System.Threading.Monitor.Exit(o.gate); }
            }
            Program.Log(Db + "> " + sql);
            if (inTran) Sql("SAVEPOINT __s");
            try
            {
                var res = new List<Result>(); long affected = -1;
                using (var c = new NpgsqlCommand(sql, Pg))
                {
                    c.CommandTimeout = 0; derived = null;
                    var names = Rewriter.Tokenize(sql).Where(x => x.Kind == K.Var).Select(x => x.S).Distinct(StringComparer.OrdinalIgnoreCase);
                    foreach (var n in names)
                    {
                        Var v;
                        if (n.Equals("@__rowcount", StringComparison.OrdinalIgnoreCase)) v = new Var { V = rowcount, T = NpgsqlDbType.Integer };
                        else if (n.Equals("@__identity", StringComparison.OrdinalIgnoreCase)) v = new Var { V = identity, T = NpgsqlDbType.Numeric };
                        else if (n.Equals("@__trancount", StringComparison.OrdinalIgnoreCase)) v = new Var { V = inTran ? 1 : 0, T = NpgsqlDbType.Integer };
                        else if (vars == null || !vars.TryGetValue(n, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + n + "\".");
                        var p = new NpgsqlParameter(n.Substring(1), v.T);
                        object val = v.V ?? DBNull.Value;
                        if (val is bool b) val = (short)(b ? 1 : 0);
                        if (textParams && p.NpgsqlDbType == NpgsqlDbType.Unknown) p.NpgsqlDbType = NpgsqlDbType.Text;
                        if (v.T == NpgsqlDbType.Unknown && !(val is DBNull)) val = val is DateTime dt ? dt.ToString("yyyy-MM-dd HH:mm:ss.fffffff") : Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture);
                        else if (!(val is DBNull)) val = Coerce(val, v.T);
                        if (empty != null && v.T == NpgsqlDbType.Unknown && "".Equals(val)) val = EmptyAs(sql, n);
                        p.Value = val; c.Parameters.Add(p);
                    }
                    using (var r = c.ExecuteReader())
                    {
                        do
                        {
                            if (r.FieldCount > 0)
                            {
                                var rs = new Result { Names = new string[r.FieldCount], PgTypes = new string[r.FieldCount], SsTypes = new string[r.FieldCount] };
                                var origins = Origins(r);
                                for (int i = 0; i < r.FieldCount; i++) { rs.Names[i] = r.GetName(i) == "?column?" || r.GetName(i) == "__nn" ? "" : spelling != null && spelling.TryGetValue(r.GetName(i), out string sp) ? sp : r.GetName(i); rs.PgTypes[i] = System.Text.RegularExpressions.Regex.Replace(r.GetDataTypeName(i), @"\(.*?\)", ""); }
                                while (r.Read()) { var row = new object[r.FieldCount]; for (int i = 0; i < row.Length; i++) row[i] = r.IsDBNull(i) ? DBNull.Value : ReadVal(r, i, rs.PgTypes[i]); rs.Rows.Add(row); }
                                rs.Tag = origins; res.Add(rs);
                            }
                            else affected = r.RecordsAffected;
                        } while (r.NextResult());
                    }
                }
                foreach (var rs in res) ResolveTypes(rs);
                if (inTran) Sql("RELEASE SAVEPOINT __s");
                return (res, affected);
            }
            catch (Exception e)
            {
                if (inTran) try { Sql("ROLLBACK TO SAVEPOINT __s"); Sql("RELEASE SAVEPOINT __s"); } catch { }
                if (e is PostgresException pe && (pe.SqlState == "42P18" || pe.SqlState == "42P08" || pe.SqlState == "42725") && !textParams) return Exec(sql, vars, read, true, empty);
                // SQL Server reads '' as 0 or 1900-01-01 where a number or date is wanted
                if (e is PostgresException pz && (pz.SqlState == "22P02" || pz.SqlState == "22007") && pz.MessageText.EndsWith(": \"\"") && empty == null)
                    return Exec(sql, vars, read, textParams, "");
                Program.Log("error in " + Db + "> " + sql + " -- " + e.Message);
                throw;
            }
        }

        Dictionary<string, NpgsqlDbType> derived;
        string EmptyAs(string sql, string name)
        {
            if (derived == null)
                try { using (var c = new NpgsqlCommand(sql, Pg)) { NpgsqlCommandBuilder.DeriveParameters(c); derived = c.Parameters.ToDictionary(x => "@" + x.ParameterName, x => x.NpgsqlDbType, StringComparer.OrdinalIgnoreCase); } }
                catch { derived = new Dictionary<string, NpgsqlDbType>(); }
            if (!derived.TryGetValue(name, out var t)) return "";
            return t == NpgsqlDbType.Timestamp || t == NpgsqlDbType.Date || t == NpgsqlDbType.TimestampTz ? "1900-01-01" : t == NpgsqlDbType.Time ? "00:00:00" : t == NpgsqlDbType.Integer || t == NpgsqlDbType.Bigint || t == NpgsqlDbType.Smallint || t == NpgsqlDbType.Numeric || t == NpgsqlDbType.Double || t == NpgsqlDbType.Real ? "0" : "";
        }

        static object Coerce(object v, NpgsqlDbType t)
        {
            try
            {
                switch (t)
                {
                    case NpgsqlDbType.Integer: return Convert.ToInt32(v);
                    case NpgsqlDbType.Bigint: return Convert.ToInt64(v);
                    case NpgsqlDbType.Smallint: return Convert.ToInt16(v);
                    case NpgsqlDbType.Numeric: return Convert.ToDecimal(v);
                    case NpgsqlDbType.Double: return Convert.ToDouble(v);
                    case NpgsqlDbType.Real: return Convert.ToSingle(v);
                    case NpgsqlDbType.Timestamp: case NpgsqlDbType.Date: return v is DateTime ? v : Convert.ToDateTime(v);
                    case NpgsqlDbType.Time: return v is TimeSpan ? v : v is DateTime d ? d.TimeOfDay : TimeSpan.Parse(v.ToString());
                }
            }
            catch (Exception e) { throw new SqlError(245, "Conversion failed when converting the value '" + v + "'. " + e.Message); }
            return v;
        }

        static object ReadVal(NpgsqlDataReader r, int i, string pgType)
        {
            if (pgType == "interval") return r.GetTimeSpan(i);
            if (pgType == "numeric") { try { return r.GetDecimal(i); } catch { return r.GetDouble(i); } }
            if (pgType.StartsWith("timestamp") || pgType == "date") { try { return r.GetDateTime(i); } catch { return DateTime.MinValue; } }
            var v = r.GetValue(i);
            return v;
        }

        List<long> Origins(NpgsqlDataReader r)
        {
            var list = new List<long>();
            try
            {
                if (rowDescField == null) rowDescField = typeof(NpgsqlDataReader).GetField("RowDescription", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                var rd = rowDescField.GetValue(r);
                const System.Reflection.BindingFlags bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
                var fields = (System.Collections.IList)rd.GetType().GetProperty("Fields", bf).GetValue(rd);
                for (int i = 0; i < r.FieldCount; i++)
                {
                    var fd = fields[i];
                    uint oid = (uint)fd.GetType().GetProperty("TableOID", bf).GetValue(fd);
                    short att = (short)fd.GetType().GetProperty("ColumnAttributeNumber", bf).GetValue(fd);
                    list.Add(oid == 0 ? 0 : ((long)oid << 16) | (ushort)att);
                }
            }
            catch (Exception e) { Program.Log("origins: " + e.Message); }
            return list;
        }

        void ResolveTypes(Result rs)
        {
            var origins = (List<long>)rs.Tag; if (origins == null || origins.Count == 0) return;
            var cat = Catalog.GetOrAdd(Db, _ => new ConcurrentDictionary<long, string>());
            var missing = origins.Where(o => o != 0 && !cat.ContainsKey(o)).Select(o => o >> 16).Distinct().ToArray();
            if (missing.Length > 0)
                using (var c = new NpgsqlCommand("SELECT attrelid::int8, attnum, col_description(attrelid, attnum) FROM pg_attribute WHERE attrelid::int8 = ANY(@o) AND attnum > 0", Pg))
                {
                    c.Parameters.AddWithValue("o", missing);
                    using (var r = c.ExecuteReader()) while (r.Read()) cat[(r.GetInt64(0) << 16) | (ushort)r.GetInt16(1)] = r.IsDBNull(2) ? "" : r.GetString(2);
                    foreach (var m in missing) cat.TryAdd(m << 16, "");
                }
            for (int i = 0; i < origins.Count; i++) if (origins[i] != 0 && cat.TryGetValue(origins[i], out string ss)) rs.SsTypes[i] = ss;
        }

        // ---------------- results to TDS ----------------
        void SendResult(Result rs)
        {
            int n = rs.Names.Length; var types = new TdsType[n];
            for (int i = 0; i < n; i++) types[i] = TypeFor(rs, i);
            w.U8(0x81); w.U16(n);
            for (int i = 0; i < n; i++) { w.I32(0); w.U16(0x0009); types[i].Write(w); w.BVarChar(rs.Names[i]); }
            foreach (var row in rs.Rows)
            {
                w.U8(0xD1);
                for (int i = 0; i < n; i++) types[i].WriteValue(w, row[i]);
            }
        }

        static TdsType TypeFor(Result rs, int i)
        {
            string ss = (rs.SsTypes[i] ?? "").ToLowerInvariant(), pg = rs.PgTypes[i];
            string b = ss.Contains("(") ? ss.Substring(0, ss.IndexOf('(')) : ss;
            var vals = rs.Rows.Select(r => r[i]).Where(v => !(v is DBNull)).ToList();
            switch (b)
            {
                case "tinyint": if (pg == "smallint") return TdsType.Of(0x26, 1); break;
                case "bit": if (pg == "smallint" || pg == "boolean") return TdsType.Of(0x68, 1); break;
                case "money": if (pg == "numeric") return TdsType.Of(0x6E, 8); break;
                // A smalldatetime column is reported to the client as a full datetime here. SQL
                // Server reports smalldatetime as its own 4-byte type.
                case "smalldatetime": case "datetime": if (pg.StartsWith("timestamp")) return TdsType.Of(0x6F, 8); break;
                case "datetime2": if (pg.StartsWith("timestamp")) return TdsType.Of(0x2A, 0, 0, 7); break;
                case "decimal":
                    if (pg == "numeric")
                    {
                        var a = ss.Substring(ss.IndexOf('(') + 1).TrimEnd(')').Split(',');
                        byte p = byte.Parse(a[0]), sc = a.Length > 1 ? byte.Parse(a[1]) : (byte)0;
                        return TdsType.Of(0x6C, p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17, p, sc);
                    }
                    break;
            }
            switch (pg)
            {
                case "smallint": return TdsType.Of(0x26, 2);
                case "integer": return TdsType.Of(0x26, 4);
                case "bigint": return TdsType.Of(0x26, 8);
                case "boolean": return TdsType.Of(0x68, 1);
                case "real": return TdsType.Of(0x6D, 4);
                case "double precision": return TdsType.Of(0x6D, 8);
                case "numeric":
                    {
                        int sc = vals.Select(v => v is decimal d ? (decimal.GetBits(d)[3] >> 16) & 0xFF : 0).DefaultIfEmpty(0).Max();
                        if (sc > 18) sc = 18;
                        return TdsType.Of(0x6C, 17, 38, (byte)sc);
                    }
                case "date": return TdsType.Of(0x28);
                case "time without time zone": case "interval": return TdsType.Of(0x29, 0, 0, 7);
                case "uuid": return TdsType.Of(0x24, 16);
                case "bytea": return TdsType.VarBinary(vals.Any(v => ((byte[])v).Length > 8000) || b == "image" || ss == "varbinary(max)");
            }
            if (pg.StartsWith("timestamp")) return TdsType.Of(0x6F, 8);
            // Each text column is reported as nvarchar, or as nvarchar(max) when a value is longer
            // than 4000 characters or the type is text, ntext or max, whatever its declared type.
            // SQL Server reports varchar, char and nchar columns with their own types.
            return TdsType.NVarChar(vals.Any(v => Convert.ToString(v).Length > 4000) || ss.Contains("max") || b == "text" || b == "ntext");
        }
    }
}
