/*
 * Fetches the member's sales history from the online store API and exposes it as a bindable list,
 * with a busy flag and a reload command that stays disabled while busy.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Acr.Settings;

using System.Net.Http;

namespace IxsaLin.Core
{
	public class MemberPurchaseHistoryViewModel : BaseViewModel
	{
		INavigation	_navigation;

		bool	_isbusy = false;

		List<osorder>	_dt = new List<osorder> ();

		public MemberPurchaseHistoryViewModel (INavigation navigatation)
		{
			_navigation = navigatation;
			LoadDataAsync ();
		}

		public List<osorder>	DataList
		{
			get { return _dt; }
		}
		Command _loadDataCommand;

		public bool	IsBusy
		{
			get { return _isbusy ; }
			set { _isbusy = value; }
		}

		public Command LoadDataCommand
		{
			get { return _loadDataCommand ?? (_loadDataCommand = new Command (LoadDataAsync,()=> !IsBusy)); }
		}

		public async void LoadDataAsync ()
		{

			var r = await OnlineStoreApiService.Instance.GetSalesHistory ();
			// A null response returns early, so no change notifications are raised and the busy
			// flag is left unchanged.
			if (r == null) {
				return;
			}
			if (r.success == "true" && r.data != null) 
			{
				// The list is replaced rather than updated in place, so bindings only see the new
				// data through the DataList notification raised next.
				_dt = new List<osorder> (r.data);
			}

			RaisePropertyChanged ("DataList");
			_isbusy = false;
			RaisePropertyChanged ("IsBusy");
		}
	}
}
