using System.Drawing;
using Lorvolin.Bus.Asx.FW.DateLib;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 表示画像と日時 (印刷・保存用)
    /// </summary>
    public class VideoImage
    {
        /// <summary>画像</summary>
        public Image Image { get; set; }

        /// <summary>画像の日時</summary>
        public AsDateTime PrintDateTime { get; set; }
    }
}
