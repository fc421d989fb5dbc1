/*
 * Loads an X.509 certificate and its private key from a password-protected PKCS#12 file, and logs
 * its subject.
 */
using System.Security.Cryptography.X509Certificates;

using log4net;

namespace B
{
    public static class CertificateLoader
    {
        private readonly static ILog logger = LogManager.GetLogger("CertificateLoader");

        // The certificate in a .pfx file, with its private key
        public static X509Certificate2 Load(string fileName, string password)
        {
            // Exportable lets the private key be exported later. A missing file or a wrong
            // password throws a CryptographicException here, before anything is logged.
            X509Certificate2 certificate = new X509Certificate2(fileName, password, X509KeyStorageFlags.Exportable);

            logger.InfoFormat("Certificate '{0}' loaded from '{1}'", certificate.Subject, fileName);

            return certificate;
        }
    }
}
