using System;
using System.IO;

namespace NationalInstruments.WebView2Installer
{
    /// <summary>
    /// Provides basic logic to install a WebView2 runtime.
    /// </summary>
    public class WebView2InstallerRunner
    {
        /// <summary>
        /// The installer reports an already newer runtime with this code; the runner maps it to
        /// success.
        /// </summary>
        private const int NewerVersionAlreadyInstalledExitCode = -2147219187;
        private const int FailureExitCode = -1;
        private const int SuccessExitCode = 0;
        /// <summary>
        /// Ten minutes, in milliseconds: 10 * 60 * 1000 = 600000.
        /// </summary>
        private const int TimeoutInMilliseconds = 600000;
        private const string InstallerArguments = "/silent /install";

        /// <summary>
        /// Adapter for <see cref="Process"/> methods.
        /// </summary>
        public IProcessAdapter ProcessAdapter { get; }

        /// <summary>
        /// Logger for messages from <see cref="WebView2InstallerRunner"/>.
        /// </summary>
        public ILogger Logger { get; }

        /// <summary>
        /// Creates a new instance of the WebView2 installer logic.
        /// </summary>
        /// <param name="processAdapter">The <see cref="ProcessAdapter"/> that wraps the static
        /// <see cref="System.Diagnostics.Process"/> methods.</param>
        /// <param name="logger"> The <see cref="Logger"/> to use for writing to logs.</param>
        public WebView2InstallerRunner(IProcessAdapter processAdapter, ILogger logger)
        {
            ProcessAdapter = processAdapter;
            Logger = logger;
        }

        /// <summary>
        /// Main method of this assembly. Returns the result of running the installer.
        /// </summary>
        /// <param name="args">Arguments to the executable. The first argument should be the name of the
        /// installer to run.</param>
        /// <returns>The result of <see cref="RunInstaller(string)"/>.</returns>
        public static int Main(string[] args)
        {
            // A second-resolution timestamp gives each run its own log file; two runs in the same
            // second share one, and AppendText keeps both entries.
            string now = DateTime.Now.ToString("yyyyMMddHHmmss");
            string logFileName = $"setup-webview2installer_{now}.log";
            string tempFilePath = Path.GetTempPath();
            string logPath = Path.Combine(tempFilePath, logFileName);
            // Every return below happens inside this block, so the log is flushed and closed
            // before the exit code leaves Main.
            using (var writer = File.AppendText(logPath))
            {
                var logger = new Logger(writer);
                var tool = new WebView2InstallerRunner(new ProcessAdapter(), logger);
                if (args.Length == 0)
                {
                    logger.Log("No installer name was given.");
                    return FailureExitCode;
                }

                string fullyQualifiedInstallerPath = tool.GetInstallerPath(args[0]);
                return tool.RunInstaller(fullyQualifiedInstallerPath);
            }
        }

        /// <summary>
        /// Joins the working directory of this executable with the <paramref name="installerName"/>
        /// to create a qualified path to the installer.
        /// </summary>
        /// <param name="installerName">The name of the installer file to run.</param>
        /// <returns>A string representing the fully qualified path to the installer.</returns>
        public string GetInstallerPath(string installerName)
        {
            return Path.Combine(ProcessAdapter.WorkingDirectory, installerName);
        }

        /// <summary>
        /// Runs the WebView2 installer. 
        /// </summary>
        /// <param name="installerExecutablePath">The fully qualified path to the WebView2 installer.</param>
        /// <returns>The result of the installer, or a failure code if something with this executable
        /// failed.</returns>
        public int RunInstaller(string installerExecutablePath)
        {
            try
            {
                Logger.Log($"Running {installerExecutablePath} {InstallerArguments}");
                using (var process =
                    ProcessAdapter.Start(installerExecutablePath, InstallerArguments))
                {
                    if (process != null)
                    {
                        // On timeout the installer is left running; only this helper gives up and
                        // reports failure.
                        bool didFinishInTime = ProcessAdapter.WaitForExit(process, TimeoutInMilliseconds);
                        if (!didFinishInTime)
                        {
                            Logger.Log("The installer did not return within the expected time.");
                            return FailureExitCode;
                        }

                        int exitCode = ProcessAdapter.GetExitCode(process);
                        // Only this one code is rewritten; every other code, including other
                        // negative ones, passes through unchanged.
                        if (exitCode == NewerVersionAlreadyInstalledExitCode)
                        {
                            Logger.Log("A newer version was already installed.");
                            return SuccessExitCode;
                        }

                        Logger.Log($"The installer returned with exit code {exitCode}.");
                        return exitCode;
                    }
                    else
                    {
                        Logger.Log("The installer process did not start.");
                        return FailureExitCode;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"The installer process threw an exception: {ex.Message}");
                return FailureExitCode;
            }
        }
    }
}
