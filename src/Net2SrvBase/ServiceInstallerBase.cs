/*
 * Describes the service to the .NET installer framework. The name, display name and description
 * come from ServiceManagerBase, the start type is automatic, and dependencies are collected at
 * construction. The account is chosen just before install from the installer context parameters.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.ComponentModel;
using System.Configuration.Install;

using A;
using B;
using Resources;

using log4net;

namespace Services
{
    [RunInstaller(true)]
    public class ServiceInstallerBase<T> : Installer where T : SettingsBase, new()
    {
        private readonly static ILog _logger = LogManager.GetLogger(ResourceStrings.Text10()); 

        protected ServiceProcessInstaller ProcessInstaller;
        protected ServiceInstaller ServiceSetup;

        public ServiceInstallerBase()
        {
            ProcessInstaller = new ServiceProcessInstaller();
            ServiceSetup = new ServiceInstaller();

            // These are read at construction, so ServiceManagerBase must already hold them when
            // the installer is created.
            ServiceSetup.ServiceName = ServiceManagerBase.GetServiceName();
            ServiceSetup.DisplayName = ServiceManagerBase.GetFriendlyName();
            ServiceSetup.Description = ServiceManagerBase.GetDescription();

            List<string> depend = new List<string>();

            depend.Add(ResourceStrings.Text0());

            // Text0 is always added first, so the Count check below only matters if an override
            // removes entries.
            AddDependentServices(depend);

            if( depend.Count > 0 ) {
                ServiceSetup.ServicesDependedOn = depend.ToArray();
            }

            _logger.Debug(ResourceStrings.Text1());

            foreach( var s in depend ) {
                _logger.Debug(s);
            }

            _logger.Debug(ResourceStrings.Text2());

            ServiceSetup.StartType = ServiceStartMode.Automatic;
            
            Installers.Add(ProcessInstaller); 
            Installers.Add(ServiceSetup);
        }

        protected virtual void AddDependentServices(List<string> depend)
        {
            // Only services present on this machine at install time are added, so a dependency is
            // declared only where that service exists.
            foreach( var s in ServiceController.GetServices() )
            {
                if( s.ServiceName == ResourceStrings.Text3() || s.ServiceName == ResourceStrings.Text4() )
                {
                    depend.Add(s.ServiceName);
                }
            }
        }

        public string ReadParameter(string name)
        {
            string value = ResourceStrings.Text5();

            try {
                // A missing parameter yields null and Trim throws, as does a missing Context.
                // Either way the Text5 default is returned.
                value = this.Context.Parameters[name].Trim();
            }
            catch { 
            }

            return value;
        }

        protected override void OnBeforeInstall(System.Collections.IDictionary savedState) 
        { 
            base.OnBeforeInstall(savedState);

            string username = ReadParameter(ResourceStrings.Text6());
            string password = ReadParameter(ResourceStrings.Text7());

            // A user account is set only when both values are non-empty after trimming. Otherwise
            // LocalSystem is set only if AllowLocalSystemFallback returns true; if not, Account is
            // left unchanged.
            if( username.Length > 0 && password.Length > 0 ) 
            { 
                Context.LogMessage(String.Format(ResourceStrings.Text8(), username)); 

                ProcessInstaller.Account = ServiceAccount.User; 
                ProcessInstaller.Username = username; 
                ProcessInstaller.Password = password; 
            } 
            else if( AllowLocalSystemFallback() )
            { 
                Context.LogMessage(ResourceStrings.Text9());

                ProcessInstaller.Account = ServiceAccount.LocalSystem; 
            }
        }

        protected virtual bool AllowLocalSystemFallback()
        {
            return false;
        }
    }
}
