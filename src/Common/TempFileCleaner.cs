/*
 * Deletes tmp*.tmp files in the user's temp folder whose last write is more than a day old. It
 * uses one shared instance: Start runs a first pass on the caller's thread and then schedules
 * further passes every hour on a timer, and Stop disposes that timer.
 */
using System;
using System.IO;
using System.Threading;

using log4net;

namespace a
{
    // Deletes the temporary files (tmp*.tmp) older than a day, at once and then hourly.
    public class TempFileCleaner
    {
        private readonly static ILog logger = LogManager.GetLogger("TempFileCleaner");
        /// <summary>
        /// Created eagerly when the class is first used, and Instance always returns this same
        /// object.
        /// </summary>
        private static TempFileCleaner s_instance = new TempFileCleaner();

        private Timer m_timer;

        public static TempFileCleaner Instance()
        {
            return s_instance;
        }

        public void Start()
        {
            // This pass finishes before Start returns, so the caller can rely on the old files
            // already being gone.
            Clean(null);

            // The due time is one hour, so no second pass follows straight after the first one.
            m_timer = new Timer(Clean, null, TimeSpan.FromHours(1), TimeSpan.FromHours(1));
        }

        public void Stop()
        {
            // Stop before Start, or a second Stop, finds no timer and does nothing.
            if (m_timer != null)
            {
                m_timer.Dispose();
                m_timer = null;
            }
        }

        private void Clean(object state)
        {
            // Uses local time, to match GetLastWriteTime. For example, a file written 25 hours ago
            // is deleted and one written 23 hours ago is kept.
            DateTime limit = DateTime.Now.AddDays(-1);

            foreach (string file in Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp"))
            {
                // The try is per file, so a locked or vanished file is only logged and the loop
                // goes on.
                try
                {
                    if (File.GetLastWriteTime(file) < limit)
                    {
                        File.Delete(file);
                        logger.DebugFormat("Deleted '{0}'", file);
                    }
                }
                catch (Exception e)
                {
                    logger.DebugFormat("Skipped '{0}': {1}", file, e.Message);
                }
            }
        }
    }
}
