/*
 * Loads the store's ABOUTUS_MOBILE content from the online store API when the page is built and
 * shows it as plain text in txtContent. The constructor starts the load through an async void
 * wrapper and does not wait for it, so the text appears only after the request completes. A null
 * reply, a non-success result or an empty data list leaves the text unchanged.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    public partial class ContactUs : ContentPage
    {
        public ContactUs()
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
            oscontent selectcontent = new oscontent();
            selectcontent.contenttype = "ABOUTUS_MOBILE";
            oscontent_result t = await OnlineStoreApiService.Instance.GetContent(selectcontent);

            if (t == null)
            {
                return false;
            }

            if (t.success == "true" && t.data != null && t.data.Count >= 1)
            {
                // Only the first record is used. Each tag form is matched literally and
                // case-sensitively, so variants such as <Br> or spans with other styles stay in
                // the text. A closing paragraph tag becomes a newline, so "<p>a</p><p>b</p>"
                // becomes "a\nb\n".
                string content = t.data[0].contentbody.Replace("<br />", "\n");
                content = content.Replace("<br/>", "\n");
                content = content.Replace("<BR />", "\n");
                content = content.Replace("<br>", "\n");
                content = content.Replace("<BR>", "\n");

                content = content.Replace("<p>", "");
                content = content.Replace("</p>", "\n");
                content = content.Replace("<P>", "");
                content = content.Replace("</P>", "\n");

                content = content.Replace("&nbsp;", " ");
                content = content.Replace("<span style=\"color:#000000;\"></span>", "");
                content = content.Replace("<span style=\"color:#000000;\">", "");
                content = content.Replace("</span>", "");

                txtContent.Text = content;
                return true;
            }

            return false;
        }
    }
}
