/*
 * Builds a menu page with no navigation bar, fills its labels with localized text and handles its
 * taps. Each page handler looks at the top of the navigation stack and pushes a new page, without
 * animation, only when the top page is not already of that type, so repeated taps do not stack
 * copies. The language handlers store a language code in local settings and then load a new
 * MainPage through RootPage.MD.
 */
using Acr.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxsaLin.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            // The named labels exist only after InitializeComponent has run, so these assignments
            // must come after it.
            menu1.Text = StringResources.page_menu_menu1;
            menu3.Text = StringResources.page_menu_menu3;
            menu4.Text = StringResources.page_menu_menu4;
            menu7.Text = StringResources.page_menu_menu7;
        }

        public async void btnAboutUsPage(object sender, System.EventArgs e)
        {
            var st = Navigation.NavigationStack;
            // Compares the exact runtime type of the top page; with an empty stack the index would
            // be -1 and the lookup would throw.
            if (st[st.Count - 1].GetType() != typeof(ContactUs))
            {
                await Navigation.PushAsync(new ContactUs(), false);
            }
        }

        public async void btnTipsPage(object sender, System.EventArgs e)
        {
        }

        public async void btnTermsOfUsePage(object sender, System.EventArgs e)
        {
            var st = Navigation.NavigationStack;
            if (st[st.Count - 1].GetType() != typeof(TermsOfUsePage))
            {
                await Navigation.PushAsync(new TermsOfUsePage(), false);
            }
        }

        public async void btnPrivacyPage(object sender, System.EventArgs e)
        {
            var st = Navigation.NavigationStack;
            if (st[st.Count - 1].GetType() != typeof(PrivacyPage))
            {
                await Navigation.PushAsync(new PrivacyPage(), false);
            }
        }

        public async void btnDeliveryTermPage(object sender, System.EventArgs e)
        {
            var st = Navigation.NavigationStack;
            if (st[st.Count - 1].GetType() != typeof(DeliveryTerms))
            {
                await Navigation.PushAsync(new DeliveryTerms(), false);
            }
        }

        public async void btnContactUsPage(object sender, System.EventArgs e)
        {
            var st = Navigation.NavigationStack;
            if (st[st.Count - 1].GetType() != typeof(ContactUs))
            {
                await Navigation.PushAsync(new ContactUs(), false);
            }
        }

        public async void btnTW(object sender, System.EventArgs e)
        {
            // The setting is written before MainPage is constructed, so anything that page reads
            // while being built sees the new code.
            Settings.Local.Set<string>("setting_appLanguage", "TW");
            RootPage.MD.LaunchSampleInDetail(new MainPage(), true);
        }

        public async void btnEng(object sender, System.EventArgs e)
        {
            // Same flow as btnTW, storing EN instead.
            Settings.Local.Set<string>("setting_appLanguage", "EN");
            RootPage.MD.LaunchSampleInDetail(new MainPage(), true);
        }
    }
}
