// Stand-in for the Android platform: Android.OS, Android.Net, Android.Util, Android.Text, Android.Media and the
// namespaces the code names without using a type from them.
using System;
using System.Collections.Generic;
using Android.Host;

namespace Android.OS
{
    public enum BuildVersionCodes { GingerbreadMr1 = 10, JellyBeanMr2 = 18, Kitkat = 19, M = 23, O = 26, Q = 29 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get { return (BuildVersionCodes)Device.SdkInt; } }
        }
    }

    public interface IBinder { }

    public class Handler : Java.Lang.Object
    {
        public bool Post(Action action) { Device.Post(action); return true; }
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> map = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) foreach (var kv in b.map) map[kv.Key] = kv.Value; }
        public ICollection<string> KeySet() { return map.Keys; }
        public object Get(string key) { object v; return map.TryGetValue(key, out v) ? v : null; }
        public void PutInt(string key, int value) { map[key] = value; }
        public int GetInt(string key) { object v = Get(key); return v is int i ? i : 0; }
        public void PutString(string key, string value) { map[key] = value; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text ?? ""; }
        public static readonly Uri Empty = new Uri("");
        public static Uri Parse(string text) { return new Uri(text); }
        public static Uri FromParts(string scheme, string ssp, string fragment)
        {
            return new Uri(scheme + ":" + ssp + (fragment != null ? "#" + fragment : ""));
        }
        public string Scheme { get { int i = text.IndexOf(':'); return i > 0 ? text.Substring(0, i) : null; } }
        public string SchemeSpecificPart { get { int i = text.IndexOf(':'); string s = i >= 0 ? text.Substring(i + 1) : text; int f = s.IndexOf('#'); return f >= 0 ? s.Substring(0, f) : s; } }
        public string LastPathSegment { get { string s = text.TrimEnd('/'); return s.Substring(s.LastIndexOf('/') + 1); } }
        public override string ToString() { return text; }
        public override bool Equals(object o) { return o is Uri u && u.text == text; }
        public override int GetHashCode() { return text.GetHashCode(); }
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public bool Reassociate()
        {
            Device.Print("wifi: reassociate" + (Device.WifiEnabled ? "" : " refused (wifi off)"));
            return Device.WifiEnabled;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg) { Device.Print("D/" + tag + ": " + msg); return 0; }
        public static int Error(string tag, string msg) { Device.Print("E/" + tag + ": " + msg); return 0; }
    }
}

namespace Android.Text
{
    public static class TextUtils
    {
        public class SimpleStringSplitter
        {
            readonly char delimiter;
            string[] parts = new string[0];
            int next;
            public SimpleStringSplitter(char delimiter) { this.delimiter = delimiter; }
            public void SetString(string s) { parts = s.Split(delimiter); next = 0; }
            public bool HasNext { get { return next < parts.Length; } }
            public string Next() { return parts[next++]; }
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Ringtone = 1 }
    public enum AudioUsageKind { NotificationRingtone = 6 }
    public enum AudioContentType { Sonification = 4 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            return Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant());
        }
    }

    public class AudioAttributes : Java.Lang.Object
    {
        public AudioUsageKind Usage { get; private set; }
        public AudioContentType ContentType { get; private set; }
        public class Builder : Java.Lang.Object
        {
            readonly AudioAttributes attributes = new AudioAttributes();
            public Builder SetUsage(AudioUsageKind usage) { attributes.Usage = usage; return this; }
            public Builder SetContentType(AudioContentType type) { attributes.ContentType = type; return this; }
            public AudioAttributes Build() { return attributes; }
        }
    }
}

namespace Android.Graphics { internal static class NamespaceAnchor { } }
namespace Android.Graphics.Drawables { internal static class NamespaceAnchor { } }
namespace Android.Sax { internal static class NamespaceAnchor { } }
namespace Android.Icu.Lang { internal static class NamespaceAnchor { } }
namespace Android.Telephony.Euicc { internal static class NamespaceAnchor { } }
namespace Android.Bluetooth { internal static class NamespaceAnchor { } }
namespace Android.Preferences { internal static class NamespaceAnchor { } }

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ChangeWifiState = "android.permission.CHANGE_WIFI_STATE";
        }
    }

    public static class Resource
    {
        public static class Drawable
        {
            public const int IcMenuPreferences = 17301577;
            public const int SymActionCall = 17301645;
            public const int SymActionEmail = 17301647;
            public const int SymCallIncoming = 17301648;
            public const int SymCallMissed = 17301649;
            public const int SymCallOutgoing = 17301650;
        }
    }
}
