// Stand-in device for IP_Utility's tests and lab runs (not a real device).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Camera
{
    /// <summary>
    /// A small HTTP/1.0-1.1 server on one device's address and port (a TcpListener, so that any
    /// 10.77.0.x can be bound): one request per connection, answered by Cgi, then closed.
    /// </summary>
    internal sealed class HttpServer
    {
        private readonly Device _device;
        private TcpListener _listener;

        public HttpServer(Device device)
        {
            _device = device;
        }

        public void Start(IPAddress ip, int port)
        {
            var listener = new TcpListener(ip, port);
            ReuseAddressOnly(listener.Server);
            listener.Start();
            _listener = listener;
            new Thread(() => Accept(listener)) { IsBackground = true, Name = "http " + ip + ":" + port }.Start();
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener != null) listener.Stop();
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int setsockopt(int socket, int level, int name, ref int value, int size);

        /// <summary>
        /// SO_REUSEADDR alone (Linux: SOL_SOCKET 1, SO_REUSEADDR 2), so that a restarting device gets its
        /// port back at once; Mono's ReuseAddress would add SO_REUSEPORT and let two devices share a port.
        /// </summary>
        private static void ReuseAddressOnly(Socket socket)
        {
            try
            {
                var one = 1;
                setsockopt(socket.Handle.ToInt32(), 1, 2, ref one, sizeof(int));
            }
            catch (Exception)
            {
                // no libc (Windows): the default binding rules apply
            }
        }

        private void Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start(); // not the pool: the program's own work may fill it
            }
        }

        private void Serve(TcpClient client)
        {
            Action after = null;
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    stream.ReadTimeout = 15000;
                    var request = Read(stream);
                    if (request == null) return;
                    Console.WriteLine("{0} {1} {2}{3}", _device.Ip, request.Method, request.Path,
                        Regex.Replace("?" + string.Join("&", request.Query.Select(q => q.Key + (q.Value == null ? "" : "=" + q.Value))),
                            "PWD=[^&]*", "PWD=***"));
                    var text = Cgi.Answer(_device, request, out after);
                    var body = Encoding.UTF8.GetBytes(text ?? "not found\n");
                    var head = string.Format("HTTP/1.1 {0}\r\nContent-Type: {1}\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                        text == null ? "404 Not Found" : "200 OK",
                        text != null && text.StartsWith("<html", StringComparison.Ordinal) ? "text/html" : "text/plain",
                        body.Length);
                    var headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    Send(stream, body);
                    stream.Flush();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} http: {1}", _device.Ip, ex.Message);
            }
            if (after != null) after();
        }

        /// <summary>
        /// An answer longer than 1 KB (a configuration file, a long log) goes out as a device's web
        /// server passes on what its CGI writes: in pieces of whole lines, 1 KB at most, a moment apart.
        /// </summary>
        private static void Send(NetworkStream stream, byte[] body)
        {
            var start = 0;
            while (body.Length - start > 1024)
            {
                var end = Array.LastIndexOf(body, (byte) '\n', start + 1023, 1024);
                if (end == -1) break;
                stream.Write(body, start, end + 1 - start);
                stream.Flush();
                Thread.Sleep(50);
                start = end + 1;
            }
            stream.Write(body, start, body.Length - start);
        }

        private static Request Read(NetworkStream stream)
        {
            var data = new MemoryStream();
            var chunk = new byte[8192];
            var end = -1;
            while (end == -1)
            {
                var n = stream.Read(chunk, 0, chunk.Length);
                if (n <= 0 || data.Length > 65536) return null;
                data.Write(chunk, 0, n);
                end = IndexOf(data.GetBuffer(), (int) data.Length, Encoding.ASCII.GetBytes("\r\n\r\n"));
            }
            var all = data.ToArray();
            var lines = Encoding.ASCII.GetString(all, 0, end).Split(new[] { "\r\n" }, StringSplitOptions.None);
            var first = lines[0].Split(' ');
            if (first.Length < 2) return null;
            var request = new Request(first[0], first[1]);
            var length = 0;
            var expect = false;
            foreach (var line in lines.Skip(1))
            {
                var colon = line.IndexOf(':');
                if (colon == -1) continue;
                var name = line.Substring(0, colon).Trim().ToLowerInvariant();
                var value = line.Substring(colon + 1).Trim();
                if (name == "content-length") int.TryParse(value, out length);
                if (name == "content-type") request.ContentType = value;
                if (name == "expect") expect = value.IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) != -1;
                if (name == "authorization" && value.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                {
                    var account = Encoding.UTF8.GetString(Convert.FromBase64String(value.Substring(6).Trim()));
                    var sep = account.IndexOf(':');
                    request.BasicUser = sep == -1 ? account : account.Substring(0, sep);
                    request.BasicPassword = sep == -1 ? "" : account.Substring(sep + 1);
                }
            }
            var body = new MemoryStream();
            body.Write(all, end + 4, all.Length - end - 4);
            if (expect && body.Length < length)
            {
                var go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(go, 0, go.Length);
            }
            while (body.Length < length)
            {
                var n = stream.Read(chunk, 0, chunk.Length);
                if (n <= 0) break;
                body.Write(chunk, 0, n);
            }
            request.Body = body.ToArray();
            return request;
        }

        private static int IndexOf(byte[] data, int length, byte[] what)
        {
            for (var i = 0; i + what.Length <= length; i++)
            {
                var j = 0;
                while (j < what.Length && data[i + j] == what[j]) j++;
                if (j == what.Length) return i;
            }
            return -1;
        }
    }
}
