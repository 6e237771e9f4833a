// Stand-in for the Android platform: Android.App (activities, services, dialogs, pending intents, notifications,
// roles and the manifest attributes). Lifecycles and routing are the device's (Android.Host.Device).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }
    public enum StartCommandResult { Sticky = 1 }
    [Flags]
    public enum StartCommandFlags { Redelivery = 1 }
    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728 }
    public enum NotificationImportance { Max = 5 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool NoHistory { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Permission { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
        public string DataMimeType { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
    }

    public class Application : Context { }

    public class Activity : Context
    {
        internal View content;
        internal IMenu menu;
        internal Activity caller;
        internal int requestCode = -1;
        internal bool finishing, resumed;
        internal Result resultCode = Result.Canceled;
        internal Intent resultData;

        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }
        public MenuInflater MenuInflater { get { return new MenuInflater(); } }
        public bool IsFinishing { get { return finishing; } }
        internal bool FinishOnTouchOutside { get; private set; } = true;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { resumed = true; }
        protected virtual void OnPause() { resumed = false; }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
        public virtual void OnBackPressed() { Finish(); }

        // the device drives the lifecycle through these
        internal void Create() { OnCreate(null); }
        internal void Resume() { OnResume(); }
        internal void Pause() { OnPause(); }
        internal void Destroy() { OnDestroy(); }
        internal void NewIntent(Intent intent) { OnNewIntent(intent); }
        internal void ActivityResult(int code, Result result, Intent data) { OnActivityResult(code, result, data); }

        public void SetContentView(int layoutResId) { content = LayoutInflater.Inflate(layoutResId, null); }
        public void SetContentView(View view) { content = view; }
        public T FindViewById<T>(int id) where T : View { return content?.FindViewById<T>(id); }
        public void SetFinishOnTouchOutside(bool finish) { FinishOnTouchOutside = finish; }
        public void SetResult(Result result) { resultCode = result; }
        public void SetResult(Result result, Intent data) { resultCode = result; resultData = data; }
        public void Finish() { Device.Finish(this); }
        public override void StartActivity(Intent intent) { Device.StartActivity(intent, this, -1); }
        public void StartActivityForResult(Intent intent, int requestCode) { Device.StartActivity(intent, this, requestCode); }
        public void InvalidateOptionsMenu() { Device.Post(() => Device.CreateMenu(this)); }
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
            Device.Print("transition: " + Device.ResourceName(enterAnim) + " " + Device.ResourceName(exitAnim));
        }
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }
        public abstract IBinder OnBind(Intent intent);
        public void StopSelf() { Device.StopService(this); }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class AlertDialog : Java.Lang.Object
    {
        internal string title, message;
        internal View view;
        internal bool cancelable = true;
        internal Activity owner;
        internal readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        public void Dismiss() { Device.DismissDialog(this); }

        internal void Click(string text)
        {
            int which = buttons.FindIndex(b => b.Key.Equals(text, StringComparison.OrdinalIgnoreCase));
            Dismiss();
            buttons[which].Value?.Invoke(this, new DialogClickEventArgs(-1 - which));
        }

        public class Builder : Java.Lang.Object
        {
            protected readonly AlertDialog dialog;
            public Builder(Context context) : this(context, new AlertDialog()) { }
            protected Builder(Context context, AlertDialog dialog) { this.dialog = dialog; dialog.owner = context as Activity; }
            public Builder SetTitle(string title) { dialog.title = title; return this; }
            public Builder SetMessage(string message) { dialog.message = message; return this; }
            public Builder SetView(View view) { dialog.view = view; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.cancelable = cancelable; return this; }
            Builder Button(string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler)); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(text, handler); }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(text, handler); }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(text, handler); }
            public AlertDialog Show() { Device.ShowDialog(dialog); return dialog; }
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        internal enum Kind { Broadcast, Service, System }
        internal Kind kind;
        internal int code;
        internal Intent intent;

        static PendingIntent Get(Kind kind, int code, Intent intent, PendingIntentFlags flags)
        {
            var found = Device.PendingIntents.FirstOrDefault(p => p.kind == kind && p.code == code && p.intent.FilterEquals(intent));
            if (found == null) Device.PendingIntents.Add(found = new PendingIntent { kind = kind, code = code, intent = new Intent(intent) });
            else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent)) found.intent = new Intent(intent);
            return found;
        }
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get(Kind.Broadcast, requestCode, intent, flags); }
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get(Kind.Service, requestCode, intent, flags); }
        internal static PendingIntent ForSystem(Intent intent) { return new PendingIntent { kind = Kind.System, intent = intent }; }

        public void Send() { Send(Result.Ok); }
        internal void Send(Result code)
        {
            var i = new Intent(intent);
            if (kind == Kind.Broadcast) Device.SendBroadcast(i, false, null, code);
            else if (kind == Kind.Service) Device.StartService(i);
            else Device.Print(i.Package + ": " + i.Action);
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public Android.Net.Uri Sound { get; private set; }
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes attributes) { Sound = sound; }
    }

    public class Notification : Java.Lang.Object
    {
        public Bundle Extras { get; } = new Bundle();
        public Action[] Actions { get; internal set; } = new Action[0];
        public int Icon { get; internal set; }
        public string TickerText { get; internal set; }
        public object ContentView { get { return null; } }
        internal bool ongoing;
        internal int priority;
        internal string channel;

        public override string ToString()
        {
            return Extras.Get("android.title") + " / " + Extras.Get("android.text")
                + (Actions.Length > 0 ? " [" + string.Join(", ", Actions.Select(a => a.Title)) + "]" : "");
        }

        public class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent) { Icon = icon; Title = title; ActionIntent = intent; }
            public int Icon { get; }
            public string Title { get; }
            public PendingIntent ActionIntent { get; }

            public class Builder : Java.Lang.Object
            {
                readonly Action action;
                public Builder(int icon, string title, PendingIntent intent) { action = new Action(icon, title, intent); }
                public Action Build() { return action; }
            }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            readonly List<Action> actions = new List<Action>();
            public Builder(Context context, string channelId) { n.channel = channelId; }
            public Builder SetOngoing(bool ongoing) { n.ongoing = ongoing; return this; }
            public Builder SetPriority(int priority) { n.priority = priority; return this; }
            public Builder SetSmallIcon(int icon) { n.Icon = icon; return this; }
            public Builder SetContentTitle(string title) { n.Extras.PutString("android.title", title); return this; }
            public Builder SetContentText(string text) { n.Extras.PutString("android.text", text); return this; }
            public Builder AddAction(Action action) { actions.Add(action); return this; }
            public Notification Build() { n.Actions = actions.ToArray(); return n; }
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void CreateNotificationChannel(NotificationChannel channel) { Device.Channels[channel.Id] = channel; }
        public void Notify(int id, Notification notification) { Device.PostNotification(Device.PackageName, id, notification); }
        public void Cancel(int id) { Device.CancelNotification(Device.PackageName, id); }
    }
}

namespace Android.App.Roles
{
    public class RoleManager : Java.Lang.Object
    {
        public const string RoleSms = "android.app.role.SMS";
        public bool IsRoleHeld(string role) { return Device.Roles.Contains(role); }
        public Intent CreateRequestRoleIntent(string role)
        {
            return new Intent("android.app.role.action.REQUEST_ROLE").SetPackage("com.android.permissioncontroller")
                .PutExtra("android.app.role.extra.ROLE_NAME", role);
        }
    }
}
