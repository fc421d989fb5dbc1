/*
 * Provides the static entry point for a program that runs either as a Windows service or from the
 * console. A subclass records the service identity through SetService and its logic through
 * SetLogic, then calls HandleMain. With no arguments, HandleMain hands a ServiceHost wrapping the
 * logic to ServiceBase.Run. With arguments, it looks only at the first one and either runs the
 * logic interactively or installs, uninstalls, starts, stops or reports on the service. Exceptions
 * in that option handling are printed, not thrown.
 */
using System;
using System.Collections.Generic;
using log4net;

using A;
using B;
using Services;
using Net2Base;

namespace Net2SrvBase
{
    public class BaseProgram<T> where T : SettingsBase, new()
    {
        protected readonly static ILog m_logger = LogManager.GetLogger("Juliet");
        /// <summary>
        /// This is shared by every call for this T. It must be set through SetLogic before
        /// HandleMain takes the interactive or the service path, since both use it directly.
        /// </summary>
        private static BaseLogic<T> logic;

        protected static void SetService(System.Reflection.Assembly serviceAssembly, string simpleServiceName)
        {
		    // These overloads only store values in ServiceManagerBase's static state. This one
		    // sets no friendly name, yet HasValidConfiguration requires a non-empty friendly name,
		    // a non-empty service name and a non-null assembly.
		    ServiceManagerBase.SetServiceAssembly(serviceAssembly);
            ServiceManagerBase.SetServiceName(simpleServiceName);
        }

        protected static void SetService(System.Reflection.Assembly serviceAssembly, string simpleServiceName, string friendlyServiceName)
        {
		    ServiceManagerBase.SetServiceAssembly(serviceAssembly);
            ServiceManagerBase.SetServiceName(simpleServiceName);
            ServiceManagerBase.SetFriendlyName(friendlyServiceName);
        }

        protected static string GetExtensionArgument(string argumentName, string[] args)
        {
            // Returns the token after the first match that has a following token; matching is
            // exact and case-sensitive. Example: for {"/i","/en","Svc"} and "/en", the match is at
            // index 1 and "Svc" is returned. If the name is only the last token, nothing is found
            // and the empty literal below is returned.
            for( int i = 0; i < args.Length; i++ )
            {
                if( args[i].Equals(argumentName) && i + 1 < args.Length )
                {
                    return args[i + 1];
                }
            }

            return "";
        }

        protected static string[] RemoveHandledArguments(string[] args)
        {
            List<string> remainder = new List<string>();

            for( int i = 0; i < args.Length; i++ )
            {
                // Skip parameters and the parameter value.
                if( args[i].Equals("/ei") || args[i].Equals("/en"))
                {
                    // Adding one here on top of the loop's own increment skips the value token,
                    // whatever it holds. Example: {"/ei","X","/i"} gives {"/i"}, and {"/en","/i"}
                    // gives an empty array. A trailing "/en" just ends the loop.
                    i += 1;

                    continue;
                }

                remainder.Add(args[i]);
            }

            return remainder.ToArray();
        }

        /// <summary>
        /// This overload fills all four values, including the description that ServiceInstallerBase
        /// gives the installed service.
        /// </summary>
        protected static void SetService(System.Reflection.Assembly serviceAssembly, string simpleServiceName, string friendlyServiceName, string description)
        {
		    ServiceManagerBase.SetServiceAssembly(serviceAssembly);
            ServiceManagerBase.SetServiceName(simpleServiceName);
            ServiceManagerBase.SetFriendlyName(friendlyServiceName);
            ServiceManagerBase.SetDescription(description);
        }

        protected static void SetLogic(BaseLogic<T> logic)
        {
            BaseProgram<T>.logic = logic;
        }

        public static void HandleMain(string[] args)
        {
            // This check runs before any argument handling, so it fails console and service runs
            // alike. It is outside the try below, so the exception reaches the caller.
            if( ServiceHost<T>.HasValidConfiguration() == false ) {
                throw new Exception("Programmer error setting service arguments");
            }
            
            if( args.Length > 0 )
            {
                try
                {
                    // Only args[0] is examined and later tokens are ignored. A leading /ei or /en
                    // pair that was not stripped with RemoveHandledArguments is reported as an
                    // unsupported option.
                    if (args[0] == "/?")
                    {
                        System.Console.WriteLine(ServiceManagerBase.GetFriendlyName());
                        System.Console.WriteLine("  To run interactively, use the '/i' option.");
                        System.Console.WriteLine("  To install as a service, use the '/install' option.");
                        System.Console.WriteLine("  To uninstall the service, use the '/uninstall' option.");
                        System.Console.WriteLine("  To start the service, use the '/start' option.");
                        System.Console.WriteLine("  To stop the service, use the '/stop' option.");
                        System.Console.WriteLine("  To display the service status, use the '/status' option.");
                    }
                    else if (args[0] == "/i")
                    {
                        System.Console.WriteLine("Running interactively (press 'q' to quit)...");

                        // If Start fails, the loop is skipped, but Stop below still runs and
                        // releases whatever Start created before failing.
                        if( logic.Start() ) {
                            bool quitRequested = false;

                            // Each pass sleeps 250 ms, then reads at most one pending key without
                            // echo. A q or Q leaves through break before Continue is asked again;
                            // otherwise the loop ends when Continue returns false.
                            do {
                                System.Threading.Thread.Sleep(250);

                                if (System.Console.KeyAvailable) {
                                    char key = System.Console.ReadKey(true).KeyChar;

                                    if( key == 'q' || key == 'Q' ) {
                                        quitRequested = true;
                                        break;
                                    }
                                }
                            } while( logic.Continue() );

                            // quitRequested tells a user quit apart from the logic ending the
                            // loop, and only the latter is reported.
                            if( !quitRequested ) {
                                System.Console.WriteLine("Application requested a stop!");
                            }
                        }

                        logic.Stop();
                    }
                    else if (args[0] == "/install")
                    {
                        System.Console.WriteLine("Installing as a service...");

                        // This and the following service commands check the installed and running
                        // state first. When the action would not apply, they print a notice
                        // instead of calling WindowsServiceControl, and errors from the call
                        // itself are printed.
                        if (WindowsServiceControl.IsInstalled())
                        {
                            System.Console.WriteLine("The service is already installed!");
                        }
                        else
                        {
                            try
                            {
                                WindowsServiceControl.Install();
                            }
                            catch (Exception e)
                            {
                                System.Console.WriteLine("Installation error: " + e.Message);
                            }
                        }
                    }
                    else if (args[0] == "/uninstall")
                    {
                        System.Console.WriteLine("Uninstalling the service...");

                        if (!WindowsServiceControl.IsInstalled())
                        {
                            System.Console.WriteLine("The service is not installed!");
                        }
                        else
                        {
                            try
                            {
                                WindowsServiceControl.Uninstall();
                            }
                            catch (Exception e)
                            {
                                System.Console.WriteLine("Uninstallation error: " + e.Message);
                            }
                        }
                    }
                    else if (args[0] == "/start")
                    {
                        System.Console.WriteLine("Starting service...");

                        if (!WindowsServiceControl.IsInstalled())
                        {
                            System.Console.WriteLine("The service is not installed (yet)!");
                        }
                        else if (WindowsServiceControl.IsRunning())
                        {
                            System.Console.WriteLine("The service is already running!");
                        }
                        else
                        {
                            try
                            {
                                WindowsServiceControl.Start(10);
                            }
                            catch (Exception e)
                            {
                                System.Console.WriteLine("Start error: " + e.Message);
                            }
                        }
                    }
                    else if (args[0] == "/stop")
                    {
                        System.Console.WriteLine("Stopping service...");

                        if (!WindowsServiceControl.IsInstalled())
                        {
                            System.Console.WriteLine("The service is not installed (yet)!");
                        }
                        else if (!WindowsServiceControl.IsRunning())
                        {
                            System.Console.WriteLine("The service not running!");
                        }
                        else
                        {
                            try
                            {
                                WindowsServiceControl.Stop(20);
                            }
                            catch (Exception e)
                            {
                                System.Console.WriteLine("Stop error: " + e.Message);
                            }
                        }
                    }
                    else if (args[0] == "/status")
                    {
                        System.Console.WriteLine("Fetching service status...");

                        string status;

                        // The checks run in order: not installed takes precedence over stopped,
                        // and running is reported only when the service is both installed and
                        // running.
                        if (!WindowsServiceControl.IsInstalled())
                        {
                            status = "not installed";
                        }
                        else if (!WindowsServiceControl.IsRunning())
                        {
                            status = "stopped";
                        }
                        else
                        {
                            status = "running";
                        }
                        System.Console.WriteLine(string.Format("Status = {0}", status));
                    }
                    else
                    {
                        System.Console.WriteLine(string.Format("The option '{0}' is not supported", args[0]));
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Unexpected error: " + e.Message);
                }

                // Returning here keeps every run with arguments from falling through to service
                // mode, where ServiceBase.Run blocks until the service stops.
                return;
            }

            // Service start
            System.ServiceProcess.ServiceBase.Run(new System.ServiceProcess.ServiceBase[] { new ServiceHost<T>(logic) });
        }
    }
}
