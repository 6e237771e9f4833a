// Stand-in for the Android device (continued): activities and their results, dialogs, broadcasts, services,
// the status bar and the telephony state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.AccessibilityServices;
using Android.App;
using Android.Content;
using Android.Service.Notification;
using Android.Telecom;
using Android.Views;
using Android.Views.Accessibility;

namespace Android.Host
{
    public static partial class Device
    {
        public static Activity Top { get { return Stack.LastOrDefault(); } }

        // ---- activities
        internal static void StartActivity(Intent intent, Activity caller, int requestCode)
        {
            var target = QueryActivities(intent).FirstOrDefault();
            if (target == null) throw new ActivityNotFoundException("No Activity found to handle Intent { " + intent + " }");
            if (target.ActivityInfo.PackageName != PackageName)
            {
                Print("system activity " + target.ActivityInfo.PackageName + ": " + intent + (requestCode >= 0 ? " (for result " + requestCode + ")" : ""));
                if (requestCode >= 0 && caller != null) SystemScreens.Add((caller, requestCode, intent));
                return;
            }
            var type = types.First(t => t.FullName == target.ActivityInfo.Name);
            Post(() => Launch(type, intent, caller, requestCode));
        }

        static void Launch(Type type, Intent intent, Activity caller, int requestCode)
        {
            var top = Top;
            if (intent.Flags.HasFlag(ActivityFlags.SingleTop) && top?.GetType() == type)
            {
                Print("new intent to " + type.FullName + ": " + intent);
                top.NewIntent(intent);
                return;
            }
            var a = (Activity)Activator.CreateInstance(type);
            a.Intent = intent; a.caller = caller; a.requestCode = requestCode;
            if (top != null && top.resumed) { top.Pause(); top.resumed = false; }
            Stack.Add(a);
            Print("activity started: " + (intent.Component != null ? "" : type.FullName + " ") + intent);
            a.Create();
            if (a.finishing) { FinishNow(a); return; }
            a.Resume(); a.resumed = true;
            CreateMenu(a);
        }

        internal static void CreateMenu(Activity a)
        {
            a.menu = new Menu();
            a.OnCreateOptionsMenu(a.menu);
        }

        internal static void Finish(Activity a)
        {
            a.finishing = true;
            Post(() => FinishNow(a));
        }

        static void FinishNow(Activity a)
        {
            if (!Stack.Contains(a)) return;
            bool wasTop = Top == a;
            if (a.resumed) { a.Pause(); a.resumed = false; }
            Stack.Remove(a);
            if (Dialog?.owner == a) Dialog = null;
            a.Destroy();
            Print("activity finished: " + a.GetType().FullName + " result " + a.resultCode);
            if (a.caller != null && a.requestCode >= 0) a.caller.ActivityResult(a.requestCode, a.resultCode, a.resultData);
            if (wasTop && Top != null && !Top.resumed) { Top.Resume(); Top.resumed = true; }
        }

        // the user answers the system screen on top
        static void AnswerSystemScreen(bool ok)
        {
            if (SystemScreens.Count == 0) { Print("no system screen waits for a result"); return; }
            var s = SystemScreens.Last();
            SystemScreens.RemoveAt(SystemScreens.Count - 1);
            var i = s.Intent;
            if (ok && i.Action == "android.app.role.action.REQUEST_ROLE") Roles.Add(i.GetStringExtra("android.app.role.extra.ROLE_NAME"));
            if (ok && i.Action == Android.Provider.Telephony.Sms.Intents.ActionChangeDefault) SetRole(Android.App.Roles.RoleManager.RoleSms, i.GetStringExtra("package") == PackageName);
            if (ok && i.Action == "android.telecom.action.CHANGE_DEFAULT_DIALER") SetRole("android.app.role.DIALER", i.GetStringExtra("android.telecom.extra.CHANGE_DEFAULT_DIALER_PACKAGE_NAME") == PackageName);
            var result = ok ? Result.Ok : Result.Canceled;
            Print("result " + result + " to " + s.Caller.GetType().FullName + " (" + s.Code + ")");
            s.Caller.ActivityResult(s.Code, result, null);
        }

        static void SetRole(string role, bool held) { if (held) Roles.Add(role); else Roles.Remove(role); }

        internal static void ShowDialog(AlertDialog d) { Dialog = d; Print("dialog shown: " + d.title); }
        internal static void DismissDialog(AlertDialog d) { if (Dialog == d) { Dialog = null; Print("dialog dismissed: " + d.title); } }

        // ---- broadcasts: registered receivers keep their instance, manifest receivers get a new one
        internal static void SendBroadcast(Intent intent, bool ordered, string data, Result code = Result.Ok)
        {
            Print("broadcast sent: " + intent);
            Post(() => Deliver(intent, ordered, data, code));
        }

        static string Deliver(Intent intent, bool ordered, string data, Result code)
        {
            var targets = new List<(Context, BroadcastReceiver)>();
            if (intent.Component == null)
                targets.AddRange(Receivers.Where(r => r.Filter.actions.Contains(intent.Action)).Select(r => (r.Context, r.Receiver)));
            if (intent.Package == null || intent.Package == PackageName)
                foreach (var t in types.Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(BroadcastReceiverAttribute), false).Length > 0))
                    if (intent.Component != null ? intent.Component.ClassName == t.FullName : Filters(t).Any(f => f.Actions.Contains(intent.Action)))
                        targets.Add((App, (BroadcastReceiver)Activator.CreateInstance(t)));
            foreach (var (context, receiver) in targets)
            {
                receiver.ResultCode = code; receiver.ResultData = data;
                receiver.OnReceive(context, intent);
                if (ordered) { code = receiver.ResultCode; data = receiver.ResultData; }
            }
            return data;
        }

        // ---- services: one instance a type, created on first start or bind
        internal static ComponentName StartService(Intent intent)
        {
            var type = Component(intent, typeof(Android.App.Service));
            if (type == null) { Print("no service for " + intent); return null; }
            Post(() =>
            {
                var s = Bind(type);
                Print("service started: " + type.FullName + " " + intent.Action);
                s.OnStartCommand(intent, 0, ++startId);
            });
            return new ComponentName(PackageName, type.FullName);
        }

        static Android.App.Service Bind(Type type)
        {
            if (!services.TryGetValue(type, out var s))
            {
                services[type] = s = (Android.App.Service)Activator.CreateInstance(type);
                s.OnCreate();
                (s as AccessibilityService)?.Connected();
            }
            return s;
        }

        static T BindApp<T>() where T : Android.App.Service
        {
            var type = types.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
            return type == null ? null : (T)Bind(type);
        }

        internal static void StopService(Android.App.Service s)
        {
            var type = s.GetType();
            if (services.TryGetValue(type, out var running) && running == s)
            {
                services.Remove(type);
                s.OnDestroy();
                Print("service stopped: " + type.FullName);
            }
        }

        // ---- the status bar; posted notifications reach the enabled listener and accessibility services
        internal static void PostNotification(string package, int id, Notification n)
        {
            StatusBar.RemoveAll(x => x.Package == package && x.Id == id);
            StatusBar.Add((package, id, n));
            Print("notification " + id + " posted by " + package + ": " + n);
            Post(() =>
            {
                if (Android.Support.V4.App.NotificationManagerCompat.GetEnabledListenerPackages(App).Contains(PackageName))
                    BindApp<NotificationListenerService>()?.OnNotificationPosted(new StatusBarNotification(package, id, n));
                var access = types.FirstOrDefault(t => typeof(AccessibilityService).IsAssignableFrom(t));
                string enabled;
                if (access != null && Secure.TryGetValue("accessibility_enabled", out enabled) && enabled == "1" && Secure.TryGetValue("enabled_accessibility_services", out enabled)
                    && enabled.Split(':').Contains(PackageName + "/" + Java.Lang.Class.FromType(access).CanonicalName, StringComparer.OrdinalIgnoreCase))
                    ((AccessibilityService)Bind(access)).OnAccessibilityEvent(new AccessibilityEvent { EventType = EventTypes.NotificationStateChanged, PackageName = package, ParcelableData = n });
            });
        }

        internal static void CancelNotification(string package, int id)
        {
            if (StatusBar.RemoveAll(x => x.Package == package && x.Id == id) > 0) Print("notification " + id + " cancelled");
        }

        // ---- telephony: the radio's call state and telecom's calls
        internal static void AcceptRingingCall()
        {
            var call = calls.FirstOrDefault(c => c.State == CallState.Ringing);
            if (call != null) call.Answer(VideoProfileState.AudioOnly);
            else if (phoneState == "RINGING") { phoneState = "OFFHOOK"; Print("call answered: " + phoneNumber); }
            else Print("no ringing call to answer");
        }

        internal static bool EndCall()
        {
            var call = calls.FirstOrDefault(c => c.State != CallState.Disconnected);
            if (call != null) { call.Disconnect(); return true; }
            if (phoneState == "IDLE") { Print("no call to end"); return false; }
            phoneState = "IDLE";
            Print("call ended: " + phoneNumber);
            return true;
        }

        static void PhoneState(string state, string number)
        {
            phoneState = state;
            if (number != null) phoneNumber = number;
            var i = new Intent(Android.Telephony.TelephonyManager.ActionPhoneStateChanged).PutExtra("state", state);
            if (phoneNumber != null) i.PutExtra("incoming_number", phoneNumber);
            SendBroadcast(i, false, null);
        }

        static void OutgoingCall(string number)
        {
            phoneNumber = number;
            var i = new Intent(Intent.ActionNewOutgoingCall).PutExtra(Intent.ExtraPhoneNumber, number);
            Print("broadcast sent (ordered): " + i);
            Post(() =>
            {
                string data = Deliver(i, true, number, Result.Ok);
                if (data == null) { Print("call cancelled: " + number); return; }
                Print("call placed: " + data);
                phoneState = "OFFHOOK";
                if (Roles.Contains("android.app.role.CALL_REDIRECTION"))
                    BindApp<CallRedirectionService>()?.OnPlaceCall(Android.Net.Uri.Parse("tel:" + data), new PhoneAccountHandle(new ComponentName("com.android.phone", "TelephonyConnectionService"), "1"), true);
            });
        }

        static void AddCall(string number, CallState state)
        {
            var call = new Call(++callCount, number, state);
            calls.Add(call);
            Print("call " + call.number + " added: " + number + " " + state);
            if (Roles.Contains("android.app.role.DIALER")) BindApp<InCallService>()?.OnCallAdded(call);
        }

        static void RemoveCall(Call call)
        {
            calls.Remove(call);
            Print("call " + call.number + " removed");
            if (Roles.Contains("android.app.role.DIALER")) BindApp<InCallService>()?.OnCallRemoved(call);
            call.Destroyed();
        }
    }
}
