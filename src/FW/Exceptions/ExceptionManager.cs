/*
 * Central sink for exceptions. ThrowException writes the exception to the error log, then wraps it
 * in ExceptionEventArgs and passes it to every subscriber of ExceptionThrown; it does not throw.
 */
using System;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.FW.Exceptions
{
    /// <summary>
    /// 例外の集中管理
    /// </summary>
    public class ExceptionManager
    {
        private static readonly ExceptionManager _instance = new ExceptionManager();

        /// <summary>インスタンス</summary>
        public static ExceptionManager Instance
        {
            get { return _instance; }
        }

        /// <summary>例外を受けたときのイベント</summary>
        public event EventHandler<ExceptionEventArgs> ExceptionThrown;

        /// <summary>
        /// 例外を記録し、購読者へ通知する
        /// </summary>
        public void ThrowException(Exception ex)
        {
            APLog.Print("Exceptions", APLog.LogLevel.ERROR, ex == null ? "null" : ex.ToString());
            // The local copy avoids a race with unsubscribing. A null exception is still raised,
            // with null as its Exception.
            EventHandler<ExceptionEventArgs> handler = this.ExceptionThrown;
            if (handler != null)
            {
                handler(this, new ExceptionEventArgs(ex));
            }
        }
    }

    /// <summary>
    /// 例外通知の引数
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            this.Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
