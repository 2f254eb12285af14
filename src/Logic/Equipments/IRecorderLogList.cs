using System.Collections.ObjectModel;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// レコーダーのログ一覧取得コマンド
    /// </summary>
    public interface IRecorderLogList
    {
        /// <summary>ログ一覧取得を開始する (ログオン)</summary>
        int BeginGetLogList();

        /// <summary>アクセスログ一覧</summary>
        int GetAccessLogList(out Collection<RecorderLog> logList);

        /// <summary>エラーログ一覧</summary>
        int GetErrorLogList(out Collection<RecorderLog> logList);

        /// <summary>イベントログ一覧</summary>
        int GetEventLogList(out Collection<RecorderLog> logList);

        /// <summary>ネットワークログ一覧</summary>
        int GetNetworkLogList(out Collection<RecorderLog> logList);

        /// <summary>ログ一覧取得を終了する (ログオフ)</summary>
        void EndGetLogList();
    }
}
