/*
 * Code-behind for a XAML content view whose constructor only loads the paired markup, compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IxsaLin.Core
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ProductViewSelectExtraTemplate : ContentView
	{
		public ProductViewSelectExtraTemplate ()
		{
			InitializeComponent ();
		}
	}
}
