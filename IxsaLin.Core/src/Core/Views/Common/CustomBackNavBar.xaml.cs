using System;
using Xamarin.Forms;

namespace IxsaLin.Core
{
	public partial class CustomBackNavBar : ContentView
	{
		public CustomBackNavBar ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Defaults to an empty string, so a bar without a title shows blank.
		/// </summary>
		public static BindableProperty TitleProperty = BindableProperty.Create (propertyName: "Title", returnType: typeof(string), declaringType: typeof(CustomBackNavBar), defaultValue: "");
		public string Title {
			get { return (string)GetValue (TitleProperty); }
			set { SetValue (TitleProperty, value); }
		}

		/// <summary>
		/// Pops without animation; wired as an event handler from XAML.
		/// </summary>
		public async void OnBackTapped (object sender, EventArgs e)
		{
			await Navigation.PopAsync (false);
		}
	}
}
