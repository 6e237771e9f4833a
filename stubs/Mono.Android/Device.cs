// Stand-in for the Android device that hosts the app: it installs the app's assemblies, finds their components
// from their attributes, routes intents, runs lifecycles and the main looper, and keeps the phone's state
// (roles, secure settings, calls, the status bar, system screens). Everything it does is printed to one output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Service.Notification;
using Android.Telecom;
using Android.Views;
using Android.Views.Accessibility;
using Android.AccessibilityServices;

namespace Android.Host
{
    public static partial class Device
    {
        public const string SystemDialer = "com.android.dialer";
        public const string SystemMessaging = "com.android.messaging";

        public static readonly List<string> Output = new List<string>();
        public static bool Echo = true;
        public static string DataDir { get; private set; }
        public static string PackageName { get; private set; }
        public static Application App { get; private set; }
        public static int SdkInt = 29;
        public static bool WifiEnabled = true;

        internal class Registration
        {
            public readonly Context Context; public readonly BroadcastReceiver Receiver; public readonly IntentFilter Filter;
            public Registration(Context c, BroadcastReceiver r, IntentFilter f) { Context = c; Receiver = r; Filter = f; }
        }

        // system apps: package, activity, actions, data schemes ("" = no data)
        static readonly (string Package, string Name, string[] Actions, string[] Schemes)[] SystemApps = {
            (SystemDialer, "com.android.dialer.DialtactsActivity", new[] { "android.intent.action.DIAL", Intent.ActionCall }, new[] { "tel", "" }),
            (SystemMessaging, "com.android.messaging.ComposeMessageActivity", new[] { Intent.ActionSendto, Intent.ActionSend }, new[] { "sms", "smsto" }),
            ("com.android.settings", "com.android.settings.Settings", new[] { Android.Provider.Settings.ActionManageDefaultApps, Android.Provider.Settings.ActionApplicationDetailsSettings, "android.telecom.action.CHANGE_DEFAULT_DIALER", Android.Provider.Telephony.Sms.Intents.ActionChangeDefault }, new[] { "package", "" }),
            ("com.android.permissioncontroller", "com.android.permissioncontroller.RequestRoleActivity", new[] { "android.app.role.action.REQUEST_ROLE" }, new[] { "" }),
        };

        static List<Assembly> assemblies = new List<Assembly>();
        static List<Type> types = new List<Type>();
        static readonly Queue<Action> looper = new Queue<Action>();
        internal static List<Registration> Receivers = new List<Registration>();
        internal static List<Activity> Stack = new List<Activity>();
        internal static AlertDialog Dialog;
        internal static List<(Activity Caller, int Code, Intent Intent)> SystemScreens = new List<(Activity, int, Intent)>();
        static Dictionary<Type, Android.App.Service> services = new Dictionary<Type, Android.App.Service>();
        internal static List<PendingIntent> PendingIntents = new List<PendingIntent>();
        internal static Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();
        internal static List<(string Package, int Id, Notification N)> StatusBar = new List<(string, int, Notification)>();
        public static HashSet<string> Roles = new HashSet<string>();
        public static Dictionary<string, string> Secure = new Dictionary<string, string>();
        internal static Dictionary<string, string> ThemeValues = new Dictionary<string, string> { { "actionBarSize", "56.0dip" } };
        static List<Call> calls = new List<Call>();
        static string phoneState = "IDLE", phoneNumber;
        static int startId, callCount, otherNotifications = 1000;

        // installs the app's assemblies on a device with an empty data folder
        public static void Install(string dataDir, params Assembly[] app)
        {
            assemblies = app.ToList();
            types = app.SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract && (typeof(Context).IsAssignableFrom(t) || typeof(BroadcastReceiver).IsAssignableFrom(t))).ToList();
            PackageName = Manifest()?.Root.Attribute("package")?.Value ?? app[0].GetName().Name;
            Reset(dataDir);
        }

        // a new data folder and a phone with no state of the app's
        public static void Reset(string dataDir)
        {
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
            Directory.CreateDirectory(dataDir);
            DataDir = dataDir;
            looper.Clear(); Receivers.Clear(); Android.Support.V4.Content.LocalBroadcastManager.instance = null; Stack.Clear(); SystemScreens.Clear(); services.Clear();
            PendingIntents.Clear(); Channels.Clear(); StatusBar.Clear(); Roles.Clear(); Secure.Clear(); calls.Clear();
            Permissions.Clear(); Providers.Observers.Clear();
            Dialog = null; phoneState = "IDLE"; phoneNumber = null; SdkInt = 29; WifiEnabled = true; callCount = 0; otherNotifications = 1000;
            App = new Application();
            LoadResourceIds();
            Providers.Create();
        }

        public static void Print(string line)
        {
            Output.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        internal static string Show(object v)
        {
            if (v is bool b) return b ? "true" : "false";
            if (v is object[] a) return "[" + string.Join(", ", a) + "]";
            return v?.ToString() ?? "null";
        }

        // ---- the main looper: posted work runs once the current step is done
        internal static void Post(Action action) { looper.Enqueue(action); }

        public static void Loop()
        {
            while (looper.Count > 0)
            {
                try { looper.Dequeue()(); }
                catch (Exception e) { Print("E/AndroidRuntime: " + e.GetType().Name + ": " + e.Message); }
            }
        }

        internal static Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case "role": return new Android.App.Roles.RoleManager();
                case "telecom": return new TelecomManager();
                case "notification": return new NotificationManager();
                case "wifi": return new Android.Net.Wifi.WifiManager();
            }
            return null;
        }

        // ---- resources: the app's Resource class gives ids; its embedded XML gives layouts and menus
        static readonly Dictionary<int, (Assembly Asm, string Kind, string Name)> resources = new Dictionary<int, (Assembly, string, string)>();
        static readonly Dictionary<string, string> kinds = new Dictionary<string, string> {
            { "Layout", "layout" }, { "Id", "id" }, { "Drawable", "drawable" }, { "Animation", "anim" }, { "Menu", "menu" }, { "Attribute", "attr" } };

        public static void LoadResourceIds()
        {
            foreach (var asm in assemblies)
                foreach (var nested in asm.GetTypes().Where(t => t.DeclaringType?.Name == "Resource" && kinds.ContainsKey(t.Name)))
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        resources[(int)f.GetValue(null)] = (asm, kinds[nested.Name], f.Name);
        }

        internal static string ResourceName(int id)
        {
            if (resources.TryGetValue(id, out var r)) return r.Name;
            return id >> 16 == 0x0108 ? id.ToString() : null; // android.R.drawable
        }

        public static int ResourceId(string kind, string name)
        {
            return resources.FirstOrDefault(r => r.Value.Kind == kind && r.Value.Name == name).Key;
        }

        // "@+id/name", "@drawable/name"
        internal static int ResourceRef(string reference)
        {
            if (reference == null) return 0;
            var parts = reference.TrimStart('@', '+').Split('/');
            return ResourceId(parts[0], parts[1]);
        }

        internal static XDocument ResourceXml(int id)
        {
            var r = resources[id];
            using (var s = r.Asm.GetManifestResourceStream("Resources/" + r.Kind + "/" + r.Name + ".xml"))
                return XDocument.Load(s);
        }

        static XDocument Manifest()
        {
            foreach (var asm in assemblies)
                using (var s = asm.GetManifestResourceStream("AndroidManifest.xml"))
                    if (s != null) return XDocument.Load(s);
            return null;
        }

        internal static IList<string> RequestedPermissions(string package)
        {
            if (package != PackageName) return new List<string>();
            return Manifest().Root.Elements("uses-permission").Select(e => e.Attributes().First(a => a.Name.LocalName == "name").Value).ToList();
        }

        // ---- components and intent filters
        static IEnumerable<IntentFilterAttribute> Filters(Type t) { return t.GetCustomAttributes<IntentFilterAttribute>(); }

        static bool Matches(IntentFilterAttribute f, Intent intent)
        {
            if (!f.Actions.Contains(intent.Action)) return false;
            if (intent.Categories.Any(c => f.Categories == null || !f.Categories.Contains(c))) return false;
            var schemes = f.DataSchemes ?? (f.DataScheme != null ? new[] { f.DataScheme } : null);
            if (schemes != null) return intent.Data != null && schemes.Contains(intent.Data.Scheme);
            return f.DataMimeType == null && intent.Data == null;
        }

        static Type Component(Intent intent, Type kind)
        {
            if (intent.Component != null)
                return intent.Component.PackageName == PackageName ? types.FirstOrDefault(t => kind.IsAssignableFrom(t) && t.FullName == intent.Component.ClassName) : null;
            if (intent.Package != null && intent.Package != PackageName) return null;
            return types.Where(t => kind.IsAssignableFrom(t)).SelectMany(t => Filters(t).Where(f => Matches(f, intent)).Select(f => (t, f.Priority)))
                .OrderByDescending(x => x.Priority).Select(x => x.t).FirstOrDefault();
        }

        internal static string Label(Activity a) { return a.GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? a.GetType().Name; }

        // system apps first, then the app's activities by filter priority
        internal static IList<ResolveInfo> QueryActivities(Intent intent)
        {
            var found = new List<ResolveInfo>();
            foreach (var s in SystemApps)
            {
                bool named = intent.Component != null ? intent.Component.PackageName == s.Package : intent.Package == null || intent.Package == s.Package;
                if (named && (intent.Component != null || s.Actions.Contains(intent.Action) && s.Schemes.Contains(intent.Data?.Scheme ?? "")))
                    found.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = s.Package, Name = s.Name }, IsDefault = true });
            }
            var apps = new List<ResolveInfo>();
            foreach (var t in types.Where(t => typeof(Activity).IsAssignableFrom(t)))
            {
                var f = intent.Component != null
                    ? (intent.Component.PackageName == PackageName && intent.Component.ClassName == t.FullName ? new IntentFilterAttribute(new string[0]) : null)
                    : (intent.Package == null || intent.Package == PackageName ? Filters(t).FirstOrDefault(x => Matches(x, intent)) : null);
                if (f != null)
                    apps.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = PackageName, Name = t.FullName },
                        IsDefault = f.Categories?.Contains(Intent.CategoryDefault) ?? false, Priority = f.Priority });
            }
            found.AddRange(apps.OrderByDescending(r => r.Priority));
            return found;
        }
    }
}
