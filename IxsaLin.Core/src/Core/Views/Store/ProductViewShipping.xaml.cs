/*
 * A shipping-details page fills its contact fields and address picker from the signed-in profile
 * held by OnlineStoreApiService.Instance, or hides the picker when there is no profile. Choosing a
 * picker entry copies that address into the editable address field. Confirming checks the name,
 * both mobile numbers and the address. It then writes them onto the shared order in
 * cmyorder.Instance and opens the payment page.
 */
using System;
using Xamarin.Forms;
using Acr.UserDialogs;

namespace IxsaLin.Core
{	
	public partial class ProductViewShipping : ContentPage
	{	
		public ProductViewShipping ()
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar(this,false);

			if (OnlineStoreApiService.Instance.userprofile  != null) {
				txtClient.Text = OnlineStoreApiService.Instance.userprofile.displayname;
				txtMobile.Text = OnlineStoreApiService.Instance.userprofile.contact1;
				txtMobile2.Text = OnlineStoreApiService.Instance.userprofile.contact2;
				txtEmail.Text = OnlineStoreApiService.Instance.userprofile.email;
				txtAddress.Text = OnlineStoreApiService.Instance.userprofile.address1;
				txtCorpName.Text = OnlineStoreApiService.Instance.userprofile.corpname;

				// Only non-empty addresses are added, so picker positions can differ from address1
				// to address4; with address2 empty, index 1 holds address3.
				if (!string.IsNullOrEmpty(OnlineStoreApiService.Instance.userprofile.address1))
					txtPickerAddress.Items.Add (OnlineStoreApiService.Instance.userprofile.address1);
				
				if (!string.IsNullOrEmpty(OnlineStoreApiService.Instance.userprofile.address2))
					txtPickerAddress.Items.Add (OnlineStoreApiService.Instance.userprofile.address2);
				
				if (!string.IsNullOrEmpty(OnlineStoreApiService.Instance.userprofile.address3))
					txtPickerAddress.Items.Add (OnlineStoreApiService.Instance.userprofile.address3);
				
				if (!string.IsNullOrEmpty(OnlineStoreApiService.Instance.userprofile.address4))
					txtPickerAddress.Items.Add (OnlineStoreApiService.Instance.userprofile.address4);

				txtPickerAddress.SelectedIndex = 0;

			} else {
				txtPickerAddress.IsVisible = false;
				txtPickerAddress.IsEnabled = false;
			}
		}

		public async void txtPickerAddress_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				var value = sender as Picker;
				// Copies the chosen text into txtAddress, which stays editable, so the value saved
				// on confirm is whatever the field holds then.
				txtAddress.Text = value.Items[txtPickerAddress.SelectedIndex];
			}catch(Exception)
			{
			}
		}

		public async void btnConfirmPayment_Clicked(object sender, EventArgs e)
		{
			// Trimming makes a whitespace-only name count as empty.
			if (string.IsNullOrEmpty ((txtClient.Text ?? "").Trim ())) {
				UserDialogs.Instance.Alert (Core.StringResources.msg_invalidinput_name);
				return;
			}

			if (string.IsNullOrEmpty (txtMobile.Text) || string.IsNullOrEmpty (txtMobile2.Text)) {
				UserDialogs.Instance.Alert ( Core.StringResources.msg_invalidinput_mobile);
				return;
			}

			// Only lengths 8 or 11 pass, counted in characters, not digits; a 10-character number
			// fails both tests and shows the mobile alert.
			if (txtMobile.Text.Length != 8 && txtMobile.Text.Length != 11)
			{
				UserDialogs.Instance.Alert (Core.StringResources.msg_invalidinput_mobile);
				return;
			}

			if (txtMobile2.Text.Length != 8 && txtMobile2.Text.Length != 11)
			{
				UserDialogs.Instance.Alert (Core.StringResources.msg_invalidinput_mobile);
				return;
			}

			if (string.IsNullOrEmpty ((txtAddress.Text ?? "").Trim ())) {
				UserDialogs.Instance.Alert (Core.StringResources.msg_invalidinput_address);
				return;
			}

			// Every check has passed here; the client id comes from the service, the other fields
			// from the form.
			cmyorder.Instance.order.clientid = OnlineStoreApiService.Instance.userid;
			cmyorder.Instance.order.clientcorpname = txtCorpName.Text;
			cmyorder.Instance.order.clientfirstname = txtClient.Text;
			cmyorder.Instance.order.clientmobile = txtMobile.Text;
			cmyorder.Instance.order.clientmobile1 = txtMobile2.Text;
			cmyorder.Instance.order.clientemail = txtEmail.Text;
			cmyorder.Instance.order.address1 = txtAddress.Text;

			// Pushes the payment page only if it is not already on top of the stack, so a second
			// tap does not stack another copy.
			if (Navigation.NavigationStack [Navigation.NavigationStack.Count - 1].GetType () != typeof (ProductViewConPayment)) {			
				await Navigation.PushAsync (new ProductViewConPayment (),false);
			}
		}
		
	}
}
