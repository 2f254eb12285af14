/*
 * Decides whether a model name is a fisheye camera that supports recording. The comma-separated
 * constant is read, split and trimmed once, when Instance is first used. A name matches when it
 * contains any entry.
 */
using System;
using System.Linq;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 魚眼カメラ管理 (録画対応魚眼カメラの機種名は定数 "RecCapabilityFisheyeCameras", カンマ区切り)
    /// </summary>
    public class FishEyeCameraManager
    {
        private static readonly Lazy<FishEyeCameraManager> _instance = new Lazy<FishEyeCameraManager>(() => new FishEyeCameraManager());

        private readonly string[] _recCapabilityFisheyeCameras;

        private FishEyeCameraManager()
        {
            this._recCapabilityFisheyeCameras = ConstantManager.Instance.GetAsString("RecCapabilityFisheyeCameras")
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
        }

        /// <summary>インスタンス</summary>
        public static FishEyeCameraManager Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// 録画対応魚眼カメラか (機種名が一覧の名前を含む)
        /// </summary>
        public bool IsRecCapabilityFisheyeCamera(string name)
        {
            // Matching is a case-sensitive substring test: the entry "FX-1" matches "FX-10", and a
            // null name never matches.
            return name != null && this._recCapabilityFisheyeCameras.Any(name.Contains);
        }
    }
}
