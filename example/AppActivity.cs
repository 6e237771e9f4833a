using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Widget;
using PhoneLibrary;

namespace PhoneLibraryExample
{
    // What an app does with the library: it registers AlarmPhoneBroadCaster with intents back to itself, prints
    // the intents and results it gets, and runs the library's helpers from the app commands.
    [Activity(Label = "PhoneLibrary example")]
    [IntentFilter(new[] { "android.intent.action.MAIN" }, Categories = new[] { "android.intent.category.LAUNCHER" })]
    public class AppActivity : Activity
    {
        public const string Help = @"app commands: settings | set <SettingsModel field> <value> | admin <contact uri>|none
default sms|phone | swap sms|phone <package>|null [code] | log <text> <icon> <result> [count]
check <permission> [message] [code] | checkmanual <code> | manifestperm <permission>
savesms <address> <text> [logging] | listprovider <uri> <column> <value> | accessibility";

        internal static AlarmPhoneBroadCaster receiver;
        static AppActivity app;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (receiver != null) return;
            app = this;
            receiver = new AlarmPhoneBroadCaster(this, new Intent(this, typeof(AppActivity)),
                new Intent(this, typeof(AppActivity)).SetAction(AlarmPhoneBroadCaster.BROADCAST_PHONE_STATE), false);
            var filter = new IntentFilter(Android.Provider.Telephony.Sms.Intents.SmsReceivedAction);
            filter.AddAction(Android.Telephony.TelephonyManager.ActionPhoneStateChanged);
            filter.AddAction(Intent.ActionNewOutgoingCall);
            RegisterReceiver(receiver, filter);
        }

        protected override void OnNewIntent(Intent intent) { Device.Print("app got: " + intent); }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            Device.Print("app result (" + requestCode + "): " + resultCode);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            var cancel = new Intent(this, typeof(Disclosure));
            Device.Print("checkPermissionAgain: " + PhonePermission.checkPermissionAgain(this, "Cancel", false, permissions, grantResults, cancel));
        }


        public static bool Exec(string line)
        {
            var w = Device.Words(line);
            var a = app;
            string arg = w.Count > 1 ? w[1] : null, arg2 = w.Count > 2 ? w[2] : null;
            switch (w[0])
            {
                case "settings":
                    var s = SettingsModel.loadSettings(a);
                    Device.Print(string.Join(", ", typeof(SettingsModel).GetFields().Select(f => f.Name + "=" + f.GetValue(s))));
                    break;
                case "set":
                    var changed = SettingsModel.loadSettings(a);
                    var field = typeof(SettingsModel).GetField(arg);
                    field.SetValue(changed, Convert.ChangeType(arg2, field.FieldType));
                    Device.Print("hasChanged: " + changed.hasChanged());
                    SettingsModel.saveSetting(a, changed);
                    Device.Print("saved, hasChanged: " + changed.hasChanged());
                    break;
                case "admin":
                    var settings = SettingsModel.loadSettings(a);
                    var view = new TextView(a);
                    bool updated = settings.UpdateNumber(view, arg == "none" ? Result.Canceled : Result.Ok, Android.Net.Uri.Parse(arg == "none" ? "" : arg));
                    SettingsModel.saveSetting(a, settings);
                    Device.Print("admin \"" + view.Text + "\" " + settings.GPhoneAdminUri + " changed: " + updated);
                    break;
                case "default":
                    Device.Print("default " + arg + ": " + (arg == "sms" ? SmsUtil.getDefaultPackage(a) : PhoneUtil.getDefaultPackage(a)));
                    break;
                case "swap":
                    string package = arg2 == "null" ? null : arg2;
                    int code = w.Count > 3 ? int.Parse(w[3]) : 5;
                    Device.Print("swap: " + (arg == "sms" ? SmsUtil.SwapDefaultSmsPackage(a, package, code) : PhoneUtil.SwapDefaultPhonePackage(a, package, code)));
                    break;
                case "log":
                    EventLogMessage.LogMessage(a, arg, int.Parse(arg2), int.Parse(w[3]), "outbox", w.Count > 4 && w[4] == "count");
                    break;
                case "check":
                    var list = new List<string>();
                    Device.Print("checkPermission: " + PhonePermission.checkPermission(null, a, Perm(arg), arg2, list, w.Count > 3 ? int.Parse(w[3]) : 0) + " [" + string.Join(", ", list) + "]");
                    break;
                case "checkmanual":
                    Device.Print("CheckDenyPermissionSetManuallyInSetting: " + PhonePermission.CheckDenyPermissionSetManuallyInSetting(a, int.Parse(arg)));
                    break;
                case "manifestperm":
                    var requested = a.PackageManager.GetPackageInfo(a.PackageName, PackageInfoFlags.Permissions).RequestedPermissions;
                    Device.Print("checkManifestPerm: " + PhonePermission.checkManifestPerm(requested, Perm(arg)));
                    break;
                case "savesms":
                    bool logging = w.Count > 3 && w[3] == "logging";
                    Device.Print("saveSms: " + SmsUtil.saveSms(a, arg2, "1", Android.Provider.SmsMessageType.Inbox, arg,
                        logging ? MessagingBroadcastReceiver.iconLogging : MessagingBroadcastReceiver.iconSMS));
                    break;
                case "listprovider":
                    SmsUtil.ListProvider(a, Android.Net.Uri.Parse(arg), arg2, w[3]);
                    break;
                case "accessibility":
                    Device.Print("isAccessibilitySettingsOn: " + Calldetection.isAccessibilitySettingsOn(a, typeof(Calldetection)));
                    break;
                default:
                    return false;
            }
            return true;
        }

        static string Perm(string name) { return name.Contains('.') ? name : "android.permission." + name; }
    }
}
