// Stand-in for Xamarin.Forms (not served here): written from this project's callers; the one resource id the app's Resource.Designer.cs sets.
namespace Xamarin.Forms.Platform.Android
{
	public partial class Resource
	{
		public partial class Attribute
		{
			public static int actionBarSize;
		}
	}
}
