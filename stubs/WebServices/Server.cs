// Stands in for the app's web services (the cache time script, file downloads, the photo share and the mail service): a local HTTP server on 127.0.0.1 over a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace WebServices
{
    // A started server: the port it listens on, its address ("http://127.0.0.1:PORT/") and its folder; Dispose stops it.
    public sealed class RunningServer : IDisposable
    {
        readonly HttpListener m_listener;
        internal RunningServer(HttpListener listener, int port, string folder) { m_listener = listener; Port = port; Folder = folder; }
        public int Port { get; }
        public string BaseAddress { get { return "http://127.0.0.1:" + Port + "/"; } }
        public string Folder { get; }
        public void Dispose() { try { m_listener.Stop(); m_listener.Close(); } catch (ObjectDisposedException) { } }
    }

    public static class Server
    {
        // dotnet run --project stubs/WebServices -- <port> <folder>
        public static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port)) { Console.Error.WriteLine("usage: WebServices <port, 0 = any free one> <folder>"); return 2; }
            using (RunningServer server = Start(port, args[1], Console.Out))
            {
                Console.WriteLine("Serving " + server.Folder + " at " + server.BaseAddress);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
            return 0;
        }

        public static RunningServer Start(int port, string folder) { return Start(port, folder, null); }

        // Port 0 picks a free port. log, when given, gets one line per request.
        public static RunningServer Start(int port, string folder, TextWriter log)
        {
            folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(folder);
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                listener.Prefixes.Add("http://localhost:" + p + "/");
                try { listener.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 10) { listener.Close(); continue; }
                var server = new RunningServer(listener, p, folder);
                Task.Run(() => Loop(listener, server, log));
                return server;
            }
        }

        static int FreePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int port = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return port;
        }

        static async Task Loop(HttpListener listener, RunningServer server, TextWriter log)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                _ = Task.Run(() => Handle(context, server, log));
            }
        }

        static void Handle(HttpListenerContext context, RunningServer server, TextWriter log)
        {
            HttpListenerRequest request = context.Request;
            int status = 200; string type = "text/plain; charset=utf-8"; byte[] body;
            try
            {
                string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                bool get = request.HttpMethod == "GET" || request.HttpMethod == "HEAD";
                string file;
                if (get && path.EndsWith("/info.php", StringComparison.Ordinal) && request.QueryString["file"] != null)
                {
                    // The cache time script: file= is relative to the script's folder.
                    file = Resolve(server.Folder, path.Substring(0, path.Length - "info.php".Length) + request.QueryString["file"]);
                    if (file == null || !File.Exists(file)) { status = 404; body = Text("not found"); }
                    else body = Text(new DateTimeOffset(File.GetLastWriteTimeUtc(file)).ToUnixTimeSeconds().ToString());
                }
                else if (get)
                {
                    file = Resolve(server.Folder, path);
                    if (file == null || !File.Exists(file)) { status = 404; body = Text("not found"); }
                    else { body = File.ReadAllBytes(file); type = ContentType(file); }
                }
                else if (request.HttpMethod == "POST" && (path.TrimEnd('/') == "/share" || path.TrimEnd('/') == "/mail"))
                {
                    Dictionary<string, Part> form = ReadForm(request);
                    body = Text(path.TrimEnd('/') == "/share" ? Share(form, server) : Mail(form, server));
                }
                else { status = get || request.HttpMethod == "POST" ? 404 : 405; body = Text(status == 404 ? "not found" : "method not allowed"); }
            }
            catch (Exception e) { status = 500; body = Text("error: " + e.Message); }
            if (log != null) lock (log) log.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                if (request.HttpMethod != "HEAD") context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException) { }
        }

        // The full path of a URL path inside the folder, or null when it would leave it.
        static string Resolve(string folder, string path)
        {
            string[] segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0 || Array.Exists(segments, s => s == ".." || s.Contains('\\') || s.Contains(':'))) return null;
            string full = Path.GetFullPath(Path.Combine(folder, string.Join(Path.DirectorySeparatorChar, segments)));
            return full.StartsWith(folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : null;
        }

        static readonly Dictionary<string, string> s_types = new Dictionary<string, string> {
            { ".txt", "text/plain; charset=utf-8" }, { ".php", "text/plain; charset=utf-8" }, { ".html", "text/html; charset=utf-8" },
            { ".xml", "text/xml; charset=utf-8" }, { ".json", "application/json" }, { ".zip", "application/zip" },
            { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" } };
        static string ContentType(string file) { return s_types.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out string t) ? t : "application/octet-stream"; }

        static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }
        static string Unique() { return DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8); }

        // The photo share service: stores the Image part, answers "OK <link to it>".
        static string Share(Dictionary<string, Part> form, RunningServer server)
        {
            if (!form.TryGetValue("Image", out Part image) || image.Data.Length == 0) return "error: no Image";
            string name = Unique() + ".jpg";
            Directory.CreateDirectory(Path.Combine(server.Folder, "shared"));
            File.WriteAllBytes(Path.Combine(server.Folder, "shared", name), image.Data);
            return "OK " + server.BaseAddress + "shared/" + name;
        }

        // The mail service: keeps each mail in outbox/<unique>/ (mail.txt and the attachment), answers "ok".
        static string Mail(Dictionary<string, Part> form, RunningServer server)
        {
            string recipient = Field(form, "recipientAddress").Trim();
            if (!IsAddress(recipient)) return "error: invalid recipient " + recipient;
            string dir = Path.Combine(server.Folder, "outbox", Unique());
            Directory.CreateDirectory(dir);
            form.TryGetValue("attachment", out Part attachment);
            string fileName = attachment == null ? null : Path.GetFileName((attachment.FileName ?? "attachment.dat").Replace('\\', '/'));
            if (fileName == "" || fileName == "mail.txt") fileName = "attachment-" + fileName;
            string mail = "recipient: " + recipient + "\nlanguage: " + Field(form, "language") + "\nkey: " + Field(form, "key")
                + "\nattachment: " + (attachment == null ? "" : fileName + " (" + attachment.Data.Length + " bytes)") + "\n";
            File.WriteAllText(Path.Combine(dir, "mail.txt"), mail);
            if (attachment != null) File.WriteAllBytes(Path.Combine(dir, fileName), attachment.Data);
            return "ok";
        }

        static string Field(Dictionary<string, Part> form, string name) { return form.TryGetValue(name, out Part p) ? p.Text : ""; }

        static bool IsAddress(string s)
        {
            return MailAddress.TryCreate(s, out MailAddress a) && a.Address == s && a.Host.IndexOf('.') > 0 && !a.Host.EndsWith('.');
        }

        sealed class Part
        {
            public string FileName;
            public byte[] Data;
            public string Text { get { return Encoding.UTF8.GetString(Data); } }
        }

        // multipart/form-data (parts with name= and optional filename=) or application/x-www-form-urlencoded.
        static Dictionary<string, Part> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, Part>();
            var buffer = new MemoryStream();
            request.InputStream.CopyTo(buffer);
            byte[] body = buffer.ToArray();
            string contentType = request.ContentType ?? "";
            Match boundary = Regex.Match(contentType, "boundary=(?:\"([^\"]+)\"|([^;\\s]+))", RegexOptions.IgnoreCase);
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && boundary.Success)
            {
                byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + (boundary.Groups[1].Success ? boundary.Groups[1].Value : boundary.Groups[2].Value));
                // Each part sits between "\r\n--boundary" lines; a leading "\r\n" makes the first one match too.
                byte[] data = new byte[body.Length + 2];
                data[0] = (byte)'\r'; data[1] = (byte)'\n';
                Buffer.BlockCopy(body, 0, data, 2, body.Length);
                int at = IndexOf(data, delimiter, 0);
                while (at >= 0)
                {
                    int lineEnd = IndexOf(data, new byte[] { 13, 10 }, at + delimiter.Length);
                    int next = lineEnd < 0 ? -1 : IndexOf(data, delimiter, lineEnd);
                    if (next < 0) break;
                    int headersEnd = IndexOf(data, new byte[] { 13, 10, 13, 10 }, lineEnd);
                    if (headersEnd < 0 || headersEnd > next) { at = next; continue; }
                    string headers = Encoding.UTF8.GetString(data, lineEnd, headersEnd - lineEnd);
                    Match name = Regex.Match(headers, "\\bname=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                    Match fileName = Regex.Match(headers, "\\bfilename=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                    int start = headersEnd + 4;
                    if (name.Success && next >= start)
                        form[name.Groups[1].Value] = new Part { FileName = fileName.Success ? fileName.Groups[1].Value : null, Data = data.AsSpan(start, next - start).ToArray() };
                    at = next;
                }
            }
            else
                foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=', 2);
                    form[Decode(kv[0])] = new Part { Data = Encoding.UTF8.GetBytes(kv.Length > 1 ? Decode(kv[1]) : "") };
                }
            return form;
        }

        static string Decode(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
        static int IndexOf(byte[] data, byte[] what, int from)
        {
            int i = from < 0 || from > data.Length ? -1 : data.AsSpan(from).IndexOf(what);
            return i < 0 ? -1 : i + from;
        }
    }
}
