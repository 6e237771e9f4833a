using System.Linq;
using Xunit;

namespace PhoneLibrary.Tests
{
    public class ScreeningTests : Phone
    {
        const string CallBack = "app got: PhoneLibrary.action.ADMIN_CALL";

        [Fact]
        public void AdminSmsCallsBackAndUnknownSenderIsLogged()
        {
            AddAdmin();
            string first = Run("sms +4915100010 hi");
            Assert.Contains(CallBack + "1 PhoneLibraryExample.AppActivity PhoneLibrary.Admin.Call=+4915100010 PhoneLibrary.Admin.Call.Type=true", first);
            Assert.Contains(CallBack + "2", Run("phone idle"));
            Assert.Contains("app got: PhoneLibrary.Admin.Call.State PhoneLibraryExample.AppActivity PhoneLibrary.Admin.Call.State=IDLE", Run("phone idle"));

            Run("sms +4915100077 hi");
            var log = EventLog();
            Assert.Equal("Admin Request " + Android.Host.Device.ResourceId("drawable", "ic_menu_received") + " " + Ok, log[0]);
            Assert.StartsWith("Unknown +4915100077 ", log[1]);
            Assert.EndsWith(NotOk, log[1]);

            // a home number of the admin calls back as not mobile
            Run("content insert content://com.android.contacts/data/phones contact_id=1 data1=+4915100011 data2=1");
            Assert.Contains("PhoneLibrary.Admin.Call=+4915100011 PhoneLibrary.Admin.Call.Type=false", Run("sms +4915100011 hi"));
        }

        [Fact]
        public void RingingAdminIsRejectedThenCalledBack()
        {
            AddAdmin();
            string ringing = Run("phone ringing +4915100010");
            Assert.Equal("+4915100010 17301648 " + Ok, EventLog().Single());
            Assert.Contains("service started: PhoneLibrary.DefaultInCallService actionKillRinging", ringing);
            Assert.Contains(CallBack + "1", Run("phone idle"));
            Assert.Contains("PhoneLibrary.Admin.Call.State=OFFHOOK", Run("phone offhook"));
            Assert.Contains(CallBack + "2", Run("phone idle"));
        }

        [Fact]
        public void BeforeLevel23TheCallIsAnsweredOrEndedThroughTelecom()
        {
            AddAdmin();
            Run("sdk 22", "set bAnswerPhone true");
            Assert.Contains("call answered: +4915100010", Run("phone ringing +4915100010"));
            Run("phone idle", "set bAnswerPhone false", "set bBlockincoming true");
            Assert.Contains("call ended: +4915100098", Run("phone ringing +4915100098"));
            Assert.Equal("+4915100098 17301648 " + NotOk, EventLog().Last());
        }

        [Fact]
        public void AnsweringAtLevel29GoesToTheInCallService()
        {
            AddAdmin();
            Run("set bAnswerPhone true");
            Assert.Contains("service started: PhoneLibrary.DefaultInCallService actionAnswerPhone", Run("phone ringing +4915100010"));
        }

        [Fact]
        public void UnknownRingingNumberIsWatchedUnlessBlocked()
        {
            string watched = Run("phone ringing +4915100099", "content insert content://call_log/calls number=+4915100099 duration=0 type=1");
            Assert.DoesNotContain("actionKillRinging", watched);
            Assert.Equal("+4915100099: missed 17301649 " + NotOk, EventLog().Last());
        }

        [Fact]
        public void BlockedOutgoingCallIsCancelledUnlessAdmin()
        {
            AddAdmin();
            Run("set bBlockoutgoing true");
            Assert.Contains("call cancelled: +4915100099", Run("phone outgoing +4915100099"));
            var log = EventLog();
            Assert.Matches(@"^\+4915100099 at .* 17301631 17301621$", log[0]);
            Assert.Equal("Reject +4915100099  17301649 " + Ok, log[1]);

            Assert.Contains("call placed: +4915100010", Run("phone outgoing +4915100010"));
            // as the default phone app the in-call service blocks it instead
            string asDefault = Run("role add DIALER", "phone outgoing +4915100099");
            Assert.Contains("service started: PhoneLibrary.DefaultInCallService actionBlockOut", asDefault);
            Assert.Contains("call cancelled: +4915100099", asDefault);
            Assert.DoesNotContain(EventLog().Skip(2), r => r.StartsWith("Reject"));
        }

        [Fact]
        public void OutgoingCallEndReportsDurationAndPickups()
        {
            Run("phone outgoing +4915100030");
            string ended = Run("content insert content://call_log/calls number=+4915100030 duration=42 type=2");
            Assert.Contains("app got: android.intent.action.NEW_OUTGOING_CALL PhoneLibraryExample.AppActivity android.intent.action.NEW_OUTGOING_CALL=42 velvivan.phonelibray.voicecallpickup=-1", ended);
            Assert.Equal("+4915100030: 42 seconds 17301645 " + Ok, EventLog().Last());
            // the observer is gone after the call
            Run("content insert content://call_log/calls number=+4915100030 duration=0 type=2");
            Assert.Single(EventLog(), r => r.StartsWith("+4915100030: "));
        }

        [Fact]
        public void SettingsAreSavedLoadedAndTrackChanges()
        {
            string set = Run("set bCallBack false");
            Assert.Contains("hasChanged: True", set);
            Assert.Contains("saved, hasChanged: False", set);
            Assert.Contains("bCallBack=False", Run("settings"));

            AddAdmin();
            Assert.Contains("GPhoneAdmin=Admin, GPhoneAdminUri=content://com.android.contacts/contacts/1", Run("settings"));
            Assert.Contains("admin \"Admin\" content://com.android.contacts/contacts/1 changed: False", Run("admin content://com.android.contacts/contacts/1"));
            Assert.Contains("admin \"\"  changed: True", Run("admin none"));
            // with call-back off the admin's SMS is not called back
            AddAdmin();
            Assert.DoesNotContain("ADMIN_CALL", Run("sms +4915100010 hi"));
        }
    }
}
