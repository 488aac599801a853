// Stand-in for Microsoft SQL Server (SqlCommand): runs a T-SQL batch or stored procedure on PostgreSQL.
// A batch of plain statements goes to PostgreSQL in one round (results stream); a batch with variables and control
// flow (DECLARE, SET @x, SELECT @x = ..., IF, WHILE) and the procedures are run statement by statement here, with
// the variables passed as parameters, and their result sets are buffered.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed class StandInCommand : DbCommand
    {
        StandInConnection connection;
        StandInTransaction transaction;
        readonly StandInParameterCollection parameters = new StandInParameterCollection();
        readonly Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public StandInCommand() { }
        public StandInCommand(string text, StandInConnection c) { CommandText = text; connection = c; }

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get { return connection; } set { connection = (StandInConnection)value; } }
        protected override DbTransaction DbTransaction { get { return transaction; } set { transaction = (StandInTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbParameter CreateDbParameter() { return new StandInParameter(); }
        /// <summary>
        /// Does nothing, so a command that is running cannot be stopped from another thread.
        /// SqlCommand.Cancel asks the server to abort it.
        /// </summary>
        public override void Cancel() { }
        /// <summary>
        /// Does nothing, unlike SqlCommand.Prepare, which prepares the command on the server before
        /// it is run.
        /// </summary>
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            using (var r = (StandInDataReader)ExecuteDbDataReader(CommandBehavior.Default))
            {
                while (r.NextResult()) { }
                r.Close();
                return r.RecordsAffected;
            }
        }

        public override object ExecuteScalar()
        {
            using (var r = ExecuteDbDataReader(CommandBehavior.Default))
            {
                do
                {
                    if (r.FieldCount > 0) return r.Read() ? r.GetValue(0) : null;
                } while (r.NextResult());
                return null;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            if (connection == null) throw new InvalidOperationException("ExecuteReader: Connection property has not been initialized.");
            if (connection.State != ConnectionState.Open) throw new InvalidOperationException("ExecuteReader requires an open and available Connection. The connection's current state is " + connection.State + ".");
            bool closeConnection = (behavior & CommandBehavior.CloseConnection) != 0;
            // SequentialAccess is dropped, so columns can be read in any order, whereas
            // SqlDataReader requires ascending order under that flag. CloseConnection is taken out
            // of the flags passed on and is carried out by the wrapping reader instead.
            behavior &= ~(CommandBehavior.SequentialAccess | CommandBehavior.CloseConnection);
            names.Clear();
            if (CommandType == CommandType.StoredProcedure) return Procedure(closeConnection);
            var stmts = TSqlBatch.Parse(CommandText);
            if (TSqlBatch.IsPlain(stmts) && !parameters.Items.Any(p => p.Direction != ParameterDirection.Input))
            {
                var sql = new StringBuilder();
                foreach (var s in stmts.Where(x => x.Kind == StmtKind.Sql))
                {
                    string one = TSqlTranslator.Translate(s.Tokens, names, connection.Catalog.TinyIntColumns);
                    if (one.Length == 0) continue;
                    if (sql.Length > 0) sql.Append(";\n");
                    sql.Append(one);
                }
                if (sql.Length == 0) return Buffered(new Ctx(), closeConnection);
                return Plain(sql.ToString(), behavior, closeConnection);
            }
            var ctx = new Ctx();
            foreach (var p in parameters.Items) ctx.Vars[p.BareName] = new Var { Type = null, Value = p.ToNpgsql(true).Value, Param = p };
            try { Run(stmts, ctx); }
            catch (ReturnSignal) { }
            foreach (var p in parameters.Items.Where(x => x.Direction != ParameterDirection.Input))
                p.Value = ctx.Vars[p.BareName].Value;
            return Buffered(ctx, closeConnection);
        }

        NpgsqlTransaction InnerTx { get { return transaction != null ? transaction.Inner : null; } }

        DbDataReader Plain(string sql, CommandBehavior behavior, bool closeConnection)
        {
            // string parameters go untyped so that PostgreSQL takes them as SQL Server would ('1' for a bit column,
            // '5' for an int); where PostgreSQL can't tell a type from the context, they go as text
            var cmd = NewCommand(sql, false);
            try
            {
                return new StandInDataReader(cmd.ExecuteReader(behavior), names, connection.Catalog, closeConnection ? connection : null, -1);
            }
            catch (PostgresException ex) when (ex.SqlState == "42P18" && transaction == null)
            {
                cmd = NewCommand(sql, true);
                return new StandInDataReader(cmd.ExecuteReader(behavior), names, connection.Catalog, closeConnection ? connection : null, -1);
            }
        }

        NpgsqlCommand NewCommand(string sql, bool textForStrings)
        {
            var cmd = new NpgsqlCommand(sql, connection.Inner, InnerTx) { CommandTimeout = CommandTimeout };
            foreach (var p in parameters.Items)
            {
                bool isNullTest = System.Text.RegularExpressions.Regex.IsMatch(sql, "@" + p.BareName + @"\s+IS\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                cmd.Parameters.Add(p.ToNpgsql(textForStrings || isNullTest));
            }
            return cmd;
        }

        // ---------- interpreted batches ----------
        sealed class Var { public string Type; public object Value = DBNull.Value; public StandInParameter Param; }
        sealed class Ctx
        {
            public Dictionary<string, Var> Vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
            public List<DataTable> Results = new List<DataTable>();
            public int Affected = -1;
            public int RowCount;
        }
        sealed class ReturnSignal : Exception { }
        sealed class BreakSignal : Exception { }
        sealed class ContinueSignal : Exception { }

        void Run(List<Stmt> list, Ctx ctx) { foreach (var s in list) Run(s, ctx); }

        void Run(Stmt s, Ctx ctx)
        {
            switch (s.Kind)
            {
                case StmtKind.Noop: return;
                case StmtKind.Block: Run(s.Body, ctx); return;
                // RETURN only stops the run, and any value after it is not evaluated. No parameter
                // is set to it, unlike SqlCommand, which fills a ReturnValue parameter with the
                // procedure's return code.
                case StmtKind.Return: throw new ReturnSignal();
                case StmtKind.Break: throw new BreakSignal();
                case StmtKind.Continue: throw new ContinueSignal();
                case StmtKind.If:
                    if (Condition(s.Tokens, ctx)) Run(s.Then, ctx);
                    else if (s.Else != null) Run(s.Else, ctx);
                    return;
                case StmtKind.While:
                    // The loop stops after a million rounds even when the condition still holds,
                    // whereas SQL Server keeps looping.
                    for (int guard = 0; guard < 1000000 && Condition(s.Tokens, ctx); guard++)
                    {
                        try { Run(s.Then, ctx); }
                        catch (BreakSignal) { break; }
                        catch (ContinueSignal) { }
                    }
                    return;
                case StmtKind.Declare: Declare(s.Tokens, ctx); return;
                case StmtKind.SetVar:
                    {
                        Var v = GetVar(s.Var, ctx);
                        var expr = s.Tokens;
                        if (s.Op != "=")
                        {
                            expr = new List<Tok> { new Tok(TokKind.Param, s.Var), new Tok(TokKind.Op, s.Op.Substring(0, 1)), new Tok(TokKind.LParen, "(") };
                            expr.AddRange(s.Tokens);
                            expr.Add(new Tok(TokKind.RParen, ")"));
                        }
                        v.Value = Scalar(expr, v.Type, ctx);
                        return;
                    }
                case StmtKind.SelectAssign: SelectAssign(s.Tokens, ctx); return;
                case StmtKind.ExecDynamic:
                    {
                        // EXEC (<string expression>) / EXEC sp_executesql @sql: the text is run as a batch of its own
                        object text = Scalar(s.Tokens, "text", ctx);
                        if (text is string) Run(TSqlBatch.Parse((string)text), ctx);
                        return;
                    }
                default: Exec(s.Tokens, ctx); return;
            }
        }

        Var GetVar(string name, Ctx ctx)
        {
            Var v;
            // An undeclared variable raises InvalidOperationException with SQL Server's message
            // text, not the SqlException that SqlClient throws.
            if (!ctx.Vars.TryGetValue(name.TrimStart('@'), out v)) throw new InvalidOperationException("Must declare the scalar variable \"" + name + "\".");
            return v;
        }

        static List<List<Tok>> SplitTop(List<Tok> toks)
        {
            var parts = new List<List<Tok>>();
            var cur = new List<Tok>();
            int d = 0;
            foreach (var x in toks)
            {
                if (x.Kind == TokKind.LParen) d++;
                if (x.Kind == TokKind.RParen) d--;
                if (d == 0 && x.Kind == TokKind.Comma) { parts.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(x);
            }
            parts.Add(cur);
            return parts;
        }

        void Declare(List<Tok> toks, Ctx ctx)
        {
            foreach (var part in SplitTop(toks))
            {
                var sig = part.Where(x => x.Kind != TokKind.Space).ToList();
                if (sig.Count == 0) continue;
                string name = sig[0].Text.TrimStart('@');
                int k = 1;
                if (k < sig.Count && sig[k].Is("AS")) k++;
                int eq = sig.FindIndex(k, x => x.Kind == TokKind.Op && x.Text == "=");
                string type = string.Join("", sig.Skip(k).Take((eq < 0 ? sig.Count : eq) - k).Select(x => x.Text));
                var v = new Var { Type = TSqlTranslator.MapType(type) };
                ctx.Vars[name] = v;
                // the initial value keeps its spaces: DECLARE @n int = (SELECT MAX(x) FROM t)
                if (eq >= 0) v.Value = Scalar(part.Skip(part.IndexOf(sig[eq]) + 1).ToList(), v.Type, ctx);
            }
        }

        bool Condition(List<Tok> cond, Ctx ctx)
        {
            var toks = new List<Tok> { new Tok(TokKind.Word, "CASE"), new Tok(TokKind.Space, " "), new Tok(TokKind.Word, "WHEN"), new Tok(TokKind.LParen, "(") };
            toks.AddRange(cond);
            toks.AddRange(TSqlLexer.Lex(") THEN 1 ELSE 0 END"));
            return Convert.ToInt32(Scalar(toks, "integer", ctx)) == 1;
        }

        object Scalar(List<Tok> expr, string type, Ctx ctx)
        {
            var toks = new List<Tok> { new Tok(TokKind.Word, "SELECT"), new Tok(TokKind.Space, " ") };
            toks.AddRange(expr);
            string sql = TSqlTranslator.Translate(toks, names, connection.Catalog.TinyIntColumns);
            if (type != null) sql = "SELECT CAST((" + sql.Substring(7) + ") AS " + type + ")";
            using (var cmd = Bound(sql, toks, ctx))
            using (var r = cmd.ExecuteReader())
                return r.Read() ? r.GetValue(0) : DBNull.Value;
        }

        void SelectAssign(List<Tok> toks, Ctx ctx)
        {
            // SELECT @a = e1, @b = e2 [FROM ...]  ->  SELECT e1, e2 [FROM ...]; the last row sets the variables
            int sel = toks.FindIndex(x => x.Is("SELECT"));
            int d = 0, from = toks.Count;
            for (int i = sel + 1; i < toks.Count; i++)
            {
                if (toks[i].Kind == TokKind.LParen) d++; else if (toks[i].Kind == TokKind.RParen) d--;
                else if (d == 0 && (toks[i].Is("FROM") || toks[i].Is("WHERE") || toks[i].Is("ORDER") || toks[i].Is("GROUP"))) { from = i; break; }
            }
            var targets = new List<string>();
            var q = new List<Tok> { new Tok(TokKind.Word, "SELECT"), new Tok(TokKind.Space, " ") };
            int listStart = sel + 1;
            while (listStart < from && toks[listStart].Kind == TokKind.Space) listStart++;
            if (listStart < from && toks[listStart].Is("TOP"))
            {
                int j = listStart + 1;
                while (toks[j].Kind == TokKind.Space) j++;
                if (toks[j].Kind == TokKind.LParen) while (toks[j].Kind != TokKind.RParen) j++;
                q.AddRange(toks.GetRange(listStart, j + 1 - listStart));
                q.Add(new Tok(TokKind.Space, " "));
                listStart = j + 1;
            }
            int prefix = q.Count;
            foreach (var item in SplitTop(toks.GetRange(listStart, from - listStart)))
            {
                var sig = item.Where(x => x.Kind != TokKind.Space).ToList();
                int eq = item.FindIndex(x => x.Kind == TokKind.Op && x.Text == "=");
                targets.Add(sig[0].Text.TrimStart('@'));
                if (q.Count > prefix) q.Add(new Tok(TokKind.Comma, ","));
                q.AddRange(item.Skip(eq + 1));
            }
            q.Add(new Tok(TokKind.Space, " "));
            q.AddRange(toks.Skip(from));
            string sql = TSqlTranslator.Translate(q, names, connection.Catalog.TinyIntColumns);
            using (var cmd = Bound(sql, q, ctx))
            using (var r = cmd.ExecuteReader())
            {
                object[] last = null;
                int rows = 0;
                while (r.Read()) { last = new object[r.FieldCount]; r.GetValues(last); rows++; }
                ctx.RowCount = rows;
                if (last != null) for (int i = 0; i < targets.Count; i++) GetVar(targets[i], ctx).Value = last[i];
            }
        }

        void Exec(List<Tok> toks, Ctx ctx)
        {
            string sql = TSqlTranslator.Translate(toks, names, connection.Catalog.TinyIntColumns);
            if (sql.Length == 0) return;
            using (var cmd = Bound(sql, toks, ctx))
            using (var r = cmd.ExecuteReader())
            {
                if (r.FieldCount > 0) { ctx.Results.Add(Buffer(new StandInDataReader(r, names, connection.Catalog, null, -1))); ctx.RowCount = ctx.Results.Last().Rows.Count; }
                else
                {
                    r.Close();
                    ctx.RowCount = Math.Max(0, r.RecordsAffected);
                    if (r.RecordsAffected >= 0) ctx.Affected = Math.Max(0, ctx.Affected) + r.RecordsAffected;
                }
            }
        }

        NpgsqlCommand Bound(string sql, List<Tok> toks, Ctx ctx)
        {
            var cmd = new NpgsqlCommand(sql, connection.Inner, InnerTx) { CommandTimeout = CommandTimeout };
            var done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var tk in toks.Where(x => x.Kind == TokKind.Param))
            {
                string n = tk.Text.TrimStart('@');
                if (!done.Add(n)) continue;
                Var v;
                if (!ctx.Vars.TryGetValue(n, out v)) continue;
                NpgsqlParameter p;
                if (v.Param != null && v.Type == null)
                {
                    p = v.Param.ToNpgsql(System.Text.RegularExpressions.Regex.IsMatch(sql, "@" + n + @"\s+IS\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                    p.Value = v.Value ?? DBNull.Value;
                    if (!(v.Value is DBNull) && v.Value != null && p.NpgsqlDbType == NpgsqlDbType.Smallint) p.Value = Convert.ToInt16(StandInParameter.ToBool(v.Value) ? 1 : 0);
                }
                else p = new NpgsqlParameter(n, PgType(v.Type)) { Value = v.Value ?? DBNull.Value };
                cmd.Parameters.Add(p);
            }
            if (sql.Contains("@standin_rowcount")) cmd.Parameters.Add(new NpgsqlParameter("standin_rowcount", NpgsqlDbType.Integer) { Value = ctx.RowCount });
            return cmd;
        }

        static NpgsqlDbType PgType(string type)
        {
            string t = (type ?? "").ToLowerInvariant();
            if (t.StartsWith("varchar") || t.StartsWith("char") || t == "text") return NpgsqlDbType.Text;
            if (t.StartsWith("numeric")) return NpgsqlDbType.Numeric;
            switch (t)
            {
                case "integer": return NpgsqlDbType.Integer;
                case "smallint": return NpgsqlDbType.Smallint;
                case "bigint": return NpgsqlDbType.Bigint;
                case "timestamp": return NpgsqlDbType.Timestamp;
                case "date": return NpgsqlDbType.Date;
                case "time": return NpgsqlDbType.Time;
                case "uuid": return NpgsqlDbType.Uuid;
                case "bytea": return NpgsqlDbType.Bytea;
                case "double precision": return NpgsqlDbType.Double;
                case "real": return NpgsqlDbType.Real;
                default: return NpgsqlDbType.Unknown;
            }
        }

        internal static DataTable Buffer(StandInDataReader r)
        {
            var dt = new DataTable();
            for (int i = 0; i < r.FieldCount; i++)
            {
                string n = r.GetName(i);
                if (string.IsNullOrEmpty(n) || dt.Columns.Contains(n)) n = (string.IsNullOrEmpty(n) ? "Column" : n) + (i + 1);
                dt.Columns.Add(n, r.GetFieldType(i));
            }
            var vals = new object[r.FieldCount];
            while (r.Read()) { r.GetValues(vals); dt.Rows.Add(vals); }
            return dt;
        }

        DbDataReader Buffered(Ctx ctx, bool closeConnection)
        {
            var tables = ctx.Results.Count > 0 ? ctx.Results : new List<DataTable> { new DataTable() };
            return new StandInDataReader(new DataTableReader(tables.ToArray()), names, connection.Catalog, closeConnection ? connection : null, ctx.Affected);
        }

        // ---------- stored procedures (kept as T-SQL in standin_procedures, run like a batch) ----------
        DbDataReader Procedure(bool closeConnection)
        {
            string name = CommandText.Trim();
            int dot = name.LastIndexOf('.');
            // The schema prefix is dropped, so dbo.P and P under any other schema find the same
            // entry. SQL Server looks the procedure up in the named schema.
            if (dot >= 0) name = name.Substring(dot + 1);
            name = name.Trim('[', ']');
            string def;
            // An unknown procedure raises InvalidOperationException rather than SqlClient's
            // SqlException.
            if (!connection.Catalog.Procedures.TryGetValue(name, out def))
                throw new InvalidOperationException("Could not find stored procedure '" + CommandText + "'.");
            var toks = TSqlLexer.Lex(def);
            // CREATE PROCEDURE name @a type [= default] [OUTPUT], ... AS body
            int i = 0, d = 0;
            while (!toks[i].Is("PROCEDURE") && !toks[i].Is("PROC")) i++;
            i++;
            while (toks[i].Kind == TokKind.Space) i++;
            i++;
            while (toks[i].Kind == TokKind.Dot) i += 2;       // dbo.Name
            int headStart = i, asAt = -1;
            for (; i < toks.Count; i++)
            {
                if (toks[i].Kind == TokKind.LParen) d++; else if (toks[i].Kind == TokKind.RParen) d--;
                else if (d == 0 && toks[i].Is("AS")) { asAt = i; break; }
            }
            var head = toks.GetRange(headStart, asAt - headStart);
            while (head.Count > 0 && head[0].Kind == TokKind.Space) head.RemoveAt(0);
            if (head.Count > 0 && head[0].Kind == TokKind.LParen) { head.RemoveAt(0); int last = head.FindLastIndex(x => x.Kind == TokKind.RParen); head.RemoveAt(last); }
            var ctx = new Ctx();
            var outputs = new List<KeyValuePair<string, StandInParameter>>();
            foreach (var part in SplitTop(head))
            {
                var sig = part.Where(x => x.Kind != TokKind.Space).ToList();
                if (sig.Count == 0) continue;
                string pname = sig[0].Text.TrimStart('@');
                int eq = sig.FindIndex(x => x.Kind == TokKind.Op && x.Text == "=");
                bool output = sig.Any(x => x.Is("OUTPUT") || x.Is("OUT"));
                int typeEnd = eq >= 0 ? eq : sig.FindIndex(x => x.Is("OUTPUT") || x.Is("OUT"));
                if (typeEnd < 0) typeEnd = sig.Count;
                int k = 1; if (sig[k].Is("AS")) k++;
                var v = new Var { Type = TSqlTranslator.MapType(string.Join("", sig.Skip(k).Take(typeEnd - k).Select(x => x.Text))) };
                if (eq >= 0)
                {
                    var defTokens = sig.Skip(eq + 1).Where(x => !x.Is("OUTPUT") && !x.Is("OUT")).ToList();
                    v.Value = defTokens.Count == 1 && defTokens[0].Is("NULL") ? DBNull.Value : Scalar(defTokens, v.Type, ctx);
                }
                // A procedure parameter that is neither supplied nor given a default keeps DBNull
                // here. SQL Server would reject the call for the missing parameter.
                int pi = parameters.IndexOf(pname);
                if (pi >= 0)
                {
                    var given = (StandInParameter)parameters[pi];
                    var np = given.ToNpgsql(true);
                    v.Value = np.Value;
                    if (output) outputs.Add(new KeyValuePair<string, StandInParameter>(pname, given));
                }
                ctx.Vars[pname] = v;
            }
            var body = new StringBuilder();
            for (int j = asAt + 1; j < toks.Count; j++) body.Append(toks[j].Kind == TokKind.String ? toks[j].Text : toks[j].Text);
            try { Run(TSqlBatch.Parse(body.ToString()), ctx); }
            catch (ReturnSignal) { }
            foreach (var o in outputs) o.Value.Value = ctx.Vars[o.Key].Value;
            return Buffered(ctx, closeConnection);
        }
    }
}
