/*
 * Reads the Net2 server host and operator credentials from appSettings when constructed, and
 * builds one client for that host. SignUp authenticates that operator and logs either outcome.
 * Dispose signs the client off, so a controller used in a using block always ends with a sign-off.
 */
using System;
using System.Configuration;

using Stubs;

using log4net;

namespace a
{
    // Signs up to the Net2 server (setting Net2Server) with the operator of the settings.
    public class Net2Controller : IDisposable
    {
        private readonly static ILog logger = LogManager.GetLogger("Net2Controller");

        private string m_server;
        private int m_operatorId;
        private string m_operatorPassword;
        private Net2Client m_client;

        public Net2Controller()
        {
            m_server = ConfigurationManager.AppSettings["Net2Server"];
            // A missing or non-numeric Net2OperatorId leaves the id at 0, and SignUp is then tried
            // with operator 0.
            int.TryParse(ConfigurationManager.AppSettings["Net2OperatorId"], out m_operatorId);
            m_operatorPassword = ConfigurationManager.AppSettings["Net2OperatorPassword"];
            m_client = new Net2Client(m_server);
        }

        public bool SignUp()
        {
            if (m_client.SignUp(m_operatorId, m_operatorPassword))
            {
                logger.InfoFormat("Signed up to Net2 server '{0}' as operator {1}", m_server, m_operatorId);

                return true;
            }

            logger.WarnFormat("Net2 server '{0}' refused operator {1}", m_server, m_operatorId);

            return false;
        }

        public string GetClientVersion()
        {
            return m_client.ClientVersion();
        }

        public string GetServerVersion()
        {
            return m_client.ServerVersion();
        }

        // Version of the SDK assembly loaded
        public static string GetSdkVersion()
        {
            // This is the version of the assembly that defines Net2Client as loaded in this
            // process, not anything reported by the server.
            return typeof(Net2Client).Assembly.GetName().Version.ToString();
        }

        public void Dispose()
        {
            // Runs even when SignUp failed or was never called.
            m_client.SignOff();
        }
    }
}
