using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 音声コマンド
    /// </summary>
    public interface IAudio : ICommand
    {
        /// <summary>音声受信を開始します。</summary>
        bool StartReceive(IVideoActiveX activeX);

        /// <summary>音声受信を終了します。</summary>
        bool StopReceive(IVideoActiveX activeX);

        /// <summary>音声送信を開始します。</summary>
        bool StartSend(IVideoActiveX activeX);

        /// <summary>音声送信を終了します。</summary>
        bool StopSend(IVideoActiveX activeX);

        /// <summary>音声レベルを変更します。</summary>
        bool AdjustedVolume(IVideoActiveX activeX);
    }
}
