using System;

namespace Lorvolin.Bus.Asx.Logic.DataModel
{
    /// <summary>
    /// ユーザー情報 (ASDBサーバーのユーザー表の1行)
    /// </summary>
    [Serializable]
    public class UserDataModel
    {
        /// <summary>アカウント種別 (AsDBData.ACCOUNT_TYPE)</summary>
        public int UserClassification { get; set; }

        /// <summary>ユーザーID (LDAP グループはグループ名)</summary>
        public string UserId { get; set; }

        /// <summary>操作レベル (AsDBData.USER_LEVEL、小さいほど高い)</summary>
        public int OperateLevel { get; set; }
    }
}
