using System;
using Microsoft.Win32;
using AlririoBlueToothAPI;

namespace IMVCM
{
    /// <summary>
    /// The Bluetooth headset: watches the stack and the default headset's connection, routes call
    /// audio to the headset while it is connected and takes its buttons.
    /// </summary>
    public class Bluetooth : IDisposable
    {
        // 0: the stack is ready / the default headset is connected; 1: it is not
        public delegate void BTStackStatusChange(int status);
        public delegate void BTHeadsetConnectStatusChange(int status);

        public event BTStackStatusChange OnBTStackStatusChange;
        public event BTHeadsetConnectStatusChange OnBTHeadsetConnectStatusChange;

        public IMVCMUI alririoIMVCMUI;
        public IMCallControl VoIPCallControl;
        public string bluetoothAudioDeviceID = "";
        public string DefaultDeviceName = "";
        public bool bluetoothEnable = false;
        public bool ConnectFlag = false;
        public BTDeviceConf m_BTDeviceConf = new BTDeviceConf();

        // polls on the UI thread, where the handlers change the menu and the tray icon
        private System.Windows.Forms.Timer PollingTimer;
        private bool StackReady;

        public Bluetooth()
        {
            StackReady = m_BTDeviceConf.IsLocalDeviceReady();
        }

        public void StartPolling()
        {
            if (PollingTimer == null)
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM");
                if (key != null && key.GetValue("DefaultBTDeviceAddr") != null)
                {
                    alririoIMVCMUI.DefaultBTDeviceAddr = key.GetValue("DefaultBTDeviceAddr").ToString();
                    DefaultDeviceName = (string)key.GetValue("DefaultBTDeviceName", "");
                }
                PollingTimer = new System.Windows.Forms.Timer();
                PollingTimer.Interval = 1000;
                PollingTimer.Tick += new EventHandler(Poll);
                PollingTimer.Start();
            }
        }

        public void StopPolling()
        {
            if (PollingTimer != null)
            {
                PollingTimer.Dispose();
                PollingTimer = null;
            }
        }

        public void Dispose()
        {
            StopPolling();
        }

        public void LogToFile(string message)
        {
            alririoIMVCMUI.LogToFile(message);
        }

        /// <summary>
        /// Stores the headset as the default one and connects it.
        /// </summary>
        public void Connect(string address, string name)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM");
            key.SetValue("DefaultBTDeviceAddr", address);
            key.SetValue("DefaultBTDeviceName", name);
            alririoIMVCMUI.DefaultBTDeviceAddr = address;
            DefaultDeviceName = name;
            ConnectFlag = false;
            m_BTDeviceConf.Connect(address);
            Poll(null, EventArgs.Empty);
        }

        private void Poll(object sender, EventArgs e)
        {
            bool ready = m_BTDeviceConf.IsLocalDeviceReady();
            if (ready != StackReady)
            {
                StackReady = ready;
                if (OnBTStackStatusChange != null)
                {
                    OnBTStackStatusChange(ready ? 0 : 1);
                }
            }
            bool connected = ready && alririoIMVCMUI.DefaultBTDeviceAddr != "" && m_BTDeviceConf.IsConnected(alririoIMVCMUI.DefaultBTDeviceAddr);
            if (connected != ConnectFlag)
            {
                ConnectFlag = connected;
                LogToFile("Bluetooth headset " + (connected ? "connected" : "disconnected"));
                if (connected)
                {
                    VoIPCallControl.AudioSwitch(1, bluetoothAudioDeviceID, DefaultDeviceName);
                }
                else if (VoIPCallControl.IsAudioSwitch && alririoIMVCMUI.CurrentUsedAudioDeviceID == bluetoothAudioDeviceID)
                {
                    VoIPCallControl.AudioSwitch(2, bluetoothAudioDeviceID, DefaultDeviceName);
                }
                if (OnBTHeadsetConnectStatusChange != null)
                {
                    OnBTHeadsetConnectStatusChange(connected ? 0 : 1);
                }
            }
        }

        /// <summary>
        /// The headset's button, from ACP2HID: {"ok_button"} is the call-control action,
        /// {"cancel_button"} ends the current call.
        /// </summary>
        public void m_BTAudioService_AudioServiceDataReceived_cp2(object action)
        {
            string button = (string)((object[])action)[0];
            if (button == "ok_button")
            {
                VoIPCallControl.AutomaticCallControl();
            }
            else if (button == "cancel_button")
            {
                VoIPCallControl.HangupCall();
            }
        }
    }
}
