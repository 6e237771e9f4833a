using System;
using Android.Content;
using Android.Database;
using Android.Provider;
using Android.Telecom;

namespace PhoneLibrary
{
    /// <summary>
    /// The phone lib: the settings the receivers and services act on, and the helpers they share
    /// </summary>
    public class MainActivity
    {
        public const string requestCode = "requestCode";

        public Android.Net.Uri GPhoneAdminUri;
        public bool bCallBack;
        public bool bAnswerPhone;
        public bool bKillNumber;
        public bool bBlockOut;
        public bool bForceNotification;
        public bool bForceAccessibility;
        public int pickUpLimitNotification;

        public static MainActivity getPhoneLib(Context context)
        {
            SettingsModel settings = SettingsModel.loadSettings(context);
            MainActivity phoneLib = new MainActivity();
            phoneLib.GPhoneAdminUri = settings.GPhoneAdminUri;
            phoneLib.bCallBack = settings.bCallBack;
            phoneLib.bAnswerPhone = settings.bAnswerPhone;
            phoneLib.bKillNumber = settings.bBlockincoming;
            phoneLib.bBlockOut = settings.bBlockoutgoing;
            phoneLib.bForceNotification = settings.bForceNoticicationKilling;
            phoneLib.bForceAccessibility = settings.bForceAccessibilityPickup;
            phoneLib.pickUpLimitNotification = settings.notificationPickUp;
            return phoneLib;
        }

        public static void LogDebug(string tag, string text)
        {
            Android.Util.Log.Debug(tag, text ?? "");
        }

        // phone type of the admin contact's number that matches number, -1 when none does
        public static int IsCallFromAdmin(Context context, string tag, Android.Net.Uri adminUri, string number, bool bLog)
        {
            if (adminUri == null || number == null || adminUri.LastPathSegment.Length == 0)
                return -1;
            string[] projection = { ContactsContract.CommonDataKinds.Phone.Number, ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Type };
            using (ICursor cursor = context.ContentResolver.Query(ContactsContract.CommonDataKinds.Phone.ContentUri, projection,
                ContactsContract.CommonDataKinds.Phone.InterfaceConsts.ContactId + "=?", new string[] { adminUri.LastPathSegment }, null))
            {
                while (cursor != null && cursor.MoveToNext())
                {
                    if (bLog)
                        LogDebug(tag, "Admin number " + cursor.GetString(0));
                    if (digits(cursor.GetString(0)) == digits(number))
                        return cursor.GetInt(1);
                }
            }
            return -1;
        }

        static string digits(string number)
        {
            return number == null ? "" : new string(Array.FindAll(number.ToCharArray(), c => char.IsDigit(c) || c == '+'));
        }

        public static bool IsTypeMobile(int type)
        {
            return type == (int)PhoneDataKind.Mobile;
        }

        public static void answerCall(Context context, string text)
        {
            LogDebug("TagCallDetection", "answerCall " + text);
            ((TelecomManager)context.GetSystemService("telecom")).AcceptRingingCall();
        }

        public static void killCall(Context context, string text)
        {
            LogDebug("TagCallDetection", "killCall " + text);
            ((TelecomManager)context.GetSystemService("telecom")).EndCall();
        }

        public static void GarbageCollect(Context context)
        {
            GC.Collect();
        }
    }
}
