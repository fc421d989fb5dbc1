using A;
using Stubs;

using log4net;

namespace a
{
    // Checks the licence in the settings (key Licence) with the licence server.
    public class LicenceManager<T> where T : SettingsBase, new()
    {
        private readonly static ILog logger = LogManager.GetLogger("LicenceManager");

        private T m_settings;
        private bool m_isTrial;

        public LicenceManager(T settings)
        {
            m_settings = settings;
        }

        // The licence type
        public LicenceType a()
        {
            string licence = m_settings.m_appSettings["Licence"];

            // A missing or blank Licence key counts as unregistered without asking the server, and
            // m_isTrial then keeps its previous value.
            if (string.IsNullOrWhiteSpace(licence))
            {
                return LicenceType.UNREGISTERED;
            }

            // The licence is trimmed before sending, and the call also refreshes m_isTrial, so A()
            // reflects only the latest check.
            if (!LicenceServer.Validate(licence.Trim(), out m_isTrial))
            {
                logger.Warn("The licence server refused the licence");

                return LicenceType.INVALID_LICENCE;
            }

            return LicenceType.ENTERPRISE;
        }

        // Trial version: only what the licence server grants
        public bool A()
        {
            return m_isTrial;
        }

        public static string A(LicenceType licenceType)
        {
            return licenceType.ToString();
        }
    }
}
