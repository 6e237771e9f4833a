// Stand-in for the Android platform: Android.Telephony, Android.Provider, Android.Telecom, the accessibility and
// notification-listener services. The radio, telecom's calls and the providers are the device's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Android.Telephony
{
    public enum SmsResultError { GenericFailure = 1, RadioOff = 2, NullPdu = 3, NoService = 4 }

    public class SmsMessage : Java.Lang.Object
    {
        public SmsMessage(string originatingAddress, string messageBody) { OriginatingAddress = originatingAddress; MessageBody = messageBody; }
        public string OriginatingAddress { get; }
        public string MessageBody { get; }
        public override string ToString() { return OriginatingAddress + ": " + MessageBody; }
    }

    public class SmsManager : Java.Lang.Object
    {
        public static SmsManager Default { get; } = new SmsManager();
        public void SendTextMessage(string destinationAddress, string scAddress, string text, PendingIntent sentIntent, PendingIntent deliveryIntent)
        {
            if (string.IsNullOrEmpty(destinationAddress)) throw new ArgumentException("Invalid destinationAddress");
            if (string.IsNullOrEmpty(text)) throw new ArgumentException("Invalid message body");
            Device.Print("SMS sent to " + destinationAddress + ": " + text);
            if (sentIntent != null) Device.Post(() => sentIntent.Send(Result.Ok));
        }
    }

    public static class TelephonyManager
    {
        public const string ActionPhoneStateChanged = "android.intent.action.PHONE_STATE";
        public const string ExtraState = "state";
        public const string ExtraIncomingNumber = "incoming_number";
        public static readonly string ExtraStateIdle = "IDLE";
        public static readonly string ExtraStateRinging = "RINGING";
        public static readonly string ExtraStateOffhook = "OFFHOOK";
    }
}

namespace Android.Provider
{
    public enum SmsMessageType { All = 0, Inbox = 1, Sent = 2, Draft = 3, Outbox = 4, Failed = 5, Queued = 6 }

    public static class Telephony
    {
        public static class Sms
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://sms");
            public static string GetDefaultSmsPackage(Context context)
            {
                return Device.Roles.Contains(Android.App.Roles.RoleManager.RoleSms) ? Device.PackageName : Device.SystemMessaging;
            }
            public static class Conversations
            {
                public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://sms/conversations");
            }
            public static class Intents
            {
                public const string SmsReceivedAction = "android.provider.Telephony.SMS_RECEIVED";
                public const string SmsDeliverAction = "android.provider.Telephony.SMS_DELIVER";
                public const string WapPushDeliverAction = "android.provider.Telephony.WAP_PUSH_DELIVER";
                public const string ActionChangeDefault = "android.provider.Telephony.ACTION_CHANGE_DEFAULT";
                public const string ExtraPackageName = "package";
                public static Android.Telephony.SmsMessage[] GetMessagesFromIntent(Intent intent)
                {
                    return ((object[])intent.GetExtra("pdus")).Cast<Android.Telephony.SmsMessage>().ToArray();
                }
            }
        }
    }

    public static class CallLog
    {
        public static class Calls
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://call_log/calls");
            public const string Number = "number";
            public const string Duration = "duration";
            public const string Date = "date";
            public const string Type = "type";
            public const int OutgoingType = 2;
        }
    }

    public enum PhoneDataKind { Home = 1, Mobile = 2, Work = 3 }

    public static class ContactsContract
    {
        public static class Contacts
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/contacts");
            public static class InterfaceConsts { public const string DisplayName = "display_name"; }
        }
        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/data/phones");
                public const string Number = "data1";
                public static class InterfaceConsts
                {
                    public const string ContactId = "contact_id";
                    public const string Type = "data2";
                }
            }
        }
    }

    public static class Settings
    {
        public const string ActionManageDefaultApps = "android.settings.MANAGE_DEFAULT_APPS_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public class SettingNotFoundException : Java.Lang.Exception
        {
            public SettingNotFoundException(string name) : base(name) { }
        }

        public static class Secure
        {
            public const string AccessibilityEnabled = "accessibility_enabled";
            public const string EnabledAccessibilityServices = "enabled_accessibility_services";
            public static string GetString(ContentResolver resolver, string name) { string v; return Device.Secure.TryGetValue(name, out v) ? v : null; }
            public static int GetInt(ContentResolver resolver, string name)
            {
                string v = GetString(resolver, name);
                int i;
                if (v == null || !int.TryParse(v, out i)) throw new SettingNotFoundException(name);
                return i;
            }
        }
    }
}

namespace Android.Telecom
{
    public enum CallState { New = 0, Dialing = 1, Ringing = 2, Holding = 3, Active = 4, Disconnected = 7, Connecting = 9, Disconnecting = 10 }
    public enum VideoProfileState { AudioOnly = 0, Bidirectional = 3 }

    public class PhoneAccountHandle : Java.Lang.Object
    {
        public PhoneAccountHandle(ComponentName component, string id) { ComponentName = component; Id = id; }
        public ComponentName ComponentName { get; }
        public string Id { get; }
    }

    public class TelecomManager : Java.Lang.Object
    {
        public string DefaultDialerPackage { get { return Device.Roles.Contains("android.app.role.DIALER") ? Device.PackageName : Device.SystemDialer; } }
        public void AcceptRingingCall() { Device.AcceptRingingCall(); }
        public bool EndCall() { return Device.EndCall(); }
    }

    public class Call : Java.Lang.Object
    {
        internal readonly int number;
        internal readonly string address;
        readonly List<Callback> callbacks = new List<Callback>();
        internal Call(int number, string address, CallState state) { this.number = number; this.address = address; State = state; }

        public CallState State { get; private set; }
        public Details GetDetails() { return new Details(Android.Net.Uri.Parse("tel:" + address)); }
        public void RegisterCallback(Callback callback) { callbacks.Add(callback); }
        public void UnregisterCallback(Callback callback) { callbacks.Remove(callback); }

        public void Answer(VideoProfileState videoState) { Device.Print("call " + number + " answered"); SetState(CallState.Active); }
        public void Reject(bool rejectWithMessage, string textMessage)
        {
            if (State != CallState.Ringing) return;
            Device.Print("call " + number + " rejected"); SetState(CallState.Disconnected);
        }
        public void Disconnect()
        {
            if (State == CallState.Disconnected) return;
            Device.Print("call " + number + " disconnected"); SetState(CallState.Disconnected);
        }

        internal void SetState(CallState state)
        {
            State = state;
            foreach (var c in callbacks.ToList()) c.OnStateChanged(this, state);
        }
        internal void Destroyed() { foreach (var c in callbacks.ToList()) c.OnCallDestroyed(this); }

        public class Details : Java.Lang.Object
        {
            readonly Android.Net.Uri handle;
            internal Details(Android.Net.Uri handle) { this.handle = handle; }
            public Android.Net.Uri GetHandle() { return handle; }
        }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnStateChanged(Call call, CallState state) { }
            public virtual void OnCallDestroyed(Call call) { }
        }
    }

    public abstract class InCallService : Android.App.Service
    {
        public virtual void OnCallAdded(Call call) { }
        public virtual void OnCallRemoved(Call call) { }
        public override IBinder OnBind(Intent intent) { return null; }
    }

    public abstract class CallRedirectionService : Android.App.Service
    {
        public abstract void OnPlaceCall(Android.Net.Uri handle, PhoneAccountHandle initialPhoneAccount, bool allowInteractiveResponse);
        public void PlaceCallUnmodified() { Device.Print("call placed unmodified"); }
        public override IBinder OnBind(Intent intent) { return null; }
    }

    public abstract class ConnectionService : Android.App.Service
    {
        public override IBinder OnBind(Intent intent) { return null; }
    }
}

namespace Android.Views.Accessibility
{
    [Flags]
    public enum EventTypes { WindowStateChanged = 32, NotificationStateChanged = 64 }

    public class AccessibilityEvent : Java.Lang.Object
    {
        public EventTypes EventType { get; set; }
        public string PackageName { get; set; }
        public Java.Lang.Object ParcelableData { get; set; }
    }

    public class AccessibilityNodeInfo : Java.Lang.Object
    {
        readonly List<AccessibilityNodeInfo> children = new List<AccessibilityNodeInfo>();
        public int ChildCount { get { return children.Count; } }
        public AccessibilityNodeInfo GetChild(int index) { return children[index]; }
        public void Recycle() { children.Clear(); }
    }
}

namespace Android.AccessibilityServices
{
    using Android.Views.Accessibility;

    [Flags]
    public enum FeedbackFlags { AllMask = -1 }

    public class AccessibilityServiceInfo : Java.Lang.Object
    {
        public EventTypes EventTypes { get; set; }
        public FeedbackFlags FeedbackType { get; set; }
        public long NotificationTimeout { get; set; }
    }

    public abstract class AccessibilityService : Android.App.Service
    {
        internal AccessibilityServiceInfo info;
        public abstract void OnAccessibilityEvent(AccessibilityEvent e);
        public abstract void OnInterrupt();
        protected virtual void OnServiceConnected() { }
        internal void Connected() { OnServiceConnected(); }
        public void SetServiceInfo(AccessibilityServiceInfo info) { this.info = info; }
        public override IBinder OnBind(Intent intent) { return null; }
    }
}

namespace Android.Service.Notification
{
    public class StatusBarNotification : Java.Lang.Object
    {
        public StatusBarNotification(string packageName, int id, Android.App.Notification notification) { PackageName = packageName; Id = id; Notification = notification; }
        public string PackageName { get; }
        public int Id { get; }
        public Android.App.Notification Notification { get; }
    }

    public abstract class NotificationListenerService : Android.App.Service
    {
        public virtual void OnNotificationPosted(StatusBarNotification sbn) { }
        public virtual void OnNotificationRemoved(StatusBarNotification sbn) { }
        public override IBinder OnBind(Intent intent) { return null; }
    }
}
