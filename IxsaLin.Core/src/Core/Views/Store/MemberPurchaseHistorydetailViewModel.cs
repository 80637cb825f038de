/*
 * Fetches an order's detail lines from the online store API and exposes them as DataList for
 * binding. The constructor stores the order id and starts a fire-and-forget load, which
 * LoadDataCommand can rerun while IsBusy is false. DataList is replaced only when the reply
 * reports success with data.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;



namespace IxsaLin.Core
{
	public class MemberPurchaseHistorydetailViewModel : BaseViewModel
	{
		bool _isbusy;
		Command _loadDataCommand;

		List<osorderdetail> _dt = new List<osorderdetail>();
		string _orderid="";

		public MemberPurchaseHistorydetailViewModel(string orderid)
		{

			_orderid = orderid;
			LoadDataAsync();
		}

		public List<osorderdetail> DataList
		{
			get
			{
				return _dt;
			}

		}
		public bool IsBusy
		{
			get
			{
				return _isbusy;
			}
			set
			{
				_isbusy = value;
			}

		}
		public Command LoadDataCommand
		{
			get
			{
				return _loadDataCommand ?? (_loadDataCommand = new Command(LoadDataAsync, () => !IsBusy));
			}
		}

		public async void LoadDataAsync()
		{

			osorder post_data = new osorder();
			post_data.rid = _orderid;

			var _result = await IxsaLin.Core.OnlineStoreApiService.Instance.GetSalesHistoryDetail(post_data);
			// A null reply returns before any change notification is raised.
			if (_result == null) { return; }
			if (_result.success == "true" && _result.data != null)
			{

				_dt = new List<osorderdetail>(_result.data);

			}

			RaisePropertyChanged("DataList");
            _isbusy = false;
			RaisePropertyChanged("IsBusy");
		}
	}
}
