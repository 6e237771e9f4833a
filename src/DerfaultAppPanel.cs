using Android.App;
using Android.Runtime;
using Android.Widget;
using Android.OS;
using Android.Content;

namespace PhoneLibrary
{
    [Activity(Label = "Default app", Theme = "@style/Theme.AppCompat.Light.Dialog", ExcludeFromRecents = true)]
    public class DerfaultAppPanel : Activity
    {
        public static string typeTitle = "typeTitle";
        public static string typeReplace = "typeReplace";


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.defaultApp);
            if (Build.VERSION.SdkInt > BuildVersionCodes.GingerbreadMr1)
            {
                SetFinishOnTouchOutside(false);
            }

            var type = Intent!=null ? Intent.GetIntExtra(typeTitle, 3) : 3;
            var replace = Intent != null ? Intent.GetBooleanExtra(typeReplace, false) : false;

            TextView disclosure = FindViewById<TextView>(Resource.Id.txtDisclosure);
            disclosure.Text = "Click \"Change\" to ";
            disclosure.Text += replace ? "Replace" : "Restore" ;
            disclosure.Text += " the Default  ";
            if (type == 1)
                disclosure.Text += "Phone App. ";
            else if (type == 2)
                disclosure.Text += "SMS App. ";
            else
                disclosure.Text = "Unknow type";
            disclosure.Text += "When the app has been changed click \"Done\" button to continue";
            Button acceptButton = FindViewById<Button>(Resource.Id.btnAccept);
            acceptButton.Click += accept;
            Button declineButton = FindViewById<Button>(Resource.Id.btnDecline);
            declineButton.Click += decline;
            Button defaultAppsButton = FindViewById<Button>(Resource.Id.btnDefaultApps);
            defaultAppsButton.Click += defaultApps;
        }



        void defaultApps(object sender, System.EventArgs e)
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionManageDefaultApps);
            StartActivity(intent);                       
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

        public override void OnBackPressed() { //has no effect
        }

    }
}
