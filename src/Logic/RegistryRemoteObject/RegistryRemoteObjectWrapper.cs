/*
 * Reads and writes the current user's Edge policy values that enable Internet Explorer mode and
 * point it at the site list held in the constant store under "EnterpriseModeSiteList".
 * CheckEnterpriseModeRegistry opens the policy key read-only and compares both values, while
 * SetEnterpriseModeRegistry creates or opens the key and writes them. Both methods log any
 * exception and return false instead of throwing.
 */
using System;
using Microsoft.Win32;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.RegistryRemoteObject
{
    /// <summary>
    /// Edge の Enterprise Mode (IE モード) のポリシーのレジストリ (HKCU\SOFTWARE\Policies\Microsoft\Edge):
    /// IE モードを有効にし、サイトリストの場所に定数 EnterpriseModeSiteList を設定する。
    /// </summary>
    public static class RegistryRemoteObjectWrapper
    {
        /// <summary>Edge のポリシーのキー (HKEY_CURRENT_USER)</summary>
        public const string EdgePolicyKey = @"SOFTWARE\Policies\Microsoft\Edge";

        /// <summary>IE モードの統合レベル (1 = IE モード)</summary>
        private const string IntegrationLevelName = "InternetExplorerIntegrationLevel";

        /// <summary>IE モードのサイトリストの場所</summary>
        private const string SiteListName = "InternetExplorerIntegrationSiteList";

        /// <summary>IE モード</summary>
        private const int IEModeLevel = 1;

        /// <summary>
        /// IE モードが設定済みか調べる
        /// </summary>
        /// <returns>IE モードが有効で、サイトリストの場所が定数どおりなら true</returns>
        public static bool CheckEnterpriseModeRegistry()
        {
            APLog.Print("RegistryRemoteObject", APLog.LogLevel.DEBUG, "RegistryRemoteObjectWrapper.CheckEnterpriseModeRegistry()");
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(EdgePolicyKey))
                {
                    // A missing key gives null and so false. The level must come back as a boxed
                    // int equal to 1, so a string "1" or an absent value fails. The site list must
                    // match the constant exactly, with case-sensitive string equality.
                    return key != null && IEModeLevel.Equals(key.GetValue(IntegrationLevelName))
                        && ConstantManager.Instance.GetAsString("EnterpriseModeSiteList").Equals(key.GetValue(SiteListName));
                }
            }
            catch (Exception ex)
            {
                APLog.Print("RegistryRemoteObject", APLog.LogLevel.ERROR, "CheckEnterpriseModeRegistry() ex=" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// IE モードを設定する
        /// </summary>
        /// <returns>設定できたら true</returns>
        public static bool SetEnterpriseModeRegistry()
        {
            APLog.Print("RegistryRemoteObject", APLog.LogLevel.DEBUG, "RegistryRemoteObjectWrapper.SetEnterpriseModeRegistry()");
            try
            {
                // CreateSubKey opens the key for writing if it exists and creates it, with any
                // missing parents, if not, so the first run and later runs follow the same path.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(EdgePolicyKey))
                {
                    // Written as a DWORD so that it reads back as an int and passes the Equals
                    // check in CheckEnterpriseModeRegistry.
                    key.SetValue(IntegrationLevelName, IEModeLevel, RegistryValueKind.DWord);
                    key.SetValue(SiteListName, ConstantManager.Instance.GetAsString("EnterpriseModeSiteList"), RegistryValueKind.String);
                }
                return true;
            }
            catch (Exception ex)
            {
                APLog.Print("RegistryRemoteObject", APLog.LogLevel.ERROR, "SetEnterpriseModeRegistry() ex=" + ex.Message);
                return false;
            }
        }
    }
}
