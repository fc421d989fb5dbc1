/*
 * Defines the possible results of a licence check, and an exception that carries a message
 * together with a flag saying whether the service should stop.
 */
using System;

namespace a
{
    public enum LicenceType
    {
        UNREGISTERED,
        UNREGISTERED_TO_MONITOR,
        INVALID_LICENCE,
        ENTERPRISE
    }

    public class LicenceException : Exception
    {
        private readonly bool m_stopService;

        public LicenceException(string message, bool stopService) : base(message)
        {
            m_stopService = stopService;
        }
    }
}
