using System;
using System.Configuration.Install;
using System.ServiceProcess;

using log4net;

namespace A
{
    // Installs, starts and stops the service through the Windows service manager.
    public static class WindowsServiceControl
    {
        private readonly static ILog logger = LogManager.GetLogger("WindowsServiceControl");

        // Installed
        public static bool A()
        {
            foreach (var s in ServiceController.GetServices())
            {
                if (s.ServiceName == ServiceManagerBase.a())
                {
                    return true;
                }
            }

            return false;
        }

        // Running
        public static bool a()
        {
            using (ServiceController controller = new ServiceController(ServiceManagerBase.a()))
            {
                return controller.Status == ServiceControllerStatus.Running;
            }
        }

        // Install
        public static void B()
        {
            ManagedInstallerClass.InstallHelper(new string[] { ServiceManagerBase.A().Location });
        }

        // Uninstall
        public static void b()
        {
            ManagedInstallerClass.InstallHelper(new string[] { "/u", ServiceManagerBase.A().Location });
        }

        // Start, waiting for it to run
        public static void A(int seconds)
        {
            using (ServiceController controller = new ServiceController(ServiceManagerBase.a()))
            {
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(seconds));
            }

            logger.Info("Service started");
        }

        // Stop, waiting for it to stop
        public static void a(int seconds)
        {
            using (ServiceController controller = new ServiceController(ServiceManagerBase.a()))
            {
                controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(seconds));
            }

            logger.Info("Service stopped");
        }
    }
}
