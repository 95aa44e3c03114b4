using System.IO;
namespace NationalInstruments.WebView2Installer
{
    /// <summary>
    /// Provides logging for <see cref="WebView2InstallerRunner"/>. 
    /// </summary>
    public class Logger : ILogger
    {
        private readonly TextWriter _writer;

        /// <summary>
        /// Creates a new instance of the logger.
        /// </summary>
        /// <param name="writer">Where log entries will be written.</param>
        public Logger(TextWriter writer)
        {
            // The writer stays owned by the caller; this class never flushes or disposes it, so
            // entries reach disk only when the caller closes it.
            _writer = writer;
        }

        /// <summary>
        /// Writes a log entry.
        /// </summary>
        /// <param name="message">The message to log.</param>
        public void Log(string message)
        {
            _writer.WriteLine(message);
        }
    }
}
