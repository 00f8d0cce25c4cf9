// Stands in for the web service the game calls by fixed URL: the gift-code service (obtain and use a code). A minimal
// HTTP/1.1 server on 127.0.0.1; the game's WWW redirect points here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Servers
{
    public sealed class WebServices : IDisposable
    {
        /// <summary>The key the service shares with the game (the game's GameManager.AESKey must hold the same bytes).</summary>
        public static readonly byte[] DefaultKey = Encoding.ASCII.GetBytes("headless-gift-16");

        private const string ObtainPath = "/jumpbuddies/new/obtaincodeUSA.php";
        private const string UsePath = "/jumpbuddies/new/usecodeUSA.php";

        // The gift protocol's framing: a control prefix, a 32-letter nonce echoed back, 8-letter codes, 4-letter statuses.
        private const string ControlCode = "AAVVXLLqqwE1200";
        private const int NonceLength = 32, CodeLength = 8;
        private const string Unlocked = "avse", AlreadyUsed = "fsnb", BadCode = "bbcx";
        private static readonly byte[] Vector = { 0x4d, 0x12, 0x79, 0xb1, 0x17, 0xc9, 0xd1, 0x20, 0x63, 0xbf, 0x59, 0xa4, 0x9f, 0x00, 0xe1, 0x07 };
        private const int RequestKeyLength = 5, RequestVectorLength = 8;
        private const long CodeValues = 208827064576; // 26^8

        private readonly TcpListener listener;
        private readonly byte[] key;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        // Minted code -> whether it has been used.
        private readonly Dictionary<string, bool> codes = new Dictionary<string, bool>();

        public WebServices(int port) : this(port, DefaultKey) { }

        public WebServices(int port, byte[] key)
        {
            this.key = key;
            Port = port;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>The bound port once started (port 0 picks a free one).</summary>
        public int Port { get; private set; }

        public void Start()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            stop.Cancel();
            listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(stop.Token).ConfigureAwait(false); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        // One request per connection, answered with Connection: close.
        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    stream.ReadTimeout = 5000;
                    string head = ReadHead(stream);
                    if (head == null) return;
                    string[] lines = head.Split("\r\n");
                    string[] requestLine = lines[0].Split(' ');
                    if (requestLine.Length < 2) { Respond(stream, 400, "text/plain", ""); return; }
                    int length = 0;
                    foreach (string line in lines.Skip(1))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                            int.TryParse(line.Substring(colon + 1).Trim(), out length);
                    }
                    byte[] body = new byte[length];
                    for (int read = 0; read < length;)
                    {
                        int n = stream.Read(body, read, length - read);
                        if (n <= 0) return;
                        read += n;
                    }
                    string method = requestLine[0], target = requestLine[1];
                    int query = target.IndexOf('?');
                    string path = query >= 0 ? target.Substring(0, query) : target;
                    Route(stream, method, path, Encoding.UTF8.GetString(body));
                }
                catch (IOException) { }
            }
        }

        private void Route(Stream stream, string method, string path, string body)
        {
            if (method == "POST" && path == ObtainPath)
                Answer(stream, Obtain(Field(body, "f1")));
            else if (method == "POST" && path == UsePath)
                Answer(stream, Use(Field(body, "f1")));
            else
                Respond(stream, 404, "text/plain", "");
        }

        private static void Answer(Stream stream, string json)
        {
            if (json == null) Respond(stream, 400, "text/plain", "");
            else Respond(stream, 200, "text/html", Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
        }

        // Obtain: f1 = base64 of {"avatarType": enc(control + nonce + avatar number)}. Answers {"code": enc(control + code[0..2] + nonce + code[2..8])}.
        private string Obtain(string f1)
        {
            string plain = RequestPayload(f1, "avatarType");
            if (plain == null || !int.TryParse(plain.Substring(NonceLength), out int avatar) || avatar < 0 || avatar > 127) return null;
            string nonce = plain.Substring(0, NonceLength);
            string code;
            lock (codes)
            {
                do code = Mint(avatar); while (codes.ContainsKey(code));
                codes[code] = false;
            }
            return "{\"code\":\"" + Encrypt(CodeField(code, nonce)) + "\"}";
        }

        // Use: f1 = base64 of {"code": enc(control + nonce + code)}. Answers the code field and
        // {"use_code_status": enc(control + nonce + status)}; a code is unlocked once, then reads as already used.
        private string Use(string f1)
        {
            string plain = RequestPayload(f1, "code");
            if (plain == null) return null;
            string nonce = plain.Substring(0, NonceLength), code = plain.Substring(NonceLength);
            string status;
            lock (codes)
            {
                if (!codes.TryGetValue(code, out bool used)) status = BadCode;
                else if (used) status = AlreadyUsed;
                else { codes[code] = true; status = Unlocked; }
            }
            return "{\"code\":\"" + Encrypt(CodeField(code, nonce)) + "\",\"use_code_status\":\"" + Encrypt(ControlCode + nonce + status) + "\"}";
        }

        private static string CodeField(string code, string nonce)
        {
            int split = Math.Min(2, code.Length);
            return ControlCode + code.Substring(0, split) + nonce + code.Substring(split);
        }

        // Eight letters, first one least significant in base 26; the low 7 bits of the value are the avatar.
        private static string Mint(int avatar)
        {
            long value = (long)RandomNumberGenerator.GetInt32((int)((CodeValues - 1 - avatar) / 128) + 1) * 128 + avatar;
            var code = new StringBuilder(CodeLength);
            for (int i = 0; i < CodeLength; i++, value /= 26) code.Append((char)('a' + value % 26));
            return code.ToString();
        }

        /// <summary>The decrypted text after the control prefix (nonce + payload), or null when the request is malformed.</summary>
        private string RequestPayload(string f1, string field)
        {
            try
            {
                using (JsonDocument json = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(f1))))
                {
                    if (!json.RootElement.TryGetProperty(field, out JsonElement value) || value.ValueKind != JsonValueKind.String) return null;
                    string plain = Decrypt(value.GetString());
                    if (!plain.StartsWith(ControlCode, StringComparison.Ordinal) || plain.Length <= ControlCode.Length + NonceLength) return null;
                    return plain.Substring(ControlCode.Length);
                }
            }
            catch (Exception) { return null; }
        }

        // Requests come RC2-CBC with the key's first 5 bytes and the vector's first 8, zero padded.
        private string Decrypt(string base64)
        {
            using (RC2 rc2 = RC2.Create())
            {
                rc2.Mode = CipherMode.CBC;
                rc2.Padding = PaddingMode.Zeros;
                using (ICryptoTransform decryptor = rc2.CreateDecryptor(key.Take(RequestKeyLength).ToArray(), Vector.Take(RequestVectorLength).ToArray()))
                    return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(base64), decryptor)).Replace("\0", "");
            }
        }

        // Answers go AES-CBC with the whole key and vector, zero padded.
        private string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.Zeros;
                using (ICryptoTransform encryptor = aes.CreateEncryptor(key, Vector))
                    return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(text), encryptor));
            }
        }

        private static byte[] Transform(byte[] data, ICryptoTransform transform)
        {
            using (var output = new MemoryStream())
            {
                using (var crypto = new CryptoStream(output, transform, CryptoStreamMode.Write)) crypto.Write(data, 0, data.Length);
                return output.ToArray();
            }
        }

        private static string Field(string form, string name)
        {
            foreach (string pair in form.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == name) return WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return "";
        }

        private static string ReadHead(Stream stream)
        {
            var head = new List<byte>();
            while (head.Count < 65536)
            {
                int b = stream.ReadByte();
                if (b < 0) return null;
                head.Add((byte)b);
                int n = head.Count;
                if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n')
                    return Encoding.ASCII.GetString(head.ToArray(), 0, n - 4);
            }
            return null;
        }

        private static void Respond(Stream stream, int status, string contentType, string body)
        {
            byte[] content = Encoding.UTF8.GetBytes(body);
            string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Bad Request";
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + contentType + "; charset=utf-8\r\nContent-Length: "
                + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }
    }
}
