// Stand-in for SQL Server, which can't be had here: the T-SQL forms that DataAccess uses,
// rewritten to SQLite's, so that Mono.Data.Sqlite can run the given SQL. Only those forms.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class SqlServerOnSqlite
    {
        public const string ProviderName = "Mono.Data.Sqlite";

        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        public static string Rewrite(string sql)
        {
            // String literals are set aside, so that only the SQL around them is rewritten.
            List<string> literals = new List<string>();
            string code = Regex.Replace(sql, "'(?:[^']|'')*'", m =>
            {
                literals.Add(m.Value);
                return "\u0001" + (literals.Count - 1) + "\u0001";
            });

            code = Regex.Replace(code, @"\s*WITH\s*\(\s*NOLOCK\s*\)", " ", Options);
            // SQL Server types ISNULL's answer by its first argument and SUM's over a decimal as a decimal;
            // SQLite types each value by itself, so a 0 or a whole-number sum would make a column whole numbers.
            code = Regex.Replace(code, @"\bISNULL\s*\(([^(),]*),\s*0\s*\)", "IFNULL($1, 0.0)", Options);
            code = Regex.Replace(code, @"\bISNULL\s*\(", "IFNULL(", Options);
            code = Regex.Replace(code, @"\bSUM\s*\(", "TOTAL(", Options);
            // Text compares regardless of case, as under SQL Server's default collation.
            code = Regex.Replace(code, "(=|<>)\\s*(\u0001\\d+\u0001|@p\\d+\\b)", "$1 $2 COLLATE NOCASE");
            code = Regex.Replace(code, @"\bgetdate\(\)\s*-\s*(\d+)", "datetime('now','localtime','-$1 days')", Options);
            code = Regex.Replace(code, @"\bgetdate\(\)", "datetime('now','localtime')", Options);

            Match top = Regex.Match(code, @"^\s*SELECT\s+TOP\s+(\d+)\s+", Options);
            if (top.Success)
            {
                code = "SELECT " + code.Substring(top.Length).TrimEnd() + " LIMIT " + top.Groups[1].Value;
            }

            Match into = Regex.Match(code, @"^\s*SELECT\s+(.*?)\s+INTO\s+#(\w+)\s+FROM\s+", Options);
            if (into.Success)
            {
                string table = into.Groups[2].Value;
                string rest = code.Substring(into.Length);
                int next = NextTopLevelSelect(rest);
                code = "CREATE TEMP TABLE " + table + " AS SELECT " + into.Groups[1].Value + " FROM "
                    + rest.Substring(0, next) + "; " + rest.Substring(next);
                code = Regex.Replace(code, "#" + table + @"\b", table, Options);
            }

            Match update = Regex.Match(code, @"^(\s*UPDATE\s+.*?)\bFROM\s+\w+\s+INNER\s+JOIN\s+(\w+)\s+ON\s+(.*?)\s+WHERE\s+(.*)$", Options);
            if (update.Success)
            {
                code = update.Groups[1].Value + "FROM " + update.Groups[2].Value
                    + " WHERE (" + update.Groups[3].Value + ") AND (" + update.Groups[4].Value + ")";
            }

            return Regex.Replace(code, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>
        /// Where the next SELECT outside parentheses starts, or the end of the text where none does.
        /// </summary>
        private static int NextTopLevelSelect(string code)
        {
            int depth = 0;
            foreach (Match m in Regex.Matches(code, @"\(|\)|\bSELECT\b", Options))
            {
                if (m.Value == "(") depth++;
                else if (m.Value == ")") depth--;
                else if (depth == 0) return m.Index;
            }
            return code.Length;
        }
    }
}
