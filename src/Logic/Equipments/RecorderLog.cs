using System;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// レコーダーのログ 1 件 (ログ一覧 CGI の応答 1 行: "yyyy/MM/dd HH:mm:ss,内容")
    /// </summary>
    public class RecorderLog
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecorderLog(DateTime logTime, string message)
        {
            this.LogTime = logTime;
            this.Message = message;
        }

        /// <summary>発生日時 (レコーダーの時刻)</summary>
        public DateTime LogTime { get; private set; }

        /// <summary>内容</summary>
        public string Message { get; private set; }
    }
}
