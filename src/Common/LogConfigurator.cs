/*
 * Sends every log4net logger to one appending file whose path is given in LogFile. Configure sets
 * it all up in code, so no log4net configuration section is needed.
 */
using System.IO;

using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace a
{
    // Sends every log4net logger to the log file.
    public static class LogConfigurator
    {
        /// <summary>
        /// Must be set before Configure, which reads it once to place the file appender.
        /// </summary>
        public static string LogFile;

        public static void Configure()
        {
            string folder = Path.GetDirectoryName(LogFile);

            // A bare file name such as "Program.log" has an empty folder, so no directory is
            // created for it.
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            PatternLayout layout = new PatternLayout("%date %-5level %logger - %message%newline%exception");
            layout.ActivateOptions();

            FileAppender appender = new FileAppender();
            appender.File = LogFile;
            appender.AppendToFile = true;
            appender.Layout = layout;
            appender.ActivateOptions();

            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            // Clearing the root first means a second Configure call does not write every line
            // twice.
            hierarchy.Root.RemoveAllAppenders();
            hierarchy.Root.AddAppender(appender);
            hierarchy.Configured = true;
        }
    }
}
