// Stand-in for Microsoft SQL Server: splits T-SQL text into tokens for the rewriting done in TSqlTranslator.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    internal enum TokKind { Word, QuotedId, String, Number, Param, SysVar, Temp, Op, LParen, RParen, Comma, Semi, Dot, Space }

    internal sealed class Tok
    {
        public TokKind Kind;
        public string Text;
        public Tok(TokKind kind, string text) { Kind = kind; Text = text; }
        public bool Is(string word) { return Kind == TokKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
        public string Upper { get { return Text.ToUpperInvariant(); } }
        /// <summary>The name inside [brackets] or "quotes", or the word itself.</summary>
        public string Name
        {
            get
            {
                if (Kind == TokKind.QuotedId) return Text.Substring(1, Text.Length - 2);
                return Text;
            }
        }
        public bool IsName { get { return Kind == TokKind.Word || Kind == TokKind.QuotedId || Kind == TokKind.Temp; } }
        public override string ToString() { return Text; }
    }

    internal static class TSqlLexer
    {
        public static List<Tok> Lex(string sql)
        {
            var list = new List<Tok>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(sql[i])) i++;
                    list.Add(new Tok(TokKind.Space, " "));
                }
                else if (c == '-' && i + 1 < n && sql[i + 1] == '-')
                {
                    while (i < n && sql[i] != '\n') i++;
                    list.Add(new Tok(TokKind.Space, " "));
                }
                else if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int e = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2;
                    list.Add(new Tok(TokKind.Space, " "));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\''))
                {
                    // The N prefix is dropped, so nothing marks the literal as Unicode as SQL
                    // Server does.
                    if (c != '\'') i++;
                    var sb = new StringBuilder("'");
                    i++;
                    while (i < n)
                    {
                        if (sql[i] == '\'')
                        {
                            if (i + 1 < n && sql[i + 1] == '\'') { sb.Append("''"); i += 2; continue; }
                            i++; break;
                        }
                        sb.Append(sql[i]); i++;
                    }
                    // An unclosed string is closed silently at the end of the text, unlike SQL
                    // Server, which reports an unclosed quotation mark.
                    sb.Append('\'');
                    list.Add(new Tok(TokKind.String, sb.ToString()));
                }
                else if (c == '[')
                {
                    // The first ] ends the name, unlike SQL Server, where ]] inside brackets
                    // stands for one ].
                    int e = sql.IndexOf(']', i + 1);
                    i = e < 0 ? n : e + 1;
                    list.Add(new Tok(TokKind.QuotedId, sql.Substring(start, i - start)));
                }
                else if (c == '"')
                {
                    int e = sql.IndexOf('"', i + 1);
                    i = e < 0 ? n : e + 1;
                    list.Add(new Tok(TokKind.QuotedId, sql.Substring(start, i - start)));
                }
                else if (c == '@')
                {
                    bool sys = i + 1 < n && sql[i + 1] == '@';
                    i += sys ? 2 : 1;
                    while (i < n && IsIdChar(sql[i])) i++;
                    list.Add(new Tok(sys ? TokKind.SysVar : TokKind.Param, sql.Substring(start, i - start)));
                }
                else if (c == '#' && i + 1 < n && (IsIdChar(sql[i + 1]) || sql[i + 1] == '#'))
                {
                    i++;
                    while (i < n && (IsIdChar(sql[i]) || sql[i] == '#')) i++;
                    list.Add(new Tok(TokKind.Temp, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    if (c == '0' && i + 1 < n && (sql[i + 1] == 'x' || sql[i + 1] == 'X'))
                    {
                        i += 2;
                        while (i < n && Uri.IsHexDigit(sql[i])) i++;
                    }
                    else
                    {
                        while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                        if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
                        {
                            i += 2;
                            while (i < n && char.IsDigit(sql[i])) i++;
                        }
                    }
                    list.Add(new Tok(TokKind.Number, sql.Substring(start, i - start)));
                    // SQL Server reads "5AND" as 5 AND; PostgreSQL needs the space.
                    if (i < n && IsIdStart(sql[i])) list.Add(new Tok(TokKind.Space, " "));
                }
                else if (IsIdStart(c))
                {
                    while (i < n && IsIdChar(sql[i])) i++;
                    list.Add(new Tok(TokKind.Word, sql.Substring(start, i - start)));
                }
                else if (c == '(') { i++; list.Add(new Tok(TokKind.LParen, "(")); }
                else if (c == ')') { i++; list.Add(new Tok(TokKind.RParen, ")")); }
                else if (c == ',') { i++; list.Add(new Tok(TokKind.Comma, ",")); }
                else if (c == ';') { i++; list.Add(new Tok(TokKind.Semi, ";")); }
                else if (c == '.') { i++; list.Add(new Tok(TokKind.Dot, ".")); }
                else
                {
                    // operators: two-character ones first
                    string two = i + 1 < n ? sql.Substring(i, 2) : "";
                    if (two == "<>" || two == "!=" || two == ">=" || two == "<=" || two == "+=" || two == "-=" || two == "!<" || two == "!>" || two == "||" || two == "::")
                    {
                        i += 2;
                        list.Add(new Tok(TokKind.Op, two));
                    }
                    else { i++; list.Add(new Tok(TokKind.Op, c.ToString())); }
                }
            }
            return list;
        }

        static bool IsIdStart(char c) { return char.IsLetter(c) || c == '_'; }
        static bool IsIdChar(char c) { return char.IsLetterOrDigit(c) || c == '_' || c == '$'; }
    }
}
