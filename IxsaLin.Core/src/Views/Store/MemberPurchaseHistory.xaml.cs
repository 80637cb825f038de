/*
 * Hosts a list page bound to MemberPurchaseHistoryViewModel, which gets this page's Navigation;
 * tapping a row pushes MemberPurchaseHistoryDetail for the selected osorder without animation.
 */
using IxsaLin.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;


namespace IxsaLin.Core

{
    public partial class MemberPurchaseHistory : ContentPage
    {

        public MemberPurchaseHistory()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new MemberPurchaseHistoryViewModel(Navigation);
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var item = (osorder)((ListView)sender).SelectedItem;
                // Pushes only when a detail page isn't already on top, so a quick second tap
                // doesn't stack a duplicate.
                if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() != typeof(MemberPurchaseHistoryDetail))
                {
                    await Navigation.PushAsync(new MemberPurchaseHistoryDetail(item), false);
                }
            }
            catch (System.Exception)
            {

            }
        }

    }
}
