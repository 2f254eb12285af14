/*
 * Reads Constants.xml from the folder of the executing assembly once, on the first access to
 * Instance, into a key-value dictionary. Lookups are then served as strings or as
 * invariant-culture integers. A missing or malformed file surfaces as an exception from that first
 * access. OptionList is an empty read-only collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// 定数管理
    /// Serves the keys of Constants.xml, which ships beside the assembly.
    /// </summary>
    public class ConstantManager
    {
        /// <summary>定数ファイル名</summary>
        public const string FileName = "Constants.xml";

        /// <summary>
        /// Lazy's default mode runs the constructor once, even with concurrent first callers; if
        /// loading throws, Lazy caches that exception, so every later access to Instance throws it
        /// again.
        /// </summary>
        private static readonly Lazy<ConstantManager> _instance = new Lazy<ConstantManager>(() => new ConstantManager());

        /// <summary>
        /// ライセンスされたオプション機能 (ライセンスキーが無いため空)
        /// </summary>
        private static readonly ReadOnlyCollection<LicenceKeyManage.OptionFunction> _optionList =
            new ReadOnlyCollection<LicenceKeyManage.OptionFunction>(new List<LicenceKeyManage.OptionFunction>());

        /// <summary>
        /// The default comparer makes key lookups case-sensitive.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        private ConstantManager()
        {
            string path = Path.Combine(GetAssemblyPath(), FileName);
            foreach (XElement constant in XDocument.Load(path).Root.Elements("Constant"))
            {
                // A duplicate Key overwrites the earlier value. A missing Value attribute stores
                // null. A missing Key attribute casts to a null key, and the indexer then throws
                // ArgumentNullException.
                this._values[(string)constant.Attribute("Key")] = (string)constant.Attribute("Value");
            }
        }

        /// <summary>インスタンス</summary>
        public static ConstantManager Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>ライセンスされたオプション機能</summary>
        public static ReadOnlyCollection<LicenceKeyManage.OptionFunction> OptionList
        {
            get { return _optionList; }
        }

        /// <summary>
        /// このアセンブリのフォルダ
        /// </summary>
        public static string GetAssemblyPath()
        {
            // CodeBase is a URI, so LocalPath turns it into a file-system path before its
            // directory is taken.
            return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        /// <summary>
        /// キーがあるか調べる
        /// </summary>
        public bool CheckKey(string key)
        {
            return this._values.ContainsKey(key);
        }

        /// <summary>
        /// 文字列で取得 (キーが無ければ KeyNotFoundException)
        /// </summary>
        public string GetAsString(string key)
        {
            string value;
            if (!this._values.TryGetValue(key, out value))
            {
                // Unlike CheckKey, a missing key is an error here, not a false result.
                throw new KeyNotFoundException(key);
            }
            return value;
        }

        /// <summary>
        /// 整数で取得
        /// </summary>
        public int GetAsInt(string key)
        {
            // A value that is not an integer throws FormatException; one outside the int range
            // throws OverflowException.
            return int.Parse(this.GetAsString(key), CultureInfo.InvariantCulture);
        }
    }
}
