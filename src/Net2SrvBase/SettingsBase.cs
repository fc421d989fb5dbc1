/*
 * Reads the program's appSettings once at construction. It keeps the collection for subclasses and
 * works out the log flags and the log file path.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;

namespace A
{
    // The program's settings, read from the appSettings of its configuration file.
    public class SettingsBase
    {
        /// <summary>
        /// Subclasses read their own keys from this collection.
        /// </summary>
        internal readonly NameValueCollection m_appSettings;
        private int m_logFlags;
        private string m_logFile;

        public SettingsBase()
        {
            m_appSettings = ConfigurationManager.AppSettings;

            // A missing or non-integer LogFlags value leaves the flags at 0.
            int.TryParse(m_appSettings["LogFlags"], out m_logFlags);

            // A relative name is placed in the program's base directory, and the default is
            // Program.log there. An absolute LogFile replaces the base directory, because
            // Path.Combine keeps a rooted second part.
            m_logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, m_appSettings["LogFile"] ?? "Program.log");
        }

        public int GetLogFlags()
        {
            return m_logFlags;
        }

        public string GetLogFile()
        {
            return m_logFile;
        }
    }
}
