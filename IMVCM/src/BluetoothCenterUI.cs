using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using AlririoBlueToothAPI;

namespace IMVCM
{
    /// <summary>
    /// The Bluetooth Headset Connection Center: lists the headsets in range; the one chosen
    /// becomes the default headset and is connected.
    /// </summary>
    public class BluetoothCenterUI : Alririo.Empowering.Windows.Forms.Dialog
    {
        private IMVCMUI alririoIMVCMUI;
        private Bluetooth alririoBTDevice;
        public Alririo.Empowering.Windows.Forms.ListView HeadsetListView = new Alririo.Empowering.Windows.Forms.ListView();
        public Alririo.Empowering.Windows.Forms.Button ConnectButton = new Alririo.Empowering.Windows.Forms.Button();

        public BluetoothCenterUI(IMVCMUI mainForm)
        {
            alririoIMVCMUI = mainForm;
            alririoBTDevice = mainForm.alririoBTDevice;
            InitializeComponent();
            new Thread(new ThreadStart(DiscoverHeadsets)).Start();
        }

        private void InitializeComponent()
        {
            this.HeadsetListView.View = View.Details;
            this.HeadsetListView.FullRowSelect = true;
            this.HeadsetListView.MultiSelect = false;
            this.HeadsetListView.Columns.Add("Headset", 200);
            this.HeadsetListView.Columns.Add("Address", 140);
            this.HeadsetListView.Location = new Point(10, 10);
            this.HeadsetListView.Size = new Size(360, 180);
            this.HeadsetListView.DoubleClick += new EventHandler(ConnectButton_Click);
            this.ConnectButton.Text = "Connect";
            this.ConnectButton.ForeColor = Color.White;
            this.ConnectButton.Enabled = false;
            this.ConnectButton.Location = new Point(290, 200);
            this.ConnectButton.Size = new Size(80, 26);
            this.ConnectButton.Click += new EventHandler(ConnectButton_Click);
            this.Controls.Add(this.HeadsetListView);
            this.Controls.Add(this.ConnectButton);
            this.ClientSize = new Size(380, 236);
            this.Text = "Bluetooth Headset Connection Center";
            this.ShowInTaskbar = false;
        }

        private void DiscoverHeadsets()
        {
            IMVCMUI.UIStatusUpdateWithParamsCallback update = new IMVCMUI.UIStatusUpdateWithParamsCallback(alririoIMVCMUI.updateBluetoothCenterUIControl);
            foreach (BTDevice headset in alririoBTDevice.m_BTDeviceConf.DiscoverHeadsets())
            {
                ListViewItem item = new ListViewItem(new string[] { headset.Name, headset.Address });
                alririoIMVCMUI.Invoke(update, new object[] { HeadsetListView, "ListViewItemAdd", item });
            }
            alririoIMVCMUI.Invoke(update, new object[] { ConnectButton, "ContextMenuBluetoothEnable", true });
        }

        private void ConnectButton_Click(object sender, EventArgs e)
        {
            if (HeadsetListView.SelectedItems.Count > 0)
            {
                ListViewItem headset = HeadsetListView.SelectedItems[0];
                alririoBTDevice.Connect(headset.SubItems[1].Text, headset.Text);
            }
        }
    }
}
