using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using AlririoControl;

namespace IMVCM
{
    /// <summary>
    /// Call control over the IM programs (Skype, MSN Messenger and the video chat program that
    /// works with MSN) and the routing of call audio to a headset.
    /// </summary>
    public class IMCallControl
    {
        public IMVCMUI alririoIMVCMUI;
        public int SkypePriority = 1;
        public int MSNPriority = 2;
        public bool SkypeChecked = true;
        public bool MSNChecked = true;
        public MSNController MSNController;
        public SkypeController SkypeController;
        public EVCController EVCController;
        public bool IsAudioSwitch = false;
        // the info bar's IM status: 0 not ready, 1 waiting, 2 incoming call, 3 call in progress
        public int IMStatus;

        public IMCallControl(int initialIMStatus, IMVCMUI mainForm)
        {
            IMStatus = initialIMStatus;
            alririoIMVCMUI = mainForm;
            // Each IM program is controlled only when it records its installation.
            if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\MSNMessenger") != null)
            {
                MSNController = new MSNController(this);
            }
            if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\Skype\\Phone") != null || Registry.CurrentUser.OpenSubKey("Software\\Skype\\Phone") != null)
            {
                SkypeController = new SkypeController(this);
            }
            EVCController = new EVCController(this);
        }

        /// <summary>
        /// The checked IM programs that are present, in priority order; the video chat program
        /// goes with MSN.
        /// </summary>
        private List<CallController> CheckedControllers()
        {
            List<CallController> controllers = new List<CallController>();
            if (MSNChecked && MSNController != null)
            {
                controllers.Add(MSNController);
                controllers.Add(EVCController);
            }
            if (SkypeChecked && SkypeController != null)
            {
                controllers.Insert(SkypePriority <= MSNPriority ? 0 : controllers.Count, SkypeController);
            }
            return controllers;
        }

        /// <summary>
        /// The first call with the given status among the checked IMs, in priority order.
        /// </summary>
        private CallController FindCall(string status, out string call)
        {
            foreach (CallController controller in CheckedControllers())
            {
                call = controller.FindCall(status);
                if (call != null)
                {
                    return controller;
                }
            }
            call = null;
            return null;
        }

        // Calls change on the IM programs' threads; the lock keeps a late report from showing an
        // older status.
        public void OnCallStatusChange(string source)
        {
            lock (this)
            {
                string call;
                int status = CheckedControllers().Count == 0 ? 0 : 1;
                if (FindCall("Ringing", out call) != null)
                {
                    status = 2;
                }
                else if (FindCall("Inprogress", out call) != null)
                {
                    status = 3;
                }
                IMStatus = status;
                alririoIMVCMUI.LogToFile(source + ": IM status " + status);
                alririoIMVCMUI.infoBar.InfoWindows[1].Index = status;
            }
        }

        /// <summary>
        /// Answers the first ringing call of the checked IMs in priority order, else ends the call
        /// in progress.
        /// </summary>
        public void AutomaticCallControl()
        {
            string call;
            CallController controller = FindCall("Ringing", out call);
            if (controller != null)
            {
                controller.Answer(call);
            }
            else
            {
                HangupCall();
            }
        }

        /// <summary>
        /// Ends the call in progress, or else turns down the ringing call.
        /// </summary>
        public void HangupCall()
        {
            string call;
            CallController controller = FindCall("Inprogress", out call) ?? FindCall("Ringing", out call);
            if (controller != null)
            {
                controller.Hangup(call);
            }
        }

        public void UpdateIMPriority()
        {
            PreferenceSettingAPI.ReadIMPriority("Skype", 1, out SkypePriority, out SkypeChecked);
            PreferenceSettingAPI.ReadIMPriority("MSN Messenger", 2, out MSNPriority, out MSNChecked);
            OnCallStatusChange("UpdateIMPriority");
        }

        /// <summary>
        /// mode 1 routes call audio to the given device, 2 routes it back to the built-in device,
        /// 3 follows a newly chosen default device while switched.
        /// </summary>
        public void AudioSwitch(int mode, string deviceID, string deviceName)
        {
            IMVCMUI ui = alririoIMVCMUI;
            if (mode == 3)
            {
                if (!IsAudioSwitch)
                {
                    return;
                }
                mode = 2;
                foreach (Audio device in ui.AudioDeviceArray)
                {
                    if (device.ID == ui.DefaultAudioDeviceID && device.Status == "Enable")
                    {
                        mode = 1;
                        deviceID = device.ID;
                        deviceName = device.Name;
                    }
                }
            }
            if (mode == 1)
            {
                IsAudioSwitch = true;
                ui.CurrentUsedAudioDeviceID = deviceID;
                ui.CurrentUsedAudioDeviceName = deviceName;
            }
            else
            {
                IsAudioSwitch = false;
                ui.CurrentUsedAudioDeviceID = ui.SystemAudioDeviceID;
                ui.CurrentUsedAudioDeviceName = ui.SystemAudioDeviceName;
            }
            RegistryKey soundMapper = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Multimedia\\Sound Mapper");
            soundMapper.SetValue("Playback", ui.CurrentUsedAudioDeviceName);
            soundMapper.SetValue("Record", ui.CurrentUsedAudioDeviceName);
            ui.LogToFile("AudioSwitch " + mode + " to " + ui.CurrentUsedAudioDeviceName);
            ui.infoBar.InfoWindows[0].Index = ui.GetDeviceType(ui.CurrentUsedAudioDeviceID, ui.CurrentUsedAudioDeviceName);
        }
    }

    /// <summary>
    /// The calls of one IM program by call key, each "Ringing" or "Inprogress".
    /// </summary>
    public abstract class CallController
    {
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(IntPtr sClassName, string sWindowTitle);

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, ref CopyDataStruct lParam);

        protected IMCallControl VoIPCallControl;
        private readonly Dictionary<string, string> Calls = new Dictionary<string, string>();

        protected CallController(IMCallControl callControl)
        {
            VoIPCallControl = callControl;
        }

        protected void UpdateCall(string call, string status, string source)
        {
            lock (Calls)
            {
                if (status == "Ringing" || status == "Inprogress")
                {
                    Calls[call] = status;
                }
                else
                {
                    Calls.Remove(call);
                }
            }
            VoIPCallControl.OnCallStatusChange(source);
        }

        public string FindCall(string status)
        {
            lock (Calls)
            {
                foreach (KeyValuePair<string, string> call in Calls)
                {
                    if (call.Value == status)
                    {
                        return call.Key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tells an IM program's window what to do: WM_COPYDATA with the command code and its data.
        /// </summary>
        protected void SendCommand(string windowTitle, int code, string data)
        {
            CopyDataStruct command;
            command.dwData = (IntPtr)code;
            command.lpData = data;
            command.cbData = System.Text.Encoding.Default.GetBytes(data).Length + 1;
            SendMessage(FindWindow(IntPtr.Zero, windowTitle), IMVCMUI.WM_COPYDATA, VoIPCallControl.alririoIMVCMUI.Handle, ref command);
        }

        public abstract void Answer(string call);

        public abstract void Hangup(string call);
    }
}
