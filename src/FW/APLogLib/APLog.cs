/*
 * Appends timestamped, tab-separated lines to one log file. Every overload goes through Write,
 * which formats the line first and then, under a single lock, finds the log file on the first
 * successful call and caches its path for the rest of the process. Changes to APLogFolder after
 * that point are ignored. Failures of type IOException and UnauthorizedAccessException are
 * swallowed so that logging never stops the caller.
 */
using System;
using System.IO;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.APLogLib
{
    /// <summary>
    /// アプリケーションログ
    /// Appends one timestamped line per call to APLog.log in the folder that the constant "APLogFolder" names
    /// (relative to the assembly's folder when not rooted).
    /// </summary>
    public static class APLog
    {
        /// <summary>
        /// ログレベル (several names of the same level are used by the callers)
        /// </summary>
        public enum LogLevel
        {
            /// <summary>
            /// Levels are written by name and never filtered, so ERROR and Error produce different
            /// text in the log.
            /// </summary>
            TERMINATED,
            ERROR,
            Error,
            WARNING,
            Warning,
            WARN,
            Warn,
            NOTICE,
            StartEnd,
            Normal,
            Regular,
            Middle,
            Information,
            Info,
            INF,
            DEBUG,
            Debug,
            Trace
        }

        /// <summary>
        /// ログ機能
        /// </summary>
        public enum LogFunction
        {
            Common,
            Equipments_Common
        }

        /// <summary>
        /// ログカテゴリ
        /// </summary>
        public static class Category
        {
            public const string Common = "Common";
        }

        /// <summary>
        /// This lock orders writers within this process only.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// The path is null until the first write gets past CreateDirectory.
        /// </summary>
        private static string _logFile;

        /// <summary>
        /// ログ出力
        /// </summary>
        public static void Print(string function, LogLevel level, string message)
        {
            Write(function, level, message, false);
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        public static void Print(LogFunction function, LogLevel level, string message)
        {
            // The enum value is logged by its name, for example Equipments_Common.
            Write(function.ToString(), level, message, false);
        }

        /// <summary>
        /// ログ出力(拡張)
        /// </summary>
        public static void PrintEx(string function, LogLevel level, string message)
        {
            Write(function, level, message, true);
        }

        private static void Write(string function, LogLevel level, string message, bool extended)
        {
            // The timestamp is taken before the lock, so under contention the lines can appear
            // slightly out of time order. PrintEx puts "[Ex] " in front of the message.
            string line = string.Format("{0:yyyy/MM/dd HH:mm:ss.fff}\t{1}\t{2}\t{3}{4}",
                DateTime.Now, level, function, extended ? "[Ex] " : string.Empty, message);
            lock (_lock)
            {
                // Only I/O and access errors are caught. Others, such as those from
                // ConstantManager, reach the caller.
                try
                {
                    // _logFile is assigned only after CreateDirectory succeeds, so a failed first
                    // attempt is retried on the next call.
                    if (_logFile == null)
                    {
                        // CheckKey is tested first so that a missing key falls back to the "Log"
                        // folder.
                        string folder = ConstantManager.Instance.CheckKey("APLogFolder") ? ConstantManager.Instance.GetAsString("APLogFolder") : "Log";
                        if (!Path.IsPathRooted(folder))
                        {
                            folder = Path.Combine(ConstantManager.GetAssemblyPath(), folder);
                        }
                        Directory.CreateDirectory(folder);
                        _logFile = Path.Combine(folder, "APLog.log");
                    }
                    // The file is opened and closed for each line.
                    File.AppendAllText(_logFile, line + Environment.NewLine);
                }
                catch (IOException)
                {
                    // ログ出力の失敗で処理を止めない
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
