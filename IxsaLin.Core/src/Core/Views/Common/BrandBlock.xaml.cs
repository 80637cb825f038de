/*
 * Reusable Xamarin.Forms view whose layout is defined entirely in its paired XAML.
 */
using Xamarin.Forms;

namespace IxsaLin.Core
{
	public partial class BrandBlock : ContentView
	{
		public BrandBlock()
		{
			// Builds the XAML-declared children; without this call the view renders empty.
			InitializeComponent ();
		}
	}
}
