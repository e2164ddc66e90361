/*
 * Checks the Bluetooth menu item, the headset connection centre and headset messages, with the
 * adapter state changed through SetBluetooth. The constructor lists the built-in device and the
 * Bluetooth audio device before every test. ConnectFromCentre is the shared path to a connected
 * headset: it opens the centre, waits until the single found headset is listed and Connect is
 * enabled, then selects it and clicks Connect.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace IMVCM.Tests
{
    public class BluetoothTests : TestBase
    {
        private const string Headset = "00:1F:20:3A:4B:5C";
        /// <summary>
        /// The ID is the text before the first '|' in BtAudio, the ID field of a device line.
        /// </summary>
        private static readonly string BtID = BtAudio.Split('|')[0];

        public BluetoothTests()
        {
            SetDevices(Realtek, BtAudio);
        }

        private void ConnectFromCentre()
        {
            Click(Form.bluetoothDiscovery);
            ListView list = Form.BluetoothCenterUI.HeadsetListView;
            // Both conditions are polled together, so the headset is only selected once the list
            // holds exactly one entry and Connect can be pressed.
            WaitFor(() => Do(() => list.Items.Count == 1 && Form.BluetoothCenterUI.ConnectButton.Enabled));
            Assert.Equal("Test Headset", list.Items[0].Text);
            Do(() => list.Items[0].Selected = true);
            Do(() => Form.BluetoothCenterUI.ConnectButton.PerformClick());
        }

        [Fact]
        public void MenuItemFollowsTheAdapter()
        {
            Start();
            Assert.True(Form.bluetoothDiscovery.Enabled);
            Assert.Equal("Bluetooth Headset Connection Center ...", Form.bluetoothDiscovery.Text);
            Click(Form.bluetoothDiscovery);
            Assert.True(Form.BluetoothCenterUI.Visible);
            Assert.Equal("Bluetooth Headset Connection Center", Form.BluetoothCenterUI.Text);
            // The menu must follow the adapter without a click: the item is disabled and
            // relabelled, and alririoBTDevice drops to null.
            SetBluetooth("adapter=absent");
            WaitFor(() => Do(() => !Form.bluetoothDiscovery.Enabled));
            Assert.Equal("Bluetooth Headset Connection Center (no Bluetooth adapter)", Form.bluetoothDiscovery.Text);
            Assert.Null(Form.alririoBTDevice);
        }

        [Fact]
        public void ChoosingAHeadsetConnectsItAsTheDefault()
        {
            Start();
            // On the first start the balloon points to the centre. After a headset has been
            // connected, a later Start shows no balloon.
            Assert.Contains("Connection Center from the menu", Form.IMVCMUINotifyIcon.BalloonTipText);
            ConnectFromCentre();
            Assert.Equal(Headset, Value("DefaultBTDeviceAddr"));
            Assert.True(Form.alririoBTDevice.ConnectFlag);
            WaitFor(() => Form.BluetoothConnectionStatus);
            Assert.Equal(BtID, Form.CurrentUsedAudioDeviceID);
            // Putting the adapter back to plain ready must end the connection and undo the audio
            // switch made for the headset.
            SetBluetooth("adapter=ready");
            WaitFor(() => !Form.BluetoothConnectionStatus);
            Assert.False(Form.VoIPCallControl.IsAudioSwitch);
            Start();
            Assert.Empty(Form.IMVCMUINotifyIcon.BalloonTipText);
        }

        [Fact]
        public void HeadsetMessagesSetTheIconAndControlTheCall()
        {
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\MSNMessenger");
            Start();
            // While no headset is connected, the enabled message is ignored. After connecting and
            // clearing the flag by hand, the same message sets it again.
            SendCopyData(4097, 19, "enabled");
            Assert.False(Form.BluetoothConnectionStatus);
            ConnectFromCentre();
            Form.BluetoothConnectionStatus = false;
            SendCopyData(4097, 19, "enabled");
            Assert.True(Form.BluetoothConnectionStatus);
            // An incoming call reported by message 1111 gives status 2. The headset's ok button
            // then gives 3 and its cancel button 1.
            SendCopyData(1111, 0x01, "me,bob,s1,IncomingCall,VoiceConversation");
            WaitFor(() => Form.VoIPCallControl.IMStatus == 2);
            SendCopyData(4097, 21, "ok_button");
            WaitFor(() => Form.VoIPCallControl.IMStatus == 3);
            SendCopyData(4097, 21, "cancel_button");
            WaitFor(() => Form.VoIPCallControl.IMStatus == 1);
        }

        [Fact]
        public void ExitStopsThePolling()
        {
            Start();
            ConnectFromCentre();
            Click(Form.Exit);
            SetBluetooth("adapter=ready");
            // Two seconds pass after the adapter is reset, and ConnectFlag is still true, so no
            // poll ran after Exit to clear it.
            Thread.Sleep(2000);
            Assert.True(Form.alririoBTDevice.ConnectFlag);
        }
    }
}
