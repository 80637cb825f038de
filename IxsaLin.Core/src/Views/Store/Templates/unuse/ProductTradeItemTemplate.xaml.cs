/*
 * Code-behind for a XAML content view, whose constructor builds the controls from markup through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Newtonsoft.Json;
using FFImageLoading.Forms;

namespace IxsaLin.Core
{
	public partial class ProductTradeItemTemplate : ContentView

	{
		public ProductTradeItemTemplate()
		{
			InitializeComponent();
		}

		private async void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
		}



	}
}
