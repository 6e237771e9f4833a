using System.Linq;
using Xunit;

namespace PhoneLibrary.Tests
{
    public class CallTests : Phone
    {
        const string Dial = "am start -n PhoneLibrary.dial -a android.intent.action.CALL";

        [Fact]
        public void DialPlacesTheCallThroughTheSystemDialerAndWatchesTheCallLog()
        {
            string output = Run(Dial + " -d tel:+4915100003 --ez android.intent.action.CALL true");
            Assert.Contains("D/MakePhoneCall: com.android.dialer Default:True", output);
            Assert.Contains("system activity com.android.dialer: android.intent.action.CALL tel:+4915100003 com.android.dialer.DialtactsActivity", output);
            Assert.Contains("activity finished: PhoneLibrary.dial", output);
            // the call-log observer it registered reports the call
            Run("content insert content://call_log/calls number=+4915100003 duration=42 type=2");
            Assert.Equal("+4915100003: 42 seconds 17301645 " + Ok, EventLog().Last());
        }

        [Fact]
        public void DialDialogTakesAGivenOrTypedNumber()
        {
            string given = Run(Dial + " -d tel:+4915100003", "screen");
            Assert.Contains("EditText (disabled) \"+4915100003\"", given);
            Assert.Contains("buttons: CANCEL, CALL", given);
            Assert.Contains("activity finished: PhoneLibrary.dial", Run("click CANCEL"));

            string typed = Run("am start -n PhoneLibrary.dial -a android.intent.action.DIAL", "screen");
            Assert.Contains("EditText \"\"", typed);
            Assert.Contains("android.intent.action.CALL tel:+4915100005", Run("type 1 +4915100005", "click CALL"));
        }

        [Fact]
        public void SwappingTheDefaultPhoneAppFollowsLevelRoleAndAttempt()
        {
            Assert.Contains("default phone: com.android.dialer", Run("default phone"));
            Assert.Contains("REQUEST_ROLE android.app.role.extra.ROLE_NAME=android.app.role.DIALER (for result 5)", Run("swap phone phonelibrary.app"));
            Assert.Contains("default phone: phonelibrary.app", Run("result ok", "default phone"));

            // a repeat attempt shows the panel with Replace, and with the role held the panel again
            string repeat = Run("swap phone com.android.dialer", "screen");
            Assert.Contains("activity started: PhoneLibrary.DerfaultAppPanel typeTitle=1 typeReplace=true", repeat);
            Assert.Contains("\"Click \"Change\" to Restore the Default  Phone App. When", repeat);
            Assert.Contains("app result (5): Ok", Run("click btnAccept"));
            Assert.Contains("app result (5): Canceled", Run("back", "click btnDecline"));

            // at level 28 through CHANGE_DEFAULT_DIALER
            string old = Run("role remove DIALER", "sdk 28", "swap phone phonelibrary.app");
            Assert.Contains("android.telecom.action.CHANGE_DEFAULT_DIALER android.telecom.extra.CHANGE_DEFAULT_DIALER_PACKAGE_NAME=phonelibrary.app (for result 5)", old);
            Assert.Contains("default phone: phonelibrary.app", Run("result ok", "default phone"));
        }

        [Fact]
        public void RedirectionLetsTheOutgoingCallGoOn()
        {
            Assert.DoesNotContain("call placed unmodified", Run("phone outgoing +4915100004"));
            string output = Run("role add CALL_REDIRECTION", "phone outgoing +4915100004");
            Assert.Contains("call placed unmodified", output);
            Assert.Equal("Service: tel:+4915100004 17301650 " + Ok, EventLog().Last());
        }

        [Fact]
        public void DummyWakesTheLockScreenAndFinishes()
        {
            string output = Run("am start -n PhoneLibrary.dummy");
            Assert.Contains("window flags: Fullscreen, ShowWhenLocked, TurnScreenOn", output);
            Assert.Contains("activity finished: PhoneLibrary.dummy", output);
        }
    }
}
