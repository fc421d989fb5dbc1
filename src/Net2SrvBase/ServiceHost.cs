/*
 * Adapts BaseLogic to the Windows service lifecycle. OnStart runs the logic's Start and stops the
 * service if it fails, and OnStop runs the logic's Stop once.
 */
using System;

using A;
using B;
using Net2SrvBase;
using Resources;

using log4net;

namespace Services
{
    public class ServiceHost<T> : ServiceManagerBase where T : SettingsBase, new()
    {
        private BaseLogic<T> _logic;

        public ServiceHost(BaseLogic<T> logic)
        {
            _logic = logic;
        }

        /// <summary>
        /// This constructor leaves _logic null, so OnStart needs an instance built with the other
        /// constructor.
        /// </summary>
        public ServiceHost()
        {
            ServiceName = ServiceManagerBase.GetServiceName();
        }

        public static string GetDisplayName()
        {
            // Uses this assembly's version, whereas BaseLogic.GetVersion reads the entry
            // assembly's.
            return string.Format(ResourceStrings.Text11(), 
                                    ServiceManagerBase.GetServiceName(), 
                                    System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        public static bool HasValidConfiguration()
        {
            return (ServiceManagerBase.GetServiceName() != null && ServiceManagerBase.GetServiceName().Length > 0) && (ServiceManagerBase.GetFriendlyName() != null && ServiceManagerBase.GetFriendlyName().Length > 0) && ServiceManagerBase.GetServiceAssembly() != null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnStart(string[] args)
        {
            if( !_logic.Start() )
            {
                // ServiceBase.Stop leads to OnStop, which releases whatever the failed Start
                // created.
                Stop();
            }
        }

        protected override void OnStop()
        {
            if( _logic != null )
            {
                _logic.Stop();

                // Nulling makes any later OnStop a no-op.
                _logic = null;
            }
        }
    }
}
