/*
 * Fetches the recorder's camera connection status. It sends the
 * Recorder_Get_CameraConnectionStatus_Cgi command through the shared CgiSender and returns the
 * result as RecorderConnectionStatusData. Callers reach it through the lazily created Instance. A
 * WebException is logged and answered with a newly constructed default status object instead of
 * being thrown.
 */
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    public class RecorderConnectionStatusCgiSender
    {
        private static object _syncRoot = new object();
        private static RecorderConnectionStatusCgiSender _recorderConnectionStatusCgiSender;
        /// <summary>
        /// インスタンス取得
        /// </summary>
        public static RecorderConnectionStatusCgiSender Instance
        {
            get
            {
                // The outer null test skips the lock once the instance exists. The inner test
                // stops two threads that both saw null from each creating an instance.
                if (_recorderConnectionStatusCgiSender == null)
                {
                    lock (_syncRoot)
                    {
                        if (_recorderConnectionStatusCgiSender == null)
                            _recorderConnectionStatusCgiSender = new RecorderConnectionStatusCgiSender();
                    }
                }
                return _recorderConnectionStatusCgiSender;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecorderConnectionStatusCgiSender()
        {   
        }

        /// <summary>
        /// 送信
        /// </summary>
        public RecorderConnectionStatusData Send(HttpConnection conn)
        {
            APLog.PrintEx("Equipments.Common", APLog.LogLevel.INF, string.Empty);

            RecorderConnectionStatusData response = new RecorderConnectionStatusData();
            try
            {
                // The cast requires the handling for this command to produce a
                // RecorderConnectionStatusData; any other type would throw InvalidCastException,
                // which is not caught here.
                response = (RecorderConnectionStatusData)CgiSender.Instance.CallCgi(conn,
                     "Recorder_Get_CameraConnectionStatus_Cgi", new string[] { CgiSender.GetRandomValue });
                return response;
            }
            catch (System.Net.WebException ex)
            {
                // 送信エラー時の処理
                APLog.PrintEx("Equipments.Common", APLog.LogLevel.INF,
                    "★WebException ex=" + ex.Message);
                // Only WebException is caught, and the caller gets the default object created
                // before the call.
                return response;
            }
        }
    }
}
