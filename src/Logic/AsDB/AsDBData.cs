namespace Lorvolin.Bus.Asx.Logic.AsDB
{
    /// <summary>
    /// ASDBサーバーのデータ区分
    /// </summary>
    public class AsDBData
    {
        /// <summary>
        /// アカウント種別
        /// </summary>
        public enum ACCOUNT_TYPE
        {
            /// <summary>ローカルユーザー</summary>
            ACCOUNT_TYPE_LOCAL,
            /// <summary>LDAP ユーザー</summary>
            ACCOUNT_TYPE_LDAP,
            /// <summary>LDAP グループ</summary>
            ACCOUNT_TYPE_LDAP_GROUP
        }

        /// <summary>
        /// 操作レベル (1 が最も高い、ASM_USER が最も低い)
        /// </summary>
        public enum USER_LEVEL
        {
            /// <summary>一般ユーザー (最も低いレベル)</summary>
            ASM_USER = 3
        }
    }
}
