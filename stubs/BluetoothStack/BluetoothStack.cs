// Stand-in for the Bluetooth stack and its API library (AlririoBlueToothAPI). The local adapter
// and the headsets in range are the lines of a plain text file: the file named by the
// IMVCM_BLUETOOTH environment variable, else Bluetooth.txt beside the program. A headset stays
// connected while it is in range and the adapter is ready.
using System;
using System.Collections.Generic;
using System.IO;

namespace AlririoBlueToothAPI
{
    public class BTDevice
    {
        public string Address;
        public string Name;
    }

    public class BTDeviceConf
    {
        private readonly List<string> connected = new List<string>();

        public bool IsLocalDeviceReady()
        {
            return Array.IndexOf(Lines(), "adapter=ready") != -1;
        }

        public List<BTDevice> DiscoverHeadsets()
        {
            List<BTDevice> headsets = new List<BTDevice>();
            string[] lines = Lines();
            if (Array.IndexOf(lines, "adapter=ready") == -1)
                return headsets;
            foreach (string line in lines)
            {
                int equals = line.IndexOf('=');
                if (equals > 0 && !line.StartsWith("#") && !line.StartsWith("adapter="))
                    headsets.Add(new BTDevice { Address = line.Substring(0, equals).Trim(), Name = line.Substring(equals + 1).Trim() });
            }
            return headsets;
        }

        public bool Connect(string address)
        {
            bool inRange = DiscoverHeadsets().Exists(d => d.Address == address);
            lock (connected)
            {
                connected.Remove(address);
                if (inRange)
                    connected.Add(address);
            }
            return inRange;
        }

        // A connected headset that has left the range, or whose adapter is gone, is disconnected.
        public bool IsConnected(string address)
        {
            lock (connected)
                if (!connected.Contains(address))
                    return false;
            return Connect(address);
        }

        private static string[] Lines()
        {
            string path = Environment.GetEnvironmentVariable("IMVCM_BLUETOOTH")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bluetooth.txt");
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }
    }
}
