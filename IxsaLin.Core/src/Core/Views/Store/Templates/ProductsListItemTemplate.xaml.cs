/*
 * Code-behind for a XAML-defined ContentView; its constructor only loads the layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace IxsaLin.Core
{	
	public partial class ProductsListItemTemplate : ContentView
	{
		
		public ProductsListItemTemplate ()
		{
			// Builds the child elements declared in the paired XAML.
			InitializeComponent ();					
		}
	}
}
