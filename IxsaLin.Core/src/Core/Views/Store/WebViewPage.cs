using Xamarin.Forms;

namespace IxsaLin.Core
{
	public class WebViewPage : ContentPage
	{
		public WebViewPage (string url)
		{
			// The system bar is hidden and CustomBackNavBar sits above the WebView in its place.
			NavigationPage.SetHasNavigationBar (this, false);

			Content = new StackLayout {
				Spacing = 0,
				Children = {
					new CustomBackNavBar { Title = StringResources.app_name },
					new WebView { Source = url, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand }
				}
			};
		}
	}
}
