/*
 * Search results view model: the constructor starts LoadDataAsync in the background, which fetches
 * products filtered by category tag and keyword into _tdt and then raises DataList. The DataList
 * getter pairs those products into two-column rows, marks favourites from the local dbFav store,
 * and attaches detail, add-to-basket and favourite commands to each cell. Adding to the basket
 * fetches the single product from the API and inserts or updates its line in the shared
 * cmyorder.Instance order, the same list OrderBasketViewModel reads. Favourite taps update the
 * local store first and then call the remote SetFavourite, fetching a token beforehand if none is
 * held.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Acr.UserDialogs;
namespace IxsaLin.Core
{
	public class SearchViewModel : BaseViewModel
	{
        /// <summary>
        /// Used by btnDetail_OnClicked to push the product page.
        /// </summary>
        INavigation _navigation;
        public SearchViewModel(INavigation navigatation, string ItemCate = "",string Keyword = "")
		{
            _navigation = navigatation;
            _netitemcategory = ItemCate;
            _keyword = Keyword;
			// Runs on the thread pool and is not awaited, so the constructor returns at once and
			// DataList stays empty until LoadDataAsync raises DataList.
			_ = Task.Run(async () => await LoadDataAsync());
		}

		/// <summary>
		/// Two-column rows built by the DataList getter; each row holds up to two products.
		/// </summary>
		private List<ositeminfo_twocolumnlist> _dt = new List<ositeminfo_twocolumnlist>();
        /// <summary>
        /// Raw API results; only LoadDataAsync replaces this list.
        /// </summary>
        private List<ositeminfo> _tdt = new List<ositeminfo>();
		private bool _isbusy = false;
        private Command _loadDataCommand;
        private string _netitemcategory = "";
        private string _keyword = "";

        public List<oplacesorderdetail> Basket
		{
			get
			{
                // Same lazy creation as the basket view, so both views share one detail list.
                if (cmyorder.Instance.order == null)
                {
                    cmyorder.Instance.order = new oplacesorder();
                    cmyorder.Instance.order.orderdetail = new List<oplacesorderdetail>();
                }
                // Returns the shared list itself, not a copy.
                return cmyorder.Instance.order.orderdetail;
			}
		}
		public async void refreshBasket()
		{
			RaisePropertyChanged("Basket");
		}

		public List<ositeminfo_twocolumnlist> DataList
		{
			get
			{
                // Rebuilt from _tdt on every read.
                _dt = new List<ositeminfo_twocolumnlist>();
                dbProduct productitem = new dbProduct();
                if (!string.IsNullOrEmpty(_keyword))
                {
                    productitem.GetRecord(_keyword);
                }
                else
                {
                    productitem.GetRecord();
                }

                _dt.Clear();
                dbFav dbfavourite = new dbFav();
                // j is the column slot (0 left, 1 right); j1 is a 1-based running index across all
                // products.
                int j = 0;
                int j1 = 1;
                // Holds the row being filled: the left slot starts a new row and the right slot
                // completes it and adds it.
                ositeminfo_twocolumnlist perb = new ositeminfo_twocolumnlist();
                foreach (ositeminfo b in _tdt)
				{
                    string favimg = "ic_favorite_border.png";
                    // Five products give rows (1,2), (3,4) and (5, hidden).
                    if (j == 0)
                    {
                        if (dbfavourite.CheckRecordByID(b.rid) >= 1)
                        {
                            favimg = "ic_favorite.png";
                        }
                        ositeminfo_twocolumnlist perb1 = new ositeminfo_twocolumnlist();
                        perb1.displayIndex = j1;
                        perb1.rid = b.rid;
                        perb1.catid = b.catid;
                        perb1.catename = b.catename;
                        perb1.refcode = b.refcode;
                        perb1.name = b.name;
                        perb1.currencycode = b.currencycode;
                        perb1.price = b.price;
                        // Currency code and raw price are joined with no separator.
                        perb1.displayprice = string.Format("{0}{1}", b.currencycode, b.price);
                        perb1.discountpercent = b.discountpercent;
                        perb1.unittext = b.unittext;
                        perb1.unit = b.unit;
                        perb1.itemdetail = b.itemdetail;
                        perb1.itemimage = b.itemimage;
                        perb1.brand = b.brand;
                        perb1.isdisplay = true;
                        perb1.favimage = favimg;
                        perb1.isshowdiscount = false;
                        perb1.isnormal = true;
                        perb1.detailclicked = new Command<string>(btnDetail_OnClicked, (val) => true);
                        perb1.basketclicked = new Command<string>(btnAddToBasket_OnClicked, (val) => true);
                        perb1.favclicked = new Command<string>(btnfavclicked_OnClicked, (val) => true);
                        perb = perb1;
                        if (perb.discountpercent != 0)
                        {
                            // The discounted display shows the number alone without the currency
                            // code; price 30 with discount 15 shows "25.5".
                            perb.displayprice = string.Format("{0}", (float)Math.Round(perb.price * ((100 - perb.discountpercent) / 100f),1));
                            perb.isshowdiscount = true;
                            perb.isnormal = false;
                        }
                        j = j + 1;
                        j1 = j1 + 1;
                    }
                    else
                    {
                        if (dbfavourite.CheckRecordByID(b.rid) >= 1)
                        {
                            favimg = "ic_favorite.png";
                        }
                        perb.displayIndex1 = j1;
                        perb.rid1 = b.rid;
                        perb.catid1 = b.catid;
                        perb.catename1 = b.catename;
                        perb.refcode1 = b.refcode;
                        perb.name1 = b.name;
                        perb.currencycode1 = b.currencycode;
                        perb.price1 = b.price;
                        perb.displayprice1 = string.Format("{0}{1}", b.currencycode, b.price);
                        perb.discountpercent1 = b.discountpercent;
                        perb.unittext1 = b.unittext;
                        perb.unit1 = b.unit;
                        perb.itemdetail1 = b.itemdetail;
                        perb.itemimage1 = b.itemimage;
                        perb.favimage1 = favimg;
                        perb.brand1 = b.brand;
                        perb.isdisplay1 = true;
                        perb.isshowdiscount1 = false;
                        perb.isnormal1 = true;
                        if (perb.discountpercent1 != 0)
                        {
                            perb.displayprice1 = string.Format("{0}", (float)Math.Round(perb.price1 * ((100 - perb.discountpercent1) / 100f), 1));
                            perb.isshowdiscount1 = true;
                            perb.isnormal1 = false;
                        }
                        perb.detailclicked1 = new Command<string>(btnDetail_OnClicked, (val) => true);
                        perb.basketclicked1 = new Command<string>(btnAddToBasket_OnClicked, (val) => true);
                        perb.favclicked1 = new Command<string>(btnfavclicked_OnClicked, (val) => true);
                        j = 0;
                        j1 = j1 + 1;
                        // A row is added only once its right slot is filled.
                        _dt.Add(perb);
                    }
				}
                // With an odd count, the last half-filled row is added with its right cell hidden.
                if (j == 1)
                {
                    perb.isdisplay1 = false;
                    _dt.Add(perb);
                }
				return _dt;
			}
		}
		public bool IsBusy
		{
			set
			{
				_isbusy = value;
			}
			get
			{
				return _isbusy;
			}
		}
        
		public Command LoadDataCommand
		{
			get
			{
				return _loadDataCommand ?? (_loadDataCommand = new Command(async () => await LoadDataAsync(), () => !IsBusy));
			}
		}

		public async void btnAddToBasket_OnClicked(string rid)
		{
            dbProduct productitem = new dbProduct();
            if (cmyorder.Instance.order == null)
            {
                cmyorder.Instance.order = new oplacesorder();
                cmyorder.Instance.order.orderdetail = new List<oplacesorderdetail>();
            }
            // Returns null on a null response or on failure, which leaves the basket unchanged.
            List<ositeminfo> acc = await LoadData(rid);
            if (acc == null)
            {
                return;
            }
			// Only the first returned product is used, because of the break at the end of the
			// loop.
			foreach (ositeminfo b in acc)
			{
				oplacesorderdetail perb = new oplacesorderdetail();
                // The basket key is the rid passed by the tapped cell, which is the value
                // FindIndex and the basket handlers match on.
                perb.itemid = rid;
                perb.quantity = 1;
                perb.itemname = b.name;
                perb.itemrefcode = b.refcode;
                perb.unitprice = b.price;
                perb.discountpercent = b.discountpercent;
                perb.unittext = b.unittext;
                perb.unit = b.unit;
                perb.subtotal = b.price;
                perb.itemimage = b.itemimage;
                // An existing line is replaced by a fresh object with price and discount from the
                // API and the old quantity plus one; quantity 2 at price 30 with no discount
                // becomes quantity 3 with subtotal 90.
                int i = cmyorder.Instance.order.orderdetail.FindIndex(c => c.itemid == rid);
                if (i >= 0)
                {
                    perb.quantity = cmyorder.Instance.order.orderdetail[i].quantity;
                    perb.quantity = perb.quantity + 1;
                    if (perb.discountpercent >= 1)
                    {
                        float discountprice = (float)Math.Round((perb.unitprice * ((100 - perb.discountpercent) / 100f)), 1);
                        perb.subtotal = perb.quantity * discountprice;
                    }
                    else
                    {
                        perb.subtotal = perb.quantity * perb.unitprice;
                    }
                    cmyorder.Instance.order.orderdetail[i] = perb;
                }
                else {
                    // A new line has quantity 1, so its subtotal is the discounted unit price, or
                    // the full price when the discount is below 1.
                    if (perb.discountpercent >= 1)
                    {
                        float discountprice = (float)Math.Round((perb.unitprice * ((100 - perb.discountpercent) / 100f)), 1);
                        perb.subtotal = discountprice;
                    }
                    cmyorder.Instance.order.orderdetail.Add(perb);
                }
                break;
			}
			// Basket listeners subscribe to this message name; the Basket notification follows it.
			MessagingCenter.Send<SearchViewModel>(this, "AddToBasket");
			RaisePropertyChanged("Basket");
		}

        public async Task<List<ositeminfo>> LoadData(string recid)
        {
            return await LoadProductAsync(recid);
        }

        /// <summary>
        /// Asks GetProducts for one rid and returns a copy of the data only when success is the
        /// string "true".
        /// </summary>
        public async Task<List<ositeminfo>> LoadProductAsync(string rid)
        {
            ositeminfo root = new ositeminfo();
            root.rid = rid;
            ositem_result response = await OnlineStoreApiService.Instance.GetProducts(root);
            if (response == null)
            {
                return null;
            }
            if (response.success == "true" && response.data != null)
            {
                return new List<ositeminfo>(response.data);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A count of zero adds the favourite; otherwise every matching local row is deleted,
        /// duplicates included, before the remote removal.
        /// </summary>
        public async void btnfavclicked_OnClicked(string rid)
		{
            dbFav dbfavourite = new dbFav();
            if (dbfavourite.CheckRecordByID(rid) == 0)
            {
                dbfavourite.AddRecord(rid);
                // AddFav is not awaited, so the local store already holds the change when DataList
                // is refreshed, whatever the remote result.
                AddFav(rid);
            }
            else
            {
                List<tbFavList> pkg = dbfavourite.GetRecordByID(rid);
                foreach (tbFavList b in pkg)
                {
                    dbfavourite.DeleteRecord(b.id);
                }
                RemoveFav(rid);
            }
            dbfavourite = null;
            // Re-reading DataList updates the heart icons from dbFav.
            RaisePropertyChanged("DataList");

        }
        /// <summary>
        /// Pushes a ProductView without animation unless one is already on top of the stack, so
        /// repeated taps do not stack duplicate pages.
        /// </summary>
        public async void btnDetail_OnClicked(string rid)
        {
            IReadOnlyList<Page> pagestack = _navigation.NavigationStack;
            var currpage = pagestack[pagestack.Count - 1];
            Type t = currpage.GetType();
            if (t != typeof(ProductView))
            {
                await _navigation.PushAsync(new ProductView(rid), false);
            }
        }

		/// <summary>
		/// Returns an empty string when the response is null or unsuccessful.
		/// </summary>
		private async Task<string> GetToken() 
		{
            osgeneral_result response = await OnlineStoreApiService.Instance.GetToken();

            if (response == null)
            {
                return "";
            }
            if (response.success == "true" && response.data != null)
            {
                return response.data;
            }
            else
            {
                return "";
            }
		}
        public async void AddFav(string rid)
        {
            // A failed fetch stores "", so the next call tries again.
            if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.token))
            {
                string token = await GetToken();
                OnlineStoreApiService.Instance.token = token;
            }
            // Without a user id no remote call is made; the local favourite change stays.
            if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.userid))
            {
                return;
            }
            ositeminfo root = new ositeminfo();
            root.rid = rid;
            ositem_result response = await OnlineStoreApiService.Instance.SetFavourite(root,"ADD");

            if (response == null)
            {
                return;
            }
            // The busy flag is cleared only when a response arrived.
            _isbusy = false;
            RaisePropertyChanged("IsBusy");
        }
        public async void RemoveFav(string rid)
        {
            if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.token))
            {
                string token = await GetToken();
                OnlineStoreApiService.Instance.token = token;
            }
            if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.userid))
            {
                return;
            }
            ositeminfo root = new ositeminfo();
            root.rid = rid;
            ositem_result response = await OnlineStoreApiService.Instance.SetFavourite(root, "REM");

            if (response == null)
            {
                return;
            }
            _isbusy = false;
            RaisePropertyChanged("IsBusy");
        }

		/// <summary>
		/// Sends the category in itemtag and the keyword in name; a null response returns false
		/// without clearing the busy flag, and true is returned only on success with data.
		/// </summary>
		public async Task<bool> LoadDataAsync()
		{
            ositeminfo root = new ositeminfo();
            root.itemtag = _netitemcategory;
            root.name = _keyword;
            ositem_result response = await OnlineStoreApiService.Instance.GetProductsList(root);
            if (response == null)
            {
                return false;
            }
            if (response.success == "true" && response.data != null)
            {
                _tdt = new List<ositeminfo>(response.data);
                RaisePropertyChanged("DataList");
            }
			_isbusy = false;
            RaisePropertyChanged("IsBusy");
            return response.success == "true" && response.data != null;
		}
	}
}
