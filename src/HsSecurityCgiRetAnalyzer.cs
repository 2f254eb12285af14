/*
 * Parses the body of a CGI reply into an HsSecurityData holding a UID and a crypt-mode flag.
 * Analyze parses only when the status is OK and the body is non-empty; otherwise it returns the
 * defaults (empty UID, CryptMode false). Both values come from StrFind, which cuts out the text
 * between a start marker and an end marker.
 */
using System.Net;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    public class HsSecurityCgiRetAnalyzer : ICgiRetAnalyzer
    {
        private const string CRYPT_MODE = "\"98\"";
        private const string OTHER_ERR = "-1";

        public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            APLog.Print("Common", APLog.LogLevel.Trace, "HsSecurityCgiRetAnalyzer.Analyze()");
            HsSecurityData retData = new HsSecurityData();

            string matchString = string.Empty;

            if (HttpStatusCode.OK == statusCode && !string.IsNullOrEmpty(cgi))
            {
                // AS60_ERRがCRYPT_MODEと一致するかどうか
                if (StrFind("AS60_ERR=", " ", cgi, ref matchString) && matchString == CRYPT_MODE)
                {
                    // The AS60_ERR value runs up to the next space and must equal CRYPT_MODE
                    // exactly, including its quote characters.
                    retData.CryptMode = true;
                }

                // strKeyからUIDを抽出
                if (!StrFind("strKey = \"", "\"", cgi, ref matchString) &&
                    StrFind("UID=", "&", cgi, ref matchString))
                {
                    // RecUID is set only when no usable strKey = "..." value is found but a UID
                    // value is; for a body with UID=ab12&x=1 and no strKey, RecUID becomes "ab12".
                    retData.RecUID = matchString;
                }

            }

            return retData;
        }

        /// <summary>
        /// Uses only the first occurrence of KeyWord and returns true only when KeyWordEnd follows
        /// at least one character later and the text between them is not OTHER_ERR. info is cleared
        /// first, so it is empty on a miss, but it keeps "-1" even though the result is then false.
        /// </summary>
        private static bool StrFind(string KeyWord, string KeyWordEnd, string cgiRetStr, ref string info)
        {
            APLog.Print("Common", APLog.LogLevel.Trace, "HsSecurityCgiRetAnalyzer.StrFind()");
            string cgiRet = cgiRetStr;

            info = string.Empty;
            int keyLen = KeyWord.Length;
            int searchPos = cgiRet.IndexOf(KeyWord);

            if ((-1 < searchPos) && (0 < keyLen))
            {
                cgiRet = cgiRet.Substring(searchPos + keyLen);
                int searchposEnd = cgiRet.IndexOf(KeyWordEnd);
                if ((0 < searchposEnd) && (-1 != searchposEnd))
                {
                    info = cgiRet.Substring(0, searchposEnd);
                    if (! OTHER_ERR.Equals(info))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    internal class HsSecurityData
    {
        private string _recUId;
        public string RecUID
        {
            get { return _recUId; }
            set { _recUId = value; }
        }

        private bool _cryptMode;
        public bool CryptMode
        {
            get { return _cryptMode; }
            set { _cryptMode = value; }
        }

        public HsSecurityData()
        {
            this._recUId = string.Empty;
            this._cryptMode = false;
        }
    }
}
