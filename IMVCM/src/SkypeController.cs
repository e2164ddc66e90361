using SkypeAPI;

namespace IMVCM
{
    /// <summary>
    /// Skype's calls, followed and controlled through the Skype API and keyed by call ID.
    /// </summary>
    public class SkypeController : CallController
    {
        public Skype Skype = new Skype();

        public SkypeController(IMCallControl callControl) : base(callControl)
        {
            Skype.CallStatus += new Skype.CallStatusHandler(Skype_CallStatus);
        }

        private void Skype_CallStatus(Call call, string status)
        {
            VoIPCallControl.alririoIMVCMUI.LogToFile("Skype " + call.PartnerHandle + " " + status);
            UpdateCall(call.Id.ToString(), status, "Skype");
        }

        public override void Answer(string call)
        {
            Skype.GetCall(int.Parse(call)).Answer();
        }

        public override void Hangup(string call)
        {
            Skype.GetCall(int.Parse(call)).Finish();
        }
    }
}
