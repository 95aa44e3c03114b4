using System.Diagnostics;

namespace NationalInstruments.WebView2Installer
{
    /// <summary>
    /// Adapter to allow <see cref="Process.Start(string, string)"/> to be more testable.
    /// </summary>
    public interface IProcessAdapter
    {
        /// <summary>
        /// The directory where this executable is running.
        /// </summary>
        string WorkingDirectory { get; }

        /// <summary>
        /// Gets the exit code from the specified process.
        /// </summary>
        /// <param name="process">The specified process.</param>
        /// <returns>The exit code of the process.</returns>
        int GetExitCode(Process process);

        /// <summary>
        /// Starts a process, handler, or command and associates it with an executable file or a document.
        /// </summary>
        /// <param name="executablePath">The full qualified file path to an executable.</param>
        /// <param name="arguments">Set of parameters or switches to be passed to the process.</param>
        /// <returns>The system process that is started.</returns>
        Process Start(string executablePath, string arguments);

        /// <summary>
        /// Instructs the Process component to wait the specified number of milliseconds for the
        /// associated process to exit.
        /// </summary>
        /// <param name="process">The process to wait on.</param>
        /// <param name="timeoutMilliseconds">A value of type Integer that specifies the number of
        /// milliseconds to wait for the associated process to exit.</param>
        /// <returns>true if the associated process has exited; otherwise, false.</returns>
        bool WaitForExit(Process process, int timeoutMilliseconds);
    }
}
