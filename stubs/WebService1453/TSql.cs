// Stand-in for the app's SOAP backend WebService1453 (SQL Server + mailer), run on PostgreSQL: maps the app's T-SQL.
using System.Text.RegularExpressions;

/// <summary>
/// Rewrites the T-SQL that the app sends into PostgreSQL. String literals are masked first (so nothing inside
/// them is touched), the text is mapped, statements are split and mapped one by one, then the literals go back.
/// `emptyAs` tells, per column name, what T-SQL reads the literal '' as in that column (0 for numbers,
/// 1900-01-01 for dates); text columns are not in it.
/// </summary>
static class TSql
{
    const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
    const string E = "\u0003";                               // the masked literal ''
    const string LitRef = "\u0001\\d+\u0002|\u0003";         // any masked literal
    static readonly Regex Literal = new("(?:(?<!\\w)[Nn])?'(?:[^']|'')*'");
    static readonly Regex Masked = new("\u0001(\\d+)\u0002");

    // Plain one-for-one replacements (on the masked text).
    static readonly (Regex, string)[] Words =
    {
        (new(@"\b(?:sysdatetime|getdate)\s*\(\s*\)", I), "localtimestamp"),
        (new(@"\b(?:sysutcdatetime|getutcdate)\s*\(\s*\)", I), "(now() AT TIME ZONE 'UTC')"),
        (new(@"\bisnull\s*\(", I), "coalesce("),
        (new(@"\bdbo\s*\.\s*", I), ""),                        // SQL Server's default schema
        (new(@"\bacos\s*\(", I), "acos_clamped("),          // rounding can put acos' argument just above 1
        (new(@"\bCROSS\s+APPLY\b", I), "CROSS JOIN LATERAL"),
        (new(@"\b(NOT\s+)?LIKE\b", I), "$1ILIKE"),           // SQL Server's default collation is case-insensitive
        (new(@"\s+COLLATE\s+\w+_CS_\w+", I), "::text"),     // a case-sensitive collation: compare as text, not citext
        (new(@"\bn?varchar\s*\(\s*max\s*\)", I), "text"),
        (new(@"\bnvarchar\b", I), "varchar"),
        (new(@"\bnchar\b", I), "char"),
        (new(@"\bdatetime2?\b", I), "timestamp"),
        (new("(" + LitRef + @")\s*\+", I), "$1 ||"),        // string concatenation
        (new(@"\+\s*(" + LitRef + ")", I), "|| $1"),
    };

    public static string ToPostgres(string sql, IReadOnlyDictionary<string, string> emptyAs)
    {
        var lits = new List<string>();
        string s = Literal.Replace(sql, m =>
        {
            string v = m.Value[0] == '\'' ? m.Value : m.Value[1..];          // N'..' → '..'
            if (v == "''") return E;
            lits.Add(v);
            return $"\u0001{lits.Count - 1}\u0002";
        });

        // [Name] and "Name" → name (PostgreSQL folds unquoted names to lower case, and so does the schema)
        s = Regex.Replace(s, @"\[([^\]]+)\]|""([^""]+)""", m => Ident(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value));
        foreach (var (rx, to) in Words) s = rx.Replace(s, to);
        s = Convert(s);
        // '' where T-SQL wants a number or date: `col = ''`, `SET col = ''`, `THEN col ELSE ''`
        s = Regex.Replace(s, @"\b(\w+)(\s*(?:<>|!=|<=|>=|=|<|>)\s*)" + E,
            m => emptyAs.TryGetValue(m.Groups[1].Value.ToLowerInvariant(), out var v) ? m.Groups[1].Value + m.Groups[2].Value + v : m.Value);
        s = Regex.Replace(s, @"(\bTHEN\s+(?:\w+\.)?(\w+)\s+ELSE\s+)" + E,
            m => emptyAs.TryGetValue(m.Groups[2].Value.ToLowerInvariant(), out var v) ? m.Groups[1].Value + v : m.Value, I);

        s = string.Join(";\n", Statements(s).Select(t => Statement(t, emptyAs)).Where(t => t.Length > 0));
        s = s.Replace(E, "''");
        return Masked.Replace(s, m => lits[int.Parse(m.Groups[1].Value)]);
    }

    static string Ident(string name) =>
        Regex.IsMatch(name, @"^\w+$") ? name.ToLowerInvariant() : "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\"";

    /// Splits at top-level ';' and before a top-level INSERT/UPDATE/DELETE that follows another statement.
    static IEnumerable<string> Statements(string s)
    {
        var dml = new Regex(@"\G(?:INSERT|UPDATE|DELETE)\b", I);
        int depth = 0, start = 0;
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (depth == 0 && c == ';') { yield return s[start..i]; start = i + 1; }
            else if (depth == 0 && (i == 0 || !char.IsLetterOrDigit(s[i - 1]) && s[i - 1] != '_')
                     && dml.IsMatch(s, i) && s[start..i].Trim().Length > 0) { yield return s[start..i]; start = i; }
        }
        yield return s[start..];
    }

    static string Statement(string s, IReadOnlyDictionary<string, string> emptyAs)
    {
        s = s.Trim();
        if (s.Length == 0) return s;
        s = Regex.Replace(s, @"^DELETE\s+(?!FROM\b)", "DELETE FROM ", I);          // DELETE t WHERE ...
        string? returning = null;                                                   // OUTPUT inserted.X → RETURNING X
        s = Regex.Replace(s, @"\s+OUTPUT\s+((?:inserted|deleted)\.\w+(?:\s*,\s*(?:inserted|deleted)\.\w+)*)", m =>
        {
            returning = Regex.Replace(m.Groups[1].Value, @"(?:inserted|deleted)\.", "", I);
            return " ";
        }, I);
        s = InsertValues(s, emptyAs);
        s = Top(s);
        return returning == null ? s : s + " RETURNING " + returning;
    }

    /// INSERT INTO t (a, b) VALUES ('', ...): '' in a number/date column becomes what T-SQL reads it as.
    static string InsertValues(string s, IReadOnlyDictionary<string, string> emptyAs)
    {
        var m = Regex.Match(s, @"^INSERT\s+INTO\s+[\w.""]+\s*\(([^()]*)\)\s*VALUES\s*\(", I);
        if (!m.Success) return s;
        int open = m.Index + m.Length - 1, close = Close(s, open);
        var cols = m.Groups[1].Value.Split(',').Select(c => c.Trim().Trim('"').ToLowerInvariant()).ToArray();
        var vals = SplitTop(s[(open + 1)..close]);
        for (int i = 0; i < vals.Count && i < cols.Length; i++)
            if (vals[i].Trim() == E && emptyAs.TryGetValue(cols[i], out var v)) vals[i] = " " + v;
        return s[..(open + 1)] + string.Join(",", vals) + s[close..];
    }

    /// SELECT [DISTINCT] TOP n ... → SELECT [DISTINCT] ... LIMIT n, at the end of that SELECT (its closing
    /// parenthesis or the statement's end); the last one first, so inner subqueries are done before outer ones.
    static string Top(string s)
    {
        var rx = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(?:\(\s*(\d+)\s*\)|(\d+))\s*", I);
        for (var ms = rx.Matches(s); ms.Count > 0; ms = rx.Matches(s))
        {
            var m = ms[^1];
            int end = m.Index + m.Length, depth = 0;
            for (; end < s.Length && !(s[end] == ')' && depth == 0); end++)
                depth += s[end] == '(' ? 1 : s[end] == ')' ? -1 : 0;
            string n = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
            s = s[..m.Index] + "SELECT" + m.Groups[1].Value + " " + s[(m.Index + m.Length)..end].TrimEnd() + " LIMIT " + n + s[end..];
        }
        return s;
    }

    /// CONVERT(type, expr[, style]) → CAST(expr AS type)
    static string Convert(string s)
    {
        for (var m = Regex.Match(s, @"\bCONVERT\s*\(", I); m.Success; m = Regex.Match(s, @"\bCONVERT\s*\(", I))
        {
            int open = m.Index + m.Length - 1, close = Close(s, open);
            var args = SplitTop(s[(open + 1)..Math.Min(close, s.Length)]);
            if (args.Count < 2 || close >= s.Length) break;
            s = s[..m.Index] + "CAST(" + args[1].Trim() + " AS " + args[0].Trim() + ")" + s[(close + 1)..];
        }
        return s;
    }

    static int Close(string s, int open)
    {
        int depth = 0, i = open;
        for (; i < s.Length; i++)
            if (s[i] == '(') depth++;
            else if (s[i] == ')' && --depth == 0) return i;
        return i;
    }

    static List<string> SplitTop(string s)
    {
        var parts = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i < s.Length; i++)
            if (s[i] == '(') depth++;
            else if (s[i] == ')') depth--;
            else if (s[i] == ',' && depth == 0) { parts.Add(s[start..i]); start = i + 1; }
        parts.Add(s[start..]);
        return parts;
    }
}
