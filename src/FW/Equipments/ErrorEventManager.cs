/*
 * Single shared publisher through which network fault notices reach their subscribers.
 * FireNetworkErrorEvent logs the message ID and invokes every handler synchronously on the calling
 * thread.
 */
using System;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 障害通知イベント管理 (シングルトン)
    /// </summary>
    public class ErrorEventManager
    {
        private static readonly ErrorEventManager _instance = new ErrorEventManager();

        private ErrorEventManager()
        {
        }

        /// <summary>インスタンス</summary>
        public static ErrorEventManager Instance
        {
            get { return _instance; }
        }

        /// <summary>ネットワーク障害通知イベント (引数は NetworkErrorEventArgs)</summary>
        public event EventHandler<ErrorEventArgs> NetworkErrorOccurred;

        /// <summary>
        /// ネットワーク障害通知イベントを購読者へ通知する
        /// </summary>
        /// <param name="e">通知内容</param>
        public void FireNetworkErrorEvent(ErrorEventArgs e)
        {
            APLog.Print("ErrorEventManager", APLog.LogLevel.DEBUG, "ErrorEventManager.FireNetworkErrorEvent() " + (e == null ? "null" : e.MessageId));

            // Copying the delegate first keeps the null check valid if the last subscriber leaves
            // between the check and the call. An exception from a handler propagates to the
            // caller.
            EventHandler<ErrorEventArgs> handler = this.NetworkErrorOccurred;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
