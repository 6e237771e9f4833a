// Stand-in for the Android device's runtime permissions: the granted set, the user's answers to requests and
// Android's permission groups.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;

namespace Android.Host
{
    public static class Permissions
    {
        public static readonly HashSet<string> Granted = new HashSet<string>();
        internal static readonly HashSet<string> DeniedOnce = new HashSet<string>();
        static readonly HashSet<string> never = new HashSet<string>();
        static Activity asker;
        static string[] asked;
        static Permission?[] answers;
        static int askCode;

        static readonly Dictionary<string, string> groups = new Dictionary<string, string> {
            { "SEND_SMS", "SMS" }, { "RECEIVE_SMS", "SMS" }, { "READ_SMS", "SMS" },
            { "READ_CALL_LOG", "CALL_LOG" }, { "WRITE_CALL_LOG", "CALL_LOG" }, { "PROCESS_OUTGOING_CALLS", "CALL_LOG" },
            { "READ_CONTACTS", "CONTACTS" }, { "CALL_PHONE", "PHONE" }, { "READ_PHONE_STATE", "PHONE" }, { "ANSWER_PHONE_CALLS", "PHONE" } };

        internal static string GroupOf(string permission)
        {
            string g;
            return groups.TryGetValue(permission.Substring(permission.LastIndexOf('.') + 1), out g) ? "android.permission-group." + g : null;
        }

        internal static void Clear() { Granted.Clear(); DeniedOnce.Clear(); never.Clear(); asker = null; }

        // granted and "never ask again" permissions are answered at once; the others wait for `perm`
        internal static void Request(Activity activity, string[] permissions, int code)
        {
            asker = activity; asked = permissions; askCode = code;
            answers = permissions.Select(p => Granted.Contains(p) ? Permission.Granted : never.Contains(p) ? Permission.Denied : (Permission?)null).ToArray();
            var open = permissions.Where((p, i) => answers[i] == null).ToList();
            if (open.Count == 0) Device.Post(Deliver);
            else Device.Print("permission request (" + code + "): " + string.Join(", ", open));
        }

        public static void Answer(string permission, string answer)
        {
            Granted.Remove(permission); DeniedOnce.Remove(permission); never.Remove(permission);
            (answer == "grant" ? Granted : answer == "deny" ? DeniedOnce : never).Add(permission);
            Device.Print("permission " + permission + ": " + answer);
            int i = asker == null ? -1 : System.Array.IndexOf(asked, permission);
            if (i < 0 || answers[i] != null) return;
            answers[i] = answer == "grant" ? Permission.Granted : Permission.Denied;
            if (answers.All(a => a != null)) Device.Post(Deliver);
        }

        static void Deliver()
        {
            var a = asker; asker = null;
            var results = answers.Select(r => r.Value).ToArray();
            Device.Print("permission result (" + askCode + "): " + string.Join(", ", asked.Select((p, i) => p + "=" + results[i])));
            a.OnRequestPermissionsResult(askCode, asked, results);
        }
    }
}
