/*
 * The program's entry point and settings for the Net2 service. Main registers the service identity
 * and logic, then passes the command line to HandleMain. Settings turns the ServiceApi* keys into
 * one ApiConfiguration when constructed. Logic builds the web host on start and runs it unless the
 * interface is DISABLED.
 */
using System;
using System.ComponentModel;
using System.Security.Authentication;

using A;
using B;
using Net2Base.DAO;
using Net2SrvBase;
using Services;

using log4net;

namespace Net2Service
{
    public class Program : BaseProgram<Settings>
    {
        public static void Main(string[] args)
        {
            // The arguments are the assembly, simple name, friendly name and description. The help
            // output in ProgramTests starts with the friendly name.
            SetService(typeof(Program).Assembly, "Net2Service", "Net2 Service", "Works beside the Net2 access-control server and hosts its ServiceAPI");
            SetLogic(new Logic());
            HandleMain(args);
        }
    }

    public class Settings : SettingsBase
    {
        private ApiConfiguration m_apiConfiguration;

        public Settings()
        {
            // The enums are parsed ignoring case, so "localhost" gives LOCALHOST, and SslProtocols
            // also accepts a comma list such as "Tls11, Tls12". A missing or malformed enum or
            // port value throws here, so a bad config makes constructing Settings fail.
            m_apiConfiguration = new ApiConfiguration(
                (ServiceAPIInterfaceType)Enum.Parse(typeof(ServiceAPIInterfaceType), m_appSettings["ServiceApiInterface"], true),
                int.Parse(m_appSettings["ServiceApiPort"]),
                m_appSettings["ServiceApiCertificate"],
                m_appSettings["ServiceApiCertificatePassword"],
                (SslProtocols)Enum.Parse(typeof(SslProtocols), m_appSettings["ServiceApiSslProtocols"], true),
                m_appSettings["ServiceApiUser"],
                m_appSettings["ServiceApiPassword"]);
        }

        public ApiConfiguration GetApiConfiguration()
        {
            return m_apiConfiguration;
        }
    }

    public class Logic : BaseLogic<Settings>
    {
        private readonly static ILog logger = LogManager.GetLogger("Logic");

        private WebApiHost m_webApiHost;

        protected override void CustomStart()
        {
            ApiConfiguration configuration = m_settings.GetApiConfiguration();

            // The host is created whatever the interface type, but it is only started when the
            // type is not DISABLED.
            m_webApiHost = new WebApiHost(configuration);

            if (configuration.GetInterfaceType() != ServiceAPIInterfaceType.DISABLED)
            {
                m_webApiHost.Start();
            }

            logger.Info("Logic started");
        }

        protected override void CustomStop()
        {
            if (m_webApiHost != null)
            {
                m_webApiHost.Stop();
                // Clearing the field makes a second CustomStop do nothing.
                m_webApiHost = null;
            }
        }
    }

    /// <summary>
    /// RunInstaller(true) is what lets InstallHelper find this installer in the assembly.
    /// </summary>
    [RunInstaller(true)]
    public class Installer : ServiceInstallerBase<Settings>
    {
    }
}
