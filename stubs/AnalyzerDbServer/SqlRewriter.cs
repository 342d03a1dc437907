// Stand-in for the zenon Analyzer database server (SQL Server), used here because SQL Server can't be had:
// turns the T-SQL batches the wizards send into statements SQLite runs.
//
// SQLite already understands most of what the wizards send: [bracket] names, dbo.[T] and [dbo].[T] (the catalog
// is attached under the schema name "dbo"), dbo.[T].COLUMN, SELECT *FROM, comma joins, LEFT OUTER JOIN with
// aliases, CASE x WHEN ... END, IN (...), @name parameters, numbers compared with quoted numbers (column affinity).
// Only what SQLite lacks is rewritten, one rule each:
//   dbo.zrsGetDatabaseVersion()        -> (SELECT [VERSION] FROM dbo.[ZRS_DATABASE_VERSION])
//   USE [db]                           -> carried out by the server (switches the attached catalog)
//   ALTER INDEX [i] ON [T] REBUILD ... -> REINDEX dbo.[i]
//   EXEC sp_updatestats ...            -> ANALYZE
//   UPDATE T SET ... FROM T WHERE ...  -> UPDATE T SET ... WHERE ...   (T-SQL's FROM naming the target again)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AnalyzerDbServer
{
    internal enum TokenKind { Space, Word, Quoted, String, Number, Param, Punct }

    internal sealed class Token
    {
        public TokenKind Kind;
        public string Text;

        public Token(TokenKind kind, string text) { Kind = kind; Text = text; }

        public bool IsName { get { return Kind == TokenKind.Word || Kind == TokenKind.Quoted; } }

        /// <summary>The identifier without its [] or "" quotes.</summary>
        public string Name
        {
            get
            {
                if (Kind == TokenKind.Quoted)
                {
                    var close = Text[0] == '[' ? "]" : "\"";
                    return Text.Substring(1, Text.Length - 2).Replace(close + close, close);
                }
                return Text;
            }
        }

        public bool Is(string word) { return Kind == TokenKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
        public bool IsPunct(string p) { return Kind == TokenKind.Punct && Text == p; }
        public override string ToString() { return Text; }
    }

    /// <summary>One statement of a batch, ready for SQLite (or for the server itself: USE).</summary>
    internal sealed class Statement
    {
        public string Text;          // SQLite text to run
        public string UseDatabase;   // set for USE [db]
        public string Verb;          // first word as sent: SELECT, INSERT, UPDATE, DELETE, ...
        public List<string> Parameters = new List<string>(); // @names as written in Text
        public string Error;         // the statement can't be run here
        public int ErrorNumber;
    }

    internal sealed class DbError : Exception
    {
        public readonly int Number;
        public DbError(int number, string message) : base(message) { Number = number; }
    }

    internal static class SqlRewriter
    {
        public const string VersionQuery = "(SELECT [VERSION] FROM dbo.[ZRS_DATABASE_VERSION])";

        public static List<Statement> Rewrite(string batch)
        {
            var result = new List<Statement>();
            foreach (var tokens in Split(Tokenize(batch)))
            {
                if (tokens.All(t => t.Kind == TokenKind.Space))
                    continue;
                result.Add(RewriteStatement(tokens));
            }
            return result;
        }

        // ---------------------------------------------------------------- tokens

        public static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new Token(TokenKind.Space, sql.Substring(start, i - start)));
                }
                else if (c == '-' && i + 1 < n && sql[i + 1] == '-')
                {
                    while (i < n && sql[i] != '\n') i++;
                    tokens.Add(new Token(TokenKind.Space, " "));
                }
                else if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    if (end < 0) throw new DbError(113, "Missing end comment mark '*/'.");
                    i = end + 2;
                    tokens.Add(new Token(TokenKind.Space, " "));
                }
                else if (c == '\'')
                {
                    i = EndOfQuoted(sql, i, '\'');
                    if (i < 0) throw new DbError(105, "Unclosed quotation mark after the character string '" + sql.Substring(start + 1) + "'.");
                    tokens.Add(new Token(TokenKind.String, sql.Substring(start, i - start)));
                }
                else if (c == '[' || c == '"')
                {
                    i = EndOfQuoted(sql, i, c == '[' ? ']' : '"');
                    if (i < 0) throw new DbError(105, "Unclosed quotation mark after the character string '" + sql.Substring(start + 1) + "'.");
                    tokens.Add(new Token(TokenKind.Quoted, sql.Substring(start, i - start)));
                }
                else if (c == '@')
                {
                    i++;
                    while (i < n && (IsWordChar(sql[i]) || sql[i] == '@')) i++;
                    tokens.Add(new Token(TokenKind.Param, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    if (i < n && (sql[i] == 'e' || sql[i] == 'E'))
                    {
                        i++;
                        if (i < n && (sql[i] == '+' || sql[i] == '-')) i++;
                        while (i < n && char.IsDigit(sql[i])) i++;
                    }
                    tokens.Add(new Token(TokenKind.Number, sql.Substring(start, i - start)));
                }
                else if (IsWordChar(c))
                {
                    while (i < n && IsWordChar(sql[i])) i++;
                    tokens.Add(new Token(TokenKind.Word, sql.Substring(start, i - start)));
                }
                else
                {
                    i++;
                    tokens.Add(new Token(TokenKind.Punct, c.ToString()));
                }
            }
            return tokens;
        }

        private static bool IsWordChar(char c) { return char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$'; }

        /// <summary>Index after the closing quote (a doubled quote is part of the text), or -1.</summary>
        private static int EndOfQuoted(string sql, int open, char close)
        {
            int i = open + 1;
            while (i < sql.Length)
            {
                if (sql[i] == close)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == close) { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            return -1;
        }

        private static IEnumerable<List<Token>> Split(List<Token> tokens)
        {
            var current = new List<Token>();
            foreach (var t in tokens)
            {
                // Statements are split only at semicolons, so two statements with none between
                // them reach SQLite as one text, whereas T-SQL needs no separator between
                // statements.
                if (t.IsPunct(";")) { yield return current; current = new List<Token>(); }
                else current.Add(t);
            }
            yield return current;
        }

        // ---------------------------------------------------------------- rules

        private static Statement RewriteStatement(List<Token> tokens)
        {
            var sig = tokens.Where(t => t.Kind != TokenKind.Space).ToList();
            var st = new Statement { Verb = sig[0].Kind == TokenKind.Word ? sig[0].Text.ToUpperInvariant() : "" };

            if (sig[0].Is("USE"))
            {
                if (sig.Count != 2 || !sig[1].IsName) return Fail(st, 102, "Incorrect syntax near 'USE'.");
                st.UseDatabase = sig[1].Name;
                return st;
            }
            if (sig[0].Is("ALTER") && sig.Count > 1 && sig[1].Is("INDEX"))
                return AlterIndex(st, sig);
            if (sig[0].Is("EXEC") || sig[0].Is("EXECUTE"))
            {
                var proc = sig.Skip(1).TakeWhile(t => t.IsName || t.IsPunct(".")).Where(t => t.IsName).LastOrDefault();
                if (proc != null && proc.Name.Equals("sp_updatestats", StringComparison.OrdinalIgnoreCase))
                {
                    st.Text = "ANALYZE";
                    return st;
                }
                // Any procedure but sp_updatestats fails with 2812 here, even one a catalog holds;
                // SQL Server runs any stored procedure that exists.
                return Fail(st, 2812, "Could not find stored procedure '" + (proc == null ? "" : proc.Name) + "'.");
            }
            if (sig[0].Is("UPDATE"))
                tokens = DropUpdateFrom(tokens);

            tokens = ReplaceVersionFunction(tokens);
            st.Text = string.Concat(tokens.Select(t => t.Text));
            st.Parameters = tokens.Where(t => t.Kind == TokenKind.Param)
                                  .Select(t => t.Text)
                                  .Distinct(StringComparer.OrdinalIgnoreCase)
                                  .ToList();
            return st;
        }

        private static Statement Fail(Statement st, int number, string message)
        {
            st.Error = message;
            st.ErrorNumber = number;
            return st;
        }

        /// <summary>ALTER INDEX [i] ON [dbo].[T] REBUILD ... -> REINDEX dbo.[i].</summary>
        private static Statement AlterIndex(Statement st, List<Token> sig)
        {
            // Only the REBUILD form is taken: REORGANIZE, DISABLE and the like fail with 102 here,
            // the table after ON is not checked, and REBUILD's options are dropped because REINDEX
            // takes none.
            if (sig.Count < 5 || !sig[2].IsName || !sig[3].Is("ON") || !sig.Any(t => t.Is("REBUILD")))
                return Fail(st, 102, "Only ALTER INDEX [name] ON [table] REBUILD ... is supported here.");
            st.Text = "REINDEX dbo." + Quote(sig[2].Name);
            return st;
        }

        private static string Quote(string name) { return "[" + name.Replace("]", "]]") + "]"; }

        /// <summary>T-SQL's UPDATE T SET ... FROM T WHERE ...: SQLite would join T with itself; drop the FROM.</summary>
        private static List<Token> DropUpdateFrom(List<Token> tokens)
        {
            int set = IndexOfTopLevel(tokens, "SET", 0);
            if (set < 0) return tokens;
            var target = tokens.Take(set).Where(t => t.IsName).LastOrDefault();
            int from = IndexOfTopLevel(tokens, "FROM", set + 1);
            if (target == null || from < 0) return tokens;
            int where = IndexOfTopLevel(tokens, "WHERE", from + 1);
            if (where < 0) where = tokens.Count;
            var fromPart = tokens.Skip(from + 1).Take(where - from - 1).Where(t => t.Kind != TokenKind.Space).ToList();
            bool sameTable = fromPart.Count > 0
                             && fromPart.All(t => t.IsName || t.IsPunct("."))
                             && fromPart.Last().IsName
                             && string.Equals(fromPart.Last().Name, target.Name, StringComparison.OrdinalIgnoreCase);
            if (!sameTable) return tokens;
            var result = tokens.Take(from).ToList();
            result.Add(new Token(TokenKind.Space, " "));
            result.AddRange(tokens.Skip(where));
            return result;
        }

        private static int IndexOfTopLevel(List<Token> tokens, string word, int startAt)
        {
            int depth = 0;
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].IsPunct("(")) depth++;
                else if (tokens[i].IsPunct(")")) depth--;
                else if (i >= startAt && depth == 0 && tokens[i].Is(word)) return i;
            }
            return -1;
        }

        /// <summary>dbo.zrsGetDatabaseVersion() -> a sub-query on the catalog's version table.</summary>
        private static List<Token> ReplaceVersionFunction(List<Token> tokens)
        {
            var result = new List<Token>();
            for (int i = 0; i < tokens.Count; i++)
            {
                var next = Significant(tokens, i, 5);
                if (next.Count == 5
                    && next[0].Value.IsName && next[0].Value.Name.Equals("dbo", StringComparison.OrdinalIgnoreCase)
                    && next[1].Value.IsPunct(".")
                    && next[2].Value.IsName && next[2].Value.Name.Equals("zrsGetDatabaseVersion", StringComparison.OrdinalIgnoreCase)
                    && next[3].Value.IsPunct("(") && next[4].Value.IsPunct(")"))
                {
                    result.Add(new Token(TokenKind.Word, VersionQuery));
                    i = next[4].Key;
                }
                else
                {
                    result.Add(tokens[i]);
                }
            }
            return result;
        }

        /// <summary>The next count non-space tokens from index start (which must itself be non-space), with their indexes.</summary>
        private static List<KeyValuePair<int, Token>> Significant(List<Token> tokens, int start, int count)
        {
            var list = new List<KeyValuePair<int, Token>>();
            if (tokens[start].Kind == TokenKind.Space) return list;
            for (int i = start; i < tokens.Count && list.Count < count; i++)
                if (tokens[i].Kind != TokenKind.Space)
                    list.Add(new KeyValuePair<int, Token>(i, tokens[i]));
            return list;
        }
    }
}
