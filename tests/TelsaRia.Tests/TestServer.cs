using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using FirebaseServer;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelsaRia.Tests
{
    static class TestServer
    {
        /// <summary>
        /// Starts the stand-in database on a free port, with the given data or else the shipped
        /// sample, and points the app at it.
        /// </summary>
        public static DatabaseServer Start(string json = null)
        {
            var server = new DatabaseServer(FreePort(), JObject.Parse(json ?? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample-data.json"))));
            Environment.SetEnvironmentVariable("TELSARIA_DB_URL", server.Url);
            return server;
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
