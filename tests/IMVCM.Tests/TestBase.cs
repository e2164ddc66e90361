/*
 * Gives each UI test a fresh starting point: it deletes the registry trees the program reads,
 * points environment variables at device files in a new temp directory, and shares one STA thread
 * running a message loop across all tests. Helpers run code on that thread through the anchor
 * form's Invoke, reach private members by reflection, feed window messages straight into the
 * form's WndProc, and poll conditions until they hold or fail. Dispose detaches device callbacks
 * and disposes every form except the anchor, so the next constructor starts clean. Parallel runs
 * are turned off because the registry, environment variables and static fields are shared by the
 * whole process.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using IMVCM;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IMVCM.Tests
{
    /// <summary>
    /// Each test starts from an empty registry and its own device lists, with a UI thread that runs
    /// a message loop as the program's does; the main form is created on it, as Main creates it.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        public const string Realtek = @"HDAUDIO\FUNC_01&VEN_10EC\0001|Realtek High Definition Audio|";
        public const string Usb = @"USB\VID_046D&PID_0A0B\0000|USB Headset|";
        public const string BtAudio = @"BTAUDIO\VID_0A12\0000|Bluetooth Audio|";
        protected const string Key = @"SOFTWARE\alririo\AlririoVoIP\IMVCM";
        /// <summary>
        /// The Guid in "N" form makes the directory unique per test instance; it also serves as
        /// appdata below.
        /// </summary>
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "imvcm-test-" + Guid.NewGuid().ToString("N"));
        protected IMVCMUI Form;
        protected readonly System.Collections.Generic.List<IMVCMUI> Forms = new System.Collections.Generic.List<IMVCMUI>();

        protected TestBase()
        {
            // Passing false makes the deletion a no-op when the key does not exist.
            foreach (string key in new[] { @"SOFTWARE\alririo", @"Software\Skype", @"Software\Microsoft\Multimedia" })
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            foreach (string key in new[] { @"SOFTWARE\alririo", @"SOFTWARE\Skype", @"SOFTWARE\Microsoft\MSNMessenger" })
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("IMVCM_SOUND_DEVICES", Path.Combine(Dir, "sound.txt"));
            Environment.SetEnvironmentVariable("IMVCM_BLUETOOTH", Path.Combine(Dir, "bluetooth.txt"));
            Environment.SetEnvironmentVariable("USER32_WINDOWS", "Alririo Video Chat=4098;ACP2HID=4097");
            Environment.SetEnvironmentVariable("appdata", Dir);
            SetDevices(Realtek, Usb);
            SetBluetooth("adapter=ready", "00:1F:20:3A:4B:5C=Test Headset");
            // This static outlives any single form, so it is zeroed here to keep one test's hotkey
            // timing out of the next.
            IMVCMUI.LastHotkeyPressTick = 0;
            // The lock ensures only the first constructor starts the thread; afterwards Loops
            // stays above zero.
            lock (typeof(TestBase))
                if (Loops == 0)
                    StartUiThread();
        }

        // One UI thread for all tests, as Windows Forms under Mono posts the quit message to the
        // first UI thread; when a loop ends (Exit), a new one starts and Loops counts it.
        private static Form anchor;
        protected static int Loops;

        private static void StartUiThread()
        {
            Thread uiThread = new Thread(() =>
            {
                while (true)
                {
                    anchor = new Form();
                    // Reading Handle creates the window on this thread, which Invoke from test
                    // threads needs.
                    IntPtr handle = anchor.Handle;
                    Interlocked.Increment(ref Loops);
                    Application.Run();
                }
            });
            uiThread.SetApartmentState(ApartmentState.STA);
            // A background thread keeps the endless loop from holding the process open after the
            // tests finish.
            uiThread.IsBackground = true;
            uiThread.Start();
            // The first start gets a 60 second allowance instead of the 5 second default.
            WaitFor(() => Loops > 0, 60000);
        }

        protected void SetDevices(params string[] lines)
        {
            Write("sound.txt", lines);
        }

        protected void SetBluetooth(params string[] lines)
        {
            Write("bluetooth.txt", lines);
        }

        // the stand-ins read these files every second; a write that meets a read is tried again
        private void Write(string name, string[] lines)
        {
            // Retries every 50 ms for up to 5 seconds, then fails the test through the assertion
            // in WaitFor.
            WaitFor(() =>
            {
                try
                {
                    File.WriteAllLines(Path.Combine(Dir, name), lines);
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
            });
        }

        protected T Do<T>(Func<T> action)
        {
            // Invoke blocks until the delegate has run on the UI thread and rethrows its exception
            // here.
            return (T)anchor.Invoke(action);
        }

        protected void Do(Action action)
        {
            anchor.Invoke(action);
        }

        protected IMVCMUI Start()
        {
            // The form is built on the UI thread so its window belongs to that message loop.
            Form = Do(() => new IMVCMUI());
            Forms.Add(Form);
            return Form;
        }

        protected static object Value(string name, string key = Key)
        {
            // Gives null when either the key or the value is absent.
            RegistryKey opened = Registry.CurrentUser.OpenSubKey(key);
            return opened == null ? null : opened.GetValue(name);
        }

        protected static void SetValue(string name, object value, string key = Key)
        {
            Registry.CurrentUser.CreateSubKey(key).SetValue(name, value);
        }

        protected static T Field<T>(object target, string name)
        {
            // Only instance fields are found; an unknown name makes GetField return null and the
            // call throw.
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }

        protected void Click(ToolStripItem item)
        {
            Do(() => item.PerformClick());
        }

        protected void Call(object target, string method, params object[] args)
        {
            Do(() => target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args));
        }

        protected void SendMessage(int msg, int wParam, IntPtr lParam = default(IntPtr))
        {
            // Calling the protected WndProc directly skips the message queue, so the message is
            // handled before this returns, always against the last started Form.
            Do(() => typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form, new object[] { Message.Create(Form.Handle, msg, (IntPtr)wParam, lParam) }));
        }

        protected void SendCopyData(int wParam, int dwData, string data)
        {
            // cbData counts the characters plus one for a terminator, so "abc" gives 4.
            CopyDataStruct copyData = new CopyDataStruct { dwData = (IntPtr)dwData, lpData = data, cbData = data.Length + 1 };
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(copyData));
            Marshal.StructureToPtr(copyData, lParam, false);
            SendMessage(IMVCMUI.WM_COPYDATA, wParam, lParam);
        }

        protected void Hotkey(int code)
        {
            SendMessage(IMVCMUI.WM_HOTKEY, code);
        }

        protected static void WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            bool met;
            // The condition is checked before each 50 ms sleep and once more at the limit; with
            // 5000 ms that is up to 101 checks.
            for (int waited = 0; !(met = condition()) && waited < milliseconds; waited += 50)
                Thread.Sleep(50);
            Assert.True(met, "condition not met in time");
        }

        /// <summary>
        /// Waits for the message box with the given caption, closes it and gives its text.
        /// </summary>
        protected static string CloseMessageBox(string caption)
        {
            Form box = null;
            WaitFor(() => (box = FindForm(caption)) != null);
            // The message text is read from a non-public field of the box's form type.
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            // The box is closed through its own Invoke, since it may belong to another thread.
            box.Invoke(new Action(box.Close));
            return text;
        }

        protected static Form FindForm(string caption)
        {
            // The first open form whose caption matches exactly is returned.
            foreach (Form open in Application.OpenForms)
                if (open.Text == caption)
                    return open;
            return null;
        }

        public void Dispose()
        {
            // the forms of a finished test hear no more device changes
            foreach (IMVCMUI form in Forms)
            {
                // Callbacks are cleared before disposal so late device changes reach no finished
                // form.
                form.SoundDeviceEventNotification.OnDeviceArrival = null;
                form.SoundDeviceEventNotification.OnDeviceRemoval = null;
                if (form.alririoBTDevice != null)
                    form.alririoBTDevice.StopPolling();
            }
            Do(() =>
            {
                // Hiding the tray icons keeps them from lingering after their forms go.
                foreach (IMVCMUI form in Forms)
                    form.IMVCMUINotifyIcon.Visible = false;
                // The collection is copied because disposing a form removes it from OpenForms; the
                // anchor and forms owned by other threads are left alone.
                foreach (Form open in new System.Collections.ArrayList(Application.OpenForms))
                    if (open != anchor && !open.InvokeRequired)
                        open.Dispose();
            });
            // Only the device file variables are cleared; the constructor sets them again for the
            // next test.
            Environment.SetEnvironmentVariable("IMVCM_SOUND_DEVICES", null);
            Environment.SetEnvironmentVariable("IMVCM_BLUETOOTH", null);
        }
    }
}
