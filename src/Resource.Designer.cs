#pragma warning disable 1591

namespace PhoneLibrary
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "14.0.1.13")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Animation
		{
			public static int left_out = 2130771968;
			public static int right_in = 2130771969;
		}

		public partial class Attribute
		{
			public static int actionBarSize = 2130903040;
		}

		public partial class Drawable
		{
			public static int ic_menu_received = 2131165184;
			public static int ic_menu_start_conversation = 2131165185;
		}

		public partial class Id
		{
			public static int btnAccept = 2131230720;
			public static int btnDecline = 2131230721;
			public static int btnDefaultApps = 2131230722;
			public static int imageViewEventResult = 2131230723;
			public static int imageViewEventType = 2131230724;
			public static int menu_eventDelete = 2131230725;
			public static int menu_eventLogResult = 2131230726;
			public static int menu_eventLogType = 2131230727;
			public static int menu_eventReassociate = 2131230728;
			public static int menu_eventRefresh = 2131230729;
			public static int textViewEventMessage = 2131230730;
			public static int txtDisclosure = 2131230731;
		}

		public partial class Layout
		{
			public static int defaultApp = 2131296256;
			public static int disclosure = 2131296257;
			public static int eventItem = 2131296258;
			public static int toolbar = 2131296259;
		}

		public partial class Menu
		{
			public static int top_eventLogMessage = 2131361792;
		}
	}
}
#pragma warning restore 1591
