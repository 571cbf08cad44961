using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DeviceStandIn;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TestXamarinApp.Tests
{
    /// <summary>
    /// One run of the app from its start: a fresh back end on its own port, a fresh local
    /// database under a new home folder, and the console device driven by its commands.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const string Trainer = "asha.rao@example.com";
        public const string TrainerPassword = "train123";

        private readonly WebApplication _server;
        private readonly StringWriter _output = new StringWriter();
        public ConsoleDevice Device { get; }
        public string Home { get; }
        public Server.Store Store => (Server.Store)_server.Services.GetService(typeof(Server.Store));

        public AppSession()
        {
            Home = Directory.CreateTempSubdirectory("txa-").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = Server.BackEnd.Create(new[] { "--urls", $"http://127.0.0.1:{port}", "--data", Path.Combine(AppContext.BaseDirectory, "data.json") });
            _server.StartAsync().Wait();
            Environment.SetEnvironmentVariable("TESTXAMARINAPP_API", $"http://127.0.0.1:{port}/");
            Device = new ConsoleDevice(_output);
            Host.Program.Start(Device);
        }

        /// <summary>
        /// Runs the commands and returns what the device printed for them.
        /// </summary>
        public string Do(params string[] commands)
        {
            var start = _output.GetStringBuilder().Length;
            foreach (var command in commands)
                Device.Execute(command);
            return _output.ToString().Substring(start);
        }

        public string LogIn(string user = Trainer, string password = TrainerPassword) =>
            Do($"set txt_userName {user}", $"set txt_password {password}", "tap btn_login");

        public void Dispose()
        {
            _server.StopAsync().Wait();
            Directory.Delete(Home, true);
        }
    }
}
