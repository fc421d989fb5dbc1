/*
 * Runs Program.exe under Mono from a fresh copy of its folder, with the Licence setting rewritten.
 * It checks the standard output and the Program.log the run leaves, and deletes the copy
 * afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Xunit;

namespace Tests
{
    // Runs Program.exe as its users do, each time from a copy of its folder.
    public class ProgramTests
    {
        private static string Prepare(string licence)
        {
            // Each run gets its own folder, so runs never share a config or a log.
            string dir = Path.Combine(Path.GetTempPath(), "Program-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);

            // The program, its config, its two libraries and the operator list are what a run
            // needs.
            foreach (string name in new[] { "Program.exe", "Program.exe.config", "log4net.dll", "websocket-sharp.dll", "Net2Operators.txt" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(dir, name));
            }

            string config = Path.Combine(dir, "Program.exe.config");
            // Only an exactly empty Licence entry is replaced, for example by value="ABCD-1234".
            // An empty licence leaves the file as it was.
            File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"Licence\" value=\"\"", "key=\"Licence\" value=\"" + licence + "\""));

            return dir;
        }

        private static Process Start(string dir, string command, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(command, arguments);
            info.WorkingDirectory = dir;
            // Shell execution must be off for the streams to be redirected.
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardInput = true;

            return Process.Start(info);
        }

        private static string Run(string licence, string arguments, out string log)
        {
            string dir = Prepare(licence);

            using (Process process = Start(dir, "mono", "Program.exe " + arguments))
            {
                // Output is read to the end before waiting, so a full pipe cannot block the child
                // while the test waits on it.
                string output = process.StandardOutput.ReadToEnd();

                Assert.True(process.WaitForExit(60000));
                // The log is read before the folder is deleted.
                log = Log(dir);
                Directory.Delete(dir, true);

                return output;
            }
        }

        private static string Log(string dir)
        {
            string file = Path.Combine(dir, "Program.log");

            // A missing log gives an empty text, so the log assertions fail with a plain message
            // rather than an exception.
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        [Fact]
        public void HelpPrintsTheFriendlyNameAndTheOptions()
        {
            string log;
            // "/?" asks for help, and the licence is left empty.
            string output = Run("", "/?", out log);

            Assert.StartsWith("Net2 Service", output);
            Assert.Contains("'/install'", output);
            Assert.Contains("'/status'", output);
        }

        [Fact]
        public void AnUnknownOptionIsNotSupported()
        {
            string log;

            Assert.Contains("The option '/x' is not supported", Run("", "/x", out log));
        }

        [Fact]
        public void InteractiveRunWithoutLicenceStopsAtTheLicenceCheck()
        {
            string log;
            // "/i" runs the logic interactively until it stops by itself.
            Run("", "/i", out log);

            Assert.Contains("Start of logic called (version", log);
            Assert.Contains("OS version:", log);
            Assert.Contains("Unregistered version. The service will stop now.", log);
            // The run must stop before the Net2 controller is set up.
            Assert.DoesNotContain("Setting up Net2 controller", log);
            Assert.Contains("End of Stop method", log);
        }

        [Fact]
        public void InteractiveRunWithALicenceIsRefusedByTheLicenceServer()
        {
            string log;
            // A non-empty licence reaches LicenceServer.Validate, which refuses it.
            Run("ABCD-1234", "/i", out log);

            Assert.Contains("INVALID LICENCE!", log);
            Assert.DoesNotContain("Setting up Net2 controller", log);
            Assert.Contains("End of Stop method", log);
        }

        [Fact]
        public void ServiceRunUnderMonoServiceStartsAndStopsAtTheLicenceCheck()
        {
            string dir = Prepare("");

            // The lock file sits in the run's own folder, so copies in other folders do not clash
            // over it.
            using (Process process = Start(dir, "mono-service", "--debug -l:" + Path.Combine(dir, "lock") + " Program.exe"))
            {
                // Polls every 100 ms, for at most 600 times (about 60 seconds), until the stop
                // line appears in the log.
                for (int i = 0; i < 600 && !Log(dir).Contains("End of Stop method"); i++)
                {
                    Thread.Sleep(100);
                }

                // The process is killed whether or not the line appeared, and the log is then
                // checked.
                process.Kill();
            }

            string log = Log(dir);
            Directory.Delete(dir, true);

            Assert.Contains("Unregistered version. The service will stop now.", log);
            Assert.Contains("End of Stop method", log);
        }
    }
}
