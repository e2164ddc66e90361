using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace IMVCM
{
    /// <summary>
    /// MSN Messenger's calls, reported by its agent (WM_COPYDATA with wParam 1111) and keyed by
    /// session ID. Commands go back to the agent's window, listed in CPAgentList as
    /// "MSN Messenger", with the codes of the agent's own reports: 0x05 / 0x06 accept a voice /
    /// video call, 0x07 / 0x08 hang it off.
    /// </summary>
    public class MSNController : CallController
    {
        private readonly List<string> VideoCalls = new List<string>();

        public MSNController(IMCallControl callControl) : base(callControl)
        {
        }

        /// <summary>
        /// Takes {action, contact, sessionID, dataGroup, CallModalityType, status}.
        /// </summary>
        public void HandleMSNCall(object session)
        {
            object[] call = (object[])session;
            string action = (string)call[0];
            string sessionID = (string)call[2];
            lock (VideoCalls)
            {
                if (action.StartsWith("Video"))
                {
                    VideoCalls.Add(sessionID);
                }
                else if ((string)call[5] == "RemoveCall")
                {
                    VideoCalls.Remove(sessionID);
                }
            }
            VoIPCallControl.alririoIMVCMUI.LogToFile(action + " " + call[1] + " " + sessionID + " " + call[5]);
            UpdateCall(sessionID, (string)call[5], "MSN");
        }

        public override void Answer(string call)
        {
            SendCommand(AgentWindow(), IsVideo(call) ? 0x06 : 0x05, call);
            UpdateCall(call, "Inprogress", "MSN");
        }

        public override void Hangup(string call)
        {
            SendCommand(AgentWindow(), IsVideo(call) ? 0x08 : 0x07, call);
            lock (VideoCalls)
            {
                VideoCalls.Remove(call);
            }
            UpdateCall(call, "RemoveCall", "MSN");
        }

        private bool IsVideo(string call)
        {
            lock (VideoCalls)
            {
                return VideoCalls.Contains(call);
            }
        }

        private static string AgentWindow()
        {
            RegistryKey agents = Registry.CurrentUser.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\CPAgentList") ?? Registry.LocalMachine.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\CPAgentList");
            return agents == null ? "" : (string)agents.GetValue("MSN Messenger", "");
        }
    }
}
