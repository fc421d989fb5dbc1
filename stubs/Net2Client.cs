// Stand-in for the Net2 access-control server and its client SDK (a server that commands door
// controllers), which can't be had here. It runs in-process: sign-up succeeds only when the host
// is this machine and the operator id and password stand in Net2Operators.txt beside the program.
using System;
using System.IO;
using System.Net;

namespace Stubs
{
    public class Net2Client
    {
        private string m_host;
        private bool m_signedUp;

        public Net2Client(string host)
        {
            m_host = host;
        }

        public bool SignUp(int operatorId, string password)
        {
            m_signedUp = IsThisMachine(m_host) && IsOperator(operatorId, password);

            return m_signedUp;
        }

        public void SignOff()
        {
            m_signedUp = false;
        }

        public string ClientVersion()
        {
            return "Net2 client stand-in 1.0";
        }

        public string ServerVersion()
        {
            return m_signedUp ? "Net2 server stand-in 1.0" : "not signed up";
        }

        private static bool IsThisMachine(string host)
        {
            IPAddress address;

            return string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
        }

        // Net2Operators.txt: one operator a line, "id password"; '#' starts a comment.
        private static bool IsOperator(int operatorId, string password)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Net2Operators.txt")))
            {
                string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);

                if (parts.Length == 2 && !parts[0].StartsWith("#") && parts[0] == operatorId.ToString() && parts[1].Trim() == password)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
