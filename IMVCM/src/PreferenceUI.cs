/*
 * Shows a preferences dialog for two instant-messenger integrations and their hotkeys, and writes
 * the user's choices back. The constructor copies the current settings from the static members of
 * PreferenceSettingAPI into public fields, fills both hotkey lists with F2 to F11, and sets each
 * box's checked and enabled state. Apply_Click saves the choices under HKEY_CURRENT_USER, moves
 * the global hotkeys to the new keys on the main window's handle, and copies the values back into
 * PreferenceSettingAPI. The check-change handlers keep an enable chain: the video box needs MSN
 * checked, and auto-start needs the video box checked.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Drawing;
using System.Windows.Forms;
using Alririo.Empowering.Windows.Forms;
using System.Management;

namespace IMVCM
{
    public partial class PreferenceUI : Alririo.Empowering.Windows.Forms.Dialog
    {
        /// <summary>
        /// Set by the constructor; Apply_Click calls UpdateIMPriority on it after saving the
        /// priorities.
        /// </summary>
        public IMCallControl VoIPCallControl = null;
        /// <summary>
        /// Main window whose Handle owns the registered hotkeys and whose hotkey code properties
        /// Apply_Click updates.
        /// </summary>
        public IMVCMUI acerIMVCMUI = null;       
        /// <summary>
        /// Key names such as "F5" that were last applied; Apply_Click uses them to find the hotkeys
        /// to unregister before binding new ones.
        /// </summary>
        public String AudioSwitchHotkey = null;
        public String IMControlHotkey = null;
        
        /// <summary>
        /// Read in the constructor and written back unchanged by Apply_Click; nothing in this class
        /// edits them.
        /// </summary>
        public int MSNPriority = 0;
        public int SkypePriority = 0;
        
        public bool MSNChecked = false;
        public bool SkypeChecked = false;
        public bool AutoStartVC = false;
        public bool VCEnable = false;
        public int VideoResolution = 0;

        public PreferenceUI(IMVCMUI mainForm, IMCallControl inVoIPCallControl)
        {
            // initialize form
            InitializeComponent();
            // Right-aligns Apply with the tab control; with the tab control at X 10, width 400 and
            // a button 80 wide, the button moves to X 330.
            Apply.Location = new Point(tabControlEx1.Location.X + tabControlEx1.Width - Apply.Width, Apply.Location.Y);

            // read settings
            acerIMVCMUI = mainForm;
            // The fields below are read from PreferenceSettingAPI only after this call.
            PreferenceSettingAPI.GetInitialPreferenceSetting(mainForm);

            // initialize property
            VoIPCallControl = inVoIPCallControl;

            AudioSwitchHotkey = PreferenceSettingAPI.AudioSwitchHotkey;
            IMControlHotkey = PreferenceSettingAPI.IMControlHotkey;

            MSNChecked = PreferenceSettingAPI.MSNChecked;
            MSNPriority = PreferenceSettingAPI.MSNPriority;

            SkypeChecked = PreferenceSettingAPI.SkypeChecked;
            SkypePriority = PreferenceSettingAPI.SkypePriority;

            AutoStartVC = PreferenceSettingAPI.AutoStartVC;
            VCEnable = PreferenceSettingAPI.VCEnable;
            VideoResolution = PreferenceSettingAPI.VideoResolution;

            // initialize control
            AddHotkeyItem();

            // initialize IM hotkey item
            IMControlcomboBox.SelectedIndex = PreferenceSettingAPI.GetHotKeyMappedIndex(IMControlHotkey);
            // AddHotkeyItem runs first, so these indexes have items to point at.
            AudioSwitchComboBox.SelectedIndex = PreferenceSettingAPI.GetHotKeyMappedIndex(AudioSwitchHotkey);

            SkypeCheckBox.Checked = SkypeChecked;
            MSNCheckBox.Checked = MSNChecked;

            // The controller checks below come after this branch, so they can disable what it just
            // enabled.
            if (VCEnable == true)
            {
                this.VCEnableCheckBox.Checked = true;
                AutoStartVCCheckBox.Enabled = true;
            }
            else
            {
                this.VCEnableCheckBox.Checked = false;
                AutoStartVCCheckBox.Enabled = false;
            }

            // With no MSN controller, the MSN box and both video boxes are disabled; with a
            // controller but MSN unchecked, only the video boxes are.
            if (VoIPCallControl.MSNController == null)
            {
                MSNCheckBox.Enabled = false;
                VCEnableCheckBox.Enabled = false;
                AutoStartVCCheckBox.Enabled = false;
            }
            else if (this.MSNChecked == false)
            {
                VCEnableCheckBox.Enabled = false;
                AutoStartVCCheckBox.Enabled = false;
            }
 
            if (VoIPCallControl.SkypeController == null)
            {
                SkypeCheckBox.Enabled = false;
            }

            // Set even when the box is disabled, so the saved value still shows.
            this.AutoStartVCCheckBox.Checked = AutoStartVC;

            String version = this.ProductVersion.Remove(this.ProductVersion.IndexOf('.', this.ProductVersion.IndexOf('.') + 1));
            
            // Ordinal string order is not used here; String.Compare with two arguments compares by
            // culture, so for example "2.4" sorts before "2.5" and the second tab is removed.
            if (String.Compare(version, "2.5") < 0)
            {
                // Index 1 is VideoQuality, the second page that InitializeComponent adds.
                this.tabControlEx1.TabPages.RemoveAt(1);
            }
        }
       
        /// <summary>
        /// Both lists hold the same ten keys in the same order, so one mapped index works for
        /// either box.
        /// </summary>
        private void AddHotkeyItem()
        {            
            IMControlcomboBox.Items.AddRange(new ImageItem[]
                                           {
                                               new ImageItem("F2"),
                                               new ImageItem("F3"),
                                               new ImageItem("F4"),
                                               new ImageItem("F5"),
                                               new ImageItem("F6"),
                                               new ImageItem("F7"),
                                               new ImageItem("F8"),
                                               new ImageItem("F9"),
                                               new ImageItem("F10"),
                                               new ImageItem("F11")
            });
            AudioSwitchComboBox.Items.AddRange(new ImageItem[]
                                           {
                                               new ImageItem("F2"),
                                               new ImageItem("F3"),
                                               new ImageItem("F4"),
                                               new ImageItem("F5"),
                                               new ImageItem("F6"),
                                               new ImageItem("F7"),
                                               new ImageItem("F8"),
                                               new ImageItem("F9"),
                                               new ImageItem("F10"),
                                               new ImageItem("F11")
            });
        }

        private void Apply_Click(object sender, EventArgs e)
        {         
            RegistryKey reg = Registry.CurrentUser;
            // Each value is an order number and the checked state, such as "1,True"; SetValue
            // stores a string here.
            using (RegistryKey key = reg.CreateSubKey(@"SOFTWARE\alririo\AlririoVoIP\IMVCM\IMPriority")) key.SetValue("Skype", "1," + this.SkypeCheckBox.Checked.ToString());
            using (RegistryKey key = reg.CreateSubKey(@"SOFTWARE\alririo\AlririoVoIP\IMVCM\IMPriority")) key.SetValue("MSN Messenger", "2," + this.MSNCheckBox.Checked.ToString());

            // Called after both priority values are written.
            VoIPCallControl.UpdateIMPriority();
            
            // A bool given to SetValue is stored as its string form, "True" or "False".
            using (RegistryKey key = reg.CreateSubKey(@"SOFTWARE\alririo\AlririoVoIP\IMVCM")) key.SetValue("VCEnable", this.VCEnableCheckBox.Checked);
            using (RegistryKey key = reg.CreateSubKey(@"SOFTWARE\alririo\AlririoVoIP\IMVCM")) key.SetValue("AutoStartVC", this.AutoStartVCCheckBox.Checked);

            // The same key cannot serve both actions; if both lists show F5, the else branch puts
            // both boxes back to the saved keys and no hotkey is changed.
            if (AudioSwitchComboBox.SelectedItem.Text != IMControlcomboBox.SelectedItem.Text)
            {
                // The mapped value serves as both the hotkey id and the key code, so unregistering
                // the keys stored before frees what is bound under them on the main window's handle.
                PreferenceSettingAPI.UnregisterHotKey(acerIMVCMUI.Handle, PreferenceSettingAPI.GetHotkeyMappedValue(AudioSwitchHotkey));
                PreferenceSettingAPI.UnregisterHotKey(acerIMVCMUI.Handle, PreferenceSettingAPI.GetHotkeyMappedValue(IMControlHotkey));
                
                // The fields change only after the old keys are freed, so the unregister calls
                // above still see the previous names.
                AudioSwitchHotkey = AudioSwitchComboBox.SelectedItem.Text;
                IMControlHotkey = IMControlcomboBox.SelectedItem.Text;

                // The same mapped value is passed as both the id and the key, matching the
                // unregister calls.
                PreferenceSettingAPI.RegisterHotKey(acerIMVCMUI.Handle, PreferenceSettingAPI.GetHotkeyMappedValue(AudioSwitchHotkey), 0, PreferenceSettingAPI.GetHotkeyMappedValue(AudioSwitchHotkey));
                PreferenceSettingAPI.RegisterHotKey(acerIMVCMUI.Handle, PreferenceSettingAPI.GetHotkeyMappedValue(IMControlHotkey), 0, PreferenceSettingAPI.GetHotkeyMappedValue(IMControlHotkey));

                using (RegistryKey key = reg.CreateSubKey(@"SOFTWARE\alririo\AlririoVoIP\IMVCM")) key.SetValue("Audio switch hot key", AudioSwitchHotkey);
                using (RegistryKey key = reg.CreateSubKey(@"SOFTWARE\alririo\AlririoVoIP\IMVCM")) key.SetValue("IM Control hot key", IMControlHotkey);

                // The main window gets the new codes only after they are registered.
                acerIMVCMUI.AudioSwitchHotkeyCode = PreferenceSettingAPI.GetHotkeyMappedValue(AudioSwitchHotkey);
                acerIMVCMUI.IMControlHotkeyCode = PreferenceSettingAPI.GetHotkeyMappedValue(IMControlHotkey);
            }
            else
            {
                IMControlcomboBox.SelectedIndex = PreferenceSettingAPI.GetHotKeyMappedIndex(IMControlHotkey);
                AudioSwitchComboBox.SelectedIndex = PreferenceSettingAPI.GetHotKeyMappedIndex(AudioSwitchHotkey);
            }

            // The static settings are updated whether or not the hotkeys changed; in the else
            // branch they keep their previous values.
            PreferenceSettingAPI.AudioSwitchHotkey = AudioSwitchHotkey;
            PreferenceSettingAPI.IMControlHotkey = IMControlHotkey;

            PreferenceSettingAPI.MSNChecked = this.MSNCheckBox.Checked;
            PreferenceSettingAPI.MSNPriority = MSNPriority;

            PreferenceSettingAPI.SkypeChecked = this.SkypeCheckBox.Checked;
            PreferenceSettingAPI.SkypePriority = SkypePriority;
                      
            // Queues a repaint of the dialog.
            Invalidate();
        }

        /// <summary>
        /// Repaints at once whenever the dialog gains focus.
        /// </summary>
        private void PreferenceUI_Activated(object sender, EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Repaints at once whenever the dialog loses focus.
        /// </summary>
        private void PreferenceUI_Deactivate(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void MSNCheckBox_CheckStateChanged(object sender, EventArgs e)
        {// disable AVC check box if MSN is not checked
            if (MSNCheckBox.Checked == true)
            {
                VCEnableCheckBox.Enabled = true;
                // Auto-start becomes usable only if the video box is also checked.
                AutoStartVCCheckBox.Enabled = VCEnableCheckBox.Checked;
            }
            else
            {
                VCEnableCheckBox.Enabled = false;
                AutoStartVCCheckBox.Enabled = false;
            }

        }

        /// <summary>
        /// Auto-start is enabled only while this box is checked; the constructor and the MSN
        /// handler set the same rule.
        /// </summary>
        private void VCEnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (VCEnableCheckBox.Checked == true)
            {
                AutoStartVCCheckBox.Enabled = true;
            }
            else if (VCEnableCheckBox.Checked == false)
            {
                AutoStartVCCheckBox.Enabled = false;
            }
        }
    }
}
