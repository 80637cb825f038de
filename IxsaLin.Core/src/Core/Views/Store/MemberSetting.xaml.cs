/*
 * Shows and edits the signed-in member's profile. The constructor fills in the login name and
 * starts InitData, which fetches the profile through LoadUserProfile, stores it on the shared
 * OnlineStoreApiService instance and copies its fields into the entry boxes. One button switches
 * the page between viewing and editing, and the isEditing flag decides whether a click unlocks the
 * fields or validates them and sends them through SaveProfile. A failed check or save leaves the
 * page in edit mode so the user can correct the input.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Acr.UserDialogs;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxsaLin.Core
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class MemberSetting : ContentPage
    {
        /// <summary>
        /// True while the entry fields are unlocked; OnbtnEditClicked reads it to choose between
        /// unlocking and saving.
        /// </summary>
        public bool isEditing;
        public MemberSetting ()
        {
            InitializeComponent ();

            NavigationPage.SetHasNavigationBar(this, false);
            isEditing = false;
            txtClientName.Text = OnlineStoreApiService.Instance.username;
            // Placeholder score shown until InitData replaces it with the loaded value.
            txtTotalAvailablePoint.Text = "0";
            // Not awaited, so the constructor returns before the profile arrives and the fields
            // fill in later.
            InitData();

        }
        public async void InitData()
        {
            UserDialogs.Instance.ShowLoading(StringResources.msg_loading);
            var userinfo = await LoadUserProfile();

            if (userinfo != null)
            {
                // Kept on the shared service instance, replacing any profile already held there.
                OnlineStoreApiService.Instance.userprofile = userinfo;
                // Appending an empty string turns a null field into empty text rather than null.
                txtEmail.Text = userinfo.email + "";
                txtPhone.Text = userinfo.contact1 + "";
                txtPhone1.Text = userinfo.contact2 + "";
                txtAddress.Text = userinfo.address1 + "";
                txtAddress1.Text = userinfo.address2 + "";
                txtTotalAvailablePoint.Text = userinfo.memberscore + "";
            }
            else
            {
                // Without a loaded profile the edit button is disabled, so editing can never start
                // on this page.
                btnEdit.IsEnabled = false;
            }
           
             UserDialogs.Instance.HideLoading();
        }
        /// <summary>
        /// Returns the profile data only when the response exists, its success field is the string
        /// "true" and data is present; every other case yields null.
        /// </summary>
        public async Task<osclientinfo> LoadUserProfile()
        {
         
            var ret = await OnlineStoreApiService.Instance.GetUserProfile();
            if (ret == null)
                return null;
            if (ret.success == "true")
            {
                if (ret.data != null)
                    return ret.data;
              
            }
            return null;
            
        }
        public async void OnbtnEditClicked(object sender, EventArgs e)
        {

            // Second click of the cycle: validate, then save; each early return keeps the fields
            // editable.
            if (isEditing)
            {
                if (string.IsNullOrEmpty(txtEmail.Text))
                {
                    UserDialogs.Instance.Alert(StringResources.msg_invalidinput_email);
                    return;
                }
                // Both phone fields are required, while only the first address is.
                if (string.IsNullOrEmpty(txtPhone.Text) || string.IsNullOrEmpty(txtPhone1.Text))
                {
                    UserDialogs.Instance.Alert(StringResources.msg_invalidinput_mobile); 
                    return;
                }
                if (string.IsNullOrEmpty(txtAddress.Text))
                {
                    UserDialogs.Instance.Alert(StringResources.msg_invalidinput_address); 
                    return;
                }
                //check new password and comfirm password
                if (!string.IsNullOrEmpty(txtNewPassword.Text.Trim()) || !string.IsNullOrEmpty(txtConfirmNewPassword.Text.Trim()))
                {
                    // Reached only if either password box is filled. For example, "abcd" in both
                    // boxes matches but is four characters, so it is rejected, while "abcde"
                    // passes; the length test uses the untrimmed text.
                    if(txtNewPassword.Text.Trim() == txtConfirmNewPassword.Text.Trim())
                    {
                        if(txtNewPassword.Text.Length <= 4)
                        {
                            UserDialogs.Instance.Alert(StringResources.msg_invalidinput_password);
                            return;
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(StringResources.msg_invalidinput_newpassword);
                        return;
                    }
                }
                UserDialogs.Instance.ShowLoading(StringResources.msg_loading);
                var ret = await SaveProfile();
                UserDialogs.Instance.HideLoading();
                // SaveProfile already returns null for any unsuccessful reply, so null here means
                // the save failed.
                if (ret != null)
                {
                    if(ret.success == "true")
                    {
                        UserDialogs.Instance.Alert(StringResources.msg_updateprofile_success);
                        
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(StringResources.msg_updateprofile_fail);
                        return;
                    }
                }
                else
                {
                    UserDialogs.Instance.Alert(StringResources.msg_updateprofile_fail);
                    return;
                }
                
            }
            // Reached after a successful save or when not yet editing; flips the locked state and
            // the button caption.
            if (isEditing)
            {
                txtEmail.IsEnabled = false;
                txtPhone.IsEnabled = false;
                txtPhone1.IsEnabled = false;
                txtAddress.IsEnabled = false;
                txtAddress1.IsEnabled = false;
                txtNewPassword.IsEnabled = false;
                txtConfirmNewPassword.IsEnabled = false;
                btnEdit.Text = "編輯";
                isEditing = false;
            }
            else
            {
                txtEmail.IsEnabled = true;
                txtPhone.IsEnabled = true;
                txtPhone1.IsEnabled = true;
                txtAddress.IsEnabled = true;
                txtAddress1.IsEnabled = true;

                // Password boxes are cleared on entering edit mode, so each edit session starts
                // with empty password fields.
                txtNewPassword.Text = "";
                txtConfirmNewPassword.Text = "";
                txtNewPassword.IsEnabled = true;
                txtConfirmNewPassword.IsEnabled = true;

                btnEdit.Text = "保存";
                isEditing = true;
            }
        }
        /// <summary>
        /// Builds a new client info object from the entry boxes, taking the login name from the
        /// name field, and sends it through SetUserProfile.
        /// </summary>
        public async Task<osuserprofile_result> SaveProfile()
        {
            osclientinfo userinfo = new osclientinfo();
            userinfo.email = txtEmail.Text;
            userinfo.loginname = txtClientName.Text;
            userinfo.contact1 = txtPhone.Text;
            userinfo.contact2 = txtPhone1.Text;
            userinfo.address1 = txtAddress.Text;
            userinfo.address2 = txtAddress1.Text;

            // Passwords are attached only when both are non-blank and match after trimming;
            // otherwise they keep their default values and the request carries only the contact
            // details.
            if (!string.IsNullOrEmpty(txtNewPassword.Text.Trim()) && !string.IsNullOrEmpty(txtConfirmNewPassword.Text.Trim()))
            {
                if (txtNewPassword.Text.Trim() == txtConfirmNewPassword.Text.Trim())
                {
                    userinfo.newpassword = txtNewPassword.Text.Trim();
                    userinfo.confirmnewpassword = txtConfirmNewPassword.Text.Trim();
                }
            }

            var ret = await OnlineStoreApiService.Instance.SetUserProfile(userinfo);
            // Returns the reply only on success and null otherwise.
            if (ret != null)
            {
                if (ret.success == "true")
                {
                  
                    return ret;
                }
                else
                    return null;
                    
            }
            return null;
        }
    }
}
