/*
 * Runs the store's tabbed home page: the constructors set font sizes, permissions, tab labels and
 * the starting new-arrivals tab, then subscribe to MessagingCenter messages that refresh the
 * basket held by the page's ProductViewModel binding context. Each tab handler swaps which list or
 * scroll view is visible and recolours the tab labels and underline boxes. The latest-news and
 * category tabs first fetch data from the shared OnlineStoreApiService instance and build their
 * rows in code. Both fetches get an API token on demand through GetToken and store it on that
 * service before the request. Navigation handlers check the top of the navigation stack so the
 * same page type is not pushed twice in a row.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

using Acr.UserDialogs;
using Acr.Settings;

namespace IxsaLin.Core
{
    public partial class MainPage : ContentPage
    {

        /// <summary>
        /// Each constructor sets this public field to a fresh ositeminfo.
        /// </summary>
        public ositeminfo _selecteditem;
        /// <summary>
        /// CheckOfflineData returns at once when this is true; it starts false.
        /// </summary>
        bool IsUpdated = false;

        bool IsNotNewTabUpdatedOnce = true;
        List<ositeminfo> _basketlist = new List<ositeminfo>();

        /// <summary>
        /// Set by CheckPermission; true only when the permission's status was Granted at check
        /// time.
        /// </summary>
        bool bPermissionPhone = false;
        bool bPermissionStorage = false;

        /// <summary>
        /// The order matters: OnNewsTapped must run before any subscribed message arrives, because
        /// every handler casts BindingContext to ProductViewModel.
        /// </summary>
        public MainPage ()
        {
            InitializeComponent ();

            NavigationPage.SetHasNavigationBar (this, false);
            FontManagement ();

            // Not awaited, so the constructor carries on while the permission check and any
            // request dialog run; the returned bool is discarded.
            CheckPermission ();

            InitPage ();

            _selecteditem = new ositeminfo ();
            // Clearing SelectedItem right away leaves no row highlighted, so tapping the same row
            // again raises ItemSelected again.
            lstProductList.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
            // Passing null sender and args selects the new-arrivals tab and assigns the
            // ProductViewModel binding context that the subscriptions below depend on.
            OnNewsTapped (null, null);

            CheckOfflineData ();

            // Subscriptions are keyed by sender type plus message name; only the ProductViewModel
            // and SearchViewModel senders also pulse the basket badge through Anim.
            MessagingCenter.Subscribe<ProductViewModel> (this, "AddToBasket", (sender) => {
                Anim ();
                (BindingContext as ProductViewModel).refreshBasket ();

            });

            MessagingCenter.Subscribe<SearchViewModel> (this, "AddToBasket", (sender) => {
                Anim ();
                (BindingContext as ProductViewModel).refreshBasket ();

            });
            MessagingCenter.Subscribe<ProductView> (this, "AddToBasket", (sender) => {
                (BindingContext as ProductViewModel).refreshBasket ();

            });
            MessagingCenter.Subscribe<OrderBasketViewModel> (this, "AddToBasket", (sender) => {
                (BindingContext as ProductViewModel).refreshBasket ();

            });

            // A completed order sends a different message name but refreshes the basket the same
            // way.
            MessagingCenter.Subscribe<ProductViewConPayment> (this, "OrderCompleted", (sender) => {
                (BindingContext as ProductViewModel).refreshBasket ();

            });
            MessagingCenter.Subscribe<FavouriteViewModel> (this, "AddToBasket", (sender) => {
                (BindingContext as ProductViewModel).refreshBasket ();

            });
        }

        /// <summary>
        /// Variant that opens a named page on top after setup; unlike the default constructor it
        /// skips FontManagement, CheckPermission, CheckOfflineData and the ItemSelected handler,
        /// and only the ProductViewModel subscription animates the badge.
        /// </summary>
        public MainPage (string ipage)
        {
            InitializeComponent ();

            NavigationPage.SetHasNavigationBar (this, false);
            InitPage ();

            _selecteditem = new ositeminfo ();

            OnNewsTapped (null, null);

            MessagingCenter.Subscribe<ProductViewModel> (this, "AddToBasket", (sender) => {
                Anim ();
                (BindingContext as ProductViewModel).refreshBasket ();

            });

            MessagingCenter.Subscribe<SearchViewModel> (this, "AddToBasket", (sender) => {
                (BindingContext as ProductViewModel).refreshBasket ();

            });
            MessagingCenter.Subscribe<ProductView> (this, "AddToBasket", (sender) => {
                (BindingContext as ProductViewModel).refreshBasket ();

            });
            MessagingCenter.Subscribe<OrderBasketViewModel> (this, "AddToBasket", (sender) => {
                (BindingContext as ProductViewModel).refreshBasket ();

            });

            MessagingCenter.Subscribe<ProductViewConPayment> (this, "OrderCompleted", (sender) => {
                (BindingContext as ProductViewModel).refreshBasket ();

            });
            MessagingCenter.Subscribe<FavouriteViewModel> (this, "AddToBasket", (sender) => {
                (BindingContext as ProductViewModel).refreshBasket ();

            });

            // gotoPage is async void, so the push is started but not awaited before the
            // constructor returns.
            gotoPage (ipage);
        }

        /// <summary>
        /// Overwrites the app-wide font size resources once, per platform, from the platform's
        /// named Label sizes; any exception leaves the resources as they were.
        /// </summary>
        void FontManagement ()
        {
            // On Android every named size shrinks by this amount, e.g. a Medium size of 18 becomes
            // 17 for both MediumFontSize and BaseFontSize.
            int decrease = 1;
            if (Device.OS == TargetPlatform.Android) {

                try {
                    double small = Device.GetNamedSize (NamedSize.Small, typeof(Label));
                    double medium = Device.GetNamedSize (NamedSize.Medium, typeof(Label));
                    double large = Device.GetNamedSize (NamedSize.Large, typeof(Label));

                    Application.Current.Resources ["SmallFontSize"] = small - decrease;
                    Application.Current.Resources ["MediumFontSize"] = medium - decrease;
                    Application.Current.Resources ["BaseFontSize"] = medium - decrease;
                    Application.Current.Resources ["LargeFontSize"] = large - decrease;
                } catch (Exception) {
                }

            }

            // On iOS the sizes are derived from the IDisplay service's Scale and Xdpi;
            // MediumFontSize is not written on this path.
            if (Device.OS == TargetPlatform.iOS) {

                try {
                    IDisplay display = DependencyService.Get<IDisplay> ();

                    double small = Device.GetNamedSize (NamedSize.Small, typeof(Label));
                    double medium = Device.GetNamedSize (NamedSize.Medium, typeof(Label));
                    double large = Device.GetNamedSize (NamedSize.Large, typeof(Label));

                    double bmedium = medium;
                    double bsmall = small;
                    double blarge = large;

                    // Below a Scale of 0.1 the unadjusted named sizes are stored.
                    if (display.Scale >= 0.1) {
                        double adj_base = 0;
                        try {
                            // Example: Xdpi 326 gives (500 - 326) / 100 = 1.74, rounded to 2.
                            // Math.Round rounds midpoints to even, so Xdpi 450 gives 0.5, which
                            // rounds to 0.
                            adj_base = Math.Round ((500 - display.Xdpi) / 100.0);
                        } catch (Exception) {
                        }
                        // Each size loses ten times Scale, is rounded, then loses adj_base; e.g.
                        // Medium 17, Scale 0.3, adj_base 2 gives round(14) - 2 = 12.
                        bmedium = Math.Round (medium - display.Scale * 10.0) - adj_base;
                        bsmall = Math.Round (small - display.Scale * 10.0) - adj_base;
                        blarge = Math.Round (large - display.Scale * 10.0) - adj_base;
                    }

                    Application.Current.Resources ["SmallFontSize"] = bsmall;
                    Application.Current.Resources ["BaseFontSize"] = bmedium;
                    Application.Current.Resources ["LargeFontSize"] = blarge;

                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Checks Storage and then Phone, and requests in one batch only those not already granted;
        /// returns true when nothing needed asking or every answer is Granted or Unknown.
        /// </summary>
        async Task<bool> CheckPermission ()
        {
            bool bRequest = false;
            try {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync (Permission.Storage);
                if (status != PermissionStatus.Granted) {
                    // The rationale result is discarded; only the earlier status decides whether
                    // the permission is requested.
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync (Permission.Storage);
                    bPermissionStorage = false;
                    bRequest = true;
                } else
                    bPermissionStorage = true;
            } catch (Exception) {
                // A failed check marks storage as not granted but does not set bRequest, so a
                // failure alone does not trigger a request.
                bPermissionStorage = false;
            }

            try {
                var statusPhone = await CrossPermissions.Current.CheckPermissionStatusAsync (Permission.Phone);
                if (statusPhone != PermissionStatus.Granted) {
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync (Permission.Phone);
                    bPermissionPhone = false;
                    bRequest = true;
                } else
                    bPermissionPhone = true;
            } catch (Exception) {
                bPermissionPhone = false;
            }

            // The request is built only from the flags left false, so an already-granted
            // permission is never asked for again.
            try {
                if (bRequest) {
                    var permissionList = new List<Permission> ();

                    if (!bPermissionStorage) {
                        permissionList.Add (Permission.Storage);
                    }

                    if (!bPermissionPhone) {
                        permissionList.Add (Permission.Phone);
                    }

                    // Request permissions
                    var results = await CrossPermissions.Current.RequestPermissionsAsync (permissionList.ToArray ());

                    bool bAllPermitted = true;

                    // An already-granted permission is treated as Granted without indexing
                    // results, because it was not part of the request; Unknown counts as
                    // permitted.
                    switch (bPermissionStorage ? PermissionStatus.Granted : results [Permission.Storage]) {
                    case PermissionStatus.Granted:
                    case PermissionStatus.Unknown:
                        break;
                    default:
                        bAllPermitted = false;
                        break;
                    }

                    switch (bPermissionPhone ? PermissionStatus.Granted : results [Permission.Phone]) {
                    case PermissionStatus.Granted:
                    case PermissionStatus.Unknown:
                        break;
                    default:
                        bAllPermitted = false;
                        break;
                    }

                    if (bAllPermitted)
                        return true;

                    // Shown once when either permission ends in a state other than Granted or
                    // Unknown; the caller still receives false.
                    await DisplayAlert (StringResources.app_name, "無法繼續, 請啟用這些設置", "OK");
                    return false;
                }
                return true;
            } catch (Exception) {
                // Any exception while requesting or reading results yields false without an alert.
                return false;
            }
        }

        /// <summary>
        /// Any stored language other than "TW", including the "TW" default, switches strings to
        /// English; the tab labels are then read from the switched resources.
        /// </summary>
        private async void InitPage ()
        {
            if (Settings.Local.Get<string> ("setting_appLanguage", "TW") == "TW") {
                StringResources.ChangeLang (AppLanguage.TW);
            } else {
                StringResources.ChangeLang (AppLanguage.EN);
            }

            lbltab1.Text = StringResources.page_main_tab1;
            lbltab2.Text = StringResources.page_main_tab2;
            lbltab3.Text = StringResources.page_main_tab3;
            lbltab4.Text = StringResources.page_main_tab4;
        }

        public async void gotoPage (string ipage)
        {
            if (ipage == "PURCHASE") {
                await Navigation.PushAsync (new MemberPurchaseHistory ());
            }
        }

        /// <summary>
        /// Reads the last sync stamp and the sync frequency from local settings; an empty stamp
        /// skips the date work.
        /// </summary>
        public async void CheckOfflineData ()
        {
            if (IsUpdated)
                return;
            string lastsyncofflinedata = Settings.Local.Get<string> ("setting_lastsyncofflinedata", "");
            // The frequency is parsed outside any try block, so a non-numeric stored value throws
            // here.
            int syncofflinedatafeq = int.Parse (Settings.Local.Get<string> ("setting_syncofflinedatafeq", "3"));

            if (!String.IsNullOrEmpty (lastsyncofflinedata)) {
                try {
                    // Both dates are yyMMdd strings parsed to integers so they can be subtracted;
                    // a malformed stored stamp is swallowed by the catch.
                    int today = Int32.Parse (DateTime.Today.ToString ("yyMMdd"));

                    int lastsyncdate = Int32.Parse (lastsyncofflinedata);

                    int different = today - lastsyncdate;
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Walks up the parent chain until it reaches an element whose type is named RootPage, or
        /// the topmost ancestor, then opens the drawer.
        /// </summary>
        public void OnHamburgerIconTapped (object sender, EventArgs e)
        {
            var parent = this as Element;
            while (parent.Parent != null) {
                parent = parent.Parent;
                if (parent.GetType ().Name == "RootPage")
                    break;
            }
            ((parent as MasterDetailPage).IsPresented) = true;
        }

        /// <summary>
        /// Loads the HOME content list and rebuilds the latest-news stack as tappable images with
        /// one-pixel separators.
        /// </summary>
        public async void OnLatestTapped (object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading (StringResources.msg_loading);

            var list = await LoadContent ();
            // On a failed load the spinner is hidden and the previously visible tab stays as it
            // was.
            if (list == null) {
                UserDialogs.Instance.HideLoading ();
                return;
            }

            lstLastNews.Children.Clear ();
            foreach (oscontent item in list) {
                StackLayout listrow = new StackLayout {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness (5, 10, 5, 0),
                    Children = {
						new FFImageLoading.Forms.CachedImage{ DownsampleToViewSize = true, 
							Source = item.contentimage,
							Aspect= Aspect.AspectFit,
							HorizontalOptions = LayoutOptions.Start,
							GestureRecognizers={
								new TapGestureRecognizer () {
									Command = new Command (() => {
										// Items without an image path get no action; otherwise the
										// image path is opened in a WebViewPage.
										if (!string.IsNullOrEmpty (item.contentimage)) {
											var thisPage = Navigation.NavigationStack;
											// Skips the push when a WebViewPage is already on top,
											// so a quick double tap opens only one.
											if (thisPage [thisPage.Count - 1].GetType () != typeof(WebViewPage))
												Navigation.PushAsync (new WebViewPage (item.contentimage), false);
										}
                                                                        })
								}
							}
                        },
                        new StackLayout {
							HeightRequest = 1,
							BackgroundColor = Color.FromHex ("#dadada")
						}
                    }
                };
                lstLastNews.Children.Add (listrow);
            }

            UserDialogs.Instance.HideLoading ();

            // Only the latest-news views stay visible; the black label and white box mark the
            // selected tab.
            lstProductList.IsVisible = false;
            svProductCateList.IsVisible = false;
            lstProductCateList.IsVisible = false;
            svLatestNews.IsVisible = true;
            lstLastNews.IsVisible = true;

            lbltab1.TextColor = Color.Black;

            lbltab2.TextColor = Color.White;
            lbltab3.TextColor = Color.White;

            bxLatestNews.BackgroundColor = Color.White;
            bxNews.BackgroundColor = Color.Transparent;
            bxProduct.BackgroundColor = Color.Transparent;
            bxBasket.BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Each call replaces BindingContext with a new ProductViewModel, so later basket refreshes
        /// go to the newest model; no data is loaded here directly.
        /// </summary>
        public async void OnNewsTapped (object sender, EventArgs e)
        {
            BindingContext = new ProductViewModel (Navigation, true, "新貨介紹");

            lstProductList.IsVisible = true;
            svProductCateList.IsVisible = false;
            lstProductCateList.IsVisible = false;
            svLatestNews.IsVisible = false;
            lstLastNews.IsVisible = false;
            lbltab1.TextColor = Color.White;
            lbltab2.TextColor = Color.Black;
            lbltab3.TextColor = Color.White;

            bxNews.BackgroundColor = Color.White;
            bxProduct.BackgroundColor = Color.Transparent;
            bxLatestNews.BackgroundColor = Color.Transparent;
            bxBasket.BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Loads product categories and rebuilds the category stack, one row per category with
        /// image, name and item-count badge.
        /// </summary>
        public async void OnProductTapped (object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading (StringResources.msg_loading);

            var list = await LoadProductCategoryDataAsync ();
            // On a failed load the spinner is hidden and the tab views are left unchanged.
            if (list == null) {
                UserDialogs.Instance.HideLoading ();
                return;
            }

            lstProductCateList.Children.Clear ();
            foreach (ositemcat item in list) {
                StackLayout listrow = new StackLayout {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness (5, 2, 5, 2),
                    Children = {
                        new StackLayout
                        {
                            Spacing = 0,
                            HeightRequest=48,
                            Padding=2,
                            Orientation= StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children=
                            {
                                new Image { Source = item.categoryimage,
                                    HeightRequest=32,WidthRequest=32,
                                    VerticalOptions= LayoutOptions.Start, HorizontalOptions= LayoutOptions.Start},

                                new Label { Text = item.name, VerticalOptions=LayoutOptions.Center, HorizontalOptions= LayoutOptions.StartAndExpand},
                                new Badge { BadgeText = item.noofitem, BadgeBackgroundColor=Color.Gray, BadgeTextColor=Color.White, Padding= 6,  },
                            },

                        },
                        new StackLayout {
							HeightRequest = 1,
							BackgroundColor = Color.FromHex ("#dadada")
						}
                    },
                    GestureRecognizers = {
                        new TapGestureRecognizer {
                            // Opens a SearchPage with the category name as both arguments, unless
                            // a SearchPage is already on top.
                            Command = new Command (() => {
                                var thisPage = Navigation.NavigationStack;
                                if (thisPage [thisPage.Count - 1].GetType () != typeof(SearchPage))
                                    Navigation.PushAsync (new SearchPage (item.name, item.name), false);
                            })
                        }
                    }
                };
                lstProductCateList.Children.Add (listrow);
            }

            UserDialogs.Instance.HideLoading ();

            // Shows only the category scroll view and stack, and marks the third tab as selected.
            lstProductList.IsVisible = false;
            svProductCateList.IsVisible = true;
            lstProductCateList.IsVisible = true;
            svLatestNews.IsVisible = false;
            lstLastNews.IsVisible = false;

            lbltab1.TextColor = Color.White;
            lbltab2.TextColor = Color.White;
            lbltab3.TextColor = Color.Black;

            bxNews.BackgroundColor = Color.Transparent;
            bxProduct.BackgroundColor = Color.White;
            bxLatestNews.BackgroundColor = Color.Transparent;
            bxBasket.BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Opens the basket page unless it is already the top page.
        /// </summary>
        public async void OnBasketTapped (object sender, EventArgs e)
        {
            var thisPage = Navigation.NavigationStack;
            if (thisPage [thisPage.Count - 1].GetType () != typeof(OrderBasket))
                await Navigation.PushAsync (new OrderBasket (), false);
        }

        #region Data Async1

        /// <summary>
        /// Gets a token first when the service has none, then requests content of type HOME;
        /// returns a copy of the data only when success is "true".
        /// </summary>
        public async Task<List<oscontent>> LoadContent ()
        {
            if (String.IsNullOrEmpty (OnlineStoreApiService.Instance.token)) {
                string token = await GetToken ();
                OnlineStoreApiService.Instance.token = token;
            }
            // load from cloud database

            oscontent data = new oscontent ();
            data.contenttype = "HOME";

            oscontent_result result = await OnlineStoreApiService.Instance.GetContent (data);

            if (result == null)
                return null;
            // Success here is the string "true", while GetToken checks for "Y"; each endpoint
            // reports success in its own way.
            if (result.success == "true" && result.data != null) {
                return new List<oscontent> (result.data);
            }
            return null;
        }

        /// <summary>
        /// Same token step as LoadContent; an empty ositemcat is sent as the request and null is
        /// returned on any failure.
        /// </summary>
        public async Task<List<ositemcat>> LoadProductCategoryDataAsync ()
        {
            if (String.IsNullOrEmpty (OnlineStoreApiService.Instance.token)) {
                string token = await GetToken ();
                OnlineStoreApiService.Instance.token = token;
            }
            // load from cloud database

            ositemcat data = new ositemcat ();

            ositemcategory_result result = await OnlineStoreApiService.Instance.GetProductCategoryList (data);

            if (result == null)
                return null;
            if (result.success == "true" && result.data != null) {
                return new List<ositemcat> (result.data);
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string on any failure; that empty token is stored, so the next load
        /// tries GetToken again.
        /// </summary>
        public async Task<string> GetToken ()
        {
            // load from cloud database        
            osgeneral_result result = await OnlineStoreApiService.Instance.GetToken ();

            if (result == null)
                return "";

            if (result.success == "Y" && result.data != null) {

                return result.data;
            }
            return "";
        }

        #endregion

        /// <summary>
        /// Scales the basket badge up to 1.3 and back to 1, each step lasting 100 ms.
        /// </summary>
        async void Anim ()
        {
            uint _animationTime = 100;
            await btnBadge.ScaleTo (1.3, _animationTime);
            btnBadge.ScaleTo (1, _animationTime);
        }

        /// <summary>
        /// Treats the selected list item as a category and opens its SearchPage, unless a
        /// SearchPage is already on top.
        /// </summary>
        async private void OnProductCateItemTapped (object sender, EventArgs e)
        {
            var item = (ositemcat)((ListView)sender).SelectedItem;

            var thisPage = Navigation.NavigationStack;
            if (thisPage [thisPage.Count - 1].GetType () != typeof(SearchPage))
                await Navigation.PushAsync (new SearchPage (item.name, item.name), false);
        }

        async private void OnItemTapped (object sender, EventArgs e)
        {
            var item = (ositeminfo)((ListView)sender).SelectedItem;
        }
    }
}
