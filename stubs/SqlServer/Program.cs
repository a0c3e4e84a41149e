// Stand-in for SQL Server in this project's tests and runs: listens for TDS 7.4 clients on 127.0.0.1
// and keeps one PostgreSQL database per Initial Catalog, created on first login with the project schema.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Npgsql;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static string PgConn = Environment.GetEnvironmentVariable("SQLSTANDIN_PG") ?? "Host=127.0.0.1;Port=5433;Username=postgres;Max Auto Prepare=0";
        static string SchemaDir = Environment.GetEnvironmentVariable("SQLSTANDIN_SCHEMA");
        static bool Verbose = Environment.GetEnvironmentVariable("SQLSTANDIN_VERBOSE") == "1";
        static readonly object Lock = new object();
        static readonly System.Collections.Generic.Dictionary<string, uint> Oids = new System.Collections.Generic.Dictionary<string, uint>(); // database oid seen, to notice one dropped and made again

        public static int Main(string[] args)
        {
            string create = null;
            int port = int.Parse(Environment.GetEnvironmentVariable("SQLSTANDIN_PORT") ?? "1433");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--pg") PgConn = args[i + 1];
                else if (args[i] == "--schema") SchemaDir = args[i + 1];
                else if (args[i] == "--create") create = args[i + 1];
            }
            if (SchemaDir == null) SchemaDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../009_DB/sql"));
            if (create != null) { EnsureDatabase(create); return 0; }
            var l = new TcpListener(IPAddress.Loopback, port); l.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + " -> PostgreSQL " + PgConn + " (schema " + SchemaDir + ")");
            while (true)
            {
                var c = l.AcceptTcpClient(); c.NoDelay = true;
                new Thread(() => new Session(c.GetStream()).Run()) { IsBackground = true }.Start();
            }
        }

        public static void Log(string m) { if (Verbose || m.StartsWith("error") || m.StartsWith("session") || m.StartsWith("schema")) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + m); }

        public static string PgBin(string n) => File.Exists("/usr/lib/postgresql/15/bin/" + n) ? "/usr/lib/postgresql/15/bin/" + n : n;

        public static NpgsqlConnection Open(string db)
        {
            var c = new NpgsqlConnection(ConnString(db)); c.Open(); return c;
        }
        // date texts are read day-first, as SQL Server does for a Portuguese-language login
        static string ConnString(string db) => new NpgsqlConnectionStringBuilder(PgConn) { Database = db, Options = "-c DateStyle=ISO,DMY" }.ToString();

        /// <summary>Creates the database for a catalog on first use (compat objects + schema files).</summary>
        public static string EnsureDatabase(string catalog)
        {
            // Names in sys.databases and from db_name() come back lower-cased, whereas SQL Server
            // returns a database name as it was created.
            string db = catalog.ToLowerInvariant();
            lock (Lock)
            {
                using (var a = Open("postgres"))
                {
                    using (var q = new NpgsqlCommand("SELECT oid FROM pg_database WHERE datname = @d", a))
                    {
                        q.Parameters.AddWithValue("d", db);
                        var oid = q.ExecuteScalar();
                        if (oid != null)
                        {
                            if (!Oids.TryGetValue(db, out uint seen) || seen != (uint)oid)
                            {
                                NpgsqlConnection.ClearPool(new NpgsqlConnection(ConnString(db))); Oids[db] = (uint)oid; Session.Forget(db);
                                using (var c = Open(db))
                                {
                                    // a database made empty outside the stand-in gets the schema too
                                    bool empty; using (var q3 = new NpgsqlCommand("SELECT count(*) = 0 FROM pg_class WHERE relnamespace = 'public'::regnamespace", c)) empty = (bool)q3.ExecuteScalar();
                                    using (var q2 = new NpgsqlCommand(Compat, c)) q2.ExecuteNonQuery(); c.ReloadTypes();
                                    if (empty && db != "master") LoadSchema(c, db);
                                }
                            }
                            return db;
                        }
                    }
                    // A catalog that does not exist is created here at first use, whereas SQL
                    // Server refuses a login to a database that does not exist.
                    using (var q = new NpgsqlCommand("CREATE DATABASE \"" + db.Replace("\"", "") + "\" TEMPLATE template0 ENCODING 'UTF8'", a)) q.ExecuteNonQuery();
                }
                using (var c = Open(db))
                {
                    using (var q = new NpgsqlCommand(Compat, c)) q.ExecuteNonQuery();
                    c.ReloadTypes();
                    if (db != "master") LoadSchema(c, db);
                }
            }
            return db;
        }

        static void LoadSchema(NpgsqlConnection c, string db)
        {
            if (!Directory.Exists(SchemaDir)) { Log("schema: folder " + SchemaDir + " not found"); return; }
            var s = new Session(Stream.Null) { Db = db, Pg = c };
            foreach (var f in Directory.GetFiles(SchemaDir, "*.sql").OrderBy(x => Path.GetFileName(x), StringComparer.Ordinal))
            {
                int errors = 0, batches = 0;
                foreach (var b in Regex.Split(File.ReadAllText(f), @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (b.Trim() == "") continue;
                    var w = new TdsWriter(); batches++;
                    s.Batch(b, new System.Collections.Generic.Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase), false, null, w);
                    if (s.Failed) errors++;
                }
                Log("schema: " + db + " <- " + Path.GetFileName(f) + " (" + batches + " batches, " + errors + " with errors)");
            }
        }

        /// <summary>
        /// Some of these objects behave otherwise than SQL Server. isnumeric accepts only plain
        /// signed decimals, so '1e5' or a currency sign gives 0 where SQL Server gives 1. dateadd
        /// rounds a fractional count for year, month and quarter and keeps the fraction for other
        /// units, while SQL Server truncates it. datediff has no quarter and turns any unlisted
        /// unit into milliseconds instead of failing. numeric_precision is filled only for decimal
        /// columns, not integer ones. sys.tables lists only tables of the public schema.
        /// </summary>
        const string Compat = @"
CREATE EXTENSION IF NOT EXISTS citext;
CREATE TABLE IF NOT EXISTS _tsql_proc (name text PRIMARY KEY, params text, body text);
CREATE SCHEMA IF NOT EXISTS sys;
CREATE OR REPLACE VIEW sys.tables AS SELECT c.relname::citext AS name, c.oid::int AS object_id FROM pg_class c WHERE c.relkind IN ('r','p') AND c.relnamespace = 'public'::regnamespace AND c.relname <> '_tsql_proc';
CREATE OR REPLACE VIEW sys.columns AS SELECT a.attname::citext AS name, a.attrelid::int AS object_id FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid WHERE c.relnamespace = 'public'::regnamespace AND a.attnum > 0 AND NOT a.attisdropped;
CREATE OR REPLACE VIEW sys.databases AS SELECT d.oid::int AS database_id, d.datname::citext AS name FROM pg_database d;
CREATE OR REPLACE VIEW sys.master_files AS SELECT d.oid::int AS database_id, (pg_database_size(d.oid) / 8192)::int AS size, d.datname::citext AS name,
  (current_setting('data_directory') || '/base/' || d.oid)::citext AS physical_name, 'ROWS'::citext AS type_desc FROM pg_database d;
CREATE SCHEMA IF NOT EXISTS tsql_information_schema;
CREATE OR REPLACE VIEW tsql_information_schema.columns AS SELECT current_database()::citext AS table_catalog, 'dbo'::citext AS table_schema, c.relname::citext AS table_name,
  a.attname::citext AS column_name, a.attnum::int AS ordinal_position, pg_get_expr(d.adbin, d.adrelid)::citext AS column_default,
  (CASE WHEN a.attnotnull THEN 'NO' ELSE 'YES' END)::citext AS is_nullable,
  COALESCE(NULLIF(split_part(col_description(c.oid, a.attnum), '(', 1), ''), format_type(a.atttypid, NULL))::citext AS data_type,
  (CASE WHEN col_description(c.oid, a.attnum) LIKE '%(max)' THEN -1 WHEN col_description(c.oid, a.attnum) ~ '^n?(var)?char\(' THEN substring(col_description(c.oid, a.attnum) from '\((\d+)\)')::int END) AS character_maximum_length,
  substring(col_description(c.oid, a.attnum) from '^decimal\((\d+),')::int AS numeric_precision, substring(col_description(c.oid, a.attnum) from '^decimal\(\d+,(\d+)\)')::int AS numeric_scale
  FROM pg_class c JOIN pg_attribute a ON a.attrelid = c.oid AND a.attnum > 0 AND NOT a.attisdropped LEFT JOIN pg_attrdef d ON d.adrelid = c.oid AND d.adnum = a.attnum
  WHERE c.relnamespace = 'public'::regnamespace AND c.relkind IN ('r', 'v', 'p') AND c.relname <> '_tsql_proc';
CREATE OR REPLACE VIEW tsql_information_schema.tables AS SELECT current_database()::citext AS table_catalog, 'dbo'::citext AS table_schema, c.relname::citext AS table_name,
  (CASE c.relkind WHEN 'v' THEN 'VIEW' ELSE 'BASE TABLE' END)::citext AS table_type FROM pg_class c
  WHERE c.relnamespace = 'public'::regnamespace AND c.relkind IN ('r', 'v', 'p') AND c.relname <> '_tsql_proc';
CREATE OR REPLACE FUNCTION columnproperty(regclass, text, text) RETURNS int LANGUAGE sql STABLE AS $$SELECT CASE WHEN lower($3) = 'isidentity' THEN (SELECT CASE WHEN attidentity <> '' THEN 1 ELSE 0 END FROM pg_attribute WHERE attrelid = $1 AND attname = lower($2)) WHEN lower($3) = 'allowsnull' THEN (SELECT CASE WHEN attnotnull THEN 0 ELSE 1 END FROM pg_attribute WHERE attrelid = $1 AND attname = lower($2)) END$$;
CREATE OR REPLACE FUNCTION round(float8, int) RETURNS float8 LANGUAGE sql IMMUTABLE AS 'SELECT round($1::numeric, $2)::float8';
CREATE OR REPLACE FUNCTION db_name(int) RETURNS citext LANGUAGE sql STABLE AS 'SELECT datname::citext FROM pg_database WHERE oid = $1';
CREATE OR REPLACE FUNCTION year(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT extract(year from $1)::int';
CREATE OR REPLACE FUNCTION month(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT extract(month from $1)::int';
CREATE OR REPLACE FUNCTION day(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT extract(day from $1)::int';
CREATE OR REPLACE FUNCTION isnumeric(text) RETURNS int LANGUAGE sql IMMUTABLE AS $$SELECT CASE WHEN $1 ~ '^\s*[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)\s*$' THEN 1 ELSE 0 END$$;
CREATE OR REPLACE FUNCTION dateadd(u text, n float8, d timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$SELECT CASE u WHEN 'year' THEN d + make_interval(years => n::int) WHEN 'month' THEN d + make_interval(months => n::int) WHEN 'quarter' THEN d + make_interval(months => 3 * n::int) ELSE d + n * ('1 ' || u)::interval END$$;
CREATE OR REPLACE FUNCTION datediff(u text, a timestamp, b timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$SELECT CASE u
  WHEN 'year' THEN extract(year from b)::int - extract(year from a)::int
  WHEN 'month' THEN (extract(year from b)::int - extract(year from a)::int) * 12 + extract(month from b)::int - extract(month from a)::int
  WHEN 'day' THEN b::date - a::date
  WHEN 'week' THEN (date_trunc('week', b + interval '1 day')::date - date_trunc('week', a + interval '1 day')::date) / 7
  WHEN 'hour' THEN floor(extract(epoch from date_trunc('hour', b) - date_trunc('hour', a)) / 3600)::int
  WHEN 'minute' THEN floor(extract(epoch from date_trunc('minute', b) - date_trunc('minute', a)) / 60)::int
  WHEN 'second' THEN extract(epoch from date_trunc('second', b) - date_trunc('second', a))::int
  ELSE (extract(epoch from b - a) * 1000)::int END$$;
CREATE OR REPLACE FUNCTION tsql_int(citext) RETURNS int LANGUAGE sql IMMUTABLE STRICT AS $$SELECT CASE WHEN btrim($1::text) = '' THEN 0 ELSE $1::text::int END$$;
DO $$ BEGIN IF NOT EXISTS (SELECT 1 FROM pg_cast WHERE castsource = 'citext'::regtype AND casttarget = 'int4'::regtype AND castmethod = 'f') THEN
  DROP CAST IF EXISTS (citext AS integer); CREATE CAST (citext AS integer) WITH FUNCTION tsql_int(citext) AS IMPLICIT; END IF; END $$;
DO $$ BEGIN CREATE CAST (citext AS numeric) WITH INOUT AS IMPLICIT; EXCEPTION WHEN duplicate_object OR duplicate_function THEN NULL; END $$;
CREATE OR REPLACE FUNCTION tsql_concat(citext, citext) RETURNS citext LANGUAGE sql IMMUTABLE AS 'SELECT ($1::text || $2::text)::citext';
CREATE OR REPLACE FUNCTION tsql_concat(citext, text) RETURNS citext LANGUAGE sql IMMUTABLE AS 'SELECT ($1::text || $2)::citext';
CREATE OR REPLACE FUNCTION tsql_concat(text, text) RETURNS citext LANGUAGE sql IMMUTABLE AS 'SELECT ($1 || $2)::citext';
CREATE OR REPLACE FUNCTION tsql_concat(text, citext) RETURNS citext LANGUAGE sql IMMUTABLE AS 'SELECT ($1 || $2::text)::citext';
DO $$ BEGIN CREATE OPERATOR + (LEFTARG = citext, RIGHTARG = citext, FUNCTION = tsql_concat); EXCEPTION WHEN duplicate_object OR duplicate_function THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR + (LEFTARG = citext, RIGHTARG = text, FUNCTION = tsql_concat); EXCEPTION WHEN duplicate_object OR duplicate_function THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql_concat); EXCEPTION WHEN duplicate_object OR duplicate_function THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR + (LEFTARG = text, RIGHTARG = citext, FUNCTION = tsql_concat); EXCEPTION WHEN duplicate_object OR duplicate_function THEN NULL; END $$;
CREATE OR REPLACE FUNCTION tsql_addday(timestamp, float8) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$SELECT $1 + $2 * interval '1 day'$$;
CREATE OR REPLACE FUNCTION tsql_subday(timestamp, float8) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$SELECT $1 - $2 * interval '1 day'$$;
DO $$ BEGIN CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = float8, FUNCTION = tsql_addday); EXCEPTION WHEN duplicate_object OR duplicate_function THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = float8, FUNCTION = tsql_subday); EXCEPTION WHEN duplicate_object OR duplicate_function THEN NULL; END $$;
CREATE OR REPLACE FUNCTION tsql_sum_acc(bigint, int) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $2 IS NULL THEN $1 ELSE COALESCE($1, 0) + $2 END';
CREATE OR REPLACE FUNCTION tsql_sum_acc(bigint, smallint) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $2 IS NULL THEN $1 ELSE COALESCE($1, 0) + $2 END';
DO $$ BEGIN CREATE AGGREGATE tsql_sum(int) (SFUNC = tsql_sum_acc, STYPE = bigint, FINALFUNC = int4); CREATE AGGREGATE tsql_sum(smallint) (SFUNC = tsql_sum_acc, STYPE = bigint, FINALFUNC = int4);
  CREATE AGGREGATE tsql_sum(bigint) (SFUNC = int8pl, STYPE = bigint); CREATE AGGREGATE tsql_sum(numeric) (SFUNC = numeric_add, STYPE = numeric);
  CREATE AGGREGATE tsql_sum(float8) (SFUNC = float8pl, STYPE = float8); CREATE AGGREGATE tsql_sum(real) (SFUNC = float4pl, STYPE = real); EXCEPTION WHEN duplicate_function THEN NULL; END $$;
CREATE OR REPLACE FUNCTION tsql_avg_r(numeric, int) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)::int';
CREATE OR REPLACE FUNCTION tsql_avg_r(numeric, smallint) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)::int';
CREATE OR REPLACE FUNCTION tsql_avg_r(numeric, bigint) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)::bigint';
CREATE OR REPLACE FUNCTION tsql_avg_r(numeric, numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT round($1, greatest(scale($2), 6))';
CREATE OR REPLACE FUNCTION tsql_avg_r(float8, float8) RETURNS float8 LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE OR REPLACE FUNCTION datepart(u text, d timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$SELECT CASE u WHEN 'dow' THEN date_part('dow', d)::int + 1 ELSE date_part(u, d)::int END$$;
";
    }
}
