namespace NationalInstruments.WebView2Installer
{
    /// <summary>
    /// Defines a basic logger.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Writes a message to the log.
        /// </summary>
        /// <param name="message">The log message. A newline will automatically be appended.</param>
        void Log(string message);
    }
}
