/*
 * Shows the detail page for one member order. The page's view model is built from the order's rid.
 * The confirm button sends a user with no userid to QuickLogin and any other user to
 * ProductViewShipping.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace IxsaLin.Core
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MemberPurchaseHistoryDetail : ContentPage
	{
		public osorder _rec;

		public MemberPurchaseHistoryDetail(osorder rec)
		{
			InitializeComponent();
            NavigationPage.SetHasNavigationBar (this, false);
			_rec = rec;
			// Only the order's rid reaches the view model; _rec keeps the full record.
			this.BindingContext = new MemberPurchaseHistorydetailViewModel(_rec.rid);

			// Clearing the selection keeps rows from staying highlighted, so the same row can be
			// selected again.
			lstProductList.ItemSelected += (sender, e) => ((ListView)sender).SelectedItem = null;
		}

		public async void OnBackTapped(object sender, EventArgs e)
		{
			await Navigation.PopAsync();
		}

		public async void btnConfirmOrder_Clicked(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty (OnlineStoreApiService.Instance.userid)) {
				// Checking the type of the top page means repeated taps push no duplicate page.
				if (Navigation.NavigationStack [Navigation.NavigationStack.Count - 1].GetType () != typeof(QuickLogin)) {
					await Navigation.PushAsync (new QuickLogin (), false);
				}
			} else if (OnlineStoreApiService.Instance.userid == "NONMEMBER") {
				// The NONMEMBER branch and the member branch push the same page.
				if (Navigation.NavigationStack [Navigation.NavigationStack.Count - 1].GetType () != typeof(ProductViewShipping)) {
					await Navigation.PushAsync (new ProductViewShipping (), false);
				}
			} else {
				if (Navigation.NavigationStack [Navigation.NavigationStack.Count - 1].GetType () != typeof(ProductViewShipping)) {
					await Navigation.PushAsync (new ProductViewShipping (), false);
				}
			}
		}
	}
}
