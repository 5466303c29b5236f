// SQL Server stand-in: rewrites the T-SQL that the component sends into SQLite's dialect.
// The product runs on Microsoft SQL Server; these machines have SQLite instead.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// Translates the few T-SQL forms that SQLite does not understand: string concatenation with
    /// <c>+</c> and <c>CONVERT(BIT, n)</c>. Bracketed names (<c>e.[Uuid]</c>) run on SQLite as they are.
    /// </summary>
    internal static class TSqlTranslator
    {
        private static readonly Regex ConvertToBit = new Regex(@"\bCONVERT\s*\(\s*BIT\s*,", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private static readonly Regex Keyword = new Regex(@"\b(SELECT|FROM|DISTINCT)\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// Translates the command text. <paramref name="bitColumns"/> gets the positions of the
        /// result columns that SQL Server would type as BIT (a select-list expression made with
        /// CONVERT(BIT, ..)); SQLite returns them as integers.
        /// </summary>
        public static string Translate(string sql, out ISet<int> bitColumns)
        {
            bitColumns = new HashSet<int>();
            if (string.IsNullOrEmpty(sql) || (sql.IndexOf('+') < 0 && sql.IndexOf("CONVERT", StringComparison.OrdinalIgnoreCase) < 0))
            {
                return sql;
            }

            bool[] inLiteral = MarkLiterals(sql);
            FindBitColumns(sql, inLiteral, bitColumns);
            string translated = TranslateConvertToBit(sql, inLiteral);
            return TranslateStringConcatenation(translated);
        }

        /// <summary>
        /// Marks the characters that belong to a string literal ('..', with '' as the escaped quote).
        /// </summary>
        private static bool[] MarkLiterals(string sql)
        {
            bool[] inLiteral = new bool[sql.Length];
            bool open = false;
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] == '\'')
                {
                    if (open && i + 1 < sql.Length && sql[i + 1] == '\'')
                    {
                        inLiteral[i] = true;
                        inLiteral[i + 1] = true;
                        i++;
                        continue;
                    }

                    inLiteral[i] = true;
                    open = !open;
                    continue;
                }

                inLiteral[i] = open;
            }

            return inLiteral;
        }

        /// <summary>
        /// CONVERT(BIT, x) becomes ((x) &lt;&gt; 0): 1 for a non-zero value, 0 for zero, NULL for NULL, as on SQL Server.
        /// </summary>
        private static string TranslateConvertToBit(string sql, bool[] inLiteral)
        {
            StringBuilder result = new StringBuilder(sql.Length);
            int position = 0;
            foreach (Match match in ConvertToBit.Matches(sql))
            {
                if (match.Index < position || inLiteral[match.Index])
                {
                    continue;
                }

                int close = FindClosingParenthesis(sql, inLiteral, match.Index + match.Length);
                if (close < 0)
                {
                    continue;
                }

                string operand = sql.Substring(match.Index + match.Length, close - match.Index - match.Length).Trim();
                result.Append(sql, position, match.Index - position);
                result.Append("((").Append(operand).Append(") <> 0)");
                position = close + 1;
            }

            result.Append(sql, position, sql.Length - position);
            return result.ToString();
        }

        /// <summary>
        /// A + with a string literal on either side concatenates strings on SQL Server; SQLite's operator is ||.
        /// </summary>
        private static string TranslateStringConcatenation(string sql)
        {
            if (sql.IndexOf('+') < 0)
            {
                return sql;
            }

            bool[] inLiteral = MarkLiterals(sql);
            StringBuilder result = new StringBuilder(sql.Length + 8);
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] != '+' || inLiteral[i])
                {
                    result.Append(sql[i]);
                    continue;
                }

                int previous = i - 1;
                while (previous >= 0 && char.IsWhiteSpace(sql[previous]))
                {
                    previous--;
                }

                int next = i + 1;
                while (next < sql.Length && char.IsWhiteSpace(sql[next]))
                {
                    next++;
                }

                bool literalBefore = previous >= 0 && sql[previous] == '\'';
                bool literalAfter = next < sql.Length && sql[next] == '\'';
                // Only a + with a literal right beside it becomes ||. A + between two string
                // columns or parameters stays +, which SQLite evaluates as numeric addition,
                // whereas SQL Server concatenates the strings.
                result.Append(literalBefore || literalAfter ? "||" : "+");
            }

            return result.ToString();
        }

        /// <summary>
        /// Finds the columns of the outermost select list that contain CONVERT(BIT, ..).
        /// </summary>
        private static void FindBitColumns(string sql, bool[] inLiteral, ISet<int> bitColumns)
        {
            int depth = 0;
            int selectListStart = -1;
            int selectListEnd = -1;
            foreach (Match match in Keyword.Matches(sql))
            {
                if (inLiteral[match.Index] || DepthAt(sql, inLiteral, match.Index) != 0)
                {
                    continue;
                }

                string keyword = match.Value.ToUpperInvariant();
                if (selectListStart < 0 && keyword == "SELECT")
                {
                    selectListStart = match.Index + match.Length;
                }
                else if (selectListStart >= 0 && keyword == "DISTINCT" && sql.Substring(selectListStart, match.Index - selectListStart).Trim().Length == 0)
                {
                    selectListStart = match.Index + match.Length;
                }
                else if (selectListStart >= 0 && keyword == "FROM")
                {
                    selectListEnd = match.Index;
                    break;
                }
            }

            if (selectListStart < 0)
            {
                return;
            }

            if (selectListEnd < 0)
            {
                selectListEnd = sql.Length;
            }

            int column = 0;
            int columnStart = selectListStart;
            for (int i = selectListStart; i <= selectListEnd; i++)
            {
                if (i < selectListEnd && inLiteral[i])
                {
                    continue;
                }

                if (i < selectListEnd && sql[i] == '(')
                {
                    depth++;
                }
                else if (i < selectListEnd && sql[i] == ')')
                {
                    depth--;
                }
                else if (i == selectListEnd || (sql[i] == ',' && depth == 0))
                {
                    string expression = sql.Substring(columnStart, i - columnStart);
                    if (ConvertToBit.IsMatch(expression))
                    {
                        bitColumns.Add(column);
                    }

                    column++;
                    columnStart = i + 1;
                }
            }
        }

        private static int DepthAt(string sql, bool[] inLiteral, int index)
        {
            int depth = 0;
            for (int i = 0; i < index; i++)
            {
                if (inLiteral[i])
                {
                    continue;
                }

                if (sql[i] == '(')
                {
                    depth++;
                }
                else if (sql[i] == ')')
                {
                    depth--;
                }
            }

            return depth;
        }

        private static int FindClosingParenthesis(string sql, bool[] inLiteral, int start)
        {
            int depth = 0;
            for (int i = start; i < sql.Length; i++)
            {
                if (inLiteral[i])
                {
                    continue;
                }

                if (sql[i] == '(')
                {
                    depth++;
                }
                else if (sql[i] == ')')
                {
                    if (depth == 0)
                    {
                        return i;
                    }

                    depth--;
                }
            }

            return -1;
        }
    }
}
