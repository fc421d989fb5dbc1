using System;
using System.Collections.Generic;
using WebSocketSharp.Server;
using Net2Base.DAO;
using Resources;

namespace Services
{
	public class WebApiHost
	{
		// static member so the single instance can be reached from elsewhere in the program
		private static WebApiHost s_instance = null;

		public static WebApiHost Current()
		{
			return s_instance;
		}

		public WebApiHost(B.ApiConfiguration configuration)
		{
			// Only one host per process: s_instance is never cleared, so a second construction
			// throws even after Stop.
			if (s_instance != null)
			{
				throw new Exception(ResourceStrings.Text13());
			}
			// Set before the interface check, so even a DISABLED host takes the single slot.
			s_instance = this;

			// create webserver and bind it to the IP Address and port specified
			System.Net.IPAddress ipAddress;

			if (configuration.GetInterfaceType() == ServiceAPIInterfaceType.STATIC_IP) {
				ipAddress = System.Net.IPAddress.Parse(ResourceStrings.Text14());
			}
			else if (configuration.GetInterfaceType() == ServiceAPIInterfaceType.LOCALHOST) {
				ipAddress = System.Net.IPAddress.Loopback;
			}
			else {
				logger.Warn(ResourceStrings.Text15());

				// No server exists on this path, so Start must not be called on such a host.
				return;
			}

			// The true argument makes the server use TLS, which needs the certificate set below.
			_HttpServer = new HttpServer(ipAddress, configuration.GetPort(), true);

			string certificationFileName = configuration.GetCertificateFile();

			// A bare file name is looked up in the program folder. A path with a folder is used as
			// given.
			if (String.IsNullOrWhiteSpace(System.IO.Path.GetDirectoryName(certificationFileName))) {
				certificationFileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, certificationFileName);
			}

			if (!System.IO.File.Exists(certificationFileName)) {
				throw new Exception(ResourceStrings.Text16() + certificationFileName + ResourceStrings.Text17());
			}

			_HttpServer.SslConfiguration.ServerCertificate = B.CertificateLoader.Load(certificationFileName, configuration.GetCertificatePassword());
			_HttpServer.SslConfiguration.EnabledSslProtocols = configuration.GetSslProtocols();

			// one configured user that allows remote access to the rest server
			usercredentials = new Dictionary<string, string>();
			// Keyed with the default comparer, so user names match case-sensitively.
			usercredentials[configuration.GetUser()] = configuration.GetPassword(); 

			// prevent anonymous user access
			_HttpServer.AuthenticationSchemes = WebSocketSharp.Net.AuthenticationSchemes.Basic;
			_HttpServer.Realm = ResourceStrings.Text18() + _RestRealm;
			// A null result from the finder rejects the request.
			_HttpServer.UserCredentialsFinder = authReq => GetCredentialFinder(authReq);

			// setup event handlers for the requests we are going to implement
			_HttpServer.OnGet += MainRequestHandler;
			_HttpServer.OnPost += MainRequestHandler;
			_HttpServer.OnPut += MainRequestHandler;
			_HttpServer.OnDelete += MainRequestHandler;
		}

		public void Start()
		{
            _HttpServer.Start();

            logger.Info(ResourceStrings.Text19());
		}

		public void Stop()
		{
			if (_HttpServer != null) {
				try {
					_HttpServer.Stop();
					_HttpServer = null;
				} catch {
				}
			}

            logger.Info(ResourceStrings.Text20());
        }

		private readonly string _RestRealm = ResourceStrings.Text12();

		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(ResourceStrings.Text28());

		// restserver uses webserver
		private HttpServer _HttpServer;

		// simplistic access control
		// initialize the server with useralias and password
		private Dictionary<string, string> usercredentials;

		public EventHandler<HttpRequestEventArgs> RequestReceived;

		private void MainRequestHandler(object sender, HttpRequestEventArgs e)
		{
			try
            {
				string sReport = String.Format(
                    ResourceStrings.Text21(),
                    e.Request.RemoteEndPoint.Address.ToString(), e.Request.RemoteEndPoint.Port);

                logger.Debug(ResourceStrings.Text22() + e.Request.HttpMethod + ResourceStrings.Text23() + e.Request.RawUrl + ResourceStrings.Text24() + sReport + ResourceStrings.Text25());

                // If nothing is attached to RequestReceived, the response keeps its default
                // status.
                RequestReceived?.Invoke(sender, e);
			}
			catch (Exception exc) {
				logger.Error(ResourceStrings.Text26() + exc.ToString());
				// A failing handler gives 500. The stream below is closed either way, so the
				// client always gets a reply.
				e.Response.StatusCode = 500; // internal server error
			}

			// complete the client request
			try {
				e.Response.OutputStream.Close();
			}
			catch {
			}

			logger.DebugFormat(ResourceStrings.Text27(), e.Response.StatusCode);
		}

		// this particular version of REST server is going to depend on basic authentication
		// where the provided user credentials are a configured static list of username+password tuples
		// if username exists, and password matches, then correct.
		private WebSocketSharp.Net.NetworkCredential GetCredentialFinder(System.Security.Principal.IIdentity user)
		{
			logger.DebugFormat(ResourceStrings.Text29(), user.Name);
			// The server compares the returned password with the one the client sent.
			if (usercredentials.ContainsKey(user.Name))
			{
				var pwd = usercredentials[user.Name];
                
				return (new WebSocketSharp.Net.NetworkCredential(user.Name, pwd, _RestRealm)); 
			}
			else
			{
				return null; // no match
			}
		}
	}
}
