using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using SilverlightHost;
using TvServiceStandIn;
using Wintellect.Sterling.IsolatedStorage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenbeRia.Silverlight.Play.Tests
{
    // Starts the replacement server on a free loopback port, points the program's HTTP at it through
    // the default proxy, keeps the local store and install state in a fresh folder, and starts the
    // program on the plug-in host as a user would.
    public sealed class TestHost : IDisposable
    {
        // One loopback port for every test's server: the program's one long-lived client (crash
        // reports) takes the proxy setting once, at its first request.
        private static readonly int Port = FreePort();

        private string screen;

        private TestHost(TvServer server, string folder)
        {
            Server = server;
            Folder = folder;
        }

        public TvServer Server { get; private set; }

        public string Folder { get; private set; }

        public HostSession Session { get; private set; }

        // With "\n" line ends on every system, as the tests match whole lines.
        public string Screen
        {
            get { return screen; }
            private set { screen = value.Replace("\r", ""); }
        }

        public static TestHost Start(bool inBrowser = false)
        {
            var host = new TestHost(TvServer.Start("http://127.0.0.1:" + Port), Directory.CreateTempSubdirectory("play").FullName);
            host.UseProxy(host.Server.Address);
            host.Restart(inBrowser);
            return host;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void UseProxy(string address)
        {
            HttpClient.DefaultProxy = new WebProxy(address);
            WebRequest.DefaultWebProxy = new WebProxy(address);
        }

        // Starts the program again on the same folder (the user quit and started it again).
        public void Restart(bool inBrowser = false)
        {
            if (Session != null)
            {
                Session.Dispose();
            }
            IsolatedStorageDriver.RootFolder = Path.Combine(Folder, "store");
            Session = new HostSession(inBrowser, Path.Combine(Folder, "install-state"));
            Screen = Session.Screen();
        }

        public string Run(string command)
        {
            Screen = Session.Run(command);
            return Screen;
        }

        // Signs in from the menu's logon view, as a user does, and waits out the success message.
        public void SignIn(string login, string password)
        {
            Run("click MenuButton");
            Run("click AddCodeButton");
            Run("type LoginBox " + login);
            Run("type PasswordBox " + password);
            Run("click LoginButton");
            Run("wait 2");
        }

        public void Dispose()
        {
            Session.Dispose();
            Server.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
