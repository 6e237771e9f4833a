using System.Linq;
using Xunit;

namespace PhoneLibrary.Tests
{
    public class PermissionTests : Phone
    {
        [Fact]
        public void MissingPermissionIsLoggedRequestedAndAnswered()
        {
            Assert.Contains("checkPermission: True []", Run("perm grant READ_SMS", "check READ_SMS"));
            string missing = Run("check SEND_SMS \"need sms\" 3");
            Assert.Contains("permission request (3): android.permission.SEND_SMS", missing);
            Assert.Contains("checkPermission: False [android.permission.SEND_SMS]", missing);
            Assert.Equal("need sms 17301577 " + NotOk, EventLog().Single());
            Assert.Contains("checkPermissionAgain: en_perm_status_OK", Run("perm grant SEND_SMS"));
            Run("perm deny SEND_SMS");
            Assert.Contains("checkPermissionAgain: en_perm_status_Wrong", Run("check SEND_SMS \"need sms\" 3", "perm deny SEND_SMS"));
        }

        [Fact]
        public void NeverAskAgainShowsTheGroupDialog()
        {
            string never = Run("check SEND_SMS \"need sms\" 3", "perm never SEND_SMS", "screen");
            Assert.Contains("checkPermissionAgain: en_perm_status_Dialog", never);
            Assert.Contains("dialog \"Missing Permission Group\": SMS\nOK will redirect to Application info", never);
            Assert.Contains("system activity com.android.settings: android.settings.APPLICATION_DETAILS_SETTINGS package:phonelibrary.app (for result 7)", Run("click OK"));
            // CANCEL starts the cancel intent; a permission without a group names none
            Assert.Contains("activity started: PhoneLibrary.Disclosure", Run("check SEND_SMS x 3", "click CANCEL"));
            Run("back", "click btnDecline", "check CHANGE_WIFI_STATE x 4");
            Assert.Contains("checkPermissionAgain: en_perm_status_Wrong", Run("perm never CHANGE_WIFI_STATE"));
        }

        [Fact]
        public void ManifestPermissionsAreCheckedAndRequested()
        {
            Assert.Contains("checkManifestPerm: True", Run("manifestperm SEND_SMS"));
            Assert.Contains("checkManifestPerm: False", Run("manifestperm WRITE_SMS"));
            Assert.Contains("CheckDenyPermissionSetManuallyInSetting: True", Run("checkmanual 6"));
            string granted = Run("perm grant READ_SMS", "checkmanual 6");
            Assert.Contains("CheckDenyPermissionSetManuallyInSetting: False", granted);
            Assert.Contains("permission result (6): android.permission.READ_SMS=Granted", granted);
        }

        [Theory]
        [InlineData("--ei type 1", "phonelibrary.app is using read and write Sms log data to enable sending and receiving SMS even when", "btnAccept", "Ok")]
        [InlineData("--ei type 2", "phonelibrary.app is using read and write Call log data to enable detecting outgoing", "btnDecline", "Canceled")]
        [InlineData("", "phonelibrary.app is using read and write Sms Call log data to enable sending", "btnAccept", "Ok")]
        public void DisclosureShowsItsTextAndAnswers(string extra, string text, string button, string result)
        {
            string screen = Run("am start -n PhoneLibrary.Disclosure " + extra, "screen", "back", "screen");
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains(text)));
            Assert.Contains("activity finished: PhoneLibrary.Disclosure result " + result, Run("click " + button));
        }
    }
}
