/*
 * Drives a favourites screen: it fetches the user's favourite products from the online store
 * service into _product and exposes them to the view as two-column rows through DataList.
 * Construction starts that fetch without waiting, getting and caching a service token first if
 * none is held. Each cell carries commands that route back here: detail opens a ProductView,
 * basket adds the product to the order held in the shared cmyorder singleton, and fav deletes
 * local dbFav records and removes the favourite remotely. A successful remote change reloads the
 * list. Basket changes are also broadcast through MessagingCenter as "AddToBasket".
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using Newtonsoft.Json;

using IxsaLin.Core;

namespace IxsaLin.Core
{

public class FavouriteViewModel : BaseViewModel
{
	INavigation _navigation;
	

	bool	_isbusy;
	
	/// <summary>
	/// Creates the shared order and its detail list on first access, so callers get a list rather
	/// than null, and returns that same list object held by cmyorder.Instance.
	/// </summary>
	public List<oplacesorderdetail> Basket
	{
		get 
		{
			if (cmyorder.Instance.order == null)
			{
				cmyorder.Instance.order = new oplacesorder();
				cmyorder.Instance.order.orderdetail = new List<oplacesorderdetail>();
			}
			return cmyorder.Instance.order.orderdetail;
		}
	}
	
	Command _loadDataCommand;
	List<ositeminfo_twocolumnlist> _dt = new List<ositeminfo_twocolumnlist>();
	List<ositeminfo> _product = new List<ositeminfo>();
	/// <summary>
	/// Label prefix for basketcount, which appends the current basket size in parentheses.
	/// </summary>
	string _basketcount = "購物籃"; 
	public FavouriteViewModel(INavigation navigatation , bool bRefresh = false)
	{
		_navigation = navigatation;

		// LoadDataAsync is async void, so the constructor returns before the fetch ends. DataList
		// stays empty until the response arrives and the DataList change is raised.
		LoadDataAsync();
	}


	public List<ositeminfo_twocolumnlist> DataList
	{
		get 
		{
			// Rebuilt on every get. Products are paired in order: when iCol is 0 a product starts
			// a new row, and the next product fills the "1" fields and commits the row. For
			// example, 3 products give row 1 with indexes 1 and 2, and row 2 with index 3 only.
			_dt = new List<ositeminfo_twocolumnlist>();
			int iCol = 0;
			int icount = 1;
			ositeminfo_twocolumnlist ositemlist = new ositeminfo_twocolumnlist();
			foreach (var p in _product)
			{
				string favimage = "ic_favorite.png";
				
				if (iCol == 0)
				{
					ositeminfo_twocolumnlist option = new ositeminfo_twocolumnlist();
					option.displayIndex = icount;
					option.rid	=	p.rid;

				    option.catid	=	p.catid;
				    option.catename	=	p.catename;
				    option.refcode	=	p.refcode;
				    option.name	=	p.name;
				    option.currencycode	=	p.currencycode;
				    option.price	=	p.price;
					// N1 format is culture-dependent. With an en-US culture, price 1234.56 gives
					// "<currencycode> 1,234.6".
					option.displayprice = string.Format("{0} {1}" , p.currencycode , string.Format("{0:N1}" , p.price ));
					
				    option.discountpercent	=	p.discountpercent;
				    option.unittext	=	p.unittext;
				    option.itemdetail	=	p.itemdetail;
				    option.itemimage	=	p.itemimage;
					option.brand	=	p.brand;
					option.isdisplay = true;
					option.favimage = favimage;
					
					option.isshowdiscount = false;
					option.isnormal = true;
					
					option.detailclicked = new Command<string>(btnDetail_OnClicked, (string val) => true);
					option.basketclicked = new Command<string>(btnAddToBasket_OnClicked, (string val) => true);
					option.favclicked = new Command<string>(btnfavclicked_OnClicked, (string val) => true);
				
					ositemlist = option;

					if (ositemlist.discountpercent != 0)
					{
						// A discounted display price drops the currency code. For price 100 and
						// discount 15: 100 × 0.85 = 85, shown as "85". The 100f divisor keeps the
						// fraction from truncating.
						ositemlist.displayprice = string.Format("{0}" , (float)System.Math.Round((ositemlist.price * ((100 - ositemlist.discountpercent) / 100f)), 1)); 
						ositemlist.isshowdiscount = true;
						ositemlist.isnormal = false;
					}
				
					iCol++;
					icount++;
				}else
				{
					ositemlist.displayIndex1 = icount;
					ositemlist.rid1	=	p.rid;
				    ositemlist.catid1	=	p.catid;
				    ositemlist.catename1	=	p.catename;
				    ositemlist.refcode1	=	p.refcode;
				    ositemlist.name1	=	p.name;
				    ositemlist.currencycode1	=	p.currencycode;
				    ositemlist.price1	=	p.price;
					ositemlist.displayprice1 = string.Format("{0} {1}" , p.currencycode , string.Format("{0:N1}" , p.price ));
					
				    ositemlist.discountpercent1	=	p.discountpercent;
				    ositemlist.unittext1	=	p.unittext;
				    ositemlist.itemdetail1	=	p.itemdetail;
				    ositemlist.itemimage1	=	p.itemimage;
					ositemlist.favimage1 = favimage;
					ositemlist.brand1 = p.brand;
					
					ositemlist.isdisplay1 = true;
					ositemlist.isshowdiscount1 = false;
					ositemlist.isnormal1 = true;
					if (ositemlist.discountpercent1 != 0)
					{
						ositemlist.displayprice1 = string.Format("{0}" , (float)System.Math.Round((ositemlist.price1 * ((100 - ositemlist.discountpercent1) / 100f)), 1)); 
						ositemlist.isshowdiscount1 = true;
						ositemlist.isnormal1 = false;
					}

					ositemlist.detailclicked1 = new Command<string>(btnDetail_OnClicked, (string val) => true);
					ositemlist.basketclicked1 = new Command<string>(btnAddToBasket_OnClicked, (string val) => true);
					ositemlist.favclicked1 = new Command<string>(btnfavclicked_OnClicked, (string val) => true);
				
					iCol = 0;
					icount++;
					_dt.Add(ositemlist);
				}
			}

			// An odd product count leaves the last row uncommitted, so it is added here with its
			// second cell hidden.
			if (iCol == 1) 
			{
				ositemlist.isdisplay1 = false;
				_dt.Add(ositemlist);
			}
			return _dt;
		}
	}

	public bool IsBusy
	{
		get { return _isbusy; }
		set { _isbusy = value; }
	}
	
	public string basketcount
	{
		get 
		{
			return string.Format("{0} ({1})" , _basketcount , Basket.Count ); 
		}
		set { _basketcount = value; }
	}

	public Command LoadDataCommand
	{
		get 
		{
return _loadDataCommand ?? (_loadDataCommand = new Command(LoadDataAsync, () => !IsBusy));
		}
	}
	
	
	
    public async Task<List<ositeminfo>> LoadData(string recid)
    {
		return await LoadProductAsync(recid);
	}
	
	/// <summary>
	/// Returns null when the response is null, when success is not "true", or when data is null.
	/// Callers must handle null.
	/// </summary>
	public async Task<List<ositeminfo>> LoadProductAsync(string rid)
	{
		var  oit = new ositeminfo();
		oit.rid = rid;
		
		var itproduct = await OnlineStoreApiService.Instance.GetProducts(oit);
		if (itproduct == null)
		{
			return null;
		}
		
	    if (itproduct.success == "true" && itproduct.data != null) return new List<ositeminfo>(itproduct.data);
		
		 return null;
	}

	public async void btnAddToBasket_OnClicked(string rid)
	{
		
		var op = new dbProduct();
		if (cmyorder.Instance.order == null)
		{
			cmyorder.Instance.order = new oplacesorder();
			cmyorder.Instance.order.orderdetail = new List<oplacesorderdetail>();
		}
		
		// A null result becomes an empty list, so nothing is added. The breaks below mean only the
		// first returned product is used.
		foreach (var product in (await LoadData(rid)) ?? new List<ositeminfo>())
		{
			var des = new oplacesorderdetail();
			des.itemid = rid;
			des.quantity = 1;
			des.itemname = product.name;
			des.itemrefcode = product.refcode;
			des.unitprice = product.price;
			des.discountpercent = product.discountpercent;
			des.unittext = product.unittext;
			des.unit = product.unit;
			des.subtotal = product.price;
			des.itemimage = product.itemimage;

			// Matches on itemid. An existing entry is replaced by a fresh detail built from
			// current product data, carrying over the old quantity plus one. Example: unit price
			// 50, discount 10, old quantity 2 gives quantity 3, discount price 45 and subtotal
			// 135.
			var idx = cmyorder.Instance.order.orderdetail.FindIndex(c => c.itemid == rid);
			if (idx >= 0)
			{
				//update
				des.quantity = cmyorder.Instance.order.orderdetail[idx].quantity;
				des.quantity += 1;
				// The basket treats a discount below 1 as none, while DataList shows any non-zero
				// discount.
				if (des.discountpercent >= 1) 
				{
					var discountprice = (float)System.Math.Round((des.unitprice * ((100 - des.discountpercent) / 100f)), 1);
					des.subtotal = des.quantity * discountprice;
				}else
				{
					des.subtotal = des.quantity * des.unitprice;
				}
				cmyorder.Instance.order.orderdetail[idx] = des;	
				break;
			}
			
			// A new entry has quantity 1, so its subtotal is the single discounted price when a
			// discount applies.
			if (des.discountpercent >= 1) 
			{
				var discountprice = (float)System.Math.Round((des.unitprice * ((100 - des.discountpercent) / 100f)), 1);
				des.subtotal = discountprice;
			}
			
			cmyorder.Instance.order.orderdetail.Add(des);
			break;
		}

		// The view is refreshed first, then other subscribers are told the basket changed.
		RaisePropertyChanged("Basket");
		RaisePropertyChanged("basketcount");
		MessagingCenter.Send<FavouriteViewModel>(this, "AddToBasket");
	}
	
	public async void refreshBasket()
	{
		RaisePropertyChanged("Basket");
		RaisePropertyChanged("basketcount");
	}

	public async void btnfavclicked_OnClicked(string rid)
	{
		var op = new dbFav();
		// Deletes every local favourite record for this rid before removing it on the server.
		foreach (var des in op.GetRecordByID(rid))
		{
			op.DeleteRecord(des.id);
		}
		RemoveFav(rid);
		op = null;
	}

	public async void btnDetail_OnClicked(string rid)
	{
		await _navigation.PushAsync(new ProductView(rid));
	}

    /// <summary>
    /// Yields an empty string on any failure. Callers store it anyway, and the IsNullOrEmpty check
    /// makes the next call request a token again.
    /// </summary>
    async System.Threading.Tasks.Task<string> GetToken()
    {
		var tokenresult = await OnlineStoreApiService.Instance.GetToken();
		if (tokenresult == null)
		{
			return "";
		}
		
	    if (tokenresult.success == "true" && tokenresult.data != null) return tokenresult.data;

		
		return "";
    }

	public async void AddFav(string rid)
	{
		if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.token))
		{
			var token = await GetToken();
			OnlineStoreApiService.Instance.token = token;
		}
		
		if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.userid)) 
		{
			return ;
		}
		
		var oit = new ositeminfo();
		oit.rid = rid;

		// The "ADD" action string asks the service to add the favourite. RemoveFav uses "REM" with
		// the same request.
		var response = await OnlineStoreApiService.Instance.SetFavourite(oit, "ADD");
		if (response == null)
		{
			return ;
		}
		
		if (response.success == "true") 
		{
			// Not awaited, so the reload runs in the background while the code below continues.
			LoadDataAsync();
		}

		_isbusy = false;
		RaisePropertyChanged("IsBusy");
	}
	
	public async void RemoveFav(string rid)
	{
		if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.token))
		{
			var token = await GetToken();
			OnlineStoreApiService.Instance.token = token;
		}
		
		if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.userid)) 
		{
			return ;
		}
		
		var oit = new ositeminfo();
		oit.rid = rid;

		var response = await OnlineStoreApiService.Instance.SetFavourite(oit, "REM");
		if (response == null)
		{
			return ;
		}
		
		if (response.success == "true") 
		{
			LoadDataAsync();
		}

		_isbusy = false;
		RaisePropertyChanged("IsBusy");
	}

    /// <summary>
    /// Passes an empty ositeminfo to the list request. It needs no rid, unlike the product lookup.
    /// </summary>
    public async void LoadDataAsync()
    {
		if (string.IsNullOrEmpty(OnlineStoreApiService.Instance.token))
		{
			var token = await GetToken();
			OnlineStoreApiService.Instance.token = token;
		}
		
		var oit = new ositeminfo();
		var response = await OnlineStoreApiService.Instance.GetFavouriteProductsList(oit);
		if (response == null)
		{
			return ;
		}
		
		// Only a successful response with data replaces _product. Otherwise the previous list
		// stays.
		if (response.success == "true" && response.data != null) 
		{
			// Copies the response data into a new list, then raising DataList makes the bound view
			// rebuild its rows from it.
			_product = new List<ositeminfo>(response.data);
			RaisePropertyChanged("DataList");
		}

		// Runs for both successful and failed non-null responses. A null response returns before
		// it.
		_isbusy = false;
		RaisePropertyChanged("IsBusy");
    }
	
	

}
}
