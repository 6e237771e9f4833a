using System.Linq;
using Xunit;

namespace PhoneLibrary.Tests
{
    public class InCallTests : Phone
    {
        const string Listener = "settings put secure enabled_notification_listeners phonelibrary.app/phonelibrary.NotificationCallService";

        [Fact]
        public void InCallServiceNotifiesAndActsOnTheCall()
        {
            Run("role add DIALER");
            Assert.Contains("notification 1 posted by phonelibrary.app: Phone Call / +4915100020 [Dismiss, Accept]", Run("call add +4915100020 ringing"));
            string accepted = Run("tap 1 Accept");
            Assert.Contains("call 1 answered", accepted);
            Assert.Contains("==> No message PhoneLibrary.DefaultInCallService", accepted);
            Assert.Contains("notification 1 cancelled", Run("call state 1 disconnected", "call remove 1"));
            Assert.Equal("PlaceCall:+4915100020 17301650 " + Ok, EventLog().Last());

            Run("call add +4915100021 ringing");
            string dismissed = Run("tap 1 Dismiss");
            Assert.Contains("call 2 rejected", dismissed);
            Assert.Contains("notification 1 cancelled", dismissed);
            Assert.Contains("Reject +4915100021 Ringing 17301649 " + Ok, EventLog());

            Assert.Contains("Calling / +4915100022 [Hang Up]", Run("call add +4915100022 dialing"));
            Run("call remove 3");
        }

        [Fact]
        public void AcceptActsOnTheCallOfTheLatestNotification()
        {
            // the action's pending intent is updated with the newest call's id
            Run("role add DIALER", "call add +4915100026 ringing", "call add +4915100027 ringing");
            Assert.Contains("call 2 answered", Run("tap 1 Accept"));
        }

        [Fact]
        public void InCallServiceActsOnTheNextCallAndStops()
        {
            Run("role add DIALER", "am startservice -n PhoneLibrary.DefaultInCallService -a actionKillRinging");
            Assert.Contains("call 1 rejected", Run("call add +4915100023 ringing"));
            Run("call remove 1", "am startservice -n PhoneLibrary.DefaultInCallService -a actionAnswerPhone");
            Assert.Contains("call 2 answered", Run("call add +4915100024 ringing"));
            Assert.Contains("Answer +4915100024 Ringing 17301645 " + Ok, EventLog());
            Run("call remove 2", "am startservice -n PhoneLibrary.DefaultInCallService -a actionBlockOut");
            Assert.Contains("call 3 disconnected", Run("call add +4915100025 dialing"));
            Assert.Contains("service stopped: PhoneLibrary.DefaultInCallService", Run("am startservice -n PhoneLibrary.DefaultInCallService -a InCallService.action.STOP_SERVICE"));
        }

        [Fact]
        public void ListenerTapsTheDialersDeclineOrAnswer()
        {
            Run(Listener, "am startservice -n PhoneLibrary.NotificationCallService -a actionKillRinging --es number +4915100021");
            Assert.Contains("com.android.dialer: Decline", Run("notify com.android.dialer \"Incoming call\" Decline Answer"));
            Assert.Equal("+4915100021 Decline 17301649 " + Ok, EventLog().Last());

            Run("am startservice -n PhoneLibrary.NotificationCallService -a actionAnswerPhone --es number +4915100021");
            Assert.Contains("com.android.dialer: Answer", Run("notify com.android.dialer \"Incoming call\" Decline Answer"));
            // acted once: a later notification taps nothing
            Assert.DoesNotContain("com.android.dialer: Answer", Run("notify com.android.dialer \"Incoming call\" Decline Answer"));
        }

        [Fact]
        public void ListenerUsesTelecomWithoutTwoActions()
        {
            Run(Listener, "phone ringing +4915100021", "am startservice -n PhoneLibrary.NotificationCallService -a actionKillRinging --es number +4915100021");
            Assert.Contains("call ended: +4915100021", Run("notify com.android.dialer \"Incoming call\""));
            Assert.DoesNotContain("call answered", Run("notify com.android.messaging \"Message\" Reply Read"));
        }

        [Fact]
        public void AccessibilitySettingIsReadFromSecureSettings()
        {
            string missing = Run("accessibility");
            Assert.Contains("D/Accessibility: Error finding setting, default accessibility to not found: accessibility_enabled", missing);
            Assert.Contains("isAccessibilitySettingsOn: False", missing);
            Assert.Contains("isAccessibilitySettingsOn: False", Run("settings put secure accessibility_enabled 1", "accessibility"));
            Assert.Contains("isAccessibilitySettingsOn: True", Run("settings put secure enabled_accessibility_services other/x:phonelibrary.app/phonelibrary.Calldetection", "accessibility"));
            Assert.Contains("isAccessibilitySettingsOn: False", Run("settings put secure accessibility_enabled 0", "accessibility"));
        }

        [Fact]
        public void AccessibilityCountsPickupsUpToTheLimit()
        {
            Run("settings put secure accessibility_enabled 1", "settings put secure enabled_accessibility_services phonelibrary.app/phonelibrary.Calldetection",
                "set bPreferAccessibiltyPickup true", "set notificationPickUp 2", "phone outgoing +4915100030");
            Assert.Contains("==> Message from PhoneLibrary.Calldetection: 0", Run("notify com.android.dialer Dialing"));
            Assert.DoesNotContain("voicecallstart", Run("notify com.android.dialer Dialing"));
            Assert.Contains("broadcast sent: velvivan.phonelibray.voicecallstart velvivan.phonelibray.voicecallstart=true", Run("notify com.android.dialer Dialing"));
            string ended = Run("content insert content://call_log/calls number=+4915100030 duration=12 type=2");
            Assert.Contains("android.intent.action.NEW_OUTGOING_CALL=12 velvivan.phonelibray.voicecallpickup=2", ended);
        }
    }
}
