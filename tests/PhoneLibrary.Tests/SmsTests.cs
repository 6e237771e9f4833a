using System.Linq;
using Xunit;

namespace PhoneLibrary.Tests
{
    public class SmsTests : Phone
    {
        const string Compose = "am start -n PhoneLibrary.ComposeSmsActivity -a android.intent.action.SENDTO --es sms_body Hi -d smsto:";

        [Fact]
        public void SendingAutomaticallyLogsTheSentResultAndStoresTheMessage()
        {
            string output = Run(Compose + "+4915100001 --ez android.intent.action.SENDTO true");
            Assert.Contains("SMS sent to +4915100001: Hi", output);
            Assert.Contains("activity finished: PhoneLibrary.ComposeSmsActivity", output);
            Assert.Matches(@"^\+4915100001:  at .* 17301584 17301620$", EventLog().Single());
            Assert.Contains("address=+4915100001", Run("content query content://sms"));
        }

        [Fact]
        public void TheSendDialogSendsAndAnEmptyNumberFails()
        {
            string screen = Run(Compose + "+4915100001", "screen");
            Assert.Contains("EditText (disabled) \"+4915100001\"", screen);
            Assert.Contains("buttons: CANCEL, SEND", screen);
            Assert.Contains("SMS sent to +4915100001: Hi", Run("click SEND"));

            string failed = Run(Compose, "screen", "click SEND");
            Assert.DoesNotContain("SMS sent", failed);
            Assert.Matches(@"^:  at .* 17301584 17301621$", EventLog().Last());
        }

        [Fact]
        public void ReceivedSmsIsStoredInTheInbox()
        {
            Run("sms +4915100002 hello");
            Assert.Contains("address=+4915100002, person=0, date=", Run("content query content://sms"));
            Assert.Matches("body=hello, read=1, type=1$", Run("content query content://sms \"address='+4915100002'\""));
        }

        [Fact]
        public void LoggingRowsShareTheAlarmLoggingThread()
        {
            Run("savesms +4915100003 first logging", "savesms +4915100004 second logging", "savesms +4915100005 plain");
            string rows = Run("content query content://sms");
            Assert.Contains("Row: 0 _id=1, thread_id=1, address=Alarm Logging", rows);
            Assert.Contains("body=Service Started", rows);
            Assert.Contains("Row: 1 _id=2, thread_id=1, address=+4915100003", rows);
            Assert.Contains("Row: 2 _id=3, thread_id=1, address=+4915100004", rows);
            Assert.Contains("Row: 3 _id=4, thread_id=2, address=+4915100005", rows);
            Assert.Contains("msg_count=3", Run("content query content://sms/conversations thread_id=1"));

            string listed = Run("listprovider content://sms thread_id 1");
            Assert.Contains("D/address: +4915100004", listed);
            Assert.Equal(3, listed.Split('\n').Count(l => l.StartsWith("D/One row finished")));
        }

        [Fact]
        public void SwappingTheDefaultSmsAppFollowsLevelRoleAndAttempt()
        {
            Assert.Contains("default sms: com.android.messaging", Run("default sms"));
            Assert.Contains("REQUEST_ROLE android.app.role.extra.ROLE_NAME=android.app.role.SMS (for result 5)", Run("swap sms phonelibrary.app"));
            Assert.Contains("app result (5): Ok", Run("result ok"));
            Assert.Contains("default sms: phonelibrary.app", Run("default sms"));

            // the next attempt asks through the panel, which answers Ok, Canceled or nothing
            string panel = Run("swap sms com.android.messaging", "screen", "back", "click btnDefaultApps");
            Assert.Contains("\"Click \"Change\" to Replace the Default  SMS App. When the app has been changed click \"Done\" button to continue\"", panel);
            Assert.Contains("system activity com.android.settings: android.settings.MANAGE_DEFAULT_APPS_SETTINGS", panel);
            Assert.Contains("app result (5): Ok", Run("click btnAccept"));
            Assert.Contains("swap: False", Run("swap sms phonelibrary.app"));

            // null restores the remembered original
            string restore = Run("swap sms null");
            Assert.Contains("activity started: PhoneLibrary.DerfaultAppPanel typeTitle=2 typeReplace=true", restore);
            Assert.Contains("app result (5): Canceled", Run("click btnDecline"));
        }
    }
}
