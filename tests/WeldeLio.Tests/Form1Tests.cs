using System.Net;
using System.Net.Sockets;
using Xunit;

namespace WeldeLio.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void UnreachableServiceIsLogged()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var log = FormRunner.Click($"http://localhost:{port}/", "demo", "demo", "buttonCalcParcel",
                text => text.Contains("Exception"));

            Assert.Contains("System.Net.Http.HttpRequestException", log);
        }
    }
}
