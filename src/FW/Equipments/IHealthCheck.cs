using System.Collections.Generic;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// ヘルスチェックコマンド
    /// </summary>
    public interface IHealthCheck
    {
        /// <summary>
        /// ヘルスチェックを実行する
        /// </summary>
        /// <param name="value">ヘルスチェック実行設定値 (1 で実行)</param>
        /// <param name="healthCheckParams">追加項目 (証明書の有効期限など)</param>
        HealthCheckStatus ExecuteHealthCheck(int value, Dictionary<string, object> healthCheckParams);

        /// <summary>ヘルスチェック結果</summary>
        HealthCheckStatus HealthCheckResult { get; set; }

        /// <summary>リトライ回数</summary>
        int HealthCheckReTry { get; }
    }
}
