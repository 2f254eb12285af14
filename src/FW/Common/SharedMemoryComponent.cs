/*
 * Looks up an equipment ID in a table that another program writes into a memory-mapped file, and
 * returns the 64-bit UID stored beside it. The path is a constant folder plus the enum name. A
 * missing file or an absent ID gives -1.
 */
using System.IO;
using System.IO.MemoryMappedFiles;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// クライアントのプログラム間で共有するメモリ領域の名前
    /// </summary>
    public enum SharedMemoryName
    {
        /// <summary>機器ID→UID の表 (VM010 が書く)</summary>
        VMBaseAddr_VM010
    }

    /// <summary>
    /// 共有メモリの読出し。領域は定数 "SharedMemoryFolder" のフォルダの "名前.shm" をメモリマップしたもの。
    /// 表の形式 (リトルエンディアン): 0: int 件数、8 から 16 byte 毎に int 機器ID, int 予約, long UID
    /// </summary>
    public static class SharedMemoryComponent
    {
        private const int HeaderSize = 8;
        private const int RecordSize = 16;

        /// <summary>
        /// 機器IDのUIDを探す
        /// </summary>
        /// <returns>UID (0以上)、無ければ -1</returns>
        public static long EquipmentIDSearch(SharedMemoryName name, int equipmentId)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "SharedMemoryComponent.EquipmentIDSearch() " + name + " " + equipmentId);
            string path = Path.Combine(ConstantManager.Instance.GetAsString("SharedMemoryFolder"), name + ".shm");
            if (!File.Exists(path))
            {
                return -1;
            }

            // FileShare.ReadWrite lets the writing program keep the file open while this read-only
            // mapping is made.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var map = MemoryMappedFile.CreateFromFile(stream, null, 0, MemoryMappedFileAccess.Read, null, HandleInheritability.None, false))
            using (var view = map.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
            {
                int count = view.ReadInt32(0);
                // The loop stops at the stored count or where a whole record would run past the
                // view: with count 3 and capacity 40, the records at 8 and 24 are read and the
                // third is skipped.
                for (int i = 0; i < count && HeaderSize + (i + 1) * RecordSize <= view.Capacity; i++)
                {
                    if (view.ReadInt32(HeaderSize + i * RecordSize) == equipmentId)
                    {
                        // The UID sits 8 bytes into the record, after the ID and the reserved int,
                        // and is returned as stored.
                        return view.ReadInt64(HeaderSize + i * RecordSize + 8);
                    }
                }
            }
            return -1;
        }
    }
}
