using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;

using log4net;

namespace A
{
    // The program's settings, read from the appSettings of its configuration file.
    public class SettingsBase
    {
        private readonly static ILog logger = LogManager.GetLogger("SettingsBase");

        internal readonly NameValueCollection m_appSettings;
        private int m_logFlags;
        private string m_logFile;

        public SettingsBase()
        {
            m_appSettings = ConfigurationManager.AppSettings;

            if (!int.TryParse(m_appSettings["LogFlags"], out m_logFlags))
            {
                m_logFlags = 0;
            }

            m_logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, m_appSettings["LogFile"] ?? "Program.log");

            logger.DebugFormat("Settings read, log file '{0}'", m_logFile);
        }

        // Log flags
        public int c()
        {
            return m_logFlags;
        }

        // Log file path
        public string E()
        {
            return m_logFile;
        }
    }
}
