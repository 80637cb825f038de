/*
 * Code-behind for a ContentView whose constructor only loads its XAML-declared layout through
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace IxsaLin.Core
{
	public partial class MainMenuGroupHeaderTemplate : ContentView
	{
		public MainMenuGroupHeaderTemplate()
		{
			InitializeComponent();
		}
	}
}
