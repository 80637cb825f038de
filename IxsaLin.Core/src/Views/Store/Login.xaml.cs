/*
 * A Xamarin.Forms page that switches between a login panel and a registration panel, checks the
 * entered fields, and sends them to OnlineStoreApiService.Instance. Both the login and the
 * register paths end the same way on success. They copy the returned user id, name and access code
 * onto the shared service instance and save the name and token in local settings. They then fetch
 * the user profile only when none is cached and open MainPage through RootPage.MD. A message named
 * "fbaccess" from FacebookLoginPage starts facbooklogin while the page is attached.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;
using Acr.Settings;

namespace IxsaLin.Core
{
    public partial class Login : ContentPage
    {
        public Login()
        {
            // Must run first: the named controls used below are created here, and touching them
            // earlier would throw a null reference.
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this,false);

            // Called directly with null arguments to show the login tab at start; the handler
            // ignores both arguments.
            OnLoginTabTapped(null, null);

            // Prefills the name saved by a successful login or registration, or an empty string if
            // none has been saved yet.
            txtloginusername.Text = Acr.Settings.Settings.Local.Get("setting_username", "");

            // The handler acts only when the token is non-empty and the page still has a Parent,
            // so a detached page does not start a login.
            MessagingCenter.Subscribe<FacebookLoginPage,string>(this,"fbaccess",(sender,arg) =>
            {
                if (!string.IsNullOrEmpty(arg) && Parent != null)
                {
                    facbooklogin("YOUR_FACEBOOK_APP_ID", arg);
                }
            });
        }

        // login/register tab display handling

        private void OnLoginTabTapped(object sender, EventArgs args)
        {
            // update tag borders
            tablogin_line.BackgroundColor = (Color)Application.Current.Resources["AccentColor"];
            // Only one tab underline is coloured at a time; OnRegisterTabTapped sets the exact
            // mirror of these values.
            tabregister_line.BackgroundColor = Color.Transparent;

            lbllogin.TextColor = Color.Black;
            lblregister.TextColor = Color.FromHex("#CACACA");

            // Grid visibility and the docked button visibility are switched together, so only the
            // action button matching the visible panel shows.
            TabLoginGrid.IsVisible = true;
            TabRegisterGrid.IsVisible = false;

            // login docked nav bar handler
            btnRegister.IsVisible = false;
            btnLogin.IsVisible = true;
        }

        /// <summary>
        /// Mirror of OnLoginTabTapped.
        /// </summary>
        private void OnRegisterTabTapped(object sender, EventArgs args)
        {
            // update tag borders
            tabregister_line.BackgroundColor = (Color)Application.Current.Resources["AccentColor"];
            tablogin_line.BackgroundColor = Color.Transparent;

            lbllogin.TextColor = Color.FromHex("#CACACA");
            lblregister.TextColor = Color.Black;

            TabLoginGrid.IsVisible = false;
            TabRegisterGrid.IsVisible = true;

            // login docked nav bar handler
            btnRegister.IsVisible = true;
            btnLogin.IsVisible = false;
        }

        // check for null password on register page
        void OnRegisterClicked(object sender, EventArgs e)
        {
            // Checks run in order (name, password, both phones, password length), and the first
            // failure alerts and returns without calling the server.
            if (string.IsNullOrWhiteSpace(txtRegisterusername.Text))
            {
                UserDialogs.Instance.Alert(StringResources.msg_invalidinput_name);
                return;
            }

            if (string.IsNullOrWhiteSpace(txtRegisteruserpassword.Text))
            {
                UserDialogs.Instance.Alert(StringResources.msg_invalidinput_password1);
                return;
            }

            if (string.IsNullOrWhiteSpace(txtRegisterPhoneNumber.Text) || string.IsNullOrWhiteSpace(txtRegisterPhoneNumber2.Text))
            {
                UserDialogs.Instance.Alert(StringResources.msg_invalidinput_mobile);
                return;
            }

            // Needs at least 5 characters: "abcd" is rejected and "abcde" passes. This counts the
            // untrimmed text, so "abcd " passes here but is sent as "abcd" after userregister
            // trims it.
            if (txtRegisteruserpassword.Text.Length <= 4)
            {
                UserDialogs.Instance.Alert(StringResources.msg_invalidinput_password);
                return;
            }

            // Company name and email are not checked. Email may be empty, which userregister
            // handles, and the company name is passed on untrimmed.
            userregister(txtRegistercorpname.Text, txtRegisterusername.Text, txtRegisteruserpassword.Text, txtRegisterPhoneNumber.Text, txtRegisterPhoneNumber2.Text, txtRegisterEmail.Text);
        }

        async void OnFaceBookClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FacebookLoginPage());
        }

		void OnLoginClicked(object sender, EventArgs e)
		{
            // Unlike registration, whitespace-only values pass this check, and empty fields return
            // silently with no alert.
            if (string.IsNullOrEmpty(txtloginusername.Text) || string.IsNullOrEmpty(txtloginuserpassword.Text))
                return;
            
            userlogin(txtloginusername.Text, txtloginuserpassword.Text);
		}

        public async void OnForgetPasswordTapped(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtloginusername.Text))
                return;

            forgetpassword(txtloginusername.Text);
        }

        public async void forgetpassword(string username)
        {

        }

		/// <summary>
		/// Because this is async void, OnRegisterClicked returns before the request finishes. The
		/// Trim calls rely on the non-blank checks done by the caller.
		/// </summary>
		public async void userregister(string corpname,string username, string password, string phone1, string phone2, string email)
        {
			osuserregister_result newuser;
            osclientinfo newuserinfo = new osclientinfo();

            newuserinfo.corpname = corpname;
            newuserinfo.loginname = username.Trim();
			newuserinfo.password = password.Trim();
			newuserinfo.contact1 = phone1.Trim();
            newuserinfo.contact2 = phone2.Trim();
            if (!string.IsNullOrEmpty(email))
            {
                newuserinfo.email = email.Trim();
            }

			// A null response gets the same generic alert as an unrecognised failure.
			newuser = await OnlineStoreApiService.Instance.SetUserRegister(newuserinfo);
			if (newuser == null)
			{
                UserDialogs.Instance.Alert(StringResources.msg_login_fail_registerfail);
				return;
			}

			// Registration successful ?
            if (newuser.success == "true")
            {
                // Ok
                OnlineStoreApiService.Instance.userid = newuser.data.userid;
                // success must be exactly the string "true". The values are stored on the shared
                // service instance, so any code reading it afterwards sees this user.
                OnlineStoreApiService.Instance.username = newuser.data.username;
                OnlineStoreApiService.Instance.usertoken = newuser.data.accesscode;

                UserDialogs.Instance.Alert(string.Format("{0}, {1}",StringResources.msg_login,newuser.data.username));

                // Saved so the constructor can prefill the name next time.
                Settings.Local.Set("setting_username", newuser.data.username);
                Settings.Local.Set("setting_token", newuser.data.accesscode);

                osclientinfo u = new osclientinfo();

                // A profile is fetched only when none is cached. If the fetch fails the cached
                // profile stays null, and navigation still goes ahead.
                if (OnlineStoreApiService.Instance.userprofile == null)
                {
                    u = await LoadUserProfile();
                    if (u != null) { OnlineStoreApiService.Instance.userprofile = u; }
                }

                RootPage.MD.LaunchSampleInDetail(new MainPage(), true);
			}
			else if (newuser.errorcode == OnlineStoreApiService.Instance.return_error03)
			{
				// These are independent comparisons. A message matching none of them shows no
				// alert at all.
				if (newuser.message == "loginname")
				{
                    UserDialogs.Instance.Alert(StringResources.msg_login_fail_loginname);
				}

				if (newuser.message == "email")
				{
                    UserDialogs.Instance.Alert(StringResources.msg_login_fail_email);
				}

                if (newuser.message == "contact1")
                {
                    UserDialogs.Instance.Alert(StringResources.msg_login_fail_contact);
                }

				if (newuser.message == "register failed")
				{
                    UserDialogs.Instance.Alert(StringResources.msg_login_fail_registerfail);
				}

			}
			else
			{
                UserDialogs.Instance.Alert(StringResources.msg_login_fail_registerfail);
			}
		}

        /// <summary>
        /// Follows the same success steps as userregister, but any failure shows one generic login
        /// alert.
        /// </summary>
        public async void userlogin(string username, string password)
        {
            // These starting objects are replaced by the awaited result; only the filled
            // osauth_data is sent.
            osauth_result userlogininfo = new osauth_result();
            osauth_data userlogin = new osauth_data();
            userlogin.username = username;
            userlogin.password = password;

            userlogininfo = await OnlineStoreApiService.Instance.GetUserLogin(userlogin);
            if (userlogininfo == null)
            {
                UserDialogs.Instance.Alert(StringResources.msg_login_fail);
                return;
            }

            // Login successful ?
            if (userlogininfo.success == "true")
            {
                // Ok
                OnlineStoreApiService.Instance.userid = userlogininfo.data.userid;
                OnlineStoreApiService.Instance.username = userlogininfo.data.username;
                OnlineStoreApiService.Instance.usertoken = userlogininfo.data.accesscode;

                UserDialogs.Instance.Alert(string.Format("{0}, {1}",StringResources.msg_login,userlogininfo.data.username));

                Settings.Local.Set("setting_username", userlogininfo.data.username);
                Settings.Local.Set("setting_token", userlogininfo.data.accesscode);

                osclientinfo u = new osclientinfo();

                if (OnlineStoreApiService.Instance.userprofile == null)
                {
                    u = await LoadUserProfile();
                    if (u != null) { OnlineStoreApiService.Instance.userprofile = u; }
                }
                
                RootPage.MD.LaunchSampleInDetail(new MainPage(), true);
            }
            else {
                // Any success value other than exactly "true" ends up here, including "True" or
                // null.
                UserDialogs.Instance.Alert(StringResources.msg_login_fail);
            }
        }

		public async void facbooklogin(string fbid,string accesstoken)
        {
		}

        /// <summary>
        /// Returns null for a null response, a success value other than "true", or missing data, so
        /// callers treat all three as "no profile".
        /// </summary>
        public async Task<osclientinfo> LoadUserProfile()  
        {
            osuserprofile_result s = await OnlineStoreApiService.Instance.GetUserProfile();
            if (s == null) return null;

            if (s.success == "true" && s.data != null)
            {
                return s.data;
            }
            else
            {
                return null;
            }
        }




    }
}
