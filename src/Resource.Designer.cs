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
	}
}
#pragma warning restore 1591
