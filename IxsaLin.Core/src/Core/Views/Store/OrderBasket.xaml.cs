/*
 * Code-behind for the order basket page. The constructor clears a "NONMEMBER" user id so a guest
 * has to sign in again. Once the current order has at least one detail line, the confirm handler
 * opens a quick login page when no user id is set, and the shipping page otherwise.
 */
using System;

using Xamarin.Forms;

namespace IxsaLin.Core
{
    public partial class OrderBasket : ContentPage
    {
        public ositeminfo _selecteditem;

        public OrderBasket()
        {

            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new OrderBasketViewModel();
            try
            {
                
                // A "NONMEMBER" id left over from an earlier guest checkout is emptied here, so
                // confirming from this page leads to QuickLogin; any exception is ignored.
                if (OnlineStoreApiService.Instance.userid == "NONMEMBER")
                {

                    
                    OnlineStoreApiService.Instance.userid = "";
                }
            }
            catch (Exception)
            {

                
            }

            // Clearing the selection right after a tap keeps the row from staying highlighted.
            this.lstProductList.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
       
        }

        public async void OnBackTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        public async void btnConfirmOrder_Clicked(Object sender, EventArgs e)
        {
            // go to next page
            
            try
            {
                // An empty order stops here. If reading the order throws, the exception is
                // swallowed and navigation continues.
                if (cmyorder.Instance.order.orderdetail.Count == 0)
                {
                    return;
                }
            }
            catch (Exception)
            {
                
            }
            
            

            if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.userid))
            {
                var ns = Navigation.NavigationStack;
                // Checking the type of the top page stops repeated taps from pushing a second
                // copy; the push is not animated.
                if (ns[ns.Count - 1].GetType() != typeof(QuickLogin))
                {
                    await Navigation.PushAsync(new QuickLogin(),false);
                }
                
            }
            else if(OnlineStoreApiService.Instance.userid=="NONMEMBER")
            {

                var ns = Navigation.NavigationStack;
                if (ns[ns.Count - 1].GetType() != typeof(ProductViewShipping))
                {
                    await Navigation.PushAsync(new ProductViewShipping(), false);
                }
            
            }else
            {
                var ns = Navigation.NavigationStack;
                if (ns[ns.Count - 1].GetType() != typeof(ProductViewShipping))
                {
                    await Navigation.PushAsync(new ProductViewShipping(), false);
                }
            }
            
        }

    }

}
