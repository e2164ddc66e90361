namespace IMVCM
{
    partial class PreferenceUI
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Alririo.Empowering.Windows.Forms.TabControlEx tabControlEx1;
        private System.Windows.Forms.TabPage IMControl;
        private System.Windows.Forms.TabPage VideoQuality;
        private Alririo.Empowering.Windows.Forms.Button Apply;
        private Alririo.Empowering.Windows.Forms.Label AutoLinkLabel;
        private Alririo.Empowering.Windows.Forms.Label label4;
        private Alririo.Empowering.Windows.Forms.CheckBox MSNCheckBox;
        private Alririo.Empowering.Windows.Forms.CheckBox SkypeCheckBox;
        private Alririo.Empowering.Windows.Forms.ComboBox IMControlcomboBox;
        private Alririo.Empowering.Windows.Forms.ComboBox AudioSwitchComboBox;
        private Alririo.Empowering.Windows.Forms.Label label2;
        private Alririo.Empowering.Windows.Forms.Label label1;
        private Alririo.Empowering.Windows.Forms.Label HotKeySettingsLabel;
        private Alririo.Empowering.Windows.Forms.CheckBox VCEnableCheckBox;
        private Alririo.Empowering.Windows.Forms.CheckBox AutoStartVCCheckBox;
        private Alririo.Empowering.Windows.Forms.Label label5;
        private Alririo.Empowering.Windows.Forms.Label VideoQualitySettingsLabel;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferenceUI));
            this.tabControlEx1 = new Alririo.Empowering.Windows.Forms.TabControlEx();
            this.IMControl = new System.Windows.Forms.TabPage();
            this.IMControlcomboBox = new Alririo.Empowering.Windows.Forms.ComboBox();
            this.AudioSwitchComboBox = new Alririo.Empowering.Windows.Forms.ComboBox();
            this.label2 = new Alririo.Empowering.Windows.Forms.Label();
            this.label1 = new Alririo.Empowering.Windows.Forms.Label();
            this.HotKeySettingsLabel = new Alririo.Empowering.Windows.Forms.Label();
            this.label4 = new Alririo.Empowering.Windows.Forms.Label();
            this.MSNCheckBox = new Alririo.Empowering.Windows.Forms.CheckBox();
            this.SkypeCheckBox = new Alririo.Empowering.Windows.Forms.CheckBox();
            this.AutoLinkLabel = new Alririo.Empowering.Windows.Forms.Label();
            this.VideoQuality = new System.Windows.Forms.TabPage();
            this.VCEnableCheckBox = new Alririo.Empowering.Windows.Forms.CheckBox();
            this.AutoStartVCCheckBox = new Alririo.Empowering.Windows.Forms.CheckBox();
            this.label5 = new Alririo.Empowering.Windows.Forms.Label();
            this.VideoQualitySettingsLabel = new Alririo.Empowering.Windows.Forms.Label();
            this.Apply = new Alririo.Empowering.Windows.Forms.Button();
            this.tabControlEx1.SuspendLayout();
            this.IMControl.SuspendLayout();
            this.VideoQuality.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlEx1
            // 
            this.tabControlEx1.AccessibleDescription = null;
            this.tabControlEx1.AccessibleName = null;
            resources.ApplyResources(this.tabControlEx1, "tabControlEx1");
            this.tabControlEx1.BackgroundImage = null;
            this.tabControlEx1.Controls.Add(this.IMControl);
            this.tabControlEx1.Controls.Add(this.VideoQuality);
            this.tabControlEx1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControlEx1.HotTrack = true;
            this.tabControlEx1.Multiline = true;
            this.tabControlEx1.Name = "tabControlEx1";
            this.tabControlEx1.SelectedIndex = 0;
            this.tabControlEx1.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            // 
            // IMControl
            // 
            this.IMControl.AccessibleDescription = null;
            this.IMControl.AccessibleName = null;
            resources.ApplyResources(this.IMControl, "IMControl");
            this.IMControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.IMControl.BackgroundImage = null;
            this.IMControl.Controls.Add(this.IMControlcomboBox);
            this.IMControl.Controls.Add(this.AudioSwitchComboBox);
            this.IMControl.Controls.Add(this.label2);
            this.IMControl.Controls.Add(this.label1);
            this.IMControl.Controls.Add(this.HotKeySettingsLabel);
            this.IMControl.Controls.Add(this.label4);
            this.IMControl.Controls.Add(this.MSNCheckBox);
            this.IMControl.Controls.Add(this.SkypeCheckBox);
            this.IMControl.Controls.Add(this.AutoLinkLabel);
            this.IMControl.Font = null;
            this.IMControl.Name = "IMControl";
            // 
            // IMControlcomboBox
            // 
            this.IMControlcomboBox.AccessibleDescription = null;
            this.IMControlcomboBox.AccessibleName = null;
            resources.ApplyResources(this.IMControlcomboBox, "IMControlcomboBox");
            this.IMControlcomboBox.BackgroundImage = null;
            this.IMControlcomboBox.DroppedDown = false;
            this.IMControlcomboBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.IMControlcomboBox.ImageCount = 0;
            this.IMControlcomboBox.MaxDropDownItems = 10;
            this.IMControlcomboBox.MouseEntered = false;
            this.IMControlcomboBox.Name = "IMControlcomboBox";
            this.IMControlcomboBox.SelectedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(193)))), ((int)(((byte)(251)))));
            this.IMControlcomboBox.SelectedIndex = -1;
            // 
            // AudioSwitchComboBox
            // 
            this.AudioSwitchComboBox.AccessibleDescription = null;
            this.AudioSwitchComboBox.AccessibleName = null;
            resources.ApplyResources(this.AudioSwitchComboBox, "AudioSwitchComboBox");
            this.AudioSwitchComboBox.BackgroundImage = null;
            this.AudioSwitchComboBox.DroppedDown = false;
            this.AudioSwitchComboBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.AudioSwitchComboBox.ImageCount = 0;
            this.AudioSwitchComboBox.MaxDropDownItems = 10;
            this.AudioSwitchComboBox.MouseEntered = false;
            this.AudioSwitchComboBox.Name = "AudioSwitchComboBox";
            this.AudioSwitchComboBox.SelectedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(193)))), ((int)(((byte)(251)))));
            this.AudioSwitchComboBox.SelectedIndex = -1;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.label2.DrawLine = false;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.label2.Image = null;
            this.label2.Image2 = null;
            this.label2.ImageCount = 0;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.label1.DrawLine = false;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.label1.Image = null;
            this.label1.Image2 = null;
            this.label1.ImageCount = 0;
            this.label1.Name = "label1";
            // 
            // HotKeySettingsLabel
            // 
            this.HotKeySettingsLabel.AccessibleDescription = null;
            this.HotKeySettingsLabel.AccessibleName = null;
            resources.ApplyResources(this.HotKeySettingsLabel, "HotKeySettingsLabel");
            this.HotKeySettingsLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.HotKeySettingsLabel.DrawLine = true;
            this.HotKeySettingsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.HotKeySettingsLabel.Image = null;
            this.HotKeySettingsLabel.Image2 = null;
            this.HotKeySettingsLabel.ImageCount = 0;
            this.HotKeySettingsLabel.Name = "HotKeySettingsLabel";
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.label4.DrawLine = false;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.label4.Image = null;
            this.label4.Image2 = null;
            this.label4.ImageCount = 0;
            this.label4.Name = "label4";
            // 
            // MSNCheckBox
            // 
            this.MSNCheckBox.AccessibleDescription = null;
            this.MSNCheckBox.AccessibleName = null;
            resources.ApplyResources(this.MSNCheckBox, "MSNCheckBox");
            this.MSNCheckBox.AutoResize = false;
            this.MSNCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.MSNCheckBox.BackgroundImage = null;
            this.MSNCheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.MSNCheckBox.Name = "MSNCheckBox";
            this.MSNCheckBox.UseVisualStyleBackColor = true;
            this.MSNCheckBox.CheckStateChanged += new System.EventHandler(this.MSNCheckBox_CheckStateChanged);
            // 
            // SkypeCheckBox
            // 
            this.SkypeCheckBox.AccessibleDescription = null;
            this.SkypeCheckBox.AccessibleName = null;
            resources.ApplyResources(this.SkypeCheckBox, "SkypeCheckBox");
            this.SkypeCheckBox.AutoResize = false;
            this.SkypeCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.SkypeCheckBox.BackgroundImage = null;
            this.SkypeCheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.SkypeCheckBox.Name = "SkypeCheckBox";
            this.SkypeCheckBox.UseVisualStyleBackColor = true;
            // 
            // AutoLinkLabel
            // 
            this.AutoLinkLabel.AccessibleDescription = null;
            this.AutoLinkLabel.AccessibleName = null;
            resources.ApplyResources(this.AutoLinkLabel, "AutoLinkLabel");
            this.AutoLinkLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.AutoLinkLabel.DrawLine = true;
            this.AutoLinkLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.AutoLinkLabel.Image = null;
            this.AutoLinkLabel.Image2 = null;
            this.AutoLinkLabel.ImageCount = 0;
            this.AutoLinkLabel.Name = "AutoLinkLabel";
            // 
            // VideoQuality
            // 
            this.VideoQuality.AccessibleDescription = null;
            this.VideoQuality.AccessibleName = null;
            resources.ApplyResources(this.VideoQuality, "VideoQuality");
            this.VideoQuality.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.VideoQuality.BackgroundImage = null;
            this.VideoQuality.Controls.Add(this.VCEnableCheckBox);
            this.VideoQuality.Controls.Add(this.AutoStartVCCheckBox);
            this.VideoQuality.Controls.Add(this.label5);
            this.VideoQuality.Controls.Add(this.VideoQualitySettingsLabel);
            this.VideoQuality.Font = null;
            this.VideoQuality.Name = "VideoQuality";
            // 
            // VCEnableCheckBox
            // 
            this.VCEnableCheckBox.AccessibleDescription = null;
            this.VCEnableCheckBox.AccessibleName = null;
            resources.ApplyResources(this.VCEnableCheckBox, "VCEnableCheckBox");
            this.VCEnableCheckBox.AutoResize = false;
            this.VCEnableCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.VCEnableCheckBox.BackgroundImage = null;
            this.VCEnableCheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.VCEnableCheckBox.Name = "VCEnableCheckBox";
            this.VCEnableCheckBox.UseVisualStyleBackColor = true;
            this.VCEnableCheckBox.CheckedChanged += new System.EventHandler(this.VCEnableCheckBox_CheckedChanged);
            // 
            // AutoStartVCCheckBox
            // 
            this.AutoStartVCCheckBox.AccessibleDescription = null;
            this.AutoStartVCCheckBox.AccessibleName = null;
            resources.ApplyResources(this.AutoStartVCCheckBox, "AutoStartVCCheckBox");
            this.AutoStartVCCheckBox.AutoResize = false;
            this.AutoStartVCCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.AutoStartVCCheckBox.BackgroundImage = null;
            this.AutoStartVCCheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.AutoStartVCCheckBox.Name = "AutoStartVCCheckBox";
            this.AutoStartVCCheckBox.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AccessibleDescription = null;
            this.label5.AccessibleName = null;
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.label5.DrawLine = false;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.label5.Image = null;
            this.label5.Image2 = null;
            this.label5.ImageCount = 0;
            this.label5.Name = "label5";
            // 
            // VideoQualitySettingsLabel
            // 
            this.VideoQualitySettingsLabel.AccessibleDescription = null;
            this.VideoQualitySettingsLabel.AccessibleName = null;
            resources.ApplyResources(this.VideoQualitySettingsLabel, "VideoQualitySettingsLabel");
            this.VideoQualitySettingsLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(207)))), ((int)(((byte)(218)))));
            this.VideoQualitySettingsLabel.DrawLine = true;
            this.VideoQualitySettingsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(62)))), ((int)(((byte)(104)))));
            this.VideoQualitySettingsLabel.Image = null;
            this.VideoQualitySettingsLabel.Image2 = null;
            this.VideoQualitySettingsLabel.ImageCount = 0;
            this.VideoQualitySettingsLabel.Name = "VideoQualitySettingsLabel";
            // 
            // Apply
            // 
            this.Apply.AccessibleDescription = null;
            this.Apply.AccessibleName = null;
            resources.ApplyResources(this.Apply, "Apply");
            this.Apply.AutoResizeWithText = true;
            this.Apply.BackgroundImage = null;
            this.Apply.ButtonIcon = null;
            this.Apply.DisableTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.Apply.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.Apply.Name = "Apply";
            this.Apply.TextRendering = System.Drawing.Text.TextRenderingHint.SystemDefault;
            this.Apply.UseVisualStyleBackColor = true;
            this.Apply.Click += new System.EventHandler(this.Apply_Click);
            // 
            // PreferenceUI
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.Apply);
            this.Controls.Add(this.tabControlEx1);
            this.Name = "PreferenceUI";
            this.Deactivate += new System.EventHandler(this.PreferenceUI_Deactivate);
            this.Activated += new System.EventHandler(this.PreferenceUI_Activated);
            this.tabControlEx1.ResumeLayout(false);
            this.IMControl.ResumeLayout(false);
            this.IMControl.PerformLayout();
            this.VideoQuality.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
