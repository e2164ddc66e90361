/*
 * Checks the External Audio Device submenu, the audio switch hotkey and the program's response to
 * devices appearing or vanishing. SetDevices sets the listed devices, and the Sound Mapper values
 * show where audio is routed. OpenMenu invokes the context menu's Opened handler by reflection, so
 * a test can make the submenu rebuild after changing devices or settings without waiting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace IMVCM.Tests
{
    public class SoundDeviceTests : TestBase
    {
        private const string SoundMapper = @"Software\Microsoft\Multimedia\Sound Mapper";
        private static readonly string UsbID = Usb.Split('|')[0];

        private ToolStripMenuItem MenuItem(int index)
        {
            return (ToolStripMenuItem)Form.myAudioDevice.DropDownItems[index];
        }

        private void OpenMenu()
        {
            Call(Form, "IMVCMUIContextMenu_Opened", Form.IMVCMUIContextMenu, EventArgs.Empty);
        }

        [Fact]
        public void MenuListsTheDefaultAndUsbDevices()
        {
            // A stored default that is not among the devices is still listed first, checked but
            // disabled, ahead of the USB headset that is present.
            SetValue("DefaultAudioDeviceID", @"USB\VID_1111\0000");
            SetValue("DefaultAudioDeviceName", "Old Headset");
            Start();
            Assert.Equal("External Audio Device", Form.myAudioDevice.Text);
            Assert.Equal(2, Form.myAudioDevice.DropDownItems.Count);
            Assert.Equal("Old Headset", MenuItem(0).Text);
            Assert.True(MenuItem(0).Checked);
            Assert.False(MenuItem(0).Enabled);
            Assert.Equal("USB Headset", MenuItem(1).Text);
            Assert.False(MenuItem(1).Checked);
            // With only Realtek left and the stored name emptied, reopening the menu renames it
            // and disables it.
            SetDevices(Realtek);
            SetValue("DefaultAudioDeviceName", "");
            OpenMenu();
            Assert.Equal("No External Audio Device", Form.myAudioDevice.Text);
            Assert.False(Form.myAudioDevice.Enabled);
        }

        [Fact]
        public void ChoosingADeviceSavesItAsDefault()
        {
            Start();
            // With no default stored, clicking the USB entry saves its ID and name. After the menu
            // is reopened, that entry is listed checked and enabled.
            Click(MenuItem(0));
            Assert.Equal(UsbID, Value("DefaultAudioDeviceID"));
            Assert.Equal("USB Headset", Value("DefaultAudioDeviceName"));
            OpenMenu();
            Assert.True(MenuItem(0).Checked);
            Assert.True(MenuItem(0).Enabled);
        }

        [Fact]
        public void AudioSwitchHotkeyRoutesToTheDefaultAndBack()
        {
            SetValue("DefaultAudioDeviceID", UsbID);
            SetValue("DefaultAudioDeviceName", "USB Headset");
            Start();
            // The first press sends both playback and record to the default device and marks the
            // bar as USB. The second sends playback back to Realtek and clears IsAudioSwitch.
            Hotkey(Form.AudioSwitchHotkeyCode);
            Assert.Equal("USB Headset", Value("Playback", SoundMapper));
            Assert.Equal("USB Headset", Value("Record", SoundMapper));
            Assert.Equal(UsbID, Form.CurrentUsedAudioDeviceID);
            Assert.Equal("Audio: USB device ", Form.infoBar.InfoWindows[0].Text);
            Hotkey(Form.AudioSwitchHotkeyCode);
            Assert.Equal("Realtek High Definition Audio", Value("Playback", SoundMapper));
            Assert.False(Form.VoIPCallControl.IsAudioSwitch);
            Assert.Equal("Audio: System built-in ", Form.infoBar.InfoWindows[0].Text);
        }

        [Fact]
        public void AudioSwitchHotkeyWithoutListedDevicesSwitchesBackFromBluetooth()
        {
            SetDevices(Realtek, BtAudio);
            Start();
            // No devices are listed for the menu here. Even so, after AudioSwitch is called
            // directly to move to the Bluetooth device, the hotkey still switches back to Realtek.
            Assert.Empty(Form.AudioDeviceArray);
            Do(() => Form.VoIPCallControl.AudioSwitch(1, BtAudio.Split('|')[0], "Test Headset"));
            Assert.Equal("Audio: Bluetooth headset ", Form.infoBar.InfoWindows[0].Text);
            Hotkey(Form.AudioSwitchHotkeyCode);
            Assert.False(Form.VoIPCallControl.IsAudioSwitch);
            Assert.Equal("Realtek High Definition Audio", Value("Playback", SoundMapper));
        }

        [Fact]
        public void DevicesComingAndGoingRefreshTheMenuAndRouteBack()
        {
            SetDevices(Realtek);
            SetValue("DefaultAudioDeviceID", UsbID);
            SetValue("DefaultAudioDeviceName", "USB Headset");
            Start();
            // The default is absent at start, so its entry stays disabled until the device list
            // gains it and the menu is refreshed without a click. Removing the device while it is
            // in use brings up the balloon and routes audio back to Realtek.
            Assert.False(MenuItem(0).Enabled);
            SetDevices(Realtek, Usb);
            WaitFor(() => Do(() => MenuItem(0).Enabled));
            Hotkey(Form.AudioSwitchHotkeyCode);
            Assert.True(Form.VoIPCallControl.IsAudioSwitch);
            SetDevices(Realtek);
            WaitFor(() => Form.IMVCMUINotifyIcon.BalloonTipText == "The audio device in use was removed. Call audio has been switched to another device.");
            Assert.False(Form.VoIPCallControl.IsAudioSwitch);
            Assert.Equal("Realtek High Definition Audio", Value("Playback", SoundMapper));
        }

        [Fact]
        public void WithoutRealtekStartOpensSoundPanelAndWarns()
        {
            SetDevices(Usb);
            string started = Path.Combine(Dir, "started");
            // A shell script named RunDLL32.exe, placed first on PATH, writes its arguments to
            // started. This lets the test see that the program launched it with mmsys.cpl.
            File.WriteAllText(Path.Combine(Dir, "RunDLL32.exe"), "#!/bin/sh\necho \"$@\" > " + started + "\n");
            Process.Start("chmod", "+x " + Path.Combine(Dir, "RunDLL32.exe")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", Dir + ":" + path);
            try
            {
                // Start runs on a task because it does not finish until the warning box, closed
                // here by the test thread, is dismissed.
                Task<IMVCMUI> start = Task.Run(() => Start());
                Assert.Equal("No Realtek audio device was found. Please check the sound settings.", CloseMessageBox("TalroVel"));
                Assert.True(start.Wait(5000));
                WaitFor(() => File.Exists(started));
                Assert.Contains("mmsys.cpl", File.ReadAllText(started));
            }
            finally
            {
                // PATH is restored even if an assertion fails, so later tests do not find the
                // script.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
