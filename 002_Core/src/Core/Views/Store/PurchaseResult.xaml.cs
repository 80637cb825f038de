using System;
using System.Net.Http;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using FFImageLoading.Work;
using Newtonsoft.Json;
using Constants = IxsaLin.Core.AppConstants.Constants;
using Plugin.Permissions;
using FFImageLoading.Forms;
using Acr.Support.Forms;


namespace IxsaLin.Core
{
	public partial class PurchaseResult : ContentPage
	{
		public PurchaseResult ()
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, false);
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
