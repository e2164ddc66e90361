// Stand-in for Windows' sound device enumeration and device-change notification. The machine's
// sound devices are the lines of a plain text file, ID|Name|kind: the file named by the
// IMVCM_SOUND_DEVICES environment variable, else SoundDevices.txt beside the program. The file is
// checked every second; devices that appear or disappear are handed to OnDeviceArrival and
// OnDeviceRemoval on the thread that created the Handler, as Windows delivers WM_DEVICECHANGE to
// a window of that thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace AlririoControl
{
    /// <summary>
    /// Each check rereads the device file: a Realtek check passes for any device whose name
    /// contains Realtek and whose kind is not the opposite direction, so a line with no kind counts
    /// for both. Handler compares successive reads by ID alone, so a device whose name changes
    /// under the same ID raises no event.
    /// </summary>
    public class Audio
    {
        public string Name;
        public string ID;
        public string Kind;
        public string Status;

        public Audio(string name, string id, string kind, string status)
        {
            Name = name;
            ID = id;
            Kind = kind;
            Status = status;
        }
    }

    public class AudioCollection : List<Audio>
    {
    }

    public static class audioDeviceCheck
    {
        public static bool AudioInDeviceCheck()
        {
            return RealtekPresent("playback");
        }

        public static bool AudioOutDeviceCheck()
        {
            return RealtekPresent("recording");
        }

        private static bool RealtekPresent(string otherKind)
        {
            foreach (Audio device in Handler.ReadDevices())
                if (device.Name.IndexOf("Realtek") != -1 && device.Kind != otherKind)
                    return true;
            return false;
        }
    }

    public class Handler
    {
        public delegate void OnDeviceArrivalDelegate(AudioCollection arrival);
        public delegate void OnDeviceRemovalDelegate(AudioCollection removal);

        public OnDeviceArrivalDelegate OnDeviceArrival;
        public OnDeviceRemovalDelegate OnDeviceRemoval;

        private AudioCollection known;
        private readonly System.Threading.Timer watch;
        private readonly Control window = new Control();

        public Handler()
        {
            known = ReadDevices();
            IntPtr handle = window.Handle;
            watch = new System.Threading.Timer(Check, null, 1000, 1000);
        }

        public AudioCollection retrieveSoundDevices()
        {
            return ReadDevices();
        }

        internal static AudioCollection ReadDevices()
        {
            AudioCollection devices = new AudioCollection();
            string path = Environment.GetEnvironmentVariable("IMVCM_SOUND_DEVICES")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoundDevices.txt");
            if (!File.Exists(path))
                return devices;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split('|');
                if (line.StartsWith("#") || fields.Length < 2)
                    continue;
                devices.Add(new Audio(fields[1].Trim(), fields[0].Trim(), fields.Length > 2 ? fields[2].Trim() : "", "Enable"));
            }
            return devices;
        }

        private void Check(object state)
        {
            AudioCollection now;
            try
            {
                now = ReadDevices();
            }
            catch (IOException)
            {
                return;
            }
            AudioCollection arrival = Missing(now, known);
            AudioCollection removal = Missing(known, now);
            known = now;
            if (arrival.Count > 0 || removal.Count > 0)
                window.BeginInvoke(new MethodInvoker(delegate { Notify(arrival, removal); }));
        }

        private void Notify(AudioCollection arrival, AudioCollection removal)
        {
            try
            {
                if (arrival.Count > 0 && OnDeviceArrival != null)
                    OnDeviceArrival(arrival);
                if (removal.Count > 0 && OnDeviceRemoval != null)
                    OnDeviceRemoval(removal);
            }
            catch (Exception)
            {
                // a listener that fails does not stop the notifications
            }
        }

        private static AudioCollection Missing(AudioCollection from, AudioCollection inList)
        {
            AudioCollection missing = new AudioCollection();
            foreach (Audio device in from)
                if (!inList.Exists(d => d.ID == device.ID))
                    missing.Add(device);
            return missing;
        }
    }
}
