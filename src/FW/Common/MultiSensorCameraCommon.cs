/*
 * Decides whether a model name counts as a next-generation multi-sensor camera. The
 * comma-separated constant is read again on each call, and a name matches when it contains any
 * trimmed entry, so "AB-1" matches "AB-100".
 */
using System;
using System.Linq;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// マルチセンサーカメラ共通処理 (次世代マルチセンサーカメラの機種名は定数 "NextMultiSensorCameras", カンマ区切り)
    /// </summary>
    public static class MultiSensorCameraCommon
    {
        /// <summary>
        /// 次世代マルチセンサーカメラか (機種名が一覧の名前を含む)
        /// </summary>
        public static bool IsNextMultiSensorCamera(string name)
        {
            return name != null && ConstantManager.Instance.GetAsString("NextMultiSensorCameras")
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Any(n => name.Contains(n.Trim()));
        }
    }
}
