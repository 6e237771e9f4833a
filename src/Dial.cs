using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Sax;
using Android.Support.V7.App;
using Android.Widget;
using static Android.Provider.Telephony;
using static Android.Provider.Telephony.Sms;
using Android.Telephony;
using Android.Icu.Lang;
using Android.Telephony.Euicc;
using Java.Util.Concurrent;
using Android.Bluetooth;
using Android.Telecom;
using AlertDialog = Android.Support.V7.App.AlertDialog;


namespace PhoneLibrary
{
  [Activity(Label = "AlarmM PhoneCall", Theme = "@style/Theme.AppCompat.NoActionBar")]
  [IntentFilter(new[] {"android.intent.action.DIAL", "android.intent.action.CALL"},

      Categories = new[] {"android.intent.category.DEFAULT", "android.intent.category.BROWSABLE"},

      DataScheme = "tel", Priority = 1000)]
  [IntentFilter(new[] { "android.intent.action.DIAL"},

      Categories = new[] { "android.intent.category.DEFAULT"},
      Priority = 1000)]
  public class dial : AppCompatActivity
  {
      AlertDialog dialog;
      MainActivity phonelib;
      int permState;
      bool bCheck, bAuto;

      protected override void OnCreate(Bundle savedInstanceState)
      {
          base.OnCreate(savedInstanceState);
          Window.AddFlags(Android.Views.WindowManagerFlags.ShowWhenLocked);
          Window.AddFlags(Android.Views.WindowManagerFlags.TurnScreenOn);
          Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);

          bCheck = true;
          Intent intent = PackageManager.GetLaunchIntentForPackage(this.PackageName);
      }

      private void CheckPermsission()
      {
        callphone();
      }

      public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
      {

        if (requestCode > 0 && PhonePermission.checkPermissionAgain(this, "Don't create Calendar in order", true,permissions, grantResults) == 0)
        {
          permState++;
          bCheck = true;
        }
        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

      }

      protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
      {

        if (resultCode == Result.Ok)
        {
          permState++;
          bCheck = true;
        }
        else
        {
          Finish();
        }
        base.OnActivityResult(requestCode, resultCode, data);

      }


      private void callphone()
      {
       string phonenumber = "";

        if (this.Intent != null)
        {
          if (this.Intent.Action != null)
          {
            if (this.Intent.Data != null)
            {
              phonenumber = this.Intent.Data.SchemeSpecificPart;
              if (phonenumber.Length > 0)
              {
                bAuto = Intent.GetBooleanExtra(Intent.Action, false);
                if (bAuto)
                {
                  makePhoneCall(phonenumber);
                  this.Finish();
                  return;
                }
              }
            }
          }
        }
        sendManually(phonenumber);

      }

    private void forward(string phonumber)
    {
      Intent dialIntent = new Intent();
      dialIntent.SetFlags(ActivityFlags.NewTask);
      MainActivity.LogDebug("Dial Activity uri", "URI: " + this.Intent.Data);
      dialIntent.SetData(this.Intent.Data);
      dialIntent.SetAction(Intent.Action);
      string appname = "dialer";
      IList<ResolveInfo> packages = PackageManager.QueryIntentActivities(dialIntent, PackageInfoFlags.MatchAll);

      if (packages.Count > 0)
      {
        foreach (var pack in packages)
          {
            MainActivity.LogDebug("Dial Activity", "PackageName: " + pack.ActivityInfo.PackageName);
            if (pack.ActivityInfo.PackageName.StartsWith("com.android."))
            {
                appname = pack.ActivityInfo.PackageName;
                break;
            }
        }

        dialIntent.SetPackage(appname);
        if (PackageManager.QueryIntentActivities(dialIntent, PackageInfoFlags.MatchAll).Count > 0)
        {
          string text = phonumber + " at " + DateTime.Now.ToString();
          EventLogMessage.LogMessage(this, text, Android.Resource.Drawable.SymCallOutgoing, MessagingBroadcastReceiver.iconOK, "outbox", false);
          StartActivity(dialIntent);
        }
      }

    }

      private void makePhoneCall(string phonumber)
      {
          Intent dialIntent = new Intent(Intent.ActionCall);
          dialIntent.AddFlags(ActivityFlags.NewTask);
          dialIntent.AddCategory(Intent.CategoryDefault);

          dialIntent.SetData(Android.Net.Uri.Parse("tel:" + phonumber));
          var componentInfo = PackageManager.ResolveActivity(dialIntent, PackageInfoFlags.MatchDefaultOnly);
          IList<ResolveInfo> list = PackageManager.QueryIntentActivities(dialIntent, PackageInfoFlags.MatchDefaultOnly);
          foreach (var l in list)
          {
              MainActivity.LogDebug("MakePhoneCall", l.ActivityInfo.PackageName + " Default:" + l.IsDefault + " Priority:" + l.Priority + " PreferredOrder:" + l.PreferredOrder);
          }
          if( list.Count > 0)
          {

            dialIntent.SetComponent(new ComponentName(list[0].ActivityInfo.PackageName, list[0].ActivityInfo.Name));

            try
            {
              bool bMonitor = false;
              if (!PhonePermission.checkPermission(null, this, "android.permission.PROCESS_OUTGOING_CALLS") &&
                  !PhoneCallObserver.RegisterPhoneCallObserver(this.ApplicationContext, null, null, phonumber, 0))
              {
                 bMonitor = true;
              }

                StartActivity(dialIntent);
                global::Android.App.Roles.RoleManager roleManager = (global::Android.App.Roles.RoleManager)this.GetSystemService("role");
                if (bMonitor && (roleManager == null || !roleManager.IsRoleHeld("android.app.role.CALL_REDIRECTION")))
                {
                 string text =  "Action Call: " + phonumber;
                 EventLogMessage.LogMessage(this, text, Android.Resource.Drawable.SymCallOutgoing, MessagingBroadcastReceiver.iconOK, "outbox", false);
                }
            }
            catch (Exception e)
            {
                EventLogMessage.LogMessage(this, phonumber, Android.Resource.Drawable.SymCallMissed, MessagingBroadcastReceiver.iconNotOK, "inbox", false);
             }
          }
          else
          {
                EventLogMessage.LogMessage(this, "Missing Calling Apps "+ list.Count, Android.Resource.Drawable.SymCallMissed, MessagingBroadcastReceiver.iconNotOK, "inbox", false);
          }
      }

      private void sendManually(string phonenumber)
      {

          EditText PhoneNumber = new EditText(this);
          PhoneNumber.Text = phonenumber;
          PhoneNumber.Enabled = phonenumber.Length <= 0;

          AlertDialog.Builder alert = new AlertDialog.Builder(this);
          alert.SetCancelable(false);
          alert.SetView(PhoneNumber);

          alert.SetNegativeButton("CANCEL", (senderAlert, args) => { this.Finish(); });

          alert.SetPositiveButton("CALL", (senderAlert, args) =>
          {
              makePhoneCall(PhoneNumber.Text);
              this.Finish();
          });

          alert.SetTitle("Enter the Phone Number");

          dialog = alert.Show();

      }

      protected override void OnResume()
        {
          if (bCheck)
          {
            bCheck = false;
            CheckPermsission();
          }
          base.OnResume();
        }


      protected override void OnDestroy()
      {
          if (dialog != null)
              dialog.Dismiss();
          MainActivity.GarbageCollect(this);
          GC.Collect();
          base.OnDestroy();
      }
  }

  [BroadcastReceiver(Permission = "android.permission.BROADCAST_SMS")]
  [IntentFilter(new[] { Intents.SmsDeliverAction, Intents.SmsReceivedAction })]
  public class SmsReceiver : BroadcastReceiver
  {
      public override void OnReceive(Context context, Intent intent)
      {
          if (intent.Action == Intents.SmsReceivedAction)
          {
              SmsMessage[] msgs = Intents.GetMessagesFromIntent(intent);
              foreach (SmsMessage message in msgs)
              {
                  string phoneNumber = message.OriginatingAddress;
                  string msgBody = message.MessageBody;
                  SmsUtil.saveSms(context, msgBody, "1", Android.Provider.SmsMessageType.Inbox, phoneNumber,
                      Android.Resource.Drawable.SymActionEmail);

              }
          }
      }
  }

  [BroadcastReceiver(Permission = "android.permission.BROADCAST_WAP_PUSH")]
  [IntentFilter(new[] { Intents.WapPushDeliverAction }, DataMimeType = "application/vnd.wap.mms-message")]
  public class MmsReceiver : BroadcastReceiver
  {
      public override void OnReceive(Context context, Intent intent)
      {
      }
  }


  [Activity(Label = "AlarmM SMS", Theme = "@style/Theme.AppCompat.NoActionBar")]
    [IntentFilter(new[] { Android.Content.Intent.ActionSendto, Intent.ActionSend },

        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },

        DataSchemes = new[] { "sms", "smsto", "mms", "mmsto" })]

        [IntentFilter(new[] {Intent.ActionSend},
            Categories = new[] {Android.Content.Intent.CategoryDefault},
            DataMimeType = "text/plain")]
        [IntentFilter(new[] {Intent.ActionView},
            Categories = new[] {Android.Content.Intent.CategoryDefault},
            DataMimeType = "vnd.android-dir/mms-sms")]
    public class ComposeSmsActivity : AppCompatActivity
    {
        AlertDialog dialog;
        MainActivity phonelib;
        int permState;
        bool bAuto;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Window.AddFlags(Android.Views.WindowManagerFlags.ShowWhenLocked);
            Window.AddFlags(Android.Views.WindowManagerFlags.TurnScreenOn);
            Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);
            CheckPermsission();
        }

        private void CheckPermsission()
        {
          SendMessage();
        }

        protected override void OnNewIntent(Intent intent)
        {
          SendMessage();
          base.OnNewIntent(intent);

        }

        private void SendMessage()
        {
          string phonenumber = "";
          string body = "";
          if (this.Intent != null)
          {
            if (this.Intent.Action != null)
            {
              if (this.Intent.Data != null)
              {
                phonenumber = this.Intent.Data.SchemeSpecificPart;
                if (this.Intent.HasExtra(SmsUtil.sms_body))
                {
                  body = Intent.GetStringExtra(SmsUtil.sms_body);
                  if (phonenumber.Length > 0)
                  {
                    bAuto = Intent.GetBooleanExtra(Intent.Action, false);
                    if (bAuto)
                    {
                      bool bAutoReply = Intent.GetBooleanExtra("IntentAutoReply", false);
                      sendMessage(phonenumber, body, bAutoReply);
                      return;
                    }
                  }
                }
              }
            }
          }
          sendManually(phonenumber, body);

        }


        private void sendMessage(string phonenumber, string message, bool bAutoReply)
        {
          EventLogMessage.SendSMS(this, phonenumber, message, bAutoReply);
          Finish();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {

            if (requestCode != 0 && PhonePermission.checkPermissionAgain(this, "Don't create Calendar in order",true, permissions, grantResults) == 0)
            {
                permState++;
                CheckPermsission();
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {

          if (resultCode == Result.Ok)
          {
            permState++;
            CheckPermsission();
          }
          else
          {
              Finish();
          }
          base.OnActivityResult(requestCode, resultCode, data);

        }


        protected override void OnDestroy()
        {
            if (dialog != null)
                dialog.Dismiss();
            MainActivity.GarbageCollect(this);
            GC.Collect();
            base.OnDestroy();
        }

        private void forward()
        {
            Intent dialIntent = new Intent();
            MainActivity.LogDebug("Dial Activity uri", "URI: " + this.Intent.Data);
            dialIntent.SetData(this.Intent.Data);
            dialIntent.SetAction(Intent.Action);
            if (Intent.Extras != null)
            {
                dialIntent.PutExtras(this.Intent.Extras);
            }
            string appname = "dialer";
            IList<ResolveInfo> packages = PackageManager.QueryIntentActivities(dialIntent, PackageInfoFlags.MatchAll);

            if (packages.Count > 0)
            {
                foreach (var pack in packages)
                {
                    MainActivity.LogDebug("Dial Activity", "PackageName: " + pack.ActivityInfo.PackageName);
                    if (pack.ActivityInfo.PackageName.StartsWith("com.android."))
                    {
                        appname = pack.ActivityInfo.PackageName;
                        break;
                    }
                }
              dialIntent.SetPackage(appname);
              if (PackageManager.QueryIntentActivities(dialIntent, PackageInfoFlags.MatchAll).Count > 0)
                {
                    StartActivity(dialIntent);
                    Finish();
                }
            }

        }

        private void sendManually(string phonenumber, string message)
        {
            LinearLayout linear = new LinearLayout(this)
            {
                Orientation = Android.Widget.Orientation.Vertical
            };
            TextView label1 = new TextView(this)
            {
                Text = "Phone Number: "
            };
            linear.AddView(label1);
            EditText PhoneNumber = new EditText(this);
            PhoneNumber.Text = phonenumber;
            PhoneNumber.Enabled = phonenumber.Length <= 0;
            linear.AddView(PhoneNumber);
            TextView label2 = new TextView(this)
            {
                Text = "Message: "
            };
            linear.AddView(label2);
            EditText SmsText = new EditText(this);
            SmsText.Text = message;
            linear.AddView(SmsText);

            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetCancelable(false);
            alert.SetView(linear);

            alert.SetNegativeButton("CANCEL", (senderAlert, args) => { this.Finish(); });

            alert.SetPositiveButton("SEND", (senderAlert, args) =>
              {
                  sendMessage(PhoneNumber.Text, SmsText.Text, false);
              });

            alert.SetTitle("SEND and SMS Message");

            dialog = alert.Show();

        }

    }



    [Service(Permission = "android.permission.SEND_RESPOND_VIA_MESSAGE",
      Exported = true)]
    [IntentFilter(new[] { "android.intent.action.RESPOND_VIA_MESSAGE" },
      Categories = new[] { Android.Content.Intent.CategoryDefault },
      DataSchemes = new[] { "sms", "smsto", "mms", "mmsto" })]
    public class HeadlessSmsSendService : Service
    {
      public override IBinder OnBind(Intent intent)
      {
        return null;
      }
    }
}
