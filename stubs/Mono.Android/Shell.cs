// Stand-in for the Android device (continued): the host's shell, adb-like commands that act as the user, the
// radio or another app would. Each command runs, then the main looper runs what it posted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Telecom;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public static partial class Device
    {
        public const string Help = @"am start|broadcast|startservice [-a action] [-d data] [-n class] [--es|--ez|--ei key value]
screen | click <id|button text> | type <id|n> <text> | menu <id> | back | result ok|cancel
content insert <uri> col=value... | content query <uri> [where]
settings put secure <key> <value> | role add|remove <role> | perm grant|deny|never <permission> | sdk <level>
sms <from> <text> | phone ringing <number>|offhook|idle|outgoing <number>
call add <number> ringing|dialing | call state <call> <state> | call remove <call>
notify <package> <title> [action...] | tap <notification> <action>";

        public static List<string> Words(string line)
        {
            return Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
        }

        // runs one host command; false when the line is not one
        public static bool Exec(string line)
        {
            var w = Words(line);
            if (w.Count == 0) return true;
            string a1 = w.Count > 1 ? w[1] : "", a2 = w.Count > 2 ? w[2] : "", rest = string.Join(" ", w.Skip(2));
            switch (w[0])
            {
                case "am":
                    var intent = ParseIntent(w.Skip(2).ToList());
                    if (a1 == "start") StartActivity(intent.AddFlags(ActivityFlags.NewTask), null, -1);
                    else if (a1 == "broadcast") SendBroadcast(intent, false, null);
                    else if (a1 == "startservice") StartService(intent);
                    else return false;
                    break;
                case "screen": Screen(); break;
                case "click": Click(string.Join(" ", w.Skip(1))); break;
                case "type":
                    var field = Editable(a1);
                    if (field == null) Print("no field " + a1); else field.Text = string.Join(" ", w.Skip(2));
                    break;
                case "menu":
                    var item = Top?.menu?.FindItem(ResourceId("id", a1));
                    if (item == null) Print("no menu item " + a1); else Top.OnOptionsItemSelected(item);
                    break;
                case "back":
                    if (Dialog == null) Top?.OnBackPressed();
                    else if (Dialog.cancelable) Dialog.Dismiss();
                    else Print("the dialog is not cancelable");
                    break;
                case "result": AnswerSystemScreen(a1 == "ok"); break;
                case "content":
                    var uri = Android.Net.Uri.Parse(a2);
                    if (a1 == "insert")
                        Providers.Insert(uri, w.Skip(3).Select(x => x.Split('=', 2)).ToDictionary(x => x[0], x => (object)x[1]));
                    else
                    {
                        var c = Providers.Query(uri, null, string.Join(" ", w.Skip(3)), null, null);
                        for (int r = 0; c.MoveToNext(); r++)
                            Print("Row: " + r + " " + string.Join(", ", c.GetColumnNames().Select((n, i) => n + "=" + (c.GetString(i) ?? "NULL"))));
                    }
                    break;
                case "settings" when a1 == "put": Secure[w[3]] = w[4]; Print("secure " + w[3] + " = " + w[4]); break;
                case "role":
                    string role = a2.Contains('.') ? a2 : "android.app.role." + a2;
                    SetRole(role, a1 == "add");
                    Print("role " + role + (a1 == "add" ? " held" : " not held"));
                    break;
                case "perm": Permissions.Answer(a2.Contains('.') ? a2 : "android.permission." + a2, a1); break;
                case "sdk": SdkInt = int.Parse(a1); Print("sdk " + SdkInt); break;
                case "sms":
                    var pdus = new object[] { new Android.Telephony.SmsMessage(a1, rest) };
                    if (Roles.Contains(Android.App.Roles.RoleManager.RoleSms))
                        SendBroadcast(new Intent(Android.Provider.Telephony.Sms.Intents.SmsDeliverAction).SetPackage(PackageName).PutExtra("pdus", pdus), false, null);
                    SendBroadcast(new Intent(Android.Provider.Telephony.Sms.Intents.SmsReceivedAction).PutExtra("pdus", pdus), false, null);
                    break;
                case "phone":
                    if (a1 == "outgoing") OutgoingCall(a2);
                    else PhoneState(a1.ToUpperInvariant(), a1 == "ringing" ? a2 : null);
                    break;
                case "call":
                    var call = calls.FirstOrDefault(c => c.number.ToString() == a2);
                    if (a1 == "add") AddCall(a2, w.Count > 3 && w[3] == "dialing" ? CallState.Dialing : CallState.Ringing);
                    else if (call == null) Print("no call " + a2);
                    else if (a1 == "state") call.SetState(Enum.Parse<CallState>(w[3], true));
                    else RemoveCall(call);
                    break;
                case "notify":
                    var n = new Notification.Builder(App, null).SetContentTitle(a2);
                    foreach (var action in w.Skip(3)) n.AddAction(new Notification.Action(0, action, PendingIntent.ForSystem(new Intent(action).SetPackage(a1))));
                    PostNotification(a1, ++otherNotifications, n.Build());
                    break;
                case "tap":
                    var posted = StatusBar.FirstOrDefault(x => x.Id.ToString() == a1).N;
                    var act = posted?.Actions.FirstOrDefault(x => x.Title == a2);
                    if (act == null) Print("no action " + a2 + " on notification " + a1); else act.ActionIntent.Send();
                    break;
                case "help": Print(Help); break;
                default: return false;
            }
            Loop();
            return true;
        }

        static Intent ParseIntent(List<string> w)
        {
            var intent = new Intent();
            for (int i = 0; i < w.Count; i++)
            {
                switch (w[i])
                {
                    case "-a": intent.SetAction(w[++i]); break;
                    case "-d": intent.SetData(Android.Net.Uri.Parse(w[++i])); break;
                    case "-n": var n = w[++i].Split('/'); intent.SetComponent(new ComponentName(n.Length > 1 ? n[0] : PackageName, n.Last())); break;
                    case "--es": intent.PutExtra(w[++i], w[++i]); break;
                    case "--ez": intent.PutExtra(w[++i], bool.Parse(w[++i])); break;
                    case "--ei": intent.PutExtra(w[++i], int.Parse(w[++i])); break;
                }
            }
            return intent;
        }

        static IEnumerable<View> Visible()
        {
            var roots = new[] { Dialog?.view, Dialog == null ? Top?.content : null };
            return roots.Where(r => r != null).SelectMany(r => r.All());
        }

        static EditText Editable(string name)
        {
            var fields = Visible().OfType<EditText>().ToList();
            int n;
            return fields.FirstOrDefault(f => ResourceName(f.Id) == name) ?? (int.TryParse(name, out n) && n > 0 && n <= fields.Count ? fields[n - 1] : null);
        }

        static void Click(string name)
        {
            if (Dialog != null && Dialog.buttons.Any(b => b.Key.Equals(name, StringComparison.OrdinalIgnoreCase))) { Dialog.Click(name); return; }
            var v = Visible().FirstOrDefault(x => ResourceName(x.Id) == name || x is Button b && b.Text == name);
            if (v == null || !v.PerformClick()) Print("nothing to click: " + name);
        }

        static void Tree(View v, string indent)
        {
            Print(indent + v.Describe());
            if (!(v is ListView) && v is ViewGroup g) foreach (var c in g.children) Tree(c, indent + "  ");
        }

        static void Screen()
        {
            var top = Top;
            if (top == null) Print("== no activity ==");
            else
            {
                Print("== " + top.GetType().FullName + " \"" + Label(top) + "\"" + (top.Window.Flags != 0 ? " window: " + top.Window.Flags : "") + " ==");
                if (top.menu is Menu m && m.items.Count > 0)
                    Print("menu: " + string.Join(", ", m.items.Select(i => ResourceName(i.ItemId) + " \"" + i.Title + "\"" + (i.Icon != 0 ? " [" + ResourceName(i.Icon) + "]" : ""))));
                if (top.content != null) Tree(top.content, "");
            }
            if (Dialog != null)
            {
                Print("dialog \"" + Dialog.title + "\"" + (Dialog.message != null ? ": " + Dialog.message : ""));
                if (Dialog.view != null) Tree(Dialog.view, "  ");
                Print("  buttons: " + string.Join(", ", Dialog.buttons.Select(b => b.Key)));
            }
            foreach (var s in SystemScreens) Print("system screen waiting for a result: " + s.Intent);
        }
    }
}
