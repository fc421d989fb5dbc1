/*
 * Holds the process-wide identity of the Windows service in static fields: the assembly, simple
 * name, friendly name and description. The setters must run before any instance is built, because
 * the constructor copies the simple name into ServiceName. WindowsServiceControl reads the same
 * static values to find and install the service.
 */
using System.Reflection;
using System.ServiceProcess;

namespace A
{
    // The static identity of the service: its assembly, names and description.
    public class ServiceManagerBase : ServiceBase
    {
        /// <summary>
        /// Its Location is the file path handed to the installer in WindowsServiceControl.
        /// </summary>
        private static Assembly s_assembly;
        private static string s_simpleName;
        private static string s_friendlyName;
        private static string s_description;

        public ServiceManagerBase()
        {
            // This reads the name once. A later SetServiceName does not rename an instance that
            // already exists.
            ServiceName = GetServiceName();
        }

        public static void SetServiceAssembly(Assembly serviceAssembly)
        {
            s_assembly = serviceAssembly;
        }

        public static void SetServiceName(string simpleServiceName)
        {
            s_simpleName = simpleServiceName;
        }

        public static void SetFriendlyName(string friendlyServiceName)
        {
            s_friendlyName = friendlyServiceName;
        }

        public static void SetDescription(string description)
        {
            s_description = description;
        }

        public static Assembly GetServiceAssembly()
        {
            return s_assembly;
        }

        public static string GetServiceName()
        {
            return s_simpleName;
        }

        public static string GetFriendlyName()
        {
            // For example, after only SetServiceName("Net2Service") this returns "Net2Service".
            return s_friendlyName ?? s_simpleName;
        }

        public static string GetDescription()
        {
            return s_description;
        }
    }
}
