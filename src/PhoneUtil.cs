using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using static Android.Provider.Telephony;

namespace PhoneLibrary
{
  public static class PhoneUtil
  {
    public static string OriginPackagename;
    private static string defaultDialPackage;
    private static int bAttempt;

    public static bool SwapDefaultPhonePackage(Activity activity, string ChangePackage, int code)
    {
      {
        if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
        {
          string defPackage = ((Android.Telecom.TelecomManager)activity.GetSystemService("telecom")).DefaultDialerPackage;
          if (ChangePackage == null)
          {
            ChangePackage = OriginPackagename;
          }
          MainActivity.LogDebug("MainActivity", "Swap PhonePackage from " + defPackage + " to " + ChangePackage);
          if (ChangePackage != null && !defPackage.Equals(ChangePackage))
          {
            if (!activity.PackageName.Equals(defPackage))
            {
              OriginPackagename = defPackage;
            }
            if (code > 0)
            {
              if (bAttempt > 0)
              {
                Intent defaultAppIntent = new Intent(activity, typeof(DerfaultAppPanel));
                defaultAppIntent.PutExtra(DerfaultAppPanel.typeTitle, 1);
                defaultAppIntent.PutExtra(DerfaultAppPanel.typeReplace, true);
                activity.StartActivityForResult(defaultAppIntent, code);
                bAttempt = 0;
              }

              if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
              {
                 
                global::Android.App.Roles.RoleManager roleManager = (global::Android.App.Roles.RoleManager)activity.GetSystemService("role");
                if (!roleManager.IsRoleHeld("android.app.role.DIALER"))
                {
                  Intent intent = roleManager.CreateRequestRoleIntent("android.app.role.DIALER");
                  activity.StartActivityForResult(intent, code);
                }
                else
                {
                  // need to show derfault app panel too for Android 10
                  Intent defaultAppIntent = new Intent(activity, typeof(DerfaultAppPanel));
                  defaultAppIntent.PutExtra(DerfaultAppPanel.typeTitle, 1);
                  activity.StartActivityForResult(defaultAppIntent, code);
                }          
              }

              else
              {
                Intent intent = new Intent("android.telecom.action.CHANGE_DEFAULT_DIALER");
                intent.PutExtra("android.telecom.extra.CHANGE_DEFAULT_DIALER_PACKAGE_NAME", ChangePackage);
                activity.StartActivityForResult(intent, code);
              }
              bAttempt++;
            }
            return true;
          }
        }
        return false;
      }
      

    }

    public static string getDefaultPackage(Context context)
    {
      if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
      {
        if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
        {
          global::Android.App.Roles.RoleManager roleManager = (global::Android.App.Roles.RoleManager)context.GetSystemService("role");
          if (roleManager.IsRoleHeld("android.app.role.DIALER"))
          {
            return context.PackageName;
          }
        }
        return ((Android.Telecom.TelecomManager)context.GetSystemService("telecom")).DefaultDialerPackage;
      }
      {
        if (defaultDialPackage == null)
        {
          Intent dial = new Intent("android.intent.action.DIAL");
          var componentInfo = context.PackageManager.ResolveActivity(dial, PackageInfoFlags.MatchDefaultOnly);
          IList<ResolveInfo> list = context.PackageManager.QueryIntentActivities(dial, PackageInfoFlags.MatchDefaultOnly);
          foreach (var l in list)
          {
            MainActivity.LogDebug("MakePhoneCall", l.ActivityInfo.PackageName + " Default:" + l.IsDefault + " Priority:" + l.Priority + " PreferredOrder:" + l.PreferredOrder);
          }

          if (list.Count > 0)
            defaultDialPackage = list[0].ActivityInfo.PackageName;
        }
      }
      return defaultDialPackage;

    }



  }
}
