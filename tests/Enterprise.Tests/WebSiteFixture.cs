/*
 * Starts the web host as a mono child process on a free loopback port, waits until that port
 * accepts TCP connections, and then lets tests send form-encoded POSTs to it. The process is
 * killed on disposal. The constructor blocks for up to about 30 seconds and throws if the port
 * never opens. BaseUrl and the process handle are set once there and shared by Post and Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Enterprise.Tests
{
    /// <summary>Starts the laid-out web application (run/site, see start.sh) under stubs/WebHost on a free loopback port.</summary>
    public sealed class WebSiteFixture : IDisposable
    {
        readonly Process host;
        public readonly string BaseUrl;

        public WebSiteFixture()
        {
            // Five directory levels above the test output directory is taken as the root that
            // holds run/site.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            string site = Path.Combine(root, "run", "site");
            // Binding port 0 lets the OS choose a free port. The listener is stopped again so the
            // host can bind that port itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            // The arguments passed are the quoted WebHost.exe path, the quoted site directory and
            // the port.
            host = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(site, "bin", "WebHost.exe") + "\" \"" + site + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            // Output and error are drained asynchronously and discarded, so a full pipe buffer
            // cannot stall the host.
            host.OutputDataReceived += (s, e) => { };
            host.ErrorDataReceived += (s, e) => { };
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();
            // Polls up to 60 times, 500 ms apart. The first successful connect means the host is
            // listening and ends the constructor.
            for (int i = 0; i < 60; i++)
            {
                try
                {
                    using (var c = new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(500);
                }
            }
            throw new InvalidOperationException("the web host did not start");
        }

        /// <summary>POSTs form fields to the URL and returns the status code and body.</summary>
        public (int status, string body) Post(string path, string form, string token = null)
        {
            var req = (HttpWebRequest)WebRequest.Create(BaseUrl + path);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.Timeout = 60000;
            if (token != null) req.Headers.Add(HttpRequestHeader.Cookie, "kdservice-sessionid=" + token);
            byte[] data = Encoding.UTF8.GetBytes(form);
            using (var s = req.GetRequestStream()) s.Write(data, 0, data.Length);
            HttpWebResponse resp;
            try { resp = (HttpWebResponse)req.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { resp = (HttpWebResponse)ex.Response; }
            using (resp)
            using (var r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                return ((int)resp.StatusCode, r.ReadToEnd());
        }

        public void Dispose()
        {
            // Killing is best effort. Any exception, such as the process exiting between the check
            // and Kill, is swallowed.
            try { if (!host.HasExited) host.Kill(); } catch { }
        }
    }
}
