using Xamarin.Forms;

namespace IxsaLin.Core
{
	public class RootPage : MasterDetailPage
	{
		/// <summary>
		/// Holds the last RootPage constructed; each new one replaces it.
		/// </summary>
		public static RootPage MD;

		public RootPage ()
		{
			MD = this;

			Master = new NavigationPage (new MenuPage ()) { Title = StringResources.app_name };
			LaunchSampleInDetail (new MainPage (), false);
		}

		public void LaunchSampleInDetail (Page page, bool animated)
		{
			// A fresh NavigationPage drops the old detail stack; the menu then closes.
			Detail = new NavigationPage (page);
			IsPresented = false;
		}
	}
}
