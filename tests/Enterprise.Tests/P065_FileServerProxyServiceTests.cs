/*
 * Checks the file server proxy's chunked upload and part-by-part download against an HttpListener
 * on loopback that plays the file server's REST service. LoopbackProxy overrides the server list,
 * so Init points the proxy at that listener. The listener's worker thread records each upload
 * chunk's size, last flag and file id, and appends the bytes to one stream that part requests then
 * read back 1 MB at a time. Each transfer test calls Init before uploading and disposes the
 * listener before deleting its temp file. A further test checks that the service container builds
 * this assembly's upload/download service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P065_FileServerProxyServiceTests
    {
        // The file server's REST service (FileService.svc, an outside web application) is played on
        // loopback by an HttpListener that keeps the chunks it is sent and serves them back by part.
        sealed class LoopbackFileServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            readonly Thread worker;
            public readonly int Port;
            public readonly List<Tuple<int, bool, string>> Chunks = new List<Tuple<int, bool, string>>(); // size, last, newFileId
            /// <summary>
            /// All uploaded bytes in arrival order, regardless of newFileId, so each server
            /// instance holds exactly one file.
            /// </summary>
            readonly MemoryStream stored = new MemoryStream();

            public LoopbackFileServer()
            {
                // Port 0 lets the OS pick a free loopback port, which is then released for the
                // HttpListener to bind.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener.Prefixes.Add("http://127.0.0.1:" + Port + "/fs/");
                listener.Start();
                // A background thread, so a wait inside GetContext never keeps the test process
                // alive.
                worker = new Thread(Serve) { IsBackground = true };
                worker.Start();
            }

            void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    // GetContext throws once Dispose stops the listener, and the worker then
                    // returns.
                    try { c = listener.GetContext(); } catch { return; }
                    var q = c.Request.QueryString;
                    string body;
                    // Requests whose path ends in /UploadOnly/ are uploads; every other request is
                    // treated as a part read.
                    if (c.Request.Url.AbsolutePath.EndsWith("/UploadOnly/"))
                    {
                        var ms = new MemoryStream();
                        c.Request.InputStream.CopyTo(ms);
                        // The query carries the chunk's last flag and the newFileId it targets; a
                        // first chunk that sends no id is recorded as null.
                        Chunks.Add(Tuple.Create((int)ms.Length, bool.Parse(q["last"]), q["newFileId"]));
                        stored.Write(ms.ToArray(), 0, (int)ms.Length);
                        // Always answers success with file id F065 and echoes the filename query
                        // back as Location.
                        body = "{\"UploadOnlyResult\":{\"Success\":true,\"FileId\":\"F065\",\"Location\":\"" + q["filename"] + "\"}}";
                    }
                    else // getFileByPart: 1 MB per part from startIndex
                    {
                        byte[] all = stored.ToArray();
                        int start = int.Parse(q["startIndex"]);
                        byte[] part = all.Skip(start).Take(1024 * 1024).ToArray();
                        // For the 2.5 MB file, start 0 returns the first 1048576 bytes with next
                        // index 1048576. Start 2097152 returns the last 524288 bytes, and IsLast
                        // is true because 2097152 + 524288 reaches 2621440.
                        bool last = start + part.Length >= all.Length;
                        body = "{\"GetFileByPartResult\":{\"Success\":true,\"FilePart\":\"" + Convert.ToBase64String(part)
                            + "\",\"StartIndex\":" + (start + part.Length) + ",\"IsLast\":" + (last ? "true" : "false")
                            + ",\"FileRealSize\":" + all.Length + "}}";
                    }
                    byte[] answer = System.Text.Encoding.UTF8.GetBytes(body);
                    c.Response.ContentType = "application/json";
                    c.Response.OutputStream.Write(answer, 0, answer.Length);
                    // Closing the response sends it, and the loop goes back to wait for the next
                    // request.
                    c.Response.Close();
                }
            }

            public void Dispose() { listener.Stop(); }
        }

        // The proxy reads its file servers from the BOS_FileServerAdr records; here one record names the loopback server.
        sealed class LoopbackProxy : IISFileServerProxy
        {
            readonly int port;
            public LoopbackProxy(int port) { this.port = port; }

            /// <summary>
            /// Builds one server record by hand with the property names the proxy reads; all values
            /// are strings except Id, Used and ENABLE.
            /// </summary>
            protected override DynamicObject[] GetFileServerList(Context ctx)
            {
                var type = new DynamicObjectType("BOS_FileServerAdr");
                foreach (string p in new[] { "FSCHEME", "FFILESERVERHOST", "FPORT", "FVIRDIR", "FALLETRAHOST" })
                    type.RegisterSimpleProperty(p, typeof(string));
                type.RegisterSimpleProperty("Id", typeof(int));
                type.RegisterSimpleProperty("Used", typeof(bool));
                type.RegisterSimpleProperty("ENABLE", typeof(bool)); // the forbid flag: false = enabled
                var server = new DynamicObject(type);
                server["Id"] = 1;
                server["FSCHEME"] = "http";
                server["FFILESERVERHOST"] = "127.0.0.1";
                server["FPORT"] = port.ToString();
                server["FVIRDIR"] = "fs";
                server["FALLETRAHOST"] = "*";
                server["Used"] = true;
                server["ENABLE"] = false;
                return new[] { server };
            }
        }

        [Fact]
        public void AFileUploadedInChunksToTheFileServerComesBackWholeByPart()
        {
            byte[] data = new byte[2 * 1024 * 1024 + 512 * 1024]; // 2.5 MB: chunks of 1 MB, 1 MB, 0.5 MB
            new Random(65).NextBytes(data);
            string local = Path.Combine(Path.GetTempPath(), "p065_" + Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(local, data);
            try
            {
                using (var server = new LoopbackFileServer())
                {
                    // DBId is set on the context that the proxy is initialised with and that the
                    // upload carries.
                    var ctx = new Context { DBId = "p065" };
                    var proxy = new LoopbackProxy(server.Port);
                    // Init reads the server list through the override, so it must run before any
                    // upload or download.
                    proxy.Init(ctx);

                    FileUploadOnlyResult up = proxy.UploadOnly(new TFileInfo { CTX = ctx, FilePath = local });
                    Assert.True(up.Success);
                    Assert.Equal("F065", up.FileId);
                    Assert.Equal(new[] { 1048576, 1048576, 524288 }, server.Chunks.Select(c => c.Item1));
                    Assert.Equal(new[] { false, false, true }, server.Chunks.Select(c => c.Item2));
                    // the first chunk asks for a new file, the next ones append to the id the server gave
                    Assert.Equal(new[] { "", "F065", "F065" }, server.Chunks.Select(c => c.Item3 ?? ""));

                    var tFile = new TFileInfo { CTX = ctx, FileId = up.FileId };
                    // FileServerId 1 matches the record's Id, which selects the loopback server
                    // for the part reads.
                    var kFile = new KDFile { ID = up.FileId, FileServerId = 1 };
                    var got = new MemoryStream();
                    FileDownloadResult part = proxy.GetFileByPart(tFile, kFile);
                    int parts = 1;
                    // Each answer's StartIndex is fed back as the next request's start until
                    // IsLast is set; the 2.5 MB file takes three reads.
                    while (true)
                    {
                        Assert.True(part.Success);
                        byte[] bytes = Convert.FromBase64String(part.FilePart);
                        got.Write(bytes, 0, bytes.Length);
                        if (part.IsLast) break;
                        tFile.StartIndex = part.StartIndex;
                        part = proxy.GetFileByPart(tFile, kFile);
                        parts++;
                    }
                    Assert.Equal(3, parts);
                    Assert.True(data.SequenceEqual(got.ToArray()));
                }
            }
            finally
            {
                File.Delete(local);
            }
        }

        [Fact]
        public void TheFileServiceContainerCreatesThisAssemblysUpDownloadServiceByName()
        {
            // IsType requires exactly UpDownloadService, so a subclass would fail the check.
            IUpDownloadService service = FileServiceContainer.GetUpDownloadService();
            Assert.IsType<UpDownloadService>(service);
        }

        [Fact]
        public void AFileOfWholeChunksIsUploadedWithItsLastChunkMarkedLast()
        {
            byte[] data = new byte[2 * 1024 * 1024]; // exactly two 1 MB chunks
            new Random(652).NextBytes(data);
            string local = Path.Combine(Path.GetTempPath(), "p065_" + Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(local, data);
            try
            {
                using (var server = new LoopbackFileServer())
                {
                    var ctx = new Context { DBId = "p065" };
                    var proxy = new LoopbackProxy(server.Port);
                    proxy.Init(ctx);

                    FileUploadOnlyResult up = proxy.UploadOnly(new TFileInfo { CTX = ctx, FilePath = local });

                    Assert.True(up.Success);
                    Assert.Equal(new[] { 1048576, 1048576 }, server.Chunks.Select(c => c.Item1));
                    // A size that is an exact multiple of 1 MB sends no empty trailing chunk; the
                    // second full chunk carries the last flag.
                    Assert.Equal(new[] { false, true }, server.Chunks.Select(c => c.Item2));
                }
            }
            finally
            {
                File.Delete(local);
            }
        }
    }
}
