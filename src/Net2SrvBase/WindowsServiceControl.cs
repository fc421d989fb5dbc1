/*
 * Installs, queries, starts and stops the service through the Windows service manager. Every
 * method finds the service by the name and assembly held in ServiceManagerBase, so those must be
 * set before any of these calls.
 */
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

        public static bool IsInstalled()
        {
            // Compares the names with exact, case-sensitive string equality.
            foreach (var s in ServiceController.GetServices())
            {
                if (s.ServiceName == ServiceManagerBase.GetServiceName())
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsRunning()
        {
            // Reading Status for a name the service manager does not know throws, so IsInstalled
            // can be checked first.
            using (ServiceController controller = new ServiceController(ServiceManagerBase.GetServiceName()))
            {
                return controller.Status == ServiceControllerStatus.Running;
            }
        }

        public static void Install()
        {
            // InstallHelper runs the installer classes marked RunInstaller(true) in the assembly
            // file at this path.
            ManagedInstallerClass.InstallHelper(new string[] { ServiceManagerBase.GetServiceAssembly().Location });
        }

        public static void Uninstall()
        {
            // The "/u" argument runs the same installers in uninstall mode.
            ManagedInstallerClass.InstallHelper(new string[] { "/u", ServiceManagerBase.GetServiceAssembly().Location });
        }

        // Waits for it to run
        public static void Start(int seconds)
        {
            using (ServiceController controller = new ServiceController(ServiceManagerBase.GetServiceName()))
            {
                controller.Start();
                // If Running is not reached within the given number of seconds, WaitForStatus
                // throws a TimeoutException, and "Service started" is then not logged.
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(seconds));
            }

            logger.Info("Service started");
        }

        // Waits for it to stop
        public static void Stop(int seconds)
        {
            using (ServiceController controller = new ServiceController(ServiceManagerBase.GetServiceName()))
            {
                controller.Stop();
                // The same timeout rule holds here as for Start, this time waiting for Stopped.
                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(seconds));
            }

            logger.Info("Service stopped");
        }
    }
}
