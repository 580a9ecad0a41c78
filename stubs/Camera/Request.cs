// Stand-in device for IP_Utility's tests and lab runs (not a real device).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Camera
{
    /// <summary>
    /// An HTTP request as the stand-in device reads it: GET /cgi-bin/{cgi}?USER=..&amp;PWD=..&amp;NAME[=value]...
    /// or the multipart POST of an upload.
    /// </summary>
    internal sealed class Request
    {
        public Request(string method, string target)
        {
            Method = method;
            var q = target.IndexOf('?');
            Path = q == -1 ? target : target.Substring(0, q);
            Query = new List<KeyValuePair<string, string>>();
            if (q == -1) return;
            foreach (var part in target.Substring(q + 1).Split('&').Where(p => p.Length > 0))
            {
                var eq = part.IndexOf('=');
                Query.Add(eq == -1
                    ? new KeyValuePair<string, string>(Uri.UnescapeDataString(part), null)
                    : new KeyValuePair<string, string>(Uri.UnescapeDataString(part.Substring(0, eq)),
                        Uri.UnescapeDataString(part.Substring(eq + 1))));
            }
        }

        public string Method { get; }
        public string Path { get; }

        /// <summary>Query items in their order; the value is null for a name without "=".</summary>
        public List<KeyValuePair<string, string>> Query { get; }

        /// <summary>Account of the "Authorization: Basic" header, null when none.</summary>
        public string BasicUser { get; set; }

        public string BasicPassword { get; set; }
        public string ContentType { get; set; }
        public byte[] Body { get; set; }

        /// <summary>Value of a query item ("" when given without "="), null when absent.</summary>
        public string Value(string name)
        {
            foreach (var item in Query.Where(item => item.Key == name))
            {
                return item.Value ?? "";
            }
            return null;
        }
    }
}
