/*
 * Tests how RunInstaller turns what the process adapter reports into a return code and log lines.
 * A configurable fake stands in for process launching, and Run captures the Logger's output in a
 * StringWriter.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace NationalInstruments.WebView2Installer.Tests
{
    public class RunInstallerTests
    {
        /// <summary>
        /// Starts, FinishesInTime and ExitCode script each stage of a run. AskedTimeout records the
        /// wait that RunInstaller requested.
        /// </summary>
        private class FakeProcessAdapter : IProcessAdapter
        {
            public bool Starts { get; set; } = true;
            public bool FinishesInTime { get; set; } = true;
            public int ExitCode { get; set; }
            public int? AskedTimeout { get; private set; }

            public string WorkingDirectory => "/installers";

            /// <summary>
            /// The returned Process is never started, and the other fake methods ignore it.
            /// Returning null simulates a launch that produced no process.
            /// </summary>
            public Process Start(string executablePath, string arguments) => Starts ? new Process() : null;

            public bool WaitForExit(Process process, int timeoutMilliseconds)
            {
                AskedTimeout = timeoutMilliseconds;
                return FinishesInTime;
            }

            public int GetExitCode(Process process) => ExitCode;
        }

        private static int Run(FakeProcessAdapter adapter, out string log)
        {
            var writer = new StringWriter();
            var runner = new WebView2InstallerRunner(adapter, new Logger(writer));
            int result = runner.RunInstaller("/installers/setup");
            log = writer.ToString();
            return result;
        }

        /// <summary>
        /// Only the exact newer-version code becomes 0. The neighbouring value -2147219188 is
        /// returned as it is and logged with its number.
        /// </summary>
        [Theory]
        [InlineData(-2147219187, 0, "A newer version was already installed.")]
        [InlineData(-2147219188, -2147219188, "The installer returned with exit code -2147219188.")]
        public void RunInstaller_MapsOnlyTheNewerVersionCodeToSuccess(int installerCode, int expected, string expectedLog)
        {
            Assert.Equal(expected, Run(new FakeProcessAdapter { ExitCode = installerCode }, out string log));
            Assert.Contains(expectedLog, log);
        }

        [Fact]
        public void RunInstaller_WhenTheInstallerDoesNotFinishInTenMinutes_ReturnsFailure()
        {
            var adapter = new FakeProcessAdapter { FinishesInTime = false };
            Assert.Equal(-1, Run(adapter, out string log));
            // 600000 ms is the ten minutes in the test name.
            Assert.Equal(600000, adapter.AskedTimeout);
            Assert.Contains("The installer did not return within the expected time.", log);
        }

        [Fact]
        public void RunInstaller_WhenNoProcessStarts_ReturnsFailure()
        {
            Assert.Equal(-1, Run(new FakeProcessAdapter { Starts = false }, out string log));
            Assert.Contains("The installer process did not start.", log);
        }
    }
}
