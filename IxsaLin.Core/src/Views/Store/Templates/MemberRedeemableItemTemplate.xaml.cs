/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxsaLin.Core
{
	public partial class MemberRedeemableItemTemplate : ContentView
	{
		public MemberRedeemableItemTemplate ()
		{
      // Builds the XAML-declared controls; must run before they are used.
      this.InitializeComponent ();
		}

    private async void OnItemTapped(object sender, ItemTappedEventArgs e) {
    }
	}
}
