using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;

using B;
using Net2Base.DAO;
using Services;

using Xunit;

namespace Tests
{
    // WebApiHost over HTTPS on 127.0.0.1, with the test certificate ServiceAPI.pfx.
    public class WebApiHostTests
    {
        private static HttpStatusCode Get(int port, string user, string password, out string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://127.0.0.1:" + port + "/doors");
            // Basic authentication is the Base64 of the ASCII text "user:password", for example
            // "api:secret".
            request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(user + ":" + password));
            // Accepting any server certificate means the test certificate does not have to be
            // trusted on the machine.
            request.ServerCertificateValidationCallback = delegate { return true; };
            body = "";

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    body = reader.ReadToEnd();
                    return response.StatusCode;
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                return ((HttpWebResponse)e.Response).StatusCode;
            }
        }

        [Fact]
        public void ServesTheConfiguredUserOnlyAndRefusesASecondInstance()
        {
            // Port 0 lets the OS choose a free port. The listener is stopped again so that the
            // host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // ServiceAPI.pfx with password "test" is opened relative to the working directory.
            ApiConfiguration configuration = new ApiConfiguration(ServiceAPIInterfaceType.LOCALHOST, port, "ServiceAPI.pfx", "test", SslProtocols.Tls12, "api", "secret");
            WebApiHost host = new WebApiHost(configuration);
            host.Start();

            try
            {
                string body;
                // The handler is set after Start, and the test expects each request to use
                // whichever handler is set when it arrives.
                host.RequestReceived = (sender, e) =>
                {
                    byte[] reply = Encoding.UTF8.GetBytes("hello " + e.Request.RawUrl);
                    e.Response.ContentLength64 = reply.Length;
                    e.Response.OutputStream.Write(reply, 0, reply.Length);
                };

                Assert.Equal(HttpStatusCode.OK, Get(port, "api", "secret", out body));
                Assert.Equal("hello /doors", body);
                // A wrong password must be answered with 401.
                Assert.Equal(HttpStatusCode.Unauthorized, Get(port, "api", "wrong", out body));

                host.RequestReceived = (sender, e) => { throw new InvalidOperationException("handler failed"); };
                // A handler that throws must come back to the client as 500.
                Assert.Equal(HttpStatusCode.InternalServerError, Get(port, "api", "secret", out body));

                // Assert.Throws matches the exact type, so this passes only if plain
                // System.Exception is thrown.
                Assert.Throws<Exception>(() => new WebApiHost(configuration));
            }
            finally
            {
                // The host is stopped even when an assertion above fails, which frees the port.
                host.Stop();
            }
        }
    }
}
