/*
 * Presents the shared order basket in cmyorder.Instance as a bindable list and lets the user
 * change item quantities. Reading DataList rebuilds display copies of the shared order details,
 * sums their subtotals into TotalAmt, and wires each row's increase and decrease commands to
 * btnInc_OnClicked and btnDec_OnClicked. Those handlers change the shared detail objects in place,
 * recompute subtotals, and raise DataList so the binding reads the getter and the total again.
 * When an item at zero quantity is confirmed for removal, the shared list is replaced and an
 * "AddToBasket" message is broadcast through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Acr.UserDialogs;
namespace IxsaLin.Core
{
	public class OrderBasketViewModel : BaseViewModel
	{
		public OrderBasketViewModel()
		{
         
		}
	    /// <summary>
	    /// Display copies of the basket lines, cleared and refilled on every read of DataList, so
	    /// whatever the handlers assign here lasts only until the next read.
	    /// </summary>
	    private List<oplacesorderdetail> _dt = new List<oplacesorderdetail>();
	    /// <summary>
	    /// Set only while the DataList getter runs, so TotalAmt reflects the basket as of the last
	    /// DataList read.
	    /// </summary>
	    private float _totalamt = 0;
		private bool _isbusy = false;
		private Command _loadDataCommand;

		// PUBLIC PROPERTIES
		public List<oplacesorderdetail> DataList
		{
			get
			{
                // Creates an empty order on first access, so the getter works before anything has
                // been added.
                if (cmyorder.Instance.order == null)
                {
                    cmyorder.Instance.order = new oplacesorder();
                    cmyorder.Instance.order.orderdetail = new List<oplacesorderdetail>();
                }
				_dt.Clear();
				_totalamt = 0;
                // GetRange makes a copy, so Reverse changes only the display order and the shared
                // list keeps its order; lines appended last are shown first.
                List<oplacesorderdetail> arr = cmyorder.Instance.order.orderdetail.GetRange(0, cmyorder.Instance.order.orderdetail.Count);
				arr.Reverse();
                foreach (oplacesorderdetail item in arr)
				{
					// Fresh copies keep the display flags and commands set below off the shared
					// detail objects.
					oplacesorderdetail perb = new oplacesorderdetail();
					perb.itemid = item.itemid;
					perb.quantity = item.quantity;
                    perb.itemname = item.itemname;
					perb.unitprice = item.unitprice;
					perb.unittext = item.unittext;
					perb.unit = item.unit;
					perb.discountpercent = item.discountpercent;
					perb.isshowdiscount = false;
					perb.isnormal = true;
					perb.subtotal = item.subtotal;
                    perb.itemimage = item.itemimage;
					// Any nonzero discount switches the row to the discounted layout, while the
					// click handlers only apply a discounted price when discountpercent is at
					// least 1.
					if (perb.discountpercent != 0)
					{
						perb.isshowdiscount = true;
						perb.isnormal = false;
					}
					perb.increaseclicked = new Command<string>(btnInc_OnClicked, (val) => true);
					perb.decreaseclicked = new Command<string>(btnDec_OnClicked, (val) => true);
					// Stored subtotals are summed, not recomputed; rows with 10, 20.5 and 5 give
					// TotalAmt 35.5.
					_totalamt = _totalamt + perb.subtotal;
					_dt.Add(perb);
				}
				// Raised after the sum is complete, so the bound total reads the new value.
				RaisePropertyChanged("TotalAmt");
                
				return _dt;
			}
		}

		public float TotalAmt
		{
			get
			{
				return _totalamt;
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
				return _loadDataCommand ?? (_loadDataCommand = new Command(LoadDataAsync, () => !IsBusy));
			}
		}

		/// <summary>
		/// Increments every shared line whose itemid matches and recomputes its subtotal.
		/// </summary>
		public async void btnInc_OnClicked(string itemid)
		{
			List<oplacesorderdetail> _tmp = new List<oplacesorderdetail>();
            foreach (oplacesorderdetail item in cmyorder.Instance.order.orderdetail)
			{
				if (item.itemid == itemid)
				{
					item.quantity = item.quantity + 1;
					if (item.discountpercent >= 1)
					{
                        // Unit price times the kept fraction, rounded to one decimal; unitprice 30
                        // with discount 15 gives 25.5, so quantity 3 makes subtotal 76.5.
                        float discountprice = (float)Math.Round((item.unitprice * ((100 - item.discountpercent) / 100f)),1);
						item.subtotal = item.quantity * discountprice;
					}
					else
					{
						item.subtotal = item.quantity * item.unitprice;
					}
				}
				_tmp.Add(item);
			}

			_dt = _tmp;
			// Makes the binding run the DataList getter again, which also recomputes TotalAmt.
			RaisePropertyChanged("DataList");
		}

		public async void btnDec_OnClicked(string itemid)
		{
			// Becomes true only when the user confirms removal, and only then is the shared list
			// replaced.
			bool _changed = false;
			List<oplacesorderdetail> _tmp = new List<oplacesorderdetail>();
			foreach (oplacesorderdetail item in cmyorder.Instance.order.orderdetail)
			{
				if (item.itemid == itemid)
				{
					// A line at quantity 1 drops to 0 here and then reaches the removal prompt
					// below.
					if (item.quantity >= 1)
					{
						item.quantity = item.quantity - 1;
						if (item.discountpercent >= 1)
						{
                            float discountprice = (float)Math.Round((item.unitprice * ((100 - item.discountpercent) / 100f)), 1);
							item.subtotal = item.quantity * discountprice;
						}
						else
						{
							item.subtotal = item.quantity * item.unitprice;
						}
						// Confirming leaves the line out of _tmp; cancelling keeps it at quantity
						// 0 with subtotal 0.
						if (item.quantity == 0)
						{
							// The prompt asks the user to confirm deleting the product.
							var result = await UserDialogs.Instance.ConfirmAsync("",
                            
                            "刪除產品?", StringResources.lbl_confirm, StringResources.lbl_cancel);

							if (result)
							{
								_changed = true;
							}
							else
							{
								_tmp.Add(item);
							}
                            
						}
						else
						{
							_tmp.Add(item);
						}
					}
					else
					{
						// A line already at 0 prompts again; a negative quantity is kept
						// unchanged.
						if (item.quantity == 0)
						{
							var result = await UserDialogs.Instance.ConfirmAsync("",
															"刪除產品?", StringResources.lbl_confirm, StringResources.lbl_cancel);

							if (result)
							{
								_changed = true;
							}
							else
							{
								_tmp.Add(item);
							}
						}
						else
						{
							_tmp.Add(item);
						}
					}
				}
				else
				{
					_tmp.Add(item);
				}
			}
			_dt = _tmp;
			if (_changed) {    
                // The shared order now holds a new list made from _tmp, which omits only the
                // confirmed removals.
                cmyorder.Instance.order.orderdetail = new List<oplacesorderdetail>(_tmp);
				// Uses the same message name that SearchViewModel sends after adding to the
				// basket.
				MessagingCenter.Send<OrderBasketViewModel>(this, "AddToBasket");
			}
			RaisePropertyChanged("DataList");
		}

		// METHODS
		public async void LoadDataAsync()
		{
			RaisePropertyChanged("DataList");
			_isbusy = false;
			RaisePropertyChanged("IsBusy");
		}

	}
}
