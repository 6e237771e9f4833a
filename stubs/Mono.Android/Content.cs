// Stand-in for the Android platform: Android.Content (contexts, intents, receivers, preferences, the content
// resolver), Android.Content.PM and Android.Content.Res. The work is done by the device (Android.Host.Device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.Database;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, SingleTop = 0x20000000 }
    public enum FileCreationMode { Private = 0 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Permission { get; set; }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Context : Java.Lang.Object
    {
        public const string RoleService = "role";
        public const string NotificationService = "notification";
        public const string WifiService = "wifi";

        public virtual string PackageName { get { return Device.PackageName; } }
        public Context ApplicationContext { get { return Device.App; } }
        public ApplicationInfo ApplicationInfo { get { return new ApplicationInfo { PackageName = PackageName }; } }
        public ContentResolver ContentResolver { get { return new ContentResolver(); } }
        public PackageManager PackageManager { get { return new PackageManager(); } }
        public Android.Content.Res.Resources.Theme Theme { get { return new Android.Content.Res.Resources.Theme(); } }

        public Java.Lang.Object GetSystemService(string name) { return Device.GetSystemService(name); }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return new SharedPreferences(Path.Combine(Device.DataDir, "shared_prefs", name + ".json"));
        }

        public virtual void StartActivity(Intent intent) { Device.StartActivity(intent, null, -1); }
        public void SendBroadcast(Intent intent) { Device.SendBroadcast(intent, false, null); }
        public ComponentName StartService(Intent intent) { return Device.StartService(intent); }
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Device.Receivers.Add(new Device.Registration(this, receiver, filter));
            return null;
        }
        public void UnregisterReceiver(BroadcastReceiver receiver) { Device.Receivers.RemoveAll(r => r.Receiver == receiver); }
    }

    public class ComponentName : Java.Lang.Object
    {
        public string PackageName { get; }
        public string ClassName { get; }
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public override string ToString() { return PackageName + "/" + ClassName; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionNewOutgoingCall = "android.intent.action.NEW_OUTGOING_CALL";
        public const string ExtraPhoneNumber = "android.intent.extra.PHONE_NUMBER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        Bundle extras = new Bundle();
        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Package { get; private set; }
        public ComponentName Component { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public List<string> Categories { get; } = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context context, Type type) { Component = new ComponentName(context.PackageName, type.FullName); }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Package = o.Package; Component = o.Component; Flags = o.Flags;
            Categories.AddRange(o.Categories); extras = new Bundle(o.extras);
        }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }

        public Bundle Extras { get { return extras.map.Count > 0 ? new Bundle(extras) : null; } }
        public Intent PutExtras(Bundle b) { foreach (var kv in b.map) extras.map[kv.Key] = kv.Value; return this; }
        public Intent PutExtra(string key, string value) { extras.map[key] = value; return this; }
        public Intent PutExtra(string key, int value) { extras.map[key] = value; return this; }
        public Intent PutExtra(string key, long value) { extras.map[key] = value; return this; }
        public Intent PutExtra(string key, bool value) { extras.map[key] = value; return this; }
        public Intent PutExtra(string key, object[] value) { extras.map[key] = value; return this; }
        public bool HasExtra(string key) { return extras.map.ContainsKey(key); }
        public string GetStringExtra(string key) { return extras.Get(key) as string; }
        public int GetIntExtra(string key, int def) { return extras.Get(key) is int i ? i : def; }
        public bool GetBooleanExtra(string key, bool def) { return extras.Get(key) is bool b ? b : def; }
        internal object GetExtra(string key) { return extras.Get(key); }

        // the same intent in Android's sense (filterEquals): action, data, package, component and categories
        internal bool FilterEquals(Intent o)
        {
            return Action == o.Action && Equals(Data, o.Data) && Package == o.Package
                && Component?.ToString() == o.Component?.ToString() && Categories.SequenceEqual(o.Categories);
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add(Action);
            if (Data != null) parts.Add(Data.ToString());
            if (Component != null) parts.Add(Component.ClassName);
            foreach (var kv in extras.map) parts.Add(kv.Key + "=" + Device.Show(kv.Value));
            return string.Join(" ", parts);
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> actions = new List<string>();
        public IntentFilter(string action) { actions.Add(action); }
        public void AddAction(string action) { actions.Add(action); }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public Result ResultCode { get; set; }
        public string ResultData { get; set; }
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> map = new Dictionary<string, object>();
        public void Put(string key, string value) { map[key] = value; }
        public void Put(string key, int value) { map[key] = value; }
        public void Put(string key, long value) { map[key] = value; }
    }

    public class ContentResolver : Java.Lang.Object
    {
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return Providers.Query(uri, projection, selection, selectionArgs, sortOrder);
        }
        public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values) { return Providers.Insert(uri, values.map); }
        public void RegisterContentObserver(Android.Net.Uri uri, bool notifyForDescendants, ContentObserver observer)
        {
            Providers.Observers.Add(new Providers.Observation(uri.ToString(), notifyForDescendants, observer));
        }
        public void UnregisterContentObserver(ContentObserver observer) { Providers.Observers.RemoveAll(o => o.Observer == observer); }
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        bool Commit();
    }

    // one JSON file a name under the data folder: key -> JSON value
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file;
        readonly Dictionary<string, JsonElement> values;
        public SharedPreferences(string file)
        {
            this.file = file;
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                                       : new Dictionary<string, JsonElement>();
        }
        public bool GetBoolean(string key, bool defValue) { JsonElement v; return values.TryGetValue(key, out v) ? v.GetBoolean() : defValue; }
        public string GetString(string key, string defValue) { JsonElement v; return values.TryGetValue(key, out v) ? v.GetString() : defValue; }
        public int GetInt(string key, int defValue) { JsonElement v; return values.TryGetValue(key, out v) ? v.GetInt32() : defValue; }
        public ISharedPreferencesEditor Edit() { return this; }
        ISharedPreferencesEditor Put(string key, object value) { values[key] = JsonSerializer.SerializeToElement(value); return this; }
        public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
        public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
        public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
            return true;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    [Flags]
    public enum PackageInfoFlags { Permissions = 4096, MatchDefaultOnly = 65536, MatchAll = 131072 }

    public class ApplicationInfo : Java.Lang.Object { public string PackageName { get; set; } }
    public class ActivityInfo : Java.Lang.Object { public string PackageName { get; set; } public string Name { get; set; } }
    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
        public bool IsDefault { get; set; }
        public int Priority { get; set; }
        public int PreferredOrder { get; set; }
    }
    public class PackageInfo : Java.Lang.Object { public IList<string> RequestedPermissions { get; set; } }
    public class PermissionInfo : Java.Lang.Object { public string Group { get; set; } }

    public class PackageManager : Java.Lang.Object
    {
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) { return Device.QueryActivities(intent); }
        public ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags) { return Device.QueryActivities(intent).FirstOrDefault(); }
        public Intent GetLaunchIntentForPackage(string package)
        {
            var main = new Intent("android.intent.action.MAIN").AddCategory("android.intent.category.LAUNCHER").SetPackage(package);
            var found = Device.QueryActivities(main).FirstOrDefault();
            return found == null ? null : main.SetComponent(new ComponentName(package, found.ActivityInfo.Name));
        }
        public PackageInfo GetPackageInfo(string package, PackageInfoFlags flags)
        {
            return new PackageInfo { RequestedPermissions = Device.RequestedPermissions(package) };
        }
        public PermissionInfo GetPermissionInfo(string permission, PackageInfoFlags flags)
        {
            return new PermissionInfo { Group = Permissions.GroupOf(permission) };
        }
    }
}

namespace Android.Content.Res
{
    public class TypedArray : Java.Lang.Object
    {
        string[] values;
        internal TypedArray(string[] values) { this.values = values; }
        public string GetString(int index) { return values[index]; }
        // "56.0dip" on a density 1 screen
        public float GetDimension(int index, float defValue)
        {
            string v = values[index];
            return v == null ? defValue : float.Parse(v.Substring(0, v.IndexOf('d')), System.Globalization.CultureInfo.InvariantCulture);
        }
        // back to the pool: no reads after this
        public void Recycle() { values = null; }
    }

    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme : Java.Lang.Object
        {
            public TypedArray ObtainStyledAttributes(int[] attrs)
            {
                return new TypedArray(attrs.Select(a => { string v; Device.ThemeValues.TryGetValue(Device.ResourceName(a) ?? "", out v); return v; }).ToArray());
            }
        }
    }
}
