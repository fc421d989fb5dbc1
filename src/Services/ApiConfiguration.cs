/*
 * Holds the ServiceAPI settings passed to its constructor and exposes them through getters only,
 * so an instance never changes after it is built.
 */
using System.Security.Authentication;

using Net2Base.DAO;

namespace B
{
    // The configuration of the ServiceAPI: interface, port, certificate, protocols and its one user.
    public class ApiConfiguration
    {
        private ServiceAPIInterfaceType m_interfaceType;
        private int m_port;
        /// <summary>
        /// A relative path resolves against the current working directory when the file is opened.
        /// The tests pass "ServiceAPI.pfx".
        /// </summary>
        private string m_certificateFile;
        private string m_certificatePassword;
        /// <summary>
        /// This is a flags enum, so it can hold several protocols at once.
        /// </summary>
        private SslProtocols m_sslProtocols;
        /// <summary>
        /// The one user name that WebApiHostTests expect Basic authentication to accept, together
        /// with the password below.
        /// </summary>
        private string m_user;
        private string m_password;

        /// <summary>
        /// Nothing is validated here. Null strings and any port number are stored as given.
        /// </summary>
        public ApiConfiguration(ServiceAPIInterfaceType interfaceType, int port, string certificateFile, string certificatePassword,
                                SslProtocols sslProtocols, string user, string password)
        {
            m_interfaceType = interfaceType;
            m_port = port;
            m_certificateFile = certificateFile;
            m_certificatePassword = certificatePassword;
            m_sslProtocols = sslProtocols;
            m_user = user;
            m_password = password;
        }

        public ServiceAPIInterfaceType GetInterfaceType()
        {
            return m_interfaceType;
        }

        public int GetPort()
        {
            return m_port;
        }

        public string GetCertificateFile()
        {
            return m_certificateFile;
        }

        public string GetCertificatePassword()
        {
            return m_certificatePassword;
        }

        public SslProtocols GetSslProtocols()
        {
            return m_sslProtocols;
        }

        public string GetUser()
        {
            return m_user;
        }

        public string GetPassword()
        {
            return m_password;
        }
    }
}
