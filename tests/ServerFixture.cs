/*
 * Starts the test server as a child process on a free loopback port, waits until it accepts
 * connections, and stops it on Dispose. LogOn gives each caller a separate PSSite session. The
 * static constructor points the user settings folder at a fresh temporary directory before any
 * fixture is built. Parallel runs are switched off, so tests never overlap on process-wide state
 * such as that environment variable, static settings and the clipboard.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DormeMex.ClientLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DormeMex.ClientLibrary.Tests
{
    /// <summary>
    /// Starts the stand-in server (stubs/DormeMexServer, built beside the tests) on a free port;
    /// each test class gets a fresh server with the seed data.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        private readonly Process _server;

        /// <summary>A temporary home for the local user settings: Mono takes ApplicationData from XDG_CONFIG_HOME.</summary>
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "dormemex-tests-" + Guid.NewGuid().ToString("N"));

        static ServerFixture()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
        }

        public string Url { get; private set; }

        public ServerFixture()
        {
            // Binding to port 0 lets the operating system pick a free port, which is read and then
            // released for the server to take.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port;

            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
            string dll = Path.Combine(dir, "stubs", "DormeMexServer", "bin", "Debug", "net10.0", "DormeMexServer.dll");
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls " + Url);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            _server = Process.Start(info);
            // Output is redirected and drained asynchronously by an empty handler, so the server
            // never blocks on a full pipe.
            _server.OutputDataReceived += delegate { };
            _server.BeginOutputReadLine();

            // Polls with a TCP connect every 100 ms. After about 300 failures, roughly 30 s, or
            // once the process has exited, the fixture fails.
            for (int i = 0; ; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port)) break;
                }
                catch (SocketException)
                {
                    if (i > 300 || _server.HasExited) throw new InvalidOperationException("the stand-in server did not start");
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>Logs on as a seeded user, as a calling program does.</summary>
        public PSSite LogOn(string user = "admin", string password = null)
        {
            PSSite site = new PSSite(Url);
            // The password defaults to the user name, as it is for the seeded accounts.
            site.LogOn(user, password ?? user, "DORMEMEX");
            return site;
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited, and the
            // wait is capped at five seconds.
            try { _server.Kill(); } catch (InvalidOperationException) { }
            _server.WaitForExit(5000);
        }
    }
}
