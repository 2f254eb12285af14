// Stand-in for a camera's FTP server (its SD card): runs FtpCamera.py (Debian's python3-pyftpdlib) on 127.0.0.1.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace DeviceHost
{
    /// <summary>
    /// The camera's FTP side: serves a folder on 127.0.0.1 with one account until disposed. While another process
    /// holds the port (e.g. a second test run), it waits for it up to 30 s.
    /// </summary>
    public sealed class FtpCamera : IDisposable
    {
        private Process _process;

        public FtpCamera(string folder, int port, string user, string password)
        {
            string script = Path.Combine(Path.GetDirectoryName(new Uri(typeof(FtpCamera).Assembly.CodeBase).LocalPath), "FtpCamera.py");
            var info = new ProcessStartInfo("/usr/bin/python3", string.Format("\"{0}\" \"{1}\" {2} \"{3}\" \"{4}\"", script, folder, port, user, password))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                var log = new StringBuilder();
                this._process = Process.Start(info);
                this._process.ErrorDataReceived += (s, e) => { lock (log) { log.AppendLine(e.Data); } };
                this._process.BeginErrorReadLine();
                if (this._process.StandardOutput.ReadLine() == "ready")
                {
                    return;
                }
                this.Dispose();
                lock (log)
                {
                    if (!log.ToString().Contains("Address already in use") || watch.ElapsedMilliseconds > 30000)
                    {
                        throw new InvalidOperationException("FTP camera did not start on port " + port + ": " + log);
                    }
                }
                Thread.Sleep(500);
            }
        }

        public void Dispose()
        {
            if (!this._process.HasExited)
            {
                this._process.Kill();
            }
            this._process.WaitForExit();
            this._process.Dispose();
        }
    }
}
