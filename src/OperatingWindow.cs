/*
 * Opens a device's web page in a browser, in two steps that share the equipment's MultiBrowser
 * flag. Prepare sets that flag: true for a catalog name CapabilityInfoCommon accepts, otherwise
 * taken from the Browser value of a GetInfo CGI reply. When the flag is false, Prepare also checks
 * the msedge.exe registry entry, enables the enterprise-mode registry setting if needed and adds
 * the host to the enterprise-mode site list. startOperatingWindow must run after Prepare, because
 * it reads MultiBrowser to choose between a selected or default browser and the msedge.exe path.
 * Delete removes the host from the site list again.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;
using Lorvolin.Bus.Asx.Logic.RegistryRemoteObject;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>操作ウィンドウの起動コマンドクラス</summary>
    public class OperatingWindow : IOperatingWindow, ICommand
    {
        /// <summary>
        /// Assigned once in the constructor; Prepare writes its MultiBrowser flag, and every method
        /// reads host, port and scheme from it.
        /// </summary>
        private IndependEquipment _equipment;

        /// <summary>Chrome</summary>
        private const string CHROME = "Chrome";
        /// <summary>旧EDGE</summary>
        private const string OLDEDGE = "AppXq0fevzme2pys62n3e0fbqa7peapykr8v";
        /// <summary>新EDGE</summary>
        private const string NEWEDGE = "Edge";
        /// <summary>Firefox</summary>
        private const string FIREFOX = "FirefoxURL";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="equipment">NIカメラオブジェクト</param>
        public OperatingWindow(IEquipment equipment)
        {
            // The cast throws InvalidCastException when the equipment is not an IndependEquipment.
            this._equipment = (IndependEquipment)equipment;

        }
        /// <summary>接続先情報のブラウザ対応チェック、ブラウザ種別の取得、IEの場合はダイアログボックスの表示を確認するロジック</summary>
        /// <param name="cameraID">操作ウィンドウを使用する機器のID</param>
        /// <returns>戻り値は操作ウィンドウ基本構成機能仕様.docの定義に準ずる</returns>
        public int Prepare(int cameraID)
        {
            // Starts as NORMAL_CODE_DIALOG_OFF and becomes a dialog-on code only when a registry
            // setting or a site-list entry is written; error codes leave through early returns.
            int ret = ReturnValueOfCommand.NORMAL_CODE_DIALOG_OFF;

            try
            {
                // カメラ機種を判定
                if (CapabilityInfoCommon.CheckNextGenerationCamera(
                    _equipment.DispCatalogName))
                {
                    _equipment.MultiBrowser = true;

                }
                else
                {
                    // Infoを取得し仕様可能なブラウザであるかを判定する
                    string childType;
                    // A non-null ChildType, as set by the five-argument Load, is used as is;
                    // otherwise the type is looked up from EquipmentManager by equipment ID.
                    if (_equipment.ChildType != null)
                    {
                        childType = _equipment.ChildType;
                    }
                    else
                    {
                        childType = EquipmentManager.Instance.GetInfo(_equipment.EquipmentId, "Type", null);
                    }

                    // Passes Ssl rather than SslFlag, so the _ssl field is used for this request
                    // whatever the child type.
                    HttpConnection http = new HttpConnection(
                        _equipment.HostName,
                        _equipment.HttpPort,
                        _equipment.ProxyName,
                        _equipment.ProxyPort,
                        _equipment.ProxySetting,
                        _equipment.UserName,
                        _equipment.Password,
                        _equipment.Ssl,
                        _equipment.Authentication,
                        false);

                    GetInfoData getInfoData = GetInfoCgiSender.Instance.SendGetInfoCgiForBrowser(http, childType);

                    // 取得した情報からマルチブラウザかどうか判定する
                    if (getInfoData?.Item?.Browser >= 2)
                    {
                        // The lifted comparison is false when the reply or its Item is null, so a
                        // missing reply leaves MultiBrowser false; a Browser value of 2 or more
                        // sets it true, while 1 gives false.
                        _equipment.MultiBrowser = true;
                    }
                    else
                    {
                        _equipment.MultiBrowser = false;
                    }

                }

                // Multi-browser devices skip all registry and site-list work and return the code
                // that asks the caller to offer a browser choice.
                if (_equipment.MultiBrowser)
                {
                    ret = ReturnValueOfCommand.NORMAL_CODE_DIALOG_OFF_CHOICE;
                }
                else
                {

                    // Single-browser mode needs the msedge.exe App Paths entry; without it Prepare
                    // stops before touching the registry or the site list.
                    if (GetBrowserExePath(1) == null)
                    {
                        return ReturnValueOfCommand.ERR_BROWSER_NON_EDGE;
                    }

                    // The enterprise-mode registry setting is written only when missing; a
                    // successful write yields the dialog-on code, and a failed write ends Prepare
                    // with ERR_REGISTRY_SETTING.
                    if (RegistryRemoteObjectWrapper.CheckEnterpriseModeRegistry() == false)
                    {
                        if (RegistryRemoteObjectWrapper.SetEnterpriseModeRegistry() == true)
                        {
                            ret = ReturnValueOfCommand.NORMAL_CODE_DIALOG_ON;
                        }
                        else
                        {
                            return ReturnValueOfCommand.ERR_REGISTRY_SETTING;
                        }
                    }

                    // IEモード設定追加
                    ASDBRemoteObjectWrapper.LoadEnterpriseModeSiteList();
                    // The list is loaded before the host is added, so the write includes the new
                    // entry; when the add returns false nothing is written and ret keeps its
                    // earlier value, e.g. DIALOG_OFF when the registry setting already existed.
                    if (ASDBRemoteObjectWrapper.AddEnterpriseModeSiteList(_equipment.HostName, "Default", "IE11"))
                    {
                        if (ASDBRemoteObjectWrapper.WriteEnterpriseModeSiteList())
                        {
                            ret = ReturnValueOfCommand.NORMAL_CODE_DIALOG_ON;
                        }
                        else
                        {
                            // Returned even when the registry step above has already changed the
                            // setting.
                            return ReturnValueOfCommand.ERR_EMXML_SETTING;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                APLog.PrintEx("Equipments.Common", APLog.LogLevel.Trace, "ex=" + ex.ToString());
                // Any exception, including one from the GetInfo request, is logged and turned into
                // ERR_OTHER.
                ret = ReturnValueOfCommand.ERR_OTHER;
            }

            return ret;
        }

        /// <summary>モードをデフォルトにするロジック</summary>
        /// <param name="cameraID">操作ウィンドウを使用する機器のID</param>

        public void Delete(int cameraID)
        {
            // Follows the same load, change, write order as Prepare, keyed by HostName.
            ASDBRemoteObjectWrapper.LoadEnterpriseModeSiteList();
            ASDBRemoteObjectWrapper.DelEnterpriseModeSiteList(_equipment.HostName);
            ASDBRemoteObjectWrapper.WriteEnterpriseModeSiteList();
        }

        /// <summary>操作ウィンドウを開くロジック</summary>
        /// <param name="cameraID">操作ウインドウを使用する機器のID</param>
        /// <param name="selectBrowser">使用するブラウザの選択情報</param>
        /// <returns>正常終了の場合0、異常終了時は負の値を返却</returns>
        public int startOperatingWindow(int cameraID, int selectBrowser)
        {
            int ret = ReturnValueOfCommand.NORMAL;

            string uri = _equipment.SSLString + "://" + _equipment.HostName;
            if (_equipment.HttpPort != 80)
            {
                uri = uri + ":" + _equipment.HttpPort.ToString();
            }

            try
            {
                if (_equipment.MultiBrowser)
                {
                    // A selectBrowser of 0 or any value outside 1..3 counts as no explicit choice,
                    // so the user's default browser is used.
                    if (selectBrowser == 0 || selectBrowser < 0 || selectBrowser > 3)
                    {
                        int defaultBrowser = 0;
                        // defaultBrowser is 1, 11, 2 or 3 for a recognised ProgId and 0 otherwise,
                        // including when the registry read fails.
                        string defaultBrowserExePath = GetDefaultBrowser(out defaultBrowser);

                        // Code 0 opens no registry key, so the path is null and the final else
                        // below hands the bare URI to Process.Start.
                        if (GetBrowserExePath(defaultBrowser) == null)//ブラウザが存在しなかった場合
                        {
                            // Each recognised default browser with no installed path gets its own
                            // code; code 1 reports ERR_BROWSER_EDGE, while code 11 reports
                            // ERR_BROWSER_NON_EDGE.
                            if (defaultBrowser == 1)
                            {
                                ret = ReturnValueOfCommand.ERR_BROWSER_EDGE;
                            }
                            else if (defaultBrowser == 2)
                            {
                                ret = ReturnValueOfCommand.ERR_BROWSER_NON_CHROME;
                            }
                            else if (defaultBrowser == 3)
                            {
                                ret = ReturnValueOfCommand.ERR_BROWSER_NON_FIREFOX;
                            }
                            else if (defaultBrowser == 11)
                            {
                                ret = ReturnValueOfCommand.ERR_BROWSER_NON_EDGE;
                            }
                            else
                            {
                                Process.Start(uri);
                            }
                        }
                        else if (defaultBrowserExePath == OLDEDGE)
                        {
                            // Reached when the default ProgId is exactly OLDEDGE and an msedge.exe
                            // path exists; this case is refused rather than launched.
                            ret = ReturnValueOfCommand.ERR_BROWSER_EDGE;
                        }
                        else
                        {
                            // An installed default browser is not started by its path; the URI
                            // itself goes to Process.Start.
                            Process.Start(uri);
                        }
                    }
                    else
                    {
                        string browserExePath = GetBrowserExePath(selectBrowser);//設定画面で指定されたブラウザ情報が正しいかをチェック
                        if (browserExePath != null)
                        {
                            // Quotes are stripped from the URI and one pair wraps it, so it
                            // reaches the browser as a single argument.
                            Process.Start(browserExePath, "\"" + uri.Replace("\"", string.Empty) + "\"");
                        }
                        else
                        {
                            // Only 1, 2 and 3 reach this branch, and each has its own
                            // missing-browser code.
                            if (selectBrowser == 1)
                            {
                                ret = ReturnValueOfCommand.ERR_BROWSER_NON_EDGE;
                            }
                            else if (selectBrowser == 2)
                            {
                                ret = ReturnValueOfCommand.ERR_BROWSER_NON_CHROME;
                            }
                            else if (selectBrowser == 3)
                            {
                                ret = ReturnValueOfCommand.ERR_BROWSER_NON_FIREFOX;
                            }
                        }
                    }
                }
                else
                {
                    // Single-browser mode ignores selectBrowser and always uses the msedge.exe
                    // path that Prepare checked.
                    string browserExePath = GetBrowserExePath(1);//設定画面で指定されたブラウザ情報が正しいかをチェック
                    if (browserExePath != null)
                    {
                        Process.Start(browserExePath, "\"" + uri.Replace("\"", string.Empty) + "\"");
                    }
                    else
                    {
                        ret = ReturnValueOfCommand.ERR_BROWSER_NON_EDGE;
                    }
                }

            }

            catch (Win32Exception ex)
            {
                // Process.Start throws Win32Exception when the target cannot be started, which
                // maps to ERR_BROWSER_NON_PATH.
                APLog.Print("Equipments.Common", APLog.LogLevel.Trace,
                    "startOperatingWindow() ex:" + ex.ToString() + "BrowserError No. =" + selectBrowser.ToString());
                ret = ReturnValueOfCommand.ERR_BROWSER_NON_PATH;
            }

            catch (ObjectDisposedException ex)
            {
                // ObjectDisposedException derives from InvalidOperationException, so this handler
                // must stay above the one that maps to ERR_BROWSER_OPERATION.
                APLog.Print("Equipments.Common", APLog.LogLevel.Trace,
                    "startOperatingWindow() ex:" + ex.ToString() + "BrowserError No. =" + selectBrowser.ToString());
                ret = ReturnValueOfCommand.ERR_BROWSER_DISPOSE;
            }

            catch (FileNotFoundException ex)
            {
                // FileNotFoundException is caught before the general Exception handler, so it
                // keeps its own code.
                APLog.Print("Equipments.Common", APLog.LogLevel.Trace,
                    "startOperatingWindow() ex:" + ex.ToString() + "BrowserError No. =" + selectBrowser.ToString());
                ret = ReturnValueOfCommand.ERR_BROWSER_NON_FILE;
            }

            catch (InvalidOperationException ex)
            {
                APLog.Print("Equipments.Common", APLog.LogLevel.Trace,
                    "startOperatingWindow() ex:" + ex.ToString() + "BrowserError No. =" + selectBrowser.ToString());
                ret = ReturnValueOfCommand.ERR_BROWSER_OPERATION;
            }

            catch (Exception ex)
            {
                APLog.Print("Equipments.Common", APLog.LogLevel.Trace,
                    "startOperatingWindow() ex:" + ex.ToString() + "BrowserError No. =" + selectBrowser.ToString());
                ret = ReturnValueOfCommand.ERR_OTHER;
            }

            return ret;
        }

        #region private関連

        /// <summary>
        /// ユーザーが社内LAN等で使用しているブラウザがマルチブラウザ対応しているかを判定する
        /// </summary>
        /// <param name="selectBrowser">ブラウザ種別</param>
        /// <returns>ブラウザパス　（存在しない場合はnull）</returns>
        private static string GetBrowserExePath(int selectBrowser)
        {
            RegistryKey registryKey = null;
            String path = null;

            //レジストリのデフォルトキーの値を取得する。
            try
            {
                // Codes 1 and 11 share the msedge.exe entry, while 2 and 3 read their own App
                // Paths keys; any other code opens nothing and yields null.
                if (selectBrowser == 1 || selectBrowser == 11)
                {
                    registryKey =
                        Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\msedge.exe");
                }
                else if (selectBrowser == 2)
                {
                    registryKey =
                        Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe");
                }
                else if (selectBrowser == 3)
                {
                    registryKey =
                        Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\firefox.exe");
                }
                if (registryKey != null)
                {
                    // GetValue(null) reads the key's default value; a missing value gives null,
                    // and a non-string value makes the cast throw, which the catch turns into
                    // null.
                    path = (string)registryKey.GetValue(null);
                    registryKey.Dispose();
                }
            }
            catch (Exception ex)
            {
                APLog.Print("Equipments.Common", APLog.LogLevel.Trace, "GetBrowserExePath() ex=" + ex.ToString());
                path = null;
            }

            // Logged on success and failure alike; a null path appears as empty text in the
            // concatenated message.
            APLog.Print("Equipments.Common", APLog.LogLevel.Trace, "GetBrowserExePath() path=" + path);
            return path;
        }

        /// <summary>
        /// ユーザーが社内LAN等で使用しているブラウザがマルチブラウザ対応しているかを判定する
        /// </summary>
        /// <param name="intDefaultBrowser">ブラウザ種別（out）</param>
        /// <returns>デフォルトブラウザのフォルダ名</returns>
        private static string GetDefaultBrowser(out int intDefaultBrowser)
        {
            try
            {
                // Assigned first so the out parameter has a value on every path; a ProgId matching
                // none of the constants leaves it 0 while the ProgId itself is still returned.
                intDefaultBrowser = 0;

                string strDefaultBrowser;
                // A missing UserChoice key leaves reg null, and a missing ProgId leaves the string
                // null; either makes a following call throw, and the catch returns null with code
                // 0.
                RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice");
                strDefaultBrowser = (string)reg.GetValue("ProgId");
                reg.Dispose();

                // OLDEDGE is tested before NEWEDGE and Contains is case-sensitive, so a ProgId
                // containing both texts gets code 1, and one with the Edge text only in lower case
                // matches neither.
                if (strDefaultBrowser.Contains(OLDEDGE))
                {
                    intDefaultBrowser = 1;
                }
                else if (strDefaultBrowser.Contains(NEWEDGE))
                {
                    intDefaultBrowser = 11;
                }
                else if (strDefaultBrowser.Contains(CHROME))
                {
                    intDefaultBrowser = 2;
                }
                else if (strDefaultBrowser.Contains(FIREFOX))
                {
                    intDefaultBrowser = 3;
                }

                APLog.Print("Equipments.Common", APLog.LogLevel.Trace, "GetDefaultBrowser() "
                                                                  + "defaultBrowser=" + strDefaultBrowser
                                                                + ", num=" + intDefaultBrowser.ToString());

                // startOperatingWindow compares this raw ProgId with OLDEDGE for equality, which
                // is why the ProgId is returned rather than a path.
                return strDefaultBrowser;

            }
            catch (Exception ex)
            {
                APLog.Print("Equipments.Common", APLog.LogLevel.Trace, "GetDefaultBrowser() ex=" + ex.ToString());
                intDefaultBrowser = 0;
                return null;
            }


        }

        #endregion
    }
}
