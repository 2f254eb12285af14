using System.Windows.Forms;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 映像表示コントロール (EvVideo など)
    /// </summary>
    public interface IVideoActiveX
    {
        /// <summary>UserControl のコントロール (ActiveX の場合 null)</summary>
        UserControl UserControl { get; }

        /// <summary>ActiveX のコントロール (UserControl の場合 null)</summary>
        AxHost AxHost { get; }

        /// <summary>音声の on/off</summary>
        int MuteLevel { get; }

        /// <summary>音声の音量</summary>
        int VolumeLevel { get; }

        /// <summary>親コントロール</summary>
        Control Parent { get; set; }
    }
}
