// Stand-in for the web server (what IIS does for the program): an HttpListener bound to 127.0.0.1 that hands each
// request to ASP.NET (Mono's System.Web) through ApplicationHost.CreateApplicationHost and a SimpleWorkerRequest
// subclass carrying the verb, headers, body, content type and status. Debian's xsp4 does not start on Mono 6.8.
// Usage: mono WebHost.exe <application folder> [port]   (the folder holds Web.config and bin/, this exe among them)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WebHost <application folder> [port]");
                return 2;
            }
            string dir = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", dir);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/ for " + dir);
            while (listener.IsListening)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(host, ctx));
            }
            return 0;
        }

        static void Serve(Host host, HttpListenerContext ctx)
        {
            try
            {
                var req = ctx.Request;
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                var headers = new List<string>();
                foreach (string name in req.Headers.AllKeys)
                {
                    headers.Add(name);
                    headers.Add(req.Headers[name]);
                }
                string query = req.Url.Query.Length > 0 ? req.Url.Query.Substring(1) : "";
                Reply reply = host.Process(req.HttpMethod, req.Url.AbsolutePath, query, body, headers.ToArray());
                ctx.Response.StatusCode = reply.Status;
                for (int i = 0; i + 1 < reply.Headers.Length; i += 2)
                {
                    if (string.Equals(reply.Headers[i], "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                    if (string.Equals(reply.Headers[i], "Content-Type", StringComparison.OrdinalIgnoreCase)) ctx.Response.ContentType = reply.Headers[i + 1];
                    else ctx.Response.AddHeader(reply.Headers[i], reply.Headers[i + 1]);
                }
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try { ctx.Response.StatusCode = 500; } catch { }
            }
            finally
            {
                try { ctx.Response.Close(); } catch { }
            }
        }
    }

    [Serializable]
    public class Reply
    {
        public int Status = 200;
        public string[] Headers = new string[0];
        public byte[] Body = new byte[0];
    }

    /// <summary>Lives in the ASP.NET application domain and runs one request through HttpRuntime.</summary>
    public class Host : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public Reply Process(string verb, string path, string query, byte[] body, string[] headers)
        {
            var wr = new WorkerRequest(path.TrimStart('/'), query, verb, body, headers);
            HttpRuntime.ProcessRequest(wr);
            wr.Done.WaitOne();
            return wr.Reply();
        }
    }

    class WorkerRequest : SimpleWorkerRequest
    {
        readonly string verb;
        readonly byte[] body;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> responseHeaders = new List<string>();
        readonly MemoryStream output = new MemoryStream();
        int status = 200;
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(string page, string query, string verb, byte[] body, string[] headerPairs)
            : base(page, query, TextWriter.Null)
        {
            this.verb = verb;
            this.body = body;
            for (int i = 0; i + 1 < headerPairs.Length; i += 2) headers[headerPairs[i]] = headerPairs[i + 1];
        }

        public Reply Reply()
        {
            return new Reply { Status = status, Headers = responseHeaders.ToArray(), Body = output.ToArray() };
        }

        public override string GetHttpVerbName() { return verb; }
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        public override string GetKnownRequestHeader(int index)
        {
            string value;
            return headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
        }
        public override string GetUnknownRequestHeader(string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : null;
        }
        public override string[][] GetUnknownRequestHeaders()
        {
            var list = new List<string[]>();
            foreach (var kv in headers)
                if (GetKnownRequestHeaderIndex(kv.Key) < 0) list.Add(new[] { kv.Key, kv.Value });
            return list.ToArray();
        }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override int GetPreloadedEntityBodyLength() { return body.Length; }
        public override int GetTotalEntityBodyLength() { return body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        /// <summary>
        /// ReadEntityBody always returns 0 in this stub, because the whole body is handed over up
        /// front through GetPreloadedEntityBody; IIS instead delivers the rest of a body that was
        /// not fully preloaded through this call.
        /// </summary>
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        public override void SendStatus(int statusCode, string statusDescription) { status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value)
        {
            responseHeaders.Add(GetKnownResponseHeaderName(index));
            responseHeaders.Add(value);
        }
        public override void SendUnknownResponseHeader(string name, string value)
        {
            responseHeaders.Add(name);
            responseHeaders.Add(value);
        }
        public override void SendResponseFromMemory(byte[] data, int length) { output.Write(data, 0, length); }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var f = File.OpenRead(filename)) SendResponseFromFile(f.SafeFileHandle.DangerousGetHandle(), offset, length, f);
        }
        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            using (var f = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read)) SendResponseFromFile(handle, offset, length, f);
        }
        void SendResponseFromFile(IntPtr handle, long offset, long length, FileStream f)
        {
            if (length < 0) length = f.Length - offset;
            f.Seek(offset, SeekOrigin.Begin);
            var buffer = new byte[length];
            int read = f.Read(buffer, 0, buffer.Length);
            output.Write(buffer, 0, read);
        }
        public override void EndOfRequest() { Done.Set(); }
    }
}
