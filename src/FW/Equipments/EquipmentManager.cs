/*
 * Process-wide registry of equipment types, registered equipment and their camera keys. Types are
 * parsed once, in file order, from an XML file beside the assembly the first time Instance is
 * read, and are only read afterwards. Equipment and camera keys are added at run time, and every
 * access to them takes the same lock. Lookups by catalog name prefer an exact version and fall
 * back to a version-less type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Linq;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 機器管理 (シングルトン)
    /// 機器種別は EquipmentTypes.xml (アセンブリと同じフォルダ) から読み、機器とカメラキーは呼び出し側が登録する。
    /// </summary>
    public class EquipmentManager
    {
        /// <summary>機器種別ファイル名</summary>
        public const string FileName = "EquipmentTypes.xml";

        /// <summary>
        /// Lazy defers loading the XML until Instance is first read, so an exception from the
        /// constructor surfaces there.
        /// </summary>
        private static readonly Lazy<EquipmentManager> _instance = new Lazy<EquipmentManager>(() => new EquipmentManager());

        private readonly List<EquipmentType> _equipmentTypes = new List<EquipmentType>();
        private readonly Dictionary<int, IEquipment> _equipments = new Dictionary<int, IEquipment>();
        private readonly List<CameraKey> _cameraKeys = new List<CameraKey>();
        /// <summary>
        /// Guards _equipments and _cameraKeys together, so a replacement in AddEquipment is seen as
        /// a whole.
        /// </summary>
        private readonly object _lock = new object();

        private EquipmentManager()
        {
            string path = Path.Combine(ConstantManager.GetAssemblyPath(), FileName);
            foreach (XElement type in XDocument.Load(path).Root.Elements("EquipmentType"))
            {
                Dictionary<string, string> infos = new Dictionary<string, string>();
                foreach (XElement info in type.Elements("Info"))
                {
                    // A repeated key overwrites the earlier value. A missing Key attribute gives a
                    // null key, which the dictionary rejects with an exception.
                    infos[(string)info.Attribute("Key")] = (string)info.Attribute("Value");
                }
                Dictionary<string, string> commands = new Dictionary<string, string>();
                foreach (XElement command in type.Elements("Command"))
                {
                    commands[(string)command.Attribute("Name")] = (string)command.Attribute("Class");
                }
                // A missing Version attribute becomes null, which marks the type as valid for any
                // version.
                this._equipmentTypes.Add(new EquipmentType(
                    (string)type.Attribute("CatalogName"), (string)type.Attribute("Version"), infos, commands));
            }
        }

        /// <summary>インスタンス</summary>
        public static EquipmentManager Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// 機器種別を取得する (カタログ名とバージョンが一致するもの、無ければバージョン指定の無いもの)
        /// </summary>
        /// <param name="catalogName">カタログ名</param>
        /// <param name="version">バージョン</param>
        /// <exception cref="KeyNotFoundException">該当する機器種別が無い</exception>
        public EquipmentType GetEquipmentType(string catalogName, string version)
        {
            APLog.Print("Equipments", APLog.LogLevel.DEBUG, "EquipmentManager.GetEquipmentType() " + catalogName + " " + version);

            // Remembers the first version-less match while the scan keeps looking for an exact
            // version.
            EquipmentType anyVersion = null;
            foreach (EquipmentType type in this._equipmentTypes)
            {
                if (type.CatalogName != catalogName)
                {
                    continue;
                }
                // An exact match wins wherever it appears. With (A, "1.0"), (A, null), (A, "2.0"),
                // asking for A "2.0" returns the third, A "3.0" returns the second, and B throws.
                // A null version matches the null entry here.
                if (type.Version == version)
                {
                    return type;
                }
                if (type.Version == null && anyVersion == null)
                {
                    anyVersion = type;
                }
            }
            if (anyVersion == null)
            {
                throw new KeyNotFoundException("EquipmentType " + catalogName + " " + version);
            }
            return anyVersion;
        }

        /// <summary>
        /// 機器の種類 (情報 "Type") で機器種別を探す
        /// </summary>
        /// <param name="type">機器の種類</param>
        public Collection<EquipmentType> FindEquipmentTypeCollection(string type)
        {
            APLog.Print("Equipments", APLog.LogLevel.DEBUG, "EquipmentManager.FindEquipmentTypeCollection() " + type);

            Collection<EquipmentType> ret = new Collection<EquipmentType>();
            foreach (EquipmentType equipmentType in this._equipmentTypes)
            {
                // A type without a "Type" info yields null, so passing null collects those types;
                // no match gives an empty collection.
                if (equipmentType.GetInfo("Type") == type)
                {
                    ret.Add(equipmentType);
                }
            }
            return ret;
        }

        /// <summary>
        /// 機器とその子カメラを登録する (同じIDの登録は置き換える)
        /// </summary>
        /// <param name="equipmentId">機器ID</param>
        /// <param name="equipment">機器</param>
        /// <param name="cameraKeys">子カメラのキー</param>
        public void AddEquipment(int equipmentId, IEquipment equipment, params CameraKey[] cameraKeys)
        {
            APLog.Print("Equipments", APLog.LogLevel.DEBUG, "EquipmentManager.AddEquipment() " + equipmentId);

            lock (this._lock)
            {
                // The equipment and its camera keys are replaced under one lock, so readers never
                // see the new equipment with the old cameras. Passing no keys leaves the equipment
                // with none.
                this._equipments[equipmentId] = equipment;
                this._cameraKeys.RemoveAll(key => key.EquipmentId == equipmentId);
                this._cameraKeys.AddRange(cameraKeys);
            }
        }

        /// <summary>
        /// 登録した機器の情報を取得する (登録の無い機器は null)
        /// </summary>
        /// <param name="equipmentId">機器ID</param>
        /// <param name="name">情報名</param>
        /// <param name="additionalInfo">追加情報</param>
        public string GetInfo(int equipmentId, string name, object additionalInfo)
        {
            IEquipment equipment = this.FindEquipment(equipmentId);
            // The lookup holds the lock, but the equipment's own GetInfo runs outside it.
            return equipment == null ? null : equipment.GetInfo(name, additionalInfo);
        }

        /// <summary>
        /// カメラキーを取得する (登録の無いカメラは null)
        /// </summary>
        /// <param name="equipmentId">親機器ID</param>
        /// <param name="cameraId">カメラID</param>
        public static CameraKey GetCameraKeyFromId(int equipmentId, int cameraId)
        {
            // This static access reads Instance, which loads the types file on first use. Find
            // returns the first key with both IDs, or null.
            lock (Instance._lock)
            {
                return Instance._cameraKeys.Find(key => key.EquipmentId == equipmentId && key.CameraId == cameraId);
            }
        }

        /// <summary>
        /// 機器の子カメラのキーを取得する
        /// </summary>
        /// <param name="equipmentId">親機器ID</param>
        public static IEnumerable<CameraKey> GetChildCameraKeyCollection(int equipmentId)
        {
            lock (Instance._lock)
            {
                // FindAll returns a new list, so later AddEquipment calls do not change what the
                // caller iterates.
                return Instance._cameraKeys.FindAll(key => key.EquipmentId == equipmentId);
            }
        }

        private IEquipment FindEquipment(int equipmentId)
        {
            lock (this._lock)
            {
                IEquipment equipment;
                // TryGetValue leaves null when the ID is not registered.
                this._equipments.TryGetValue(equipmentId, out equipment);
                return equipment;
            }
        }
    }
}
