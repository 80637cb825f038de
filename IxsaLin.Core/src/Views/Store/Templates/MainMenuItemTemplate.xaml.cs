/*
 * Code-behind for a ContentView that does nothing beyond loading its XAML-declared layout when
 * constructed.
 */
using Xamarin.Forms;

namespace IxsaLin.Core
{
	public partial class MainMenuItemTemplate : ContentView
	{
		public MainMenuItemTemplate()
		{
			InitializeComponent();
		}
	}
}
