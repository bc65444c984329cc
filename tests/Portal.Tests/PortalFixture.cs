using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using EldeLio;
using EldeLio.Events;
using EldeLio.Models.AdminObjects;
using EldeLio.Providers;
using EldeLio.Utils;
using PortalServer;
using Xunit;

namespace Portal.Tests
{
    /// <summary>
    /// The portal stand-in, started once in this process on 127.0.0.1 (a free port). The providers
    /// reach it through PortalUrlBuilder; the gateway uploads, which go to fixed host names, through
    /// the HttpClient proxy setting, as http_proxy sets it for the app.
    /// </summary>
    public class PortalFixture : IDisposable
    {
        public PortalHost Host { get; }

        public PortalFixture()
        {
            Host = PortalHost.Start(0);
            PortalUrlBuilder.SetHost(Host.Url);
            HttpClient.DefaultProxy = new WebProxy(Host.Url);
        }

        public void Dispose()
        {
            Host.Dispose();
        }

        /// <summary>Starts a provider and waits for its RequestComplete.</summary>
        public static ResponseDataEventArgs<T> Run<T>(ProviderBase<T> provider, Action start)
        {
            var done = new TaskCompletionSource<ResponseDataEventArgs<T>>();
            provider.RequestComplete += (s, e) => done.TrySetResult(e);
            start();
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(20)), "no answer from " + provider.GetType().Name);
            return done.Task.Result;
        }

        public static LoginUserResponseData SignIn(string user, string password)
        {
            var p = new LoginUserProvider();
            return Run(p, () => p.RunAsync(user, password)).Response;
        }
    }

    [CollectionDefinition("portal")]
    public class PortalCollection : ICollectionFixture<PortalFixture>
    {
    }
}
