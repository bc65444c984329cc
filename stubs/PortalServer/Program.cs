// Stand-in for the company's portal web API ({host}/bni/{route}, see EldeLio.Utils.PortalUrlBuilder)
// and for its gateway data server (/BinPost.ashx, see EldeLio.Gateways.GatewayUploadUtils), which
// are not here. Listens on 127.0.0.1 only; its data comes from portal-data.json.
//   dotnet run --project stubs/PortalServer -- --port 5080 [--data path/to/portal-data.json]
// The app reaches it with PortalUrlBuilder.SetHost("http://127.0.0.1:5080"); the gateway uploads,
// which go to fixed host names, reach it through http_proxy=http://127.0.0.1:5080 (it accepts
// absolute-form request targets).
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace PortalServer
{
    public class PortalHost : IDisposable
    {
        private WebApplication m_app;
        public Portal Portal { get; private set; }
        public int Port { get; private set; }
        public string Url => "http://127.0.0.1:" + Port;

        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "portal-data.json");

        /// <summary>Starts the stand-in on 127.0.0.1; port 0 takes a free one.</summary>
        public static PortalHost Start(int port, string dataFile = null, bool logRequests = false)
        {
            var host = new PortalHost();
            host.Portal = new Portal(PortalStore.Load(dataFile ?? DefaultDataFile)) { LogRequests = logRequests };
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            host.m_app = builder.Build();
            host.m_app.Run(host.Portal.Handle);
            host.m_app.StartAsync().GetAwaiter().GetResult();
            var address = host.m_app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
                .Features.Get<IServerAddressesFeature>().Addresses.First();
            host.Port = new Uri(address).Port;
            return host;
        }

        public void Dispose()
        {
            m_app?.StopAsync().GetAwaiter().GetResult();
        }

        public static void Main(string[] args)
        {
            int port = 5080;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--data") data = args[i + 1];
            }
            using (var host = Start(port, data, true))
            {
                Console.WriteLine("Portal stand-in listening on " + host.Url + " (Ctrl+C stops it)");
                host.m_app.WaitForShutdown();
            }
        }
    }
}
