/*
 * Login page that authenticates against the shared OnlineStoreApiService singleton and then pops
 * itself. OnLoginClicked calls userlogin, which stores the returned id, name and access code on
 * the service and saves name and token locally. It then fetches the profile only if none is
 * cached. Failures alert the user and keep the page open.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxsaLin.Core
{	
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class QuickLogin : ContentPage
	{	
		public QuickLogin ()
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, false);
			// Reads the name userlogin saves after a successful login, so it falls back to an
			// empty string before the first one.
			txtloginusername.Text = Acr.Settings.Settings.Local.Get ("setting_username", "");
		}

		public async void OnFacebookLoginClicked (object sender, EventArgs e) {
			// Opens MainPage in the detail pane without calling any login service.
			RootPage.MD.LaunchSampleInDetail (new MainPage (), true);
		}

		public async void OnLoginClicked (object sender, EventArgs e) {		

			// If either field is empty, this returns silently, with no message or loading
			// indicator.
			if (string.IsNullOrEmpty (txtloginusername.Text) || string.IsNullOrEmpty (txtloginuserpassword.Text)) {
				return;
			}

			UserDialogs.Instance.ShowLoading (StringResources.msg_loading);

			bool bresult = await userlogin (txtloginusername.Text, txtloginuserpassword.Text);

			if (bresult) {
				var up = new osclientinfo ();
				// A cached profile is kept, and a failed profile load still counts as a successful
				// login.
				if (OnlineStoreApiService.Instance.userprofile == null) {
					up = await LoadUserProfile ();
					if (up != null) {
						OnlineStoreApiService.Instance.userprofile = up;
					}
				}
			}

			// Hidden on both paths, since userlogin has already shown any failure alert.
			UserDialogs.Instance.HideLoading ();

			if(bresult)
				await Navigation.PopAsync(false);
			
		}

		public async void OnNonMemberClicked (object sender, EventArgs e) {
			// Marks a guest session with a fixed user id instead of authenticating.
			OnlineStoreApiService.Instance.userid = "NONMEMBER";
			await Navigation.PopAsync(false);
		}

		public async Task<osclientinfo> LoadUserProfile ()
		{
			var result = await OnlineStoreApiService.Instance.GetUserProfile ();

			if (result == null) {
				return null;
			}

			// Data is returned only when success is the string "true" and data is present.
			if (result.success == "true" && result.data != null) {
				return result.data;
			}

			return null;
		}

		public async Task<bool> userlogin(string username, string password) {
			var result = new osauth_result ();
			var od = new osauth_data ();
			od.username = username;
			od.password = password;
		
			result = await OnlineStoreApiService.Instance.GetUserLogin (od);

			if (result == null) {
				
				UserDialogs.Instance.Alert (StringResources.msg_login_fail);
				return false;
			}

			// Any success value other than the string "true" is treated as a failed login.
			if (result.success == "true") {
				OnlineStoreApiService.Instance.userid = result.data.userid;
				OnlineStoreApiService.Instance.username = result.data.username;
				OnlineStoreApiService.Instance.usertoken = result.data.accesscode;

				Acr.Settings.Settings.Local.Set ("setting_username", result.data.username);
				Acr.Settings.Settings.Local.Set ("setting_token", result.data.accesscode);

				return true;
			} else {
				
				UserDialogs.Instance.Alert (StringResources.msg_login_fail);
				return false;
			}
		}
	}
}
