using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using System;
using System.Collections.Generic;

namespace PhoneLibrary
{
    public class PhonePermission
    {
        public static bool checkManifestPerm(IList<string> listPerm, string permission)
        {
            if (listPerm != null)
            {
                foreach (string perm in listPerm)
                {
                    if (perm == permission)
                        return true;
                }
            }
            return false;
        }
        public static bool checkPermission(IList<string> listPerm, Activity activity, string permission, string message = null, List<string> list = null, int code = 0)
        {
            if (listPerm != null)
            {
                bool bFound = false;
                foreach (string perm in listPerm)
                {
                    if (perm == permission)
                    {
                        bFound = true;
                    }
                }
                if (!bFound)
                    return true;
            }
            if (ContextCompat.CheckSelfPermission(activity, permission) != (int)Android.Content.PM.Permission.Granted)
            {
                if ((list != null)&&(!list.Contains(permission)))
                    list.Add(permission);
                if (message != null)
                {
                     EventLogMessage.LogMessage(activity, message, 17301577,
                        MessagingBroadcastReceiver.iconNotOK, "outbox", false);
                }
                if (code > 0)
                    ActivityCompat.RequestPermissions(activity, new string[] { permission }, code);
                return false;
            }
            else
            {
                if (code > 0)
                {
                    ActivityCompat.RequestPermissions(activity, new string[] { permission }, code);
                    return false;
                }
            }
            return true;
        }
        public static bool CheckDenyPermissionSetManuallyInSetting(Activity activity, int code)
        {
            IList<string> requestedPermissions = activity.PackageManager.GetPackageInfo(activity.PackageName, PackageInfoFlags.Permissions).RequestedPermissions;
            List<string> denyPermissions = new List<string>();
            foreach (string perms in requestedPermissions)
            {
                if (checkPermission(null, activity, perms, null, null, 0))
                    denyPermissions.Add(perms);
            }
            if (denyPermissions.Count > 0)
            {
                ActivityCompat.RequestPermissions(activity, denyPermissions.ToArray(), code);
                return false;
            }
            return true;
        }

        public enum em_perm_stat
        { en_perm_status_OK=0, en_perm_status_Dialog=1, en_perm_status_Wrong = 2 };

        public static em_perm_stat checkPermissionAgain(Activity activity, string explaination, bool bFinish,
            string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults,  Intent cancelIntent = null)
        {
            HashSet<string> setPerm = new HashSet<string>();
            bool bFine = true;
            for (int index = 0; index < permissions.Length; index++)
            {
                if (grantResults[index] == (Android.Content.PM.Permission)(-1))
                {
                    bFine = false;
                    if (
                        !ActivityCompat.ShouldShowRequestPermissionRationale(activity,
                       permissions[index]))
                    {
                        PermissionInfo info = activity.PackageManager.GetPermissionInfo(
                             permissions[index], PackageInfoFlags.Permissions);
                        if (info.Group != null)
                        {
                            string strPerm = info.Group.Substring(info.Group.LastIndexOf(".") + 1);
                            setPerm.Add(strPerm);
                        }
                  
                    }
                }
            }
            if (setPerm.Count > 0)
            {

                string strPermission = "";
                foreach (string perm in setPerm)
                {
                    strPermission += perm;
                    strPermission += "\n";
                }
                strPermission += "OK will redirect to Application info \nWhere permission can be manually added or\n";
                strPermission += explaination;
                strPermission += "\n to not use this permission";

                AlertDialog.Builder alert = new AlertDialog.Builder(activity);
                alert.SetTitle("Missing Permission Group");
                alert.SetMessage(strPermission);
                alert.SetNegativeButton("CANCEL", (senderAlert, args) =>
                {
                    if (cancelIntent != null)
                    {
                        int irequestCode = cancelIntent.GetIntExtra(MainActivity.requestCode, 0);
                        if (irequestCode > 0)
                            activity.StartActivityForResult(cancelIntent, irequestCode);
                        else
                            activity.StartActivity(cancelIntent);
                    }

                    if (bFinish)
                        activity.Finish();
                });
                alert.SetNeutralButton("OK", (senderAlert, args) =>
                {
                    Intent intent = new Intent();
                    intent.SetAction(Android.Provider.Settings.ActionApplicationDetailsSettings);
                    Android.Net.Uri uri = Android.Net.Uri.FromParts("package", activity.PackageName, null);
                    intent.SetData(uri);
                    activity.StartActivityForResult(intent, 7);
                    if (bFinish)
                        activity.Finish();
                });
                alert.Show();
                return em_perm_stat.en_perm_status_Dialog;

            }
            if (!bFine && bFinish)
                activity.Finish();
            if (!bFine)
                return em_perm_stat.en_perm_status_Wrong;
            return em_perm_stat.en_perm_status_OK;

        }
    }
}
