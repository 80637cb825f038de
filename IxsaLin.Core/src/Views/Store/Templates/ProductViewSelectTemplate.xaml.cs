/*
 * Code-behind whose constructor only loads the view's XAML-defined layout.
 */
using Xamarin.Forms;
using Acr.UserDialogs;

namespace IxsaLin.Core
{
	public partial class ProductViewSelectTemplate : ContentView
	{
		public ProductViewSelectTemplate()
		{
			InitializeComponent();
		}
	}
}
