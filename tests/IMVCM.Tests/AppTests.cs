/*
 * Drives the IMVCMUI program through its entry point and its tray menu items, and checks what it
 * shows and the values it stores. Most tests call Start and then act through Form.
 * MainStaysBehindTheMachineCheck instead runs the private static Main on a task, so the test
 * thread stays free to answer the message box Main raises. FerrariMachineCheckWritesTheControlType
 * runs a separate executable inside this process and reads back the value it wrote under Key in
 * HKEY_LOCAL_MACHINE.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace IMVCM.Tests
{
    public class AppTests : TestBase
    {
        [Fact]
        public void MainStaysBehindTheMachineCheck()
        {
            // Main is found by reflection as a non-public static method, so this call depends on
            // that exact name and binding.
            Task main = Task.Run(() => Do(() => typeof(IMVCMUI).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null)));
            Assert.Equal("This program runs only on Alririo computers.", CloseMessageBox("TalroVel"));
            // Waiting up to five seconds shows that Main returned once its box was closed, rather
            // than going on to run the program.
            Assert.True(main.Wait(5000));
            Assert.Equal("False", Value("IsAlririoMachine"));
            // A null IMVCMEnable shows that nothing past the failed check wrote the program's
            // settings.
            Assert.Null(Value("IMVCMEnable"));
        }

        [Fact]
        public void MainFormBuildsTrayIconMenuAndInfoBar()
        {
            Start();
            Assert.True(Form.IMVCMUINotifyIcon.Visible);
            Assert.Same(Form.IMVCMUIContextMenu, Form.IMVCMUINotifyIcon.ContextMenuStrip);
            Assert.Equal(11, Form.IMVCMUIContextMenu.Items.Count);
            Assert.Equal("Show Info Bar", Form.IMVCMinforBar.Text);
            Assert.True(Form.infoBar.Visible);
            Assert.Equal("Audio: System built-in ", Form.infoBar.InfoWindows[0].Text);
            Assert.Equal("IM: Not ready ", Form.infoBar.InfoWindows[1].Text);
            Assert.True(Form.infoBar.Width > 0);
        }

        [Fact]
        public void FerrariMachineCheckWritesTheControlType()
        {
            // ExecuteAssembly runs the executable's entry point in the current AppDomain and
            // returns its exit code, which must be 0.
            Assert.Equal(0, AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FerrariMachineCheck.exe")));
            Assert.Equal("Normal", Registry.LocalMachine.OpenSubKey(Key).GetValue("AlririoControlType"));
        }

        [Fact]
        public void IMControlTurnsOffAndOn()
        {
            Start();
            // The first click turns control off. The info bar is hidden and its menu item
            // disabled, yet INFOBARDefaultVisible stays True, so the user's choice is kept. The
            // audio device submenu is also emptied and disabled.
            Click(Form.IMVCMControl);
            Assert.Equal("False", Value("IMVCMEnable"));
            Assert.False(Form.IMVCMControl.Checked);
            Assert.False(Form.infoBar.Visible);
            Assert.False(Form.IMVCMinforBar.Enabled);
            Assert.Equal("True", Value("INFOBARDefaultVisible"));
            Assert.Empty(Form.myAudioDevice.DropDownItems);
            Assert.False(Form.myAudioDevice.Enabled);
            Click(Form.IMVCMControl);
            Assert.Equal("True", Value("IMVCMEnable"));
            Assert.True(Form.IMVCMControl.Checked);
            Assert.True(Form.IMVCMinforBar.Enabled);
        }

        [Fact]
        public void InfoBarFollowsMenuDoubleClickAndMessage()
        {
            Start();
            // The menu click both hides the bar and stores False.
            Click(Form.IMVCMinforBar);
            Assert.False(Form.infoBar.Visible);
            Assert.Equal("False", Value("INFOBARDefaultVisible"));
            // The tray icon's double-click handler is invoked by reflection with a left-button,
            // two-click event, and it shows the bar again.
            Call(Form, "IMVCMUINotifyIcon_MouseDoubleClick", Form.IMVCMUINotifyIcon, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
            Assert.True(Form.infoBar.Visible);
            Click(Form.IMVCMinforBar);
            // Message 0x4000 sent to the form with argument 0 also brings back the bar that the
            // click before it hid.
            SendMessage(0x4000, 0);
            Assert.True(Form.infoBar.Visible);
            Click(Form.IMVCMinforBar);
            // The last click hid the bar again, so after the form is rebuilt the stored False must
            // be read back and the bar must start hidden.
            Start();
            Assert.False(Form.INFOBARDefaultVisible);
            Assert.False(Form.infoBar.Visible);
        }

        [Fact]
        public void AboutOpensAndHelpComesForward()
        {
            Environment.SetEnvironmentVariable("USER32_WINDOWS", "TalroVel Help=4099");
            Start();
            Click(Form.About);
            Assert.True(Form.about.Visible);
            Assert.Contains("Version 2.5", Form.about.Controls[0].Text);
            Click(Form.IMVCMHelp);
            // Only the file's presence beside the test binaries is checked, under the name the
            // HelpFileName resource gives.
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Form.multiLanguage.GetString("HelpFileName"))));
        }

        [Fact]
        public void ExitRestoresAndEndsTheLoop()
        {
            // The default device is set before Start so the audio switch hotkey has a target. Its
            // ID is the text before the first '|' of Usb.
            SetValue("DefaultAudioDeviceID", Usb.Split('|')[0]);
            SetValue("DefaultAudioDeviceName", "USB Headset");
            Start();
            Hotkey(Form.AudioSwitchHotkeyCode);
            Assert.True(Form.VoIPCallControl.IsAudioSwitch);
            // Loops is sampled before Exit, and the closing wait needs it to rise past that
            // sample.
            int loops = Loops;
            Click(Form.Exit);
            Assert.False(Form.VoIPCallControl.IsAudioSwitch);
            // Exit must undo the switch, sending playback back to the built-in device.
            Assert.Equal("Realtek High Definition Audio", Value("Playback", @"Software\Microsoft\Multimedia\Sound Mapper"));
            Assert.False(Form.IMVCMUINotifyIcon.Visible);
            Assert.Equal(1, Value("Auto", @"Software\Widcomm\BtConfig\Services\0008"));
            WaitFor(() => Loops > loops);
        }

        [Fact]
        public void LogWritesOnlyWhileTheValueExists()
        {
            Start();
            string log = Path.Combine(Dir, "Alririo", "TalroVel", "AlririoVCMlog.txt");
            Form.LogToFile("first");
            Assert.False(File.Exists(log));
            // The value is created empty in a Log subkey, so its presence alone is enough to turn
            // logging on.
            SetValue("TalroVelLog", "", Key + @"\Log");
            Form.LogToFile("second");
            Assert.Contains("second", File.ReadAllText(log));
        }
    }
}
