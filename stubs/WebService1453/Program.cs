// Stand-in for the app's SOAP backend WebService1453 (SQL Server + mailer), run on PostgreSQL: the SOAP server.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Npgsql;

/// <summary>
/// Answers the SOAP 1.1 calls of the app's proxy (namespace http://tempuri.org/) on http://localhost:PORT/.
/// The ExecScalar_* calls run the app's T-SQL (mapped by <see cref="TSql"/>) on PostgreSQL, with the values of
/// its @p0, @p1, ... as parameters (Parametreler); the account calls
/// run their own parameterised SQL and write their mails as files into the outbox folder.
/// Env: RENDAREN_WS_PORT (8053), RENDAREN_DB (Npgsql connection string), RENDAREN_OUTBOX (repo/var/outbox).
/// </summary>
static class Program
{
    const string Ns = "http://tempuri.org/";
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
    const string Ok = "Başarılı", Mailed = "E-posta gönderilmiştir", NoAccount = "Hesap Yok", Active = "Aktif Hesap";
    static NpgsqlDataSource db = null!;
    static string outbox = "";
    static IReadOnlyDictionary<string, string>? emptyAs;
    static int mailNo;

    static async Task Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string port = Env("RENDAREN_WS_PORT", "8053");
        db = NpgsqlDataSource.Create(Env("RENDAREN_DB", "Host=localhost;Port=5432;Database=rendaren;Username=rendaren;Password=rendaren"));
        outbox = Env("RENDAREN_OUTBOX", Path.Combine(RepoRoot(), "var", "outbox"));
        Directory.CreateDirectory(outbox);

        var http = new HttpListener();
        http.Prefixes.Add($"http://localhost:{port}/");
        http.Prefixes.Add($"http://127.0.0.1:{port}/");
        http.Start();
        Log($"WebService1453 stand-in on http://localhost:{port}/, outbox {outbox}");
        while (true)
        {
            var ctx = await http.GetContextAsync();
            _ = Task.Run(() => Handle(ctx));
        }
    }

    static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : fallback;

    static string RepoRoot()
    {
        for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "stubs")) && Directory.Exists(Path.Combine(d.FullName, "RendaRen"))) return d.FullName;
        return Directory.GetCurrentDirectory();
    }

    static void Log(string s) => Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {s}");

    // ---- SOAP ----------------------------------------------------------------------------------------------

    static void Handle(HttpListenerContext ctx)
    {
        int status = 200;
        string xml;
        try
        {
            if (ctx.Request.HttpMethod != "POST") { Reply(ctx, 200, "text/plain; charset=utf-8", "WebService1453 stand-in: POST SOAP 1.1 here\n"); return; }
            var call = XDocument.Load(ctx.Request.InputStream).Root?.Element(Soap + "Body")?.Elements().FirstOrDefault()
                       ?? throw new SoapFault("soap:Client", "No SOAP body");
            string? Arg(string name)
            {
                var e = call.Elements().FirstOrDefault(x => string.Equals(x.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
                return e == null || (string?)e.Attribute(Xsi + "nil") == "true" ? null : e.Value;
            }
            // the values of @p0, @p1, ... (a string[] argument: <Parametreler><string>..</string></Parametreler>)
            string?[] Ps() => call.Elements().FirstOrDefault(x => x.Name.LocalName == "Parametreler")?.Elements()
                .Select(e => (string?)e.Attribute(Xsi + "nil") == "true" ? null : e.Value).ToArray() ?? [];
            string m = call.Name.LocalName;
            object? result = m switch
            {
                "ExecScalar_CmdKontrollu" => Kontrollu(Arg("Cmd"), Ps()),
                "ExecScalar_Cmdint" => Cmdint(Arg("Cmd"), Ps()),
                "ExecScalar_Cmdstring" => Cmdstring(Arg("Cmd"), Ps()),
                "ExecScalar_CmdstringDizisi" => Dizisi(Arg("Cmd"), Ps()),
                "cmd_KayitOl" => KayitOl(Arg("AdiSoyadi"), Arg("EPosta"), Arg("Tel"), Arg("Pass")),
                "cmd_HesapAktivasyon" => HesapAktivasyon(Arg("EPosta"), Arg("AktivasyonKodu")),
                "OnayKoduMailiGonder" => OnayKoduMailiGonder(Arg("EPosta")),
                "SifreUnuttumMailiGonder" => SifreUnuttumMailiGonder(Arg("EPosta")),
                _ => throw new SoapFault("soap:Client", $"Unknown method {m}"),
            };
            string inner = result switch
            {
                null => "",
                string[] a => string.Concat(a.Select(s => $"<string>{X(s)}</string>")),
                int i => i.ToString(CultureInfo.InvariantCulture),
                _ => X((string)result),
            };
            xml = $"<{m}Response xmlns=\"{Ns}\">{(result == null ? "" : $"<{m}Result>{inner}</{m}Result>")}</{m}Response>";
            Log($"{m} → {(result is string[] r ? $"string[{r.Length}]" : result ?? "null")}");
        }
        catch (Exception e)
        {
            status = 500;
            var f = e as SoapFault ?? new SoapFault("soap:Server", e.Message);
            xml = $"<soap:Fault><faultcode>{f.Code}</faultcode><faultstring>{X(f.Message)}</faultstring><detail /></soap:Fault>";
            Log($"fault {f.Code}: {f.Message}");
        }
        Reply(ctx, status, "text/xml; charset=utf-8",
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
            "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
            $"<soap:Body>{xml}</soap:Body></soap:Envelope>");
    }

    sealed class SoapFault(string code, string message) : Exception(message) { public string Code { get; } = code; }

    static void Reply(HttpListenerContext ctx, int status, string type, string body)
    {
        try
        {
            var bytes = new UTF8Encoding(false).GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes);
            ctx.Response.Close();
        }
        catch (Exception e) { Log("reply failed: " + e.Message); }
    }

    /// XML-escapes text; drops characters XML 1.0 cannot carry and keeps \r as an entity.
    static string X(string s)
    {
        var b = new StringBuilder(s.Length);
        foreach (char c in s)
            b.Append(c switch
            {
                '&' => "&amp;", '<' => "&lt;", '>' => "&gt;", '\r' => "&#xD;",
                _ when c < ' ' && c != '\t' && c != '\n' || c == '\uFFFE' || c == '\uFFFF' => "",
                _ => c.ToString(),
            });
        return b.ToString();
    }

    // ---- the app's SQL -------------------------------------------------------------------------------------

    static string Pg(string? sql)
    {
        if (sql == null) throw new ArgumentNullException(nameof(sql), "No command");
        emptyAs ??= LoadEmptyAs();
        return TSql.ToPostgres(sql, emptyAs);
    }

    /// What T-SQL reads '' as, per column name: 0 in number columns, 1900-01-01 in date columns.
    static Dictionary<string, string> LoadEmptyAs()
    {
        var map = new Dictionary<string, string>();
        using var c = db.CreateCommand("SELECT column_name, data_type FROM information_schema.columns WHERE table_schema = 'public'");
        using var r = c.ExecuteReader();
        while (r.Read())
        {
            string type = r.GetString(1);
            string? v = type is "integer" or "bigint" or "smallint" or "numeric" or "real" or "double precision" ? "0"
                      : type.StartsWith("timestamp") || type == "date" ? "'1900-01-01'" : null;
            if (v != null) map.TryAdd(r.GetString(0), v);
        }
        return map;
    }

    /// Rows of the first result set that has columns (the SELECT, or the INSERT's RETURNING); null if none.
    /// ps are the values of @p0, @p1, ...: typed as unknown, so PostgreSQL gives each the type its place wants.
    static List<object[]>? Rows(string? sql, string?[]? ps = null)
    {
        string pg = Pg(sql);
        try
        {
            using var c = db.CreateCommand(pg);
            for (int i = 0; i < (ps?.Length ?? 0); i++)
                c.Parameters.Add(new NpgsqlParameter("p" + i, NpgsqlTypes.NpgsqlDbType.Unknown) { Value = (object?)ps![i] ?? DBNull.Value });
            using var r = c.ExecuteReader();
            List<object[]>? rows = null;
            do
            {
                if (rows != null || r.FieldCount == 0) continue;
                rows = new List<object[]>();
                while (r.Read()) { var v = new object[r.FieldCount]; r.GetValues(v); rows.Add(v); }
            } while (r.NextResult());
            return rows;
        }
        catch (Exception e) { Log($"SQL error: {e.Message}\n  T-SQL: {sql}\n  PgSQL: {pg}"); throw; }
    }

    static string Kontrollu(string? sql, string?[] ps)
    {
        try { Rows(sql, ps); return Ok; }
        catch (Exception e) { return e.Message; }
    }

    static int Cmdint(string? sql, string?[] ps)
    {
        try { return Rows(sql, ps)?.FirstOrDefault()?[0] is { } v and not DBNull ? System.Convert.ToInt32(v, CultureInfo.InvariantCulture) : 0; }
        catch { return 0; }
    }

    static string? Cmdstring(string? sql, string?[] ps)
    {
        try { return Rows(sql, ps)?.FirstOrDefault()?[0] is { } v and not DBNull ? Cell(v) : null; }
        catch { return null; }
    }

    /// [row count, every cell row by row]; on an error an empty array, so that the callers' `ss[0]` fails
    /// inside their try and they take their error branch (a real empty result is ["0"]).
    static string[] Dizisi(string? sql, string?[] ps)
    {
        try
        {
            var rows = Rows(sql, ps) ?? new List<object[]>();
            return rows.SelectMany(r => r.Select(Cell)).Prepend(rows.Count.ToString(CultureInfo.InvariantCulture)).ToArray();
        }
        catch { return Array.Empty<string>(); }
    }

    static string Cell(object v) => v switch
    {
        DBNull => "",
        DateTime d => d.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),   // as tr-TR writes it
        DateTimeOffset d => d.LocalDateTime.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString() ?? "",
    };

    // ---- accounts and mails (own SQL, values as parameters) --------------------------------------------------

    static NpgsqlCommand Sql(string sql, params (string Name, object Value)[] ps)
    {
        var c = db.CreateCommand(sql);
        foreach (var (n, v) in ps) c.Parameters.Add(new NpgsqlParameter(n, v));
        return c;
    }

    /// The account with this e-mail (compared case-insensitively, as SQL Server's collation does), or null.
    static (string Durumu, string Kod, string Pass, string Ad, string EPosta)? Account(string? eposta)
    {
        using var c = Sql("SELECT coalesce(Durumu, ''), coalesce(AktivasyonKodu, ''), coalesce(Pass, ''), coalesce(AdiSoyadi, ''), EPosta " +
                          "FROM tUsers WHERE lower(EPosta) = lower(@e) ORDER BY KayitId LIMIT 1", ("e", (eposta ?? "").Trim()));
        using var r = c.ExecuteReader();
        return r.Read() ? (r.GetString(0), r.GetString(1), r.GetString(2), r.GetString(3), r.GetString(4)) : null;
    }

    static string NewCode() => RandomNumberGenerator.GetInt32(100000, 1000000).ToString(CultureInfo.InvariantCulture);

    static string KayitOl(string? ad, string? eposta, string? tel, string? pass)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(eposta) || !eposta.Contains('@')) return "E-posta geçersiz";
            if (Account(eposta) != null) return "E-posta mevcut";
            string kod = NewCode();
            using (var c = Sql("INSERT INTO tUsers (AdiSoyadi, EPosta, Tel, Pass, Durumu, AktivasyonKodu, KayitTarihi) " +
                               "VALUES (@a, @e, @t, @p, 'Pasif', @k, localtimestamp)",
                               ("a", ad ?? ""), ("e", eposta.Trim()), ("t", tel ?? ""), ("p", pass ?? ""), ("k", kod)))
                c.ExecuteNonQuery();
            Mail(eposta.Trim(), "RendaRen: Ihr Aktivierungscode",
                $"Hallo {ad},\n\nvielen Dank für Ihre Registrierung bei RendaRen.\nIhr Aktivierungscode lautet: {kod}\n\nIhr RendaRen-Team");
            return Ok;
        }
        catch (Exception e) { Log("cmd_KayitOl: " + e.Message); return e.Message; }
    }

    static string HesapAktivasyon(string? eposta, string? kod)
    {
        try
        {
            if (Account(eposta) is not { } a) return NoAccount;
            if (a.Durumu.Equals("Aktif", StringComparison.OrdinalIgnoreCase)) return Active;
            if (a.Kod.Length == 0 || a.Kod != (kod ?? "").Trim()) return "Aktivasyon Kodu Yanlış";
            using var c = Sql("UPDATE tUsers SET Durumu = 'Aktif' WHERE EPosta = @e::citext", ("e", a.EPosta));
            c.ExecuteNonQuery();
            return Ok;
        }
        catch (Exception e) { Log("cmd_HesapAktivasyon: " + e.Message); return e.Message; }
    }

    /// Mails the account's activation code again (the same one; a new one only if it has none).
    static string OnayKoduMailiGonder(string? eposta)
    {
        try
        {
            if (Account(eposta) is not { } a) return NoAccount;
            if (a.Durumu.Equals("Aktif", StringComparison.OrdinalIgnoreCase)) return Active;
            string kod = a.Kod;
            if (kod.Length == 0)
            {
                kod = NewCode();
                using var c = Sql("UPDATE tUsers SET AktivasyonKodu = @k WHERE EPosta = @e::citext", ("k", kod), ("e", a.EPosta));
                c.ExecuteNonQuery();
            }
            Mail(a.EPosta, "RendaRen: Ihr Aktivierungscode",
                $"Hallo {a.Ad},\n\nIhr Aktivierungscode lautet: {kod}\n\nIhr RendaRen-Team");
            return Mailed;
        }
        catch (Exception e) { Log("OnayKoduMailiGonder: " + e.Message); return e.Message; }
    }

    static string SifreUnuttumMailiGonder(string? eposta)
    {
        try
        {
            if (Account(eposta) is not { } a) return NoAccount;
            Mail(a.EPosta, "RendaRen: Ihr Passwort",
                $"Hallo {a.Ad},\n\nSie haben Ihr Passwort angefordert.\nIhr Passwort lautet: {a.Pass}\n\nIhr RendaRen-Team");
            return Mailed;
        }
        catch (Exception e) { Log("SifreUnuttumMailiGonder: " + e.Message); return e.Message; }
    }

    /// One file per mail: "To: ...\nSubject: ...\n\nbody". Written under a temporary name, then renamed.
    static void Mail(string to, string subject, string body)
    {
        string safe = string.Concat(to.Select(ch => char.IsLetterOrDigit(ch) || ch is '@' or '.' or '-' or '_' ? ch : '_'));
        string name = $"{DateTime.Now:yyyyMMdd-HHmmss-fff}-{Interlocked.Increment(ref mailNo):D4}-{safe}.txt";
        string path = Path.Combine(outbox, name);
        File.WriteAllText(path + ".tmp", $"To: {to}\nSubject: {subject}\n\n{body}\n", new UTF8Encoding(false));
        File.Move(path + ".tmp", path);
        Log($"mail to {to}: {subject} → {name}");
    }
}
