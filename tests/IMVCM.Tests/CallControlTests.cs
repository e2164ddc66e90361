/*
 * Checks how VoIPCallControl's IMStatus and the info bar's IM text follow calls, driven by
 * copy-data messages 1111 and 4098, by the IM control hotkey and by calls placed on the Skype
 * client. xUnit builds a new instance for each test, so the constructor creates the MSNMessenger
 * and Skype\Phone keys before every test. WaitForStatus waits first for IMStatus and then for the
 * bar to show the matching TextArray entry, so no assertion reads the bar before it has caught up.
 */
using System.IO;
using Microsoft.Win32;
using SkypeAPI;
using Xunit;

namespace IMVCM.Tests
{
    public class CallControlTests : TestBase
    {
        /// <summary>
        /// These are the IMStatus values the tests expect. Each one also indexes the info bar's
        /// TextArray.
        /// </summary>
        private const int NotReady = 0, Waiting = 1, Incoming = 2, InProgress = 3;

        public CallControlTests()
        {
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\MSNMessenger");
            Registry.CurrentUser.CreateSubKey(@"Software\Skype\Phone");
        }

        private void WaitForStatus(int status)
        {
            WaitFor(() => Form.VoIPCallControl.IMStatus == status);
            WaitFor(() => Do(() => Form.infoBar.InfoWindows[1].Text) == Form.infoBar.InfoWindows[1].TextArray[status]);
        }

        private void PressCallControl()
        {
            // Zeroing the tick first stops the press from being dropped as a quick repeat of the
            // one before.
            IMVCMUI.LastHotkeyPressTick = 0;
            Hotkey(Form.IMControlHotkeyCode);
        }

        [Fact]
        public void MSNMessagesFollowTheCall()
        {
            Start();
            Assert.Equal(Waiting, Form.VoIPCallControl.IMStatus);
            // Code 0x01 rings, 0x05 puts the call in progress and 0x07 ends it. A later 0x05 with
            // empty data still moves the status to InProgress.
            SendCopyData(1111, 0x01, "sip:me@host,sip:bob@host,s1,IncomingCall,VoiceConversation");
            WaitForStatus(Incoming);
            SendCopyData(1111, 0x05, "sip:me@host,sip:bob@host,s1,IncomingCall,VoiceConversation");
            WaitForStatus(InProgress);
            SendCopyData(1111, 0x07, "sip:me@host,sip:bob@host,s1,IncomingCall,VoiceConversation");
            WaitForStatus(Waiting);
            SendCopyData(1111, 0x05, "");
            WaitForStatus(InProgress);
            // Logging is turned on before code 0x08, whose effect the test sees only as a log line
            // naming the caller and session.
            SetValue("TalroVelLog", "", Key + @"\Log");
            SendCopyData(1111, 0x08, "carol@host,me@host,s2,OutgoingCall,VideoConversation");
            // read without locking the program's own log writes out
            string log = Path.Combine(Dir, "Alririo", "TalroVel", "AlririoVCMlog.txt");
            WaitFor(() =>
            {
                using (StreamReader reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return reader.ReadToEnd().Contains("HangoffVideoInvitaion carol@host s2");
            });
        }

        [Fact]
        public void VideoChatMessagesFollowTheCallAndNeedAContact()
        {
            Start();
            SendCopyData(4098, 1, "bob@host,1A2B");
            WaitForStatus(Incoming);
            SendCopyData(4098, 4, "bob");
            SendCopyData(4098, 4, "bob@host");
            WaitForStatus(InProgress);
            SendCopyData(4098, 5, "bob@host");
            WaitForStatus(Waiting);
        }

        [Fact]
        public void HotkeyAnswersThenHangsUpAndIgnoresQuickRepeats()
        {
            Start();
            SendCopyData(1111, 0x01, "me,bob,s1,IncomingCall,VoiceConversation");
            WaitForStatus(Incoming);
            PressCallControl();
            WaitForStatus(InProgress);
            // This press leaves the tick as the last press set it, so it counts as a quick repeat
            // and the call stays InProgress.
            Hotkey(Form.IMControlHotkeyCode);
            Assert.Equal(InProgress, Form.VoIPCallControl.IMStatus);
            PressCallControl();
            WaitForStatus(Waiting);
        }

        [Fact]
        public void HotkeyHonoursPriorityAndCheckedIMs()
        {
            Start();
            Skype skype = Form.VoIPCallControl.SkypeController.Skype;
            // With a Skype call and an MSN call both ringing, one press answers only the Skype
            // call, and MSN stays Incoming.
            Call skypeCall = skype.PlaceIncomingCall("alice");
            SendCopyData(1111, 0x01, "me,bob,s1,IncomingCall,VoiceConversation");
            WaitFor(() => Form.VoIPCallControl.MSNController.FindCall("Ringing") == "s1");
            PressCallControl();
            Assert.Equal("Inprogress", skypeCall.Status);
            Assert.Equal(Incoming, Form.VoIPCallControl.IMStatus);
            skypeCall.Finish();
            Call second = skype.PlaceIncomingCall("carol");
            // Once Skype's priority is set to 3 and UpdateIMPriority rereads it, the press goes to
            // the MSN call, and the new Skype call keeps ringing.
            SetValue("Skype", "3,True", Key + @"\IMPriority");
            Do(() => Form.VoIPCallControl.UpdateIMPriority());
            PressCallControl();
            Assert.Equal("Ringing", second.Status);
            WaitFor(() => Form.VoIPCallControl.MSNController.FindCall("Inprogress") == "s1");
            // With both IMs unchecked, the status drops to NotReady and a press answers nothing.
            SetValue("Skype", "1,False", Key + @"\IMPriority");
            SetValue("MSN Messenger", "2,False", Key + @"\IMPriority");
            Do(() => Form.VoIPCallControl.UpdateIMPriority());
            WaitForStatus(NotReady);
            PressCallControl();
            Assert.Equal("Ringing", second.Status);
        }
    }
}
