/*
 * Builds a multipart/form-data body in memory and POSTs it with Basic authentication using the
 * Default credentials. MultipartFormDataPost creates a boundary, GetMultipartFormData serializes
 * the parameters, and PostForm sends the bytes. FileParameter values become file parts with raw
 * bytes. Every other value is formatted as a text field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using IP_Utility.Parameter;

namespace IP_Utility.Function
{
    internal class Upload
    {
        /// <summary>
        /// 1800000 ms is 30 minutes, which leaves room for large uploads to a slow device.
        /// </summary>
        private const int ReqTimeout = 1800000;
        private static readonly Encoding Encoding = Encoding.UTF8;

        public static HttpWebResponse MultipartFormDataPost(string postUrl, string userAgent,
            Dictionary<string, object> postParameters)
        {
            // The boundary is ten dashes followed by a GUID in "N" format (32 hex digits), so it
            // is very unlikely to appear inside file bytes.
            var formDataBoundary = String.Format("----------{0:N}", Guid.NewGuid());
            string contentType = "multipart/form-data; boundary=" + formDataBoundary;

            byte[] formData = GetMultipartFormData(postParameters, formDataBoundary);
            Console.WriteLine(contentType);

            return PostForm(postUrl, userAgent, contentType, formData);
        }

        private static HttpWebResponse PostForm(string postUrl, string userAgent, string contentType, byte[] formData)
        {
            var request = WebRequest.Create(postUrl) as HttpWebRequest;

            // The "as" cast yields null for URLs that do not create an HttpWebRequest, for example
            // other schemes. The caller then receives null.
            if (request == null)
            {
                return null;
            }
            Console.WriteLine(postUrl);

            request.Timeout = ReqTimeout;
            request.Method = "POST";
            request.ContentType = contentType;
            request.UserAgent = userAgent;
            request.CookieContainer = new CookieContainer();
            // The length must equal the number of bytes written below, and it has to be set before
            // the request stream is opened.
            request.ContentLength = formData.Length;
            request.KeepAlive = true;
            request.PreAuthenticate = true;
            request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;
            // Adding the header directly sends the credentials on the first request, without
            // waiting for a challenge. It uses the system default encoding, not the UTF-8 used for
            // the body.
            request.Headers.Add("Authorization", "Basic " +
                                                 Convert.ToBase64String(
                                                     Encoding.Default.GetBytes(Default.CUser + ":" + Default.CPwd)));


            // Send the form data to the request.
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(formData, 0, formData.Length);
            }

            // The caller owns the response and must close it. Error statuses surface from
            // GetResponse as a WebException.
            return request.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// Each part is written as "--boundary", its headers, a blank line, then the content. Parts
        /// are joined by CRLF, and the body ends with "--boundary--".
        /// </summary>
        private static byte[] GetMultipartFormData(Dictionary<string, object> postParameters, string boundary)
        {
            Stream formDataStream = new MemoryStream();
            bool needsCLRF = false;

            foreach (var param in postParameters)
            {
                // Add a CRLF to allow multiple parameters to be added.
                // Skip it on the first parameter, add it to subsequent parameters.
                if (needsCLRF)
                    formDataStream.Write(Encoding.GetBytes("\r\n"), 0, Encoding.GetByteCount("\r\n"));

                needsCLRF = true;

                // A missing file name falls back to the key, and a missing content type falls back
                // to application/octet-stream.
                var p = param.Value as FileParameter;
                if (p != null)
                {
                    // Add just the first part of this param, since we will write the file data directly to the Stream
                    string header =
                        String.Format(
                            "--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n",
                            boundary,
                            param.Key,
                            p.FileName ?? param.Key,
                            p.ContentType ?? "application/octet-stream");

                    formDataStream.Write(Encoding.GetBytes(header), 0, Encoding.GetByteCount(header));

                    // Write the file data directly to the Stream, rather than serializing it to a string.
                    formDataStream.Write(p.File, 0, p.File.Length);
                }
                else
                {
                    // Any value that is not a FileParameter is written as text through
                    // String.Format, so null becomes empty.
                    string postData =
                        String.Format(
                            "--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}",
                            boundary,
                            param.Key,
                            param.Value);
                    formDataStream.Write(Encoding.GetBytes(postData), 0, Encoding.GetByteCount(postData));
                }
            }

            // Add the end of the request.  Start with a newline
            string footer = "\r\n--" + boundary + "--\r\n";
            formDataStream.Write(Encoding.GetBytes(footer), 0, Encoding.GetByteCount(footer));

            // Dump the Stream into a byte[]
            formDataStream.Position = 0;
            var formData = new byte[formDataStream.Length];
            formDataStream.Read(formData, 0, formData.Length);
            formDataStream.Close();

            return formData;
        }

        #region Nested type: FileParameter

        /// <summary>
        /// Wraps raw file bytes with an optional file name and content type. GetMultipartFormData
        /// recognises this type and writes it as a file part.
        /// </summary>
        public class FileParameter
        {
            public FileParameter(byte[] file) : this(file, null)
            {
            }

            public FileParameter(byte[] file, string filename) : this(file, filename, null)
            {
            }

            public FileParameter(byte[] file, string filename, string contenttype)
            {
                File = file;
                FileName = filename;
                ContentType = contenttype;
            }

            public byte[] File { get; set; }
            public string FileName { get; set; }
            public string ContentType { get; set; }
        }

        #endregion
    }
}
