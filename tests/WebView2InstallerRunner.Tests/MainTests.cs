/*
 * Runs the program's entry point end to end and reads the log it leaves behind. RunMain gives each
 * run an empty folder named by TMPDIR, returns Main's exit code and the one log found there, then
 * puts TMPDIR back and deletes the folder. The tests cover a real installer script, a missing
 * installer and no arguments.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using Xunit;

namespace NationalInstruments.WebView2Installer.Tests
{
    /// <summary>
    /// Runs <see cref="WebView2InstallerRunner.Main"/> as the program does. The tests of one class
    /// run in turn, and each points the temp folder at a fresh folder of its own, so no two runs
    /// share a log file.
    /// </summary>
    public class MainTests
    {
        private static int RunMain(string[] args, out string log)
        {
            // Assert.Single fails the test if the run left no matching log or more than one.
            string tempFolder = Directory.CreateTempSubdirectory().FullName;
            string previous = Environment.GetEnvironmentVariable("TMPDIR");
            Environment.SetEnvironmentVariable("TMPDIR", tempFolder);
            try
            {
                int exitCode = WebView2InstallerRunner.Main(args);
                log = File.ReadAllText(Assert.Single(Directory.GetFiles(tempFolder, "setup-webview2installer_*.log")));
                return exitCode;
            }
            finally
            {
                // This runs in the finally block, so TMPDIR is restored even when Main or the log
                // assertion throws. Without it, later tests would write into a deleted folder.
                Environment.SetEnvironmentVariable("TMPDIR", previous);
                Directory.Delete(tempFolder, true);
            }
        }

        [Fact]
        [UnsupportedOSPlatform("windows")]
        public void Main_RunsTheInstallerBesideTheExecutable_AndReturnsItsExitCode()
        {
            // A random name keeps this script from clashing with any other file in the working
            // directory.
            string name = $"installer-{Guid.NewGuid():N}.sh";
            // The script goes in the adapter's working directory because Main is given only the
            // bare name. The logged line checks that the name was resolved to this full path.
            string script = Path.Combine(new ProcessAdapter().WorkingDirectory, name);
            string argumentsFile = script + ".args";
            // The script writes the arguments it received to a side file and exits with 3. That
            // lets the test check both the command line and that the exit code passes through
            // unchanged.
            File.WriteAllText(script, $"#!/bin/sh\necho \"$@\" > '{argumentsFile}'\nexit 3\n");
            // Without the execute bit the script could not be started as a program.
            File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            try
            {
                Assert.Equal(3, RunMain(new[] { name }, out string log));
                Assert.Equal("/silent /install", File.ReadAllText(argumentsFile).Trim());
                Assert.Contains($"Running {script} /silent /install", log);
                Assert.Contains("The installer returned with exit code 3.", log);
            }
            finally
            {
                File.Delete(script);
                File.Delete(argumentsFile);
            }
        }

        [Fact]
        public void Main_WithAMissingInstaller_ReturnsFailureAndLogsTheException()
        {
            // The random name ensures no such installer exists. The start failure is caught, and
            // Main returns -1.
            Assert.Equal(-1, RunMain(new[] { $"missing-{Guid.NewGuid():N}" }, out string log));
            Assert.Contains("The installer process threw an exception:", log);
        }

        [Fact]
        public void Main_WithNoArguments_ReturnsFailureAndLogsIt()
        {
            Assert.Equal(-1, RunMain(new string[0], out string log));
            Assert.Contains("No installer name was given.", log);
        }
    }
}
