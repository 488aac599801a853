// Stand-in for Microsoft SQL Server: creates the suite's database from its T-SQL schema file through the stand-in.
//   mono SqlServerStandIn.exe --create-schema <Schema.sql> <connection string>
// The file is split into batches at GO lines. Tables, indexes and seed rows go through the T-SQL translator; stored
// procedures are kept as T-SQL (standin_procedures) and run by the stand-in when called; functions written as
// "RETURN <expression>" or "RETURNS TABLE AS RETURN (<query>)" become PostgreSQL SQL functions.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStandIn
{
    public static class Program
    {
        /// <summary>What PostgreSQL needs before the schema: SQL Server's behaviours the code relies on.</summary>
        public const string Prelude = @"
CREATE EXTENSION IF NOT EXISTS pgcrypto;
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
    CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
  END IF;
END $$;
CREATE OR REPLACE FUNCTION standin_add_days(timestamp, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT $1 + $2 * INTERVAL ''1 day''';
CREATE OR REPLACE FUNCTION standin_sub_days(timestamp, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT $1 - $2 * INTERVAL ''1 day''';
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'timestamp'::regtype AND oprright = 'integer'::regtype) THEN
    CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = integer, FUNCTION = standin_add_days);
    CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = integer, FUNCTION = standin_sub_days);
  END IF;
END $$;
-- a date plus a time of day as text (DateArrival + ' ' + StartTime): the text converted to a time and added, as SQL Server does
CREATE OR REPLACE FUNCTION standin_add_time_text(timestamp, text) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 + (CAST(COALESCE(NULLIF(TRIM($2), ''''), ''00:00'') AS time) - TIME ''00:00'')';
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'timestamp'::regtype AND oprright = 'text'::regtype) THEN
    CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = text, FUNCTION = standin_add_time_text);
  END IF;
END $$;
-- ISNULL(<subquery>, <number>): the number converted to the subquery's type, as SQL Server does
CREATE OR REPLACE FUNCTION standin_isnull(timestamp, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, TIMESTAMP ''1900-01-01'' + $2 * INTERVAL ''1 day'')';
CREATE OR REPLACE FUNCTION standin_isnull(date, integer) RETURNS date LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, DATE ''1900-01-01'' + $2)';
CREATE OR REPLACE FUNCTION standin_isnull(integer, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION standin_isnull(smallint, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION standin_isnull(bigint, bigint) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION standin_isnull(numeric, numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION standin_isnull(double precision, double precision) RETURNS double precision LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION standin_isnull(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
-- the MAX/MIN of a tinyint column, marked by its name for the reader (TSqlTranslator)
CREATE OR REPLACE FUNCTION standin_tinyint(smallint) RETURNS smallint LANGUAGE sql IMMUTABLE AS 'SELECT $1';
-- text compared with a number: the text converted to the number's type, as SQL Server's implicit conversion does
DO $$ DECLARE o text[]; n text; BEGIN
  FOREACH n IN ARRAY ARRAY['integer', 'bigint', 'numeric'] LOOP
    FOREACH o SLICE 1 IN ARRAY ARRAY[['=', 'eq'], ['<>', 'ne'], ['<', 'lt'], ['>', 'gt'], ['<=', 'le'], ['>=', 'ge']] LOOP
      EXECUTE format('CREATE OR REPLACE FUNCTION standin_text_%1$s_%2$s(text, %2$s) RETURNS boolean LANGUAGE sql IMMUTABLE AS ''SELECT CAST($1 AS %2$s) %3$s $2''', o[2], n, o[1]);
      EXECUTE format('CREATE OR REPLACE FUNCTION standin_%2$s_%1$s_text(%2$s, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS ''SELECT $1 %3$s CAST($2 AS %2$s)''', o[2], n, o[1]);
      IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = o[1] AND oprleft = 'text'::regtype AND oprright = n::regtype) THEN
        EXECUTE format('CREATE OPERATOR %s (LEFTARG = text, RIGHTARG = %s, FUNCTION = standin_text_%s_%s)', o[1], n, o[2], n);
        EXECUTE format('CREATE OPERATOR %s (LEFTARG = %s, RIGHTARG = text, FUNCTION = standin_%s_%s_text)', o[1], n, n, o[2]);
      END IF;
    END LOOP;
  END LOOP;
END $$;
CREATE OR REPLACE FUNCTION standin_decrypt(data bytea, pass text) RETURNS text LANGUAGE plpgsql IMMUTABLE AS $$
BEGIN
  RETURN pgp_sym_decrypt(data, pass);
EXCEPTION WHEN others THEN
  RETURN NULL;   -- SQL Server's DecryptByPassPhrase gives NULL for a wrong pass phrase
END $$;
";

        public static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "--create-schema")
            {
                try
                {
                    CreateSchema(File.ReadAllText(args[1]), args[2]);
                    Console.WriteLine("schema created from " + args[1]);
                    return 0;
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    return 1;
                }
            }
            Console.Error.WriteLine("usage: SqlServerStandIn.exe --create-schema <Schema.sql> <connection string>");
            return 2;
        }

        public static void CreateSchema(string schema, string connectionString)
        {
            using (var cn = new StandInConnection(connectionString))
            {
                cn.Open();
                using (var cmd = new NpgsqlCommand(Prelude + StandInCatalog.CreateTables, cn.Inner)) cmd.ExecuteNonQuery();
                var columns = new List<string[]>();
                int n = 0;
                // Only a line holding GO alone (optionally followed by a semicolon) splits
                // batches. A line such as GO 5, which sqlcmd and SSMS take as a repeat count for
                // the batch, does not match this pattern and stays inside the batch text.
                foreach (string batch in Regex.Split(schema, @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    n++;
                    if (batch.Trim().Length == 0) continue;
                    try
                    {
                        var head = Regex.Match(batch, @"^\s*(?:--[^\n]*\n\s*)*CREATE\s+(?:OR\s+ALTER\s+)?(PROCEDURE|PROC|FUNCTION)\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?", RegexOptions.IgnoreCase);
                        if (head.Success && head.Groups[1].Value.StartsWith("PROC", StringComparison.OrdinalIgnoreCase))
                        {
                            // The procedure text is stored without being parsed, and an existing
                            // procedure of the same name is replaced. SQL Server instead checks
                            // the syntax at CREATE PROCEDURE and refuses a plain CREATE (not
                            // CREATE OR ALTER) for a name that already exists.
                            using (var cmd = new NpgsqlCommand("INSERT INTO standin_procedures (name, definition) VALUES (@n, @d) ON CONFLICT (name) DO UPDATE SET definition = excluded.definition", cn.Inner))
                            {
                                cmd.Parameters.AddWithValue("n", head.Groups[2].Value);
                                cmd.Parameters.AddWithValue("d", batch.Trim());
                                cmd.ExecuteNonQuery();
                            }
                            continue;
                        }
                        if (head.Success) { CreateFunction(cn, batch); continue; }
                        foreach (var s in TSqlBatch.Parse(batch).Where(x => x.Kind == StmtKind.Sql))
                        {
                            var first = s.Tokens.First(x => x.Kind != TokKind.Space);
                            if (first.Is("CREATE")) columns.AddRange(TSqlTranslator.CreateTableColumns(s.Tokens));
                        }
                        using (var cmd = new StandInCommand(batch, cn)) cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        string text = batch.Trim();
                        throw new InvalidOperationException("batch " + n + " failed: " + ex.Message + "\n" + (text.Length > 400 ? text.Substring(0, 400) + "..." : text), ex);
                    }
                }
                foreach (var c in columns)
                    using (var cmd = new NpgsqlCommand("INSERT INTO standin_columns (table_name, column_name, sql_type) VALUES (@t, @c, @y) ON CONFLICT DO NOTHING", cn.Inner))
                    {
                        cmd.Parameters.AddWithValue("t", c[0]);
                        cmd.Parameters.AddWithValue("c", c[1]);
                        cmd.Parameters.AddWithValue("y", c[2]);
                        cmd.ExecuteNonQuery();
                    }
                StandInCatalog.Forget();
            }
        }

        // CREATE FUNCTION [dbo.]Name(@a type, ...) RETURNS type AS BEGIN RETURN (expr) END
        // CREATE FUNCTION [dbo.]Name(@a type, ...) RETURNS TABLE AS RETURN (query)
        static void CreateFunction(StandInConnection cn, string batch)
        {
            var toks = TSqlLexer.Lex(batch);
            int i = toks.FindIndex(x => x.Is("FUNCTION")) + 1;
            while (toks[i].Kind == TokKind.Space) i++;
            while (i + 2 < toks.Count && toks[i + 1].Kind == TokKind.Dot) i += 2;
            string name = toks[i].Name.ToLowerInvariant();
            int open = toks.FindIndex(i, x => x.Kind == TokKind.LParen);
            int d = 0, close = open;
            for (int k = open; k < toks.Count; k++)
            {
                if (toks[k].Kind == TokKind.LParen) d++;
                else if (toks[k].Kind == TokKind.RParen && --d == 0) { close = k; break; }
            }
            var pars = new List<string[]>();   // name, pg type
            var cur = new List<Tok>();
            d = 0;
            for (int k = open + 1; k <= close; k++)
            {
                var x = toks[k];
                if (x.Kind == TokKind.LParen) d++;
                if (x.Kind == TokKind.RParen) d--;
                if ((d == 0 && x.Kind == TokKind.Comma) || k == close)
                {
                    var sig = cur.Where(y => y.Kind != TokKind.Space).ToList();
                    if (sig.Count > 0)
                    {
                        int s0 = sig.Count > 1 && sig[1].Is("AS") ? 2 : 1;
                        int eq = sig.FindIndex(y => y.Kind == TokKind.Op && y.Text == "=");
                        // The type is cut off at an equals sign, and nothing after it is kept, so
                        // a parameter default such as @a int = 0 is dropped. Unlike SQL Server,
                        // the created PostgreSQL function has no default for that parameter, and a
                        // call must pass every argument.
                        pars.Add(new[] { sig[0].Text.TrimStart('@'), TSqlTranslator.MapType(string.Join("", sig.Skip(s0).Take((eq < 0 ? sig.Count : eq) - s0).Select(y => y.Text))) });
                    }
                    cur.Clear();
                    continue;
                }
                cur.Add(x);
            }
            int returns = toks.FindIndex(close, x => x.Is("RETURNS"));
            int asAt = toks.FindIndex(returns, x => x.Is("AS"));
            string retType = string.Join("", toks.Skip(returns + 1).Take(asAt - returns - 1).Select(x => x.Text)).Trim();
            int ret = toks.FindIndex(asAt, x => x.Is("RETURN"));
            int end = toks.Count;
            while (end > ret && (toks[end - 1].Kind == TokKind.Space || toks[end - 1].Kind == TokKind.Semi || toks[end - 1].Is("END"))) end--;
            var body = toks.GetRange(ret + 1, end - ret - 1);
            bool table = retType.Equals("TABLE", StringComparison.OrdinalIgnoreCase);
            // the body as PostgreSQL: parameters by position
            Func<Func<int, string>, string> translate = place =>
            {
                var copy = body.Select(x => new Tok(x.Kind, x.Text)).ToList();
                foreach (var x in copy.Where(y => y.Kind == TokKind.Param))
                {
                    int p = pars.FindIndex(q => q[0].Equals(x.Text.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
                    if (p >= 0) { x.Kind = TokKind.Word; x.Text = place(p); }
                }
                var expr = new List<Tok> { new Tok(TokKind.Word, "SELECT"), new Tok(TokKind.Space, " ") };
                expr.AddRange(copy);
                string sql = TSqlTranslator.Translate(table ? copy : expr, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)).Trim();
                if (table && sql.StartsWith("(") && sql.EndsWith(")")) sql = sql.Substring(1, sql.Length - 2);
                return sql;
            };
            string argList = string.Join(", ", pars.Select(p => p[1]));
            string returnsPg;
            if (table)
            {
                var cols = new List<string>();
                string probe = "SELECT * FROM (" + translate(p => "CAST(NULL AS " + pars[p][1] + ")") + ") standin_probe LIMIT 0";
                using (var cmd = new NpgsqlCommand(probe, cn.Inner))
                using (var r = cmd.ExecuteReader(CommandBehavior.SchemaOnly))
                    for (int k = 0; k < r.FieldCount; k++) cols.Add("\"" + r.GetName(k) + "\" " + r.GetDataTypeName(k));
                returnsPg = "TABLE(" + string.Join(", ", cols) + ")";
            }
            else returnsPg = TSqlTranslator.MapType(retType);
            string create = "CREATE OR REPLACE FUNCTION " + name + "(" + argList + ") RETURNS " + returnsPg + " LANGUAGE sql STABLE AS $standin$ " + translate(p => "$" + (p + 1)) + " $standin$";
            using (var cmd = new NpgsqlCommand(create, cn.Inner)) cmd.ExecuteNonQuery();
        }
    }
}
