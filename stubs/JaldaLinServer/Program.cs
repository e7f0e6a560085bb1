// A stand-in for the JaldaLin server (client start pages and web-call endpoints), which can't be had here.
// It listens on 127.0.0.1 only and:
//  - serves the files of a pages folder (GET /, /index.html, /families.html, ...; html/js/css/json with
//    their content types);
//  - stores and serves the files that the companion's web calls (WebClientService through WebApiClient)
//    upload and download, keyed by the URL path under /files/:
//      POST /files/<path> with multipart/form-data (the "file" part, as WebApiClient sends an upload)
//        stores the part's bytes as <storageFolder>/<path> and answers an OperationResult JSON
//        {"success":true,...};
//      GET /files/<path>, or POST /files/<path> with a non-multipart body (a download with a request body),
//        answers the stored bytes with a Content-Disposition file name, which WebApiClient streams into the
//        download file; 404 when nothing is stored there.
//    WebApiClient appends a '/' to the call address (UriExtensions.CombineWith), so a trailing '/' is ignored.
// Usage: mono JaldaLinServer.exe <port> <pagesFolder> <storageFolder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace JaldaLin.Server.StandIn
{
    /// <summary>
    /// The JaldaLin server stand-in: an HttpListener on 127.0.0.1 serving pages and web-call files.
    /// </summary>
    internal static class Program
    {
        private const string FilesPrefix = "/files/";

        private static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".html", "text/html; charset=utf-8" },
            { ".htm", "text/html; charset=utf-8" },
            { ".js", "application/javascript; charset=utf-8" },
            { ".css", "text/css; charset=utf-8" },
            { ".json", "application/json; charset=utf-8" },
            { ".txt", "text/plain; charset=utf-8" },
            { ".svg", "image/svg+xml" },
            { ".png", "image/png" },
            { ".ico", "image/x-icon" },
        };

        private static string _pagesFolder;
        private static string _storageFolder;

        private static int Main(string[] args)
        {
            if (args.Length != 3 || !int.TryParse(args[0], out var port) || port <= 0 || port > 65535)
            {
                Console.Error.WriteLine("Usage: JaldaLinServer.exe <port> <pagesFolder> <storageFolder>");
                return 2;
            }

            _pagesFolder = Path.GetFullPath(args[1]);
            _storageFolder = Path.GetFullPath(args[2]);
            if (!Directory.Exists(_pagesFolder))
            {
                Console.Error.WriteLine($"The pages folder '{_pagesFolder}' does not exist.");
                return 2;
            }

            Directory.CreateDirectory(_storageFolder);

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"JaldaLin server stand-in listening on http://127.0.0.1:{port}/ (pages: {_pagesFolder}, storage: {_storageFolder})");

            while (listener.IsListening)
            {
                var context = listener.GetContext();
                Task.Run(() => Handle(context));
            }

            return 0;
        }

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                if (path.StartsWith(FilesPrefix, StringComparison.Ordinal))
                {
                    var storedFile = ResolveUnder(_storageFolder, path.Substring(FilesPrefix.Length).TrimEnd('/'));
                    var contentType = request.ContentType ?? string.Empty;
                    if (storedFile == null)
                    {
                        response.StatusCode = 404;
                    }
                    else if (request.HttpMethod == "POST" && contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                    {
                        StoreUpload(request, response, storedFile);
                    }
                    else if (request.HttpMethod == "GET" || request.HttpMethod == "POST")
                    {
                        request.InputStream.CopyTo(Stream.Null);
                        ServeFile(response, storedFile, asDownload: true);
                    }
                    else
                    {
                        response.StatusCode = 405;
                    }
                }
                else if (request.HttpMethod == "GET")
                {
                    var page = path == "/" ? "index.html" : path.TrimStart('/');
                    ServeFile(response, ResolveUnder(_pagesFolder, page), asDownload: false);
                }
                else
                {
                    response.StatusCode = 405;
                }
            }
            catch (Exception error)
            {
                Console.Error.WriteLine($"{request.HttpMethod} {request.Url}: {error.Message}");
                try
                {
                    response.StatusCode = 500;
                }
                catch (ObjectDisposedException)
                {
                    // HttpListener has already answered this request itself (e.g. 411 for a body without a length).
                }
            }

            Console.WriteLine($"{request.HttpMethod} {request.Url.AbsolutePath} -> {response.StatusCode}");
            try
            {
                response.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Stores the file part of a multipart/form-data upload (the part whose Content-Disposition carries a
        /// file name) and answers the OperationResult JSON that WebApiClient parses.
        /// </summary>
        private static void StoreUpload(HttpListenerRequest request, HttpListenerResponse response, string storedFile)
        {
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }

            var boundary = request.ContentType.Split(';')
                .Select(parameter => parameter.Trim())
                .Where(parameter => parameter.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase))
                .Select(parameter => parameter.Substring("boundary=".Length).Trim('"'))
                .FirstOrDefault();
            var filePart = boundary == null ? null : ReadFilePart(body, Encoding.ASCII.GetBytes("--" + boundary));
            if (filePart == null)
            {
                WriteJson(response, 400, "{\"success\":false,\"errors\":[{\"message\":\"The upload has no file part.\"}]}");
                return;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(storedFile));
            File.WriteAllBytes(storedFile, filePart);
            WriteJson(response, 200, "{\"success\":true,\"errors\":[],\"data\":null,\"metadata\":null}");
        }

        /// <summary>
        /// Returns the body of the first part whose headers name a file, or null.
        /// </summary>
        private static byte[] ReadFilePart(byte[] body, byte[] delimiter)
        {
            var headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            var position = IndexOf(body, delimiter, 0);
            while (position >= 0)
            {
                var partStart = position + delimiter.Length;
                var next = IndexOf(body, delimiter, partStart);
                if (next < 0)
                {
                    return null;
                }

                var headersEnd = IndexOf(body, headerEnd, partStart);
                if (headersEnd >= 0 && headersEnd < next)
                {
                    var headers = Encoding.UTF8.GetString(body, partStart, headersEnd - partStart);
                    var hasFileName = headers.Split('\n').Any(line =>
                        line.TrimStart().StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase) &&
                        line.IndexOf("filename", StringComparison.OrdinalIgnoreCase) >= 0);
                    if (hasFileName)
                    {
                        var contentStart = headersEnd + headerEnd.Length;
                        var contentLength = next - 2 - contentStart; // the part ends with CRLF before the delimiter
                        var content = new byte[Math.Max(0, contentLength)];
                        Array.Copy(body, contentStart, content, 0, content.Length);
                        return content;
                    }
                }

                position = next;
            }

            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (var index = start; index <= data.Length - pattern.Length; index++)
            {
                var match = true;
                for (var offset = 0; offset < pattern.Length && match; offset++)
                {
                    match = data[index + offset] == pattern[offset];
                }

                if (match)
                {
                    return index;
                }
            }

            return -1;
        }

        private static void ServeFile(HttpListenerResponse response, string file, bool asDownload)
        {
            if (file == null || !File.Exists(file))
            {
                response.StatusCode = 404;
                return;
            }

            response.StatusCode = 200;
            if (asDownload)
            {
                response.ContentType = "application/octet-stream";
                response.AddHeader("Content-Disposition", "attachment; filename*=UTF-8''" + Uri.EscapeDataString(Path.GetFileName(file)));
            }
            else
            {
                response.ContentType = ContentTypes.TryGetValue(Path.GetExtension(file), out var contentType) ? contentType : "application/octet-stream";
            }

            using (var stream = File.OpenRead(file))
            {
                response.ContentLength64 = stream.Length;
                stream.CopyTo(response.OutputStream);
            }
        }

        private static void WriteJson(HttpListenerResponse response, int statusCode, string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            response.StatusCode = statusCode;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Maps a URL path to a file under the given folder; null when it is empty or leaves the folder.
        /// </summary>
        private static string ResolveUnder(string folder, string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                return null;
            }

            var fullPath = Path.GetFullPath(Path.Combine(folder, relativePath.Replace('/', Path.DirectorySeparatorChar)));
            return fullPath.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? fullPath : null;
        }
    }
}
