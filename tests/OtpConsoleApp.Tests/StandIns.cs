using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace OtpConsoleApp.Tests
{
    [CollectionDefinition("StandIns")]
    public class StandInsCollection : ICollectionFixture<StandIns>
    {
    }

    /// <summary>
    /// Runs the stand-ins from stubs/ for the tests that talk to them and keeps every line they print.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        private readonly Process _process;
        private readonly List<string> _lines = new List<string>();

        public StandIns()
        {
            _process = Start(Path.Combine(AppContext.BaseDirectory, "OtpStubs.dll"));
            _process.OutputDataReceived += (sender, e) =>
            {
                lock (_lines)
                {
                    if (e.Data != null) _lines.Add(e.Data);
                }
            };
            _process.BeginOutputReadLine();
            WaitFor("Stand-ins ready");
        }

        public int LineCount
        {
            get { lock (_lines) return _lines.Count; }
        }

        /// <summary>
        /// Waits for a line that starts with the prefix and returns the rest of it.
        /// </summary>
        public string WaitFor(string prefix)
        {
            for (int i = 0; i < 200; i++)
            {
                lock (_lines)
                {
                    string? line = _lines.Find(l => l.StartsWith(prefix));
                    if (line != null) return line.Substring(prefix.Length);
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("The stand-ins printed no line starting with " + prefix);
        }

        public static Process Start(string dll)
        {
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.ArgumentList.Add(dll);
            return Process.Start(info)!;
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }
}
