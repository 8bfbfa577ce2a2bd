using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

/// <summary>What a request gave back: HTTP status, the final URL (after redirects), the body.</summary>
public class PageResult
{
    public int Status;
    public Uri Url;
    public Uri Location;   // the Location header (only seen when redirects are not followed)
    public string Html;
    public override string ToString() => $"{Status} {Url}";
}

/// <summary>A browser for the running site (SITE_URL): cookies, GETs and ASP.NET post-backs.</summary>
public class Site
{
    public static readonly string Url =
        (Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8090").TrimEnd('/');
    public readonly CookieContainer Cookies = new CookieContainer();
    public readonly HttpClient Http, NoRedirect;
    public PageResult Last;

    static Site() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); }

    public Site()
    {
        HttpClient Make(bool follow) => new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = follow })
            { BaseAddress = new Uri(Url + "/"), Timeout = TimeSpan.FromSeconds(120) };
        Http = Make(true);
        NoRedirect = Make(false);
    }

    /// <summary>GET, following redirects.</summary>
    public Task<PageResult> GetAsync(string path) => SendAsync(Http, new HttpRequestMessage(HttpMethod.Get, path));

    /// <summary>GET without following a redirect (see Location).</summary>
    public Task<PageResult> GetNoRedirectAsync(string path) => SendAsync(NoRedirect, new HttpRequestMessage(HttpMethod.Get, path));

    /// <summary>Posts the page's form back, pressing the button with this name (or id: matched on "$id" too).
    /// pathOrHtml is a path to GET first, or the html of the last page. A null field value removes the field.</summary>
    public Task<PageResult> PostBackAsync(string pathOrHtml, Dictionary<string, string> fields, string buttonName)
        => PostAsync(pathOrHtml, fields, buttonName, null, null);

    /// <summary>Posts the form back as multipart/form-data (as a form with a file input does), with these files
    /// (field name or id -> file name and bytes); every other file input goes as an empty file.</summary>
    public Task<PageResult> PostMultipartAsync(string pathOrHtml, Dictionary<string, string> fields, string buttonName, Dictionary<string, (string fileName, byte[] data)> files)
        => PostAsync(pathOrHtml, fields, buttonName, null, null, files ?? new());

    /// <summary>Posts back, as this visitor, the form of the page as another visitor (one who may open it) got it.</summary>
    public async Task<PageResult> PostBackFormOfAsync(Site other, string path, Dictionary<string, string> fields, string buttonName)
    {
        Last = await other.GetAsync(path);
        return await PostBackAsync(Last.Html, fields, buttonName);
    }

    /// <summary>Posts the form back as a LinkButton does: __EVENTTARGET / __EVENTARGUMENT, no button.</summary>
    public Task<PageResult> PostBackAsync(string pathOrHtml, Dictionary<string, string> fields, string eventTarget, string eventArgument)
        => PostAsync(pathOrHtml, fields, null, eventTarget, eventArgument ?? "");

    async Task<PageResult> PostAsync(string pathOrHtml, Dictionary<string, string> fields, string button, string target, string argument,
        Dictionary<string, (string fileName, byte[] data)> files = null)
    {
        string html = pathOrHtml; Uri pageUrl = Last?.Url;
        if (!pathOrHtml.Contains('<')) { var p = await GetAsync(pathOrHtml); html = p.Html; pageUrl = p.Url; }
        var form = Regex.Match(html, @"<form\b([^>]*)>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        if (!form.Success) throw new InvalidOperationException("no <form> in page " + pageUrl);
        string body = form.Groups[2].Value;
        var data = new List<KeyValuePair<string, string>>();
        var names = new List<string>();
        var buttons = new Dictionary<string, (string type, string value)>();
        var fileInputs = new List<string>();
        foreach (Match m in Regex.Matches(body, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            var a = Attrs(m.Value);
            if (!a.TryGetValue("name", out var name) || a.ContainsKey("disabled")) continue;
            string type = a.GetValueOrDefault("type", "text").ToLowerInvariant(), value = a.GetValueOrDefault("value", "");
            names.Add(name);
            if (type is "submit" or "image" or "button" or "reset") { buttons[name] = (type, value); continue; }
            if (type == "file") fileInputs.Add(name);
            if (type == "file" || (type is "checkbox" or "radio" && !a.ContainsKey("checked"))) continue;
            data.Add(new(name, type is "checkbox" or "radio" && !a.ContainsKey("value") ? "on" : value));
        }
        foreach (Match m in Regex.Matches(body, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
        {
            var a = Attrs(m.Groups[1].Value);
            if (!a.TryGetValue("name", out var name) || a.ContainsKey("disabled")) continue;
            names.Add(name);
            var opts = Regex.Matches(m.Groups[2].Value, @"<option\b([^>]*)>([^<]*)", RegexOptions.IgnoreCase)
                .Select(o => (a: Attrs(o.Groups[1].Value), text: WebUtility.HtmlDecode(o.Groups[2].Value).Trim())).ToList();
            var chosen = opts.Where(o => o.a.ContainsKey("selected")).ToList();
            if (chosen.Count == 0 && opts.Count > 0 && !a.ContainsKey("multiple")) chosen.Add(opts[0]);
            foreach (var o in chosen) data.Add(new(name, o.a.GetValueOrDefault("value", o.text)));
        }
        foreach (Match m in Regex.Matches(body, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
        {
            var a = Attrs(m.Groups[1].Value);
            if (a.TryGetValue("name", out var name)) { names.Add(name); data.Add(new(name, WebUtility.HtmlDecode(m.Groups[2].Value))); }
        }
        names.AddRange(Regex.Matches(html, @"__doPostBack\(\s*(?:'|&#39;|\\')([^'&\\]+)").Select(m => m.Groups[1].Value));
        // a given name may be the control's id: match it to the full name ending in "$id"
        string Resolve(string n) => names.Contains(n) ? n : names.FirstOrDefault(x => x.EndsWith("$" + n)) ?? n;
        void Set(string n, string v) { data.RemoveAll(kv => kv.Key == n); if (v != null) data.Add(new(n, v)); }
        foreach (var f in fields ?? new()) Set(Resolve(f.Key), f.Value);
        if (button != null)
        {
            string b = Resolve(button);
            if (buttons.TryGetValue(b, out var bt) && bt.type == "image") { Set(b + ".x", "1"); Set(b + ".y", "1"); }
            else Set(b, buttons.TryGetValue(b, out bt) ? bt.value : "");
        }
        if (target != null) { Set("__EVENTTARGET", Resolve(target)); Set("__EVENTARGUMENT", argument); }
        var action = WebUtility.HtmlDecode(Attrs(form.Groups[1].Value).GetValueOrDefault("action", ""));
        var to = new Uri(pageUrl ?? new Uri(Url + "/"), action == "" ? (pageUrl?.ToString() ?? "") : action);
        HttpContent content = new FormUrlEncodedContent(data);
        if (files != null)
        {
            var multipart = new MultipartFormDataContent();
            foreach (var kv in data) multipart.Add(new StringContent(kv.Value), kv.Key);
            foreach (var input in fileInputs)
            {
                var file = files.FirstOrDefault(f => Resolve(f.Key) == input).Value;
                var part = new ByteArrayContent(file.data ?? Array.Empty<byte>());
                part.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    { Name = "\"" + input + "\"", FileName = "\"" + (file.fileName ?? "") + "\"" };
                part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                multipart.Add(part);
            }
            content = multipart;
        }
        return await SendAsync(Http, new HttpRequestMessage(HttpMethod.Post, to) { Content = content });
    }

    async Task<PageResult> SendAsync(HttpClient client, HttpRequestMessage req)
    {
        using var resp = await client.SendAsync(req);
        return Last = new PageResult
        {
            Status = (int)resp.StatusCode, Url = resp.RequestMessage.RequestUri,
            Location = resp.Headers.Location, Html = await resp.Content.ReadAsStringAsync()
        };
    }

    static Dictionary<string, string> Attrs(string tag)
    {
        var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (Match m in Regex.Matches(tag, @"([\w:.$-]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?"))
            d.TryAdd(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value));
        return d;
    }
}

/// <summary>Signed-in visitors: the sign-in cookies the site writes (OnlineUser, OnlineAdmin), for tests whose job is not signing in.</summary>
public static class SignedIn
{
    public static string Md5(string s) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

    /// <summary>Back-office rights as HL_AdminGroup.AdminPower keeps them: '|'-separated flags of rights 0-200, right n being flag n.</summary>
    public static string Powers(IEnumerable<int> rights)
    {
        var set = rights.ToHashSet();
        return string.Join("|", Enumerable.Range(0, 201).Select(n => set.Contains(n) ? "1" : "0"));
    }

    /// <summary>The flags of the rights in a comma list ("12,14").</summary>
    public static string Powers(string rights) => Powers(rights.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));

    /// <summary>A new member (HL_User row, group 1 unless given) signed in on a new Site; its UserID comes back too.</summary>
    public static (Site site, int userId, string name) Member(int groupId = 1)
    {
        string name = "m" + Guid.NewGuid().ToString("N")[..10], pass = Md5("pass1234");
        // registration takes max(UserID)+1 itself, so a test running beside it may meet that id once: try again
        int id = 0;
        for (int attempt = 0; id == 0; attempt++)
            try
            {
                id = Convert.ToInt32(Db.Scalar("insert into HL_User(UserName,Password,Email,GroupID) values(@n,@p,@e,@g) returning UserID",
                    ("n", name), ("p", pass), ("e", name + "@localhost"), ("g", groupId)));
            }
            catch (PostgresException e) when (e.SqlState == "23505" && attempt < 3) { }
        var site = new Site();
        var uri = new Uri(Site.Url);
        site.Cookies.Add(uri, new Cookie("Melnenex_UserID", id.ToString(), "/"));
        site.Cookies.Add(uri, new Cookie("Melnenex_UserName", name, "/"));
        site.Cookies.Add(uri, new Cookie("Melnenex_Password", pass, "/"));
        return (site, id, name);
    }

    /// <summary>The seeded administrator signed in on a new Site.</summary>
    public static Site Admin()
    {
        var row = Db.Scalar("select AdminID||' '||Password from HL_Admin where AdminName='admin'").ToString().Split(' ');
        var site = new Site();
        var uri = new Uri(Site.Url);
        site.Cookies.Add(uri, new Cookie("Melnenex_AdminID", row[0], "/"));
        site.Cookies.Add(uri, new Cookie("Melnenex_AdminPassword", row[1], "/"));
        return site;
    }
}

/// <summary>Rows in the site's database (DB_CONN), for arranging and checking tests.</summary>
public static class Db
{
    public static readonly string Conn = Environment.GetEnvironmentVariable("DB_CONN")
        ?? "Host=127.0.0.1;Port=5434;Database=melnenex;Username=postgres;Search Path=dbo,public";

    public static object Scalar(string sql, params (string name, object value)[] ps) => Run(sql, ps, c => c.ExecuteScalar());
    public static int Execute(string sql, params (string name, object value)[] ps) => Run(sql, ps, c => c.ExecuteNonQuery());

    static T Run<T>(string sql, (string name, object value)[] ps, Func<NpgsqlCommand, T> f)
    {
        using var conn = new NpgsqlConnection(Conn);
        conn.Open();
        using var cmd = new NpgsqlCommand(sql, conn);
        foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n.TrimStart('@'), v ?? DBNull.Value);
        var r = f(cmd);
        return r is DBNull ? default : r;
    }
}
