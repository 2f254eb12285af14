// Stand-in for the client program that publishes the equipment-ID -> UID table in shared memory, which the library's
// SharedMemoryComponent reads: a memory-mapped file "<name>.shm" in the folder of the constant "SharedMemoryFolder".
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using Lorvolin.Bus.Asx.FW.Common;

namespace DeviceHost
{
    /// <summary>
    /// Writes the UID table (int count at 0; from 8, 16-byte records: int equipment ID, int 0, long UID) until disposed.
    /// </summary>
    public sealed class UidTable : IDisposable
    {
        private const int HeaderSize = 8;
        private const int RecordSize = 16;
        private readonly string _path;
        private readonly int _capacity;
        private readonly MemoryMappedFile _map;
        private readonly MemoryMappedViewAccessor _view;

        public UidTable(SharedMemoryName name, int capacity = 64)
        {
            this._path = Path.Combine(ConstantManager.Instance.GetAsString("SharedMemoryFolder"), name + ".shm");
            this._capacity = capacity;
            this._map = MemoryMappedFile.CreateFromFile(this._path, FileMode.Create, null, HeaderSize + capacity * RecordSize);
            this._view = this._map.CreateViewAccessor();
        }

        /// <summary>Sets (or replaces) the UID of an equipment.</summary>
        public void Set(int equipmentId, long uid)
        {
            int count = this._view.ReadInt32(0);
            int index = 0;
            while (index < count && this._view.ReadInt32(HeaderSize + index * RecordSize) != equipmentId)
            {
                index++;
            }
            if (index == this._capacity)
            {
                throw new InvalidOperationException("UID table is full");
            }
            this._view.Write(HeaderSize + index * RecordSize, equipmentId);
            this._view.Write(HeaderSize + index * RecordSize + 8, uid);
            if (index == count)
            {
                this._view.Write(0, count + 1);
            }
            this._view.Flush();
        }

        public void Dispose()
        {
            this._view.Dispose();
            this._map.Dispose();
            File.Delete(this._path);
        }
    }
}
