using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace NationalInstruments.WebView2Installer
{
    /// <summary>
    /// Adapter to wrap calls to static <see cref="Process"/> methods so that they can be tested.
    /// </summary>
    public class ProcessAdapter : IProcessAdapter
    {
        ///<inheritdoc/>
        public string WorkingDirectory
        {
            get
            {
                // This is the folder of the running assembly, not the process current directory,
                // so a launch from another folder still finds an installer sitting beside this
                // executable.
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        /// <inheritdoc/>
        public Process Start(string executablePath, string arguments)
        {
            // A null return means no new process was started; the runner treats that as failure
            // rather than throwing here.
            return Process.Start(executablePath, arguments);
        }

        /// <inheritdoc/>
        public bool WaitForExit(Process process, int timeoutMilliseconds)
        {
            return process.WaitForExit(timeoutMilliseconds);
        }

        /// <inheritdoc/>
        public int GetExitCode(Process process)
        {
            return process.ExitCode;
        }
    }
}
