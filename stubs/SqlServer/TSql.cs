// Part of the SQL Server stand-in: rewrites the T-SQL forms that this library and Entity
// Framework send and SQLite lacks. Text inside string literals is never touched.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class TSql
    {
        private static readonly Regex Tokens = new Regex(
            @"N?'(?:[^']|'')*'|\[[^\]]*\]|""[^""]*""|--[^\n]*|/\*.*?\*/|\s+|[A-Za-z_@#][\w@#$]*|\d+(?:\.\d+)?|.",
            RegexOptions.Singleline | RegexOptions.Compiled);

        private static readonly Regex Stuff = new Regex(
            @"stuff\(\(\s*select\s+'(.)([^']*)'\s*\+\s*(.+?)\s+from\s+(.+?)\s+for\s+xml\s+path\(''\)\)\s*,\s*1\s*,\s*1\s*,\s*''\)",
            RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private static readonly Regex Identity = new Regex(
            @"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)\s+not\s+null\s+primary\s+key",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private static readonly Regex TextType = new Regex(
            @"\b(n?varchar|n?char|n?text)\b(\s*\(\s*\d+\s*\))?", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static string Rewrite(string sql)
        {
            // The grid options' column list: STUFF((SELECT ',x' + col FROM .. FOR XML PATH('')),1,1,'')
            sql = Stuff.Replace(sql, "(SELECT group_concat(c, '$1') FROM (SELECT '$2' || $3 AS c FROM $4))");
            var t = Tokens.Matches(sql).Cast<Match>().Select(m => m.Value).ToList();
            var output = new StringBuilder();
            var statement = new List<string>();
            var limits = new Dictionary<int, string>();
            var selectLists = new Dictionary<int, string>();   // depth -> alias of the current item, "" when none
            int depth = 0;
            string kind = null, returning = null;
            bool values = false;

            Action endStatement = () =>
            {
                string text = string.Concat(statement);
                // Text columns compare without regard to case, as under SQL Server's usual
                // collations, but SQLite's NOCASE folds only ASCII letters, so É and é still
                // differ. A length such as nvarchar(50) is kept in the type, but SQLite does not
                // enforce it, so it stores longer values that SQL Server would refuse.
                if (kind == "CREATE" && Regex.IsMatch(text, @"^(\s|--[^\n]*|/\*.*?\*/)*create\s+table", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                    text = TextType.Replace(Identity.Replace(text, "INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"), "$0 COLLATE NOCASE");
                output.Append(text);
                if (limits.ContainsKey(0)) { output.Append(" LIMIT " + limits[0]); limits.Remove(0); }
                if (returning != null) output.Append(" RETURNING " + returning);
                statement.Clear();
                selectLists.Clear();
                kind = returning = null;
                values = false;
            };

            for (int i = 0; i < t.Count; i++)
            {
                string token = t[i], word = token.ToUpperInvariant();
                Func<int, string> next = n => NextWord(t, i, n);

                // These swaps differ from SQL Server in places. LENGTH counts the trailing spaces
                // that LEN drops. changes() counts only the rows changed by the last INSERT,
                // UPDATE or DELETE, while @@ROWCOUNT also counts a SELECT's rows. CAST turns text
                // it cannot convert into a value such as 0, where TRY_CAST gives NULL. With SET
                // IDENTITY_INSERT dropped, SQLite accepts explicit ids at any time, not only while
                // it is ON.
                if (token.StartsWith("N'")) token = token.Substring(1);
                else if ((word == "DBO" || word == "[DBO]") && next(1) == ".") { i = Skip(t, i, 1); continue; }
                else if (word == "(" && next(1) == "MAX" && next(2) == ")") { i = Skip(t, i, 2); continue; }
                else if (word == "@@ROWCOUNT") token = "changes()";
                else if (word == "SCOPE_IDENTITY") token = "last_insert_rowid";
                else if (word == "LEN" && next(1) == "(") token = "LENGTH";
                else if (word == "ISNULL" && next(1) == "(") token = "IFNULL";
                else if (word == "TRY_CAST" && next(1) == "(") token = "CAST";
                else if (word == "GO" && (i == 0 || t[i - 1].Contains("\n")) && (i + 1 == t.Count || t[i + 1].Contains("\n"))) token = word = ";";
                else if (word == "SET" && next(1) == "IDENTITY_INSERT") { i = Skip(t, i, 3); continue; }

                if (kind == null && token.Trim().Length > 0 && token != ";" && !token.StartsWith("--") && !token.StartsWith("/*"))
                    kind = word;

                string alias;
                if (selectLists.TryGetValue(depth, out alias) && (word == "," || word == "FROM" || word == ")"))
                {
                    // T-SQL's "alias = expression" select item becomes "expression AS alias".
                    if (alias != "") statement.Add(" AS " + alias + " ");
                    if (word == ",") selectLists[depth] = ItemAlias(t, ref i); else selectLists.Remove(depth);
                    if (word == ",") { statement.Add(","); continue; }
                }

                if (word == "(") depth++;
                else if (word == ")")
                {
                    selectLists.Remove(depth);
                    if (limits.ContainsKey(depth)) { statement.Add(" LIMIT " + limits[depth]); limits.Remove(depth); }
                    depth--;
                }
                else if (word == "TOP")
                {
                    // TOP (n) or TOP n becomes LIMIT n at the end of its SELECT.
                    int j = i + 1;
                    while (t[j].Trim().Length == 0) j++;
                    bool parens = t[j] == "(";
                    if (parens) j++;
                    while (t[j].Trim().Length == 0) j++;
                    limits[depth] = t[j];
                    i = parens ? Array.FindIndex(t.ToArray(), j, s => s == ")") : j;
                    continue;
                }
                else if (depth == 0 && word == "VALUES") values = true;
                else if (depth == 0 && word == "OUTPUT" && next(1) == "INSERTED")
                {
                    // OUTPUT INSERTED.col becomes RETURNING col at the end of the INSERT or UPDATE.
                    int j = i;
                    while (NextWord(t, j, 1) == "INSERTED") j = Skip(t, j, 3);
                    returning = string.Join(", ", t.Skip(i).Take(j - i + 1).Where(s => s.Trim().Length > 0 && s != "," && s != "." && s.ToUpperInvariant() != "OUTPUT" && s.ToUpperInvariant() != "INSERTED"));
                    i = j;
                    continue;
                }
                else if (depth == 0 && word == "SELECT" && (kind == "UPDATE" || kind == "DELETE" || (kind == "INSERT" && values)))
                {
                    // Entity Framework follows an INSERT or UPDATE with a SELECT, no semicolon between.
                    endStatement();
                    output.Append(";\n");
                    kind = "SELECT";
                }
                else if (depth == 0 && word == ";")
                {
                    endStatement();
                    output.Append(";");
                    continue;
                }

                statement.Add(token);
                if (word == "SELECT")
                {
                    selectLists[depth] = ItemAlias(t, ref i);
                }
                if (word == "INSERT" && next(1) != "INTO") statement.Add(" INTO");
                if (word == "DELETE" && next(1) != "FROM") statement.Add(" FROM");
            }
            endStatement();
            var result = output.ToString().TrimStart();
            return result.StartsWith(";") ? result.Substring(1) : result;
        }

        /// <summary>At the start of a select item: the alias of "alias = expression", skipped over, else "".</summary>
        private static string ItemAlias(List<string> t, ref int i)
        {
            string first = NextWord(t, i, 1), second = NextWord(t, i, 2);
            if (second != "=" || NextWord(t, i, 3) == "=" || !Regex.IsMatch(first, @"^(\[.*\]|[A-Z_][\w]*)$") || first == "TOP" || first == "DISTINCT") return "";
            int j = Skip(t, i, 1);
            var alias = t[j];
            i = Skip(t, j, 1);
            return alias;
        }

        /// <summary>The n-th word or symbol after token i, upper-cased, skipping white space.</summary>
        private static string NextWord(List<string> t, int i, int n)
        {
            for (int j = i + 1; j < t.Count; j++)
                if (t[j].Trim().Length > 0 && !t[j].StartsWith("--") && --n == 0) return t[j].ToUpperInvariant();
            return "";
        }

        /// <summary>The index of the n-th word or symbol after token i.</summary>
        private static int Skip(List<string> t, int i, int n)
        {
            for (int j = i + 1; j < t.Count; j++)
                if (t[j].Trim().Length > 0 && --n == 0) return j;
            return t.Count - 1;
        }
    }
}
