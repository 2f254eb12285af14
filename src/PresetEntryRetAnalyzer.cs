/*
 * Turns the HTTP status and body of a preset registration CGI call into a PresetEntryInfoCommon,
 * returned as object to fit ICgiRetAnalyzer. Only status 200 with a non-empty body counts as Ok. A
 * 401 is split by the caller's authenticationErr flag, and every other status yields NG.
 */
using System.Net;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// プリセット登録CGI返り値解析
    /// </summary>
    public class PresetEntryRetAnalyzer : ICgiRetAnalyzer
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PresetEntryRetAnalyzer()
        {
        }
        #endregion

        #region Analyze()
        /// <summary>
        /// CGI返り値を解析する
        /// </summary>
        public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            APLog.Print("PresetEntryRetAnalyzer", APLog.LogLevel.INF, "Analyze()");

            PresetEntryInfoCommon info = new PresetEntryInfoCommon();
            info.Result = PresetEntryResult.NG;

            if (HttpStatusCode.OK == statusCode)
            {
                // A 200 whose body is null or empty is still treated as failed, because success
                // rests only on the body being present.
                if (!string.IsNullOrEmpty(cgi))
                {
                    info.Result = PresetEntryResult.Ok;
                }
                else
                {
                    info.Result = PresetEntryResult.NG;
                }
            }
            else if (statusCode == HttpStatusCode.Unauthorized)
            {
                // For the same 401 status, true maps to AuthenticationErr and false to
                // UserAttestationError.
                if (authenticationErr)
                {
                    info.Result = PresetEntryResult.AuthenticationErr;
                }
                else
                {
                    info.Result = PresetEntryResult.UserAttestationError;
                }
            }
            else
            {
                info.Result = PresetEntryResult.NG;
            }
            return info;
        }
        #endregion
    }
}
