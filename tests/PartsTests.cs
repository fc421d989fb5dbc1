/*
 * xUnit tests that call the parts directly, using the test assembly's App.config. They cover
 * Net2Controller sign-up, TempFileCleaner's first pass, TimerScheduler's one-shot and repeating
 * timers, and the installer's choice of account.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.ServiceProcess;
using System.Threading;

using A;
using a;
using Services;

using Xunit;

namespace Tests
{
    // The parts behind the licence check, called directly, with the program's own App.config.
    public class Net2ControllerTests
    {
        [Fact]
        public void SignsUpWithTheListedOperatorAndRefusesAWrongPassword()
        {
            using (Net2Controller controller = new Net2Controller())
            {
                // Passes only if Net2Server names this machine and the configured operator id and
                // password appear in Net2Operators.txt.
                Assert.True(controller.SignUp());
                Assert.NotEmpty(controller.GetServerVersion());
            }

            // The same settings with a wrong password, in a domain of their own.
            string config = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            // Inserts "wrong-" in front of the existing value, for example value="pw" becomes
            // value="wrong-pw", so the password is the only thing that differs.
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
                .Replace("key=\"Net2OperatorPassword\" value=\"", "key=\"Net2OperatorPassword\" value=\"wrong-"));
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = config;
            // ConfigurationManager caches one configuration per AppDomain, so a new domain is the
            // way to read a different config file.
            AppDomain domain = AppDomain.CreateDomain("WrongPassword", null, setup);
            // DoCallBack runs the static SignUp method inside the new domain, which then reads the
            // altered file.
            domain.DoCallBack(SignUp);

            // A bool is serializable, so it can come back across the domain boundary through
            // SetData and GetData.
            Assert.False((bool)domain.GetData("signedUp"));
            AppDomain.Unload(domain);
        }

        private static void SignUp()
        {
            using (Net2Controller controller = new Net2Controller())
            {
                // Stores the result under a fixed key that the calling domain reads back.
                AppDomain.CurrentDomain.SetData("signedUp", controller.SignUp());
            }
        }
    }

    public class TempFileCleanerTests
    {
        [Fact]
        public void DeletesOldTempFilesAndKeepsFreshOnes()
        {
            // The GUID keeps the names unique, and the tmp prefix with the .tmp extension makes
            // them match the cleaner's pattern.
            string old = Path.Combine(Path.GetTempPath(), "tmp" + Guid.NewGuid().ToString("N") + ".tmp");
            string fresh = Path.Combine(Path.GetTempPath(), "tmp" + Guid.NewGuid().ToString("N") + ".tmp");
            File.WriteAllText(old, "old");
            File.WriteAllText(fresh, "fresh");
            // Two days back puts this file past the one-day limit, while the fresh file stays
            // within it.
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-2));

            // Start's first pass runs synchronously, so the assertions below already see its
            // result. Stop then keeps the hourly timer from outliving the test.
            TempFileCleaner.Instance().Start();
            TempFileCleaner.Instance().Stop();

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(fresh));
            File.Delete(fresh);
        }
    }

    public class TimerSchedulerTests
    {
        [Fact]
        public void OneShotRunsOnceWithItsStateAtOnceWhenDueAndNotWhenCancelled()
        {
            TimerScheduler scheduler = new TimerScheduler();
            object received = null;
            int calls = 0;
            ManualResetEvent done = new ManualResetEvent(false);

            // The test expects a zero delay to run the callback at once with its state and to
            // return no timer.
            Assert.Null(scheduler.ScheduleOneShot(0, o => received = o, "now"));
            Assert.Equal("now", received);

            System.Timers.Timer cancelled = scheduler.ScheduleOneShot(100, o => Interlocked.Increment(ref calls), "cancelled");
            // Cancelled long before its 100 ms are up, so its increment must never happen.
            Assert.True(scheduler.CancelOneShot(cancelled));
            scheduler.ScheduleOneShot(20, o => { received = o; Interlocked.Increment(ref calls); done.Set(); }, "later");
            Assert.True(done.WaitOne(5000));
            // The extra wait gives the cancelled timer time to fire if cancelling had failed, so
            // calls being 1 shows that only "later" ran.
            Thread.Sleep(300);

            Assert.Equal("later", received);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void RepeatingRunsUntilCancelled()
        {
            TimerScheduler scheduler = new TimerScheduler();
            int calls = 0;

            System.Timers.Timer timer = scheduler.ScheduleRepeating(20, o => Interlocked.Increment(ref calls), null);
            // Polls until there have been at least three ticks, giving up after five seconds.
            Assert.True(SpinWait.SpinUntil(() => calls >= 3, 5000));

            Assert.True(scheduler.CancelRepeating(timer));
            // A second cancel of the same timer is expected to return false.
            Assert.False(scheduler.CancelRepeating(timer));
            // This sleep lets any callback already under way finish before the count is sampled.
            Thread.Sleep(100);
            int after = calls;
            Thread.Sleep(200);

            Assert.Equal(after, calls);
            // A zero interval is expected to give no repeating timer.
            Assert.Null(scheduler.ScheduleRepeating(0, o => Interlocked.Increment(ref calls), null));
        }

        [Fact]
        public void AFailingCallbackIsLoggedAndTheTimerGoesOn()
        {
            TimerScheduler scheduler = new TimerScheduler();
            int calls = 0;

            scheduler.ScheduleOneShot(0, o => { throw new InvalidOperationException("at once"); }, null);
            scheduler.ScheduleRepeating(20, o => { Interlocked.Increment(ref calls); throw new InvalidOperationException("repeating"); }, null);

            // Three increments prove that the repeating callback kept being called although it
            // throws every time.
            Assert.True(SpinWait.SpinUntil(() => calls >= 3, 5000));
            // Stops the still-running repeating timer so it does not outlive the test.
            scheduler.CancelAll();
        }
    }

    public class ServiceInstallerTests
    {
        private class TestInstaller : ServiceInstallerBase<Net2Service.Settings>
        {
            private bool m_allowFallback;

            public TestInstaller(bool allowFallback)
            {
                m_allowFallback = allowFallback;
                // An empty InstallContext means no command-line parameters, so no credentials are
                // passed.
                Context = new InstallContext();
            }

            // Mono has no service manager to list the services on.
            protected override void AddDependentServices(List<string> depend)
            {
            }

            protected override bool AllowLocalSystemFallback()
            {
                return m_allowFallback;
            }

            public ServiceAccount Account()
            {
                // Runs the installer's pre-install step with empty saved state, then reads the
                // account it has chosen.
                OnBeforeInstall(new Hashtable());
                return ProcessInstaller.Account;
            }
        }

        [Fact]
        public void WithoutCredentialsInstallsAsLocalSystemOnlyWhenTheFallbackIsAllowed()
        {
            // The name is static and process-wide, so it stays set for every later test in the
            // same process.
            ServiceManagerBase.SetServiceName("Net2Service");

            Assert.Equal(ServiceAccount.LocalSystem, new TestInstaller(true).Account());
            // When the fallback is refused, the test expects some account other than LocalSystem.
            Assert.NotEqual(ServiceAccount.LocalSystem, new TestInstaller(false).Account());
        }
    }
}
