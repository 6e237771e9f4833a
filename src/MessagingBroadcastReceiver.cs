using Android.Content;
using Android.Runtime;
using Android.Telephony;
using Android.Database;
using Android.Database.Sqlite;
using Android.Preferences;
using Android.Util;
using System;

namespace PhoneLibrary
{
    [BroadcastReceiver(Exported = false)]
    [Android.App.IntentFilter(new[] { Constants.NOTIFICATION_BROADCAST_MESSAGING_PRODUCER })]
    public class MessagingBroadcastReceiver : BroadcastReceiver
    {
        public static readonly string table = "LOGMESSAGE";
        public const int iconSignal = 17301634;
        public const int iconSystem = 17301577;
        public const int iconEmail = 17301647;
        public const int iconSMS = 17301584;
        public const int iconSMSSent = 17301585;
        public static readonly int iconSMSReceived = Resource.Drawable.ic_menu_received;
        public static readonly int iconOK = 17301620;
        public static readonly int iconNotOK = 17301621;
        public const int iconAlarmCall = 17301650;
        public const int iconAlarmNotifyMissed = 17301631;
        public const int iconAdminCall = 17301648;
        public const int iconCalendarAlert = 17301574;
        public const int iconLogging = 17301578;

        public const int joker = 17301583;
        public  class EventDataBase : SQLiteOpenHelper
        {
            EventDataBase(Context context) : base(context, "eventlog", null, 1) { }

            static EventDataBase sInstance;

            public static EventDataBase getInstance(Context context)
            {
                if (sInstance == null)
                {
                    sInstance = new EventDataBase(context);
                }
                return sInstance;
            }
            public override void OnCreate(SQLiteDatabase db)
            {
                try
                {
                    db.ExecSQL("create table "+table +"("
                        + CursorM.id + " integer PRIMARY KEY,"
                        + CursorM.success + " int NOT NULL,"
                        + CursorM.message + " text,"
                        + CursorM.type + " int);");
                }
                catch (SQLException) { }
            }

            public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
            {
            }
        }

        EventLogMessage eventLogMessage;
        public MessagingBroadcastReceiver(EventLogMessage eventLogMessage)
        {
            this.eventLogMessage = eventLogMessage;
        }
        public MessagingBroadcastReceiver()
        {
            eventLogMessage = null;
        }
        Intent activityIntent;

        public override void OnReceive(Context context, Intent intent)
        {
            switch (intent.Action)
            {
                case Constants.NOTIFICATION_BROADCAST_MESSAGING_PRODUCER:
                    string textToDisplay = intent.GetStringExtra(Constants.NOTIFICATION_BROADCAST_MESSAGING_TEXT);
                    int icontype = intent.GetIntExtra(Constants.NOTIFICATION_BROADCAST_MESSAGING_ICON, -1);

                    int erroType = intent.GetIntExtra(Constants.NOTIFICATION_BROADCAST_MESSAGING_ERROR, -1);

                    MainActivity.LogDebug( "SMS Receiver", textToDisplay);
                    if (icontype == iconSMS)
                    {
                        callActivity(context, (int)ResultCode);
                        string sresult = "";
                        switch ((int)ResultCode)
                        {
                            case (int)SmsResultError.GenericFailure:
                                sresult = " GenericFailure";
                                break;
                            case (int)SmsResultError.NoService:
                                sresult = " GenericFailure";
                                break;
                            case (int)SmsResultError.NullPdu:
                                sresult = " GenericFailure";
                                break;
                            case (int)SmsResultError.RadioOff:
                                sresult = " GenericFailure";
                                break;
                            case (int)Android.App.Result.Ok:
                            default:
                                sresult = "";
                                break;
                        }
                        //save to database
                        string adress = intent.GetStringExtra(Constants.NOTIFICATION_BROADCAST_MESSAGING_ADDRESS);
                        new Java.Lang.Runnable(() => {SmsUtil.saveSms(context, textToDisplay, "1", Android.Provider.SmsMessageType.Inbox, adress, icontype); }).Run();

                        EventLogMessage.LogMessage(context, adress + ": " + sresult + " at " + DateTime.Now.ToString(), icontype, erroType,"outbox");
                    }
                    else
                    {
                        EventLogMessage.LogMessage(context, textToDisplay, icontype, erroType, "outbox");
                    }
                    this.Dispose();

                    break;
                case Constants.NOTIFICATION_BROADCAST_MESSAGING_CONSUMER:
                    eventLogMessage.UpdateList();
                    break;
            }
            intent.Dispose();
        }
        void callActivity(Context context, int resultCode)
        {
            if (activityIntent != null)
            {
                activityIntent.PutExtra(activityIntent.Action, resultCode);
                context.StartActivity(activityIntent);
            }
        }

        ICursor getCursor(Context context, string[] columns, string where, string[] arg)
        {
            ICursor c = null;
            SQLiteDatabase db = EventDataBase.getInstance(context).ReadableDatabase;
            if (db != null)
            {
                try
                {

                    c = db.Query(table, columns, where, arg, null, null, null, null);
                }
                catch (Exception e)
                {
                    Log.Error("EventLogMessage", e.Message);
                }
            }
            return c;
        } // getCursor()
        string selectWhereMultipleType(int type)
        {
            if (type == 17301558)
            {
                return CursorM.type + "= ? or " +
                       CursorM.type + "= ? or " +
                       CursorM.type + "= ? or " +
                       CursorM.type + "= ? or " +
                       CursorM.type + "= ?";
            }
            if (type == Resource.Drawable.ic_menu_start_conversation)
            {
                return CursorM.type + "= ? or " +
                       CursorM.type + "= ?";
            }
            return CursorM.type + "= ?";
        }
        string[] selectWhereArgMultiipleType(int type, int success)
        {
            string[] result;
            if (type == 17301558)
                result = new string[] { iconAlarmCall.ToString() ?? "",
                                        17301649.ToString() ?? "",
                                        iconAdminCall.ToString() ?? "",
                                        17301645.ToString() ?? "",
                                        iconAlarmNotifyMissed.ToString() ?? ""};
            else if (type == Resource.Drawable.ic_menu_start_conversation)
                result = new string[] { iconSMS.ToString() ?? "",
                                        iconSMSReceived.ToString() ?? ""};
            else
                result = new string[] { type.ToString() ?? ""};
            if (success == joker)
                return result;
            string [] fullresult = new string [result.Length+1];
            fullresult[0] = success.ToString() ?? "";
            result.CopyTo(fullresult,1);
            return fullresult;
        }
        internal ICursor getCursorAdatper(Context context, int type, int success)
        {
            string wheres;
            string [] args;
            if (type != joker && success != joker)
            {
                wheres = CursorM.success + "= ? and (" + selectWhereMultipleType(type) + ")";
                args = selectWhereArgMultiipleType(type, success);
            }
            else if (success != joker)
            {
                wheres = CursorM.success + "= ?";
                args = new string[] { success.ToString() ?? "" };
            }
            else if (type != joker)
            {
                wheres = selectWhereMultipleType(type);
                args = selectWhereArgMultiipleType(type, success);
            }
            else {
                wheres = null;
                args = null;
            }

        
            string[] columns = new string[] {
                        CursorM.id+" as _id",
                        CursorM.type,
                            CursorM.success,
                        CursorM.message};
            return getCursor(context,columns ,
            wheres, args);
        }               
        internal void DeleteRecord(Context context, int type, int success)
        {
            SQLiteDatabase db = EventDataBase.getInstance(context).ReadableDatabase;
            if (db == null) return;
            string wheres;
            string[] args;
            if (type != joker && success != joker)
            {
                wheres = CursorM.success + "= ? and (" + selectWhereMultipleType(type) + ")";
                args = selectWhereArgMultiipleType(type, success);
            }
            else if (success != joker)
            {
                wheres = CursorM.success + "= ?";
                args = new string[] { success.ToString() ?? "" } ;
            }
            else if (type != joker)
            {
                wheres = selectWhereMultipleType(type);
                args = selectWhereArgMultiipleType(type, success);
            }
            else
            {
                wheres = null;
                args = null;
            }
           
            db.Delete(table, wheres, args);
        }
    }
}
