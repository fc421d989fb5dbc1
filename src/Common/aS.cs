using System.IO;

using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace a
{
    // Sends every log4net logger to the log file.
    public static class aS
    {
        public static string bz;

        public static void a()
        {
            string folder = Path.GetDirectoryName(bz);

            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            PatternLayout layout = new PatternLayout("%date %-5level %logger - %message%newline%exception");
            layout.ActivateOptions();

            FileAppender appender = new FileAppender();
            appender.File = bz;
            appender.AppendToFile = true;
            appender.Layout = layout;
            appender.ActivateOptions();

            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            hierarchy.Root.RemoveAllAppenders();
            hierarchy.Root.AddAppender(appender);
            hierarchy.Configured = true;
        }
    }
}
