using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.AccessibilityServices;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Service.Notification;
using Android.Telecom;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.Accessibility;
using Android.Support.V4.App;
using Debug = System.Diagnostics.Debug;

namespace PhoneLibrary {
    class CallCallBack : Android.Telecom.Call.Callback {
        internal const string CallAcept = "ACTION_ACCEPT";
        internal const string CallReject = "ACTION_REJECT";
        internal const string CallKill = "ACTION_KILL";
        internal readonly String InCall_channel_id = "InCall_channel_id";

        Context context;
        Type type;

        public Call currentCall { get; private set; }
        public int id { get; private set; }

        internal CallCallBack(Context context, System.Type type) {
            this.context = context;
            this.type = type;
            CreateChannel();
        }

        public CallCallBack(Context context, System.Type type, Call call) : this(context, type) {
            currentCall = call;
            id = call.GetHashCode();
            call.RegisterCallback(this);
        }

        internal static string getNumber(Call call) {
            var uri = call.GetDetails().GetHandle();
            if (uri == null) return "";
            else return uri.SchemeSpecificPart;
        }

        public override void OnStateChanged(Call call, [GeneratedEnum] CallState state) {
            MainActivity.LogDebug("TagCallDetection", "++++CallState: " + state.ToString());
            string number = getNumber(call);

            bool bRing = false;
            bool bNotification = false;
            switch (state) {
                case CallState.Active: {
                        PhoneCallObserver.CheckPickup(context, type, context.PackageName, null, true);
                    }
                    break;
                case CallState.Disconnecting:
                    bNotification = true;
                    break;
                case CallState.Disconnected:
                    bNotification = true;
                    break;
                case CallState.Ringing:
                    bRing = true;
                    break;
                case CallState.New: break;
                case CallState.Dialing: break;
                default: break;
         }

            if (bNotification) {
                String strTitle = "PlaceCall:" + number;
                EventLogMessage.LogMessage(context, strTitle, Android.Resource.Drawable.SymCallOutgoing, MessagingBroadcastReceiver.iconOK, "outbox", false);
                cleanNotification();
            }
            else {
                notification(state.ToString(), number, bRing);
            }

            base.OnStateChanged(call, state);
        }

        public override void OnCallDestroyed(Call call) {
            call.UnregisterCallback(this);
            cleanNotification();
            base.OnCallDestroyed(call);
        }

        void CreateChannel() {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O) {
                NotificationChannel channel = new NotificationChannel(InCall_channel_id, "Incoming Calls", NotificationImportance.Max);
                var path = RingtoneManager.GetDefaultUri(RingtoneType.Ringtone);
                channel.SetSound(path, new AudioAttributes.Builder()
        .SetUsage(AudioUsageKind.NotificationRingtone)
        .SetContentType(AudioContentType.Sonification).Build());


                // Register the channel with the system; you can't change the importance
                var notification = (NotificationManager)context.GetSystemService(Context.NotificationService);
                notification.CreateNotificationChannel(channel);
            }
        }


        internal void notification(string title, string text, bool bRing) {
            Notification notification;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O) {
                var notificationBuilder = new Notification.Builder(context, InCall_channel_id)
                    .SetOngoing(true)
                    .SetPriority((int)NotificationCompat.PriorityMax)
                    .SetSmallIcon(Android.Resource.Drawable.SymCallIncoming)
                    .SetContentTitle(title)
                    .SetContentText(text)
                    ;
                if (bRing) {
                    notificationBuilder.AddAction(this.BuildRejectAction1("Dismiss"));
                    notificationBuilder.AddAction(this.BuildAcceptAction1());
                }
                else
                    notificationBuilder.AddAction(this.BuildRejectAction1("Hang Up"));
                notification = notificationBuilder.Build();

            }
            else {
                var notificationBuilder = new Android.Support.V7.App.NotificationCompat.Builder(context)
                    .SetOngoing(true)
                    .SetPriority((int)NotificationCompat.PriorityMax)
                    .SetSmallIcon(Android.Resource.Drawable.SymCallIncoming)
                    .SetContentTitle(title)
                    .SetContentText(text)
                    ;
                if (bRing) {
                    notificationBuilder.AddAction(this.BuildRejectAction("Dismiss"));
                    notificationBuilder.AddAction(this.BuildAcceptAction());
                }
                else
                    notificationBuilder.AddAction(this.BuildRejectAction("Hang Up"));
                notification = notificationBuilder.Build();
            }
            var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Notify(1, notification);
        }

        public void cleanNotification() {
            var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Cancel(1);
        }

        NotificationCompat.Action BuildAcceptAction() {
            var actionBuilder = new NotificationCompat.Action.Builder(Android.Resource.Drawable.SymActionCall, "Accept", this.ActionIntent(CallAcept));
            return actionBuilder.Build();
        }

        NotificationCompat.Action BuildRejectAction(string action) {
            var actionBuilder = new NotificationCompat.Action.Builder(Android.Resource.Drawable.SymCallMissed, action, this.ActionIntent(CallReject));
            return actionBuilder.Build();
        }


        Notification.Action BuildAcceptAction1() {
            var actionBuilder = new Notification.Action.Builder(Android.Resource.Drawable.SymActionCall, "Accept", this.ActionIntent(CallAcept));
            return actionBuilder.Build();
        }

        Notification.Action BuildRejectAction1(string action) {
            var actionBuilder = new Notification.Action.Builder(Android.Resource.Drawable.SymCallMissed, action, this.ActionIntent(CallReject));
            return actionBuilder.Build();
        }

        PendingIntent ActionIntent(string action) {
            var intent = new Intent(context, this.type);
            intent.SetAction(action);
            intent.PutExtra(action, this.id);
            return PendingIntent.GetService(context, 0, intent, PendingIntentFlags.UpdateCurrent);
        }


    }
    //*******************
    [Service(Permission = "android.permission.BIND_ACCESSIBILITY_SERVICE",
        Label = "@string/accessibility_service_label")]
    [IntentFilter(new[] { "android.accessibilityservice.AccessibilityService" })]
    public class Calldetection : AccessibilityService {
        public Calldetection() {
        }

        void dumpNode(AccessibilityNodeInfo node, int indent) {
            if (node == null) {
                MainActivity.LogDebug("TagCallDetection", "node is null (stopping iteration)");

                return;
            }

            var str = new string(new char[indent * 3]).Replace('\0', ' ');
            MainActivity.LogDebug("TagCallDetection", string.Format("{0} NODE: {1}", str, node.ToString()));
            for (int i = 0; i < node.ChildCount; i++) {
                dumpNode(node.GetChild(i), indent + 1);
            }

            node.Recycle();
        }

        public override void OnAccessibilityEvent(AccessibilityEvent e) {

            if (e.EventType == EventTypes.WindowStateChanged) {
                MainActivity.LogDebug("TagCallDetection", "notification windowsStateChanged: " + PhoneCallObserver.nbBeforePickup.ToString());
            }
            else if (e.EventType == EventTypes.NotificationStateChanged) {
                if (e.ParcelableData is Notification notification) {
                    var obj = notification.ContentView;
                    MainActivity.LogDebug("PhoneLibrary", "Recieved notification");
                    MainActivity.LogDebug("PhoneLibrary", $"{e.PackageName}");
                    MainActivity.LogDebug("PhoneLibrary", "ticker: " + notification.TickerText);
                    MainActivity.LogDebug("PhoneLibrary", "icon: " + notification.Icon.ToString());
                    PhoneCallObserver.CheckPickup(this.ApplicationContext, base.GetType(), e.PackageName, notification, false);
                }
                else {
                    MainActivity.LogDebug("TagCallDetection", "notification WRONG1: " + PhoneCallObserver.nbBeforePickup.ToString());
                    // not notification, we don't handle it.
                }
            }
            else MainActivity.LogDebug("TagCallDetection", "notification WRONG EventType: " + e.EventType.ToString());

        }

        public override void OnInterrupt() {
        }

        protected override void OnServiceConnected() {
            getDialPackage();
            var info = new AccessibilityServiceInfo();
            info.EventTypes = EventTypes.NotificationStateChanged;
            info.FeedbackType = FeedbackFlags.AllMask;
            info.NotificationTimeout = 0;

            this.SetServiceInfo(info);
            base.OnServiceConnected();
        }

        string getDialPackage() {
            var packageName = "";
            var intent = new Intent("android.intent.action.CALL");
            intent.AddFlags(ActivityFlags.NewTask);
            intent.AddCategory("android.intent.category.DEFAULT");
            intent.SetData(Android.Net.Uri.Parse("tel:5555"));

            var list = this.ApplicationContext.PackageManager.QueryIntentActivities(intent,
                PackageInfoFlags.MatchDefaultOnly);
            foreach (var ri in list) {
                MainActivity.LogDebug("MakePhoneCall", ri.ActivityInfo.PackageName + " Default:" + ri.IsDefault +
                    " Priority:" + ri.Priority + " PreferredOrder:" + ri.PreferredOrder);
            }

            if (list.Count > 0) {
                packageName = list[0].ActivityInfo.PackageName;
            }
            return packageName;
        }


        public static bool isAccessibilitySettingsOn(Context context, Type accessClass) {
            const string TAG = "Accessibility";
            int accessibilityEnabled = 0;
            var service = context.PackageName + "/" + Java.Lang.Class.FromType(accessClass).CanonicalName;
            try {
                using (var k = context.ContentResolver) {
                    accessibilityEnabled = Android.Provider.Settings.Secure.GetInt(context.ContentResolver,
                    Android.Provider.Settings.Secure.AccessibilityEnabled);
                }
                MainActivity.LogDebug(TAG, "accessibilityEnabled = " + accessibilityEnabled);
            }
            catch (Android.Provider.Settings.SettingNotFoundException e) {
                MainActivity.LogDebug(TAG, "Error finding setting, default accessibility to not found: " + e.Message);
            }

            var mStringColonSplitter = new TextUtils.SimpleStringSplitter(':');

            if (accessibilityEnabled == 1) {
                MainActivity.LogDebug(TAG, "***ACCESSIBILITY IS ENABLED*** -----------------");
                string settingValue = null;
                using (var c = context.ContentResolver) {
                    settingValue = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.EnabledAccessibilityServices);
                }

                if (settingValue != null) {
                    mStringColonSplitter.SetString(settingValue);
                    while (mStringColonSplitter.HasNext) {
                        string accessibilityService = mStringColonSplitter.Next();

                        MainActivity.LogDebug(TAG, "-------------- > accessibilityService :: " + accessibilityService + " " + service);
                        if (accessibilityService.Equals(service, StringComparison.CurrentCultureIgnoreCase)) {
                            MainActivity.LogDebug(TAG, "We've found the correct setting - accessibility is switched on!");
                            return true;
                        }
                    }
                }
            }
            else {
                MainActivity.LogDebug(TAG, "***ACCESSIBILITY IS DISABLED***");
            }

            return false;
        }

    }
    //***************
    [Service(Permission = "android.permission.BIND_NOTIFICATION_LISTENER_SERVICE")]
    [IntentFilter(new[] { "android.service.notification.NotificationListenerService" })]
    class NotificationCallService : NotificationListenerService {
        internal const string ActionBlockOut = "actionBlockOut";
        internal const string ActionKill = "actionKillRinging";
        public const string ActionDetect = "actionDetectPickup";
        internal static readonly string Number = "number";
        internal const string ActionAnswerPhone = "actionAnswerPhone";
        string TAG = "NotificationCallService";
        string ringingnumber;
        bool bAnswer;

        public override void OnCreate() {
            base.OnCreate();
            MainActivity.LogDebug(TAG, "Created");
            ringingnumber = null;
        }

        public override void OnDestroy() {
            base.OnDestroy();
            MainActivity.LogDebug(TAG, "Destroyed");
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) {
            if (intent.Action == ActionKill) {
                bAnswer = false;
                ringingnumber = intent.GetStringExtra(Number);
                MainActivity.LogDebug("TagCallDetection", "actionKillRinging " + ringingnumber);
            }
            else if (intent.Action == ActionDetect) {
                MainActivity.LogDebug("TagCallDetection", "actionDetectPickup " + ringingnumber);
            }
            else if (intent.Action == ActionAnswerPhone) {
                bAnswer = true;
                ringingnumber = intent.GetStringExtra(Number);
                MainActivity.LogDebug("TagCallDetection", "actionDetectPickup " + ringingnumber);
            }
            return base.OnStartCommand(intent, flags, startId);
        }

        void InfoDisplay(Notification notification) {
            NotificationCompat.GetExtras(notification);

            var bundle = NotificationCompat.GetExtras(notification);
            foreach (var key in bundle.KeySet()) {
                MainActivity.LogDebug("Bundle", key + " " + bundle.Get(key)?.ToString());
            }
        }


        public override void OnNotificationPosted(StatusBarNotification barnotification) {
            MainActivity.LogDebug(TAG, barnotification.PackageName);
            if (PhoneUtil.getDefaultPackage(ApplicationContext) == barnotification.PackageName) {
                var notification = barnotification.Notification;
                InfoDisplay(notification);

                if (ringingnumber != null) {
                    if (NotificationCompat.GetActionCount(notification) == 2) {
                        var i = bAnswer ? 1 : 0;
                        NotificationCompat.Action action = NotificationCompat.GetAction(notification, i);
                        if (PhoneUtil.getDefaultPackage(ApplicationContext) != ApplicationContext.PackageName) {
                            var icon = bAnswer ? Android.Resource.Drawable.SymActionCall : Android.Resource.Drawable.SymCallMissed;
                            EventLogMessage.LogMessage(this, ringingnumber + " " + action.Title, icon, MessagingBroadcastReceiver.iconOK, "inbox", false);
                        }
                        action.ActionIntent.Send();
                    }
                    else {
                        if (bAnswer) MainActivity.answerCall(ApplicationContext, ringingnumber + " TelephonyManager");
                        else MainActivity.killCall(ApplicationContext, ringingnumber + " TelephonyManager");
                    }
                    ringingnumber = null;
                }

                PhoneCallObserver.CheckPickup(this.ApplicationContext, base.GetType(), barnotification.PackageName, notification, false);
            }
        }

        public override void OnNotificationRemoved(StatusBarNotification sbn) {

        }
    }

    [Service(Permission = "android.permission.BIND_CALL_REDIRECTION_SERVICE")]
    [IntentFilter(new String[] { "android.telecom.CallRedirectionService" })]
    public class DefaultOutRedirection : CallRedirectionService {
        public override void OnPlaceCall(Android.Net.Uri handle, PhoneAccountHandle initialPhoneAccount, bool allowInteractiveResponse) {
            EventLogMessage.LogMessage(this, "Service: " + handle.ToString(), Android.Resource.Drawable.SymCallOutgoing, MessagingBroadcastReceiver.iconOK, "outbox", false);
            base.PlaceCallUnmodified();
            Android.Util.Log.Debug("MediaSessionService1", "CallRedirectionService");
        }

    }

    [Activity(Label = "dummy", NoHistory = true, ExcludeFromRecents = true)]
    public class dummy : Activity {
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            Window.AddFlags(WindowManagerFlags.ShowWhenLocked);
            Window.AddFlags(WindowManagerFlags.TurnScreenOn);
            Window.AddFlags(WindowManagerFlags.Fullscreen);
            Finish();
        }
    }

    [Service(Permission = "android.permission.BIND_TELECOM_CONNECTION_SERVICE")]
    [IntentFilter(new[] { "android.telecom.ConnectionService" })]
    public class MELSADEXConnectionService : ConnectionService {
    }

    [Service(Permission = "android.permission.BIND_INCALL_SERVICE")]
    [MetaData("android.telecom.IN_CALL_SERVICE_UI", Value = "true")]
    [MetaData("android.telecom.IN_CALL_SERVICE_RINGING", Value = "true")]
    [IntentFilter(new[] { "android.telecom.InCallService" })]
    public class DefaultInCallService : InCallService {

        Dictionary<int, CallCallBack> callbackMap;
        bool bCancelCall, bAnswerCall, bBlockCall;

        public const string ACTION_STOP_SERVICE = "InCallService.action.STOP_SERVICE";

        public override void OnCreate() {
            base.OnCreate();
            callbackMap = new Dictionary<int, CallCallBack>();
            bCancelCall = false; bAnswerCall = false; bBlockCall = false;
        }

        public override void OnCallAdded(Call call) {
            base.OnCallAdded(call);
            var callback = new CallCallBack(this, base.GetType(), call);
            callbackMap.Add(callback.id, callback);
            var number = CallCallBack.getNumber(call);
            if (call.State == CallState.Ringing) {
                if (bCancelCall) {
                    killCall(callback);
                    bCancelCall = false;
                }
                else if (bAnswerCall) {
                    answerCall(callback);
                    bAnswerCall = false;
                }
                else callback?.notification("Phone Call", number, true);
            }
            else {
                if (bBlockCall) {
                    killCall(callback);
                    bBlockCall = false;
                }
                else callback?.notification("Calling", number, false);
            }
        }

        void killCall(CallCallBack callback) {
            if (callback != null) {
                var call = callback.currentCall;
                callbackMap.Remove(callback.id);
                var number = CallCallBack.getNumber(call);
                EventLogMessage.LogMessage(ApplicationContext, "Reject " + number + " " + call.State.ToString(), Android.Resource.Drawable.SymCallMissed, MessagingBroadcastReceiver.iconOK, "inbox", false);
                call.Reject(false, "");
                call.Disconnect();
                callback.cleanNotification();
            }
        }

        void answerCall(CallCallBack callback) {
            if (callback != null) {
                var call = callback.currentCall;
                var number = CallCallBack.getNumber(call);
                EventLogMessage.LogMessage(ApplicationContext, "Answer " + number + " " + call.State.ToString(), Android.Resource.Drawable.SymActionCall, MessagingBroadcastReceiver.iconOK, "inbox", false);
                call.Answer(VideoProfileState.AudioOnly);
            }
        }

        public override void OnCallRemoved(Call call) {
            var id = call.GetHashCode();
            if (callbackMap.ContainsKey(id)) {
                var callback = callbackMap[id];
                callbackMap.Remove(id);
                if (callback != null) call.UnregisterCallback(callback);
                bCancelCall = false; bAnswerCall = false;

                base.OnCallRemoved(call);

            }
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) {
            var id = intent.GetIntExtra(intent.Action, 0);
            CallCallBack callback = null;
            if (callbackMap != null) {
                if (callbackMap.ContainsKey(id)) callback = callbackMap[id];
                else if (callbackMap.Count > 0) {
                    callback = callbackMap.Last().Value;
                }
            }

            switch (intent.Action) {
                case CallCallBack.CallAcept: {
                        if (callback != null) {
                            callback.currentCall.Answer(VideoProfileState.Bidirectional);
                        }
                    }
                    break;
                case CallCallBack.CallReject: {
                        killCall(callback);
                    }
                    break;
                case NotificationCallService.ActionKill: {
                        var number = intent.GetStringExtra(NotificationCallService.Number);
                        MainActivity.LogDebug("InCallService", "actionKillRinging " + number);
                        if (callback != null) killCall(callback);
                        else bCancelCall = true;
                    }
                    break;
                case NotificationCallService.ActionAnswerPhone: {
                        if (callback != null) answerCall(callback);
                        else bAnswerCall = true;
                    }
                    break;
                case NotificationCallService.ActionBlockOut: {
                        var number = intent.GetStringExtra(NotificationCallService.Number);
                        MainActivity.LogDebug("InCallService", "actionBlockOut " + number);
                        if (callback != null) killCall(callback);
                        else bBlockCall = true;
                    }
                    break;
                case ACTION_STOP_SERVICE: {
                        StopSelf();
                    }
                    break;
            }

            return base.OnStartCommand(intent, flags, startId);
        }

    }

    public class PhoneCallObserver : ContentObserver {
        public enum en_service_type { en_Accessibility, en_NotificationListener };
        public const string TAGCallDetection = "TagCallDetection";
        public const string NOTIFICATION_BROADCAST_VOICE_CALL_START = "velvivan.phonelibray.voicecallstart";
        public const string NOTIFICATION_BROADCAST_VOICE_CALL_PICKUP = "velvivan.phonelibray.voicecallpickup";


        Context context;
        static string expectedNumber;
        bool bShow;

        static ContentObserver singletonObserver;

        Intent intentCallEnded;


        internal static int nbBeforePickup;
        static int nbLimitPickup;
        static Type bStartOutgoingCall;

        public static bool RegisterPhoneCallObserver(Context AppContext, Type typeDetectPickup, Intent intent, String number, int pickupLimit, bool show = false) {
            expectedNumber = number;

            if (singletonObserver == null) {
                nbLimitPickup = pickupLimit;
                nbBeforePickup = 0;

                bStartOutgoingCall = pickupLimit > 0 ? typeDetectPickup : null;

                singletonObserver = new PhoneCallObserver(AppContext, intent, "", show);


                using (var contentResolver = AppContext.ContentResolver) {
                    try {

                        contentResolver.RegisterContentObserver(CallLog.Calls.ContentUri, true, singletonObserver);
                        return true;
                    }
                    catch (System.Security.SecurityException) {
                        EventLogMessage.LogMessage(AppContext, "Read Call Log Permission is missing", Android.Resource.Drawable.IcMenuPreferences, MessagingBroadcastReceiver.iconNotOK, "inbox", false);
                    }
                    catch (Exception) {
                        EventLogMessage.LogMessage(AppContext, "Observer Unknown Error", Android.Resource.Drawable.IcMenuPreferences, MessagingBroadcastReceiver.iconNotOK, "inbox", false);
                    }
                }
            }
            return false;
        }

        public static void UnRegisterPhoneCallObserver(Context AppContext) {
            if (singletonObserver != null) {
                using (var k = AppContext.ContentResolver) {
                    k.UnregisterContentObserver(singletonObserver);
                }
                singletonObserver = null;
                bStartOutgoingCall = null;
            }
        }

        PhoneCallObserver(Context AppContext, Intent intent, String number, bool bShow) : base(null) {
            context = AppContext;
            intentCallEnded = intent;
            this.bShow = bShow;
        }


        public override void OnChange(bool selfChange) {
            base.OnChange(selfChange);

            long seconds = LastCall();

            MainActivity.LogDebug(PhoneCallObserver.TAGCallDetection, "PhoneCallObserver Duration = " + seconds.ToString());

            if (bShow) {
                Intent i = new Intent(context, typeof(EventLogMessage));
                i.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop);
                context.StartActivity(i);
            }
        }

        long LastCall() {
            var number = expectedNumber;
            long duration = 0;
            int type = 0;
            var uri = CallLog.Calls.ContentUri;
            using (var resolver = context.ContentResolver) {
                using (ICursor cursor = resolver.Query(uri, null, null, null, "date DESC limit 1;")) {
                    if (cursor != null) {
                        int nameInd = cursor.GetColumnIndex(CallLog.Calls.Number);
                        int durInd = cursor.GetColumnIndex(CallLog.Calls.Duration);
                        int dateInd = cursor.GetColumnIndex(CallLog.Calls.Date);
                        int Incoming = cursor.GetColumnIndex(CallLog.Calls.Type);

                        if (cursor.MoveToFirst()) {
                            number = cursor.GetString(nameInd);
                            duration = cursor.GetLong(durInd);
                            var timeMilliseconds = cursor.GetLong(dateInd); ;
                            type = cursor.GetInt(Incoming);
                            var dt = DateTimeOffset.FromUnixTimeMilliseconds(timeMilliseconds);
                            MainActivity.LogDebug("DUR", "\nPhone Number:--- " + number + "\nType:" + type.ToString() + " \nCall duration in sec :--- " + duration.ToString() + " \nCall Date in sec :--- " + dt.ToString());
                        }
                        cursor.Close();
                    }
                }
            }
            //For Outgoing call
            if (bStartOutgoingCall == null || type == CallLog.Calls.OutgoingType) {
                if (duration <= 0) {
                    EventLogMessage.LogMessage(context, number + ": missed", Android.Resource.Drawable.SymCallMissed, MessagingBroadcastReceiver.iconNotOK, "inbox", false);
                }
                else {
                    EventLogMessage.LogMessage(context, number + ": " + duration.ToString() + " seconds", Android.Resource.Drawable.SymActionCall, MessagingBroadcastReceiver.iconOK, "inbox", false);
                }
                if (intentCallEnded != null) {
                    intentCallEnded.PutExtra(intentCallEnded.Action, duration);
                    intentCallEnded.PutExtra(NOTIFICATION_BROADCAST_VOICE_CALL_PICKUP, nbBeforePickup - 1);
                    context.StartActivity(intentCallEnded);
                }
                UnRegisterPhoneCallObserver(context);
            }
            return duration;
        }

        internal static void CheckPickup(Context context, Type type, String packagename, Notification notifcation, bool bAlwaytrue) {
            if (bStartOutgoingCall == type) {
                MainActivity.LogDebug(PhoneCallObserver.TAGCallDetection, "==> Message from " + type + ": " + nbBeforePickup.ToString() + " --> " + packagename);
                if (bAlwaytrue) nbBeforePickup = nbLimitPickup;
                if (nbBeforePickup >= nbLimitPickup) {

                    Intent i = new Intent(NOTIFICATION_BROADCAST_VOICE_CALL_START);
                    i.SetPackage(context.PackageName);
                    i.PutExtra(i.Action, true);
                    context.SendBroadcast(i);

                }
                nbBeforePickup++;
            }
            else MainActivity.LogDebug(PhoneCallObserver.TAGCallDetection, "==> No message " + type + " " + nbBeforePickup.ToString() + " --> " + packagename);
        }
    }
}
