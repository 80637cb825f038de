/*
 * Code-behind for a ContentView whose layout is compiled from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxsaLin.Core
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MemberPurchaseHistoryDetailTemplate : ContentView
	{

		public MemberPurchaseHistoryDetailTemplate ()
		{
            // Creates the elements declared in the XAML before anything uses them.
            InitializeComponent ();
		}
		private async void OnItemTapped(object sender, ItemTappedEventArgs e){
			
		}
			
	}
}
