using System.Reflection;
using System.ServiceProcess;

namespace A
{
    // The static identity of the service: its assembly, names and description.
    public class ServiceManagerBase : ServiceBase
    {
        private static Assembly s_assembly;
        private static string s_simpleName;
        private static string s_friendlyName;
        private static string s_description;

        public ServiceManagerBase()
        {
            ServiceName = a();
        }

        public static void A(Assembly serviceAssembly)
        {
            s_assembly = serviceAssembly;
        }

        public static void A(string simpleServiceName)
        {
            s_simpleName = simpleServiceName;
        }

        public static void a(string friendlyServiceName)
        {
            s_friendlyName = friendlyServiceName;
        }

        public static void B(string description)
        {
            s_description = description;
        }

        public static Assembly A()
        {
            return s_assembly;
        }

        public static string a()
        {
            return s_simpleName;
        }

        public static string B()
        {
            return s_friendlyName ?? s_simpleName;
        }

        public static string b()
        {
            return s_description;
        }
    }
}
