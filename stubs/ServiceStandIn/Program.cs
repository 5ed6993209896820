// ServiceStandIn: a stand-in for the Facebook (Graph API) and Google/YouTube (AuthSub + GData upload) services,
// for local runs and tests only. It never talks to the real services.
// It is an HTTP proxy on 127.0.0.1:PORT (arg 1, env STANDIN_PORT, default 18080). Plain requests arrive in
// absolute form; https arrives as CONNECT and is terminated here with a per-host certificate signed by a local CA
// (PEM files in env STANDIN_CA_CRT / STANDIN_CA_KEY). Uploads are stored in env STANDIN_STORE as <id><ext>.
// Each request logs one line (stdout, and appended to env STANDIN_LOG if set). See standin.sh for start/stop.
// Test controls: GET http://standin.control/deny-authsub (the next AuthSub sign-in is declined) and
// /omit-id (the next Facebook video upload answers without an id).

using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;

class Req
{
    public string Method, Scheme, Host, UrlPath;
    public NameValueCollection Query;
    public Dictionary<string, string> Headers = new(StringComparer.OrdinalIgnoreCase);
    public byte[] Body = Array.Empty<byte>();
    public string H(string name) => Headers.TryGetValue(name, out var v) ? v : null;
}

class Res
{
    public int Status = 200;
    public string Type = "text/plain; charset=utf-8", Note = "";
    public byte[] Body = Array.Empty<byte>();
    public List<(string, string)> Headers = new();
}

record Part(string Name, string FileName, string ContentType, byte[] Data)
{
    public string Text => Encoding.UTF8.GetString(Data);
}

record Video(string Id, string Title, string Description, string File, string Owner);

// Buffered reader over the (plain or TLS) connection stream: header lines and exact-length bodies.
class Conn
{
    readonly Stream s; readonly byte[] buf = new byte[65536]; int pos, len;
    public Conn(Stream s) { this.s = s; }
    async Task<bool> Fill() { pos = 0; len = await s.ReadAsync(buf); return len > 0; }
    public async Task<string> ReadLine()
    {
        var line = new List<byte>();
        while (true)
        {
            if (pos == len && !await Fill()) return line.Count > 0 ? Encoding.Latin1.GetString(line.ToArray()) : null;
            byte b = buf[pos++];
            if (b == '\n') return Encoding.Latin1.GetString(line.ToArray()).TrimEnd('\r');
            line.Add(b);
            if (line.Count > 65536) throw new IOException("header line too long");
        }
    }
    public async Task<byte[]> ReadExact(long n)
    {
        var data = new byte[n]; long got = 0;
        while (got < n)
        {
            if (pos == len && !await Fill()) throw new IOException("connection closed inside body");
            int k = (int)Math.Min(len - pos, n - got);
            Buffer.BlockCopy(buf, pos, data, (int)got, k); pos += k; got += k;
        }
        return data;
    }
}

static class Program
{
    static string store, logFile;
    static X509Certificate2 ca;
    static readonly object logLock = new(), feedLock = new();
    static readonly ConcurrentDictionary<string, Lazy<SslStreamCertificateContext>> certs = new();
    static readonly ConcurrentDictionary<string, string> fbTokens = new();          // token -> "user" | "app"
    static readonly ConcurrentDictionary<string, Video> videos = new();
    static readonly ConcurrentDictionary<string, bool> authSubOnce = new(), authSubSessions = new();
    static int denyArmed, omitIdArmed;
    static long nextId = 10150000000000000 + Random.Shared.NextInt64(1_000_000_000_000);
    static readonly JsonSerializerOptions json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static async Task Main(string[] args)
    {
        int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("STANDIN_PORT") ?? "18080");
        store = Environment.GetEnvironmentVariable("STANDIN_STORE") ?? Path.Combine(Directory.GetCurrentDirectory(), "standin-store");
        Directory.CreateDirectory(store);
        logFile = Environment.GetEnvironmentVariable("STANDIN_LOG");
        string crt = Environment.GetEnvironmentVariable("STANDIN_CA_CRT"), key = Environment.GetEnvironmentVariable("STANDIN_CA_KEY");
        if (crt != null && key != null) ca = X509Certificate2.CreateFromPemFile(crt, key);
        else Console.Error.WriteLine("standin: STANDIN_CA_CRT/STANDIN_CA_KEY not set, CONNECT (https) will be refused");
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"standin: listening on 127.0.0.1:{port}, store {store}");
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Serve(client));
        }
    }

    static void Log(string method, string url, int status, string note)
    {
        var line = $"{DateTime.UtcNow:yyyy-MM-ddTHH:mm:ss.fffZ} {method} {url} {status} {note}".ReplaceLineEndings(" ");
        lock (logLock)
        {
            Console.WriteLine(line);
            if (logFile != null) File.AppendAllText(logFile, line + "\n");
        }
    }

    // ---------- connection handling ----------

    static async Task Serve(TcpClient client)
    {
        using var _ = client;
        Stream stream = client.GetStream();
        var conn = new Conn(stream);
        string tunnelHost = null;
        try
        {
            while (true)
            {
                var line = await conn.ReadLine();
                if (line == null) return;
                if (line.Length == 0) continue;
                var rl = line.Split(' ');
                if (rl.Length != 3) return;
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (var h = await conn.ReadLine(); !string.IsNullOrEmpty(h); h = await conn.ReadLine())
                {
                    int c = h.IndexOf(':');
                    if (c > 0) headers[h[..c].Trim()] = h[(c + 1)..].Trim();
                }

                if (rl[0] == "CONNECT" && tunnelHost == null)
                {
                    string host = rl[1].Split(':')[0].ToLowerInvariant();
                    if (ca == null) { await Write(stream, new Res { Status = 502 }, true); Log("CONNECT", rl[1], 502, "no CA configured"); return; }
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                    var ssl = new SslStream(stream, false);
                    try
                    {
                        await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificateContext = CertFor(host) });
                    }
                    catch (Exception e) { Log("CONNECT", rl[1], 200, "TLS handshake failed: " + (e.InnerException ?? e).Message); return; }
                    Log("CONNECT", rl[1], 200, "tunnel " + ssl.SslProtocol);
                    stream = ssl; conn = new Conn(ssl); tunnelHost = host;
                    continue;
                }

                var req = new Req { Method = rl[0], Headers = headers };
                string target = rl[1], query = "";
                if (tunnelHost == null && target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(target, UriKind.Absolute, out var uri))
                {
                    req.Scheme = "http"; req.Host = uri.Host; req.UrlPath = uri.AbsolutePath; query = uri.Query;
                }
                else
                {
                    int q = target.IndexOf('?');
                    req.Scheme = tunnelHost != null ? "https" : "http";
                    req.Host = tunnelHost ?? (req.H("Host") ?? "").Split(':')[0].ToLowerInvariant();
                    req.UrlPath = q < 0 ? target : target[..q]; query = q < 0 ? "" : target[q..];
                }
                if (req.UrlPath.Length > 1) req.UrlPath = req.UrlPath.TrimEnd('/');
                req.Query = HttpUtility.ParseQueryString(query);

                bool chunked = (req.H("Transfer-Encoding") ?? "").Contains("chunked", StringComparison.OrdinalIgnoreCase);
                long length = long.TryParse(req.H("Content-Length"), out var l) ? l : 0;
                if ((chunked || length > 0) && (req.H("Expect") ?? "").Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                if (chunked) req.Body = await ReadChunked(conn);
                else if (length > 0) req.Body = await conn.ReadExact(length);

                string connHdr = (req.H("Connection") ?? "") + "," + (req.H("Proxy-Connection") ?? "");
                bool close = rl[2] == "HTTP/1.0" ? !connHdr.Contains("keep-alive", StringComparison.OrdinalIgnoreCase)
                                                 : connHdr.Contains("close", StringComparison.OrdinalIgnoreCase);
                Res res;
                try { res = Route(req); }
                catch (Exception e) { res = Text(500, "Internal error\n", "error: " + e.Message); }
                await Write(stream, res, close);
                Log(req.Method, $"{req.Scheme}://{req.Host}{req.UrlPath}", res.Status, res.Note);
                if (close) return;
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("standin: " + e); }
    }

    static async Task<byte[]> ReadChunked(Conn conn)
    {
        var ms = new MemoryStream();
        while (true)
        {
            int n = Convert.ToInt32((await conn.ReadLine() ?? "0").Split(';')[0].Trim(), 16);
            if (n == 0) { while (!string.IsNullOrEmpty(await conn.ReadLine())) { } return ms.ToArray(); }
            ms.Write(await conn.ReadExact(n));
            await conn.ReadLine();
        }
    }

    static async Task Write(Stream s, Res r, bool close)
    {
        string reason = r.Status switch
        {
            200 => "OK", 201 => "Created", 302 => "Found", 400 => "Bad Request", 401 => "Unauthorized",
            403 => "Forbidden", 404 => "Not Found", 502 => "Bad Gateway", _ => "Internal Server Error"
        };
        var sb = new StringBuilder($"HTTP/1.1 {r.Status} {reason}\r\nContent-Type: {r.Type}\r\nContent-Length: {r.Body.Length}\r\n");
        foreach (var (k, v) in r.Headers) sb.Append($"{k}: {v}\r\n");
        sb.Append(close ? "Connection: close\r\n\r\n" : "Connection: keep-alive\r\n\r\n");
        await s.WriteAsync(Encoding.UTF8.GetBytes(sb.ToString()));
        await s.WriteAsync(r.Body);
        await s.FlushAsync();
    }

    // Leaf certificate for one host, signed by the local CA; made on first use, then cached.
    static SslStreamCertificateContext CertFor(string host) =>
        certs.GetOrAdd(host, h => new Lazy<SslStreamCertificateContext>(() => MakeCert(h))).Value;

    static SslStreamCertificateContext MakeCert(string host)
    {
        using var rsa = RSA.Create(2048);
        var req = new CertificateRequest("CN=" + host, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var san = new SubjectAlternativeNameBuilder();
        if (IPAddress.TryParse(host, out var ip)) san.AddIpAddress(ip); else san.AddDnsName(host);
        req.CertificateExtensions.Add(san.Build());
        req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
        req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
        req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
        req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
        req.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
        DateTimeOffset notBefore = DateTimeOffset.UtcNow.AddDays(-1), notAfter = DateTimeOffset.UtcNow.AddDays(365);
        if (notBefore < ca.NotBefore) notBefore = ca.NotBefore;    // must lie within the CA's validity
        if (notAfter > ca.NotAfter) notAfter = ca.NotAfter;
        var serial = RandomNumberGenerator.GetBytes(16); serial[0] &= 0x7f;
        using var signed = req.Create(ca, notBefore, notAfter, serial);
        using var withKey = signed.CopyWithPrivateKey(rsa);
        var cert = X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null); // usable key on Linux
        return SslStreamCertificateContext.Create(cert, new X509Certificate2Collection(ca), offline: true);
    }

    // ---------- routing ----------

    static Res Route(Req r)
    {
        string h = r.Host.ToLowerInvariant(), p = r.UrlPath, m = r.Method;
        bool graph = h is "graph.facebook.com" or "graph-video.facebook.com";
        var seg = p.Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (h == "standin.control" && m == "GET" && p == "/deny-authsub") { denyArmed = 1; return Text(200, "armed", "AuthSub deny armed"); }
        if (h == "standin.control" && m == "GET" && p == "/omit-id") { omitIdArmed = 1; return Text(200, "armed", "next Facebook upload answers without an id"); }
        if (h == "www.facebook.com" && m == "GET" && p == "/dialog/oauth") return FbDialog(r);
        if (graph && m == "GET" && p == "/oauth/access_token") return FbAppToken(r);
        if (graph && m == "POST" && p == "/me/videos") return FbVideo(r);
        if (graph && m == "POST" && p == "/me/photos") return FbPhoto(r);
        if (graph && m == "POST" && seg.Length == 2 && seg[1] == "feed") return FbFeed(r, seg[0]);
        if (graph && m == "GET" && seg.Length == 1) return FbVideoInfo(r, seg[0]);
        if (h == "www.google.com" && m == "GET" && p == "/accounts/AuthSubRequest") return AuthSubRequest(r);
        if (h == "www.google.com" && m == "GET" && p == "/accounts/AuthSubSessionToken") return AuthSubSession(r);
        if (h == "uploads.gdata.youtube.com" && m == "POST" && p == "/feeds/api/users/default/uploads") return YtUpload(r);
        return Text(404, "Not Found\n", "no such endpoint");
    }

    static Res Text(int status, string body, string note, string type = "text/plain; charset=utf-8") =>
        new() { Status = status, Body = Encoding.UTF8.GetBytes(body), Note = note, Type = type };
    static Res Json(int status, object o, string note) =>
        Text(status, JsonSerializer.Serialize(o, json), note, "application/json; charset=UTF-8");
    static Res GraphError(int status, string message, string type, int code, string note) =>
        Json(status, new { error = new { message, type, code } }, note);
    static Res BadFbToken() => GraphError(400, "Invalid OAuth access token.", "OAuthException", 190, "token refused");
    static Res Redirect(string location, string note)
    {
        var res = Text(302, "", note);
        res.Headers.Add(("Location", location));
        return res;
    }

    static string NewToken(int n = 40) => RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", n);
    static string NewNumericId() => Interlocked.Increment(ref nextId).ToString();
    static bool FbTokenOk(string t) => t != null && fbTokens.ContainsKey(t);
    static string AddQuery(string url, string kv)
    {
        int f = url.IndexOf('#');
        string frag = f < 0 ? "" : url[f..], u = f < 0 ? url : url[..f];
        return u + (u.Contains('?') ? "&" : "?") + kv + frag;
    }

    static string Ext(string fileName, string contentType)
    {
        var e = Path.GetExtension(fileName ?? "");
        if (e.Length > 1 && e.Length <= 10 && e.Skip(1).All(char.IsAsciiLetterOrDigit)) return e;
        return (contentType ?? "").Split(';')[0].Trim().ToLowerInvariant() switch
        {
            "video/avi" or "video/x-msvideo" or "video/msvideo" => ".avi", "video/quicktime" => ".mov",
            "video/mpeg" => ".mpg", "video/mp4" => ".mp4", "video/x-ms-wmv" => ".wmv", "video/x-flv" => ".flv",
            "video/3gpp" => ".3gp", "video/webm" => ".webm", "image/jpeg" or "image/pjpeg" => ".jpg",
            "image/png" => ".png", "image/gif" => ".gif", "image/bmp" => ".bmp", _ => ".bin"
        };
    }

    static string Save(string id, string ext, byte[] data)
    {
        var name = id + ext;
        File.WriteAllBytes(Path.Combine(store, name), data);
        return name;
    }

    // Parses multipart/form-data or multipart/related; null if the body is not multipart.
    static List<Part> Multipart(Req r)
    {
        var m = Regex.Match(r.H("Content-Type") ?? "", @"^multipart/[^;]+;.*?boundary=(?:""([^""]+)""|([^;\s]+))", RegexOptions.IgnoreCase);
        if (!m.Success) return null;
        var delim = Encoding.ASCII.GetBytes("--" + (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value));
        var nextDelim = Encoding.ASCII.GetBytes("\r\n--" + Encoding.ASCII.GetString(delim, 2, delim.Length - 2));
        byte[] b = r.Body, crlf2 = "\r\n\r\n"u8.ToArray();
        var parts = new List<Part>();
        int i = b.AsSpan().IndexOf(delim);
        while (i >= 0)
        {
            i += delim.Length;
            if (i + 1 < b.Length && b[i] == '-' && b[i + 1] == '-') break;           // closing delimiter
            int lineEnd = b.AsSpan(i).IndexOf("\r\n"u8);
            if (lineEnd < 0) break;
            int start = i + lineEnd + 2, end = b.AsSpan(start).IndexOf(nextDelim);
            if (end < 0) break;
            end += start;
            var span = b.AsSpan(start, end - start);
            int k = span.IndexOf(crlf2), hdrEnd = span.StartsWith("\r\n"u8) ? start - 2 : k < 0 ? -1 : start + k;
            if (hdrEnd < 0) break;
            string hdrs = Encoding.UTF8.GetString(b, start, Math.Max(0, hdrEnd - start)), name = null, file = null, type = null;
            foreach (var hl in hdrs.Split("\r\n"))
            {
                if (hl.StartsWith("Content-Type:", StringComparison.OrdinalIgnoreCase)) type = hl[13..].Trim();
                if (!hl.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase)) continue;
                var nm = Regex.Match(hl, @"[;\s]name=(?:""([^""]*)""|([^;\s]+))");
                var fm = Regex.Match(hl, @"[;\s]filename=(?:""([^""]*)""|([^;\s]+))");
                if (nm.Success) name = nm.Groups[1].Success ? nm.Groups[1].Value : nm.Groups[2].Value;
                if (fm.Success) file = fm.Groups[1].Success ? fm.Groups[1].Value : fm.Groups[2].Value;
            }
            parts.Add(new Part(name, file, type, b[(hdrEnd + 4)..end]));
            i = end + 2;
        }
        return parts;
    }

    static string Field(List<Part> parts, string name) => parts.FirstOrDefault(p => p.Name == name && p.FileName == null)?.Text;
    static Part FilePart(List<Part> parts, params string[] names) => parts.FirstOrDefault(p => names.Contains(p.Name) && p.FileName != null)
                                                                   ?? parts.FirstOrDefault(p => names.Contains(p.Name));

    // ---------- Facebook ----------

    static Res FbDialog(Req r)
    {
        string redirect = r.Query["redirect_uri"];
        if (string.IsNullOrEmpty(redirect)) return Text(400, "redirect_uri is required\n", "no redirect_uri");
        if (string.IsNullOrEmpty(r.Query["client_id"]))
            return Redirect(AddQuery(redirect, "error=invalid_request&error_description=" + Uri.EscapeDataString("Missing client_id parameter.")), "no client_id");
        // Unlike the real Facebook dialog, no login or consent page is shown. Any request with a
        // client_id is redirected at once, with a new user token in the fragment.
        var t = NewToken();
        fbTokens[t] = "user";
        return Redirect(redirect.Split('#')[0] + "#access_token=" + t + "&expires_in=0", "user token issued");
    }

    static Res FbAppToken(Req r)
    {
        if (string.IsNullOrEmpty(r.Query["client_id"]))
            return GraphError(400, "Missing client_id parameter.", "OAuthException", 101, "no client_id");
        if (r.Query["grant_type"] != "client_credentials")
            return GraphError(400, "Unsupported grant_type: " + r.Query["grant_type"], "OAuthException", 100, "bad grant_type");
        // The real endpoint also requires client_secret. This one checks only client_id and
        // grant_type, so any client_id gets an app token.
        var t = NewToken();
        fbTokens[t] = "app";
        return Text(200, "access_token=" + t, "app token issued");
    }

    static Res FbVideo(Req r)
    {
        var parts = Multipart(r);
        if (parts == null) return GraphError(400, "(#100) Expected multipart/form-data.", "OAuthException", 100, "not multipart");
        var token = r.Query["access_token"] ?? Field(parts, "access_token");
        if (!FbTokenOk(token)) return BadFbToken();
        var file = FilePart(parts, "file", "source");
        if (file == null) return GraphError(400, "(#353) You must select a video file to upload.", "OAuthException", 353, "no file part");
        var id = NewNumericId();
        var name = Save(id, Ext(file.FileName, file.ContentType), file.Data);
        videos[id] = new Video(id, Field(parts, "title") ?? "", Field(parts, "description"), name, token);
        if (Interlocked.Exchange(ref omitIdArmed, 0) == 1) return Json(200, new { }, $"stored {name}, id omitted (armed)");
        return Json(200, new { id }, $"stored {name} ({file.Data.Length} bytes)" + (Field(parts, "no_story") is string ns ? " no_story=" + ns : ""));
    }

    static Res FbVideoInfo(Req r, string id)
    {
        if (!FbTokenOk(r.Query["access_token"])) return BadFbToken();
        if (!videos.TryGetValue(id, out var v))
            return GraphError(404, $"Unsupported get request. Object with ID '{id}' does not exist.", "GraphMethodException", 100, "unknown id");
        // These picture URLs are only built from the id. A GET of /{id}/picture matches no route
        // here and answers 404, while the real service returns an image.
        string pic = $"https://graph.facebook.com/{id}/picture";
        return Json(200, new
        {
            id, name = v.Title, picture = pic,
            embed_html = $"<object><embed src=\"https://www.facebook.com/v/{id}\" type=\"application/x-shockwave-flash\"></embed></object>",
            format = new[] { new { height = 240, picture = pic + "?type=small" }, new { height = 480, picture = pic + "?type=normal" } }
        }, "video " + v.File);
    }

    static Res FbFeed(Req r, string page)
    {
        if (!Regex.IsMatch(page, @"^[A-Za-z0-9_.-]+$")) return Text(404, "Not Found\n", "bad page name");
        var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(r.Body));
        if (!FbTokenOk(r.Query["access_token"] ?? form["access_token"])) return BadFbToken();
        var post = new Dictionary<string, string>();
        string id, file = Path.Combine(store, $"feed-{page}.log");
        lock (feedLock)
        {
            // Post ids count the lines already in the page's log file, giving name_1, name_2 and
            // so on. The real Graph API returns numeric ids.
            id = $"{page}_{(File.Exists(file) ? File.ReadLines(file).Count() : 0) + 1}";
            post["id"] = id;
            post["time"] = DateTime.UtcNow.ToString("o");
            foreach (string k in form.AllKeys) if (k != null && k != "access_token") post[k] = form[k];
            File.AppendAllText(file, JsonSerializer.Serialize(post, json) + "\n");
        }
        return Json(200, new { id }, $"post {id} -> feed-{page}.log");
    }

    static Res FbPhoto(Req r)
    {
        var parts = Multipart(r);
        if (parts == null) return GraphError(400, "(#100) Expected multipart/form-data.", "OAuthException", 100, "not multipart");
        if (!FbTokenOk(r.Query["access_token"] ?? Field(parts, "access_token"))) return BadFbToken();
        var file = FilePart(parts, "source", "file");
        if (file == null) return GraphError(400, "(#324) Requires upload file", "OAuthException", 324, "no source part");
        var id = NewNumericId();
        var name = Save(id, Ext(file.FileName, file.ContentType), file.Data);
        return Json(200, new { id, post_id = id }, $"stored {name} ({file.Data.Length} bytes)" + (Field(parts, "message") != null ? " with message" : ""));
    }

    // ---------- Google AuthSub + YouTube ----------

    static string AuthSubToken(Req r)
    {
        var m = Regex.Match(r.H("Authorization") ?? "", @"^AuthSub\s+token=""?([^""\s]+)""?", RegexOptions.IgnoreCase);
        return m.Success ? m.Groups[1].Value : null;
    }

    static Res AuthSubRequest(Req r)
    {
        string next = r.Query["next"];
        if (string.IsNullOrEmpty(next) || string.IsNullOrEmpty(r.Query["scope"]))
            return Text(400, "Invalid request: next and scope are required\n", "missing next/scope");
        // Unlike the real AuthSub page, no sign-in or consent step is shown. The redirect comes at
        // once, and a declined sign-in redirects to next without a token.
        if (Interlocked.Exchange(ref denyArmed, 0) == 1) return Redirect(next, "user declined (deny was armed)");
        var t = NewToken(32);
        authSubOnce[t] = true;
        return Redirect(AddQuery(next, "token=" + t), "one-time token issued");
    }

    static Res AuthSubSession(Req r)
    {
        var t = AuthSubToken(r);
        if (t == null || !authSubOnce.TryRemove(t, out _)) return Text(403, "Invalid AuthSub token.\n", "one-time token refused");
        var s = NewToken(32);
        authSubSessions[s] = true;
        return Text(200, "Token=" + s + "\n", "session token issued");
    }

    static Res YtUpload(Req r)
    {
        var t = AuthSubToken(r);
        if (t == null || !authSubSessions.ContainsKey(t)) return Text(401, "Token invalid - Invalid AuthSub token.\n", "session token refused");
        // Any non-empty key passes, while the real service rejects a developer key it does not
        // know.
        if (!Regex.IsMatch(r.H("X-GData-Key") ?? "", @"^key=\S+")) return Text(403, "Developer key required\n", "no X-GData-Key");
        var parts = Multipart(r);
        if (parts == null || parts.Count < 2) return Text(400, "Expected multipart/related with an entry and a video\n", "not multipart/related");
        XNamespace atom = "http://www.w3.org/2005/Atom", media = "http://search.yahoo.com/mrss/", yt = "http://gdata.youtube.com/schemas/2007";
        XElement posted;
        try { posted = XElement.Parse(parts[0].Text); }
        catch (Exception e) { return Text(400, "Invalid entry: " + e.Message + "\n", "bad atom entry"); }
        string title = posted.Element(media + "group")?.Element(media + "title")?.Value ?? posted.Element(atom + "title")?.Value;
        if (string.IsNullOrWhiteSpace(title)) return Text(400, "Missing media:title\n", "no title");
        var video = parts[1];
        var vtype = (video.ContentType ?? "").ToLowerInvariant();
        if (!vtype.StartsWith("video/") && !vtype.StartsWith("application/octet-stream"))
            return Text(400, "Second part must be a video\n", "bad video content type " + vtype);
        string slug = r.H("Slug") is string sl ? Uri.UnescapeDataString(sl) : null;
        var id = RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_", 11);
        var name = Save(id, Ext(slug, video.ContentType), video.Data);
        // The reply carries only the id, title, alternate link and videoid. The real service
        // answers with a full entry.
        var entry = new XElement(atom + "entry", new XAttribute("xmlns", atom.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "media", media), new XAttribute(XNamespace.Xmlns + "yt", yt),
            new XElement(atom + "id", "tag:youtube.com,2008:video:" + id),
            new XElement(atom + "title", title),
            new XElement(atom + "link", new XAttribute("rel", "alternate"), new XAttribute("type", "text/html"),
                new XAttribute("href", $"https://www.youtube.com/watch?v={id}&feature=youtube_gdata")),
            new XElement(media + "group", new XElement(yt + "videoid", id)));
        return Text(201, "<?xml version='1.0' encoding='UTF-8'?>" + entry.ToString(SaveOptions.DisableFormatting),
            $"stored {name} ({video.Data.Length} bytes)", "application/atom+xml; charset=UTF-8");
    }
}
