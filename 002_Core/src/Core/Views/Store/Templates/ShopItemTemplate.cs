using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Artina.Shared;

namespace IxsaLin.Core
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ShopItemTemplate : ContentView
	{
		public ShopItemTemplate ()
		{
			InitializeComponent ();
		}
	}
}
