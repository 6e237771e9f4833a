using System;
using Android.Content;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using Android.Database;
using Android.Provider;
using Android.OS;
using Android.Content.PM;
using Android.Media;
using Android.Util;
using Android.Runtime;
using Android.App;
using Android.Net;

namespace PhoneLibrary {
    public class SettingsModel {
        private string prefname;

        //configurationData - get
        // data is :
        // bForce_IntentCall
        // bStartAutomaticAtReboot
        public bool bForce_IntentCall;
        public bool bStartAutomaticAtReboot;
        public Boolean bPreferedSms;
        public Boolean bBlockincoming;
        public Boolean bCallBack;
        public Boolean bBlockoutgoing;
        public Boolean bAnswerPhone;
        public String password;
        public Boolean bIsDefault;
        public int notificationPickUp;
        public bool bForceAccessibilityPickup {
            get {
                return (int)Build.VERSION.SdkInt < 18 || bPreferAccessibiltyPickup;
            }
        }
        public bool bForceNoticicationKilling {
            get {
                return (int)Build.VERSION.SdkInt >= 18 && ((int)Build.VERSION.SdkInt < 23 || bAvoidDefaultHandler || bPreferNotificationKilling && (int)Build.VERSION.SdkInt < (int)BuildVersionCodes.O);
            }

        }
        public bool bPreferNotificationKilling;
        public Boolean bPreferAccessibiltyPickup;
        public Boolean bAvoidDefaultHandler;

        public String GPhoneAdmin;
        public Android.Net.Uri GPhoneAdminUri;

        private SettingsModel oldSettings;

        public SettingsModel(Context context, String prefname="Settings") {
            this.prefname = prefname;
            // Read Settingsfile
            ISharedPreferences prefs = context.GetSharedPreferences(prefname,FileCreationMode.Private);
            bForce_IntentCall = prefs.GetBoolean("bForce_IntentCall",false);
            bStartAutomaticAtReboot = prefs.GetBoolean("bStartAutomaticAtReboot",false);
            bCallBack = prefs.GetBoolean("bCallBack",true);
            bBlockincoming = prefs.GetBoolean("bBlockingIncoming",false);
            bBlockoutgoing = prefs.GetBoolean("bBlockoutgoing",false);
            bAnswerPhone = prefs.GetBoolean("bAnswerPhone",false);
            bPreferedSms = prefs.GetBoolean("bPreferedSms",false);
            password = prefs.GetString("password","");
            bIsDefault = prefs.GetBoolean("bIsDefault",true);
            notificationPickUp = prefs.GetInt("notificationPickUp",5);
            bPreferAccessibiltyPickup = prefs.GetBoolean("bForceAccessibiltyPickup", (int)Build.VERSION.SdkInt < (int)BuildVersionCodes.JellyBeanMr2/*18*/);
            bPreferNotificationKilling = prefs.GetBoolean("bForceNotificationKilling", (int)Build.VERSION.SdkInt>= (int)BuildVersionCodes.JellyBeanMr2 && (int)Build.VERSION.SdkInt < (int)BuildVersionCodes.M/*23*/);
            bAvoidDefaultHandler = prefs.GetBoolean("bAvoidDefaultHandler", false);
            GPhoneAdmin = prefs.GetString("GPhoneAdmin", "");
            String tmpUri = prefs.GetString("GPhoneAdminUri","");
            GPhoneAdminUri = Android.Net.Uri.Parse(tmpUri);
        }

        //configuraztionData - compare
        // checks if value has changed since created /Loading Setting
        public bool hasChanged()
        {
            return oldSettings.bForce_IntentCall != bForce_IntentCall || 
                oldSettings.bStartAutomaticAtReboot != bStartAutomaticAtReboot ||
                oldSettings.bPreferedSms != bPreferedSms ||
                oldSettings.bCallBack != bCallBack ||
                oldSettings.bBlockincoming != bBlockincoming ||
                oldSettings.bBlockoutgoing != bBlockoutgoing ||
                oldSettings.bAnswerPhone != bAnswerPhone ||
                oldSettings.password != password ||
                oldSettings.bIsDefault != bIsDefault ||
                oldSettings.notificationPickUp != notificationPickUp ||
                oldSettings.bPreferAccessibiltyPickup != bPreferAccessibiltyPickup ||
                oldSettings.bPreferNotificationKilling != bPreferNotificationKilling ||
                oldSettings.bAvoidDefaultHandler != bAvoidDefaultHandler ||
                oldSettings.GPhoneAdmin != GPhoneAdmin ||
                !oldSettings.GPhoneAdminUri.Equals(GPhoneAdminUri);

        }

        // load Settings
        public static SettingsModel loadSettings(Context context, String prefname = "Settings")
        {
            SettingsModel settings = new SettingsModel(context,prefname);
            settings.oldSettings = new SettingsModel(context, prefname);
            return settings;
        }

        // save Settings
        public static void saveSetting(Context context, SettingsModel settings)
        {
            settings.save(context);
        }

        private void save(Context context)
        {
            // Write Settingsfile
            ISharedPreferences prefs = context.GetSharedPreferences(prefname,FileCreationMode.Private);
            prefs.Edit().
                PutBoolean("bForce_IntentCall", bForce_IntentCall).
                PutBoolean("bStartAutomaticAtReboot", bStartAutomaticAtReboot).
                PutBoolean("bCallBack", bCallBack).
                PutBoolean("bBlockingIncoming", bBlockincoming).
                PutBoolean("bBlockoutgoing", bBlockoutgoing).
                PutBoolean("bAnswerPhone", bAnswerPhone).
                PutBoolean("bPreferedSms", bPreferedSms). 
                PutString("password", password).
                PutBoolean("bIsDefault", bIsDefault).
                PutInt("notificationPickUp", notificationPickUp).
                PutBoolean("bForceAccessibiltyPickup", bPreferAccessibiltyPickup).
                PutBoolean("bForceNotificationKilling", bPreferNotificationKilling).
                PutBoolean("bAvoidDefaultHandler", bAvoidDefaultHandler).
                PutString("GPhoneAdmin", GPhoneAdmin).PutString("GPhoneAdminUri", GPhoneAdminUri.ToString()).
                Commit();
            // SaveCurrent Configuration as current Configuration
            // Drop Changes
            oldSettings = new SettingsModel(context,prefname);
        }

        // for updating the Number in the Settingsview .Activity
        public bool UpdateNumber(TextView view, Result resultCode, Android.Net.Uri data)
        {
            Android.Net.Uri uri;
            if (resultCode == Result.Ok)           // Es wurde was augeählt   
            {
                uri = data; // once you have the returned URI, you can process it like this:
                String[] projection = { Android.Provider.ContactsContract.Contacts.InterfaceConsts.DisplayName };
                var cursor = view.Context.ContentResolver.Query(uri, projection,
                                null, null, null);
                if (cursor.MoveToFirst())
                {
                    int columnIndex = cursor.GetColumnIndex(Android.Provider.ContactsContract.Contacts.InterfaceConsts.DisplayName);
                    view.Text = cursor.GetString(columnIndex);
                }
                cursor.Close();

            }
            else // Äȟ sowat wie löschen
            {
                uri = Android.Net.Uri.Empty;
                view.Text = ("");
            }
            if(!uri.Equals(GPhoneAdminUri)) {
                GPhoneAdminUri = uri;
                GPhoneAdmin = view.Text;
                return true;
            }
            return false;


        }
    }
}
