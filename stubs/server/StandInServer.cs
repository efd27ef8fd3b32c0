// Stand-in for the voice-mail server's own services that the program talks to besides its
// database: the HTTP file service (WAV files uploaded with PUT and served back with GET under
// /wav/<name>), SMTP (restored messages, stored as .eml files) and IMAP over TLS with a self-signed
// certificate (login only). It listens on loopback (HTTP also under this machine's name, the
// sample's hot mode target) and keeps what it receives in the folder it is given. Logins are
// checked against the dblogin table of the server database the Informix stand-in serves
// ($IFX_STANDIN_DIR/<host>.sqlite).
//
//     mono StandInServer.exe <folder>      (ports: CUC_FILE_SERVICE_PORT or 8081, SMTP 25, IMAP 7993)
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace StandIn
{
    public class StandInServer : IDisposable
    {
        private readonly string _folder;
        private readonly HttpListener _http = new HttpListener();
        private readonly TcpListener _smtp;
        private readonly TcpListener _imap;

        public string FilesFolder => Path.Combine(_folder, "files");
        public string MailFolder => Path.Combine(_folder, "mail");

        public StandInServer(string pFolder, int pHttpPort = 0, int pSmtpPort = 25, int pImapPort = 7993)
        {
            _folder = pFolder;
            Directory.CreateDirectory(FilesFolder);
            Directory.CreateDirectory(MailFolder);
            var httpPort = pHttpPort != 0 ? pHttpPort : int.TryParse(Environment.GetEnvironmentVariable("CUC_FILE_SERVICE_PORT"), out var port) ? port : 8081;
            _http.Prefixes.Add("http://localhost:" + httpPort + "/wav/");
            _http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/wav/");
            _http.Prefixes.Add("http://" + Dns.GetHostName() + ":" + httpPort + "/wav/"); // the sample's hot mode target
            _http.Start();
            _smtp = new TcpListener(IPAddress.Loopback, pSmtpPort);
            _smtp.Start();
            _imap = new TcpListener(IPAddress.Loopback, pImapPort);
            _imap.Start();
            new Thread(ServeHttp) { IsBackground = true }.Start();
            new Thread(() => Accept(_smtp, ServeSmtp)) { IsBackground = true }.Start();
            new Thread(() => Accept(_imap, ServeImap, true)) { IsBackground = true }.Start();
        }

        /// <summary>True when the login and password match a row of the server's dblogin table.</summary>
        private static bool IsValidLogin(string pHost, string pLogin, string pPassword, bool pPasswordMayHavePrefix = false)
        {
            var file = Path.Combine(Environment.GetEnvironmentVariable("IFX_STANDIN_DIR") ?? "", pHost + ".sqlite");
            if (!File.Exists(file)) return false;
            using (var db = new SqliteConnection("Data Source=" + file))
            using (var cmd = new SqliteCommand("SELECT password FROM dblogin WHERE name=?", db))
            {
                db.Open();
                cmd.Parameters.Add(new SqliteParameter { Value = pLogin });
                var password = cmd.ExecuteScalar() as string;
                return password != null && (pPasswordMayHavePrefix ? pPassword.EndsWith(password, StringComparison.Ordinal) : pPassword == password);
            }
        }

        private void ServeHttp()
        {
            while (_http.IsListening)
            {
                HttpListenerContext context;
                try { context = _http.GetContext(); }
                catch (Exception) { return; }
                try { HandleHttp(context); }
                catch (Exception) { context.Response.StatusCode = 500; }
                context.Response.Close();
            }
        }

        private void HandleHttp(HttpListenerContext pContext)
        {
            var request = pContext.Request;
            var response = pContext.Response;
            var credentials = (request.Headers["Authorization"] ?? "").Replace("Basic ", "");
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(credentials)).Split(new[] { ':' }, 2);
            if (pair.Length != 2 || !IsValidLogin(request.Url.Host, pair[0], pair[1]))
            {
                response.StatusCode = 401;
                return;
            }

            var name = Path.GetFileName(Uri.UnescapeDataString(request.Url.AbsolutePath.Substring("/wav/".Length)));
            var path = Path.Combine(FilesFolder, name);
            if (request.HttpMethod == "PUT" || request.HttpMethod == "POST")
            {
                using (var file = File.Create(path)) request.InputStream.CopyTo(file);
                response.StatusCode = 201;
            }
            else if (request.HttpMethod == "GET" && name.Length > 0 && File.Exists(path))
            {
                var bytes = File.ReadAllBytes(path);
                response.ContentType = "audio/wav";
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                response.StatusCode = 404;
            }
        }

        /// <summary>Serves each connection on its own thread; with pTls, over TLS with the server's certificate.</summary>
        private static void Accept(TcpListener pListener, Action<StreamReader, StreamWriter> pServe, bool pTls = false)
        {
            while (true)
            {
                TcpClient client;
                try { client = pListener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() =>
                {
                    using (client)
                    using (var stream = pTls ? new SslStream(client.GetStream()) : (Stream)client.GetStream())
                    {
                        try
                        {
                            (stream as SslStream)?.AuthenticateAsServer(Certificate.Value);
                            using (var reader = new StreamReader(stream, Encoding.ASCII))
                            using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                                pServe(reader, writer);
                        }
                        catch (IOException) { }
                    }
                }) { IsBackground = true }.Start();
            }
        }

        /// <summary>The server's own certificate: self-signed for this machine, made once.</summary>
        private static readonly Lazy<X509Certificate2> Certificate = new Lazy<X509Certificate2>(() =>
        {
            var key = new RSACryptoServiceProvider(2048);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray(),
                IssuerName = "CN=localhost",
                SubjectName = "CN=localhost",
                NotBefore = DateTime.UtcNow.AddDays(-1),
                NotAfter = DateTime.UtcNow.AddYears(1),
                SubjectPublicKey = key,
                Hash = "SHA256"
            };
            var archive = new Mono.Security.X509.PKCS12 { Password = "stand-in" };
            archive.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(key)));
            archive.AddPkcs8ShroudedKeyBag(key);
            return new X509Certificate2(archive.GetBytes(), "stand-in");
        });

        /// <summary>Receives messages and stores each one as mail/&lt;n&gt;.eml.</summary>
        private void ServeSmtp(StreamReader pReader, StreamWriter pWriter)
        {
            pWriter.WriteLine("220 localhost stand-in SMTP ready");
            string line;
            while ((line = pReader.ReadLine()) != null)
            {
                var verb = line.Split(' ')[0].ToUpperInvariant();
                switch (verb)
                {
                    case "EHLO":
                    case "HELO":
                        // The EHLO reply names no extensions, so no AUTH is offered; MailMan logs
                        // in only when the server offers authentication, so SmtpUsername and
                        // SmtpPassword are never checked here.
                        pWriter.WriteLine("250 localhost");
                        break;
                    case "DATA":
                        pWriter.WriteLine("354 end with <CRLF>.<CRLF>");
                        var message = new StringBuilder();
                        while ((line = pReader.ReadLine()) != null && line != ".")
                            message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                        var name = Path.Combine(MailFolder, DateTime.Now.Ticks + "-" + Guid.NewGuid().ToString("N") + ".eml");
                        File.WriteAllText(name, message.ToString(), Encoding.ASCII);
                        pWriter.WriteLine("250 message stored");
                        break;
                    case "QUIT":
                        pWriter.WriteLine("221 bye");
                        return;
                    case "MAIL":
                    case "RCPT":
                    case "RSET":
                    case "NOOP":
                        // MAIL, RCPT, RSET and NOOP get 250 and change nothing: sender and
                        // recipients are neither checked nor kept, so each message is stored
                        // whoever it is addressed to, and RSET has no envelope to clear.
                        pWriter.WriteLine("250 OK");
                        break;
                    default:
                        pWriter.WriteLine("502 command not implemented");
                        break;
                }
            }
        }

        /// <summary>IMAP as far as the program goes: capability, login and logout.</summary>
        private static void ServeImap(StreamReader pReader, StreamWriter pWriter)
        {
            pWriter.WriteLine("* OK stand-in IMAP ready");
            string line;
            while ((line = pReader.ReadLine()) != null)
            {
                var parts = line.Split(new[] { ' ' }, 3);
                var tag = parts[0];
                var command = parts.Length > 1 ? parts[1].ToUpperInvariant() : "";
                if (command == "CAPABILITY")
                {
                    // Only IMAP4rev1 is offered, with no STARTTLS or AUTH mechanisms, so a client
                    // that wants to log in can only use LOGIN below.
                    pWriter.WriteLine("* CAPABILITY IMAP4rev1");
                    pWriter.WriteLine(tag + " OK CAPABILITY completed");
                }
                else if (command == "LOGIN" && parts.Length == 3)
                {
                    var args = ParseImapStrings(parts[2]);
                    var accepted = args.Length == 2 && IsValidLogin("localhost", args[0], args[1], true);
                    pWriter.WriteLine(tag + (accepted ? " OK LOGIN completed" : " NO LOGIN failed"));
                }
                else if (command == "LOGOUT")
                {
                    pWriter.WriteLine("* BYE");
                    pWriter.WriteLine(tag + " OK LOGOUT completed");
                    return;
                }
                else
                {
                    pWriter.WriteLine(tag + " BAD command not implemented");
                }
            }
        }

        private static string[] ParseImapStrings(string pText)
        {
            var values = new System.Collections.Generic.List<string>();
            var pos = 0;
            while (pos < pText.Length)
            {
                if (pText[pos] == ' ') { pos++; continue; }
                var value = new StringBuilder();
                if (pText[pos] == '"')
                {
                    for (pos++; pos < pText.Length && pText[pos] != '"'; pos++)
                        value.Append(pText[pos] == '\\' ? pText[++pos] : pText[pos]);
                    pos++;
                }
                else
                {
                    for (; pos < pText.Length && pText[pos] != ' '; pos++) value.Append(pText[pos]);
                }
                values.Add(value.ToString());
            }
            return values.ToArray();
        }

        public void Dispose()
        {
            _http.Close();
            _smtp.Stop();
            _imap.Stop();
        }

        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: StandInServer <folder>");
                Environment.Exit(2);
            }
            using (new StandInServer(args[0]))
            {
                Console.WriteLine("stand-in server services listening on loopback, storing in " + Path.GetFullPath(args[0]));
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
