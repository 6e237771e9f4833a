using System.Linq;
using Xunit;

namespace PhoneLibrary.Tests
{
    public class EventLogTests : Phone
    {
        const string Producer = "am broadcast -a AlarmMessaging1.Notification.Message.Producer --es AlarmMessaging1.Notification.Message.Text ";

        [Fact]
        public void ProducerBroadcastIsLoggedAndListedWithLiveUpdate()
        {
            Run(Producer + "hello --ei AlarmMessaging1.Notification.Message.Icon 17301577 --ei AlarmMessaging1.Notification.Message.Error 17301620");
            Assert.Equal(new[] { "hello 17301577 " + Ok }, EventLog());

            string screen = Run("am start -n PhoneLibrary.EventLogMessage", "screen");
            Assert.Contains("Toolbar \"EventLogMessage\"", screen);
            Assert.Contains("menu_eventLogType \"Type\" [17301583], menu_eventLogResult \"Result\" [17301583], menu_eventDelete", screen);
            Assert.Contains("row 0: ImageView#imageViewEventType [17301577] TextView#textViewEventMessage \"hello\" ImageView#imageViewEventResult [17301620]", screen);

            // a row logged while the screen is open shows at once
            Run("log live 17301634 " + NotOk);
            Assert.Contains("row 1: ImageView#imageViewEventType [17301634] TextView#textViewEventMessage \"live\"", Run("screen"));
        }

        [Fact]
        public void CountingUpdatesTheLastRowInsteadOfAddingOne()
        {
            Run("log tick 17301577 " + Ok + " count", "log tick 17301577 " + Ok + " count", "log tick 17301577 " + Ok + " count", "log other 17301577 " + Ok);
            Assert.Equal(new[] { "tick1 17301577 " + Ok, "other 17301577 " + Ok }, EventLog());
        }

        [Fact]
        public void MenuFiltersCycleAndDeleteRemovesTheSelectedRows()
        {
            Run("log system 17301577 " + Ok, "log signal 17301634 " + NotOk, "log sms 17301584 " + Ok, "log received " + Android.Host.Device.ResourceId("drawable", "ic_menu_received") + " " + NotOk,
                "log call 17301648 " + NotOk, "log missed 17301649 " + Ok, "am start -n PhoneLibrary.EventLogMessage");
            Assert.Contains("(6 rows)", Run("screen"));

            Assert.Contains("menu_eventLogType \"Type\" [17301577]", Run("menu menu_eventLogType", "screen"));
            Assert.Contains("(1 rows)", Run("screen"));
            // the SMS group holds sent and received SMS, the call group the call icons
            Run("menu menu_eventLogType", "menu menu_eventLogType", "menu menu_eventLogType", "menu menu_eventLogType");
            string sms = Run("screen");
            Assert.Contains("[ic_menu_start_conversation]", sms);
            Assert.Contains("(2 rows)", sms);
            Run("menu menu_eventLogType");
            Assert.Contains("(2 rows)", Run("screen"));
            // with a result filter only the call group's not OK row stays
            string notOk = Run("menu menu_eventLogResult", "menu menu_eventLogResult", "screen");
            Assert.Contains("menu_eventLogResult \"Result\" [17301621]", notOk);
            Assert.Contains("(1 rows)", notOk);
            Assert.Contains("\"call\"", notOk);

            string deleted = Run("menu menu_eventDelete", "screen");
            Assert.Contains("menu_eventLogType \"Type\" [17301583], menu_eventLogResult \"Result\" [17301583]", deleted);
            Assert.Contains("(5 rows)", deleted);
            Assert.DoesNotContain(EventLog(), r => r.StartsWith("call "));

            Run("menu menu_eventLogType", "menu menu_eventLogType", "menu menu_eventLogType", "menu menu_eventLogType",
                "menu menu_eventLogType", "menu menu_eventLogType", "menu menu_eventLogType", "menu menu_eventLogType");
            Assert.Contains("menu_eventLogType \"Type\" [17301583]", Run("menu menu_eventRefresh", "screen"));
        }

        [Fact]
        public void ReassociateNeedsTheWifiPermission()
        {
            Run("am start -n PhoneLibrary.EventLogMessage", "menu menu_eventReassociate");
            Assert.Equal("Media need permission CONTACT 17301577 " + NotOk, EventLog().Last());
            Assert.Contains("wifi: reassociate", Run("perm grant CHANGE_WIFI_STATE", "menu menu_eventReassociate"));
            Assert.Equal("wifi Reassociate  17301577 " + Ok, EventLog().Last());
        }
    }
}
