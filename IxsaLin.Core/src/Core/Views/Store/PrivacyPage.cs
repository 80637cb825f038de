/*
 * Loads the store's privacy text and shows it. The constructor hides the navigation bar and starts
 * LoadDataAsync without waiting for it. LoadDataAsync requests PRIVACY content, takes the first
 * returned item and strips its HTML into plain text for txtContent.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    public partial class PrivacyPage : ContentPage
    {
        public PrivacyPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            loaddata();
        }

        public async void loaddata()
        {
            await LoadDataAsync();
        }

        public async Task<bool> LoadDataAsync()
        {

            IxsaLin.Core.oscontent oscontent = new IxsaLin.Core.oscontent();
            oscontent.contenttype = "PRIVACY";
            var result = await OnlineStoreApiService.Instance.GetContent(oscontent);

            // Returns false if the result is null, if success is not exactly the text "true", or
            // if the data list is empty; txtContent is then left unchanged.
            if (result == null) { return false; }

            if ((result.success == "true") && (result.data != null) && (result.data.Count >= 1))
            {
                // Replace is ordinal and case-sensitive, so each tag spelling is listed
                // separately; "A<br />B&nbsp;C</p>" becomes "A\nB C\n", while "<Br>" would be left
                // as it is.
                String tc = result.data[0].contentbody.Replace("<br />", "\n");
                tc = tc.Replace("<br/>", "\n");
                tc = tc.Replace("<BR />", "\n");
                tc = tc.Replace("<br>", "\n");
                tc = tc.Replace("<BR>", "\n");
                tc = tc.Replace("<p>", "");
                tc = tc.Replace("</p>", "\n");
                tc = tc.Replace("<P>", "");
                tc = tc.Replace("</P>", "\n");
                tc = tc.Replace("&nbsp;", " ");
                tc = tc.Replace("<span style=\"color:#000000;\"></span>", "");
                tc = tc.Replace("<span style=\"color:#000000;\">", "");
                tc = tc.Replace("</span>", "");
                this.txtContent.Text = tc;
                return true;
            }

            return false;
        }

    }
}
