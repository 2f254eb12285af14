using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lorvolin.Bus.Asx.Logic.DataModel;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;
using Lorvolin.Bus.Asx.Logic.DataModel.SettingDataModel;

namespace Lorvolin.Bus.Asx.Logic.ASDBRemoteObject
{
    /// <summary>
    /// ASDBサーバーのリモートオブジェクト (.NET Remoting、URI は ASDBRemoteObjectWrapper.ObjectUri)
    /// </summary>
    public interface IASDBRemoteObject
    {
        /// <summary>ネットワークエラーログを追加する</summary>
        void AddNetworkErrorLog(DateTime gmt, string messageId, int equipmentId, int cameraId, bool summertime, int timeZone);

        /// <summary>システムエラーログを追加する</summary>
        void AddSystemErrorLog(DateTime gmt, string messageId, int equipmentId, int cameraId, bool summertime, int timeZone, string userName);

        /// <summary>機器のカメラ一覧を取得する</summary>
        Collection<CameraModel> GetCameraList(int equipmentId);

        /// <summary>ディレクトリサービス接続設定を取得する</summary>
        ADConnectModel GetADConnectInfo();

        /// <summary>全ユーザーを取得する</summary>
        List<UserDataModel> GetAllUserInfo();

        /// <summary>IEモードのサイトリスト (XML) を取得する (未登録は空文字)</summary>
        string GetEnterpriseModeSiteList();

        /// <summary>IEモードのサイトリスト (XML) を保存する</summary>
        void SetEnterpriseModeSiteList(string siteListXml);
    }
}
