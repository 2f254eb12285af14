// Stand-in hosts for the equipment library: plays the cameras/recorders and servers on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DeviceHost
{
    /// <summary>
    /// Starts the stand-in hosts that the arguments name ("name:port", port 0 or none = a free port), prints
    /// "name port" for each, then "ready", and runs until stdin closes.
    /// Hosts: camera (WV-S1136), recorder (the camera, or one of its own, on channel 1), fmserver (check-key secret "fmsecret"),
    /// asdb (the ASDB server's remote object).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var stops = new List<Action>();
            DeviceServer camera = null;
            foreach (string arg in args)
            {
                string[] parts = arg.Split(':');
                string name = parts[0].ToLowerInvariant();
                int port = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0;
                switch (name)
                {
                    case "camera":
                        camera = new DeviceServer(new DeviceIdentity(), port);
                        camera.Start();
                        stops.Add(camera.Stop);
                        port = camera.Port;
                        break;
                    case "recorder":
                        var recorder = new DeviceServer(new DeviceIdentity { Name = "WJ-NX400", Mac = "00-80-45-00-00-02", Version = "3.00" }, port);
                        if (camera == null)
                        {
                            camera = new DeviceServer(new DeviceIdentity());
                            camera.Start();
                            stops.Add(camera.Stop);
                        }
                        recorder.AttachCamera(1, camera);
                        recorder.Start();
                        stops.Add(recorder.Stop);
                        port = recorder.Port;
                        break;
                    case "fmserver":
                        var fm = new FMServer("fmsecret", port);
                        fm.Start();
                        stops.Add(fm.Stop);
                        port = fm.Port;
                        break;
                    case "asdb":
                        var asdb = new AsdbServer(port);
                        asdb.Start();
                        stops.Add(asdb.Stop);
                        port = asdb.Port;
                        break;
                    default:
                        Console.Error.WriteLine("unknown host: " + name);
                        return 2;
                }
                Console.WriteLine(name + " " + port);
            }
            Console.WriteLine("ready");
            while (Console.ReadLine() != null)
            {
            }
            stops.ForEach(stop => stop());
            return 0;
        }
    }
}
