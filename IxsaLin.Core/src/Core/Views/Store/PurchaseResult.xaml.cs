/*
 * Page with no navigation bar whose two buttons each replace the detail view with a new MainPage,
 * one passing "PURCHASE"; the history button is hidden when the store user id is "NONMEMBER".
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Newtonsoft.Json;
using Plugin.Permissions;
using FFImageLoading.Forms;


namespace IxsaLin.Core
{
	public partial class PurchaseResult : ContentPage
	{
		public PurchaseResult ()
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, false);
			// Any exception while reading the store user id is swallowed, so the history button
			// simply stays visible.
			try{
				if (OnlineStoreApiService.Instance.userid=="NONMEMBER") {
					this.btnPurchaseHistory.IsVisible = false;
				}
			}catch( Exception){}

		}

		public async void btnPurchaseHistory_clicked(object sender, EventArgs e)
		{
			RootPage.MD.LaunchSampleInDetail (new MainPage ("PURCHASE"), true);
		}

		public async void btnHome_clicked(object sender, EventArgs e)
		{
			RootPage.MD.LaunchSampleInDetail (new MainPage (), true);

		}
	}
}
