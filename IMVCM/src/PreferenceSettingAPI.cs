using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace IMVCM
{
    /// <summary>
    /// The stored preferences: the two hotkeys, the IM priorities and the video chat settings, as
    /// PreferenceUI.Apply_Click writes them under HKCU\SOFTWARE\alririo\AlririoVoIP\IMVCM.
    /// </summary>
    public class PreferenceSettingAPI
    {
        [DllImport("user32.dll")]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vlc);

        [DllImport("user32.dll")]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        // F2 through F11, in the order of PreferenceUI's lists; their virtual-key codes follow on
        // from VK_F2.
        private static readonly string[] HotkeyNames = { "F2", "F3", "F4", "F5", "F6", "F7", "F8", "F9", "F10", "F11" };
        private const int VK_F2 = 0x71;

        public static String AudioSwitchHotkey = "F9";
        public static String IMControlHotkey = "F10";
        public static bool SkypeChecked = true;
        public static int SkypePriority = 1;
        public static bool MSNChecked = true;
        public static int MSNPriority = 2;
        public static bool VCEnable = false;
        public static bool AutoStartVC = false;
        public static int VideoResolution = 0;

        public static void GetInitialPreferenceSetting(IMVCMUI mainForm)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM"))
            {
                AudioSwitchHotkey = ReadValue(key, "Audio switch hot key", "F9");
                IMControlHotkey = ReadValue(key, "IM Control hot key", "F10");
                VCEnable = bool.Parse(ReadValue(key, "VCEnable", "False"));
                AutoStartVC = bool.Parse(ReadValue(key, "AutoStartVC", "False"));
            }
            ReadIMPriority("Skype", 1, out SkypePriority, out SkypeChecked);
            ReadIMPriority("MSN Messenger", 2, out MSNPriority, out MSNChecked);

            RegisterHotKey(mainForm.Handle, GetHotkeyMappedValue(AudioSwitchHotkey), 0, GetHotkeyMappedValue(AudioSwitchHotkey));
            RegisterHotKey(mainForm.Handle, GetHotkeyMappedValue(IMControlHotkey), 0, GetHotkeyMappedValue(IMControlHotkey));
        }

        /// <summary>
        /// Reads IMPriority\imName, stored as "order,checked"; an IM with nothing stored is checked.
        /// </summary>
        public static void ReadIMPriority(string imName, int defaultPriority, out int priority, out bool isChecked)
        {
            string[] value;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM\\IMPriority"))
                value = ReadValue(key, imName, defaultPriority + ",True").Split(',');
            priority = int.Parse(value[0]);
            isChecked = bool.Parse(value[1]);
        }

        private static string ReadValue(RegistryKey key, string name, string defaultValue)
        {
            if (key == null || key.GetValue(name) == null)
            {
                return defaultValue;
            }
            return key.GetValue(name).ToString();
        }

        public static int GetHotkeyMappedValue(string hotkey)
        {
            return VK_F2 + GetHotKeyMappedIndex(hotkey);
        }

        public static int GetHotKeyMappedIndex(string hotkey)
        {
            return Array.IndexOf(HotkeyNames, hotkey);
        }
    }
}
