/*
 * Code-behind for a XAML content view; its constructor only builds the markup compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IxsaLin.Core
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class CustomTabItemTemplate : ContentView
	{
		public CustomTabItemTemplate ()
		{
			InitializeComponent ();
		}

	}
}
