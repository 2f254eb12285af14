// Stand-in for the swivel mount's control library (the Mikami swivel mount that turns a fixed camera): keeps the
// pan, tilt, zoom and presets of each mount, keyed by the mount's host address, in memory.
using System;
using System.Collections.Generic;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// Swivel mount control (singleton). Pan is 0..359 degrees (wraps), tilt -90..90, zoom 1..MaxZoom; a step moves
    /// 5 degrees or one zoom level; presets 1..MaxPreset hold a position.
    /// </summary>
    public sealed class SwivelControlManager
    {
        public const int Step = 5;
        public const int MaxZoom = 10;
        public const int MaxPreset = 256;

        private static readonly SwivelControlManager _instance = new SwivelControlManager();
        private readonly Dictionary<string, SwivelPosition> _mounts = new Dictionary<string, SwivelPosition>();
        private readonly Dictionary<string, Dictionary<int, SwivelPosition>> _presets = new Dictionary<string, Dictionary<int, SwivelPosition>>();

        private SwivelControlManager()
        {
        }

        public static SwivelControlManager Instance
        {
            get { return _instance; }
        }

        /// <summary>The mount's position, or null for a mount never driven.</summary>
        public SwivelPosition GetPosition(string host)
        {
            lock (this._mounts)
            {
                SwivelPosition position;
                return this._mounts.TryGetValue(host, out position) ? position.Copy() : null;
            }
        }

        /// <summary>Turns to the given pan/tilt.</summary>
        public void StartPanTilt(string host, int x, int y)
        {
            this.Move(host, p => { p.Pan = 0; p.Tilt = 0; }, x, y);
        }

        public void PanTiltUp(string host) { this.Move(host, null, 0, Step); }
        public void PanTiltDown(string host) { this.Move(host, null, 0, -Step); }
        public void PanTiltLeft(string host) { this.Move(host, null, -Step, 0); }
        public void PanTiltRight(string host) { this.Move(host, null, Step, 0); }
        public void PanTiltLeftUp(string host) { this.Move(host, null, -Step, Step); }
        public void PanTiltRightUp(string host) { this.Move(host, null, Step, Step); }
        public void PanTiltLeftDown(string host) { this.Move(host, null, -Step, -Step); }
        public void PanTiltRightDown(string host) { this.Move(host, null, Step, -Step); }

        /// <summary>Stops moving (the mount keeps its position).</summary>
        public void Stop(string host)
        {
            this.Move(host, null, 0, 0);
        }

        public void ZoomWide(string host) { this.Move(host, p => p.Zoom = Math.Max(1, p.Zoom - 1), 0, 0); }
        public void ZoomTele(string host) { this.Move(host, p => p.Zoom = Math.Min(MaxZoom, p.Zoom + 1), 0, 0); }
        public void ZoomReset(string host) { this.Move(host, p => p.Zoom = 1, 0, 0); }

        /// <summary>Stores the current position as a preset; false for a preset number out of range.</summary>
        public bool PresetEntry(string host, int presetNo)
        {
            if (presetNo < 1 || presetNo > MaxPreset)
            {
                return false;
            }
            lock (this._mounts)
            {
                SwivelPosition position = this.Mount(host);
                Dictionary<int, SwivelPosition> presets;
                if (!this._presets.TryGetValue(host, out presets))
                {
                    this._presets[host] = presets = new Dictionary<int, SwivelPosition>();
                }
                presets[presetNo] = position.Copy();
                return true;
            }
        }

        /// <summary>Moves to a stored preset (nothing for an unknown one).</summary>
        public void PresetSet(string host, int presetNo)
        {
            lock (this._mounts)
            {
                Dictionary<int, SwivelPosition> presets;
                SwivelPosition preset;
                if (this._presets.TryGetValue(host, out presets) && presets.TryGetValue(presetNo, out preset))
                {
                    this._mounts[host] = preset.Copy();
                }
            }
        }

        private void Move(string host, Action<SwivelPosition> change, int pan, int tilt)
        {
            lock (this._mounts)
            {
                SwivelPosition position = this.Mount(host);
                if (change != null)
                {
                    change(position);
                }
                position.Pan = ((position.Pan + pan) % 360 + 360) % 360;
                position.Tilt = Math.Max(-90, Math.Min(90, position.Tilt + tilt));
            }
        }

        private SwivelPosition Mount(string host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }
            SwivelPosition position;
            if (!this._mounts.TryGetValue(host, out position))
            {
                this._mounts[host] = position = new SwivelPosition { Zoom = 1 };
            }
            return position;
        }
    }

    /// <summary>A swivel mount's position.</summary>
    public sealed class SwivelPosition
    {
        public int Pan { get; set; }
        public int Tilt { get; set; }
        public int Zoom { get; set; }

        internal SwivelPosition Copy()
        {
            return (SwivelPosition)this.MemberwiseClone();
        }
    }
}
