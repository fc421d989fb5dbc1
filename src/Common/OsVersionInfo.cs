/*
 * Maps Environment.OSVersion to a Windows release name where the NT version is known, and
 * otherwise falls back to the runtime's version text.
 */
using System;

namespace a
{
    public class OsVersionInfo
    {
        /// <summary>
        /// This value is captured when the instance is created, and each method reads this copy.
        /// </summary>
        private OperatingSystem m_os = Environment.OSVersion;

        // The Windows release name, else the version text
        public string GetReleaseName()
        {
            Version v = m_os.Version;

            if (m_os.Platform == PlatformID.Win32NT)
            {
                // NT 6.1 is shared by a desktop and a server release, so both names are returned
                // together.
                if (v.Major == 6 && v.Minor == 1)
                {
                    return "7/2008R2";
                }
                if (v.Major == 6 && v.Minor == 2)
                {
                    return "8/2012";
                }
                if (v.Major == 6 && v.Minor == 3)
                {
                    return "8.1/2012R2";
                }
                // Any 10.x counts as Windows 10, whatever its minor version or build.
                if (v.Major == 10)
                {
                    return "Windows 10";
                }
            }

            // Non-NT platforms, and versions such as 6.0, fall through to here.
            return m_os.VersionString;
        }

        public override string ToString()
        {
            return m_os.VersionString;
        }

        public static string GetArchitecture()
        {
            // Reports the bitness of the operating system, not of the current process.
            return Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
        }
    }
}
