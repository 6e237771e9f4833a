// Stand-in for the Android Support libraries (v4 and v7) that the code uses, on top of the platform stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int CheckSelfPermission(Context context, string permission)
        {
            return (int)(Permissions.Granted.Contains(permission) ? Permission.Granted : Permission.Denied);
        }
    }

    public class LocalBroadcastManager : Java.Lang.Object
    {
        internal static LocalBroadcastManager instance;
        readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        public static LocalBroadcastManager GetInstance(Context context)
        {
            return instance ?? (instance = new LocalBroadcastManager());
        }
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter)); }
        public void UnregisterReceiver(BroadcastReceiver receiver) { receivers.RemoveAll(r => r.Key == receiver); }

        // delivered on the main looper, as Android does
        public bool SendBroadcast(Intent intent)
        {
            var targets = receivers.Where(r => r.Value.actions.Contains(intent.Action)).Select(r => r.Key).ToList();
            foreach (var r in targets) Device.Post(() => r.OnReceive(Device.App, intent));
            return targets.Count > 0;
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) { Permissions.Request(activity, permissions, requestCode); }
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) { return Permissions.DeniedOnce.Contains(permission); }
    }

    public static class NotificationManagerCompat
    {
        public static ICollection<string> GetEnabledListenerPackages(Context context)
        {
            string v;
            Device.Secure.TryGetValue("enabled_notification_listeners", out v);
            return (v ?? "").Split(':', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('/')[0]).ToList();
        }
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityMax = 2;

        public static int GetActionCount(Notification notification) { return notification.Actions.Length; }
        public static Action GetAction(Notification notification, int actionIndex)
        {
            var a = notification.Actions[actionIndex];
            return new Action(a.Icon, a.Title, a.ActionIntent);
        }
        public static Bundle GetExtras(Notification notification) { return notification.Extras; }

        public class Action : Notification.Action
        {
            public Action(int icon, string title, PendingIntent intent) : base(icon, title, intent) { }

            public new class Builder : Java.Lang.Object
            {
                readonly Action action;
                public Builder(int icon, string title, PendingIntent intent) { action = new Action(icon, title, intent); }
                public Action Build() { return action; }
            }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification.Builder builder;
            public Builder(Context context) { builder = new Notification.Builder(context, null); }
            public Builder SetOngoing(bool ongoing) { builder.SetOngoing(ongoing); return this; }
            public Builder SetPriority(int priority) { builder.SetPriority(priority); return this; }
            public Builder SetSmallIcon(int icon) { builder.SetSmallIcon(icon); return this; }
            public Builder SetContentTitle(string title) { builder.SetContentTitle(title); return this; }
            public Builder SetContentText(string text) { builder.SetContentText(text); return this; }
            public Builder AddAction(Action action) { builder.AddAction(action); return this; }
            public Notification Build() { return builder.Build(); }
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        internal string Title { get; set; }
        internal override string Describe() { return base.Describe() + (Title != null ? " \"" + Title + "\"" : ""); }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        readonly Activity activity;
        readonly Widget.Toolbar toolbar;
        internal ActionBar(Activity activity, Widget.Toolbar toolbar) { this.activity = activity; this.toolbar = toolbar; }
        public void SetDisplayShowTitleEnabled(bool show) { toolbar.Title = show ? Device.Label(activity) : null; }
    }

    public class AppCompatActivity : Activity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(Widget.Toolbar toolbar) { SupportActionBar = new ActionBar(this, toolbar); }
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context, new AlertDialog()) { }
            public new AlertDialog Show() { return (AlertDialog)base.Show(); }
        }
    }

    public class NotificationCompat : Android.Support.V4.App.NotificationCompat
    {
        public new class Builder : Android.Support.V4.App.NotificationCompat.Builder
        {
            public Builder(Context context) : base(context) { }
        }
    }
}
