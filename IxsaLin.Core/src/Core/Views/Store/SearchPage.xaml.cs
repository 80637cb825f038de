/*
 * Shows a store product search screen, optionally under a category header, and keeps an
 * order-basket button in step with basket changes. The constructor binds a SearchViewModel built
 * from the item category, and a search tap replaces it with one built from the typed keyword. Four
 * "AddToBasket" subscriptions refresh the current view model's basket, and only the
 * SearchViewModel one also pulses the basket button.
 */
using System;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    public partial class SearchPage : ContentPage
    {
        public SearchPage(string displaycate = "", string itemcate = "")
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            if (!string.IsNullOrEmpty(displaycate))
            {
                SeaNav.IsVisible = true;
                txtCate.Text = displaycate;
                // Category names of seven or more characters switch to the SmallFontSize resource,
                // so "Clothing" (8) shrinks while "Shoes" (5) keeps the default size.
                if(displaycate.Length >= 7)
                {
                    txtCate.FontSize = (double)Application.Current.Resources["SmallFontSize"];
                }
            }
            else
            {
                SeaNav.IsVisible = false;
            }

            txtSubCate.Text = StringResources.page_main_tab3;

            BindingContext = new SearchViewModel(Navigation, itemcate);

            //otherwise cells will be highlighted when touch
            lstProductList.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };

            MessagingCenter.Subscribe<SearchViewModel>(this, "AddToBasket", (sender) =>
            {
                // Messages that arrive while the page has no parent are ignored.
                if (Parent == null) return;
                Anim();
                ((SearchViewModel)BindingContext).refreshBasket();
            });

            MessagingCenter.Subscribe<ProductView>(this, "AddToBasket", (sender) =>
            {
                if (Parent == null) return;
                ((SearchViewModel)BindingContext).refreshBasket();
            });

            MessagingCenter.Subscribe<OrderBasketViewModel>(this, "AddToBasket", (sender) =>
            {
                if (Parent == null) return;
                ((SearchViewModel)BindingContext).refreshBasket();
            });

            MessagingCenter.Subscribe<FavouriteViewModel>(this, "AddToBasket", (sender) =>
            {
                if (Parent == null) return;
                ((SearchViewModel)BindingContext).refreshBasket();
            });
        }


        async void Anim()
        {
            uint _animationTime = 100;

            // Grows the button to 1.2 scale over 100 ms, then starts scaling it back to 1.0.
            await btnOrderBasket.ScaleTo(1.2, _animationTime);
            btnOrderBasket.ScaleTo(1.0, _animationTime);
        }

        public async void OnBackTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync(false);
        }

		public async void btnOrderBasket_clicked(object sender, System.EventArgs e)
		{
			var _navigationStack = this.Navigation.NavigationStack;
			// The last entry in the stack is the topmost page, and a basket page is pushed only
			// when that page is not already an OrderBasket.
			var currentPage = _navigationStack[_navigationStack.Count - 1];

			if (currentPage.GetType() != typeof(OrderBasket))
			{
				await Navigation.PushAsync(new OrderBasket(), false);
			}
		}

		public async void OnSearchIconTapped(object sender, EventArgs e) 
        { 
            string keyword = txtSearch.Text;
            // Passes an empty category, so the new view model drops the category the page was
            // opened with and searches by keyword alone.
            BindingContext = new SearchViewModel(Navigation, "", keyword);
        }

        public async void OntxtSubCateTapped(object sender, EventArgs e)
        {
            // Tapping the category label leaves the page the same way as the back button.
            await Navigation.PopAsync(false);
        }

        private async void OnItemTapped(object sender, EventArgs e)
        {
            
        }
    }
}
