/*
 * One equipment type read from the types file: its catalog name, an optional version, named info
 * values and a map from command name to command class name. NewCommand turns a command name into
 * an ICommand object by reflection. It hands the command the target equipment when the class has a
 * constructor that takes one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 機器種別 (EquipmentTypes.xml の EquipmentType 要素ひとつ: 情報とコマンド部品のクラス)
    /// </summary>
    public class EquipmentType
    {
        private readonly string _catalogName;
        private readonly string _version;
        private readonly Dictionary<string, string> _infos;
        private readonly Dictionary<string, string> _commands;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="catalogName">カタログ名</param>
        /// <param name="version">バージョン (null はすべてのバージョン)</param>
        /// <param name="infos">情報名 → 値</param>
        /// <param name="commands">コマンド名 → コマンド部品のクラス名</param>
        public EquipmentType(string catalogName, string version, Dictionary<string, string> infos, Dictionary<string, string> commands)
        {
            this._catalogName = catalogName;
            this._version = version;
            this._infos = infos;
            this._commands = commands;
        }

        /// <summary>カタログ名</summary>
        public string CatalogName
        {
            get { return this._catalogName; }
        }

        /// <summary>バージョン (null はすべてのバージョン)</summary>
        public string Version
        {
            get { return this._version; }
        }

        /// <summary>
        /// 情報を取得する (無い情報は null)
        /// </summary>
        /// <param name="key">情報名</param>
        public string GetInfo(string key)
        {
            // An absent key and a key stored with a null value both give null; TryGetInfo tells
            // the two apart.
            string value;
            this._infos.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// 情報を取得する
        /// </summary>
        /// <param name="key">情報名</param>
        /// <param name="value">値</param>
        /// <returns>情報があれば true</returns>
        public bool TryGetInfo(string key, out string value)
        {
            return this._infos.TryGetValue(key, out value);
        }

        /// <summary>
        /// コマンドがあるか調べる
        /// </summary>
        /// <param name="name">コマンド名</param>
        public bool ContainsCommandName(string name)
        {
            return this._commands.ContainsKey(name);
        }

        /// <summary>
        /// コマンド部品を生成する (クラスに IEquipment を受けるコンストラクタがあれば機器を渡す)
        /// </summary>
        /// <param name="name">コマンド名</param>
        /// <param name="equipment">対象機器</param>
        public ICommand NewCommand(string name, IEquipment equipment)
        {
            APLog.Print("Equipments", APLog.LogLevel.DEBUG, "EquipmentType.NewCommand() " + this._catalogName + " " + name);

            string className;
            // An unknown command name throws KeyNotFoundException; ContainsCommandName can be
            // checked first.
            if (!this._commands.TryGetValue(name, out className))
            {
                throw new KeyNotFoundException(this._catalogName + ": " + name);
            }

            // The class name is first tried through Type.GetType, which also accepts
            // assembly-qualified names. It is then tried in the executing assembly, where failure
            // throws instead of returning null.
            Type type = Type.GetType(className, false) ?? Assembly.GetExecutingAssembly().GetType(className, true);
            // Only a public constructor taking exactly IEquipment counts; otherwise the public
            // parameterless one is used. The cast throws if the class does not implement ICommand.
            if (type.GetConstructor(new Type[] { typeof(IEquipment) }) != null)
            {
                return (ICommand)Activator.CreateInstance(type, equipment);
            }
            return (ICommand)Activator.CreateInstance(type);
        }
    }
}
