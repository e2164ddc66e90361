// Stand-in for the Skype client and its API: a client whose calls exist only when a caller places
// one with PlaceIncomingCall (no call rings here otherwise). Answer and Finish change a call's
// status and every change is reported through CallStatus.
using System.Collections.Generic;

namespace SkypeAPI
{
    public class Call
    {
        public readonly int Id;
        public readonly string PartnerHandle;
        public string Status;
        private readonly Skype client;

        internal Call(Skype client, int id, string partnerHandle)
        {
            this.client = client;
            Id = id;
            PartnerHandle = partnerHandle;
        }

        public void Answer()
        {
            client.SetStatus(this, "Inprogress");
        }

        public void Finish()
        {
            client.SetStatus(this, "Finished");
        }
    }

    public class Skype
    {
        public delegate void CallStatusHandler(Call call, string status);

        public event CallStatusHandler CallStatus;
        private readonly Dictionary<int, Call> calls = new Dictionary<int, Call>();

        public Call PlaceIncomingCall(string partnerHandle)
        {
            Call call = new Call(this, calls.Count + 1, partnerHandle);
            calls[call.Id] = call;
            SetStatus(call, "Ringing");
            return call;
        }

        public Call GetCall(int id)
        {
            return calls[id];
        }

        internal void SetStatus(Call call, string status)
        {
            call.Status = status;
            if (CallStatus != null)
                CallStatus(call, status);
        }
    }
}
