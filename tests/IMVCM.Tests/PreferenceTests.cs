/*
 * Opens the preference dialog from the menu and checks how its hotkey combos and its IM and video
 * check boxes are loaded from, and saved to, the stored values. Its controls are private fields of
 * PreferenceUI, fetched by name through Field, and Apply presses the dialog's Apply button through
 * Do. User32Calls sends standard error into a file while an action runs, so a test can see which
 * hotkeys Apply releases.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Alririo.Empowering.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace IMVCM.Tests
{
    public class PreferenceTests : TestBase
    {
        private PreferenceUI Open()
        {
            Click(Form.Preference);
            return Form.PreferenceUI;
        }

        private ComboBox Combo(string name)
        {
            return Field<ComboBox>(Form.PreferenceUI, name);
        }

        private CheckBox Box(string name)
        {
            return Field<CheckBox>(Form.PreferenceUI, name);
        }

        private void Apply()
        {
            Do(() => Field<Button>(Form.PreferenceUI, "Apply").PerformClick());
        }

        /// <summary>
        /// These calls bind to the C library by the name libc, so User32Calls works only where that
        /// library can be loaded.
        /// </summary>
        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int target);

        [DllImport("libc")]
        private static extern int close(int fd);

        /// <summary>
        /// What the user32 stand-in writes to standard error while the action runs.
        /// </summary>
        private string User32Calls(Action action)
        {
            string path = Path.Combine(Dir, "user32.log");
            using (FileStream log = File.Create(path))
            {
                // The current standard error is duplicated first so it can be put back. dup2 then
                // points descriptor 2 at the log file, using the handle value as the descriptor
                // number.
                int saved = dup(2);
                dup2((int)log.SafeFileHandle.DangerousGetHandle(), 2);
                try
                {
                    action();
                }
                finally
                {
                    // Descriptor 2 is restored even when the action throws, and the saved copy is
                    // closed so it does not stay open. The file is read only after the using block
                    // has closed it.
                    dup2(saved, 2);
                    close(saved);
                }
            }
            return File.ReadAllText(path);
        }

        [Fact]
        public void OpensWithStoredSettingsAndAbsentIMsDisabled()
        {
            SetValue("Audio switch hot key", "F3");
            SetValue("IM Control hot key", "F7");
            // Skype's stored 1,False leaves its box unchecked, and the box is disabled because
            // only the MSNMessenger key exists. MSN has no stored priority and starts checked and
            // enabled.
            SetValue("Skype", "1,False", Key + @"\IMPriority");
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\MSNMessenger");
            Start();
            Assert.True(Open().Visible);
            Assert.Equal("F3", Combo("AudioSwitchComboBox").SelectedItem.Text);
            Assert.Equal("F7", Combo("IMControlcomboBox").SelectedItem.Text);
            Assert.False(Box("SkypeCheckBox").Checked);
            Assert.False(Box("SkypeCheckBox").Enabled);
            Assert.True(Box("MSNCheckBox").Checked);
            Assert.True(Box("MSNCheckBox").Enabled);
        }

        [Fact]
        public void ApplySavesAndRegistersTwoDifferentKeys()
        {
            Start();
            Open();
            // As the saved values below show, index 2 selects F4 and index 9 selects F11.
            Do(() => { Combo("AudioSwitchComboBox").SelectedIndex = 2; Combo("IMControlcomboBox").SelectedIndex = 9; });
            IntPtr handle = Do(() => Form.Handle);
            string calls = User32Calls(Apply);
            // the keys registered before, F9 and F10, are the ones freed
            Assert.Contains("UnregisterHotKey(" + handle + ", 120)", calls);
            Assert.Contains("UnregisterHotKey(" + handle + ", 121)", calls);
            Assert.Equal("F4", Value("Audio switch hot key"));
            Assert.Equal("F11", Value("IM Control hot key"));
            // 0x73 and 0x7A are the Windows virtual-key codes of F4 and F11. The second Start
            // shows that these codes are read back from the saved names.
            Assert.Equal(0x73, Form.AudioSwitchHotkeyCode);
            Assert.Equal(0x7A, Form.IMControlHotkeyCode);
            Start();
            Assert.Equal(0x73, Form.AudioSwitchHotkeyCode);
            Assert.Equal(0x7A, Form.IMControlHotkeyCode);
        }

        [Fact]
        public void ApplyWithTheSameKeyTwiceSavesNothing()
        {
            Start();
            Open();
            // Choosing index 4 for both keys makes Apply save nothing. Both combos return to F9
            // and F10, and the audio switch code stays 0x78, the code of F9.
            Do(() => { Combo("AudioSwitchComboBox").SelectedIndex = 4; Combo("IMControlcomboBox").SelectedIndex = 4; });
            Apply();
            Assert.Null(Value("Audio switch hot key"));
            Assert.Equal("F9", Combo("AudioSwitchComboBox").SelectedItem.Text);
            Assert.Equal("F10", Combo("IMControlcomboBox").SelectedItem.Text);
            Assert.Equal(0x78, Form.AudioSwitchHotkeyCode);
        }

        [Fact]
        public void ApplySavesIMAndVideoBoxesForCallControl()
        {
            Registry.CurrentUser.CreateSubKey(@"Software\Skype\Phone");
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\MSNMessenger");
            Start();
            Open();
            // Calling the protected OnClick toggles each box as a click would. The saved results
            // show that Skype started checked and the video box unchecked.
            Call(Box("SkypeCheckBox"), "OnClick", System.EventArgs.Empty);
            Call(Box("VCEnableCheckBox"), "OnClick", System.EventArgs.Empty);
            Apply();
            Assert.Equal("1,False", Value("Skype", Key + @"\IMPriority"));
            Assert.Equal("2,True", Value("MSN Messenger", Key + @"\IMPriority"));
            Assert.Equal("True", Value("VCEnable"));
            // AutoStartVC is saved as False even though its box was never touched.
            Assert.Equal("False", Value("AutoStartVC"));
            Assert.False(Form.VoIPCallControl.SkypeChecked);
            Assert.True(Form.VoIPCallControl.MSNChecked);
        }

        [Fact]
        public void VideoBoxesFollowMSNAndVideoChat()
        {
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\MSNMessenger");
            SetValue("VCEnable", "True");
            Start();
            Open();
            // The auto-start box is enabled only while the video box is checked. Unchecking MSN
            // clears it and disables both video boxes.
            Assert.True(Box("AutoStartVCCheckBox").Enabled);
            Call(Box("VCEnableCheckBox"), "OnClick", System.EventArgs.Empty);
            Assert.False(Box("AutoStartVCCheckBox").Enabled);
            Call(Box("VCEnableCheckBox"), "OnClick", System.EventArgs.Empty);
            Call(Box("MSNCheckBox"), "OnClick", System.EventArgs.Empty);
            Assert.False(Box("MSNCheckBox").Checked);
            Assert.False(Box("VCEnableCheckBox").Enabled);
            Assert.False(Box("AutoStartVCCheckBox").Enabled);
        }
    }
}
