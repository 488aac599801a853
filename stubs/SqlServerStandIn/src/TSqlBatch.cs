// Stand-in for Microsoft SQL Server: splits a T-SQL batch into statements (T-SQL needs no ';' between them) and
// into the control flow the code uses (DECLARE, SET @var, SELECT @var = ..., IF/ELSE, WHILE, BEGIN ... END).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    internal enum StmtKind { Sql, ExecDynamic, Declare, SetVar, SelectAssign, If, While, Block, Noop, Break, Continue, Return }

    internal sealed class Stmt
    {
        public StmtKind Kind;
        public List<Tok> Tokens;              // Sql, SetVar (the expression), SelectAssign, If/While (the condition), Declare
        public string Var;                    // SetVar target
        public string Op;                     // SetVar operator ("=", "+=", "-=")
        public Stmt Then, Else;               // If/While
        public List<Stmt> Body;               // Block
    }

    internal sealed class TSqlBatch
    {
        readonly List<Tok> t;
        int i;

        static readonly HashSet<string> Starts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "DECLARE", "SET", "IF", "WHILE", "BEGIN", "END", "ELSE", "INSERT", "UPDATE", "DELETE", "SELECT", "DROP", "CREATE", "ALTER", "EXEC", "EXECUTE", "PRINT", "RETURN", "BREAK", "CONTINUE", "TRUNCATE" };

        TSqlBatch(List<Tok> tokens) { t = tokens; }

        public static List<Stmt> Parse(string sql)
        {
            var b = new TSqlBatch(TSqlLexer.Lex(sql));
            var list = new List<Stmt>();
            while (true)
            {
                b.Skip();
                if (b.i >= b.t.Count) break;
                // A stray END or ELSE is skipped, unlike SQL Server, which rejects the batch with
                // a syntax error.
                if (b.t[b.i].Is("END") || b.t[b.i].Is("ELSE")) { b.i++; continue; }   // stray: ignore
                list.Add(b.One());
            }
            return list;
        }

        /// <summary>True when the batch is plain statements only (no variables, no control flow).</summary>
        public static bool IsPlain(List<Stmt> list)
        {
            // @@ROWCOUNT is kept by the statement-by-statement run
            return list.All(s => s.Kind == StmtKind.Noop || (s.Kind == StmtKind.Sql && !s.Tokens.Any(x => x.Kind == TokKind.SysVar && x.Text.Equals("@@ROWCOUNT", StringComparison.OrdinalIgnoreCase))));
        }

        void Skip() { while (i < t.Count && (t[i].Kind == TokKind.Space || t[i].Kind == TokKind.Semi)) i++; }
        int NextSig(int j) { j++; while (j < t.Count && t[j].Kind == TokKind.Space) j++; return j; }

        Stmt One()
        {
            Skip();
            var f = t[i];
            if (f.Is("BEGIN"))
            {
                int n = NextSig(i);
                // BEGIN TRAN, and COMMIT or ROLLBACK below, do nothing here, unlike SQL Server,
                // where they open, commit or undo a transaction.
                if (n < t.Count && (t[n].Is("TRAN") || t[n].Is("TRANSACTION"))) { i = NextSig(n); return Noop(); }
                // BEGIN TRY and BEGIN CATCH are parsed as ordinary blocks, with nothing tying the
                // CATCH block to an error in the TRY block, unlike SQL Server.
                if (n < t.Count && (t[n].Is("TRY") || t[n].Is("CATCH"))) n = n + 1;
                i = n;
                var body = new List<Stmt>();
                while (true)
                {
                    Skip();
                    if (i >= t.Count) break;
                    if (t[i].Is("END"))
                    {
                        i++;
                        int n2 = NextSig(i - 1);
                        if (n2 < t.Count && (t[n2].Is("TRY") || t[n2].Is("CATCH"))) i = n2 + 1;
                        break;
                    }
                    body.Add(One());
                }
                return new Stmt { Kind = StmtKind.Block, Body = body };
            }
            if (f.Is("COMMIT") || f.Is("ROLLBACK"))
            {
                i = NextSig(i);
                if (i < t.Count && (t[i].Is("TRAN") || t[i].Is("TRANSACTION"))) i = NextSig(i);
                return Noop();
            }
            if (f.Is("IF") || f.Is("WHILE"))
            {
                i++;
                var cond = Condition();
                var s = new Stmt { Kind = f.Is("IF") ? StmtKind.If : StmtKind.While, Tokens = cond };
                Skip();
                s.Then = i < t.Count ? One() : Noop();
                if (s.Kind == StmtKind.If)
                {
                    int save = i;
                    Skip();
                    if (i < t.Count && t[i].Is("ELSE")) { i++; s.Else = One(); }
                    else i = save;
                }
                return s;
            }
            if (f.Is("BREAK")) { i++; return new Stmt { Kind = StmtKind.Break }; }
            if (f.Is("CONTINUE")) { i++; return new Stmt { Kind = StmtKind.Continue }; }
            if (f.Is("RETURN"))
            {
                var r = Simple();
                return new Stmt { Kind = StmtKind.Return, Tokens = r };
            }
            var toks = Simple();
            var first = toks.First(x => x.Kind != TokKind.Space);
            int k = 0; while (toks[k].Kind == TokKind.Space) k++;
            int second = k + 1; while (second < toks.Count && toks[second].Kind == TokKind.Space) second++;
            if (first.Is("DECLARE")) return new Stmt { Kind = StmtKind.Declare, Tokens = toks.Skip(second).ToList() };
            // PRINT is dropped, unlike SQL Server, which sends its text to the client as a
            // message.
            if (first.Is("PRINT")) return Noop();
            if ((first.Is("EXEC") || first.Is("EXECUTE")) && second < toks.Count && toks[second].Kind == TokKind.LParen)
                return new Stmt { Kind = StmtKind.ExecDynamic, Tokens = toks.Skip(second).ToList() };
            // Only the first argument of sp_executesql is kept; the parameter definitions and
            // values after the first comma are dropped, unlike SQL Server, which binds them.
            if ((first.Is("EXEC") || first.Is("EXECUTE")) && second < toks.Count && toks[second].Text.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                return new Stmt { Kind = StmtKind.ExecDynamic, Tokens = toks.Skip(second + 1).TakeWhile(x => x.Kind != TokKind.Comma).ToList() };
            if (first.Is("SET"))
            {
                if (second < toks.Count && toks[second].Kind == TokKind.Param)
                {
                    int op = second + 1; while (op < toks.Count && toks[op].Kind == TokKind.Space) op++;
                    return new Stmt { Kind = StmtKind.SetVar, Var = toks[second].Text, Op = toks[op].Text, Tokens = toks.Skip(op + 1).ToList() };
                }
                // SET NOCOUNT, SET XACT_ABORT and other session options are ignored, unlike SQL
                // Server, which applies them for the rest of the session.
                return Noop();   // SET NOCOUNT ON, SET DATEFORMAT ... : session options PostgreSQL doesn't need
            }
            if (first.Is("SELECT"))
            {
                // SELECT [TOP n | TOP (n)] @x = ...
                int v = second;
                if (v < toks.Count && toks[v].Is("TOP"))
                {
                    v++; while (v < toks.Count && toks[v].Kind == TokKind.Space) v++;
                    if (v < toks.Count && toks[v].Kind == TokKind.LParen) { while (v < toks.Count && toks[v].Kind != TokKind.RParen) v++; }
                    v++; while (v < toks.Count && toks[v].Kind == TokKind.Space) v++;
                }
                int op = v + 1; while (op < toks.Count && toks[op].Kind == TokKind.Space) op++;
                if (v < toks.Count && toks[v].Kind == TokKind.Param)
                if (op < toks.Count && toks[op].Kind == TokKind.Op && toks[op].Text == "=")
                    return new Stmt { Kind = StmtKind.SelectAssign, Tokens = toks };
            }
            return new Stmt { Kind = StmtKind.Sql, Tokens = toks };
        }

        static Stmt Noop() { return new Stmt { Kind = StmtKind.Noop }; }

        // IF/WHILE condition: up to the first statement word at depth 0
        List<Tok> Condition()
        {
            int d = 0, start = i;
            for (; i < t.Count; i++)
            {
                var x = t[i];
                if (x.Kind == TokKind.LParen) d++;
                else if (x.Kind == TokKind.RParen) d--;
                else if (d == 0 && x.Kind == TokKind.Word && Starts.Contains(x.Text) && i > start) break;
            }
            return t.GetRange(start, i - start);
        }

        // one plain statement, up to ';' or the word that starts the next statement
        List<Tok> Simple()
        {
            int start = i;
            string kind = t[i].Upper;
            int d = 0, cases = 0;
            bool sawSet = false, insertBody = false;
            Tok prev = t[i];
            for (i = i + 1; i < t.Count; i++)
            {
                var x = t[i];
                if (x.Kind == TokKind.Space) continue;
                if (x.Kind == TokKind.LParen) d++;
                else if (x.Kind == TokKind.RParen) d--;
                else if (d == 0)
                {
                    if (x.Kind == TokKind.Semi) { var r = t.GetRange(start, i - start); i++; return r; }
                    if (x.Is("CASE")) cases++;
                    else if (x.Is("END") && cases > 0) cases--;
                    else if (x.Is("VALUES") && kind == "INSERT") insertBody = true;
                    else if (x.Kind == TokKind.Word && Starts.Contains(x.Text))
                    {
                        bool go = true;
                        string u = x.Upper;
                        if (u == "SELECT")
                        {
                            if (kind == "INSERT" && !insertBody) { insertBody = true; go = false; }
                            else if (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT")) go = false;
                            else if (kind == "WITH" || kind == "CREATE" || kind == "ALTER") go = false;
                        }
                        else if (u == "SET") { if (kind == "UPDATE" && !sawSet) { sawSet = true; go = false; } else if (kind == "ALTER") go = false; }
                        else if (u == "ELSE") go = cases == 0;
                        else if (u == "END") go = true;
                        else if ((u == "INSERT" || u == "UPDATE" || u == "DELETE") && prev.Is("ON")) go = false;
                        else if (u == "DROP" && kind == "ALTER") go = false;
                        if (go) return t.GetRange(start, i - start);
                    }
                }
                prev = x;
            }
            return t.GetRange(start, i - start);
        }
    }
}
