using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxsaLin.Core {
	[XamlFilePath("/Volumes/Transcend/Dropbox/Work/Mobile/ZenreNor/v4/Core/Views/Common/CustomNavBar.xaml")]
	public partial class CustomNavBar : ContentView {
		/// <summary>
		/// Builds the XAML content first, then reads the shared service's user id and, only when it
		/// is null or empty, its token; any exception thrown during these reads is caught and
		/// ignored, so construction still completes.
		/// </summary>
		public CustomNavBar ()
		{
			InitializeComponent ();
                       
            try
            {
                string id = OnlineStoreApiService.Instance.userid;

                if (String.IsNullOrEmpty(id))
                {
                    string token = OnlineStoreApiService.Instance.usertoken;
                }
            }
            catch (Exception)
            {
            }

        }

		public void OnLogoTapped(object sender,EventArgs e){
			 
		}

		public async void OnCogIconTapped(object sender,EventArgs e){
			
		}

		public async void OnSearchIconTapped(object sender,EventArgs e){
			// Checks the top page of the navigation stack so that repeated taps while SearchPage
			// is already showing do not push a second copy.
			if(Navigation.NavigationStack [Navigation.NavigationStack.Count - 1].GetType () != typeof(SearchPage)) {
                await this.Navigation.PushAsync(new SearchPage("",""), false);
			}
		}
	

		public async void OnMenuTapped(object sender,EventArgs e){

			if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() !=
			    typeof(MenuPage)){

				await this.Navigation.PushAsync(new MenuPage(), false);
			}
		}

		/// <summary>
		/// Picks a destination from the user id: null or empty opens Login, "NONMEMBER" opens Login
		/// after clearing the id, and any other value opens MemberClub.
		/// </summary>
		public async void OnUserTapped(object sender,EventArgs e){


			if (String.IsNullOrEmpty(OnlineStoreApiService.Instance.userid)) {
				if (this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 1].GetType() !=typeof(Login)){

					await this.Navigation.PushAsync(new Login(), false);
				}
			}else if (OnlineStoreApiService.Instance.userid=="NONMEMBER") {
 
				// Clearing the id makes later taps take the first branch.
				OnlineStoreApiService.Instance.userid="";

				if (this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 1].GetType() !=typeof(Login)){

					await this.Navigation.PushAsync(new Login(), false);
				}

			}else {
				if (this.Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() !=
				    typeof(MemberClub)){

					await this.Navigation.PushAsync(new MemberClub(), false);
				}
			}
		}
	}
}
