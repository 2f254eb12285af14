using System.Collections.ObjectModel;
using System.IO;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// SDカードのファイルダウンロード結果
    /// </summary>
    public class SDDlData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="items">ダウンロードしたファイル</param>
        /// <param name="error">カメラのエラー番号 (ErrorNo: 2 表示不可, 3 SDエラー)</param>
        public SDDlData(CatalogInfoCallCgiResult result, Collection<SDDlItem> items, int error)
        {
            this.Result = result;
            this.Items = items;
            this.Error = error;
        }

        /// <summary>結果</summary>
        public CatalogInfoCallCgiResult Result { get; private set; }

        /// <summary>ダウンロードしたファイル</summary>
        public Collection<SDDlItem> Items { get; private set; }

        /// <summary>カメラのエラー番号</summary>
        public int Error { get; private set; }
    }

    /// <summary>
    /// ダウンロードした1ファイル
    /// </summary>
    public class SDDlItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="httpBody">応答本文 (無ければ null)</param>
        public SDDlItem(byte[] httpBody)
        {
            this.HttpBody = new MemoryStream(httpBody ?? new byte[0]);
        }

        /// <summary>応答本文</summary>
        public MemoryStream HttpBody { get; private set; }
    }
}
