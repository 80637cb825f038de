/*
 * Code-behind that builds this content view from its XAML by calling InitializeComponent in the
 * constructor.
 */
using Xamarin.Forms;

namespace IxsaLin.Core
{
	public partial class OrderBasketItemTemplate : ContentView
	{
		public OrderBasketItemTemplate()
		{
			InitializeComponent();
		}

		async void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
		}
	}
}
