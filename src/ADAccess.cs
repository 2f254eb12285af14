/*
 * Authenticates a user against Active Directory over LDAP and maps the result to an application
 * user stored in the database. GetLDAPUser reads the connection settings, then binds through
 * CheckADAccess. On a successful bind it searches for the account and looks for a database user
 * with the same account name. If none matches, it collects the account's groups (nested memberOf
 * groups plus the primary group) and lets ChkRegistGroup choose a registered group. Every search
 * goes through GetSearchResultCollection on the DirectoryEntry that CheckADAccess opened.
 * User-supplied values pass through EscapeFilterValue before they go into a filter.
 */
using System;
using System.DirectoryServices;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.Logic.AsDB;
using Lorvolin.Bus.Asx.Logic.DataModel;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.DataModel.SettingDataModel;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// LDAP認証クラス　ADAccess
    /// </summary>
    public class ADAccess
    {

        #region メンバ変数

        //DirecoryEntryパス
        const string _LDAP = "LDAP://";
        //objectCategory
        const string _OBJECT = "objectCategory=";
        //ユーザー区分
        const string _USER = "user";
        //グループ区分
        const string _GROUP = "group";
        //検索文字列
        const string _SEARCH_NAME = "sAMAccountName=";
        #endregion

        #region メソッド
        /// <summary>
        ///  アクティブディレクトリのユーザー認証
        /// </summary>
        /// <param name="userName">ユーザー名</param>
        /// <param name="pass">パスワード</param>
        /// <param name="userFlag">変更チェック</param>
        /// <param name="errorMsgFlag">返却値区分</param>
        /// <returns>認証OK/NG</returns>
        public static UserDataModel GetLDAPUser(string userName, string pass, bool userFlag, out int errorMsgFlag)
        {
            APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser()");
            DirectoryEntry mDrctEntry;
            // GetADConnectInfo fills this model through ref; its flag, address, port and base DN
            // drive everything below.
            ADConnectModel aDConnect = new ADConnectModel();
            // AD情報
            ASDBRemoteObjectWrapper.GetADConnectInfo(ref aDConnect);
            SearchResultCollection scn;
            SearchResult result;
            // Stays null unless the group path succeeds; a directly registered LDAP user is
            // returned from inside the try block instead.
            UserDataModel adUser = null;
            // ディレクトリサービスを使用する場合
            if (aDConnect.DirectroryServiceFlag)
            {
                // CheckADAccess also creates the DirectoryEntry that every later search in this
                // method uses.
                ErrorMsgFlag ret = ADAccess.CheckADAccess(out mDrctEntry, aDConnect.IPAddress, aDConnect.Port, aDConnect.BaseDN, userName, pass, userFlag);
                // Only a successful bind (ERR_MSG2) goes on to the searches; the other two results
                // only set the out flag.
                if (ret == ErrorMsgFlag.ERR_MSG2)
                {
                    try
                    {
                        // With userFlag true, the account searched is the current OS logon user,
                        // not the userName argument.
                        if (userFlag)
                        {
                            // Checks that the machine's DNS domain matches the configured base DN,
                            // label by label.
                            if (Environment.GetEnvironmentVariable("USERDNSDOMAIN") != null)
                            {
                                string[] userDnsDomain = Environment.GetEnvironmentVariable("USERDNSDOMAIN").Split('.');
                                string[] baseDNs = aDConnect.BaseDN.Split(',');
                                int i = 0;
                                // The labels are compared only when both sides have the same
                                // number of parts; otherwise the check is skipped and the search
                                // goes ahead.
                                if (userDnsDomain.Length == baseDNs.Length)
                                {
                                    foreach (string s in userDnsDomain)
                                    {
                                        // Example: USERDNSDOMAIN "CORP.LOCAL" gives
                                        // ["CORP","LOCAL"], and base DN "DC=corp,DC=local" gives
                                        // "corp" and "local" once "DC=" is removed; after ToUpper
                                        // both pairs are equal, so no error is raised.
                                        if (baseDNs[i].Replace("DC=", "").ToUpper() != s.ToUpper())
                                        {
                                            errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG1;
                                            return null;
                                        }
                                        i++;
                                    }
                                }
                            }
                            else
                            {
                                // If no DNS domain variable exists, the OS user is treated as not
                                // a domain user and the method returns ERR_MSG0.
                                errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG0;
                                return null;
                            }
                            // The account name is escaped so that characters such as '*' or ')' in
                            // it cannot change the filter's structure.
                            scn = GetSearchResultCollection(mDrctEntry, "(" + _SEARCH_NAME + EscapeFilterValue(Environment.UserName) + ")");
                        }
                        else
                        {
                            scn = GetSearchResultCollection(mDrctEntry, "(" + _SEARCH_NAME + EscapeFilterValue(userName) + ")");
                        }
                        if (scn.Count > 0)
                        {
                            // Only the first match is used; sAMAccountName is expected to identify
                            // a single object.
                            result = scn[0];
                            //DBユーザーと照合し、チェック
                            UserDataModel user = ChkRegistUser(result);
                            // A registered local account is rejected only for an explicit
                            // name/password login; with userFlag true it falls through to the
                            // group lookup below.
                            if (user != null && user.UserClassification == (int)AsDBData.ACCOUNT_TYPE.ACCOUNT_TYPE_LOCAL && userFlag == false)
                            {
                                // ローカル管理者
                                APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() ローカルユーザーの場合、エラー表示");
                                errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG0;
                                return null;
                            }
                            else if (user != null && user.UserClassification == (int)AsDBData.ACCOUNT_TYPE.ACCOUNT_TYPE_LDAP)
                            {
                                // DBに登録しているユーザー
                                APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() LDAPユーザーログイン");
                                // ERR_MSG2 is the success value, the same value CheckADAccess
                                // returns for a good bind.
                                errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG2;
                                return user;
                            }
                            else
                            {
                                // 登録されていないユーザー
                                APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() LDAPユーザーに存在するが、ASM200に登録なし");
                                UserDataModel tmpUser = null;

                                // ユーザーの所属グループ取得
                                APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() ユーザーの所属グループ取得");

                                // Every group under the base DN is fetched once;
                                // SreachPrimaryGroup scans this list for the group whose token
                                // equals the user's primarygroupid.
                                SearchResultCollection gsf = GetSearchResultCollection(mDrctEntry, "(" + _OBJECT + _GROUP + ")");
                                StringCollection groupList = new StringCollection();
                                // Each direct memberOf DN is expanded recursively, so groups
                                // reached through nesting also end up in groupList.
                                for (int i = 0; i < result.Properties["memberOf"].Count; i++)
                                {
                                    SreachGroup((string)result.Properties["memberOf"][i], mDrctEntry, ref groupList);
                                }
                                // The primary group is added separately because it is held in
                                // primaryGroupID and not listed in memberOf.
                                SreachPrimaryGroup(result, gsf, mDrctEntry, ref groupList);

                                // Returns the registered group entry with the best level among all
                                // collected groups, or null when none is registered.
                                tmpUser = ChkRegistGroup(groupList);
                                if (tmpUser != null)
                                {
                                    // DBに登録しているグループ
                                    APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() LDAPグループのレベル設定でログイン");
                                    adUser = tmpUser;
                                    errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG2;
                                }
                                else
                                {
                                    // 登録されていないグループ
                                    APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() LDAPグループに所属していない");
                                    // A user who exists in the directory but matches no registered
                                    // user or group gets ERR_MSG0 and a null result.
                                    errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG0;
                                }
                            }
                        }
                        else
                        {
                            APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() LDAPにユーザーが存在しない");
                            //LDAPにユーザーが存在しない
                            errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG0;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any directory or database error in the searches is logged and reported
                        // like an authentication failure (ERR_MSG0).
                        APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() Error:StackTrace = " + ex.StackTrace + ", message = " + ex.Message);
                        errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG0;
                        return null;
                    }
                }
                else if (ret == ErrorMsgFlag.ERR_MSG0)
                {
                    APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() ADに認証失敗");
                    //ADに認証失敗
                    errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG0;
                }
                else
                {
                    // ERR_MSG1 separates a connection or library failure from bad credentials
                    // (ERR_MSG0), so the caller can show a different message.
                    APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() ADに接続失敗");
                    //ADに接続できない場合とDrect.ライブラリの呼び出しでException発生した場合
                    errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG1;
                }
            }
            else
            {
                // With directory service off, LDAP login is refused with ERR_MSG0 and nothing is
                // contacted.
                APLog.Print("ADAccess", APLog.LogLevel.Info, "GetLDAPUser() ディレクトリサービスOFF");
                errorMsgFlag = (int)ErrorMsgFlag.ERR_MSG0;
            }
            // Reached on the group path and on every failure branch; adUser is non-null only when
            // a registered group matched.
            return adUser;
        }

        /// <summary>
        /// AD認証チェック
        /// </summary>
        /// <param name="mDrctEntry">ディレクトリエントリオブジェクト</param>
        /// <param name="iPAddress">LDAPサーバのIPアドレス</param>
        /// <param name="port">LDAPサーバのポート番号</param>
        /// <param name="baseDN">LDAPサーバのBaseDN</param>
        /// <param name="logonUser">ログオンユーザー名</param>
        /// <param name="logonPassword">ログオンユーザーのパスワード</param>
        /// <param name="userFlag">ログオンフラグ</param>
        /// <returns>エラー画面表示フラグ</returns>
        public static ErrorMsgFlag CheckADAccess(out DirectoryEntry mDrctEntry, string iPAddress, string port, string baseDN, string logonUser, string logonPassword, bool userFlag)
        {
            APLog.Print("ADAccess", APLog.LogLevel.Info, "CheckADAccess()");

            // ディレクトリパス作成
            string directoryPath = _LDAP + iPAddress + ":" + port + "/" + baseDN;
            string username = logonUser;
            string password = logonPassword;

            // OSログオン中ユーザーだと、Windows セキュリティで認証が取れないので、取り扱いを変える
            if (userFlag)
            {
                // For the OS logon user, Sealing asks for an encrypted, Windows-authenticated
                // bind.
                mDrctEntry = new DirectoryEntry(directoryPath, username, password, AuthenticationTypes.Sealing);
            }
            else
            {
                // Other logins bind with the given name and password using the default
                // authentication type.
                mDrctEntry = new DirectoryEntry(directoryPath, username, password);
            }
            // ADにバインドを試みる
            try
            {
                // NativeObjectプロパティで初期化を行う
                object nativeObject = mDrctEntry.NativeObject;
                // A DirectoryEntry does not contact the server when it is built; reading
                // NativeObject above forces the bind, so reaching this line means the credentials
                // were accepted.
                return ErrorMsgFlag.ERR_MSG2;
            }
            // Setting画面の認証エラー例外
            catch (DirectoryServicesCOMException)
            {
                // 認証エラーの場合は、Exception発生する
                APLog.Print("ADAccess", APLog.LogLevel.Info, "CheckADAccess() 認証エラー");
                // This catch must stay before the general one: DirectoryServicesCOMException
                // derives from Exception, and this is where credential errors are told apart from
                // connection errors.
                return ErrorMsgFlag.ERR_MSG0;
            }
            // 全体の汎用例外
            catch (Exception)
            {
                APLog.Print("ADAccess", APLog.LogLevel.Info, "CheckADAccess() AD接続時に例外発生");
                // Any other failure, such as an unreachable server, maps to ERR_MSG1.
                return ErrorMsgFlag.ERR_MSG1;
            }
            // メッセージの表示はこのメソッドが呼ばれた側に任せる
        }

        /// <summary>
        /// AD接続
        /// </summary>
        /// <param name="mDrctEntry">ディレクトリエントリ</param>
        /// <param name="txtName">入力テキストボックスに設定された文字列</param>
        /// <param name="scn">ADユーザー情報</param>
        /// <param name="gsf">ADグループ情報</param>
        public static void ADConnect(DirectoryEntry mDrctEntry, string txtName, out SearchResultCollection scn, out SearchResultCollection gsf)
        {
            //LDAP認証と認可が正しく出来ていない場合はこの辺でExceptionが発生するはず。
            APLog.Print("ADAccess", APLog.LogLevel.Info, "ADConnect()");

            // The out parameters are cleared first, so they hold null if a search throws.
            scn = null;
            gsf = null;
            //検索文字作成
            string filterAttribute_user = null;
            string filterAttribute_group = null;

            //検索条件を作成（ユーザー名を検索条件としつつ、user/groupの両方を探す
            filterAttribute_user = "(&(" + _OBJECT + _USER + ")(" + _SEARCH_NAME + EscapeFilterValue(txtName) + "))";
            // Both filters use the same escaped name; for txtName "ops" the group filter is
            // (&(objectCategory=group)(sAMAccountName=ops)), so the caller can tell a user from a
            // group by which collection has results.
            filterAttribute_group = "(&(" + _OBJECT + _GROUP + ")(" + _SEARCH_NAME + EscapeFilterValue(txtName) + "))";

            //検索の実行・結果コレクションを保持・取得件数が０の場合は存在しない
            scn = GetSearchResultCollection(mDrctEntry, filterAttribute_user);
            // An empty collection means no object of that kind has this name.
            gsf = GetSearchResultCollection(mDrctEntry, filterAttribute_group);
        }

        /// <summary>
        ///条件指定でdirectreenから情報を取得し、コレクションに格納
        /// </summary>
        /// <param name="mDrctEntry">ディレクトリエントリ</param>
        /// <param name="filter">LDAP認証フィルター</param>
        /// <returns>取得したAD情報</returns>
        private static SearchResultCollection GetSearchResultCollection(DirectoryEntry mDrctEntry, string filter)
        {
            APLog.Print("ADAccess", APLog.LogLevel.Info, "GetSearchResultCollection()");
            DirectorySearcher searcher = new DirectorySearcher(mDrctEntry);
            // The result cap comes from the ADSearchResultMax setting, plus one.
            searcher.SizeLimit = ConstantManager.Instance.GetAsInt("ADSearchResultMax") + 1;
            // Page size = 1000
            searcher.PageSize = 1000;
            searcher.Filter = filter;
            // The query runs here; setting a page size makes the searcher use paged requests, so
            // result sets larger than one server page are still retrieved.
            return searcher.FindAll();
        }

        /// <summary>
        /// LDAPフィルターに埋め込む値をエスケープする
        /// </summary>
        /// <param name="value">埋め込む値</param>
        /// <returns>エスケープ後の値</returns>
        private static string EscapeFilterValue(string value)
        {
            // Null passes through unchanged; callers then concatenate it into the filter as an
            // empty value.
            if (value == null)
            {
                return null;
            }
            // Each LDAP filter special character becomes a backslash plus its two-digit hex code;
            // for example "a*(b)" becomes "a\2a\28b\29".
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        sb.Append("\\5c");
                        break;
                    case '*':
                        sb.Append("\\2a");
                        break;
                    case '(':
                        sb.Append("\\28");
                        break;
                    case ')':
                        sb.Append("\\29");
                        break;
                    // The NUL character must also be escaped, because a raw NUL would end the
                    // filter value.
                    case '\0':
                        sb.Append("\\00");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// ADユーザー検索結果を基にDB登録してるかチェックする
        /// </summary>
        /// <param name="result">SearchResult</param>
        /// <returns>UserDataModel</returns>
        private static UserDataModel ChkRegistUser(SearchResult result)
        {
            // Loads every database user on each call; the AD account name is then compared against
            // each UserId.
            APLog.Print("ADAccess", APLog.LogLevel.Info, "ChkRegistUser()");
            // DBに登録している全てのユーザー取得(条件：エリア管理者のみ除く)
            List<UserDataModel> users = null;
            //RDBに取得する
            ASDBRemoteObjectWrapper.GetAllUserInfo(ref users);

            // ADの検索結果をLDAPUserに設定
            ADAccess.LDAPUser LdapAccount = SetUserBySearchResult(result);

            // ADに登録されているかチェック
            foreach (UserDataModel userTemp in users)
            {
                // The comparison is exact and case-sensitive, so the stored UserId must match
                // sAMAccountName's casing, and the first match in list order wins.
                if (LdapAccount.dmSamAccountName == userTemp.UserId)
                {
                    // 一致するとき
                    return userTemp;
                }
            }
            // 一致しないとき
            return null;
        }

        /// <summary>
        /// ADグループ検索結果を基にDB登録してるかチェックする
        /// </summary>
        /// <param name="groupList">StringCollection</param>
        /// <returns>UserDataModel</returns>
        private static UserDataModel ChkRegistGroup(StringCollection groupList)
        {
            APLog.Print("ADAccess", APLog.LogLevel.Info, "ChkRegistGroup()");

            // DBに登録している全てのユーザー取得(条件：エリア管理者のみ除く)
            List<UserDataModel> users = null;
            UserDataModel userData = null;
            // Starts at the ASM_USER level; a group entry is chosen only if its OperateLevel is
            // strictly lower, so lower numbers count as stronger here.
            int beforeLevel = (int)AsDBData.USER_LEVEL.ASM_USER;

            ASDBRemoteObjectWrapper.GetAllUserInfo(ref users);

            // DBに登録してるかチェック
            foreach (UserDataModel userTemp in users)
            {
                // Only entries typed as LDAP groups are compared; their UserId holds a group's
                // common name.
                if (userTemp.UserClassification == (int)AsDBData.ACCOUNT_TYPE.ACCOUNT_TYPE_LDAP_GROUP)
                {
                    foreach (string groupName in groupList)
                    {
                        // 所属グループ名
                        string[] groups = groupName.Split(',');
                        APLog.Print("ADAccess", APLog.LogLevel.Info, "ChkRegistGroup() groupName = " + groupName);
                        // The first RDN of each DN is compared;
                        // "CN=Ops,OU=Groups,DC=corp,DC=local" gives "Ops". If registered groups
                        // Ops (level 2) and Admins (level 1) both match, Admins wins; on equal
                        // levels the first one found is kept.
                        if (groups[0].Replace("CN=", "") == userTemp.UserId && beforeLevel > userTemp.OperateLevel)
                        {
                            beforeLevel = userTemp.OperateLevel;
                            userData = userTemp;
                        }
                    }
                }
            }
            return userData; // 一致しないとき
        }

        /// <summary>
        /// 所属グループの捜索(再帰呼出し)
        /// </summary>
        /// <param name="groupName">グループ名</param>
        /// <param name="mDrctEntry">ディレクトリエントリオブジェクト</param>
        /// <param name="groupList">グループのリスト</param>
        private static void SreachGroup(string groupName, DirectoryEntry mDrctEntry, ref StringCollection groupList)
        {
            // Null names are ignored, which also stops recursion on empty memberOf values.
            if (groupName != null)
            {
                string[] groups = groupName.Split(',');
                foreach (string g in groupList)
                {
                    string[] gp = g.Split(',');
                    // Duplicates are detected by CN only, so a group already in the list, or
                    // another group with the same CN in a different OU, is not searched again.
                    if (groups[0].Replace("CN=", "") == gp[0].Replace("CN=", ""))
                    {
                        return;
                    }
                }
                // The group's own directory object is looked up by its full DN to read the groups
                // it belongs to in turn.
                SearchResultCollection gsf = GetSearchResultCollection(mDrctEntry, "(distinguishedName=" + EscapeFilterValue(groupName) + ")");
                if (gsf != null && gsf.Count > 0)
                {
                    SearchResult group = gsf[0];
                    // The group is added before its parents are visited, so a circular nesting
                    // finds it in the list and stops instead of recursing forever.
                    groupList.Add(groupName);
                    for (int j = 0; j < group.Properties["memberOf"].Count; j++)
                    {
                        SreachGroup((string)group.Properties["memberOf"][j], mDrctEntry, ref groupList);
                    }
                }
            }
        }

        /// <summary>
        /// プライマリグループの捜索
        /// </summary>
        /// <param name="scn">ユーザー検索結果</param>
        /// <param name="gsf">グループ検索結果</param>
        /// <param name="mDrctEntry">ディレクトリエントリオブジェクト</param>
        /// <param name="groupList">グループのリスト</param>
        private static void SreachPrimaryGroup(SearchResult scn, SearchResultCollection gsf, DirectoryEntry mDrctEntry, ref StringCollection groupList)
        {
            // Walks the full group list from GetLDAPUser, one DirectoryEntry per group.
            foreach (SearchResult group in gsf)
            {
                DirectoryEntry groupDE = group.GetDirectoryEntry();
                // primaryGroupToken is a constructed attribute and is not loaded by default, so
                // GetInfoEx fetches it into the entry's property cache before it is read.
                groupDE.Invoke("GetInfoEx", new Object[] { new Object[] { "primaryGroupToken" }, 0 });
                int Value = Convert.ToInt32(groupDE.Properties["primaryGroupToken"].Value);
                // Matches only when the user result carries primarygroupid and it equals this
                // group's token; otherwise the group is skipped.
                if (scn.Properties.Contains("primarygroupid") && object.Equals(scn.Properties["primarygroupid"][0], groupDE.Properties["primarygrouptoken"][0]))
                {
                    string gdn = (string)group.Properties["distinguishedName"][0];
                    // The full DN is checked so the primary group is not added twice if
                    // SreachGroup already listed it.
                    if (groupList.Contains(gdn) == false)
                    {
                        groupList.Add(gdn);
                    }

                    // The primary group's parent groups are expanded with the same recursive
                    // search used for memberOf.
                    SearchResultCollection gsp = GetSearchResultCollection(mDrctEntry, "(distinguishedName=" + EscapeFilterValue(gdn) + ")");
                    if (gsp != null && gsp.Count > 0)
                    {
                        SearchResult g = gsp[0];
                        for (int k = 0; k < g.Properties["memberOf"].Count; k++)
                        {
                            SreachGroup((string)g.Properties["memberOf"][k], mDrctEntry, ref groupList);
                        }
                    }
                }
                // Each group's DirectoryEntry is released on every iteration, whether or not it
                // matched.
                groupDE.Dispose();
            }
        }
        #endregion

        #region LDAPユーザー情報クラス

        /// <summary>
        /// LDAPユーザー情報クラス
        /// </summary>
        public class LDAPUser
        {
            /// <summary>
            /// Starts as an empty list, so dmMemberOf is non-null unless a caller assigns null.
            /// </summary>
            private List<string> mDmMemberOf = new List<string>();

            /// <summary>
            /// ユニークＩＤ
            /// 属性に[objectGUID]を持つ
            /// </summary>
            public Guid dmObjectGUID { get; set; }

            /// <summary>
            ///  ユーザの一意識別ID
            /// 属性に[objectSid]を持つ
            /// </summary>
            public string dmObjectSID { get; set; }

            /// <summary>
            /// ログオン名(Accout)
            /// 属性に[sAMAccountName]を持つ
            /// </summary>
            public string dmSamAccountName { get; set; }

            /// <summary>
            /// UserPrincipalName(E-mailアドレス＋＠＋ドメイン名
            /// 属性に[userPrincipalName]を持つ
            /// </summary>
            public string dmUserPrincipalName { get; set; }

            /// <summary>
            /// ユーザー作成日
            /// </summary>
            public DateTime dmCreateTimeStamp { get; set; }

            /// <summary>
            /// ユーザー更新日
            /// </summary>
            public DateTime dmModifyTimeStamp { get; set; }

            /// <summary>
            /// ユーザー作成日
            /// 属性に[whenCreated]を持つ
            /// </summary>
            public DateTime dmWhenCreated { get; set; }

            /// <summary>
            /// ユーザー更新日
            /// 属性に[whenChanged]を持つ
            /// </summary>
            public DateTime dmWhenChanged { get; set; }

            /// <summary>
            /// 表示名
            /// 属性に[displayName]を持つ
            /// </summary>
            public string dmDisplayName { get; set; }

            /// <summary>
            /// ログイン回数
            /// 属性に[logonCount]を持つ
            /// </summary>
            public long dmLogonCount { get; set; }

            /// <summary>
            /// 最後のログオン日時
            /// 属性に[lastLogon]を持つ
            /// </summary>
            public DateTime dmLastLogon { get; set; }

            /// <summary>
            /// 最後のログオン日時２
            /// 属性に[lastLogonTimestamp]を持つ
            /// </summary>
            public DateTime dmLastLogonTimeStamp { get; set; }

            /// <summary>
            /// ユーザーステータス
            /// 属性に[userAccountControl]を持つ
            /// </summary>
            public int dmUserAccountControl { get; set; }

            /// <summary>
            /// DistinguishedName
            /// 属性に[distinguishedName]を持つ
            /// </summary>
            public string dmDistinguishedName { get; set; }

            /// <summary>
            /// 所属ネストグループ
            /// 属性に[memberOf]を持つ
            /// </summary>
            public List<string> dmMemberOf
            {
                get
                {
                    return this.mDmMemberOf;
                }
                set
                {
                    this.mDmMemberOf = value;
                }
            }

            /// <summary>
            /// ユーザー姓
            /// 属性に[sn]を持つ
            /// </summary>
            public string dmSn { get; set; }

            /// <summary>
            /// ユーザ名
            /// 属性に[givenName]を持つ
            /// </summary>
            public string dmGivenName { get; set; }

            /// <summary>
            /// フルルネーム
            /// 属性に[cn]を持つ
            /// </summary>
            public string dmCn { get; set; }

            /// <summary>
            /// ユーザーの説明文
            /// 属性に[description]を持つ
            /// </summary>
            public string dmDescription { get; set; }

            /// <summary>
            /// アカウント無効日
            /// 属性に[accountExpires]を持つ
            /// </summary>
            public DateTime dmAccountExpirationDate { get; set; }

            /// <summary>
            /// オブジェクトチGR
            /// 属性に[objectCategory]を持つ
            /// </summary>
            public string dmObjectCategory { get; set; }

            /// <summary>
            /// ADsパス
            /// </summary>
            public string dmAdsPath { get; set; }

            //ユーザー条件
            public bool Disable { get; set; }

            public bool Script { get; set; }

            public bool HomeDirReauired { get; set; }

            public bool LockOut { get; set; }

            public bool PasswdNotReqd { get; set; }

            public bool PasswdCantChange { get; set; }

            public bool EncPasswdAllowed { get; set; }

            public bool TempDuplicateAccount { get; set; }

            public bool NormalAccount { get; set; }

            public bool InterdomainTrustAccount { get; set; }

            public bool WorkstTrustAccount { get; set; }

            public bool ServerTrustAccount { get; set; }

            public bool DontExpirePasswd { get; set; }

            public bool MnsLogon { get; set; }

            public bool SmartCardRequired { get; set; }

            public bool TrustedForDelegation { get; set; }

            public bool NotDelegated { get; set; }

            public bool UseDesKeyOnly { get; set; }

            public bool DontReqPreauth { get; set; }

            public bool PasswdExpired { get; set; }

            public bool TrustedToAuthForDelegation { get; set; }

            /// <summary>
            /// Primary Group SID
            /// </summary>
            public string PrimaryGroupSID { get; set; }
        }
        #endregion

        #region LDAPユーザーオブジェクト検索結果

        /// <summary>
        /// SearchResultの値をLDAPUserに設定する
        /// </summary>
        /// <param name="sResult">ADの検索結果</param>
        /// <returns>値を設定したLDAPUser</returns>
        public static ADAccess.LDAPUser SetUserBySearchResult(SearchResult sResult)
        {
            // Only some LDAPUser properties are filled here; the others keep their default values.
            ADAccess.LDAPUser user = new ADAccess.LDAPUser();

            // objectGUIDの取得
            if (sResult.Properties["objectGUID"].Count > 0)
            {
                byte[] objectGUID = (byte[])sResult.Properties["objectGUID"][0];
                // objectGUID arrives as a 16-byte binary value, which the Guid constructor turns
                // into the identifier.
                user.dmObjectGUID = new Guid(objectGUID);
            }

            // sAMAccountNameの取得
            if (sResult.Properties["sAMAccountName"].Count > 0)
            {
                user.dmSamAccountName = (string)sResult.Properties["sAMAccountName"][0];
            }

            // userPrincipalNameの取得
            if (sResult.Properties["userPrincipalName"].Count > 0)
            {
                user.dmUserPrincipalName = (string)sResult.Properties["userPrincipalName"][0];
            }
            
            // whenCreatedの取得
            if (sResult.Properties["WhenCreated"].Count > 0)
            {
                DateTime date = (DateTime)sResult.Properties["WhenCreated"][0];
                // The directory returns these times as UTC, so they are converted to local time
                // before being stored.
                user.dmWhenCreated = date.ToLocalTime();
            }

            // whenChangedの取得
            if (sResult.Properties["WhenChanged"].Count > 0)
            {
                DateTime date = (DateTime)sResult.Properties["WhenChanged"][0];
                user.dmWhenChanged = date.ToLocalTime();
            }

            // displayNameの取得
            if (sResult.Properties["displayName"].Count > 0)
            {
                user.dmDisplayName = (string)sResult.Properties["displayName"][0];
            }

            // lastLogonの取得
            if (sResult.Properties["lastLogon"].Count > 0)
            {
                long timeStamp = (long)sResult.Properties["lastLogon"][0];
                DateTime targetDate = new DateTime(1601, 1, 1);
                // lastLogon counts 100-nanosecond intervals since 1601-01-01 UTC, the same unit as
                // DateTime ticks; adding them to that date and converting from UTC gives the local
                // logon time, so a value of 0 yields 1601-01-01 00:00 UTC.
                user.dmLastLogon = TimeZoneInfo.ConvertTimeFromUtc(targetDate.AddTicks(timeStamp), TimeZoneInfo.Local);
            }

            // distinguishedNameの取得
            if (sResult.Properties["distinguishedName"].Count > 0)
            {
                user.dmDistinguishedName = (string)sResult.Properties["distinguishedName"][0];
            }

            // memberOfの取得
            if (sResult.Properties["memberOf"].Count > 0)
            {
                foreach (object memberOf in sResult.Properties["memberOf"])
                {
                    // Re-creates the list only if a caller has set dmMemberOf to null; every
                    // memberOf value is appended as a string.
                    if (user.dmMemberOf == null)
                    {
                        user.dmMemberOf = new List<string>(); ;
                    }
                    user.dmMemberOf.Add((string)memberOf);
                }

            }

            // snの取得
            if (sResult.Properties["sn"].Count > 0)
            {
                user.dmSn = (string)sResult.Properties["sn"][0];
            }

            // givenNameの取得
            if (sResult.Properties["givenName"].Count > 0)
            {
                user.dmGivenName = (string)sResult.Properties["givenName"][0];
            }

            // cnの取得
            if (sResult.Properties["cn"].Count > 0)
            {
                user.dmCn = (string)sResult.Properties["cn"][0];
            }

            // descriptionの取得
            if (sResult.Properties["description"].Count > 0)
            {
                user.dmDescription = (string)sResult.Properties["description"][0];
            }

            return user; 
        }
        #endregion
    }
}
