using Xamarin.Forms;

namespace IxsaLin.Core
{
	public partial class App : Application
	{
		public App ()
		{
			InitializeComponent ();

			// RootPage builds the menu and the main page as the first screen.
			MainPage = new RootPage ();
		}
	}
}
