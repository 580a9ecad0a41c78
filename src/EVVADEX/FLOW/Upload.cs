using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace EVVADEX.FLOW
{
    /// <summary>
    /// Builds a multipart/form-data body fully in memory and POSTs it in one request.
    /// </summary>
    internal static class Upload
    {
        private static readonly Encoding Encoding = Encoding.UTF8;

        public static HttpWebResponse MultipartFormDataPost(UPLOAD_REQ req)
        {
            var postParameters = new Dictionary<string, object>();

            if (req.MD5 == null)
            {
                postParameters.Add(req.Key, new FileParameter(req.UploadData, req.FileFullPath, "application/octet-stream"));
            }
            else
            {
                postParameters.Add(req.Key, new FileParameter(req.UploadData, req.FileFullPath, "application/octet-stream"));
                // Dictionary.Add throws if req.Key is also "URL_FIRMWARE_MD5".
                postParameters.Add("URL_FIRMWARE_MD5", new FileParameter(req.MD5Data, req.MD5, "application/octet-stream"));
            }

            // The boundary is ten dashes plus the GUID as 32 hex digits, 42 characters in all. A
            // random value like this is very unlikely to show up inside the file bytes.
            string formDataBoundary = String.Format("----------{0:N}", Guid.NewGuid());
            string contentType = "multipart/form-data; boundary=" + formDataBoundary;

            byte[] formData = GetMultipartFormData(postParameters, formDataBoundary);

            return PostForm(req.H, req.PostUrl, contentType, formData);
        }

        private static HttpWebResponse PostForm(G h, string postUrl, string contentType, byte[] formData)
        {

            // Returns null when the URL does not give an HttpWebRequest, so callers must check for
            // null.
            if (WebRequest.Create(postUrl) is HttpWebRequest request)
            {
                request.Timeout = h.UPLOAD_TIMEOUT_MTIME;
                // Add these, as we're doing a POST
                request.Method = "POST";
                request.ContentType = contentType;
                request.UserAgent = h.UPLOAD_USER_AGENT;
                request.CookieContainer = new CookieContainer();

                // We need to count how many bytes we're sending. 
                request.ContentLength = formData.Length;

                request.KeepAlive = true;
                request.PreAuthenticate = true;
                request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;

                //Basic Authentication
                request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(h.USER + ":" + h.PASSWORD)));

                // The whole body must be written and the stream closed before GetResponse.
                // ContentLength must equal the bytes written.
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(formData, 0, formData.Length);
                }

                FUNC.FUNC_OUTPUT.CONSOLE(h, "START_UPLOAD");
                // GetResponse throws WebException on error status codes. The caller owns and must
                // dispose the returned response.
                return request.GetResponse() as HttpWebResponse;
            }

            return null;
        }

        /// <summary>
        /// Body layout for two parts: "--B\r\n&lt;headers&gt;\r\n\r\n&lt;data&gt;", then CRLF, then
        /// the second part, then "\r\n--B--\r\n". The CRLF before each later part ends the data of
        /// the part before it.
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

                // File bytes are copied raw, not text-encoded. A null file name falls back to the
                // field name.
                if (param.Value is FileParameter fileToUpload)
                {
                    // Add just the first part of this param, since we will write the file data directly to the Stream
                    string header = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n",
                        boundary,
                        param.Key,
                        fileToUpload.FileName ?? param.Key,
                        fileToUpload.ContentType ?? "application/octet-stream");

                    formDataStream.Write(Encoding.GetBytes(header), 0, Encoding.GetByteCount(header));

                    formDataStream.Write(fileToUpload.File, 0, fileToUpload.File.Length);
                }
                else
                {
                    string postData = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}",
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
            byte[] formData = new byte[formDataStream.Length];
            formDataStream.Read(formData, 0, formData.Length);
            formDataStream.Close();

            return formData;
        }

        /// <summary>
        /// Null name and content type are resolved only when the body is built, not here.
        /// </summary>
        public class FileParameter
        {
            private string _fileName;
            private byte[] _file;
            private string _contentType;

            // Gets or Sets the ContentType of the file to upload.  If null, ContentType will be set to "application/octet-stream"
            public string ContentType
            {
                get => _contentType;
                set => _contentType = value;
            }


            // Gets or sets the name of the file. If null, name will be set to passed "fieldName".
            public string FileName
            {
                get => _fileName;
                set => _fileName = value;
            }


            // Gets or sets the file to upload.
            public byte[] File
            {
                get => _file;
                set => _file = value;
            }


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
        }
    }
}
