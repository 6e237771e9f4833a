using Android.App;
using Android.Runtime;
using Android.Widget;
using Android.OS;
using Android.Content.PM;

namespace PhoneLibrary
{
    [Activity(Label = "Disclosure", Theme = "@style/Theme.AppCompat.Light.Dialog", ExcludeFromRecents = true)]
    public class Disclosure : Activity
    {
        public static string typeTitle = "type";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.disclosure);
            if (Build.VERSION.SdkInt > BuildVersionCodes.GingerbreadMr1)
            {
                SetFinishOnTouchOutside(false);
            }

            var type = Intent!=null ? Intent.GetIntExtra(typeTitle, 3) : 3;

            TextView disclosure = FindViewById<TextView>(Resource.Id.txtDisclosure);
            if (type == 1)
                disclosure.Text = ApplicationInfo.PackageName + " is using read and write Sms log data to enable sending and receiving SMS even when the app is not in use";
            else if (type == 2)
                disclosure.Text = ApplicationInfo.PackageName + " is using read and write Call log data to enable detecting outgoing and incoming phone call even when the app is not in use";
            else
                disclosure.Text = ApplicationInfo.PackageName + " is using read and write Sms Call log data to enable sending and receiving SMS and to enable detecting outgoing and incoming phone call even when the app is not in use";
            Button acceptButton = FindViewById<Button>(Resource.Id.btnAccept);
            acceptButton.Click += accept;
            Button declineButton = FindViewById<Button>(Resource.Id.btnDecline);
            declineButton.Click += decline;
        }


        void decline(object sender, System.EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        void accept(object sender, System.EventArgs e)
        {
            SetResult(Result.Ok);
            Finish();
        }

        public override void OnBackPressed() //has no effect
        {

        }

    }
}
