using System;
using Android.Content;
using Android.Net;
using Android.Database;
using Android.Provider;
using Android.Runtime;
using Android.OS;

namespace PhoneLibrary
{
    public class SmsUtil
    {
        public static string sms_body = "sms_body";
        private static string defaultSmsPackage;
        public static string OriginPackagename = null;
        public static bool bNeedSmsHandler = false;

        static int bAttempt;

        internal static int LoggingThreadId = -1;

        internal static void ListProvider(Context context, Android.Net.Uri uri, string What, string Value)
        {
            using (ContentResolver cr = context.ContentResolver)
            {
            
                using (ICursor cur = cr.Query(uri, null, What + "=?", new string[] { Value }, null))
                {
                

                    if (cur != null)
                    {
                        while (cur.MoveToNext())
                        {
                            for (int i = 0; i < cur.ColumnCount; i++)
                            {
                                MainActivity.LogDebug(cur.GetColumnName(i) ?? "", cur.GetString(i) ?? "");
                            }
                            MainActivity.LogDebug("One row finished", "**************************************************");
                        }
                        cur.Close();
                    }                
                }
            }
        }


        const string SmsUtilAdress = "address";
        const string SmsUtilDate = "date";
        const string SmsUtilBody = "body";
        const string SmsUtilRead = "read";
        internal const string SmsUtilThreadId = "thread_id";
        const string SmsUtilType = "type";
        const string SmsUtilPerson = "person";
        static Android.Net.Uri SmsUtilUri = Telephony.Sms.ContentUri;
        static Android.Net.Uri SmsUtilThreadUri = Telephony.Sms.Conversations.ContentUri;

        public static bool saveSms(Context context, string message, string readState,
            Android.Provider.SmsMessageType folderName, string contact, int icontype ,string person = null)
        {
            bool ret = false;
            using (ContentValues values = new ContentValues())
            {
            
                try
                {
                    if  (person != null)
                       values.Put(SmsUtilPerson, person);
                       else 
                       values.Put(SmsUtilPerson, 0);

                    if (contact != null)
                        values.Put(SmsUtilAdress, contact);

                    long timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                    values.Put(SmsUtilDate, timestamp);

                    // Messager body
                    values.Put(SmsUtilBody, message);

                    values.Put(SmsUtilRead, readState);

                    values.Put(SmsUtilType, (int)folderName);

                    if (icontype == MessagingBroadcastReceiver.iconLogging)
                    {
                        CreateThreadId(context);
                        if (LoggingThreadId > 0)
                            values.Put(SmsUtilThreadId, LoggingThreadId);
                    }

                    using (ContentResolver resolver = context.ContentResolver)
                    using (Android.Net.Uri uri = resolver.Insert(SmsUtilUri, values))
                    {
                    }
                    ret = true;
                }
                catch (Exception e)
                {
                    MainActivity.LogDebug("SaveSms Error :", e.Message);
                    ret = false;
                }
            }
            return ret;
        }
        static void UpdatePerson(Context context, Android.Net.Uri lastUri, int person)
        {
            using (ContentResolver cr = context.ContentResolver)
            {
                
                using (ICursor cur = cr.Query(lastUri, null, null, null, null))
                {
                

                    if (cur != null)
                    {
                        while (cur.MoveToNext())
                        {
                            for (int i = 0; i < cur.ColumnCount; i++)
                            {
                                MainActivity.LogDebug(cur.GetColumnName(i) ?? "", cur.GetString(i) ?? "");
                            }
                            MainActivity.LogDebug("One row finished", "**************************************************");
                        }
                        cur.Close();
                    }                
                }
            }
        }
        static void logdbcolumn(Context context, Android.Net.Uri uri)
        {
            using (ContentResolver cr = context.ContentResolver) { 
            
                using (ICursor cur = cr.Query(uri, null, SmsUtilThreadId + "=?", new string[] { LoggingThreadId.ToString() ?? "" }, null))
                {


                    if (cur != null)
                    {
                        foreach (String x in cur.GetColumnNames())
                        {
                            MainActivity.LogDebug("Table " + SmsUtilThreadUri?.ToString(), x);
                        }

                        cur.Close();
                    }                
                }
            }
        }
        static void CreateThreadId(Context context)
        {
            if (LoggingThreadId > 0)
            {
                using (ContentResolver cr = context.ContentResolver)
                { 
                
                    using (ICursor cur = cr.Query(SmsUtilThreadUri, null, SmsUtilThreadId + "=?", new string[] { LoggingThreadId.ToString() ?? "" }, null))
                    {
                

                        if (cur != null)
                        {
                            if (cur.Count <= 0)
                                LoggingThreadId = 0;
                            cur.Close();
                        }                    
                    }
                }
            }
            if (LoggingThreadId <= 0)
            {
                logdbcolumn(context, SmsUtilThreadUri);
                logdbcolumn(context, SmsUtilUri);
                ContentValues values = new ContentValues();
                values.Put(SmsUtilAdress, "Alarm Logging");
                values.Put(SmsUtilBody, "Service Started");
                long timestamp = DateTimeOffset.Now.Subtract(new TimeSpan(0,0,59)).ToUnixTimeMilliseconds();
                values.Put(SmsUtilDate, timestamp);
                values.Put(SmsUtilType, (int)Android.Provider.SmsMessageType.Sent);
                using (ContentResolver resolver = context.ContentResolver)
                {  
                    using (Android.Net.Uri uri = resolver.Insert(SmsUtilUri, values))
                    {
                        if (uri != null)
                        {
                            using (ContentResolver cr = context.ContentResolver)
                            {

                                using (ICursor cur = cr.Query(uri, new string[] { SmsUtilThreadId }, null, null, null))
                                {


                                    if (cur != null)
                                    {
                                        if (cur.MoveToFirst())
                                        {
                                            LoggingThreadId = cur.GetInt(0);
                                        }

                                        cur.Close();
                                    }
                                }
                            }
                        }
                    }
                }
                values.Dispose();
            }
        }

        // Return null if no default was found
        public static string getDefaultPackage(Context context)
        {
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                   if (((Android.App.Roles.RoleManager)context.GetSystemService(Context.RoleService)).IsRoleHeld(Android.App.Roles.RoleManager.RoleSms))
                        return context.PackageName;
                }
                return Telephony.Sms.GetDefaultSmsPackage(context);
            }
            else
            {
                if (defaultSmsPackage == null)
                {
                    Intent it = new Intent(Intent.ActionSendto);
                    it.SetData(Android.Net.Uri.Parse("smsto:"));
                    Android.Content.PM.ResolveInfo ri = context.PackageManager.ResolveActivity(it, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);
                    System.Collections.Generic.IList<Android.Content.PM.ResolveInfo> matches = context.PackageManager.QueryIntentActivities(it,
                        Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);
                    foreach (Android.Content.PM.ResolveInfo res in (System.Collections.Generic.IList<Android.Content.PM.ResolveInfo>)matches)
                    {
                       MainActivity.LogDebug("MakePhoneCall", res.ActivityInfo.PackageName + " Default:" + res.IsDefault + " Priority:" + res.Priority + " PreferredOrder:" + res.PreferredOrder);
                    }

                    if (matches.Count > 0)
                    {
                        defaultSmsPackage = matches[0].ActivityInfo.PackageName;
                    }
                }
                return defaultSmsPackage;
            }
        }
        public static bool SwapDefaultSmsPackage(Android.App.Activity activity, string ChangePackage, int code)
        {
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                string defaultPackage = getDefaultPackage(activity);
                MainActivity.LogDebug("MainActivity", "Swap SmsPackage from " + (defaultPackage ?? "null") + " to " + ChangePackage);
                if (ChangePackage == null)
                    ChangePackage = OriginPackagename;
                if (ChangePackage != null && defaultPackage != null && !defaultPackage.Equals(ChangePackage))
                {
                    if (!activity.PackageName.Equals(defaultPackage))
                        OriginPackagename = defaultPackage;
                    if (code > 0)
                    {
                        if (bAttempt > 0)
                        {
                            Intent intent = new Intent(activity, typeof(DerfaultAppPanel));
                            intent.PutExtra(DerfaultAppPanel.typeTitle, 2);
                            intent.PutExtra(DerfaultAppPanel.typeReplace, true);
                            activity.StartActivityForResult(intent, code);
                            bAttempt = 0;
                        }
                        else if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                        {
                            Android.App.Roles.RoleManager roleManager = (Android.App.Roles.RoleManager)activity.GetSystemService(Context.RoleService);
                            if (!roleManager.IsRoleHeld(Android.App.Roles.RoleManager.RoleSms))
                            {
                                Intent intent = roleManager.CreateRequestRoleIntent(Android.App.Roles.RoleManager.RoleSms);
                                activity.StartActivityForResult(intent, code);
                            }
                            else { 
                                Intent intent = new Intent(activity, typeof(DerfaultAppPanel));
                                intent.PutExtra(DerfaultAppPanel.typeTitle, 2); //SMS message
                                activity.StartActivityForResult(intent, code);
                            }
                        }
                        else
                        {
                            Intent intent = new Intent(Telephony.Sms.Intents.ActionChangeDefault);
                            intent.PutExtra(Telephony.Sms.Intents.ExtraPackageName, ChangePackage);
                            activity.StartActivityForResult(intent, code);
                        }
                        bAttempt++;
                    }
                    bNeedSmsHandler = true;
                    return true;
                }
            }
            return false;
        }

    }

}
