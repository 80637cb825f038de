/*
 * Passes a non-empty token from App's "fbaccess" message on to this page's subscribers under the
 * same key, then pops the page if it still has a parent.
 */
using System;

using Xamarin.Forms;

namespace IxsaLin.Core
{
	public class FacebookLoginPage : ContentPage
	{
		public FacebookLoginPage ()
		{
			MessagingCenter.Subscribe<App, string> (this, "fbaccess", (sender, arg) => 
				{
					if (!string.IsNullOrEmpty(arg) && Parent != null)
					{
						MessagingCenter.Send<FacebookLoginPage, string> (this, "fbaccess", arg);
						Navigation.PopAsync();
					}
				});
		}
	}
}
