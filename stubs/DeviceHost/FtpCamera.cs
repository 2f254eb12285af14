// Stand-in for a camera's FTP server (its SD card): runs FtpCamera.py (Debian's python3-pyftpdlib) on 127.0.0.1.
using System;
using System.Diagnostics;
using System.IO;

namespace DeviceHost
{
    /// <summary>
    /// The camera's FTP side: serves a folder on 127.0.0.1 with one account until disposed.
    /// </summary>
    public sealed class FtpCamera : IDisposable
    {
        private readonly Process _process;

        public FtpCamera(string folder, int port, string user, string password)
        {
            string script = Path.Combine(Path.GetDirectoryName(new Uri(typeof(FtpCamera).Assembly.CodeBase).LocalPath), "FtpCamera.py");
            var info = new ProcessStartInfo("/usr/bin/python3", string.Format("\"{0}\" \"{1}\" {2} \"{3}\" \"{4}\"", script, folder, port, user, password))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            this._process = Process.Start(info);
            var log = new System.Text.StringBuilder();
            this._process.ErrorDataReceived += (s, e) => { lock (log) { log.AppendLine(e.Data); } };
            this._process.BeginErrorReadLine();
            if (this._process.StandardOutput.ReadLine() != "ready")
            {
                this.Dispose();
                lock (log)
                {
                    throw new InvalidOperationException("FTP camera did not start on port " + port + ": " + log);
                }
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
