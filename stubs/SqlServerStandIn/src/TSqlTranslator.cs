// Stand-in for Microsoft SQL Server: rewrites one T-SQL statement, as the suite writes it, into PostgreSQL.
// Covers the dialect the code uses: TOP n, ISNULL, WITH (NOLOCK)/(NOLOCK), GETDATE(), DATEADD/DATEDIFF/DATEPART,
// YEAR/MONTH/DAY, CONVERT/CAST to SQL Server types, [brackets], [db].[dbo].[table], #temp tables, UPDATE/DELETE ... FROM,
// INSERT ... OUTPUT inserted.x, FOR XML PATH(''), EncryptByPassPhrase/DecryptByPassPhrase, COL_LENGTH, sp_rename.
// Unquoted and [bracketed] names are folded to lower case (PostgreSQL's folding); '+' between strings is the
// text + text operator that the schema prelude creates.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class TSqlTranslator
    {
        readonly List<Tok> t;
        bool infoSchema;
        /// <summary>Original spelling of the names used, lower-case key (for the reader's column names).</summary>
        public readonly Dictionary<string, string> Names;
        readonly HashSet<string> tinyInts;

        static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "NOLOCK", "ROWLOCK", "UPDLOCK", "READPAST", "HOLDLOCK", "READUNCOMMITTED", "READCOMMITTED", "PAGLOCK", "TABLOCK", "TABLOCKX", "XLOCK", "NOWAIT", "SERIALIZABLE", "REPEATABLEREAD" };

        // PostgreSQL reserved words that T-SQL lets stand as plain names
        static readonly HashSet<string> PgReserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "LIMIT", "OFFSET", "ANALYSE", "ANALYZE", "ARRAY", "ASYMMETRIC", "SYMMETRIC", "BOTH", "DO", "ILIKE", "NOTNULL", "ONLY", "PLACING", "RETURNING", "VARIADIC", "WINDOW", "LATERAL", "VERBOSE", "SIMILAR", "FREEZE", "LEADING", "TRAILING" };

        TSqlTranslator(List<Tok> tokens, Dictionary<string, string> names, HashSet<string> tinyInts = null)
        {
            t = tokens;
            Names = names;
            this.tinyInts = tinyInts;
            infoSchema = tokens.Any(x => x.Is("INFORMATION_SCHEMA"));
        }

        /// <param name="tinyInts">the names of the tinyint columns (StandInCatalog), whose MAX/MIN stay tinyint</param>
        public static string Translate(List<Tok> statement, Dictionary<string, string> names, HashSet<string> tinyInts = null)
        {
            var tr = new TSqlTranslator(statement, names, tinyInts);
            return tr.Statement();
        }

        /// <summary>The columns a CREATE TABLE statement makes: (table, column, SQL Server type).</summary>
        public static List<string[]> CreateTableColumns(List<Tok> statement)
        {
            var tr = new TSqlTranslator(statement, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
            tr.Statement();
            return tr.Columns;
        }

        // ---------- helpers over the token list ----------
        int Next(int i, int end) { i++; while (i < end && t[i].Kind == TokKind.Space) i++; return i; }
        int Prev(int i, int start) { i--; while (i >= start && t[i].Kind == TokKind.Space) i--; return i; }
        int First(int s, int e) { while (s < e && t[s].Kind == TokKind.Space) s++; return s; }

        int Match(int open, int end)
        {
            int d = 0;
            for (int i = open; i < end; i++)
            {
                if (t[i].Kind == TokKind.LParen) d++;
                else if (t[i].Kind == TokKind.RParen) { d--; if (d == 0) return i; }
            }
            return end - 1;
        }

        /// <summary>Index of the first word w at depth 0 in [s,e), or -1.</summary>
        int FindWord(int s, int e, params string[] words)
        {
            int d = 0;
            for (int i = s; i < e; i++)
            {
                if (t[i].Kind == TokKind.LParen) d++;
                else if (t[i].Kind == TokKind.RParen) d--;
                else if (d == 0 && t[i].Kind == TokKind.Word) foreach (var w in words) if (t[i].Is(w)) return i;
            }
            return -1;
        }

        List<int[]> SplitCommas(int s, int e)
        {
            var parts = new List<int[]>();
            int d = 0, from = s;
            for (int i = s; i < e; i++)
            {
                if (t[i].Kind == TokKind.LParen) d++;
                else if (t[i].Kind == TokKind.RParen) d--;
                else if (d == 0 && t[i].Kind == TokKind.Comma) { parts.Add(new[] { from, i }); from = i + 1; }
            }
            parts.Add(new[] { from, e });
            return parts;
        }

        string Raw(int s, int e)
        {
            var sb = new StringBuilder();
            for (int i = s; i < e; i++) sb.Append(t[i].Text);
            return sb.ToString().Trim();
        }

        // ---------- statements ----------
        string Statement()
        {
            int s = First(0, t.Count), e = t.Count;
            while (e > s && (t[e - 1].Kind == TokKind.Space || t[e - 1].Kind == TokKind.Semi)) e--;
            if (s >= e) return "";
            var f = t[s];
            if (f.Is("CREATE"))
            {
                int n = Next(s, e);
                if (n < e && t[n].Is("TABLE")) return CreateTable(s, n, e);
            }
            if (f.Is("ALTER"))
            {
                int add = FindWord(s, e, "ADD");
                int n = Next(s, e);
                if (add > 0 && n < e && t[n].Is("TABLE"))
                {
                    int a2 = Next(add, e);
                    if (!(t[a2].Is("CONSTRAINT") || t[a2].Is("PRIMARY") || t[a2].Is("FOREIGN") || t[a2].Is("UNIQUE") || t[a2].Is("CHECK") || t[a2].Is("DEFAULT")))
                    {
                        var defs = SplitCommas(add + 1, e).Select(p => "ADD COLUMN " + ColumnDef(p[0], p[1], null, null));
                        return Expr(s, add) + " " + string.Join(", ", defs);
                    }
                }
                int drop = FindWord(s, e, "DROP");
                if (drop > 0)
                {
                    int d2 = Next(drop, e);
                    // The IF EXISTS lets a drop of a constraint name that does not exist pass
                    // silently, whereas SQL Server raises an error for an unknown constraint.
                    if (d2 < e && t[d2].IsName && !t[d2].Is("COLUMN") && !t[d2].Is("CONSTRAINT"))
                        return Expr(s, drop) + " DROP CONSTRAINT IF EXISTS " + Expr(d2, e);
                }
            }
            if (f.Is("DROP"))
            {
                int n = Next(s, e);
                if (n < e && t[n].Is("TABLE"))
                {
                    int n2 = Next(n, e);
                    // IF EXISTS means dropping a #temp table that does not exist passes silently
                    // in this stub, whereas SQL Server raises an error.
                    if (n2 < e && t[n2].Kind == TokKind.Temp) return "DROP TABLE IF EXISTS " + Expr(n2, e);
                }
            }
            if (f.Is("ALTER"))
            {
                // ALTER INDEX ALL ON t REBUILD  ->  REINDEX TABLE t
                int n = Next(s, e), all = Next(n, e), on = Next(all, e);
                if (n < e && t[n].Is("INDEX") && all < e && t[all].Is("ALL") && on < e && t[on].Is("ON"))
                {
                    int reb = FindWord(on, e, "REBUILD", "REORGANIZE");
                    return "REINDEX TABLE " + Expr(Next(on, e), reb < 0 ? e : reb).Trim();
                }
            }
            if (f.Is("UPDATE")) return Update(s, e);
            if (f.Is("DELETE")) return Delete(s, e);
            if (f.Is("INSERT")) return Insert(s, e);
            if (f.Is("EXEC") || f.Is("EXECUTE"))
            {
                int n = Next(s, e);
                if (n < e && t[n].Text.Equals("sp_rename", StringComparison.OrdinalIgnoreCase))
                {
                    var args = SplitCommas(Next(n, e), e).Select(p => Raw(p[0], p[1]).Trim('\'', ' ', 'N')).ToList();
                    var parts = args[0].Split('.');
                    if (args.Count > 2 && args[2].Equals("COLUMN", StringComparison.OrdinalIgnoreCase))
                        return "ALTER TABLE " + Fold(parts[0]) + " RENAME COLUMN " + Fold(parts[1]) + " TO " + Fold(args[1]);
                    return "ALTER TABLE " + Fold(parts[0]) + " RENAME TO " + Fold(args[1]);
                }
            }
            return Expr(s, e);
        }

        static string Fold(string name)
        {
            name = name.Trim().Trim('[', ']', '"');
            bool plain = name.All(c => char.IsLetterOrDigit(c) || c == '_') && name.Length > 0 && !char.IsDigit(name[0]);
            return plain && !PgReserved.Contains(name) ? name.ToLowerInvariant() : "\"" + name.ToLowerInvariant() + "\"";
        }

        // CREATE TABLE name (defs)
        string CreateTable(int s, int tableWord, int e)
        {
            int nameTok = Next(tableWord, e);
            int open = nameTok;
            while (open < e && t[open].Kind != TokKind.LParen) open++;
            int close = Match(open, e);
            bool temp = t[nameTok].Kind == TokKind.Temp;
            string table = Expr(nameTok, open).Trim();
            string tableOriginal = t[Prev(open, nameTok)].Name;
            var defs = SplitCommas(open + 1, close).Select(p => ColumnDef(p[0], p[1], tableOriginal, temp ? null : Columns)).Where(x => x.Length > 0);
            return "CREATE " + (temp ? "TEMP " : "") + "TABLE " + table + " (" + string.Join(", ", defs) + ")" + (close + 1 < e ? Expr(close + 1, e) : "");
        }

        /// <summary>Columns created by CREATE TABLE statements: (table, column as written, SQL Server type).</summary>
        public List<string[]> Columns = new List<string[]>();

        static readonly string[] ConstraintWords = { "CONSTRAINT", "PRIMARY", "FOREIGN", "UNIQUE", "CHECK", "INDEX" };

        string ColumnDef(int s, int e, string table, List<string[]> record)
        {
            s = First(s, e);
            if (s >= e) return "";
            if (ConstraintWords.Any(w => t[s].Is(w)))
            {
                // CLUSTERED/NONCLUSTERED and ASC/DESC inside key lists are SQL Server only
                var sb0 = new StringBuilder();
                for (int i = s; i < e; i++)
                {
                    if (t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED")) continue;
                    sb0.Append(t[i].Kind == TokKind.Space ? " " : null);
                    if (t[i].Kind != TokKind.Space) sb0.Append(Expr(i, i + 1));
                }
                return sb0.ToString().Trim();
            }
            string col = t[s].Name;
            int ty = Next(s, e);
            int tyEnd = ty + 1;
            int paren = Next(ty, e);
            if (paren < e && t[paren].Kind == TokKind.LParen) tyEnd = Match(paren, e) + 1;
            string sqlType = Raw(ty, tyEnd);
            if (record != null) record.Add(new[] { table, col, sqlType });
            Names[col.ToLowerInvariant()] = col;
            var sb = new StringBuilder(Fold(col) + " " + MapType(sqlType));
            for (int i = tyEnd; i < e; i++)
            {
                if (t[i].Is("IDENTITY"))
                {
                    // GENERATED BY DEFAULT accepts explicit values for the column, which SQL
                    // Server refuses unless IDENTITY_INSERT is ON. The seed and increment in
                    // IDENTITY(seed, step) are skipped on the next line, so numbering always
                    // starts at 1 and steps by 1.
                    sb.Append(" GENERATED BY DEFAULT AS IDENTITY");
                    int n = Next(i, e);
                    if (n < e && t[n].Kind == TokKind.LParen) i = Match(n, e);
                    continue;
                }
                if (t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED") || t[i].Is("ROWGUIDCOL")) continue;
                if (t[i].Kind == TokKind.LParen) { int c = Match(i, e); sb.Append("(" + Expr(i + 1, c) + ")"); i = c; continue; }
                sb.Append(Expr(i, i + 1));
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>SQL Server type -> PostgreSQL type.</summary>
        public static string MapType(string sqlType)
        {
            string ty = sqlType.Replace("[", "").Replace("]", "").Trim();
            string args = "";
            int p = ty.IndexOf('(');
            if (p >= 0) { args = ty.Substring(p).Replace(" ", ""); ty = ty.Substring(0, p).Trim(); }
            bool max = args.Equals("(max)", StringComparison.OrdinalIgnoreCase);
            switch (ty.ToLowerInvariant())
            {
                // Any smallint value is kept. SQL Server's bit stores every nonzero value as 1,
                // and its tinyint rejects values outside 0 to 255.
                case "bit": case "tinyint": case "smallint": return "smallint";
                case "int": case "integer": return "integer";
                case "bigint": return "bigint";
                case "nvarchar": case "varchar": return max ? "text" : "varchar" + args;
                case "nchar": case "char": return "char" + args;
                case "ntext": case "text": case "xml": case "sql_variant": return "text";
                case "sysname": return "varchar(128)";
                case "datetime": case "datetime2": case "smalldatetime": return "timestamp";
                case "datetimeoffset": return "timestamptz";
                case "date": return "date";
                case "time": return "time";
                case "money": return "numeric(19,4)";
                case "smallmoney": return "numeric(10,4)";
                case "decimal": case "numeric": return "numeric" + args;
                // Every float becomes double precision whatever its (n). SQL Server stores
                // float(1) to float(24) as real.
                case "float": return "double precision";
                case "real": return "real";
                case "uniqueidentifier": return "uuid";
                // rowversion and timestamp become a plain bytea column that the database never
                // fills or changes on write, unlike SQL Server, which sets a new value on each
                // insert and update.
                case "varbinary": case "binary": case "image": case "rowversion": case "timestamp": return "bytea";
                default: return sqlType;
            }
        }

        // INSERT ... OUTPUT inserted.a, inserted.b VALUES/SELECT ...  ->  INSERT ... VALUES/SELECT ... RETURNING a, b
        string Insert(int s, int e)
        {
            int o = FindWord(s, e, "OUTPUT");
            if (o < 0) return InsertRows(s, e) ?? Expr(s, e);
            int v = FindWord(o, e, "VALUES", "SELECT");
            if (v < 0) return Expr(s, e);
            var ret = new StringBuilder();
            for (int i = o + 1; i < v; i++)
            {
                if ((t[i].Is("inserted") || t[i].Is("deleted")) && i + 1 < v && t[i + 1].Kind == TokKind.Dot) { i++; continue; }
                ret.Append(Expr(i, i + 1));
            }
            return Expr(s, o) + " " + Expr(v, e) + " RETURNING " + ret.ToString().Trim();
        }

        // INSERT ... SELECT a, NULL UNION ALL SELECT b, NULL (rows of values, no FROM)  ->  INSERT ... VALUES (a, NULL), (b, NULL):
        // SQL Server types each row's values, bare NULLs too, by the target columns, as PostgreSQL does for VALUES rows
        // (a UNION would make an untyped NULL column text); null leaves any other INSERT as it is
        string InsertRows(int s, int e)
        {
            int sel = FindWord(s, e, "SELECT");
            if (sel < 0 || FindWord(sel, e, "FROM", "WHERE", "ORDER", "GROUP", "AS", "DISTINCT", "TOP", "INTO") >= 0) return null;
            var rows = new List<string>();
            for (int at = sel; ; )
            {
                int u = FindWord(at + 1, e, "UNION");
                rows.Add("(" + Expr(at + 1, u < 0 ? e : u).Trim() + ")");
                if (u < 0) break;
                int all = Next(u, e);
                at = Next(all, e);
                if (all >= e || !t[all].Is("ALL") || at >= e || !t[at].Is("SELECT")) return null;
            }
            return rows.Count < 2 ? null : Expr(s, sel).TrimEnd() + " VALUES " + string.Join(", ", rows);
        }

        // The FROM list of an UPDATE/DELETE: items "table [AS] alias" joined by JOIN ... ON or commas.
        sealed class FromItem { public int S, E, NameEnd; public string Table, Alias; public int JoinWord = -1; public int On = -1; public bool Inner; }

        List<FromItem> FromItems(int s, int e)
        {
            var items = new List<FromItem>();
            int d = 0; int itemStart = First(s, e); int joinWord = -1; bool inner = true;
            var bounds = new List<int[]>(); // start, end, joinWordIndex, inner
            for (int i = itemStart; i <= e; i++)
            {
                bool boundary = i == e;
                int jw = -1; bool jInner = true; int nextStart = -1;
                if (!boundary)
                {
                    if (t[i].Kind == TokKind.LParen) d++;
                    else if (t[i].Kind == TokKind.RParen) d--;
                    else if (d == 0 && t[i].Kind == TokKind.Comma) { boundary = true; nextStart = i + 1; jw = i; }
                    else if (d == 0 && (t[i].Is("INNER") || t[i].Is("LEFT") || t[i].Is("RIGHT") || t[i].Is("FULL") || t[i].Is("CROSS") || t[i].Is("JOIN")))
                    {
                        int j = i;
                        jInner = t[i].Is("INNER") || t[i].Is("JOIN");
                        while (j < e && !t[j].Is("JOIN")) j++;
                        boundary = true; nextStart = j + 1; jw = i;
                    }
                }
                if (boundary)
                {
                    var it = new FromItem { S = itemStart, E = i, JoinWord = joinWord, Inner = inner };
                    int on = FindWord(itemStart, i, "ON");
                    it.On = on;
                    int nameEnd = on >= 0 ? on : i;
                    it.NameEnd = nameEnd;
                    var words = new List<int>();
                    for (int k = itemStart; k < nameEnd; k++) if (t[k].Kind != TokKind.Space) words.Add(k);
                    // table name: tokens up to the first space-separated word (handles a.b.c)
                    int tk = words.Count > 0 ? words[0] : itemStart;
                    int last = tk;
                    while (last + 2 < nameEnd && t[last + 1].Kind == TokKind.Dot) last += 2;
                    it.Table = t[last].Name;
                    int al = Next(last, nameEnd);
                    if (al < nameEnd && t[al].Is("AS")) al = Next(al, nameEnd);
                    if (al < nameEnd && t[al].IsName && !t[al].Is("WITH")) it.Alias = t[al].Name;
                    items.Add(it);
                    if (i == e) break;
                    joinWord = jw; inner = jInner; itemStart = First(nextStart, e); i = nextStart - 1;
                }
            }
            return items;
        }

        bool Names_Equal(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        string Update(int s, int e)
        {
            int target = Next(s, e);
            // The TOP (n) count is skipped and never used, so every row that matches is updated.
            // SQL Server updates at most n rows.
            if (t[target].Is("TOP")) { int p = Next(target, e); target = Next(Match(p, e), e); }
            int set = FindWord(target, e, "SET");
            if (set < 0) return Expr(s, e);
            int from = FindWord(set, e, "FROM");
            int where = FindWord(set, e, "WHERE");
            int setEnd = from >= 0 ? from : (where >= 0 ? where : e);
            string setList = string.Join(", ", SplitCommas(set + 1, setEnd).Select(p => SetItem(p[0], p[1])));
            string targetText = Expr(target, set).Trim();
            string targetName = t[Prev(set, target)].Name;
            if (from < 0)
                return "UPDATE " + targetText + " SET " + setList + (where >= 0 ? " " + Expr(where, e) : "");
            int fromEnd = where >= 0 ? where : e;
            var items = FromItems(from + 1, fromEnd);
            int idx = items.FindIndex(x => Names_Equal(x.Alias, targetName) || (x.Alias == null && Names_Equal(x.Table, targetName)));
            string whereText = where >= 0 ? Expr(Next(where, e), e) : null;
            if (idx < 0)
                return "UPDATE " + targetText + " SET " + setList + " FROM " + Expr(from + 1, fromEnd) + (whereText != null ? " WHERE " + whereText : "");
            var tgt = items[idx];
            string real = Expr(tgt.S, tgt.NameEnd).Trim();
            if (tgt.Alias == null) real = real + " AS " + Fold(tgt.Table);
            var conds = new List<string>();
            string tgtAlias = tgt.Alias ?? tgt.Table;
            bool simple = idx == 0 ? (items.Count < 2 || items[1].Inner) : tgt.Inner;
            for (int k = idx == 0 ? 2 : 1; k < items.Count && simple; k++)
                if (k != idx && items[k].On >= 0)
                    for (int q = items[k].On; q + 1 < items[k].E; q++)
                        if (t[q].IsName && Names_Equal(t[q].Name, tgtAlias) && t[q + 1].Kind == TokKind.Dot) simple = false;
            if (simple)
            {
                var rest = new StringBuilder();
                if (idx == 0)
                {
                    if (items.Count > 1)
                    {
                        rest.Append(Expr(items[1].S, items[1].On >= 0 ? items[1].On : items[1].E));
                        if (items[1].On >= 0) conds.Add("(" + Expr(Next(items[1].On, items[1].E), items[1].E) + ")");
                        for (int k = 2; k < items.Count; k++) rest.Append(" " + Expr(items[k].JoinWord, items[k].E));
                    }
                }
                else
                {
                    rest.Append(Expr(items[0].S, items[0].E));
                    for (int k = 1; k < items.Count; k++)
                    {
                        if (k == idx) { if (tgt.On >= 0) conds.Add("(" + Expr(Next(tgt.On, tgt.E), tgt.E) + ")"); continue; }
                        rest.Append(" " + Expr(items[k].JoinWord, items[k].E));
                    }
                }
                if (whereText != null) conds.Add("(" + whereText + ")");
                return "UPDATE " + real + " SET " + setList + (rest.Length > 0 ? " FROM " + rest : "") + (conds.Count > 0 ? " WHERE " + string.Join(" AND ", conds) : "");
            }
            // general form: join the target to its own row in the full FROM list
            int first = First(tgt.S, tgt.E);
            int last = first; while (last + 2 < tgt.NameEnd && t[last + 1].Kind == TokKind.Dot) last += 2;
            string realTable = Expr(first, last + 1).Trim();
            string alias = tgt.Alias ?? tgt.Table;
            return "UPDATE " + realTable + " AS standin_upd SET " + setList + " FROM " + Expr(from + 1, fromEnd) +
                   " WHERE standin_upd.ctid = " + Fold(alias) + ".ctid" + (whereText != null ? " AND (" + whereText + ")" : "");
        }

        // "X.col = expr" -> "col = expr" (PostgreSQL names the SET target without the table)
        string SetItem(int s, int e)
        {
            s = First(s, e);
            int n = Next(s, e);
            if (n < e && t[n].Kind == TokKind.Dot && t[s].Kind != TokKind.Param) s = Next(n, e);
            return Expr(s, e).Trim();
        }

        // DELETE [FROM] target FROM list WHERE ...  ->  DELETE FROM table AS alias USING rest WHERE join AND where
        // DELETE TOP (n) [FROM] table WHERE ...  ->  DELETE FROM table WHERE ctid IN (SELECT ctid FROM table WHERE ... LIMIT n)
        string Delete(int s, int e)
        {
            int a = Next(s, e);
            string top = null;
            if (t[a].Is("TOP")) { int p = Next(a, e); top = Expr(p + 1, Match(p, e)).Trim(); a = Next(Match(p, e), e); }
            if (t[a].Is("FROM")) a = Next(a, e);
            int from = FindWord(Next(a, e), e, "FROM");
            if (from < 0 && top != null)
            {
                int w = FindWord(a, e, "WHERE");
                string table = Expr(a, w >= 0 ? w : e).Trim();
                return "DELETE FROM " + table + " WHERE ctid IN (SELECT ctid FROM " + table + (w >= 0 ? " " + Expr(w, e).Trim() : "") + " LIMIT " + top + ")";
            }
            // When a FROM list follows, the count read by DELETE TOP (n) is not applied below, so
            // all matching rows are deleted rather than at most n as in SQL Server.
            if (from < 0) return Expr(s, e);
            string targetName = t[a].Name;
            int where = FindWord(from, e, "WHERE");
            int fromEnd = where >= 0 ? where : e;
            var items = FromItems(from + 1, fromEnd);
            int idx = items.FindIndex(x => Names_Equal(x.Alias, targetName) || (x.Alias == null && Names_Equal(x.Table, targetName)));
            string whereText = where >= 0 ? Expr(Next(where, e), e) : null;
            if (idx < 0) return "DELETE FROM " + Expr(a, from) + " USING " + Expr(from + 1, fromEnd) + (whereText != null ? " WHERE " + whereText : "");
            var tgt = items[idx];
            string real = Expr(tgt.S, tgt.NameEnd).Trim();
            if (tgt.Alias == null) real += " AS " + Fold(tgt.Table);
            var conds = new List<string>();
            var rest = new StringBuilder();
            if (idx == 0)
            {
                if (items.Count > 1)
                {
                    rest.Append(Expr(items[1].S, items[1].On >= 0 ? items[1].On : items[1].E));
                    if (items[1].On >= 0) conds.Add("(" + Expr(Next(items[1].On, items[1].E), items[1].E) + ")");
                    for (int k = 2; k < items.Count; k++) rest.Append(" " + Expr(items[k].JoinWord, items[k].E));
                }
            }
            else
            {
                rest.Append(Expr(items[0].S, items[0].E));
                for (int k = 1; k < items.Count; k++)
                {
                    if (k == idx) { if (tgt.On >= 0) conds.Add("(" + Expr(Next(tgt.On, tgt.E), tgt.E) + ")"); continue; }
                    rest.Append(" " + Expr(items[k].JoinWord, items[k].E));
                }
            }
            if (whereText != null) conds.Add("(" + whereText + ")");
            return "DELETE FROM " + real + (rest.Length > 0 ? " USING " + rest : "") + (conds.Count > 0 ? " WHERE " + string.Join(" AND ", conds) : "");
        }

        // ---------- expressions and queries ----------
        /// <summary>Translates the tokens [s,e): one query level (TOP and FOR XML PATH apply to it).</summary>
        string Expr(int s, int e)
        {
            var sb = new StringBuilder();
            string limit = null;
            bool forXml = false;
            int fx = FindWord(s, e, "FOR");
            if (fx >= 0)
            {
                int x = Next(fx, e);
                if (x < e && t[x].Is("XML")) { forXml = true; e = fx; }
            }
            if (forXml) return ForXmlPath(s, e);
            for (int i = s; i < e; i++)
            {
                var k = t[i];
                switch (k.Kind)
                {
                    case TokKind.Space: sb.Append(' '); break;
                    case TokKind.String:
                        if (infoSchema)
                        {
                            // names are folded to lower case; constants such as 'BASE TABLE' or 'FOREIGN KEY' stay
                            string lit = k.Text.Any(char.IsLower) ? k.Text.ToLowerInvariant() : k.Text;
                            sb.Append(lit.Equals("'dbo'", StringComparison.OrdinalIgnoreCase) ? "'public'" : lit);
                        }
                        else sb.Append(k.Text);
                        break;
                    case TokKind.Number:
                        if (k.Text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) sb.Append("'\\x" + k.Text.Substring(2) + "'::bytea");
                        else sb.Append(k.Text);
                        break;
                    case TokKind.Param: sb.Append(k.Text); break;
                    case TokKind.SysVar:
                        if (k.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)) sb.Append("lastval()");
                        else if (k.Text.Equals("@@ROWCOUNT", StringComparison.OrdinalIgnoreCase)) sb.Append("@standin_rowcount");
                        else sb.Append("0");
                        break;
                    case TokKind.Temp:
                        {
                            int p = Prev(i, s);
                            bool selectInto = p >= s && t[p].Is("INTO") && FindWord(s, p, "SELECT") >= 0 && FindWord(s, p, "INSERT") < 0;
                            sb.Append((selectInto ? "TEMP " : "") + TempName(k.Text));
                            break;
                        }
                    case TokKind.QuotedId:
                        {
                            if (IsDbDbo(i, e)) { i = SkipDbDbo(i, e); break; }
                            if (k.Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < e && t[i + 1].Kind == TokKind.Dot) { i++; break; }
                            Names[k.Name.ToLowerInvariant()] = k.Name;
                            sb.Append("\"" + k.Name.ToLowerInvariant() + "\"");
                            break;
                        }
                    case TokKind.LParen:
                        {
                            int c = Match(i, e);
                            // Table hints such as UPDLOCK, HOLDLOCK or TABLOCKX are dropped, so no
                            // lock they would take in SQL Server is taken here.
                            if (IsHint(i, c)) { i = c; break; }
                            sb.Append("(" + Expr(i + 1, c) + ")");
                            // SQL Server leaves a select list's sub-query unnamed; PostgreSQL would name it after its own
                            // column, which an ORDER BY of the outer column's name then finds twice
                            if (UnnamedSubquery(s, i, c, e)) sb.Append(" AS standin_sub" + i);
                            i = c;
                            break;
                        }
                    case TokKind.Op:
                        if (k.Text == "!<") sb.Append(">=");
                        else if (k.Text == "!>") sb.Append("<=");
                        else sb.Append(k.Text);
                        break;
                    case TokKind.Word:
                        i = Word(i, s, e, sb, ref limit);
                        break;
                    default: sb.Append(k.Text); break;
                }
            }
            string r = sb.ToString();
            if (limit != null) r = r.TrimEnd() + " LIMIT " + limit;
            return r;
        }

        /// <summary>A sub-query (open..close) standing as a whole item of a SELECT list, with no name of its own.</summary>
        bool UnnamedSubquery(int s, int open, int close, int e)
        {
            int first = First(open + 1, close);
            if (first >= close || !t[first].Is("SELECT")) return false;
            int n = Next(close, e);
            if (n >= e || (t[n].Kind != TokKind.Comma && !t[n].Is("FROM"))) return false;
            int p = Prev(open, s);
            if (p < s || (t[p].Kind != TokKind.Comma && !t[p].Is("SELECT") && !t[p].Is("DISTINCT"))) return false;
            int clause = -1, d = 0;
            for (int j = s; j < open; j++)
            {
                if (t[j].Kind == TokKind.LParen) d++;
                else if (t[j].Kind == TokKind.RParen) d--;
                else if (d == 0 && t[j].Kind == TokKind.Word && (t[j].Is("SELECT") || t[j].Is("FROM") || t[j].Is("WHERE") || t[j].Is("VALUES")
                    || t[j].Is("SET") || t[j].Is("BY") || t[j].Is("HAVING") || t[j].Is("ON") || t[j].Is("JOIN"))) clause = j;
            }
            return clause >= 0 && t[clause].Is("SELECT");
        }

        static string TempName(string text) { return "tmp_" + text.TrimStart('#').ToLowerInvariant(); }

        bool IsDbDbo(int i, int e)
        {
            // name . dbo . name   or   name . . name
            int a = i + 1;
            if (a >= e || t[a].Kind != TokKind.Dot) return false;
            if (a + 1 < e && t[a + 1].Kind == TokKind.Dot) return true;
            return a + 2 < e && (t[a + 1].Is("dbo") || (t[a + 1].Kind == TokKind.QuotedId && t[a + 1].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase))) && t[a + 2].Kind == TokKind.Dot;
        }
        int SkipDbDbo(int i, int e) { return t[i + 2].Kind == TokKind.Dot ? i + 2 : i + 3; }

        bool IsHint(int open, int close)
        {
            bool any = false;
            for (int i = open + 1; i < close; i++)
            {
                if (t[i].Kind == TokKind.Space || t[i].Kind == TokKind.Comma) continue;
                if (t[i].Kind == TokKind.Word && Hints.Contains(t[i].Text)) { any = true; continue; }
                return false;
            }
            return any;
        }

        string pendingColumns;

        int Word(int i, int s, int e, StringBuilder sb, ref string limit)
        {
            var k = t[i];
            if (pendingColumns != null && !k.Is("AS"))
            {
                sb.Append(k.Text + pendingColumns);
                Names[k.Text.ToLowerInvariant()] = k.Text;
                pendingColumns = null;
                return i;
            }
            string u = k.Upper;
            int n = Next(i, e);
            bool call = n < e && t[n].Kind == TokKind.LParen;
            if (IsDbDbo(i, e)) return SkipDbDbo(i, e);
            if (u == "DBO" && n < e && t[n].Kind == TokKind.Dot) return n;
            if (u == "INFORMATION_SCHEMA" && n + 1 < e && t[n].Kind == TokKind.Dot && t[n + 1].IsName)
            {
                // SQL Server lists only the database's own tables there; PostgreSQL lists its catalogs too
                string view = t[n + 1].Name.ToLowerInvariant();
                string schemaColumn = view == "routines" ? "routine_schema" : view == "schemata" ? "schema_name" : "table_schema";
                sb.Append("(SELECT * FROM information_schema." + view + " WHERE " + schemaColumn + " = current_schema())");
                int a = Next(n + 1, e);
                bool alias = a < e && t[a].IsName && !(t[a].Is("WHERE") || t[a].Is("INNER") || t[a].Is("LEFT") || t[a].Is("RIGHT") || t[a].Is("JOIN") || t[a].Is("ON") || t[a].Is("ORDER") || t[a].Is("GROUP") || t[a].Is("WITH") || t[a].Is("CROSS") || t[a].Is("UNION"));
                if (a < e && t[a].Is("AS")) alias = true;
                if (!alias) sb.Append(" AS " + view);
                return n + 1;
            }
            if (u == "WITH" && call && IsHint(n, Match(n, e))) return Match(n, e);
            if (u == "SELECT")
            {
                sb.Append(k.Text);
                int last = i, j = n;
                if (j < e && (t[j].Is("DISTINCT") || t[j].Is("ALL"))) { sb.Append(" " + t[j].Text); last = j; j = Next(j, e); }
                if (j < e && t[j].Is("TOP"))
                {
                    int c = Next(j, e);
                    string count;
                    if (t[c].Kind == TokKind.LParen) { int m = Match(c, e); count = Expr(c + 1, m); c = m; }
                    else count = t[c].Text;
                    int after = Next(c, e);
                    // TOP n PERCENT clears the count, so no LIMIT is added and all rows come back,
                    // where SQL Server returns n percent of them.
                    if (after < e && t[after].Is("PERCENT")) { c = after; count = null; }
                    if (limit == null && count != null) limit = count;
                    sb.Append(' ');
                    return c;
                }
                return last;
            }
            if (u == "TOP" && (Prev(i, s) >= s) && (t[Prev(i, s)].Is("DELETE") || t[Prev(i, s)].Is("UPDATE")))
            {
                int c = Next(i, e);
                return t[c].Kind == TokKind.LParen ? Match(c, e) : c;
            }
            if (call)
            {
                int close = Match(n, e);
                string f = Function(u, n, close);
                if (f != null) { sb.Append(f); return close; }
                Names[k.Text.ToLowerInvariant()] = k.Text;
                sb.Append(u == "ISNULL" ? "COALESCE" : k.Text);
                return i;
            }
            if (u == "GETDATE" || u == "CURRENT_TIMESTAMP") { sb.Append("LOCALTIMESTAMP"); return i; }
            if (PgReserved.Contains(k.Text)) { Names[k.Text.ToLowerInvariant()] = k.Text; sb.Append("\"" + k.Text.ToLowerInvariant() + "\""); return i; }
            if (!Names.ContainsKey(k.Text.ToLowerInvariant())) Names[k.Text.ToLowerInvariant()] = k.Text;
            sb.Append(k.Text);
            return i;
        }

        List<string> Args(int open, int close)
        {
            return SplitCommas(open + 1, close).Select(p => Expr(p[0], p[1]).Trim()).ToList();
        }

        static string DatePartUnit(string p)
        {
            switch (p.Trim().Trim('\'').ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "year";
                case "quarter": case "qq": case "q": return "quarter";
                case "month": case "mm": case "m": return "month";
                case "dayofyear": case "dy": case "y": return "doy";
                case "day": case "dd": case "d": return "day";
                case "week": case "wk": case "ww": return "week";
                case "weekday": case "dw": case "w": return "dow";
                case "hour": case "hh": return "hour";
                case "minute": case "mi": case "n": return "minute";
                case "second": case "ss": case "s": return "second";
                case "millisecond": case "ms": return "millisecond";
                default: return p.ToLowerInvariant();
            }
        }

        static string AsTimestamp(string x)
        {
            if (x.StartsWith("(TIMESTAMP '1900-01-01'")) return x;
            double d;
            if (double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return FromDayZero(x);
            return "CAST(" + x + " AS timestamp)";
        }

        /// <summary>A SQL Server day number (days since 1900-01-01) as a timestamp.</summary>
        static string FromDayZero(string pDays)
        {
            return "(TIMESTAMP '1900-01-01' + (" + pDays + ") * INTERVAL '1 day')";
        }

        static readonly Dictionary<int, string> Styles = new Dictionary<int, string>
        {
            {0,"Mon DD YYYY HH12:MIAM"},{100,"Mon DD YYYY HH12:MIAM"},{9,"Mon DD YYYY HH12:MI:SS:MSAM"},{109,"Mon DD YYYY HH12:MI:SS:MSAM"},{1,"MM/DD/YY"},{101,"MM/DD/YYYY"},{2,"YY.MM.DD"},{102,"YYYY.MM.DD"},{3,"DD/MM/YY"},{103,"DD/MM/YYYY"},{4,"DD.MM.YY"},{104,"DD.MM.YYYY"},
            {5,"DD-MM-YY"},{105,"DD-MM-YYYY"},{6,"DD Mon YY"},{106,"DD Mon YYYY"},{7,"Mon DD, YY"},{107,"Mon DD, YYYY"},{8,"HH24:MI:SS"},{108,"HH24:MI:SS"},
            {10,"MM-DD-YY"},{110,"MM-DD-YYYY"},{11,"YY/MM/DD"},{111,"YYYY/MM/DD"},{12,"YYMMDD"},{112,"YYYYMMDD"},{20,"YYYY-MM-DD HH24:MI:SS"},{120,"YYYY-MM-DD HH24:MI:SS"},
            {21,"YYYY-MM-DD HH24:MI:SS.MS"},{121,"YYYY-MM-DD HH24:MI:SS.MS"},{23,"YYYY-MM-DD"},{126,"YYYY-MM-DD\"T\"HH24:MI:SS.MS"}
        };

        static bool IsCharType(string pgType) { var l = pgType.ToLowerInvariant(); return l.StartsWith("varchar") || l.StartsWith("char") || l == "text"; }

        /// <summary>Rewrites a function call name(...) whose parentheses are [open, close]; null leaves it as it is.</summary>
        string Function(string u, int open, int close)
        {
            switch (u)
            {
                case "GETDATE": return "LOCALTIMESTAMP";
                case "GETUTCDATE": return "(now() AT TIME ZONE 'utc')";
                case "NEWID": return "gen_random_uuid()";
                case "ISNULL":
                    {
                        var a = Args(open, close);
                        double num;
                        if (a.Count == 2 && a[0].StartsWith("(") && double.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out num))
                            return "standin_isnull(" + a[0] + ", " + a[1] + ")";
                        return "COALESCE(" + string.Join(", ", a) + ")";
                    }
                case "MAX": case "MIN":
                    {
                        // of a tinyint column: tinyint, as in SQL Server (the reader gives a standin_tinyint column back as byte)
                        int last = Prev(close, open);
                        bool column = Enumerable.Range(open + 1, close - open - 1).All(i => t[i].Kind == TokKind.Space || t[i].Kind == TokKind.Dot || t[i].IsName);
                        if (tinyInts == null || !column || last <= open || !tinyInts.Contains(t[last].Name)) return null;
                        return "standin_tinyint(" + u.ToLowerInvariant() + "(" + Expr(open + 1, close).Trim() + "))";
                    }
                case "COUNT": case "COUNT_BIG":
                    return u == "COUNT" ? "CAST(count(" + Expr(open + 1, close) + ") AS integer)" : "count(" + Expr(open + 1, close) + ")";
                case "LEN": return "length(rtrim(" + Expr(open + 1, close) + "))";
                case "CHARINDEX":
                    {
                        var a = Args(open, close);
                        if (a.Count == 2) return "strpos(" + a[1] + ", " + a[0] + ")";
                        return "(CASE WHEN strpos(substr(" + a[1] + ", " + a[2] + "), " + a[0] + ") = 0 THEN 0 ELSE strpos(substr(" + a[1] + ", " + a[2] + "), " + a[0] + ") + " + a[2] + " - 1 END)";
                    }
                case "ROUND":
                    {
                        var a = Args(open, close);
                        // With any third argument the result is truncated, whatever that
                        // argument's value. SQL Server truncates only when the third argument is
                        // nonzero and rounds when it is 0.
                        if (a.Count == 3) return "trunc(CAST(" + a[0] + " AS numeric), " + a[1] + ")";
                        if (a.Count == 2) return "round(CAST(" + a[0] + " AS numeric), " + a[1] + ")";
                        return null;
                    }
                // Only the first argument is used and cast to varchar. SQL Server's STR rounds to
                // the given decimals (0 by default) and right-justifies to the given length (10 by
                // default), padding with spaces.
                case "STR": return "CAST(" + Args(open, close)[0] + " AS varchar)";
                case "SPACE": return "repeat(' ', " + Expr(open + 1, close) + ")";
                case "YEAR": case "MONTH": case "DAY":
                    return "CAST(EXTRACT(" + u + " FROM " + AsTimestamp(Expr(open + 1, close).Trim()) + ") AS integer)";
                case "DATEPART":
                    {
                        var a = Args(open, close);
                        string unit = DatePartUnit(a[0]);
                        string x = "EXTRACT(" + unit + " FROM " + AsTimestamp(a[1]) + ")";
                        // Adding 1 to PostgreSQL's Sunday-is-0 weekday gives Sunday as 1. That
                        // matches SQL Server only under its default DATEFIRST of 7, because SET
                        // DATEFIRST has no effect here.
                        if (unit == "dow") x = "(" + x + " + 1)";
                        return "CAST(floor(" + x + ") AS integer)";
                    }
                case "DATEADD":
                    {
                        var a = Args(open, close);
                        var parts = SplitCommas(open + 1, close);
                        int d0 = First(parts[2][0], parts[2][1]);
                        if (t[d0].Is("DATEDIFF")) a[2] = FromDayZero(a[2]);
                        string unit = DatePartUnit(a[0]);
                        if (unit == "doy" || unit == "dow") unit = "day";
                        string one = unit == "quarter" ? "3 month" : "1 " + unit;
                        return "(" + AsTimestamp(a[2]) + " + (" + a[1] + ") * INTERVAL '" + one + "')";
                    }
                case "DATEDIFF":
                    {
                        var a = Args(open, close);
                        string unit = DatePartUnit(a[0]);
                        string x = AsTimestamp(a[1]), y = AsTimestamp(a[2]);
                        switch (unit)
                        {
                            case "year": return "CAST(EXTRACT(YEAR FROM " + y + ") - EXTRACT(YEAR FROM " + x + ") AS integer)";
                            case "quarter": return "CAST((EXTRACT(YEAR FROM " + y + ") - EXTRACT(YEAR FROM " + x + ")) * 4 + EXTRACT(QUARTER FROM " + y + ") - EXTRACT(QUARTER FROM " + x + ") AS integer)";
                            case "month": return "CAST((EXTRACT(YEAR FROM " + y + ") - EXTRACT(YEAR FROM " + x + ")) * 12 + EXTRACT(MONTH FROM " + y + ") - EXTRACT(MONTH FROM " + x + ") AS integer)";
                            case "day": case "doy": case "dow": return "(CAST(" + y + " AS date) - CAST(" + x + " AS date))";
                            case "week": return "CAST(floor((CAST(date_trunc('week', " + y + " + INTERVAL '1 day') AS date) - CAST(date_trunc('week', " + x + " + INTERVAL '1 day') AS date)) / 7) AS integer)";
                            case "hour": return "CAST(EXTRACT(EPOCH FROM date_trunc('hour', " + y + ") - date_trunc('hour', " + x + ")) / 3600 AS integer)";
                            case "minute": return "CAST(EXTRACT(EPOCH FROM date_trunc('minute', " + y + ") - date_trunc('minute', " + x + ")) / 60 AS integer)";
                            case "second": return "CAST(EXTRACT(EPOCH FROM date_trunc('second', " + y + ") - date_trunc('second', " + x + ")) AS integer)";
                            // Millisecond and any unit not named above fall here and give a bigint
                            // count of milliseconds. SQL Server returns int for DATEDIFF and
                            // raises an overflow error when the count does not fit.
                            default: return "CAST(EXTRACT(EPOCH FROM date_trunc('milliseconds', " + y + ") - date_trunc('milliseconds', " + x + ")) * 1000 AS bigint)";
                        }
                    }
                case "CAST":
                    {
                        int d = 0, asAt = -1;
                        for (int i = open + 1; i < close; i++)
                        {
                            if (t[i].Kind == TokKind.LParen) d++; else if (t[i].Kind == TokKind.RParen) d--;
                            else if (d == 0 && t[i].Is("AS")) asAt = i;
                        }
                        if (asAt < 0) return null;
                        string x = Expr(open + 1, asAt).Trim(), type = MapType(Raw(asAt + 1, close));
                        // a day count cast to datetime counts from 1900-01-01 (the DATEDIFF(d, 0, x) idiom for x's day), as in DATEADD
                        if (type == "timestamp" && t[First(open + 1, asAt)].Is("DATEDIFF")) x = FromDayZero(x);
                        return "CAST(" + x + " AS " + type + ")";
                    }
                case "CONVERT":
                    {
                        var parts = SplitCommas(open + 1, close);
                        string type = MapType(Raw(parts[0][0], parts[0][1]));
                        string x = Expr(parts[1][0], parts[1][1]).Trim();
                        int style;
                        if (parts.Count > 2 && int.TryParse(Raw(parts[2][0], parts[2][1]), out style) && Styles.ContainsKey(style))
                        {
                            if (IsCharType(type)) return "CAST(to_char(" + AsTimestamp(x) + ", '" + Styles[style] + "') AS " + type + ")";
                            // day-first text needs its pattern; PostgreSQL reads the other styles as they are
                            if ((type == "timestamp" || type == "date") && Styles[style].StartsWith("DD")) return "CAST(to_timestamp(" + x + ", '" + Styles[style] + "') AS " + type + ")";
                        }
                        return "CAST(" + x + " AS " + type + ")";
                    }
                case "ENCRYPTBYPASSPHRASE":
                    {
                        var a = Args(open, close);
                        // The result is PGP symmetric ciphertext. Its bytes have a different
                        // format from SQL Server's EncryptByPassPhrase output, so values written
                        // one way cannot be read back the other.
                        return "pgp_sym_encrypt(CAST(" + a[1] + " AS text), CAST(" + a[0] + " AS text))";
                    }
                case "DECRYPTBYPASSPHRASE":
                    {
                        var a = Args(open, close);
                        return "standin_decrypt(" + a[1] + ", CAST(" + a[0] + " AS text))";
                    }
                case "COL_LENGTH":
                    {
                        var a = Args(open, close);
                        // This counts characters, not bytes. SQL Server gives 2 bytes per
                        // character for nchar and nvarchar, and -1 for (max) columns. Every column
                        // without a character length here, for example bigint, text or
                        // varchar(max), reads as 4, where SQL Server gives the type's own size.
                        return "(SELECT CAST(COALESCE(character_maximum_length, 4) AS integer) FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = lower(" + a[0] + ") AND column_name = lower(" + a[1] + "))";
                    }
                case "OBJECT_ID":
                    {
                        var a = Args(open, close);
                        // The result is a regclass, not SQL Server's int object id, and only the
                        // first argument is read, so an object type given as the second argument
                        // does not filter anything.
                        return "to_regclass(lower(replace(replace(replace(" + a[0] + ", 'dbo.', ''), '[', ''), ']', '')))";
                    }
                case "ISNUMERIC":
                    // Only plain signed decimals count as numeric. SQL Server's ISNUMERIC also
                    // returns 1 for strings such as '1e5' or a lone currency symbol.
                    return "(CASE WHEN CAST(" + Expr(open + 1, close).Trim() + " AS text) ~ '^\\s*[-+]?([0-9]+\\.?[0-9]*|\\.[0-9]+)\\s*$' THEN 1 ELSE 0 END)";
                case "STRING_SPLIT":
                    {
                        // a table source: value (and ordinal, SQL Server 2022's third argument)
                        var a = Args(open, close);
                        int after = Next(close, t.Count);
                        bool aliased = after < t.Count && (t[after].Is("AS") || (t[after].IsName && !t[after].Is("WHERE") && !t[after].Is("ORDER") && !t[after].Is("GROUP") && !t[after].Is("ON") && !t[after].Is("INNER") && !t[after].Is("LEFT") && !t[after].Is("CROSS") && !t[after].Is("JOIN")));
                        // The ordinal column is always produced and the third argument is never
                        // read. SQL Server adds ordinal only when enable_ordinal is 1.
                        string src = "unnest(string_to_array(" + a[0] + ", " + a[1] + ")) WITH ORDINALITY";
                        if (aliased) { pendingColumns = "(value, ordinal)"; return src; }
                        return src + " AS standin_split(value, ordinal)";
                    }
                case "IIF":
                    {
                        var a = Args(open, close);
                        return "(CASE WHEN " + a[0] + " THEN " + a[1] + " ELSE " + a[2] + " END)";
                    }
            }
            return null;
        }

        // (SELECT expr AS [text()] FROM ... FOR XML PATH(''))  ->  (SELECT string_agg(CAST(expr AS text), '') FROM ...)
        string ForXmlPath(int s, int e)
        {
            int sel = FindWord(s, e, "SELECT");
            int from = FindWord(sel, e, "FROM");
            int listEnd = from >= 0 ? from : e;
            int order = FindWord(sel, e, "ORDER");
            int a = sel + 1;
            int asAt = -1;
            for (int i = a; i < listEnd; i++)
                if (t[i].Is("AS")) { int n = Next(i, listEnd); if (n < listEnd && t[n].Kind == TokKind.QuotedId && t[n].Name.StartsWith("text(", StringComparison.OrdinalIgnoreCase)) asAt = i; }
            string expr = Expr(a, asAt >= 0 ? asAt : listEnd).Trim();
            string orderBy = order >= 0 ? " " + Expr(order, e).Trim() : "";
            int restEnd = order >= 0 ? order : e;
            // string_agg joins the raw text with no XML escaping. SQL Server's FOR XML PATH('')
            // turns & < > into entities such as &amp;. Only the select list up to an AS [text()]
            // alias is aggregated into a single column.
            return Expr(s, sel) + "SELECT string_agg(CAST(" + expr + " AS text), ''" + orderBy + ") " + (from >= 0 ? Expr(from, restEnd) : "");
        }
    }
}
