namespace IMVCM
{
    /// <summary>
    /// The video chat program's calls, keyed by contact. Commands go to its window, titled
    /// "Alririo Video Chat", with the codes of its own reports: 4 accepts a call, 5 finishes it.
    /// </summary>
    public class EVCController : CallController
    {
        public EVCController(IMCallControl callControl) : base(callControl)
        {
        }

        /// <summary>
        /// Takes {contact, status, window, handle}; status is Ringing, Cancel, Inprogress, Finish
        /// or StartVoiceConversation.
        /// </summary>
        public void updateCallStatus(object callStatus)
        {
            object[] call = (object[])callStatus;
            string status = (string)call[1];
            if (status == "StartVoiceConversation")
            {
                status = "Inprogress";
            }
            VoIPCallControl.alririoIMVCMUI.LogToFile("Video chat " + call[0] + " " + call[1]);
            UpdateCall((string)call[0], status, "EVC");
        }

        public override void Answer(string call)
        {
            SendCommand("Alririo Video Chat", 4, call);
            UpdateCall(call, "Inprogress", "EVC");
        }

        public override void Hangup(string call)
        {
            SendCommand("Alririo Video Chat", 5, call);
            UpdateCall(call, "Finish", "EVC");
        }
    }
}
