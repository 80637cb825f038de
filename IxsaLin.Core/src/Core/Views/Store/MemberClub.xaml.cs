/*
 * Member-area page: its button handlers push the member settings, favourites and purchase history
 * pages, and its logout handler clears the user fields on OnlineStoreApiService.Instance, shows a
 * message, then shows a new MainPage through RootPage.MD.
 */
using System;


using Xamarin.Forms;

using System.Net.Http;
using Newtonsoft.Json;

using Plugin.Permissions;

namespace IxsaLin.Core 
{
	public partial class MemberClub : ContentPage
	{

		public MemberClub()
		{
			InitializeComponent ();

			NavigationPage.SetHasNavigationBar (this, false);
			this.Title = StringResources.page_main_tab5;

		}


		public async void btnMemberPage(object sender, EventArgs e) {

			var currentPg = Navigation.NavigationStack;
			// The last entry is the page currently on top; checking its type stops repeated taps
			// from stacking a second copy of a page already showing.
			Page lastpage = currentPg [currentPg.Count - 1];

			if (lastpage.GetType () != typeof(MemberSetting)) {
				await Navigation.PushAsync (new MemberSetting (), false);
			}
		}

		public async void btnMyFavPage(object sender, EventArgs e) {

			var currentPg = Navigation.NavigationStack;
			Page lastpage = currentPg [currentPg.Count - 1];

			if (lastpage.GetType () != typeof(FavouritePage)) {
				await Navigation.PushAsync (new FavouritePage (), false);
			}
		}

		public async void btnRecordPage(object sender, EventArgs e) {

			var currentPg = Navigation.NavigationStack;
			Page lastpage = currentPg [currentPg.Count - 1];

			if (lastpage.GetType () != typeof(MemberPurchaseHistory)) {
				await Navigation.PushAsync (new MemberPurchaseHistory (), false);
			}
		}

		public async void btnRedeemablePage(object sender, EventArgs e) {
				
		}

		public async void btnCouponPage(object sender, EventArgs e) {

		}

		public async void btnWarrantyReister(object sender, EventArgs e) {

		}

		public async void btnLogout(object sender, EventArgs e) {

			// The singleton holds the session shared across pages, so clearing it here logs out
			// everywhere.
			OnlineStoreApiService.Instance.userprofile = null;

			OnlineStoreApiService.Instance.userid = "";
			OnlineStoreApiService.Instance.username = "" ;
			OnlineStoreApiService.Instance.usertoken = "" ;

			// Awaiting the alert delays the switch to MainPage until the user dismisses it.
			await DisplayAlert (StringResources.msg_title, StringResources.msg_logout, StringResources.lbl_confirm);

			RootPage.MD.LaunchSampleInDetail (new MainPage(), true); 

		}


	}

}
