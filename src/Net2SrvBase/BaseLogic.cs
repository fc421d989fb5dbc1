/*
 * Runs the startup and shutdown sequence of a program whose settings object, of type T, the
 * constructor creates. Start first points logging at the file named in those settings. It then
 * checks the OS, tests the licence, optionally signs up to Net2, starts the temp-file cleaner,
 * creates the scheduler and calls CustomStart. An exception at any of these steps skips the rest,
 * calls OnFailedToStart and makes Start return false. Stop releases the same pieces behind null
 * checks, so it can follow a failed Start.
 */
using System;
using log4net;
using A;
using B;
using a;

namespace Net2SrvBase
{
    public class BaseLogic<T> where T : SettingsBase, new()
    {
        protected Services.TimerScheduler m_scheduler;
        protected TempFileCleaner m_tempCleaner;
        protected Net2Controller m_net2XS;
        protected T m_settings;
        protected long m_startTicks;

	    protected LicenceType m_licenceType;
	    protected bool m_isTrialVersion;

        public BaseLogic()
        {
            m_settings = new T();
            m_startTicks = DateTime.Now.Ticks;
        }

        // Override this to implement a custom way for notifications on startup failing.
        protected virtual void OnFailedToStart(string reason)
        {
        }

        protected string GetVersion()
        {
            // Any failure here, such as GetEntryAssembly returning null, is swallowed and the
            // fallback text below is returned.
            try {
                return System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            } catch {
            }

            return "No version available";
        }

        protected void CheckOS()
        {
            OsVersionInfo os = new OsVersionInfo();
			logger.Info(string.Format("OS version: {0} ({1})", os.ToString(), OsVersionInfo.GetArchitecture()));

            string value = os.GetReleaseName();

			// The result only decides whether a warning is logged. Startup goes on for every
			// release name, and the match is exact.
			if (value != "7/2008R2" 
				&& value != "8/2012"
				&& value != "8.1/2012R2"
				&& value != "Windows 10") {

                logger.Warn(string.Format("Windows {0} is not (or no longer) explicitly supported...but maybe it works", os.ToString()));

			}
		}

        // Whether we need to sign up to Net2. Hosted version may need to wait until Net2 host has proper copy
        // of data.
		protected virtual bool IsStartOfNet2Required()
		{
			return true;
		}

		protected virtual void TestLicence()
		{
			LicenceManager<T> checkEnterprize = new LicenceManager<T>(m_settings);

			m_licenceType = checkEnterprize.a();

			m_isTrialVersion = checkEnterprize.A();

			// Only these three types abort; any other value passes. Start's general handler
			// catches the LicenceException, logs it and returns false.
			if (m_licenceType == LicenceType.UNREGISTERED) {
				throw new LicenceException("Unregistered version. The service will stop now.", true);
			}
			else if (m_licenceType == LicenceType.UNREGISTERED_TO_MONITOR) {
				throw new LicenceException("Unregistered version. Please, obtain a temporary licence by means of the manager application first.", true);
			}
			else if (m_licenceType == LicenceType.INVALID_LICENCE) {
				throw new LicenceException("INVALID LICENCE!", true);
			}
		}

		protected string LicenceName(LicenceType lt)
		{
			return LicenceManager<T>.A(lt);
		}

        protected virtual void MarkLogFile()
        {
            // Start calls this before its try block. The first log line therefore goes to the
            // configured file, and an exception here propagates out of Start.
            LogConfigurator.LogFile = m_settings.GetLogFile();
            LogConfigurator.Configure();
        }
        
        public bool Start()
        {
			MarkLogFile();

			logger.Info(string.Format("\n\nStart of logic called (version {0})\n\n", GetVersion()));
           
            bool bFailed = false;

            try
            {
                if( m_settings.GetLogFlags() != 0 )
                {
                    logger.InfoFormat("LogFlags: 0x{0}", m_settings.GetLogFlags().ToString("X"));
                }

                CheckOS();

                TestLicence(); // throws exception if invalid

                // When an override returns false, m_net2XS stays null, and Stop checks for that.
                if (IsStartOfNet2Required()) {
                    logger.Info("Setting up Net2 controller");

                    m_net2XS = new Net2Controller();

                    // A failed sign-up is turned into an exception so that it takes the same
                    // failure path as every other step.
                    if( m_net2XS.SignUp() == true )
                    {
                        logger.InfoFormat("Net2 Client version: {0}", m_net2XS.GetClientVersion());
                        logger.InfoFormat("Net2 Server version: {0}", m_net2XS.GetServerVersion());
                        logger.InfoFormat("SDK version loaded: {0}.", Net2Controller.GetSdkVersion() );
                    }
                    else
                    {
                        throw new Exception("Failed to sign up to the Net2 server.!");
                    }
                }

                // These are created only after the licence and Net2 steps succeed. The scheduler
                // exists before CustomStart, so subclass code can schedule timers there.
                m_tempCleaner = TempFileCleaner.Instance();
                m_tempCleaner.Start();

                m_scheduler = new Services.TimerScheduler();
              
                CustomStart();
            }
            catch( System.Threading.ThreadAbortException )
            {
                logger.Info("Main thread aborted");

                OnFailedToStart("A 'ThreadAbortedException' occurred at startup!");

                bFailed = true;
            }
            catch( Exception e )
            {
                logger.Fatal(e.Message, e);

                OnFailedToStart( "A fatal exception occurred on application startup!\n" +
                                "Error message: " + e.Message);

                bFailed = true;
            }

            logger.Info("End of Start method");

            return (bFailed == false);
        }

        public void Stop()
        {
            logger.Info("Stop of logic called");

            // These null checks cover a Start that failed before the cleaner or the scheduler was
            // created.
            if (m_tempCleaner != null){

                m_tempCleaner.Stop();
            }

            if (m_scheduler != null)
            {
                logger.Info("Stopping m_scheduler");

                m_scheduler.CancelAll();
            }

            // CustomStop runs after the timers are cancelled but before the controller is
            // disposed, so it can still use Net2. Its exceptions are only logged, so disposal
            // still happens.
            try {
                CustomStop();
            }
            catch( Exception e )
            {
                logger.Error("Uncaught exception in custom stop: " + e.Message);
            }

            if (m_net2XS != null)
            {
                m_net2XS.Dispose(); 

                // Nulling keeps a later Stop from disposing the controller twice.
                m_net2XS = null;
            }

            logger.Info("End of Stop method");
        }

        protected void StopService()
        {
            try{
                // Any failure, including one from the running check, is logged as a warning
                // instead of thrown.
                if (WindowsServiceControl.IsRunning())
                {
                    logger.Info("Stoppping the service..");

                    WindowsServiceControl.Stop(20);
                }
            }
            catch( Exception e ) {
                logger.Warn(string.Format("Failed to stop the service, reason: '{0}'\n{1}", e.Message, e));
            }
        }

        protected virtual void CustomStart()
        {
        }

        protected virtual void CustomStop()
        {
        }

        // Return true to keep going, false to stop interactive mode
        public virtual bool Continue()
        {
            // BaseProgram's interactive loop polls this after each 250 ms pause and ends when it
            // returns false.
            return true;
        }

        private static readonly ILog logger = LogManager.GetLogger("BL"); 
    }
}
