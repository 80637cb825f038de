/*
 * Holds shared Font instances, each built once at class initialization; most sizes come from
 * Device.OnPlatform, which takes the iOS, Android and Windows Phone values in that order.
 */
using Xamarin.Forms;

namespace IxsaLin.Core
{
	public static class FontResources
	{
		public static readonly Font
		Title = Font.SystemFontOfSize (42),
		Header = Font.SystemFontOfSize(Device.OnPlatform(16, 16, 26)),
        Subheader = Font.SystemFontOfSize(Device.OnPlatform(12, 14, 24)),
        Standard = Font.SystemFontOfSize(Device.OnPlatform(12, 12, 22)),
		Small = Font.SystemFontOfSize(Device.OnPlatform(10, 10, 16)),
		Button = Font.SystemFontOfSize(Device.OnPlatform(11, 11, 18));
		
	}
}
