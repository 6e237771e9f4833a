using System;
using System.Text;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Net.Wifi;
using Android.Provider;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Support.V4.Content;
using Java.Util;
using Android.Telephony;
using Android.Runtime;
using Android.Media;
using Android.Support.V7.App;

namespace PhoneLibrary
{
    [Activity (Label = "EventLogMessage", Theme = "@style/Theme.AppCompat.NoActionBar")]
    public class EventLogMessage : AppCompatActivity
    {
        ListView LV;
        MessagingBroadcastReceiver broadcast;
        int curMenuType;
        int curMenuResult;

        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            broadcast = new MessagingBroadcastReceiver(this);

            RelativeLayout scr = new RelativeLayout (this);
            SetContentView (scr);

            LV = new ListView (this);
            View toolbar = LayoutInflater.Inflate(Resource.Layout.toolbar, null);
 			TypedArray styledAttributes = Theme.ObtainStyledAttributes(new int[] { Resource.Attribute.actionBarSize });
			try
			{
                MainActivity.LogDebug("EventLogMessage", "actionBarSize=" + styledAttributes.GetString(0));
                var actionBarSize = styledAttributes.GetDimension(0, 0);
                MainActivity.LogDebug("EventLogMessage", "actionBarSize=" + actionBarSize.ToString());
			}
			finally
			{
				styledAttributes.Recycle();
			}
			scr.AddView (toolbar);
			scr.AddView (LV);


			curMenuType = 17301583;
			curMenuResult = 17301583;
			ICursor cursor = broadcast.getCursorAdatper(this, curMenuType, curMenuResult);
 			LV.Adapter = new CursorM (this, cursor);
			RelativeLayout.LayoutParams lp = 
				new RelativeLayout.LayoutParams (new ViewGroup.LayoutParams (LV.LayoutParameters));
			lp.AddRule (LayoutRules.Below, toolbar.Id);
			LV.LayoutParameters = lp;

			SetSupportActionBar((Android.Support.V7.Widget.Toolbar)toolbar);
			SupportActionBar.SetDisplayShowTitleEnabled(true);
        }

        protected override void OnPause() 
        {
             LocalBroadcastManager.GetInstance(this).UnregisterReceiver(broadcast);
            base.OnPause();
        }
        protected override void OnResume()
        {
            base.OnResume();
            UpdateList();
 

            var filter = new IntentFilter("AlarmMessaging1.Notification.Message.Consumer");
            LocalBroadcastManager.GetInstance(this).RegisterReceiver(broadcast, filter);
        }
        protected override void OnDestroy()
        {
            MainActivity.GarbageCollect(this);
             GC.Collect();
            base.OnDestroy();
        }
        public override void OnBackPressed()
        {

            base.OnBackPressed();
            OverridePendingTransition(Resource.Animation.right_in, Resource.Animation.left_out);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
           outState.PutInt(CursorM.type, curMenuType);
            outState.PutInt(CursorM.success, curMenuResult);
            base.OnSaveInstanceState(outState);
        }
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            curMenuType = savedInstanceState.GetInt(CursorM.type);
            curMenuResult = savedInstanceState.GetInt(CursorM.success);
        }
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.top_eventLogMessage, menu);
             menu.FindItem(Resource.Id.menu_eventLogType).SetIcon(curMenuType);
            menu.FindItem(Resource.Id.menu_eventLogResult).SetIcon(curMenuResult);
            return base.OnCreateOptionsMenu(menu);
		}
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            int id = item.ItemId;
            if (id == Resource.Id.menu_eventLogType)
            {
                switch (curMenuType)
                {
                    case 17301583:
                        curMenuType = 17301577;
                        break;
                    case 17301577:
                        curMenuType = 17301634;
                        break;
                    case 17301634:
                        curMenuType = 17301578;
                        break;
                    case 17301578:
                        curMenuType = 17301647;
                        break;
                    case 17301647:
                        curMenuType = Resource.Drawable.ic_menu_start_conversation;
                        break;
                     default:
                        if (curMenuType == Resource.Drawable.ic_menu_start_conversation)
                            curMenuType = 17301558;
                        else
                        switch (curMenuType)
                        {
                            case 17301558:
                                curMenuType = 17301574;
                                break;
                            case 17301574:
                                curMenuType = 17301583;
                                break;
                        }
                        break;
                }
                
                item.SetIcon(curMenuType);
            }
            else
            if (id == Resource.Id.menu_eventLogResult)
            {
                if (curMenuResult == 17301583)
                {
                    curMenuResult = MessagingBroadcastReceiver.iconOK;
                }
                else
                if (curMenuResult == MessagingBroadcastReceiver.iconOK)
                {
                    curMenuResult = MessagingBroadcastReceiver.iconNotOK;
                }
                else
                {
                    curMenuResult = 17301583;

                }

                item.SetIcon(curMenuResult);
            }

 
            else
            if (id == Resource.Id.menu_eventDelete)
            {
                broadcast.DeleteRecord(this, curMenuType, curMenuResult);
                curMenuType = 17301583;
                curMenuResult = 17301583;
                InvalidateOptionsMenu();

            }
            else
            if (id == Resource.Id.menu_eventReassociate)
            {
                Reassociate();

            }
            else
            if (id == Resource.Id.menu_eventRefresh)
            {
                Refresh();

            }

            // requery the cursor to get a new set of results
            ICursor cursor = broadcast.getCursorAdatper(this, curMenuType, curMenuResult);

            ICursor oldCursor = ((CursorM)LV.Adapter).Cursor;
            ((CursorM)LV.Adapter).ChangeCursor(cursor);
            if (oldCursor != null)
            {
                oldCursor.Dispose();
              
            }

            return base.OnOptionsItemSelected(item);

        }
        void Refresh()
        {
           
        }
        void Reassociate()
        {
            bool bContinue;

            bContinue = PhonePermission.checkPermission(null, this, Android.Manifest.Permission.ChangeWifiState, "Media need permission CONTACT", null, 0);
            if(bContinue)
            {

                WifiManager wifiManager = (WifiManager)GetSystemService(WifiService);

                if (wifiManager != null && wifiManager.Reassociate())
                {

                    LogMessage(this, "wifi Reassociate ", 17301577, MessagingBroadcastReceiver.iconOK, "outbox");
                }

            }
        }
        internal void UpdateList()
        {
        // requery the cursor to get a new set of results
            ICursor cursor = broadcast.getCursorAdatper(this, curMenuType, curMenuResult);
            ((CursorAdapter)LV.Adapter).ChangeCursor(cursor);
            LV.Post(() =>
            {
                LV.SetSelection(LV.Count - 1);
            });
        }

         public static void LogMessage(Context context, string text, int iconType, int iconOK, string folder, bool bCount = false)
        {
            global::System.Action target;

            target = new global::System.Action(
                delegate {
                    string rowId = null;
                    Android.Database.Sqlite.SQLiteDatabase db = MessagingBroadcastReceiver.EventDataBase.getInstance(context).WritableDatabase;
                    if(db != null)
                    { 
                        if(bCount)
                        {
                            ICursor cursor = db.Query (
	 				 					table:MessagingBroadcastReceiver.table,
						 				columns: new string[]{CursorM.id, CursorM.message},
						 				selection: null as string,
						 				selectionArgs: null as string[],
						 				groupBy: null as string,
						 				having: null as string,
						 				orderBy: null as string,
						 				limit: null as string);
                            if (cursor != null) 
                            {
                                try
                                {
                                    if (cursor.MoveToLast())
                                    {
                                        String original = cursor.GetString(1);
                                        if (original.StartsWith(text))
                                        {
                                            rowId = cursor.GetLong(0).ToString() ?? "";
                                            original = original.Substring(text.Length);
                                            int i = 0;
                                            if (int.TryParse(original, out i))
                                            {
                                                i++;
                                            }
                                            text = text + i.ToString();

                                        }
                                    }
                                }
                                finally
                                {
                                    cursor.Close ();
                                }
                            }
                        }

                                       
 		                ContentValues values = new ContentValues ();
                        values.Put (CursorM.success, iconOK);
	                    values.Put(CursorM.type, iconType);
                        values.Put (CursorM.message, text);
                        if (rowId == null)
                        {
                            db.Insert (table:MessagingBroadcastReceiver.table, nullColumnHack:null, values:values);
                      } else
                        {
                            db.Update(table: MessagingBroadcastReceiver.table, values:values, whereClause: CursorM.id + "=?", whereArgs: new string[] { rowId});
 
                        }
                    }
 
                    Intent myIntent = new Intent("AlarmMessaging1.Notification.Message.Consumer");
                 if (!LocalBroadcastManager.GetInstance(context).SendBroadcast(myIntent))
                    {
  		               Generic.Dispose(myIntent, 0);
                    }
 
                }
            );
            new Java.Lang.Runnable(target).Run();
            

        }
        internal static void LogMessageBroadcast(Context context, string text, int iconType, int iconOK)
        {
               Intent myIntent = new Intent("AlarmMessaging1.Notification.Message.Producer");
                myIntent.PutExtra("AlarmMessaging1.Notification.Message.Text", text);
                myIntent.PutExtra("AlarmMessaging1.Notification.Message.Icon", iconType);
                myIntent.PutExtra("AlarmMessaging1.Notification.Message.Error", iconOK);
                context.SendBroadcast(myIntent);
        }
 
        internal static bool SendSMS(Context context, string number, string text, bool bAutoReply)
        {

            Intent myIntent = new Intent("AlarmMessaging1.Notification.Message.Producer");
            myIntent.SetPackage(context.PackageName);
            myIntent.PutExtra("AlarmMessaging1.Notification.Message.Icon", 17301584);
            try
            {

                myIntent.PutExtra("AlarmMessaging1.Notification.Message.AutoReply", bAutoReply);
				myIntent.PutExtra("AlarmMessaging1.Notification.Message.Address", number);
                myIntent.PutExtra("AlarmMessaging1.Notification.Message.Text", text);
                myIntent.PutExtra("AlarmMessaging1.Notification.Message.Error", MessagingBroadcastReceiver.iconOK);

                PendingIntent sendIntent = PendingIntent.GetBroadcast(context, 1, myIntent, PendingIntentFlags.UpdateCurrent);
                SmsManager.Default.SendTextMessage(number, null, text, sendIntent, null);

                return true;
            }
            catch (Exception e)
            {
                myIntent.PutExtra("AlarmMessaging1.Notification.Message.Text", e.Message);
                myIntent.PutExtra("AlarmMessaging1.Notification.Message.Error", MessagingBroadcastReceiver.iconNotOK);
                context.SendBroadcast(myIntent);
            }
            return false;
        }

    }
    public class CursorM : CursorAdapter
    {
        public static readonly string id = "ID";
        public static readonly string success = "SUCCESS";
        public static readonly string message = "MESSAGE";
        public static readonly string type = "TYPE";

		public CursorM(Context context, ICursor c):base(context, c, false)
		{

		}

		public override void BindView(View view, Context context, ICursor cursor)
		{
   			ImageView imageEventType = view.FindViewById<ImageView>(Resource.Id.imageViewEventType);
			TextView textEventMessage = view.FindViewById<TextView>(Resource.Id.textViewEventMessage);
			ImageView imageEventResult = view.FindViewById<ImageView>(Resource.Id.imageViewEventResult);
            try 
            { 
			    imageEventType.SetImageResource (cursor.GetInt (cursor.GetColumnIndex (CursorM.type)));
            }
			catch (Android.Content.Res.Resources.NotFoundException)
			{
				imageEventType.SetImageResource (17301533);
			}
            try
            {
                imageEventResult.SetImageResource(cursor.GetInt(cursor.GetColumnIndex(CursorM.success)));
            }
            catch (Android.Content.Res.Resources.NotFoundException)
            {
                imageEventResult.SetImageResource(17301533);
            }
            textEventMessage.Text = cursor.GetString (cursor.GetColumnIndex (CursorM.message));
		}

		public override View NewView(Context context, ICursor cursor, ViewGroup parent)
		{
			return View.Inflate (context, Resource.Layout.eventItem, null);
		}

	}

}
