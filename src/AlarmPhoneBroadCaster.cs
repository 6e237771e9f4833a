using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using Android.Widget;
using System;
using System.Linq;
using Android.Runtime;


namespace PhoneLibrary
{
	/// <summary>
	/// Notification receiver to detect incoming status for each phone calls
	/// </summary>
	//------------------------------------------------------------------------
	public class AlarmPhoneBroadCaster : BroadcastReceiver
	{
        public static string TAG = "AlarmPhoneBroadCaster";
        public const string BROADCAST_ADMIN_CALL = "PhoneLibrary.Admin.Call";
        public const string BROADCAST_ADMIN_CALL_TYPE = "PhoneLibrary.Admin.Call.Type";
        public const string BROADCAST_PHONE_STATE= "PhoneLibrary.Admin.Call.State";

        public const string ACTION_ADMIN_CALL1 = "PhoneLibrary.action.ADMIN_CALL1";
        public const string ACTION_ADMIN_CALL2 = "PhoneLibrary.action.ADMIN_CALL2";

		 

        private bool bCallBackAdmin= false;
        private int count;
        private string incomingNumber;
        private int numberType;
   
   
        protected Intent mainIntentCallBack;
        protected Intent mainIntentState;

        protected bool bService;    

 		public AlarmPhoneBroadCaster()
        {
            incomingNumber = "";
            count = 3;
            numberType = -1;
        }
    	public AlarmPhoneBroadCaster(Context context, Intent mainIntentCallBack, Intent mainIntentState, bool bService)
		{   
            this.mainIntentCallBack = mainIntentCallBack;
            this.mainIntentState = mainIntentState;
			this.bService = bService;
            incomingNumber = "";
 			count = 3;
            numberType = -1;
        }
      	public override void OnReceive(Context context, Intent intent)
		{
			MainActivity phoneLib = MainActivity.getPhoneLib(context);
			// Debug: dump Intent
			Bundle bundle = intent.Extras;
			foreach (var key in bundle.KeySet())
			{
				MainActivity.LogDebug (TAG, key + ":" + bundle.Get(key) + "\n");
			}

            	
			MainActivity.LogDebug ("TagCallDetection", intent.Action);
			if (intent.Action == Android.Provider.Telephony.Sms.Intents.SmsReceivedAction) 
			{
                var smsMessages = Android.Provider.Telephony.Sms.Intents.GetMessagesFromIntent(intent);
                foreach (SmsMessage sms in smsMessages)
				{
					var incomingNumber = sms.OriginatingAddress;

					// is it from admin
					numberType = MainActivity.IsCallFromAdmin (context, TAG, phoneLib.GPhoneAdminUri, incomingNumber,false);
					if (numberType >= 0 && phoneLib.bCallBack ) 
					{
						EventLogMessage.LogMessage(context, "Admin Request", MessagingBroadcastReceiver.iconSMSReceived, MessagingBroadcastReceiver.iconOK, "inbox");
						
						count = 1;
						bCallBackAdmin = true;
						this.incomingNumber = incomingNumber;

						CallService(context, true);

					}
					else
					{
						EventLogMessage.LogMessage (context, "Unknown " + incomingNumber, MessagingBroadcastReceiver.iconSMSReceived, MessagingBroadcastReceiver.iconNotOK, "inbox");

					}
                }
            }
			if (intent.Action == TelephonyManager.ActionPhoneStateChanged)
			{
				string state = intent.GetStringExtra(TelephonyManager.ExtraState);
				
				if (state == TelephonyManager.ExtraStateIdle)
				{
					MainActivity.LogDebug ("TagCallDetection", "Call State Changed to " + state);

                    // call back to admin take over before idle sequence
					if (bCallBackAdmin && count < 3)
					{
						 bCallBackAdmin = false;
                        CallService(context, false);

                        MainActivity.LogDebug(TAG, "PhoneStateReceiver**Idle  Calling back Main Activity number "+ count.ToString());

                    } 
 					else
					{
						// Communicate to main activity
						CallActivityState (context, state);
					}
				}
				else if (state == TelephonyManager.ExtraStateRinging)
				{
					var ringingNumber = intent.GetStringExtra(TelephonyManager.ExtraIncomingNumber);
					MainActivity.LogDebug ("TagCallDetection", " ");
					MainActivity.LogDebug ("TagCallDetection", "Call State Changed to " + state);

					// numberType admin check for the RINGING is not necessary, but do so for the consitancy
					numberType = MainActivity.IsCallFromAdmin (context, TAG, phoneLib.GPhoneAdminUri, ringingNumber, false);

				     bCallBackAdmin = ( numberType >= 0 && phoneLib.bCallBack);
					 EventLogMessage.LogMessage(context, ringingNumber, 17301648,
						 (bCallBackAdmin ? MessagingBroadcastReceiver.iconOK : MessagingBroadcastReceiver.iconNotOK), "inbox");

					if (bCallBackAdmin && phoneLib.bAnswerPhone)
					{
						MainActivity.LogDebug (TAG, "Try Answering call and Calling back phone type --> " + numberType.ToString());

                        if (notifyServiceAction(context, false, phoneLib.bForceNotification, true, "actionAnswerPhone") != null ) { return; }
						new Android.OS.Handler().Post(() =>
						{
						// Answer the incoming call
						MainActivity.answerCall(context, incomingNumber +" TelephonyManager"); 
						});
					}
					else if (bCallBackAdmin || (phoneLib.bKillNumber && numberType < 0))
                    { 
						this.incomingNumber = ringingNumber;
						count= 1;

						MainActivity.LogDebug (TAG, "Try Rejecting call and Calling back phone type --> " + numberType.ToString());

						Type bServiceMethod = notifyServiceAction(context, false, phoneLib.bForceNotification, true,"actionKillRinging");
						if (bServiceMethod != null) { return; }

						
					    new Android.OS.Handler().Post(() =>
					    {
							MainActivity.killCall (context, incomingNumber + " TelephonyManager");
  					   });

                    }
                    else
                    {
						PhoneCallObserver.RegisterPhoneCallObserver(context, null, null, ringingNumber, phoneLib.pickUpLimitNotification, false);

                    } 
                }
				else if (state == TelephonyManager.ExtraStateOffhook)
				{
					MainActivity.LogDebug ("TagCallDetection", "Call State Changed to " + state);

					CallActivityState (context, state);

					// continue to next sequence
					bCallBackAdmin = true; 

				}
			}
			else if (intent.Action == Intent.ActionNewOutgoingCall)
			{
				
                bool bIsDefaultPhone = PhoneUtil.getDefaultPackage(context) == context.PackageName; 
				var outgoingNumber = intent.GetStringExtra (Intent.ExtraPhoneNumber);
 				MainActivity.LogDebug (TAG, "State == Outgoing call "+ outgoingNumber);

				numberType = MainActivity.IsCallFromAdmin (context, TAG, phoneLib.GPhoneAdminUri, outgoingNumber, false);
				string title =  outgoingNumber;
				title += " at " + DateTime.Now.ToString();

                if (numberType < 0 && phoneLib.bBlockOut)
				{ 
					EventLogMessage.LogMessage(context, title, 17301631, 
						MessagingBroadcastReceiver.iconNotOK, "outbox");
					if (notifyServiceAction(context, false, false, bIsDefaultPhone, "actionBlockOut") ==null) {
						EventLogMessage.LogMessage(context, "Reject " + outgoingNumber + " ", 17301649,
							MessagingBroadcastReceiver.iconOK, "inbox");

					}
                    ResultData = null;

                }
				else
				{
					if(!bIsDefaultPhone) { EventLogMessage.LogMessage(context, title, 17301650, MessagingBroadcastReceiver.iconOK, "outbox"); }

                    
                    DetectPickup(context, phoneLib, intent.Action, outgoingNumber, bIsDefaultPhone);
                }

			}
			else {
				MainActivity.LogDebug (TAG, "**unexpected intent.action=" + intent.Action);
			}

		}
        // capture the dialing state to distinuish between Telephony and GoogleDialer 
        // do not rely interuupting call hand shake sequence
		private void DetectPickup(Context context, MainActivity phoneLib, string state, string outgoingNumber, bool bIsDefaultPhone)
        {
           Intent intentState = null;
            if (this.mainIntentState != null)
            {
				intentState = new Intent(mainIntentState);
				intentState.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop);
				intentState.SetAction(state);
            } 
            Type bServiceMedhod = notifyServiceAction(context, phoneLib.bForceAccessibility, phoneLib.bForceNotification, bIsDefaultPhone, "actionDetectPickup");

            PhoneCallObserver.RegisterPhoneCallObserver(context, bServiceMedhod, intentState, outgoingNumber, phoneLib.pickUpLimitNotification, false);

        }

		// I need this to be generic for all devices and android API
		private Type notifyServiceAction(Context context, bool bForceAccessibility, bool bForceNotification, bool bUseInCallService, string action)
		{
			 Type classType = null;
			// Accessibility -- available from Jellybean : minSdkVersion 16
			if (bForceAccessibility)
			{
				classType = typeof(Calldetection);
				return classType;
			}
			if (bForceNotification && Android.Support.V4.App.NotificationManagerCompat.GetEnabledListenerPackages(context).Contains(context.PackageName))
			{
				classType = typeof(NotificationCallService);

			}
			else if ((int)Build.VERSION.SdkInt >= 23 && bUseInCallService)
			{
				classType = typeof(DefaultInCallService);
			}
			
			MainActivity.LogDebug("TagCallDetection", "Acion " + action + " done by " + classType);

			if (classType != null)
			{
				Intent intentService = new Intent(context, classType);

				intentService.SetAction(action);
				intentService.SetPackage(context.PackageName);
				intentService.PutExtra(NotificationCallService.Number, this.incomingNumber);
				context.StartService(intentService);
			}
			return classType;
		}

		private void CallActivityState(Context context, string state)
		{
            if (mainIntentState != null)
            {
 				mainIntentState.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop);
                if (mainIntentState != null)
                {
                    mainIntentState.PutExtra(mainIntentState.Action, state);
                    context.StartActivity(mainIntentState);
              }
            }
        }

 		private void CallService(Context context, bool bText)
		{
			if (mainIntentCallBack != null)
			{
				mainIntentCallBack.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop);

				if (count == 1)
				{
   				    mainIntentCallBack.SetAction(ACTION_ADMIN_CALL1);
				}
                else
				{
					mainIntentCallBack.SetAction(ACTION_ADMIN_CALL2);
                }

				mainIntentCallBack.PutExtra(AlarmPhoneBroadCaster.BROADCAST_ADMIN_CALL, incomingNumber);
				bool phoneMobile = MainActivity.IsTypeMobile(numberType);
				mainIntentCallBack.PutExtra(AlarmPhoneBroadCaster.BROADCAST_ADMIN_CALL_TYPE, phoneMobile);

				mainIntentCallBack.PutExtra(mainIntentCallBack.Action, bText);

				if (bService)
				{
 					 context.StartService(mainIntentCallBack);

				}
				else
				{
 					 context.StartActivity(mainIntentCallBack);

                }
 				count++;
			}
  		}

  	}//class
}// namespace
