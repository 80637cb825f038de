/*
 * Shows favourites through a FavouriteViewModel bound to the page, hides the navigation bar, and
 * offers its own back action and a button that opens OrderBasket.
 */
using System;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    public partial class FavouritePage : ContentPage
    {
        public FavouritePage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = new FavouriteViewModel(Navigation, false);
        }

        async public void OnBackTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void OnItemTapped(object sender, EventArgs e)
        {
        }

        async public void btnSelect_clicked(object sender, EventArgs e)
        {
            // The last entry of the stack is the page now on top. OrderBasket is pushed only when
            // that page is not already an OrderBasket.
            var r = Navigation.NavigationStack;

            //Reoladn20190625 是否有相同類別再由NavigationStack重複載入
            if (r[r.Count - 1].GetType() != typeof(OrderBasket))
            {
                await Navigation.PushAsync(new OrderBasket(), false);
            }
        }
    }
}
