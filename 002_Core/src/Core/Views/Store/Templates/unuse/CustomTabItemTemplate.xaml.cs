using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxsaLin.Core.ViewModels;
using IxsaLin.Core.Models;
using IxsaLin.Core.Helpers;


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
